/*
 * Runs short request-and-reply exchanges with a server over an async socket: gift checks, item
 * purchase requests and purchase results. Each public call stores its parameters, sets a Process
 * and connects. While no server info is known, the first connection only asks for it; closing that
 * socket leaves the process open, so OnClose reconnects to the returned address, and OnConnet
 * sends the packet for the current Process. OnReceive reassembles and decodes each reply, and ends
 * the exchange with Process.Close and a socket close, after which OnClose sets _done. Update then
 * invokes the caller's CloseDele once, and results are read through the ret properties.
 */
using AsyncSocket;
using Ralratia;
using Network.Packet;
using System;
using System.Net.Sockets;
using UnityEngine;


public class NetworkGO : MonoBehaviour {
    
    public enum Vendor
    {
        SKT, KT, LGU,
    }
    enum Process
    {
        ItemRequest, ItemResult, CheckGift, Close,
    }
    public delegate void CloseDele();

    /// <summary>
    /// Used only while no server info has been fetched and Settings gives no server IP; the port
    /// comes from the vendor.
    /// </summary>
    const string TestIP = "203.0.113.18";
    const string RealIP = "203.0.113.37";
    const int SKT_Port = 17054;
    const int KT_Port = 17052;
    const int LGU_Port = 17053;

    public static NetworkGO instance = null;

    /// <summary>
    /// Id of the socket whose errors count: 0 for the first connection, 1 for the connection to the
    /// fetched server address, and -1 once closed. OnError ignores events whose ID differs.
    /// </summary>
    private int _currentSocket = -1;

    /// <summary>
    /// Run once from Update after _done, then cleared there, so it cannot fire twice for one
    /// exchange.
    /// </summary>
    [HideInInspector]
    public CloseDele _deleClose;

    private string _retMessage;
    public string retMessage { get { return _retMessage; } }

    private int _retBuySeq;
    public int retBuySeq { get { return _retBuySeq; } }

    private string _retPayCode;
    public string retPayCode { get { return _retPayCode; } }

    private int _retGiftValue;
    public int retGiftValue { get { return _retGiftValue; } }

    private AsyncSocketInterface _sock;

    private Process _currentProcess;

    /// <summary>
    /// Filled by the server-info reply and never cleared here; once set, Connect and OnClose go
    /// straight to its IP and port, and OnConnet stops asking for it.
    /// </summary>
    private SCGetServerInfo _serverInfo;


    private Vendor _vendor;
    private string _phoneNumber;
    private string _phoneModel;

    private int _gameID;
    private int _itemSeq;
    private int _itemNameSeq;
    private byte _saleCode;

    private byte _result;

    private int _errCode;
    private int _subErrCode;

    private string _appID;

    /// <summary>
    /// Reassembly state for one reply: _packet is sized from the header length, _packetLength
    /// counts the bytes filled so far, and _packetEnded is true when the next chunk starts a new
    /// packet.
    /// </summary>
    private byte[] _packet;
    private int _packetLength;
    bool _packetEnded = true;

    /// <summary>
    /// Set by OnClose or OnError inside the socket callbacks; Update turns it into the close
    /// callback.
    /// </summary>
    bool _done;


	/// <summary>
	/// With server info known, opens a fresh socket with id 1 at that address; otherwise uses the
	/// socket the caller created, a vendor port, and the IP from Settings if set, else the test or
	/// real address.
	/// </summary>
	void Connect( bool testServer)
    {
		if( _serverInfo != null )
		{
			CreateSocket(1);
			_sock.Connect( _appID, _serverInfo.IP, _serverInfo.Port );
		}
		else
		{
	        // The constant ports fit in a short, so the int constants convert implicitly; SKT's
	        // port is the starting value.
	        short port = SKT_Port;

	        switch (_vendor)
	        {
	        case Vendor.SKT:
	            port = SKT_Port;
	            break;
	        case Vendor.KT:
	            port = KT_Port;
	            break;
	        case Vendor.LGU:
	            port = LGU_Port;
	            break;
	        }

			if( !string.IsNullOrEmpty(Settings.instance._serverIP) ) {
	        _sock.Connect(_appID, Settings.instance._serverIP, port);
			} else if( testServer ) {
	        _sock.Connect(_appID, TestIP, port);
			} else {
	        _sock.Connect(_appID, RealIP, port);
			}
		}
    }

