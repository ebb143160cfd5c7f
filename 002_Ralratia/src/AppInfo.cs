/*
 * Builds two debug text displays at startup from the global Settings and network constants. With
 * Cheat on, Info gets a red line of server type, app version, vendor port and server address, and
 * UserInfo lists the user ID and device identifiers one per line. Otherwise UserInfo is hidden and
 * Info is filled only when the test server is selected. Start reads Settings.instance and
 * MyInfo.instance, so both singletons must be assigned before it runs. BuildDate is a separate
 * static value derived from the assembly version.
 */
using UnityEngine;
using System.Reflection;
using System;

public class AppInfo : MonoBehaviour {
    public GUIText Info;
    public SpriteText UserInfo;

    /// <summary>
    /// Build counts days and Revision counts two-second steps from a fixed base date; for example,
    /// Build 10 and Revision 1800 give the base date plus 10 days and one hour.
    /// </summary>
    public static DateTime	BuildDate {
        get {
            System.Version	version	= Assembly.GetExecutingAssembly().GetName().Version;
            DateTime		time	= new DateTime(2000,1,1).AddDays(version.Build).AddSeconds(version.Revision * 2);
            return	time;
        }
    }

    void Start () {
        string	strInfo = string.Empty;
        // With the test server selected, the finished line reads "Cheat TestServer <version>
        // <port> <address>", each part separated by one space.
        if(Settings.instance.Cheat) {
            strInfo	+= "Cheat";

            if(Settings.instance._testServer) {
                strInfo	+= " TestServer ";
                strInfo	+= Settings.instance._appVer;
            }
            else {
                strInfo	+= " RealServer ";
                strInfo	+= Settings.instance._appVer;
            }
            
            // The switch replaces the initial port with the constant for the vendor configured in
            // Settings.
            short	port = NetworkManager.SKT_Port;
            switch(Settings.instance._vendor) {
            case Ralratia.Vendor.SKT:
                port	= NetworkManager.SKT_Port;
                break;
            case Ralratia.Vendor.KT:
                port	= NetworkManager.KT_Port;
                break;
            case Ralratia.Vendor.LGU:
                port	= NetworkManager.LGU_Port;
                break;
            case Ralratia.Vendor.Android:
                port	= NetworkManager.Android_Port;
                break;
            }
            strInfo	+= " " + port;

            string	serverIP = string.Empty;
            // Emulator mode takes priority over the test-server flag when choosing the address.
            if(Settings.instance._emulater) {
                serverIP	= 	NetworkManager.EmulIP;
            }
            else if(Settings.instance._testServer) {
                serverIP	= 	NetworkManager.TestIP;
            }
            else {
                serverIP	= 	NetworkManager.RealIP;
            }
            
            strInfo += " " + serverIP;
            Info.material.color	= Color.red;

            Info.text		= strInfo;
            
            string userInfo = "[ID = " + MyInfo.instance.UserID + "]";
            // UserInfo.Text is reset here and then appended to, giving five bracketed lines with
            // no newline after the last one.
            UserInfo.Text	= userInfo + "\n";
            
            string UUID = "[UUID = " + Settings.instance._uuID + "]";
            UserInfo.Text	+= UUID + "\n";
            
            string deviceID = "[DeviceID = " + Settings.instance._deviceID + "]";
            UserInfo.Text	+= deviceID + "\n";
            
            string phoneNumber = "[PhoneNumber = " + Settings.instance._phoneNumber + "]";
            UserInfo.Text	+= phoneNumber + "\n";
            
            string phoneModel = "[PhoneModel = " + Settings.instance._phoneModel + "]";
            UserInfo.Text	+= phoneModel;
        }
        else {
            // Outside cheat mode the identifier panel and all its children are deactivated.
            UserInfo.gameObject.SetActiveRecursively(false);

            // Without the test server, nothing is written to Info in this branch, so it keeps
            // whatever text it had.
            if(Settings.instance._testServer) {
                strInfo	+= " TestServer ";
                strInfo	+= Settings.instance._appVer;

                short	port = NetworkManager.SKT_Port;
                switch(Settings.instance._vendor) {
                case Ralratia.Vendor.SKT:
                    port	= NetworkManager.SKT_Port;
                    break;
                case Ralratia.Vendor.KT:
                    port	= NetworkManager.KT_Port;
                    break;
                case Ralratia.Vendor.LGU:
                    port	= NetworkManager.LGU_Port;
                    break;
                case Ralratia.Vendor.Android:
                    port	= NetworkManager.Android_Port;
                    break;
                case Ralratia.Vendor.iOS:
                    port = NetworkManager.IOS_Port;
                    break;
                }
                strInfo	+= " " + port;

                string	serverIP = string.Empty;
                if(Settings.instance._emulater) {
                    serverIP	= 	NetworkManager.EmulIP;
                }
                else if(Settings.instance._testServer) {
                    serverIP	= 	NetworkManager.TestIP;
                }
                else {
                    serverIP	= 	NetworkManager.RealIP;
                }

                strInfo += " " + serverIP;
                // The trailing newline and the smaller font size apply only to this non-cheat
                // display.
                strInfo	+= "\n";
                Info.fontSize			= 12;
                Info.material.color	= Color.red;
                Info.text		= strInfo;
            }
        }
    }
}
