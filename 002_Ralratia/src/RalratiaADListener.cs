/*
 * Receives string callbacks through IRalratiaADListener and turns them into game actions: purchase
 * results and errors, gift rewards, live login events, music resume, and local push scheduling on
 * pause. Purchase callbacks pick a handler by the name of m_reciveOBJ (Popup_IAP, GameManager or
 * PvPGameManager), so that field must be set before a purchase starts. Gift rewards go from
 * onGetGift, which applies gold at once or sends stars to the server, to ReceiveDone, which
 * applies the held totals and shows a popup on m_CPIReciveOBJ.
 */
using UnityEngine;
using System;

using Ralratia;

public class RalratiaADListener : MonoBehaviour, IRalratiaADListener {
	
	/// <summary>
	/// Purchase receiver whose name selects the handler; any other name makes a callback do
	/// nothing. Handlers read its name with no null check, so it must be set first;
	/// purchase-complete, non-ignored onError and both KT handlers reset it to null.
	/// </summary>
	[HideInInspector]
	public GameObject	m_reciveOBJ;
	/// <summary>
	/// Screen for gift reward popups, chosen by a name containing Main or Shop; when null the
	/// reward is still applied and only the popup is skipped.
	/// </summary>
	[HideInInspector]
	public GameObject	m_CPIReciveOBJ;
	/// <summary>
	/// Totals kept by onGetGift for ReceiveDone, since stars, and any gold given with them, are
	/// applied only after the server replies.
	/// </summary>
	int					m_CPIRewardGold;
	int					m_CPIRewardStar;
	bool				m_bCPIGetStar;

	/// <summary>
	/// Keeps the listener alive across scene loads so later callbacks still reach it.
	/// </summary>
	void Awake () {
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// With push enabled, cancels reminders 1 and 2 that a pause may have scheduled, so they do not
	/// fire during play.
	/// </summary>
	void Start () {
		m_CPIRewardGold = 0;
		m_CPIRewardStar = 0;
		m_bCPIGetStar 	= false;
		
		if( MyInfo.instance.Push == 1 ) {
			RalratiaADBinding.cancelLocalPushNotification( 1 );
			RalratiaADBinding.cancelLocalPushNotification( 2 );
		}
	}

	/// <summary>
	/// Returns until both singletons exist, since scheduling needs MyInfo's push flag and
	/// StringManager's texts. Pausing schedules reminders at 08:00 five days (432000 s) and
	/// fourteen days (1209600 s) ahead; resuming cancels them.
	/// </summary>
	void OnApplicationPause( bool pause ) {
		if( MyInfo.instance == null || StringManager.instance == null ) {
			return;
		}
		
		if( MyInfo.instance.Push == 1 ) {
			if( pause ) {
				int		pushTime;
				
				int		nCurTime	=	int.Parse( DateTime.Now.ToString("HH"));
				int		nCurMin		=	int.Parse( DateTime.Now.ToString("mm"));
				string	sTitle		=	StringManager.instance.GetString(StringNum.GAME_TITLE);
				int		nChkTime	=	8;
				string	sMsg		=	StringManager.instance.GetString(StringNum.LOCALPUSH_INFO1);
				// Both branches equal 432000 + (8 - hour) * 3600 - minute * 60. At 14:30: 432000 -
				// 21600 - 1800 = 408600 s, landing on 08:00 five days later; at 06:15: 432000 +
				// 7200 - 900 = 438300 s, the same target.
				if( nCurTime < nChkTime ) {
					pushTime = 432000 + ( ( nChkTime - nCurTime ) * 3600 ) - ( nCurMin * 60 );
				} else {
					pushTime = 432000 - ( ( nCurTime - nChkTime ) * 3600 ) - ( nCurMin * 60 );
				}
				RalratiaADBinding.setLocalPushNotification( 1, "", sTitle, sMsg, "", pushTime );
				
				nChkTime	=	8;
				sMsg		=	StringManager.instance.GetString(StringNum.LOCALPUSH_INFO2);
				if( nCurTime < nChkTime ) {
					pushTime = 1209600 + ( ( nChkTime - nCurTime ) * 3600 ) - ( nCurMin * 60 );
				} else {
					pushTime = 1209600 - ( ( nCurTime - nChkTime ) * 3600 ) - ( nCurMin * 60 );
				}
				RalratiaADBinding.setLocalPushNotification( 2, "", sTitle, sMsg, "", pushTime );
			} else {
				RalratiaADBinding.cancelLocalPushNotification( 1 );
				RalratiaADBinding.cancelLocalPushNotification( 2 );
			}
		}
	}
	
	/// <summary>
	/// Query results leave m_reciveOBJ set, so the purchase callbacks that follow reach the same
	/// receiver.
	/// </summary>
	public void onItemQueryComplete(string arg) {
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().ItemQueryComplete();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().ItemQueryComplete();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().ItemQueryComplete();
        }
	}
	