    /// <summary>
    /// Replaces _sock with a new client and hooks every handler; the previous socket is not closed
    /// here. The new id becomes the one OnError accepts.
    /// </summary>
    private void CreateSocket(int id)
    {
        _sock = new AsyncSocketClient(id);

        _sock.OnConnet += new AsyncSocketConnectEventHandler(OnConnet);
        _sock.OnClose += new AsyncSocketCloseEventHandler(OnClose);
        _sock.OnSend += new AsyncSocketSendEventHandler(OnSend);
        _sock.OnReceive += new AsyncSocketReceiveEventHandler(OnReceive);
        _sock.OnError += new AsyncSocketErrorEventHandler(OnError);

        _currentSocket = id;
    }

    /// <summary>
    /// Starts a gift check; _retGiftValue is reset to 0, so a failed exchange reports 0 rather than
    /// the previous result.
    /// </summary>
    public void CheckGift(bool testServer, Vendor vendor, int gameID, byte saleCode, string appID, CloseDele deleClose)
    {
        _gameID = gameID;
        _vendor = vendor;
        _saleCode = saleCode;
        _appID = appID;
        
        _done = false;

        _deleClose = deleClose;
        _retGiftValue = 0;
        _retMessage = null;

        // Id 0 marks the first hop; Connect replaces this socket with id 1 when server info
        // already exists.
        CreateSocket(0);

        _currentProcess = Process.CheckGift;
	    Connect(testServer);
    }

    public void BuyItemRequest(bool testServer, Vendor vendor, int gameID, int itemSeq, int itemNameSeq, byte saleCode, string appID, CloseDele deleClose)
    {
        _gameID = gameID;
        _itemSeq = itemSeq;
        _itemNameSeq = itemNameSeq;
        _saleCode = saleCode;
        _appID = appID;
        _vendor = vendor;
        // The sequence saved by TStoreSucceeded, or 0 if none, goes into the T store request
        // packet; the reply then overwrites _retBuySeq.
        _retBuySeq = PlayerPrefs.GetInt("RBS", 0);
        
        _done = false;

        _deleClose = deleClose;
        _retMessage = null;

        CreateSocket(0);
        _currentProcess = Process.ItemRequest;
        
        Connect(testServer);

    }
    /// <summary>
    /// Saves the sequence from the last request reply, so the next BuyItemRequest sends it.
    /// </summary>
    public void TStoreSucceeded()
    {
        PlayerPrefs.SetInt("RBS", _retBuySeq);
    }

    /// <summary>
    /// Only SKT reports a result to the server, reusing _retBuySeq from the earlier request. For
    /// other vendors deleClose runs at once, synchronously, without going through Update.
    /// </summary>
    public void BuyItemResult(bool testServer, Vendor vendor, int gameID, byte result, int errCode, int subErrCode, CloseDele deleClose)
    {
        // T store의 경우는 _retBuySeq가 꼭 필요하다.
        if (vendor == Vendor.SKT)
        {
            CreateSocket(0);
            
            _gameID = gameID;
            _result = result;
            _errCode = errCode;
            _subErrCode = subErrCode;
            _vendor = vendor;

            _done = false;

            _deleClose = deleClose;
            _retMessage = null;

            _currentProcess = Process.ItemResult;
            Connect(testServer);
        }
        else
        {
            if (deleClose != null)
            {
                deleClose();
            }
        }
    }

    /// <summary>
    /// Registers the singleton and keeps it across scene loads. The phone number and model are read
    /// once here and passed into the request packets built in OnConnet.
    /// </summary>
    void Awake()
    {

        instance = this;
        useGUILayout = false;
	    DontDestroyOnLoad(this);

        _phoneNumber = RalratiaADBinding.getPhoneNumber();
        _phoneModel = SystemInfo.deviceModel;
        _deleClose = null;
    }

    // Update is called once per frame
	void Update () 
    {
        // Pumps the socket each frame. When an exchange has finished, the stored callback runs
        // here and is then cleared.
        if (_sock != null)
            _sock.Update();

        if (_done)
        {

            if (_deleClose != null)
            {
                _deleClose();
                _deleClose = null;
            }
            _done = false;
        }
	}

