/*
 * Runs one request–response exchange at a time between the game and its server over an AsyncSocket
 * client, and reports the outcome through two parameterless callbacks. CreateConnect stores the
 * requested process and its arguments. NetConnect then runs after a 1.5 s delay, or at once for
 * purchases, picks the vendor's port and the configured IP, opens a fresh socket and arms a
 * repeating TimeOut. Socket events drive a state machine keyed on _currentProcess: OnConnet sends
 * a handshake, and OnReceive reassembles a frame, checks its ack, and either sends the next
 * request on the same socket or stores the result and closes. ProcessConnect sends each process's
 * real request once the handshake is answered, and GetErrorString turns failing acks into
 * _retMessage. When OnClose or OnError marks the exchange done, Update calls the done callback if
 * _retMessage is null and the error callback otherwise, leaving results in public fields and
 * lists.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Null means the current exchange succeeded; Update picks the done or the error callback by
	/// testing it, so every failure path leaves a non-null message here before the exchange is
	/// marked done.
	/// </summary>
	private string _retMessage;
	/// <summary>
	/// Also exposed read-only through retBuySeq; filled from the SCReqBuyItemAndroid reply together
	/// with _retPayCode.
	/// </summary>
	public int _retBuySeq;
	private string _retPayCode;
	public string retMessage
	{
		get
		{
			return _retMessage;
		}
	}
	public int retBuySeq
	{
		get
		{
			return _retBuySeq;
		}
	}
	public string retPayCode
	{
		get
		{
			return _retPayCode;
		}
	}

	/// <summary>
	/// Connect chooses among these three by the emulator and test-server settings; a non-empty
	/// Settings._serverIP replaces whichever was chosen.
	/// </summary>
	public const string EmulIP = "192.168.1.18";
	public const string TestIP = "203.0.113.18";
	public const string RealIP = "203.0.113.79";
	/// <summary>
	/// Connect maps Settings._vendor to one of these ports; a vendor with no case there keeps
	/// SKT_Port.
	/// </summary>
	public const int IOS_Port = 17050;
	public const int Android_Port = 17051;
	public const int KT_Port = 17052;
	public const int LGU_Port = 17053;
	public const int SKT_Port = 17054;
	public const int LGU_PAY_Port = 17056;
	public const int SKT_PAY_Port = 17058;
	/// <summary>
	/// Seconds before the first TimeOut call and between repeats; Update cancels the repeat once
	/// the exchange is done.
	/// </summary>
	public const float TimeOver = 20.0f;

	/// <summary>
	/// Largest slice of _gameData sent in one CSPutGameData packet; for 10000 bytes the slices
	/// start at 0, 4080 and 8160 with sizes 4080, 4080 and 1840.
	/// </summary>
	public const short LenSaveData = 4080;

	/// <summary>
	/// Set in Awake; ProcessConnect and OnConnet reach _refCount through it.
	/// </summary>
	public static NetworkManager instance = null;

	/// <summary>
	/// Called at most once per exchange, from Update, when the exchange ends with a null
	/// _retMessage; then cleared.
	/// </summary>
	public NetworkManager.DoneDele _doneClose = null;
	/// <summary>
	/// Successful terminal replies clear this before closing the socket, which also makes OnError
	/// ignore later errors from that exchange, because it requires a registered error callback.
	/// </summary>
	public NetworkManager.ErrorDele _errorClose = null;

	/// <summary>
	/// Non-null while an exchange is under way; CreateConnect refuses new requests while it is set,
	/// and OnClose and OnError set it back to null.
	/// </summary>
	public AsyncSocket.AsyncSocketInterface _sock = null;
    
	/// <summary>
	/// Registers this component as the shared instance, keeps it across scene loads and starts with
	/// no socket, connect info or callbacks.
	/// </summary>
	void Awake()
	{        
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		
		_connectInfo = null;
		_doneClose = null;
		_errorClose = null;
		_sock = null;
	}

	/// <summary>
	/// _aid is the first argument of every socket Connect; the two byte buffers are allocated once
	/// here and reused by every game-data and class-data transfer.
	/// </summary>
	void Start()
	{
        _aid = "Epic Raiders";

		_listPageNum = 0;

		_gameData = new byte[20000];
		_classData = new byte[700];
	}

	/// <summary>
	/// Pumps the socket each frame and, once OnClose or OnError has marked the exchange done,
	/// delivers exactly one callback and resets the per-exchange flags.
	/// </summary>
	void Update()
	{
		if (_sock != null)
		{
			_sock.Update();
		}

		if (_done)
		{
			// CancelInvoke with no arguments stops every pending Invoke on this component,
			// including the repeating TimeOut.
			if (IsInvoking("TimeOut"))
			{
				CancelInvoke();
			}

			// A null message means success; failure paths set a message before the exchange is
			// marked done.
			if (_retMessage == null)
			{
				if (_doneClose != null)
				{
					_doneClose();
					_doneClose = null;
				}
			}
			else
			{
				if (_errorClose != null)
				{
					_errorClose();
					_errorClose = null;
				}
			}

			// Clearing _done here keeps the callback from firing again on the next frame.
			_ack = 0;
			_done = false;
		}
	}

	/// <summary>
	/// Builds a new socket each time and returns whether its Connect call was accepted; NetConnect
	/// treats false as a network error.
	/// </summary>
	private bool Connect (int id = 0)
	{

		CreateSocket(id);

		// Default used when the vendor matches no case below.
		short port = SKT_Port;

		switch (Settings.instance._vendor)
		{
		case Ralratia.Vendor.SKT:
			port = SKT_Port;
			break;
		case Ralratia.Vendor.KT:
			port = KT_Port;
			break;
		case Ralratia.Vendor.LGU:
			port = LGU_Port;
			break;
		case Ralratia.Vendor.Android:
			port = Android_Port;
			break;
		case Ralratia.Vendor.iOS:
			port = IOS_Port;
			break;
		}

		string ip = string.Empty;

		// 로컬
		if (Settings.instance._emulater)
		{
			ip = EmulIP;
		}
		// 테스트 연동서버
		else if (Settings.instance._testServer)
		{
			ip = TestIP;
		}
		// 리얼 연동서버
		else
		{
			ip = RealIP;
		}
		// An explicit server address in the settings overrides the emulator, test and real
		// choices.
		if (!string.IsNullOrEmpty(Settings.instance._serverIP))
			ip = Settings.instance._serverIP;
		
		Debug.Log("_aid : " + _aid + ", IP : " + ip + ", port : " + port);

		return _sock.Connect(_aid, ip, port);
	}

	/// <summary>
	/// Wires every socket event to this component's handlers and records the id so OnError can
	/// ignore errors from other sockets; the retry counter starts again at zero for each new
	/// socket.
	/// </summary>
	private void CreateSocket (int id)
	{
		_sock = new AsyncSocket.AsyncSocketClient(id);
		
		((AsyncSocket.AsyncSocketClass)_sock).OnConnet += new AsyncSocket.AsyncSocketConnectEventHandler(OnConnet);	// 연결
		((AsyncSocket.AsyncSocketClass)_sock).OnClose += new AsyncSocket.AsyncSocketCloseEventHandler(OnClose);	// 연결 끊어질때
		((AsyncSocket.AsyncSocketClass)_sock).OnSend += new AsyncSocket.AsyncSocketSendEventHandler(OnSend);		// 데이터 보낼때
		((AsyncSocket.AsyncSocketClass)_sock).OnReceive += new AsyncSocket.AsyncSocketReceiveEventHandler(OnReceive);	// 데이터 받을때
		((AsyncSocket.AsyncSocketClass)_sock).OnError += new AsyncSocket.AsyncSocketErrorEventHandler(OnError);	// 에러
		
		_currentSocket = id;
		_refCount = 0;
	}
    
	/// <summary>
	/// Reassembles one server frame from one or more receive events, then dispatches on its
	/// command. On a failing ack it calls GetErrorString. On success it either sends the next step
	/// of a multi-step process on the same socket, usually changing _currentProcess first, or
	/// stores the result, clears _errorClose and closes the socket. Steps that continue end by
	/// setting _receive back to false, so OnError reports failures again while the next reply is
	/// awaited.
	/// </summary>
	private void OnReceive(object sender, AsyncSocket.AsyncSocketReceiveEventArgs e)
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>> OnReceive");
		// Each receive pays back one count taken by OnConnet or ProcessConnect.
		if (_refCount > 0)
		{
			_refCount--;
		}
		
		// True while a reply is being handled; OnError does nothing until it is cleared.
		_receive = true;

		Debug.Log (_packetEnded);

		short length;

		// _packetEnded true means this receive begins a new frame, whose header gives the full
		// length.
		if (_packetEnded)
		{
			// Get Packet Length
			length = Network.PU_Packet.GetLengthFromHeader(e.ReceiveData);

			// A zero or negative header length cannot describe a frame, so the exchange fails as
			// ack -1.
			if (length <= 0)
			{
				RejectPacket();
				return;
			}
			
			// KT frames carry one byte more than the header length; that extra byte is dealt with
			// after assembly below.
			if(Settings.instance._vendor == Ralratia.Vendor.KT)
			{
				_packet = new byte[length + 1];
			}
			else
			{
				_packet = new byte[length];
			}

			// Guards the copy: a fragment larger than the declared frame is rejected instead of
			// overrunning _packet.
			if (e.ReceiveBytes < 0 || e.ReceiveBytes > _packet.Length)
			{
				RejectPacket();
				return;
			}

			System.Array.Copy(e.ReceiveData, 0, _packet, 0, e.ReceiveBytes);

			_packetLength = e.ReceiveBytes;
			
			Debug.Log (" _packetEnded TRUE : " + length + ":" + _packetLength);

			// Example without KT: the header says 300 and 200 bytes arrived, so _packetEnded
			// becomes false and the rest is awaited; with KT the same frame needs 301 bytes.
			if(Settings.instance._vendor == Ralratia.Vendor.KT)
			{
				if (length != _packetLength - 1)
				{
					_packetEnded = false;
					return;
				}
			}
			else
			{
				if (length != _packetLength)
				{
					_packetEnded = false;
					return;
				}
			}
		}
		else
		{
			// A continuation carries no header of its own, so the length is read again from the
			// part of the frame collected so far.
			length = Network.PU_Packet.GetLengthFromHeader(_packet);

			// Rejects fragments that would run past the end of the buffer sized from the header.
			if (e.ReceiveBytes < 0 || _packetLength + e.ReceiveBytes > _packet.Length)
			{
				RejectPacket();
				return;
			}

			System.Array.Copy(e.ReceiveData, 0, _packet, _packetLength, e.ReceiveBytes);
			
			_packetLength += e.ReceiveBytes;

			Debug.Log ("_packetEnded FALSE : " + length + ":" + _packetLength);
			
			// Continuing the example: a second fragment of 100 bytes brings _packetLength to 300,
			// equal to _packet.Length, so the frame is complete and processing goes on below.
			if (Settings.instance._vendor == Ralratia.Vendor.KT)
			{
				if (length == _packetLength - 1)
				{
					_packetEnded = true;
				}
				else
				{
					return;
				}
			}
			else
			{
				if (_packetLength == _packet.Length)
				{
					_packetEnded = true;
				}
				else
				{
					return;
				}
			}
		}

		// KT DATA 재배치
		if(Settings.instance._vendor == Ralratia.Vendor.KT)
		{
			// For KT, moves bytes 1 through length to the start of _packet before the command and
			// ack are read; the final byte of _packet keeps its old value.
			byte[] data = new byte[length + 1];
			System.Array.Copy(_packet,1,data,0,length);
			System.Array.Copy(data,0,_packet,0,length);
		}

		// Get Packet Command
		short command = Network.PU_Packet.GetCommandFromHeader(_packet);

		// Get Packet Ack
		_ack = Network.PU_Packet.GetAckFromHeader(_packet);

		// Records which process this reply belonged to; TimeOut and NetConnect set it the same
		// way.
		_lastProcess = _currentProcess;

		Debug.Log("OnReceive >>> Length = " + _packet.Length + " Command = " + command.ToString("X") + " Ack = " + _ack + " CurrentProcess = " + _currentProcess);
		// 스테이지 보상 응답 처리
		if (_currentProcess == Ralratia.NetworkProcess.StageCompetitionStart && _ack == -3)
		{
			// Ack -3 on a competition start is not treated as an error. The stage entry in
			// _stageInfos that matches _areaNum and _stageNum gets all four random items set to
			// -1, and no message is set, so the exchange ends through the done callback.
			Ralratia.GetStageInfo started = _stageInfos.Find(s => s._area_num == _areaNum && s._stage_num == _stageNum);
			started._random_item_1 = -1;
			started._random_item_2 = -1;
			started._random_item_3 = -1;
			started._random_item_4 = -1;
			
			_errorClose = null;
			
			_sock.Close();
			
			return;
		}
		else if (_currentProcess == Ralratia.NetworkProcess.StageCompetitionClear && _ack == -3)
		{
			// Likewise, ack -3 on a competition clear just ends the exchange without an error
			// message.
			_errorClose = null;
			
			_sock.Close();
			
			return;
		}

		// Any ack other than 1 is a failure from here on.
		if (_ack != 1)
		{
			// 아이디 생성 실패일 경우 우선 ID 유효성 보고 다시 시도
			if (_currentProcess == Ralratia.NetworkProcess.CreateUserID && _ack == -3)
			{
				// Ack -3 on CreateUserID starts a recovery on the same socket. CSCreateUserID is
				// sent under FailCreateUserID, and its SCCreateUserID reply triggers a new
				// CSConnect under RequsetCreateUserID. ProcessConnect then closes the exchange
				// when that handshake is answered.
				_currentProcess = Ralratia.NetworkProcess.FailCreateUserID;
				
				_sock.Send(EncodePacket(new Network.PU_Packet.CSCreateUserID(2, 258, _userID).Packet));
				
				_receive = false;
			}
			else
			{
				// Saved before GetErrorString, which changes _currentProcess to Close or
				// ExceptionMessage.
				Ralratia.NetworkProcess failedProcess = _currentProcess;

				GetErrorString(_ack);
                
                // Failed Android registrations and GB purchases are written to the IAP save record
                // and persisted through IapSave; the GB branch stores 1 as the result, while the
                // Android branch stores the _result given to CreateConnect.
                if (failedProcess == Ralratia.NetworkProcess.RegBuyItemAndroid)
                {
                    ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = (uint)_itemSeq;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = (uint)_itemSeq;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = (uint)_subErrCode;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = _result;
                    ALVIVEXPlayerPrefs.instance.IapSave();
                }
                else if (failedProcess == Ralratia.NetworkProcess.BuyItemGB)
                {
                    ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = (uint)_itemSeq;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = (uint)_itemSeq;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = (uint)_subErrCode;
                    ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = 1;
                    ALVIVEXPlayerPrefs.instance.IapSave();
                }
			}
			
			return;
		}

		// Statistics run as a chain that OnConnet starts with CSStatistics_Data_1; each server
		// request for the next data set is answered with the same _statistics byte, ahead of the
		// general dispatch and without touching _retMessage.
		if (command == (short)Network.PU_Command.SCStatistics_Data_2)
		{
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSStatistics_Data_2(
					0,
					(short)Network.PU_Command.CSStatistics_Data_2,
					_statistics)
				.Packet));
			
			return;
		}

		if (command == (short)Network.PU_Command.SCStatistics_Data_3)
		{
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSStatistics_Data_3(
					0,
					(short)Network.PU_Command.CSStatistics_Data_3,
					_statistics)
				.Packet));
			
			return;
		}

		// The final statistics reply only reports when to send next; it is parsed with the
		// SCStatistics_Data_3 reader, and its _next_send value is kept in _nextstatisInfotime.
		if (command == (short)Network.PU_Command.SCNext_statis_info)
		{
			Network.PU_Packet.SCStatistics_Data_3 packet = new Network.PU_Packet.SCStatistics_Data_3(_packet);
			_sock.Close();
			_nextstatisInfotime =  packet._next_send;
			return;
		}
		
		// Clears any message left from an earlier step, so a successful reply ends through the
		// done callback.
		_retMessage = null;
		
		Debug.Log("OnReceive >>> NetworkManager - command : " + command);

		// Cases that return leave _receive true and normally close the socket; cases that break
		// have sent another request and fall through to reset _receive.
		switch ((Network.PU_Command)command)
		{
		case Network.PU_Command.SCConnect:
			ProcessConnect();
			break;
		case Network.PU_Command.SCCashIncreaseDecrease:
			Network.PU_Packet.SCCashIncreaseDecrease CashIncreaseDecrease = new Network.PU_Packet.SCCashIncreaseDecrease(_packet);
			
			_cashInfo = CashIncreaseDecrease._cash;
			
			_errorClose = null;

			_sock.Close();
			
			// Amount spent, as the local cash minus the server's new balance: with 500 held
			// locally and 420 returned, _useCashVal is 80.
			_useCashVal = (int)MyInfo.instance.Cash - _cashInfo;

			return;
		// SCCreateUserID only continues the exchange during the FailCreateUserID recovery;
		// otherwise it ends it.
		case Network.PU_Command.SCCreateUserID:
			if (_currentProcess == Ralratia.NetworkProcess.FailCreateUserID)
			{
				_currentProcess = Ralratia.NetworkProcess.RequsetCreateUserID;
				_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(2, 256).Packet));
			}
			else
			{
				_errorClose = null;

				_sock.Close();

				return;
			}

			break;
		case Network.PU_Command.SCGetMessage:
			Network.PU_Packet.SCGetMessage GetMessage = new Network.PU_Packet.SCGetMessage(_packet);

			_message = GetMessage._message;
			// Any non-zero _next sets _isNextMessage; _messageNum advances so the next Message
			// request asks for the following one.
			_isNextMessage = (GetMessage._next == 0) ? false : true;
			_messageNum++;
			
			_errorClose = null;

			_sock.Close();

			return;
		case Network.PU_Command.SCGetExceptionMessage:
			Network.PU_Packet.SCGetExceptionMessage GetExceptionMessage = new Network.PU_Packet.SCGetExceptionMessage(_packet);

			// Reached when GetErrorString asked for the server's text after an ack of -50 or
			// lower. Setting a message here makes the exchange end through the error callback, and
			// _exceptionExit records whether _end_yn was non-zero.
			_ack = -50;
			_retMessage = Color.black + GetExceptionMessage._message;
			_exceptionExit = (GetExceptionMessage._end_yn == 0) ? false : true;

			_errorClose = null;

			_sock.Close();

			return;
		
		case Network.PU_Command.SCGetBuyItemList:
			Network.PU_Packet.SCGetBuyItemList GetBuyItemList = new Network.PU_Packet.SCGetBuyItemList(_packet);

			// Appends, so the list holds every purchase-list reply since it was last emptied.
			_buyItemInfos.AddRange(GetBuyItemList._itemInfo);

			_errorClose = null;

			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCReqBuyItemAndroid:
			Network.PU_Packet.SCReqBuyItemAndroid ReqBuyItemAndroid = new Network.PU_Packet.SCReqBuyItemAndroid(_packet);	
			
			// Read by callers through retBuySeq and retPayCode.
			_retBuySeq = ReqBuyItemAndroid._buy_seq;
			_retPayCode = ReqBuyItemAndroid._pay_code;
			
			_errorClose = null;

			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCRegBuyItemAndroid:
			Network.PU_Packet.SCRegBuyItemAndroid RegBuyItemAndroid = new Network.PU_Packet.SCRegBuyItemAndroid(_packet);
			
			// Here _useCashVal is the amount gained, the server balance minus the local one: 420
			// returned against 300 held gives 120.
			_cashInfo = RegBuyItemAndroid._cash;
			_useCashVal = _cashInfo - (int)MyInfo.instance.Cash;
			
			_errorClose = null;
	
			_sock.Close();
					
			return;
			
		case Network.PU_Command.SCBuyItem:
			Network.PU_Packet.SCBuyItem BuyItem = new Network.PU_Packet.SCBuyItem(_packet);
			
			_cashInfo = BuyItem._cash;
			_useCashVal = _cashInfo - (int)MyInfo.instance.Cash;

			_errorClose = null;

			_sock.Close();

			return;

		case Network.PU_Command.SCBuyItemComfirm:

			_errorClose = null;
			
			_sock.Close();

			return;
		
		case Network.PU_Command.SCGetBuyItemListGB:
			Network.PU_Packet.SCGetBuyItemListGB GetBuyItemListGB = new Network.PU_Packet.SCGetBuyItemListGB(_packet);
			
			_buyItemInfos.AddRange(GetBuyItemListGB._itemInfo);
			
			_errorClose = null;
			
			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCBuyItemGB:
			Network.PU_Packet.SCBuyItemGB BuyItemGB = new Network.PU_Packet.SCBuyItemGB(_packet);
			
			_cashInfo = BuyItemGB._cash;
			_useCashVal = _cashInfo - (int)MyInfo.instance.Cash;
			
			_errorClose = null;
			
			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCGetMailList:
			Network.PU_Packet.SCGetMailList GetMailList = new Network.PU_Packet.SCGetMailList(_packet);
			
			_mailInfos.AddRange(GetMailList._mailInfo);
			
			_errorClose = null;
			
			_sock.Close();
			
			return;

		case Network.PU_Command.SCGetMailDesc:
			Network.PU_Packet.SCGetMailDesc GetMailDesc = new Network.PU_Packet.SCGetMailDesc(_packet);

			// The confirm step follows on the same socket with the same _mailSequence.
			_mailInfo = GetMailDesc._mailInfo;

			_currentProcess = Ralratia.NetworkProcess.GetMailDescConfirm;

			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMailDescConfirm(
					44,
					(int)Network.PU_Command.CSGetMailDescConfirm,
					_mailSequence)
				.Packet));

			break;
			
		case Network.PU_Command.SCGetMailDescConfirm:
			Network.PU_Packet.SCGetMailDescConfirm GetMailDescConfirm = new Network.PU_Packet.SCGetMailDescConfirm(_packet);
			
			// The server's cash replaces the mail's cash only when it exceeds the local balance,
			// and _cashValue is then the difference, so a confirm returning 150 against 100 held
			// gives 50.
			if (GetMailDescConfirm._cash > (int)MyInfo.instance.Cash)
			{
				_mailInfo._cash = GetMailDescConfirm._cash;
			}
			
			_errorClose = null;
			
			_sock.Close();
			
			_cashValue = _mailInfo._cash - (int)MyInfo.instance.Cash;

			return;
				
		case Network.PU_Command.SCEraseMail:
			
			_errorClose = null;
			
			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCGetTicket:
			Network.PU_Packet.SCGetTicket GetTicket = new Network.PU_Packet.SCGetTicket(_packet);

			// Confirms the ticket on the same socket with the same _ticketType.
			_ticketCnt = GetTicket._tickeCount;

			_currentProcess = Ralratia.NetworkProcess.GetTicketConfirm;

			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetTicketConfirm(72, (int)Network.PU_Command.CSGetTicketConfirm, _ticketType).Packet));

			break;
		case Network.PU_Command.SCGetTicketConfirm:
			_errorClose = null;

			_sock.Close();

			return;

		case Network.PU_Command.SCGetStage:
			Network.PU_Packet.SCGetStage GetStage = new Network.PU_Packet.SCGetStage(_packet);

			// Appends one page; GetStage in CreateConnect clears the list first, so it holds only
			// the latest request's stages.
			_stageInfos.AddRange(GetStage._stageInfo);
			_stage_total_count = GetStage._stage_total_count;

			_errorClose = null;

			_sock.Close();

			return;
		case Network.PU_Command.SCGetPhase:
			Network.PU_Packet.SCGetPhase GetPhase = new Network.PU_Packet.SCGetPhase(_packet);

			// A phase reply goes straight on to the competition start for _stageNum on the same
			// socket.
			_currentProcess = Ralratia.NetworkProcess.StageCompetitionStart;

			_sock.Send(EncodePacket(new Network.PU_Packet.CSStageCompetitionStart(63, (int)Network.PU_Command.CSStageCompetitionStart, _stageNum).Packet));

			return;
		case Network.PU_Command.SCStageCompetitionStart:
			Network.PU_Packet.SCStageCompetitionStart StageCompetitionStart = new Network.PU_Packet.SCStageCompetitionStart(_packet);

			// Daily reward limit and usage reported by the server for the started competition.
			_day_max_reward_num = StageCompetitionStart._day_setting_num;
			_day_cur_reward_num = StageCompetitionStart._day_using_num;
			
			_errorClose = null;

			_sock.Close();

			break;
		case Network.PU_Command.SCStageCompetitionClear:
			Network.PU_Packet.SCStageCompetitionClear StageCompetitionClear = new Network.PU_Packet.SCStageCompetitionClear(_packet);

			_day_user_reward_end = StageCompetitionClear._day_user_end_num;

			_errorClose = null;

			_sock.Close();

			return;
		case Network.PU_Command.SCCpiRequest:
			Network.PU_Packet.SCCpiRequest CpiRequest = new Network.PU_Packet.SCCpiRequest(_packet);
			
			_cashValue = CpiRequest._cash;
			
			_errorClose = null;
			
			_sock.Close();
			
			return;

		case Network.PU_Command.SCDayReward:
			Network.PU_Packet.SCDayReward DayReward = new Network.PU_Packet.SCDayReward(_packet);
			
			_day_Reward = DayReward._gold;
			
			_errorClose = null;
			
			_sock.Close();
			
			return;

		case Network.PU_Command.SCDayRewardV2:
			Network.PU_Packet.SCDayRewardV2 DayRewardV2 = new Network.PU_Packet.SCDayRewardV2(_packet);
			
			_continue_num = DayRewardV2._continue_num;
			
			_today_Reward_gold = DayRewardV2._today_gold;
			_today_Reward_star = DayRewardV2._today_star;
			
			_tomorrow_Reward_gold = DayRewardV2._tomorrow_gold;
			_tomorrow_Reward_star = DayRewardV2._tomorrow_star;

			// Writes into the connect info that ProcessConnect stored from this exchange's
			// SCConnect reply; Awake leaves _connectInfo null until then.
			_connectInfo._cash = DayRewardV2._star;

			_errorClose = null;
			
			_sock.Close();

			return;

		case Network.PU_Command.SCTutorial:
			// The tutorial reward is followed by a second handshake; ProcessConnect then ends the
			// exchange under TutorialConnect and computes _cashInfo from the new connect info.
			_currentProcess = Ralratia.NetworkProcess.TutorialConnect;

			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(6, 256).Packet));

			break;
		
		case Network.PU_Command.SCGetRanking:
			Network.PU_Packet.SCGetRanking GetRanking = new Network.PU_Packet.SCGetRanking(_packet, _myInfo);

			_errorClose = null;

			_sock.Close();

			// A page of 10 or more entries counts as full: it advances _listPageNum and sets
			// _isnextpage. So with 10 rows on page 0 the next request asks for page 1, while 7
			// rows mean no further page.
			if (GetRanking._rankInfo.Count >= 10)
			{
				_listPageNum++;
				_isnextpage = true;
			}
			else
			{
				_isnextpage = false;
			}

			_userInfos.AddRange(GetRanking._rankInfo);

			return;
		case Network.PU_Command.SCGetGLMatchList:
			Network.PU_Packet.SCGetGLMatchList GetGLMatchList = new Network.PU_Packet.SCGetGLMatchList(_packet);

			_errorClose = null;

			_sock.Close();
			
			// Same paging rule as the ranking list.
			if (GetGLMatchList._userInfos.Count >= 10)
			{
				_listPageNum++;
				_isnextpage = true;
			}
			else
			{
				_isnextpage = false;
			}

			_userInfos.AddRange(GetGLMatchList._userInfos);

			return;
		case Network.PU_Command.SCGetMatchUser:
			Network.PU_Packet.SCGetMatchUser GetMatchUser = new Network.PU_Packet.SCGetMatchUser(_packet, _myInfo);

			_userInfo = GetMatchUser._userInfo;


			// Loads the opponent's class data; if that fails, the error message is set and the
			// still-registered error callback is used once the exchange closes.
			bool suc = UserInfo.instance.Init(GetMatchUser._target_class_data);

			if(!suc)
			{
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetUserInfo);
				
				_sock.Close();
				
				return;
			}
			
			// PvP weight tables are fetched on the same socket when either side has none yet;
			// otherwise the match lookup is complete.
			if (MyInfo.instance._pvpWeight.Count == 0 || UserInfo.instance._pvpWeight.Count == 0)
			{
				_currentProcess = Ralratia.NetworkProcess.GetPvPWeight;
				
				_sock.Send(EncodePacket(
					new Network.PU_Packet.CSGetPvPWeightData(
						65,
						(int)Network.PU_Command.CSGetPvPWeightData)
					.Packet));
			}
			else
			{
				_errorClose = null;
				
				_sock.Close();
				
				return;
			}
			
			
			break;

		case Network.PU_Command.SCGetMatchUserConfirm:
			Network.PU_Packet.SCGetMatchUserConfirm GetMatchUserConfirm = new Network.PU_Packet.SCGetMatchUserConfirm(_packet);

			_matchSeq = GetMatchUserConfirm._match_seq;

			_errorClose = null;
			
			_sock.Close();

			return;

		case Network.PU_Command.SCRegMatchResult:
			Network.PU_Packet.SCRegMatchResult RegMatchResult = new Network.PU_Packet.SCRegMatchResult(_packet);

			_pvpItemID = RegMatchResult._reward_item_code;
			_pvpwinPoint = RegMatchResult._reward_point;

			// After the result is registered, class data is uploaded on the same socket while
			// _currentProcess stays RegMatchResult; the SCPutClassData reply ends the exchange.
			_sock.Send(EncodePacket(new Network.PU_Packet.CSPutClassData(55, (int)Network.PU_Command.CSPutClassData).Packet));

			break;

		case Network.PU_Command.SCRegMatchResultConfirm:

			_errorClose = null;

			_sock.Close();

			return;

		case Network.PU_Command.SCGetPvPWeightData:
			Network.PU_Packet.SCGetPvPWeightData PvPWeightData = new Network.PU_Packet.SCGetPvPWeightData(_packet);

			_errorClose = null;
			
			_sock.Close();

			return;

		case Network.PU_Command.SCPutGameData:
			Network.PU_Packet.SCPutGameData PutGameData = new Network.PU_Packet.SCPutGameData(_packet);
			
			// The server decides whether another slice is wanted. Each step moves _curdatapos by
			// LenSaveData and sends min(remaining, LenSaveData) bytes, so with 10000 bytes the
			// offsets go 0, 4080, 8160 and the last slice is 1840. An _is_next of 0 then moves to
			// the confirm step.
			if (PutGameData._is_next == 1)
			{
				_curdatapos += LenSaveData;

				_sendGameDataSize = (short)System.Math.Min(_totalGameDataSize - _curdatapos, LenSaveData);

				_sock.Send(EncodePacket(
					new Network.PU_Packet.CSPutGameData(
						51, 
						(int)Network.PU_Command.CSPutGameData, 
						_totalGameDataSize, 
						_sendGameDataSize, 
						_curdatapos, 
						_gameData)
					.Packet));
			}
			else
			{
				_currentProcess = Ralratia.NetworkProcess.PutGameDataConfirm;
				
				_sock.Send(EncodePacket(
					new Network.PU_Packet.CSPutGameDataConfirm(
						52,
						(int)Network.PU_Command.CSPutGameDataConfirm)
					.Packet));
			}

			break;
			
		case Network.PU_Command.SCPutGameDataConfirm:
			Network.PU_Packet.SCPutGameDataConfirm PutGameDataConfirm = new Network.PU_Packet.SCPutGameDataConfirm(_packet);
			
			_errorClose = null;

			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCGetGameData:
			// The reader is given _curdatapos and _gameData; _curdatapos then advances by the
			// _size it reports until _is_next is 0 and the confirm step is sent.
			Network.PU_Packet.SCGetGameData GetGameData = new Network.PU_Packet.SCGetGameData(_packet, _curdatapos, _gameData);
			
			if (GetGameData._is_next == 1)
			{
                _curdatapos +=  GetGameData._size;

				_sock.Send(EncodePacket(
					new Network.PU_Packet.CSGetGameData(
						53,
						(int)Network.PU_Command.CSGetGameData)
					.Packet));
			}
			else
			{
				_currentProcess = Ralratia.NetworkProcess.GetGameDataConfirm;
				
				_sock.Send(EncodePacket(
					new Network.PU_Packet.CSGetGameDataConfirm(
						54,
						(int)Network.PU_Command.CSGetGameDataConfirm)
					.Packet));
			}

			break;
			
		case Network.PU_Command.SCGetGameDataConfirm:
			
			_errorClose = null;

			_sock.Close();
			
			return;
			
		case Network.PU_Command.SCPutClassData:
			
			_errorClose = null;

			_sock.Close();
			
			return;

		case Network.PU_Command.SCGetClassData:
			// The reader receives the reused _classData buffer.
			Network.PU_Packet.SCGetClassData GetClassData = new Network.PU_Packet.SCGetClassData(_packet, _classData);

			_errorClose = null;

			_sock.Close();

			return;
			
		case Network.PU_Command.SCTutorialComplete:

			_errorClose = null;

			_sock.Close();

			return;

		case Network.PU_Command.SCGetPush:
			Network.PU_Packet.SCGetPush GetPush = new Network.PU_Packet.SCGetPush(_packet);

			_errorClose = null;

			_sock.Close();
			
			return;

		// An unrecognised command ends handling without closing the socket or resetting _receive.
		default:
			return;
		}

		_receive = false;
	}
	
	/// <summary>
	/// Resets reassembly so the next receive starts a new frame, and reports the exchange as failed
	/// with ack -1, which GetErrorString turns into a message and a closed socket.
	/// </summary>
	private void RejectPacket()
	{
		_packetEnded = true;
		_packetLength = 0;
		_ack = -1;
		GetErrorString(_ack);
	}

	/// <summary>
	/// Handles the server's reply to the CSConnect handshake sent by OnConnet. It stores the
	/// connect info, counts the attempt and sends the request that belongs to _currentProcess,
	/// whose first argument in every case here repeats the number used in that process's handshake.
	/// Processes that need nothing more (user info, user ID creation and the second tutorial
	/// handshake) close the socket here. Processes without a case send nothing and only reset
	/// _receive.
	/// </summary>
	private void ProcessConnect()
	{
		Network.PU_Packet.SCConnect Connect = new Network.PU_Packet.SCConnect(_packet);
		
		_connectInfo = Connect._connectinfo;
		
		NetworkManager.instance._refCount++;
		
		// More than five counted events on this socket abort the exchange by closing it.
		if (NetworkManager.instance._refCount > 5)
		{	
			_sock.Close();

			return;
		}//if

		switch (_currentProcess)
		{
		case Ralratia.NetworkProcess.InitUserInfo:
			_errorClose = null;

			_sock.Close();
			
			return;	
		
		case Ralratia.NetworkProcess.CashIndex:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSCashIncreaseDecrease(
					35,
					(int)Network.PU_Command.CSCashIncreaseDecrease,
					_cashValue)
				.Packet));
			
			break;
		
		case Ralratia.NetworkProcess.Message:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMessage(
					11,
					(int)Network.PU_Command.CSGetMessage,
					_messageNum)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetTicket:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetTicket(71, (int)Network.PU_Command.CSGetTicket, _ticketType).Packet));
			break;
			
		case Ralratia.NetworkProcess.GetTicketConfirm:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetTicketConfirm(72, (int)Network.PU_Command.CSGetTicketConfirm, _ticketType).Packet));
			break;

		case Ralratia.NetworkProcess.GetMailList:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetMailList(41, (int)Network.PU_Command.CSGetMailList).Packet));
			break;

		case Ralratia.NetworkProcess.GetMailDesc:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMailDesc(
					42,
					(int)Network.PU_Command.CSGetMailDesc,
					_mailSequence)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetMailDescConfirm:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMailDescConfirm(
					44,
					(int)Network.PU_Command.CSGetMailDescConfirm,
					_mailSequence)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.EraseMail:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSEraseMail(
					43,
					(int)Network.PU_Command.CSEraseMail,
					_mailSequence)
				.Packet));
			
			break;
			
		// CreateUserID shares the RequsetCreateUserID handling: the handshake reply alone
		// completes it.
		case Ralratia.NetworkProcess.CreateUserID:
			
		case Ralratia.NetworkProcess.RequsetCreateUserID:
			_errorClose = null;

			_sock.Close();

			return;

		case Ralratia.NetworkProcess.GetBuyItemList:
		// Both processes send the same purchase-list request.
		case Ralratia.NetworkProcess.BuyItem_Rebirth://buy_item
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetBuyItemList(34, (int)Network.PU_Command.CSGetBuyItemList).Packet));
			break;
			
		case Ralratia.NetworkProcess.ReqBuyItemAndroid:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSReqBuyItemAndroid(
					32,
					(int)Network.PU_Command.CSReqBuyItemAndroid,
					_itemSeq)
				.Packet));
			break;
			
		case Ralratia.NetworkProcess.RegBuyItemAndroid:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSRegBuyItemAndroid(
					33,
					(int)Network.PU_Command.CSRegBuyItemAndroid,
					_itemSeq,
					_result,
					_errCode,
					_subErrCode)
				.Packet));
			break;
			
		case Ralratia.NetworkProcess.BuyItem:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSBuyItem(
					31,
					(int)Network.PU_Command.CSBuyItem,
					_itemSeq)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.GetBuyItemListGB:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetBuyItemListGB(34, (int)Network.PU_Command.CSGetBuyItemListGB).Packet));
			break;
			
		case Ralratia.NetworkProcess.BuyItemGB:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSBuyItemGB(
					31,
					(int)Network.PU_Command.CSBuyItemGB,
					_itemSeq)
				.Packet));
			break;
			
		case Ralratia.NetworkProcess.PutGameData:
			// An upload starts at offset 0 with a first slice of at most LenSaveData bytes;
			// SCPutGameData replies drive the remaining slices.
			_curdatapos = 0;
			_sendGameDataSize = (short)System.Math.Min(_totalGameDataSize, LenSaveData);
			
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSPutGameData(
					51,
					(int)Network.PU_Command.CSPutGameData,
					(int)_totalGameDataSize,
					(short)_sendGameDataSize,
					0,
					_gameData)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.PutGameDataConfirm:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSPutGameDataConfirm(
					52,
					(int)Network.PU_Command.CSPutGameDataConfirm)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetGameData:
			// Downloads also start at offset 0; SCGetGameData replies advance it.
			_curdatapos = 0;
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetGameData(
					53,
					(int)Network.PU_Command.CSGetGameData)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetGameDataConfirm:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetGameDataConfirm(
					54,
					(int)Network.PU_Command.CSGetGameDataConfirm)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.PutClassData:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSPutClassData(
					55, 
					(int)Network.PU_Command.CSPutClassData)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.GetClassData:
			// Uses the user id and slot stored by CreateConnect for GetClassData.
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetClassData(
					56,
					(int)Network.PU_Command.CSGetClassData,
					_userInfo._user_id,
					_userInfo._slot_num)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.GetStage:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetStage(
					61,
					(int)Network.PU_Command.CSGetStage,
					_listPageNum)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.GetPhase:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetPhase(
					62,
					(int)Network.PU_Command.CSGetPhase,
					_areaNum,
					_stageNum)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.StageCompetitionStart:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSStageCompetitionStart(
					63,
					(int)Network.PU_Command.CSStageCompetitionStart,
					_stageNum)
				.Packet));

			break;
			
		case Ralratia.NetworkProcess.StageCompetitionClear:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSStageCompetitionClear(
					64,
					(int)Network.PU_Command.CSStageCompetitionClear,
					_stageNum)
				.Packet));

			break;

		case Ralratia.NetworkProcess.DayReward:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSDayReward(3, (int)Network.PU_Command.CSDayReward).Packet));
            break;

		case Ralratia.NetworkProcess.DayRewardV2:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSDayRewardV2(3, (int)Network.PU_Command.CSDayRewardV2).Packet));
			break;

		case Ralratia.NetworkProcess.CpiEquest:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSCpiRequest(
					7,
					(int)Network.PU_Command.CSCpiRequest,
					_cpi_index,
					_cpi_value)
				.Packet));

			break;

		case Ralratia.NetworkProcess.TutorialConnect:
			_errorClose = null;
			
			_sock.Close();

			// After the second tutorial handshake, _cashInfo is the server cash minus the local
			// cash: 250 against 200 gives 50.
			_cashInfo = _connectInfo._cash - (int)MyInfo.instance.Cash;
			
			return;

		case Ralratia.NetworkProcess.Tutorial:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSTutorialReward(6, (int)Network.PU_Command.CSTutorialReward).Packet));

			break;
				
		case Ralratia.NetworkProcess.GetRankingList:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetRanking(
					21,
					(int)Network.PU_Command.CSGetRanking,
					_rankType,
					_matchGrade,
					_listPageNum)
				.Packet));
			
			break;

		case Ralratia.NetworkProcess.GetGlMatchList:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetGLMatchList(
					93,
					(int)Network.PU_Command.CSGetGLMatchList,
					_listPageNum)
				.Packet));
			
			break;

		case Ralratia.NetworkProcess.GetMatchUser: // PVP
			// With match type 0, CreateConnect has emptied the target ids and slot, so the request
			// names no user.
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMatchUser(
					91,
					(int)Network.PU_Command.CSGetMatchUser,
					_matchType,
					_userInfo._user_id,
					_userInfo._gl_id,
					_userInfo._slot_num)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetMatchUserConfirm:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetMatchUserConfirm(
					95,
					(int)Network.PU_Command.CSGetMatchUserConfirm)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.PutMatchUser:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSPutMatchUser(
					94,
					(int)Network.PU_Command.CSPutMatchUser,
					0,
					_userInfo._user_id,
					_userInfo._gl_id)
				.Packet));
			
			break;
			
		case Ralratia.NetworkProcess.RegMatchResult:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSRegMatchResult(
					92,
					(int)Network.PU_Command.CSRegMatchResult,
					_matchType,
					_matchResult,
					_matchSeq)
				.Packet));

			break;

		case Ralratia.NetworkProcess.GetPvPWeight:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSGetPvPWeightData(
					65,
					(int)Network.PU_Command.CSGetPvPWeightData)
				.Packet));

			break;
		
		case Ralratia.NetworkProcess.Get_Push:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetPush(4, (int)Network.PU_Command.CSGetPush).Packet));
			break;
			
		case Ralratia.NetworkProcess.Set_Push:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSSetPush(
					5,
					(int)Network.PU_Command.CSSetPush,
					_push_flag)
				.Packet));
			break;
		}
		
		// Lets OnError report failures again while the server answers the request just sent.
		_receive = false;
	}

	/// <summary>
	/// Turns a socket error into a failed exchange. It acts only while an exchange is active, no
	/// reply is being handled, the exchange is not already done, an error callback is registered
	/// and the error comes from the current socket. It sets ack -1, lets GetErrorString build the
	/// message and close the socket, then marks the exchange done so Update calls the error
	/// callback.
	/// </summary>
	private void OnError(object sender, AsyncSocket.AsyncSocketErrorEventArgs e)
	{
		if (_sock != null && _receive == false && _done == false && _errorClose != null)
		{
			if (_currentSocket == e.ID)
			{
				if (_refCount > 0)
				{
					_refCount--;
				}
				
				_ack = -1;
				
				GetErrorString(_ack);
				
				_done = true;
				
				_sock = null;
			}
			
		}
		
	}
	
	/// <summary>
	/// Runs when the socket connects and sends the handshake for _currentProcess; the number passed
	/// first differs per process and reappears in the request ProcessConnect sends next. Statistics
	/// skips the handshake and sends its first data set at once, and processes without a case send
	/// nothing.
	/// </summary>
	private void OnConnet(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		NetworkManager.instance._refCount++;

		// Aborts when more than five connect and handshake events on one socket have not been paid
		// back by receives.
		if (NetworkManager.instance._refCount >  5)
		{	
			_ack = -1;
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_Network) + StringManager.instance.GetString(Ralratia.StringNum.PleaseRetry);

			_sock.Close();
			
			return;
		}

		Debug.Log ("_currentProcess(  "+_currentProcess+"  )");

		switch (_currentProcess)
		{
		// _statistics comes from CreateConnect; the later server requests in this chain are
		// answered in OnReceive.
		case Ralratia.NetworkProcess.Statistics:
			_sock.Send(EncodePacket(
				new Network.PU_Packet.CSStatistics_Data_1(
					0,
					(short)Network.PU_Command.CSStatistics_Data_1,
					_statistics)
				.Packet));
			
			break;

		case Ralratia.NetworkProcess.InitUserInfo:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(1, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.CashIndex:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(35, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.Message:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(11, 256).Packet));
			break;

		case Ralratia.NetworkProcess.GetTicket:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(71, 256).Packet));

			break;
		case Ralratia.NetworkProcess.GetTicketConfirm:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(72, 256).Packet));
			
			break;
		
		// 우편 리스트
		case Ralratia.NetworkProcess.GetMailList:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(41, 256).Packet));

			break;
		// 우편 상세보기
		case Ralratia.NetworkProcess.GetMailDesc:
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(42, 256).Packet));
			break;
		// 우편 삭제
		case Ralratia.NetworkProcess.EraseMail:
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(43, 256).Packet));
			break;
		// 우편 상세보기
		case Ralratia.NetworkProcess.GetMailDescConfirm:
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(44, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.CreateUserID:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(2, 256).Packet));

			break;
			
		case Ralratia.NetworkProcess.CpiEquest:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(7, 256).Packet));

			break;

		case Ralratia.NetworkProcess.DayReward:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(3, 256).Packet));
			break;

		case Ralratia.NetworkProcess.DayRewardV2:
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(3, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.Tutorial:
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(6, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.GetRankingList:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(21, 256).Packet));
			
			break;

		case Ralratia.NetworkProcess.GetBuyItemList:
		case Ralratia.NetworkProcess.BuyItem_Rebirth:
		// These three processes share one handshake number, as do BuyItem and BuyItemGB below and
		// the two daily-reward processes.
		case Ralratia.NetworkProcess.GetBuyItemListGB:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(34, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.ReqBuyItemAndroid:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(32, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.RegBuyItemAndroid:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(33, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.BuyItem:
		case Ralratia.NetworkProcess.BuyItemGB:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(31, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.PutGameData:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(51, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.PutGameDataConfirm:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(52, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.GetGameData:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(53, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.GetGameDataConfirm:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(54, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.PutClassData:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(55, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.GetClassData:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(56, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetStage:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(61, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetPhase:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(62, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.StageCompetitionStart:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(63, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.StageCompetitionClear:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(64, 256).Packet));
			
			break;

		case Ralratia.NetworkProcess.GetMatchUser:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(91, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetMatchUserConfirm:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(95, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.PutMatchUser:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(94, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.RegMatchResult:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(92, 256).Packet));
			
			break;

		case Ralratia.NetworkProcess.GetGlMatchList:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(93, 256).Packet));
			
			break;
			
		case Ralratia.NetworkProcess.GetPvPWeight:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(65, 256).Packet));
			
			break;
		
		case Ralratia.NetworkProcess.Get_Push:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(4, 256).Packet));
			break;
			
		case Ralratia.NetworkProcess.Set_Push:
			_sock.Send(EncodePacket(new Network.PU_Packet.CSConnect(5, 256).Packet));
			break;
		}
		
		Debug.Log ("EXIT _currentProcess(  "+_currentProcess+"  )");
	}

	/// <summary>
	/// Ends the exchange. Clearing _sock lets CreateConnect accept a new request, setting _receive
	/// keeps OnError quiet, and setting _done hands the result to Update.
	/// </summary>
	private void OnClose(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		_receive = true;
		_sock = null;
		_currentSocket = -1;
		_done = true;
	}

	private void OnSend(object sender, AsyncSocket.AsyncSocketSendEventArgs e)
	{

	}

	/// <summary>
	/// Repeats every TimeOver seconds once armed. When its check finds the exchange still open, it
	/// closes the socket and sets ack -1 and the TimeOut message, so the exchange ends through the
	/// error callback once OnClose marks it done.
	/// </summary>
	public void TimeOut()
	{

		if (_receive == false || _done == false || _sock != null)
		{
			if (_refCount > 0)
			{
				_refCount--;
			}
			
			_lastProcess = _currentProcess;

			_sock.Close();
			
			_ack = -1;
			
			_retMessage = StringManager.instance.GetString(Ralratia.StringNum.TimeOut);
		}
	}

	/// <summary>
	/// Maps an ack code and the current process to a player message in _retMessage, prefixed with
	/// Color.black like the other messages here. Codes -1 to -4 pick a text per process, the other
	/// listed codes a fixed text, and unlisted codes leave the message unchanged. Afterwards the
	/// exchange either asks the server for an exception message or ends.
	/// </summary>
	public string GetErrorString(int ack)
	{
		string errString = null;

		switch (ack)
		{
		case -1:
			switch (_currentProcess)
			{
			case Ralratia.NetworkProcess.CreateUserID:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_CreateID);
				break;
			case Ralratia.NetworkProcess.GetStage:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetDungeonList);
				break;
			case Ralratia.NetworkProcess.GetPhase:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetDungeonInfo);
				break;
			case Ralratia.NetworkProcess.GetRankingList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetRankingList);
				break;
			case Ralratia.NetworkProcess.GetGlMatchList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetFriendList);
				break;
			case Ralratia.NetworkProcess.GetMatchUser:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetUserInfo);
				break;
			case Ralratia.NetworkProcess.GetMailDesc:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetMailInfo);
				break;
			case Ralratia.NetworkProcess.Statistics:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_PlayDate);
				break;
			default:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_Network);
				break;
			}
			// Every -1 message ends with the retry text.
			_retMessage += StringManager.instance.GetString(Ralratia.StringNum.PleaseRetry);
			break;

		case -2:
			switch (_currentProcess)
			{
			case Ralratia.NetworkProcess.CreateUserID:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_CreateID);
				break;
			case Ralratia.NetworkProcess.GetStage:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_GetDungeonList);
				break;
			case Ralratia.NetworkProcess.GetPhase:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetDungeonInfo);
				break;
			case Ralratia.NetworkProcess.GetRankingList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetRankingList);
				break;
			case Ralratia.NetworkProcess.GetGlMatchList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetFriendList);
				break;
			case Ralratia.NetworkProcess.GetMatchUser:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetUserInfo);
				break;
			case Ralratia.NetworkProcess.GetMailDesc:
			case Ralratia.NetworkProcess.GetMailDescConfirm:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_GetMailInfo);
				break;
			case Ralratia.NetworkProcess.BuyItem:
			case Ralratia.NetworkProcess.ReqBuyItemAndroid:
			case Ralratia.NetworkProcess.RegBuyItemAndroid:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Item);
				break;
				
			case Ralratia.NetworkProcess.GetGameData:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_LoadData);
				break;
				
			case Ralratia.NetworkProcess.PutGameData:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_SaveData);
				break;
			case Ralratia.NetworkProcess.Statistics:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_PlayDate);
				break;
			default:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error);
				break;
			}
			break;
		case -3:
			switch (_currentProcess)
			{
			case Ralratia.NetworkProcess.CreateUserID:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_UserID);
				break;
			case Ralratia.NetworkProcess.GetTicket:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_Ticket);
				break;
			case Ralratia.NetworkProcess.GetTicketConfirm:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_Ticket);
				break;
			case Ralratia.NetworkProcess.GetStage:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DungeonList);
				break;
			case Ralratia.NetworkProcess.GetPhase:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DungeonData);
				break;
			case Ralratia.NetworkProcess.StageCompetitionClear:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DungeonRegister);
				break;
			case Ralratia.NetworkProcess.GetPvPWeight:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_PvPWeightData);
				break;
			case Ralratia.NetworkProcess.GetMatchUser:
				if (_matchType >= 3)
				{
					_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Get_FriendInfo); // 친구 정보를 획득할 수 없습니다.
				}
				else
				{
					_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_UserData);
				}
				break;
			case Ralratia.NetworkProcess.GetMatchUserConfirm:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_ConfirmUserData);
				break;
			case Ralratia.NetworkProcess.RegMatchResult:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_PvPSeq);
				break;
			case Ralratia.NetworkProcess.GetRankingList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_RankingList);
				break;
			case Ralratia.NetworkProcess.GetGlMatchList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_FriendList);
				break;
			case Ralratia.NetworkProcess.DayReward:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DayReward);
				break;
			case Ralratia.NetworkProcess.DayRewardV2:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DayReward);
				break;
			case Ralratia.NetworkProcess.Message:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_Message);
				break;

			case Ralratia.NetworkProcess.GetGameData:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_BackUpData);
				break;

			case Ralratia.NetworkProcess.GetMailList:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_MailList);
				break;

			case Ralratia.NetworkProcess.GetMailDesc:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_MailInfo);
				break;
				
			case Ralratia.NetworkProcess.EraseMail:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_DelMail);
				break;
				
			case Ralratia.NetworkProcess.GetMailDescConfirm:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_ConfirmMainInfo);
				break;
			case Ralratia.NetworkProcess.BuyItem:
			case Ralratia.NetworkProcess.ReqBuyItemAndroid:
			case Ralratia.NetworkProcess.RegBuyItemAndroid:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Item);
				break;
			case Ralratia.NetworkProcess.Statistics:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_PlayDate);
				break;
			case Ralratia.NetworkProcess.CashIndex:
				// For cash use, the failure text depends on the UseCashType stored by
				// CreateConnect, and the try-again text is always appended.
				switch (_use_cash_type)
				{
					case Ralratia.UseCashType.Use_Inven:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Inven);
						break;
					case Ralratia.UseCashType.Use_Level:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Level);
						break;
					case Ralratia.UseCashType.Use_BoxOpen:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_BoxOpen);
						break;
					case Ralratia.UseCashType.Use_RepairItem:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Repair);
						break;
					case Ralratia.UseCashType.Use_Rebirth:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_But_Rebirth);
						break;
					case Ralratia.UseCashType.Use_BuyItem:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Buy_Item);
						break;
					case Ralratia.UseCashType.Use_EnchantPartySkill:
						_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_Enchant_Skill);
						break;
				}
				_retMessage += " " +StringManager.instance.GetString(Ralratia.StringNum.TryAgain);
				
				break;
			default:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_Data);
				break;

			}
			break;
		case -4:
			switch (_currentProcess)
			{
			case Ralratia.NetworkProcess.CreateUserID:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Invalid_Data_CeateID);
				break;
			case Ralratia.NetworkProcess.Statistics:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Fail_PlayDate);
				break;
			default:
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Invalid_Data);
				break;
			}
			
			break;
			
		case -9:

			// Only vendor 0 and KT have a text for -9; for other vendors the message keeps its
			// previous value.
			if (Settings.instance._vendor == 0)
			{
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Month_Pay_Over);
			}
			else if (Settings.instance._vendor == Ralratia.Vendor.KT)
			{
				_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Month_Pay_Over_KT);
			}

			break;
		
		case -10:
			
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Day_Pay_Over);
			
			break;
			
		case -16:
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Already_Use_ID);
			
			break;
			
		case -17:
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.No_BackUpData);
			
			break;

		case -22:
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Deficit_Cash);
			
			break;
		case -7 :
		case -8 :
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Hacking_User);
			
			break;

		}
        
		// At -50 or lower the exchange stays open: it switches to ExceptionMessage and asks the
		// server for its text, and OnReceive turns the reply into the message.
		if (_ack <= -50)
		{
			_currentProcess = Ralratia.NetworkProcess.ExceptionMessage;
			
			_sock.Send(EncodePacket(new Network.PU_Packet.CSGetExceptionMessage(_ack).Packet));
		}
		else
		{

			// Otherwise the code is appended, so a -3 on GetStage yields the No_DungeonList text
			// followed by "(-3)"; clearing _currentSocket makes OnError ignore further errors from
			// this socket.
			_retMessage += "(" + ack + ")";

			_currentProcess = Ralratia.NetworkProcess.Close;
			
			_currentSocket = -1;
			
			if (_sock != null)
			{
				_sock.Close();
			}
		}
		
		// The message is delivered through _retMessage; errString keeps its initial null.
		return errString;
	}
	
	/// <summary>
	/// Starts one request. parameters[0] is the process, and the later entries depend on it, as
	/// read in the switch below. When a socket is still open or a connect is still pending, the
	/// request is refused at once through errorClose.
	/// </summary>
	public void CreateConnect(NetworkManager.DoneDele doneClose, NetworkManager.ErrorDele errorClose, params object[] parameters)
	{
		// Also refuses while a delayed NetConnect is still pending.
		if (_sock != null || IsInvoking("NetConnect"))
		{
			// The busy message is only lent to errorClose; the running exchange's own message and
			// callbacks are left as they were.
			string activeMessage = _retMessage;
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_Network) + StringManager.instance.GetString(Ralratia.StringNum.PleaseRetry);
			errorClose();
			_retMessage = activeMessage;
			
			return;
		}
		
		// Fresh state for the new exchange; with _retMessage null it ends as a success unless a
		// failure sets a message.
		_receive = false;
		_done = false;
		_retMessage = null;
		
		_doneClose = doneClose;
		_errorClose = errorClose;

		// parameters[0] has to be a NetworkProcess; the unboxing casts below throw when later
		// entries are missing or of another type.
		_currentProcess = (Ralratia.NetworkProcess)parameters[0];
		
		switch (_currentProcess)
		{
		case Ralratia.NetworkProcess.CreateUserID:
			_userID = (string)parameters[1];
			
			break;
			
		case Ralratia.NetworkProcess.CashIndex:
			_use_cash_type = (Ralratia.UseCashType)parameters[1];
			_cashValue = (int)parameters[2];
			
			break;

		case Ralratia.NetworkProcess.PutGameData:
			_totalGameDataSize = (int)parameters[1];
			
			break;
			
		case Ralratia.NetworkProcess.GetStage:
			// The stage list is rebuilt from scratch on each GetStage request.
			_stageInfos.Clear();

			_listPageNum = (int)parameters[1];
			
			break;
			
		case Ralratia.NetworkProcess.GetPhase:
			_areaNum = (int)parameters[1];
			_stageNum = (int)parameters[2];

			break;
			
		case Ralratia.NetworkProcess.StageCompetitionStart:
			_stageNum = (int)parameters[1];

			break;

		case Ralratia.NetworkProcess.GetMatchUser:
			// Type 0 sends an empty target; any other type reads the user id, gl id and slot from
			// parameters 2 to 4.
			_matchType = (byte)parameters[1];
			
			if (_matchType == 0)
			{
				_userInfo._user_id = string.Empty;
				_userInfo._gl_id = string.Empty;
				_userInfo._slot_num = 0;
			}
			else
			{
				_userInfo._user_id = (string)parameters[2];
				_userInfo._gl_id = (string)parameters[3];
				_userInfo._slot_num = (byte)parameters[4];
			}

			break;

		case Ralratia.NetworkProcess.RegMatchResult:

			_matchResult = (byte)parameters[1];
			
			break;

		case Ralratia.NetworkProcess.GetRankingList:
			_matchGrade = (byte)parameters[1];
			_rankType = (byte)parameters[2];
			
			break;

		case Ralratia.NetworkProcess.GetClassData:
			// Reads parameters 2 and 3.
			_userInfo._user_id = (string)parameters[2];
			_userInfo._slot_num = (byte)parameters[3];
			
			break;
			
		case Ralratia.NetworkProcess.GetMailList:
			
			_mailInfos.Clear();
			
			break;
			
			
		case Ralratia.NetworkProcess.GetMailDesc:
		case Ralratia.NetworkProcess.EraseMail:
		case Ralratia.NetworkProcess.GetMailDescConfirm:
			
			_mailSequence = (int)parameters[1];
			
			break;
		case Ralratia.NetworkProcess.GetBuyItemList:
		case Ralratia.NetworkProcess.GetBuyItemListGB:
			
			// Purchase-list and purchase requests connect at once instead of after the 1.5 s
			// delay.
			InvokeRepeating("TimeOut", TimeOver, TimeOver);
			
			NetConnect();
			
			return;
			
		case Ralratia.NetworkProcess.BuyItem:
		case Ralratia.NetworkProcess.ReqBuyItemAndroid:
			_itemSeq = (int)parameters[1];
			
			InvokeRepeating("TimeOut", TimeOver, TimeOver);
			
			NetConnect();
			
			return;
			
		case Ralratia.NetworkProcess.RegBuyItemAndroid:
			_itemSeq = (int)parameters[1];
			_result = (byte)parameters[2];
			_errCode = (int)parameters[3];
			_subErrCode = (int)parameters[4];
			
			InvokeRepeating("TimeOut", TimeOver, TimeOver);
			
			NetConnect();
			
			return;
			
		case Ralratia.NetworkProcess.BuyItemGB:
			_itemSeq = (int)parameters[1];
			
			InvokeRepeating("TimeOut", TimeOver, TimeOver);
			
			NetConnect();
			
			return;
		case Ralratia.NetworkProcess.CpiEquest:
			_cpi_index = (int)parameters[1]; 
			_cpi_value = (string)parameters[2];
			
			break;
		
		case Ralratia.NetworkProcess.Set_Push:

			_push_flag = (byte)parameters[1];

			break;
		case Ralratia.NetworkProcess.Statistics:
			_statistics = (byte)parameters[1];
			_listPageNum = 0;
			_currentProcess = Ralratia.NetworkProcess.Statistics;
			break;
		}
		
		// Other processes connect after 1.5 s; while this is pending, further CreateConnect calls
		// are refused.
		Invoke("NetConnect", 1.5f);
	}
	
	/// <summary>
	/// Cancels every pending invoke, then connects; a refused connect ends with ack -1 and a
	/// network error message, while an accepted one arms the repeating TimeOut.
	/// </summary>
	private void NetConnect()
	{
		CancelInvoke();
		
		if (!Connect(0))
		{
			_lastProcess = _currentProcess;

			_sock.Close();
			
			_ack = -1;
			
			_retMessage = Color.black + StringManager.instance.GetString(Ralratia.StringNum.Error_Network) + StringManager.instance.GetString(Ralratia.StringNum.PleaseRetry);
		}
		else
		{
			InvokeRepeating("TimeOut", TimeOver, TimeOver);
		}		
	}

	/// <summary>
	/// Every outgoing packet passes through here: for KT it is Base64-encoded by
	/// PU_Packet.EncodeBase64, and for other vendors it is returned unchanged.
	/// </summary>
	public byte[] EncodePacket(byte[] packet)
	{
		if (Settings.instance._vendor == Ralratia.Vendor.KT)
		{
			return Network.PU_Packet.EncodeBase64(packet);
		}

		return packet;
	}

	/// <summary>
	/// Callbacks take no arguments; callers read results from the public fields and from
	/// retMessage.
	/// </summary>
	public delegate void DoneDele();
	public delegate void ErrorDele();
	
	/// <summary>
	/// Id of the socket whose errors count; -1 when there is none.
	/// </summary>
	private int _currentSocket = -1;
	
	/// <summary>
	/// Replaced by each SCConnect reply; Awake sets it to null before any exchange.
	/// </summary>
	public Ralratia.ConnectInfo _connectInfo = new Ralratia.ConnectInfo();
	
	/// <summary>
	/// Passed to the ranking and match-user readers.
	/// </summary>
	public Ralratia.GetUserInfo _myInfo = new Ralratia.GetUserInfo();
	/// <summary>
	/// Target user for match, class-data and match-registration requests; replaced by the
	/// SCGetMatchUser reply.
	/// </summary>
	public Ralratia.GetUserInfo _userInfo = new Ralratia.GetUserInfo();
	public Ralratia.MailInfo _mailInfo = new Ralratia.MailInfo();
	
	public Ralratia.NetworkProcess _currentProcess;
	public Ralratia.NetworkProcess _lastProcess;
	
	private string _aid;

	public int _itemSeq;
	private int _itemNameSeq;

	private byte _result;
	private int _errCode;
	private int _subErrCode;
	
	/// <summary>
	/// 1 means success; negative values are the error codes mapped by GetErrorString, with -50 and
	/// lower meaning a server exception message. Update resets it to 0.
	/// </summary>
	public sbyte _ack;
	
	/// <summary>
	/// Frame being assembled, sized from the header and one byte larger for KT.
	/// </summary>
	private byte[] _packet;
	private int _packetLength;
	
	/// <summary>
	/// Set by OnClose and OnError; consumed and cleared by Update.
	/// </summary>
	private bool _done = false;
	/// <summary>
	/// True while a reply is handled or after close; OnError only acts while it is false.
	/// </summary>
	private bool _receive = false;

	/// <summary>
	/// True when the next receive starts a new frame; false while a frame is partly received.
	/// </summary>
	private bool _packetEnded = true;
	
	// 구매 구매내역
	public System.Collections.Generic.List<Ralratia.BuyItemInfo> _buyItemInfos;
	/// <summary>
	/// Replies append to these lists; CreateConnect empties only _stageInfos and _mailInfos.
	/// </summary>
	public System.Collections.Generic.List<Ralratia.GetUserInfo> _userInfos;
	public System.Collections.Generic.List<Ralratia.GetStageInfo> _stageInfos;
	public System.Collections.Generic.List<Ralratia.MailInfo> _mailInfos;
	
	public string _userID;
	public string _message;
	public int _stage_total_count;
	public int _matchSeq;
	
	/// <summary>
	/// Page requested by GetStage, GetRankingList and GetGlMatchList; list replies advance it when
	/// a page is full.
	/// </summary>
	public int _listPageNum;
	
	public int _areaNum;
	public int _stageNum;
	public int _pvpItemID;
	public int _pvpwinPoint;
	
	public int _day_max_reward_num;
	public int _day_cur_reward_num;
	
	public int _day_user_reward_end;
	
	public int _day_Reward;
	
	public int _ticketCnt;
	
	/// <summary>
	/// Count of connect and handshake events not yet balanced by a receive; above five the exchange
	/// is aborted. CreateSocket resets it.
	/// </summary>
	public byte _refCount = 0;
	
	/// <summary>
	/// Bytes of _gameData to upload, set by CreateConnect; _curdatapos is the offset of the current
	/// slice for both uploads and downloads.
	/// </summary>
	public int _totalGameDataSize;
	public int _curdatapos = 0;
	public int _sendSlotNum;
	
	/// <summary>
	/// Cash amount sent in CashIndex requests; overwritten by the mail-confirm and CPI replies.
	/// </summary>
	public int _cashValue;
	
	public int _mailSequence;
	
	public short _sendGameDataSize;
	public byte[] _gameData;
	public byte[] _classData;
	
	public byte _rankType;
	public byte _matchType;
	public byte _matchGrade;
	public byte _matchSlotNum;
	public byte _matchResult;
	public byte _messageNum;
	public byte _ticketType;
	
	public bool _isNextMessage;
	
	public bool _exceptionExit;
	
	public Ralratia.UseCashType _use_cash_type;
	
	private short _tmpcommand;
	/// <summary>
	/// _cashInfo is the latest server cash; _useCashVal is its difference to the MyInfo cash, with
	/// the sign each reply handler gives it.
	/// </summary>
	public int _cashInfo;
	public int _useCashVal;
	
	public byte _statistics;
	
	private  int          _cpi_index;
	private  string       _cpi_value;
	
	private byte _push_flag;
	/// <summary>
	/// Filled from the final statistics reply.
	/// </summary>
	public byte _nextstatisInfotime;

	private bool send = false;
	/// <summary>
	/// Set by the ranking and match-list replies when a full page arrived.
	/// </summary>
	public bool _isnextpage = false;

	public int _continue_num;
	public int _today_Reward_gold;
	public int _today_Reward_star;

	public int _tomorrow_Reward_gold;
	public int _tomorrow_Reward_star;
}