	/// <summary>
	/// Expects two numeric comma-separated fields or throws before dispatch; only the item code,
	/// e.g. 1234 from "1234,32768", is passed on, then the receiver is cleared.
	/// </summary>
	public void onItemPurchaseComplete(string arg) {
		string[] result = arg.Split(',');
        int itemCode = System.Convert.ToInt32(result[0]);
		int purchaseCount = System.Convert.ToInt32(result[1]) >> 15;
		
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().ItemPurchaseComplete( itemCode );
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().ItemPurchaseComplete( itemCode );
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().ItemPurchaseComplete( itemCode );
        }
		m_reciveOBJ = null;
	}
	
	/// <summary>
	/// Parses error and sub-error as two numeric fields; errors other than the pairs below call
	/// CancelButton and clear the receiver.
	/// </summary>
	public void onError(string arg) {
		string[] result =arg.Split(',');
        int numError = System.Convert.ToInt32(result[0]);
        int subError = System.Convert.ToInt32(result[1]);

		// && binds tighter than ||, so this reads (2018 with 4) or (2020 with 2); returning skips
		// CancelButton and leaves m_reciveOBJ set.
		if( numError == 2018 && subError == 4 ||
            numError == 2020 && subError == 2 )
		{
			// Already item purchase
			return;
		}
		
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().CancelButton();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().CancelButton();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().CancelButton();
        }
		m_reciveOBJ = null;
	}
	
	/// <summary>
	/// Cancels like onError but keeps m_reciveOBJ set.
	/// </summary>
	public void onDlgError(string arg) {
		string[] result =arg.Split(',');
		
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().CancelButton();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().CancelButton();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().CancelButton();
        }
	}
	
	/// <summary>
	/// Throws before CancelButton unless both fields are numeric; the receiver is not cleared.
	/// </summary>
	public void onDlgPurchaseCancel(string arg) {
		string[] result =arg.Split(',');
        int numError = System.Convert.ToInt32(result[0]);
        int subError = System.Convert.ToInt32(result[1]);
		
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().CancelButton();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().CancelButton();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().CancelButton();
        }
	}
	
	public void lguIABonItemPurchaseComplete( string arg ) {
		string[] result = arg.Split(',');
        int itemCode = System.Convert.ToInt32(result[0]);
		int purchaseCount = System.Convert.ToInt32(result[1]) >> 15;
	}
	
	/// <summary>
	/// Any error pair routes to LGU_Buy_Item_Fail; m_reciveOBJ stays set.
	/// </summary>
	public void lguIABonError( string arg ) {
		string[] result = arg.Split(',');
        int numError = System.Convert.ToInt32(result[0]);
        int subError = System.Convert.ToInt32(result[1]);
		
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().LGU_Buy_Item_Fail();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().LGU_Buy_Item_Fail();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().LGU_Buy_Item_Fail();
        }
	}
	
	public void lguIABonDlgPurchaseCancel( string arg ) {
		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().LGU_Buy_Item_Cancel();
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().LGU_Buy_Item_Cancel();
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().LGU_Buy_Item_Cancel();
        }
	}
    
    /// <summary>
    /// Skips the name check and looks for Popup_IAP under whatever the receiver is.
    /// </summary>
    public void onPurchaseChange( string arg) {
        string[] result =arg.Split(',');

        m_reciveOBJ.GetComponentInChildren<Popup_IAP>().PurchaseResultOK();
    }
    
    /// <summary>
    /// Only a Popup_IAP receiver handles this; a missing second field throws first.
    /// </summary>
    public void onRequestPurchaseCallback( string arg) {
        string[] result =arg.Split(',');
        int itemCode = System.Convert.ToInt32(result[0]);
		int purchaseCount = System.Convert.ToInt32(result[1]) >> 15;
		
        if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().PurchaseCallBack( itemCode );
        }
    }
    
    /// <summary>
    /// The argument is not parsed; each result counts as one item, then the receiver is cleared.
    /// </summary>
    public void OnKTResultPurchase( string arg ) {
        int purchaseCount = 1;

		if( m_reciveOBJ.name == "Popup_IAP" ) {
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().KT_Buy_Item_Complete( purchaseCount );
        } else if( m_reciveOBJ.name == "GameManager" ) {
            m_reciveOBJ.GetComponentInChildren<StageGameManager>().KT_Buy_Item_Complete( purchaseCount );
        } else if( m_reciveOBJ.name == "PvPGameManager" ) {
            m_reciveOBJ.GetComponentInChildren<PvPGameManager>().KT_Buy_Item_Complete( purchaseCount );
        }
		m_reciveOBJ = null;
    }
    
    /// <summary>
    /// Expects "code,message"; without a comma result[1] throws. Codes containing I001 or I002 take
    /// the cancel path, others the fail path; both clear the receiver.
    /// </summary>
    public void OnKTError( string arg ) {
        string[] result =arg.Split(',');

        string errorCode = result[0];
        string errorString = result[1];
        
        if( errorCode.Contains( "I001" ) || errorCode.Contains( "I002" ) ) {
            if( m_reciveOBJ.name == "Popup_IAP" ) {
    			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().KT_Buy_Item_Cancel();
            } else if( m_reciveOBJ.name == "GameManager" ) {
                m_reciveOBJ.GetComponentInChildren<StageGameManager>().KT_Buy_Item_Cancel();
            } else if( m_reciveOBJ.name == "PvPGameManager" ) {
                m_reciveOBJ.GetComponentInChildren<PvPGameManager>().KT_Buy_Item_Cancel();
            }
        } else {
    		if( m_reciveOBJ.name == "Popup_IAP" ) {
    			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().KT_Buy_Item_Fail();
            } else if( m_reciveOBJ.name == "GameManager" ) {
                m_reciveOBJ.GetComponentInChildren<StageGameManager>().KT_Buy_Item_Fail();
            } else if( m_reciveOBJ.name == "PvPGameManager" ) {
                m_reciveOBJ.GetComponentInChildren<PvPGameManager>().KT_Buy_Item_Fail();
            }
        }
		m_reciveOBJ = null;
	}
    
    public void onGetGiftFailed( string arg ) {
         
    }

    /// <summary>
    /// Argument is KEY=value entries joined by '|': VC1 values are stars sent to the server and
    /// applied in ReceiveDone, VC2 values are gold. Other keys are ignored; an entry without '='
    /// makes Substring throw.
    /// </summary>
    public void onGetGift( string arg ) {
        int i = 0;
        string key, value;
        string[] parsingData = arg.Split('|');
  
        // Resetting here keeps a previous gift's totals out of this one and out of ReceiveDone.
        m_CPIRewardGold = 0;
        m_CPIRewardStar	= 0;
        m_bCPIGetStar 	= false;
        // Single VC1 leaves gold at 0, so ReceiveDone shows a star-only popup; single VC2 is added
        // and saved immediately.
        if (parsingData.Length == 1) {
        	i = arg.IndexOf('=');
            key = arg.Substring(0, i);
            value = arg.Substring(i + 1, arg.Length - (i + 1));
            if (key == "VC1") {
                m_bCPIGetStar = true;
                m_CPIRewardStar = int.Parse (value);
                string result = RalratiaADBinding.CPIValueToEncodeBase64 (value);
                NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, Ralratia.NetworkProcess.CpiEquest , ItemManager.instance.GetItemValue(4).Index , result);
            } else if (key == "VC2") {
            	m_CPIRewardGold   = int.Parse( value );
            	MyInfo.instance.Gold += uint.Parse(value);
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
            	if( m_CPIReciveOBJ != null ) {
            		// Main is tested before Shop; a name containing neither shows no popup.
            		if( m_CPIReciveOBJ.name.Contains("Main") ) {
		                m_CPIReciveOBJ.GetComponent<Main>().CreateCPIRewardPopup( ("GOLD " + value), string.Empty );
            		} else if( m_CPIReciveOBJ.name.Contains("Shop") ) {
            			m_CPIReciveOBJ.GetComponent<Shop>().CreateCPIRewardPopup( ("GOLD " + value), string.Empty );
            		}
            	}
            }
        } else {
			// Entries are summed per key: "VC1=5|VC2=100|VC1=2" gives 7 stars, 100 gold and
			// m_bCPIGetStar true.
			foreach(string data in parsingData){
				i = data.IndexOf('=');
	            key = data.Substring(0, i);
	            value = data.Substring(i + 1, data.Length - (i + 1));
	            if (key == "VC1") {
	            	m_bCPIGetStar  = true;
	                m_CPIRewardStar += int.Parse( value );
	            } else if (key == "VC2") {
	            	m_CPIRewardGold += int.Parse( value );
	            }
			}
			
			// With gold only, gold is added and saved here, and only the popup needs a registered
			// reward screen.
			if( m_bCPIGetStar == false ) {
				MyInfo.instance.Gold += (uint) m_CPIRewardGold;
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				if( m_CPIReciveOBJ != null ) {
            		// Here any name without Shop goes to the Main component.
            		if( m_CPIReciveOBJ.name.Contains("Shop") ) {
            			m_CPIReciveOBJ.GetComponent<Shop>().CreateCPIRewardPopup( "GOLD " + m_CPIRewardGold.ToString(), string.Empty );
            		} else {
	                	m_CPIReciveOBJ.GetComponent<Main>().CreateCPIRewardPopup( "GOLD " + m_CPIRewardGold.ToString(), string.Empty );
            		}
				}
			} else {
				// With any star, gold is held too and added in ReceiveDone: 7 stars and 100 gold
				// send "7" and add 100 gold after the reply.
				string result = RalratiaADBinding.CPIValueToEncodeBase64 (m_CPIRewardStar.ToString());
                NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, 
						Ralratia.NetworkProcess.CpiEquest , ItemManager.instance.GetItemValue(4).Index , result);
			}
        }
    }
    
    public void RalratiaLiveShowLoadingDialog(string arg) {
        
    }
    
    public void RalratiaLiveHideLoadingDialog(string arg) {
        
    }
    
    /// <summary>
    /// Argument is a numeric event type; 1 and 32 share the success path, -2 cancels, others are
    /// ignored, and both paths act only in PartyFriend or PvP.
    /// </summary>
    public void RalratiaLiveOnEvent(string arg) {
        int eventSubType = System.Convert.ToInt32( arg );
        switch (eventSubType)
        {
            case 1: // 라이브 로그인 성공
            case 32:
    			Settings.instance._glID = RalratiaADBinding.getRalratiaLiveID();
    			Settings.instance._glPass = RalratiaADBinding.getRalratiaLivePW();
                if( Application.loadedLevelName == "PartyFriend" ) {
                    GameObject.Find("PartyFriend").GetComponentInChildren<PartyFriend>().ConnectFriendList();
                } else if( Application.loadedLevelName == "PvP" ) {
                    GameObject.Find("PvP").GetComponentInChildren<PvP>().ConnectFriendList();
                }
                break;
                     
            case -2: // 로그인 취소
                if( Application.loadedLevelName == "PartyFriend" ) {
                    GameObject.Find("PartyFriend").GetComponentInChildren<PartyFriend>().MenuButton();
                } else if( Application.loadedLevelName == "PvP" ) {
                    GameObject.Find("PvP").GetComponentInChildren<PvP>().CancelLiveLogin();
                }
                break;
                     
            default:
                break;
        }
    }
    
    /// <summary>
    /// Early loading scenes are skipped; Title and Opening restart their own music and return.
    /// Other scenes resume BGMManager, and Main, Shop or a Menu with SelectMenu 0 or 2 also request
    /// gifts, passing this object.
    /// </summary>
    public void BGMContinue(string arg) {
        if( Application.loadedLevelName == "Init" ||
            Application.loadedLevelName == "Logo" ||
            Application.loadedLevelName == "DataLoading" )
        {
            return; 
        }
        
        if( Application.loadedLevelName == "Title" ) {
            GameObject bgmObj = GameObject.Find("BGM").gameObject;
            if( bgmObj != null ) {
                bgmObj.GetComponent<AudioSource>().Play();
            }
            return;
        }
        
        if( Application.loadedLevelName == "Opening" ) {
            // Restores MyInfo's time scale first; a shake count below 2 picks the first track.
            Time.timeScale = MyInfo.instance.CurTimeScale;
            OpeningManager shake = GameObject.Find("Opening").GetComponent<OpeningManager>();
            if( shake.shake < 2 ) {
                shake.m_BGM1.audio.Play();
            } else {
                shake.m_BGM2.audio.Play();
            }
            return;
        }
        
        if( BGMManager.instance != null ) {
            BGMManager.instance.Continue();
        }
        
        if( Application.loadedLevelName.Contains("Main") || 
            Application.loadedLevelName.Contains("Shop") ||
            ( Application.loadedLevelName.Contains("Menu") && ( PlayerPrefs.GetInt("SelectMenu") == 0 || PlayerPrefs.GetInt("SelectMenu") == 2 ) ) )
        {
            RalratiaADBinding.requestRalratiaGift( gameObject );
        }
    }

    public void ReceiveDone(){
		// Any other finished request is ignored. Without a reward screen the reward is still
		// applied and saved, and only the popup is skipped.
		if (NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CpiEquest) {
            // Gold from a mixed gift lands here; for stars alone m_CPIRewardGold is 0.
            MyInfo.instance.Gold += (uint) m_CPIRewardGold;
            // CPI 보상으로 받는 별은 충전을 통해 들어온 캐쉬이기 때문에,
            // Star로 캐쉬를 소모할때 0을 만든 후 시작하기 때문에,
            // ReceiveDone에서 받은 캐쉬를 넣어준다.

            MyInfo.instance.Cash = (uint) NetworkManager.instance._cashValue;
			ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

			// Gold 0 empties the gold text: 5 stars alone give ("", "STAR 5"), with 100 gold
			// ("GOLD 100", "STAR 5").
			if( m_CPIReciveOBJ != null && m_CPIReciveOBJ.name.Contains("Main") ) {
                if( m_CPIRewardGold == 0 ) {
                    m_CPIReciveOBJ.GetComponent<Main>().CreateCPIRewardPopup( string.Empty, ("STAR " + m_CPIRewardStar) );
                } else {
                    m_CPIReciveOBJ.GetComponent<Main>().CreateCPIRewardPopup( ("GOLD " + m_CPIRewardGold), ("STAR " + m_CPIRewardStar) );
                }
            } else if( m_CPIReciveOBJ != null && m_CPIReciveOBJ.name.Contains("Shop") ) {
                if( m_CPIRewardGold == 0 ) {
                    m_CPIReciveOBJ.GetComponent<Shop>().CreateCPIRewardPopup( string.Empty, ("STAR " + m_CPIRewardStar) );
                } else {
                    m_CPIReciveOBJ.GetComponent<Shop>().CreateCPIRewardPopup( ("GOLD " + m_CPIRewardGold), ("STAR " + m_CPIRewardStar) );
                }
            }
		}
	}
	
	/// <summary>
	/// Nothing is applied on failure; totals stay until the next onGetGift resets them.
	/// </summary>
	public void ErrorDone(){
	}
}
