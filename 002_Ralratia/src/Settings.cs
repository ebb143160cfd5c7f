/*
 * Global configuration singleton that is kept across scene loads and read by other components
 * through Settings.instance. Inspector values set the vendor, sale code, language, server flags,
 * cheat data and display colors. Awake then fills in the app ID and version for the vendor. It
 * then either installs fixed identities in emulator mode or asks the native binding for device
 * IDs, phone number and language. Components that read it in their own Awake, such as
 * CharacterSkillManager, depend on this Awake having run first.
 */
using UnityEngine;
using Ralratia;
using System;
using System.Net.Sockets;
using System.Text;

public class Settings : MonoBehaviour {
    public const int	MaxIDLength	= 12;

    public SelCode _selCode = SelCode.SALE_CODE_ANDROID;
    public Lengauge _lenguage;
    public Vendor _vendor;
    public Market _market;
    public TrialCode _trialCode;
    public Pid _pid;

    public string _phoneModel;
    public string _phoneNumber;
    public string _uuID;
    public string _deviceID;

    /// <summary>
    /// The emulator branch of Awake replaces this array with the encoded user name, so its length
    /// is not fixed at 12.
    /// </summary>
    public byte[] _glID = new byte[12];
    public byte[] _glPass = new byte[16];

    public string _appID;
    public string _appVer;
    public int _gameID;

    public bool _testServer;
    public string _serverIP;    // when set, the server address that NetworkManager and NetworkGO dial
    public bool _emulater;
    public bool _userdata;
    public bool _lowdevice;

    /// <summary>
    /// Serializable, so Unity saves these nested settings and shows them in the Inspector.
    /// </summary>
    [Serializable]
    public class DebugInfoType {
        public bool	MonsterAIManagerDebug;
        public bool	PvPAIManagerDebug;
        public bool	AreaManagerDebug;
        public bool	BuffManagerDebug;
        public bool	CharacterManagerDebug;
        public bool	CharacterSkillManagerDebug;
        public bool	PvPSkillManagerDebug;
        public bool	MonsterManagerDebug;
        public bool	MonsterSkillManagerDebug;
        public bool	ItemManagerDebug;
        public bool	StringManagerDebug;
    }

    public DebugInfoType	DebugInfo;

    public Color[]	GradeColors;
    public Color[]	EnchantColors;
    public Color[]	ItemSetColors;

    [Serializable]
    public class DropItemSettingType {
        /// <summary>
        /// The number of seconds a DropItem lives, and the final part of that time in which it
        /// flickers.
        /// </summary>
        public float LifeTime = 12;
        public float FlickeringPeriod = 4;
    }

    public DropItemSettingType DropItemSetting;


    [Serializable]
    public class CheatType {
        public int			ClearedArea;
        public int			ClearedStage;
        public int			InitialLevel;
        public bool			Clear;
        public bool			Enchant;
        public bool			Level;
        public bool			Oneshot;
        public bool			UnHeatable;
        public bool			InitPlayInfo;
        /// <summary>
        /// Read in Awake together with Cheat to choose the emulated phone model.
        /// </summary>
        public bool		isPad;
    }

    public bool			Cheat;

    public CheatType	CheatData;

    // singleton
    public static Settings instance = null;

