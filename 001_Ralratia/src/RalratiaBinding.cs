/*
 * Declares native entry points bound through __Internal for banners, push notifications, purchases
 * and other plugin calls, next to managed wrappers with matching roles. The wrappers shown do not
 * call the extern methods: most have empty bodies, the bool ones return false, the ID and password
 * getters return null and checkDevice returns 0. Only getDeviceUUID and getCurrentLanguage return
 * data, taken from Unity and from the static Language field.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class RalratiaBinding
{
	public enum GVAppType
	{
		Portrait,
		Landscape
	}

	public enum GVDirection
	{
		Up,
		Down
	}

	/// <summary>
	/// Numbering starts at 1, so NEONEWS_TYPE_NORMAL is 2.
	/// </summary>
	public enum NeoNewsType
	{
		NEONEWS_TYPE_FULL = 1,
		NEONEWS_TYPE_NORMAL
	}
	
	/// <summary>
	/// TOPDOWN is 0, BOTTOMUP is 1, and FULL is set explicitly to -1.
	/// </summary>
	public enum NeoNewsPosition
	{
		NEONEWS_POS_TOPDOWN,
		NEONEWS_POS_BOTTOMUP,
		NEONEWS_POS_FULL = -1
	}
	
	public enum NewsNeoDirection
	{
		NewsNeoDirectionUP,
		NewsNeoDirectionDown
	}
	
	private const String m_iOSAppID = "YOUR_IOS_APP_ID";

	/// <summary>
	/// __Internal resolves against native code linked into the player itself, as on iOS; a call
	/// fails where no such symbol is linked.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void _initLive(float x, float y, GVAppType appType, string _gID, string _salecode, string _marketcode, string uuid, string phonemodel);
	
	[DllImport("__Internal")]
	public static extern string _getCurrentLanguage(); 
	
	[DllImport("__Internal")]
	public static extern string _getDeviceUUID();  
	
	[DllImport("__Internal")]
	public static extern int _checkDevice();
	
	[DllImport("__Internal")]
	public static extern void _createNewsBanner(int newsID, string local, GVDirection direction, GVAppType appType);
		
	[DllImport("__Internal")]
	public static extern void _showNewsBanner(bool show);

	[DllImport("__Internal")]
	public static extern void _destroyNewsBanner();

	[DllImport("__Internal")]
	public static extern void _createLive(int liveID, float x, float y, GVAppType appType);

	[DllImport("__Internal")]
	public static extern void _showLive(bool show);

	[DllImport("__Internal")]
	public static extern void _destroyLive();

	[DllImport("__Internal")]
	public static extern void _sendProfileData(string host, ushort port, int gameID, int appType);

	[DllImport("__Internal")]
	public static extern void _registerNotification();

	[DllImport("__Internal")]
	public static extern void _registerLocalPush(string message, uint seconds, string pushId);

	[DllImport("__Internal")]
	public static extern void _deleteLocalPush(string pushId);

	[DllImport("__Internal")]
	public static extern void _deleteAllLocalPush();
	
	[DllImport("__Internal")]
	public static extern void _resetNotification();

	[DllImport("__Internal")]
	public static extern void _initPurchases();

	[DllImport("__Internal")]
	public static extern void _addPurchasesItem(int itemSeq, string itemID);

	[DllImport("__Internal")]
	public static extern void _requestProductData( int iItem );
	
	[DllImport("__Internal")]
	public static extern void _initTransactionObserver();

	[DllImport("__Internal")]
	public static extern void _SetGameName( string gameName, string mailAddr );

	
	[DllImport("__Internal")]
	public static extern void _NeoGoLive();

	[DllImport("__Internal")]
	public static extern void _requestTapjoyConnect(string appID, string secretKey);
	
	[DllImport("__Internal")]
	public static extern void _flurryWithKey(string key);
	
	[DllImport("__Internal")]
	public static extern bool _NeoIsLogined();
	
	[DllImport("__Internal")]
	public static extern void _openReview(string appID);
	
	[DllImport("__Internal")]
	public static extern string _getGVNeoID();

	[DllImport("__Internal")]
	public static extern string _getGVNeoPassWord();

	[DllImport("__Internal")]
	public static extern string _testCrashReport();

	[DllImport("__Internal")]
	public static extern string _gameExit();
	
	[DllImport("__Internal")]
	public static extern void _CreateNeoBanner(String AppID, String appVersion, NewsNeoDirection direction);
	
	[DllImport("__Internal")]
	public static extern void _AddNeoBanner(int addressId, int newstype, int direction);
	
	[DllImport("__Internal")]
	public static extern void _InitNeoBannerConnectBannerServer();
	
	[DllImport("__Internal")]
	public static extern void _showNeoNewsBanner(String id);
	
	[DllImport("__Internal")]
	public static extern void _freeNeoBanner(String id);
	
	[DllImport("__Internal")]
	public static extern bool _existNeoBanner(String id);

	/// <summary>
	/// Starts empty; getCurrentLanguage hands back whatever is stored here.
	/// </summary>
	public static String Language = String.Empty;
	
	/// <summary>
	/// The body is empty, so nothing reaches _initLive from here.
	/// </summary>
	public static void initLive(float x, float y, string _gID, string _salecode, string _marketcode, String uuid, String phonemodel)
	{
	}

	public static string getCurrentLanguage()
	{
		// Both branches yield Language's value: an empty string returns empty, and any other
		// value, null included, is returned as is.
		if (Language != String.Empty)
		{
			return (Language);
		}
		return String.Empty;
	}

	/// <summary>
	/// Returns 0 without calling _checkDevice.
	/// </summary>
	public static int checkDevice()
	{
		return 0;
	}

	/// <summary>
	/// Uses Unity's device identifier instead of calling _getDeviceUUID.
	/// </summary>
	public static String getDeviceUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	public static void createNewsBanner(int newsID, GVDirection direction)
	{
	}

	public static void showNewsBanner(bool show)
	{
	}

	public static void destoryNewsBanner()
	{
	}

	public static void createLive(int liveID, float x, float y)
	{
	}

	public static void showLive(bool show)
	{
	}

	public static void destoryLive()
	{
	}

	/// <summary>
	/// Sale_Code sits where _sendProfileData takes appType; the body is empty.
	/// </summary>
	public static void sendProfileData(string host, ushort port, int gameID, int Sale_Code)
	{
	}

	public static void registerNotification()
	{
	}

	public static void registerLocalPush(string message, uint seconds, string pushId)
	{
	}

	public static void deleteLocalPush(string pushID)
	{
	}
	
	public static void deleteAllLocalPush()
	{
	}
	
	public static void resetNotification()
	{
	}

	public static void initPurchases()
	{
	}

	public static void addPurchasesItem(int iItemSeq, string strItemID)
	{
	}

	public static void requestProductData(int iItem)
	{
	}

	public static void initTransactionObserver()
	{
	}

	public static void initCrashReport(String strGameName, String strMailAddr)
	{
	}
	
	/// <summary>
	/// Empty; _gameExit, which returns a string, is not called.
	/// </summary>
	public static void GameExit()
	{
	}
	
	public static void NeoGoLive()
	{
	}

	public static void requestTapjoyConnect(string appID, string secretKey)
	{
	}
	
	public static void flurryWithKey(String key)
	{
	}

	/// <summary>
	/// Always false, so callers see no login.
	/// </summary>
	public static bool NeoIsLogined()
	{
		return false;
	}
	
	/// <summary>
	/// Returns null, so callers must handle a missing ID.
	/// </summary>
	public static byte[] getRalratiaLiveID()
	{
		byte[] gvLiveID = null;
		return gvLiveID;
	}
		
	/// <summary>
	/// Returns null, so callers must handle a missing password.
	/// </summary>
	public static byte[] getRalratiaLivePW()
	{
		byte[] gvLivePW = null;
		return gvLivePW;	
	}
	
	/// <summary>
	/// Takes no app ID, unlike _openReview, and does nothing.
	/// </summary>
	public static void OpenReview()
	{
	}

	public static void TestCrashReport()
	{
	}

	public static void CreateNeoBanner(String AppID, String appVersion, NewsNeoDirection direction)
	{
	}
	
	public static void AddNeoBanner(int addressId, int newstype, int direction)
	{
	}
	
	public static void InitNeoBannerConnectBannerServer()
	{
	}
	
	public static void showNeoNewsBanner(String id)
	{
	}
	
	public static void freeNeoBanner(String id)
	{
	}
	
	/// <summary>
	/// Always false, so callers treat every banner id as absent.
	/// </summary>
	public static bool existNeoBanner(String id)
	{
		return false;
	}
}
