/*
 * Boot step for the app. On Start it turns off keyboard autorotation, resets a fixed set of
 * PlayerPrefs flags to 0, and picks the profile server address and port from the test-server
 * setting. It then runs the Init_iOS hook and loads the Logo scene asynchronously. The profile
 * server fields are public but are overwritten here, so values set in the inspector do not outlast
 * Start.
 */
using UnityEngine;


using Ralratia;

public class Init : MonoBehaviour {

    public const int m_iOSNewsBanner_ID = 130;

    private const string m_iOSFlurryKey     = "YOUR_FLURRY_API_KEY";
    private const string m_iOSTabjoyAppID   = "YOUR_TAPJOY_APP_ID";
    private const string m_iOSTabjoySecretKey = "YOUR_TAPJOY_SECRET_KEY";

    public string m_ProfileServer_IP;
    public ushort m_ProfileServer_Port;

    public int m_iOSRalratiaLive_ID; 
    

	// Use this for initialization
	void Start () {
        iPhoneKeyboard.autorotateToPortrait = false;
        iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
        iPhoneKeyboard.autorotateToLandscapeRight = false;
        iPhoneKeyboard.autorotateToLandscapeLeft = false;

        // Each of these keys is set to 0 on every launch, so whatever a previous session stored is
        // gone before the next scene loads.
        PlayerPrefs.SetInt("GetUserInfo", 0);
        PlayerPrefs.SetInt("GetMessage", 0);
        PlayerPrefs.SetInt("GetDayReward", 0);
        PlayerPrefs.SetInt("GetTicket", 0);
        PlayerPrefs.SetInt("SendClassData", 0);
        PlayerPrefs.SetInt("InitManager", 0);
        PlayerPrefs.SetInt("Statistics", 0);       
        PlayerPrefs.SetInt("CheckFile", 0);
        PlayerPrefs.SetInt("PhoneNumber", 0);
        PlayerPrefs.SetInt("GetBuyItemListGB", 0);

        // The test-server setting alone decides which address and port pair is used.
        if(Settings.instance._testServer)
        {
            m_ProfileServer_IP = "203.0.113.18";
            m_ProfileServer_Port = 32010;
        }
        else
        {
            m_ProfileServer_IP = "203.0.113.79";
            m_ProfileServer_Port = 11040;            
        }

        Init_iOS();

        Application.LoadLevelAsync("Logo");
	}

     private void Init_iOS()
     {
     }
}