    void Awake () {
        //instance생성
        instance = this;

        useGUILayout = false;

        //DontDestroyOnLoad 2011-12-03
        DontDestroyOnLoad(this);

        // Always false after Awake, whatever the Inspector held.
        _lowdevice = false;

        _phoneModel = SystemInfo.deviceModel;


        // For the first three vendors the app ID depends on the sale code, and any other sale code
        // leaves the serialized _appID as it was. A vendor outside this chain keeps both _appID
        // and _appVer.
        if(_vendor == Vendor.SKT) {
            if(_selCode == SelCode.SALE_CODE_ANDROID_FREE) {
                _appID = "SKT_FREE_APP_ID";
            }
            else if(_selCode == SelCode.SALE_CODE_ANDROID) {
                _appID = "SKT_APP_ID";
            } 
            _appVer = "1.0.4";
        } else if(_vendor == Vendor.KT) {
            if(_selCode == SelCode.SALE_CODE_ANDROID_FREE) {
                _appID = "KT_FREE_APP_ID";
            } else if(_selCode == SelCode.SALE_CODE_ANDROID) {
                _appID = "KT_APP_ID";
            }
            _appVer = "1.0.4";
        } else if(_vendor == Vendor.LGU) {
            if(_selCode == SelCode.SALE_CODE_ANDROID_FREE) {
                _appID = "LGU_FREE_APP_ID";
            } else if(_selCode == SelCode.SALE_CODE_ANDROID) {
                _appID = "LGU_APP_ID";
            }
            _appVer = "1.0.1";
        } else if(_vendor == Vendor.Android) {
            _appID = string.Empty;
            _appVer = "1.0.7";
        } else if(_vendor == Vendor.iOS) {
            _appID = string.Empty;
            _appVer = "1.0.5";
        }


        // 에뮬 체크 ( test server 에 에뮬 연결시 사용하는 ID )
        if(_emulater) {
            // Emulator mode uses fixed identities per vendor instead of device queries; every
            // vendor except iOS also sets RalratiaADBinding.Language to "Ko".
            if(_vendor == Vendor.SKT) {
                RalratiaADBinding.Language = "Ko";
                _uuID = "ProjectU";
                _deviceID = "ProjectU";
                _phoneNumber = "01000000001";
            }
            else if(_vendor == Vendor.KT) {
                RalratiaADBinding.Language = "Ko";
                _uuID = "ProjectU_KT";
                _deviceID = "ProjectU_KT";
                _phoneNumber = "01000000002";
            } else if(_vendor == Vendor.LGU) {
                RalratiaADBinding.Language = "Ko";
                _uuID = "ProjectU_LGU";
                _deviceID = "ProjectU_LGU";
                _phoneNumber = "01000000003";
            } else if(_vendor == Vendor.Android) {
                RalratiaADBinding.Language = "Ko";
                _uuID = "ProjectU_Android";
                _deviceID = "ProjectU_Android";
                _phoneNumber = "01000000004";
            } else if(_vendor == Vendor.iOS) {
                _uuID = "ProjectU_iOS";
                _deviceID = "ProjectU_iOS";
                _phoneNumber = "01000000005";
            }

            // Here the Inspector language is kept and only mapped to a two-letter code on
            // RalratiaBinding, a different binding from the one set above; unlisted values get
            // "Ko".
            switch(_lenguage) {
            case Lengauge.KOR:
                RalratiaBinding.Language = "Ko";
                break;
            case Lengauge.JAP:
                RalratiaBinding.Language = "Ja";
                break;
            case Lengauge.ENG:
                RalratiaBinding.Language = "En";
                break;
            case Lengauge.CHN:
                RalratiaBinding.Language = "Cn";
                break;
            case Lengauge.TWN:
                RalratiaBinding.Language = "Tw";
                break;
            default:
                RalratiaBinding.Language = "Ko";
                break;
            }

            string gl_username	= "testuser";
            _glID	= Encoding.UTF8.GetBytes(gl_username);

            // _phoneModel gets the pad model name only when both Cheat and CheatData.isPad are
            // set, and the phone name otherwise, whatever the vendor.
            if(Cheat && CheatData.isPad) {
                _phoneModel	= "iPad";
            }
            else {
                _phoneModel	= "iPhone";
            }
        } else {
            // On a device, identifiers come from the native binding, and the Inspector language is
            // replaced by the one detected below.
            _uuID = RalratiaADBinding.getAndroidID();
            _deviceID = RalratiaADBinding.getDeviceID();

            // Only the vendors tested here read a real phone number; the others store the
            // getAndroidID value as _phoneNumber.
            if(_vendor==Vendor.SKT || _vendor==Vendor.KT || _vendor == Vendor.LGU) {
                _phoneNumber = RalratiaADBinding.getPhoneNumber();
                RalratiaADBinding.Language = "Ko";
            }
            else {
                _phoneNumber = RalratiaADBinding.getAndroidID();
            }

            // Matching is by substring and in this order, so the first hit wins; for example,
            // "ja_JP" contains "ja" and becomes JAP, and a string matching none, such as "en_US",
            // becomes ENG.
            string langauge	= RalratiaADBinding.getLanguage();
            if(langauge.Contains("Ko") || langauge.Contains("ko")) {
                _lenguage	= Lengauge.KOR;
            }
            else if(langauge.Contains("Ja") || langauge.Contains("ja")) {
                _lenguage = Lengauge.JAP;
            }
            else if(langauge.Contains("CN") || langauge.Contains("Cn") || langauge.Contains("cn")) {
                _lenguage = Lengauge.CHN;
            }
            else if(langauge.Contains("TW") || langauge.Contains("Tw") || langauge.Contains("tw")) {
                _lenguage = Lengauge.TWN;
            }
            else {
                _lenguage = Lengauge.ENG;
            }
        }
    }
}