    /// <summary>
    /// Collects chunks into one packet using the header length, then handles it. Example: a header
    /// length of 40 with a 24-byte chunk stores 24 bytes and waits; a 16-byte chunk then completes
    /// it, while a 20-byte chunk would exceed the remaining 16 and abort.
    /// </summary>
    void OnReceive(object sender, AsyncSocketReceiveEventArgs e)
    {
        if (_packetEnded)
        {
            short length = Packet.GetLengthFromHeader(e.ReceiveData);

            // A length below the header size, or more bytes than the header announces, aborts the
            // exchange. A chunk holding more than one packet is not split.
            if (length < Packet.HEADER_SIZE || e.ReceiveBytes < 0 || e.ReceiveBytes > length)
            {
                AbortMalformedPacket();
                return;
            }

            _packet = new byte[length];
            Array.Copy(e.ReceiveData, 0, _packet, 0, e.ReceiveBytes);
            _packetLength = e.ReceiveBytes;

            if (length != e.ReceiveBytes)
            {
                _packetEnded = false;
                return;
            }
        }
        else
        {
            if (_packet == null || e.ReceiveBytes < 0 || e.ReceiveBytes > _packet.Length - _packetLength)
            {
                AbortMalformedPacket();
                return;
            }

            Array.Copy(e.ReceiveData, 0, _packet, _packetLength, e.ReceiveBytes);
            _packetLength += e.ReceiveBytes;

            if (_packetLength == _packet.Length)
                _packetEnded = true;
            else
                return;
        }

        short command = Packet.GetCommandFromHeader(_packet);
        sbyte ack = Packet.GetAckFromHeader(_packet);

        // A known vendor message closes the exchange, and the method returns. With no known
        // message, GetErrorString has sent a request for the server's message, and processing
        // continues into the command switch.
        if (ack != Packet.ACK_SUCCESS)
        {
            _retMessage = GetErrorString(ack);
            if( _retMessage != null )
                return;
        }
        /*
         * ack값이 SUCCESS 가 아닐 경우 차후 Packet 받아서 에러처리 처리후 Client에 Close FLAG 넘겨서 수동으로 
         * Error 메시지를 요청
         */


        switch (command)
        {
        // Reply commands are matched as the request constant plus HEADER_SIZE.
        case Packet.CS_GET_EXCEPTION_MESSAGE + Packet.HEADER_SIZE:
            {
                SCGetExceptionMessage p = new SCGetExceptionMessage(_packet);

                _retMessage = p.Message;
                // A null message leaves the process open, so the close below makes OnClose
                // reconnect.
                if( _retMessage != null )
                    _currentProcess = Process.Close;

                // Clearing _currentSocket before Close stops OnError from acting on this socket.
                _currentSocket = -1;
                _sock.Close();
    	        break;
            }
        case Packet.CS_GET_SERVER_INFO + Packet.HEADER_SIZE:
            {
                // Closing without Process.Close makes OnClose reconnect to the address just
                // received and send the actual request.
                _serverInfo = new SCGetServerInfo(_packet);

                _currentSocket = -1;
                _sock.Close();
    	        break;
            }
        case Packet.CS_BUY_ITEM + Packet.HEADER_SIZE:
            {
                _currentProcess = Process.Close;

                _currentSocket = -1;
                _sock.Close();
                break;
            }
        case Packet.CS_BUY_ITEM_T_STORE_REQUEST + Packet.HEADER_SIZE:
            {
                SCBuyItemTStoreRequest p = new SCBuyItemTStoreRequest(_packet);

                // Both values are kept for the caller; TStoreSucceeded later saves BuySeq.
                _retBuySeq = p.BuySeq;
                _retPayCode = p.PayCode;

                _currentProcess = Process.Close;

                _currentSocket = -1;
                _sock.Close();
                break;
            }
        case Packet.CS_BUY_ITEM_T_STORE_RESULT + Packet.HEADER_SIZE:
            {
                _currentProcess = Process.Close;

                _currentSocket = -1;
                _sock.Close();
                break;
            }
        case Packet.CS_CHECK_GIFT + Packet.HEADER_SIZE:
            {
                SCCheckGift p = new SCCheckGift(_packet);

                _retGiftValue = p.gift_value;
    
                _currentProcess = Process.Close;

                _currentSocket = -1;
                _sock.Close();
    	        break;
            }

        }
    }
    /// <summary>
    /// Drops the partial buffer, so the next chunk starts a new packet, and ends the exchange with
    /// a network-error message; the close then lets OnClose set _done.
    /// </summary>
    private void AbortMalformedPacket()
    {
        _packetEnded = true;
        _packet = null;
        _packetLength = 0;
        _retMessage = "네트워크 에러";
        _currentProcess = Process.Close;
        _currentSocket = -1;
        _sock.Close();
    }

    void OnError(object sender, AsyncSocketErrorEventArgs e)
    {
		// Only errors from the current socket count. _done fires the callback with a network-error
		// message, and dropping _sock stops Update from pumping it.
		if( _currentSocket == e.ID )
		{
            _retMessage = "네트워크 에러";
			_done = true;
			_sock = null;
		}
    }

    void OnConnet(object sender, AsyncSocketConnectionEventArgs e)
    {
		// Picks the packet for this connection: server info first if unknown, then the gift check,
		// else a purchase packet by vendor. SKT sends the T store request or result; other vendors
		// send only a buy request, so ItemResult sends nothing for them.
		if( _serverInfo == null )
        	_sock.Send(EncodePacket(new CSGetServerInfo(_gameID, _phoneNumber).Packet)); // 서버정보 얻기
        else if (_currentProcess == Process.CheckGift)
        {
            _sock.Send(EncodePacket(new CSCheckGift(_gameID, _phoneNumber, _saleCode).Packet));
        }
		else
		{
	        switch (_vendor)
	        {
	        case Vendor.SKT:
	            switch (_currentProcess)
	            {
	            case Process.ItemRequest:
	                _sock.Send(EncodePacket(new CSBuyItemTStoreRequest(_phoneNumber, _phoneModel, _gameID, _itemSeq, _itemNameSeq, _saleCode, _retBuySeq).Packet));
	                break;
	            case Process.ItemResult:
	                _sock.Send(EncodePacket(new CSBuyItemTStoreResult(_phoneNumber, _phoneModel, _retBuySeq, _result, _gameID, _errCode, _subErrCode).Packet));
	                break;
	            }
	            break;
	        default:
	            switch (_currentProcess)
	            {
	            case Process.ItemRequest:
		            _sock.Send(EncodePacket(new CSBuyItem(_phoneNumber, _phoneModel, _gameID, _itemSeq, _itemNameSeq, _saleCode, _appID).Packet));
	                break;
	            }
	            break;
	        }
		}
    }
    /// <summary>
    /// An open process means the exchange has not ended, as after the server-info reply, so a new
    /// socket with id 1 connects to the stored address. A close under Process.Close finishes the
    /// exchange for Update.
    /// </summary>
    void OnClose(object sender, AsyncSocketConnectionEventArgs e)
    {
        if (_currentProcess != Process.Close)
        {
            /*
             * error message가 서버에서 넘어오지 않았을 경우 Close가 호출되서 
             * 임의로 Close를 호출한 후 서버에서 수신한 ack값에 대한 error message 요청
             */
            CreateSocket(1);
            _sock.Connect(_appID, _serverInfo.IP, _serverInfo.Port);
        }
        else
        {
            _done = true;
            _sock = null;
            _currentSocket = -1;
            
        }
    }
    void OnSend(object sender, AsyncSocketSendEventArgs e)
    {
    }


    /// <summary>
    /// Maps an ack code to a vendor-specific message and also acts on the socket. With a message it
    /// closes the exchange; without one it sends a request for the server's exception message. SKT
    /// and KT share the same codes, while LGU maps -6 and -7 to one message and adds -8 to -10.
    /// </summary>
    public String GetErrorString(int ack)
    {
        String errorMsg = null;
        
        switch (_vendor)
        {
        case Vendor.SKT:
            switch (ack)
            {
            case -1:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
                break;
                
            case -2:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
                break;
            case -3:
                errorMsg = "요청하신 데이터가 없습니다.";
                break;
            case -6:
                errorMsg = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";
                break;
            case -7:
                errorMsg = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";
                break;
            }
            break;
        case Vendor.KT:
            switch (ack)
            {
            case -1:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
                break;
            case -2:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
                break;
            case -3:
                errorMsg = "요청하신 데이터가 없습니다.";
                break;
            case -6:
                errorMsg = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";
                break;
            case -7:
                errorMsg = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";
                break;
            }
            break;
        case Vendor.LGU:
            switch (ack)
            {
            case -1:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
                break;
            case -2:
                errorMsg = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
                break;
            case -3:
                errorMsg = "요청하신 데이터가 없습니다.";
                break;
            case -6:
                errorMsg = "고객님은 구매 한도로 인해 구매가 불가능합니다.";
                break;
            case -7:
                errorMsg = "고객님은 구매 한도로 인해 구매가 불가능합니다.";
                break;
            case -8:
                errorMsg = "LGT임직원은 사용이 불가함을 양해바랍니다.문의처 help@billing.example";
                break;
            case -9:
                errorMsg = "펌웨어 업그레이드 이후 사용하세요";
                break;
            case -10:
                errorMsg = "정보료 상한금액이 초과되었습니다. 고객센터 [휴대폰:114/일반전화:1588-0010]";
                break;
            }
            break;
        }

		if( errorMsg == null ) {

			_sock.Send(EncodePacket(new CSGetExceptionMessage(_gameID, ack).Packet));
		}
		else
		{
			_currentProcess = Process.Close;

			_currentSocket = -1;
			_sock.Close();
		}

        return errorMsg;
    }

    /// <summary>
    /// KT packets go through Packet.EncodeBase64; other vendors get the raw bytes.
    /// </summary>
    public byte[] EncodePacket(byte[] packet)
    {
        if (_vendor == Vendor.KT)
        {
            return Packet.EncodeBase64(packet);
        }
        return packet;
    }
}
