/*
 * Holds the player's saved state in one singleton that survives scene loads. This covers account
 * and device strings, gold and cash, purchase and statistics bookkeeping, and the sound, speed and
 * vibration options. For the active save slot it also covers progress flags, PvP record,
 * characters, party, party-skill levels and bagged items. Each value lives in a private field and
 * is mirrored into ALVIVEXPlayerPrefs, where store 0 holds data shared by all slots and stores 1
 * to 3 hold one slot each, addressed by typed keys (string, byte, Int16, Int32). Start runs Init
 * once, which writes defaults with InitInfo or reads store 0 with LoadInfo; assigning SlotNum then
 * builds a fresh slot with InitSlotInfo and SaveSlotInfo, reads an existing one with LoadSlotInfo,
 * or, for 0, releases it. Most setters and inventory or party changes write their own keys at
 * once, and SetPvPData flattens the current party into a byte buffer.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Ralratia;

public class MyInfo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so code that reads it before this component's Awake has run sees null;
    /// every method here also reaches the save store and the managers through their own static
    /// instance fields.
    /// </summary>
    public static MyInfo instance = null;

#region save variable
    
    //슬롯 별 분리 데이터
    public const int MaxInven = 10;
    /// <summary>
    /// Per-character stride in the slot store's byte keys: character n keeps its locked flag and
    /// level at byte key 5 + n, so eight characters fill keys 5 to 12, just before the party-skill
    /// bytes that begin at 13.
    /// </summary>
    public const int ChatracterByteDataSize = 1;
    /// <summary>
    /// Per-character stride in Int16 keys. Relative to 4 + n * 35 a character keeps exp at offset
    /// 0, equipped gear from offset 1 in blocks of ItemIntDataSize, accessories at offsets 21 and
    /// 22 and skills from 23; for n = 2 that gives exp at 74, accessories at 95 and 96 and skills
    /// from 97.
    /// </summary>
    public const int ChatracterIntDataSize = 35;
    /// <summary>
    /// Int16 keys per stored equipment item: the ID with its destroy bit, the packed enchant and
    /// effect word, and room for three magic-stone entries. Bag slot j of bag i in equipment type t
    /// starts at 284 + t * 500 + i * 50 + j * 5, where 500 is MaxInven * ItemsCountPerInven *
    /// ItemIntDataSize.
    /// </summary>
    public const int ItemIntDataSize = 5;
    /// <summary>
    /// LoadInfo compares loaded gold with this value and, when it is larger, assigns it through the
    /// Gold setter, which then applies its own lower cap of 252525.
    /// </summary>
    public const int MaxGold = 9000000;
	
	public const int MaxCash = 100000;
    

    //슬롯 별 분리 데이터 (아이템 갯수 = 가방갯수 X 가방 한칸 아이템 갯수)
    public const int ItemsCountPerInven = 10;


    /// <summary>
    /// Time.timeScale applied when Speed is 0, both by the Speed setter and by LoadInfo; nothing in
    /// this class assigns this field.
    /// </summary>
    public float   m_fSlowSpeed;
    /// <summary>
    /// Time.timeScale applied for any Speed value other than 0 and 1.
    /// </summary>
    public  float   m_fFastSpeed;


    /// <summary>
    /// Start time stamp held as a yyyyMMddHHmmss string; InitInfo creates it and LoadInfo reads it
    /// back from string key 3 of store 0.
    /// </summary>
    private string   _appStartTime;

    public string AppStartTime
    {
        get { return _appStartTime; }
        set
        {
            _appStartTime = value;
            // Every assignment writes string key 3 of store 0 and then calls Save(0), so each
            // change costs one save of the common store.
            ALVIVEXPlayerPrefs.instance.SetString(0, 3, _appStartTime);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    /// <summary>
    /// Public backing field: writing it directly skips the string key 0 write and the Save(0) that
    /// the UserID setter performs.
    /// </summary>
    public string _userID;
    public string UserID
    {
        get { return _userID; }
        set
        {
            _userID = value;
            ALVIVEXPlayerPrefs.instance.SetString(0, 0, _userID);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private string _glID;
    public string GLID
    {
        get { return _glID; }
        set
        {
            _glID = value;
            // Only string key 1 is set here; unlike the UserID setter, no Save(0) follows.
            ALVIVEXPlayerPrefs.instance.SetString(0, 1, _glID);
        }
    }

    private string _phoneNumber;
    public string PhoneNumber
    {
        get { return _phoneNumber; }
        set
        {
            _phoneNumber = value;
            // While Settings.instance._userdata is set the field changes but string key 2 keeps
            // the number already stored; no Save(0) is made in either case.
            if (!Settings.instance._userdata)
            {
                ALVIVEXPlayerPrefs.instance.SetString(0, 2, _phoneNumber);
            }
        }
    }

    private string _deviceid;
    public string DeviceID
    {
        get { return _deviceid; }
        set
        {
            // DeviceID and UUID are kept at string keys 5 and 4 of store 0; as with GLID, these
            // setters write the key without calling Save(0).
            _deviceid = value;
            ALVIVEXPlayerPrefs.instance.SetString(0, 5, _deviceid);
        }
    }

    private string _uuID;
    public string UUID
    {
        get { return _uuID; }
        set
        {
            _uuID = value;
            ALVIVEXPlayerPrefs.instance.SetString(0, 4, _uuID);
        }
    }

    public uint _cash;
    public uint Cash
    {
        get { return _cash; }
        set
        {
            _cash = value;
            if (_cash < 0)
            {
                _cash = 0;
            }

            // Cash is Int32 key 1 of store 0 and every change is followed by Save(0).
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 1, _cash);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    public uint _gold;
    public uint Gold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            
            if (_gold < 0)
            {
                _gold = 0;
            }
            else if (_gold > 252525)
            {
                // Any amount above 252525 is stored as 252525, so additions such as the ones in
                // SellItem stop there: with 252000 gold, a sale worth 900 leaves exactly 252525.
                _gold = 252525;
            }
            
            // Gold is Int32 key 0 of store 0; each change saves store 0 immediately.
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 0, _gold);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private uint _confirmtime;
    public uint ConfirmTime
    {
        get { return _confirmtime; }
        set
        {
            _confirmtime = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 5, _confirmtime);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    public uint _last_buy_seq;
    public uint LastBuySeq
    {
        get { return _last_buy_seq; }
        set
        {
            _last_buy_seq = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 6, _last_buy_seq);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private uint _send_buy_seq;
    /// <summary>
    /// SendBuySeq, SendErrorCode, SendSubErrorCode and SendBuyResult use Int32 keys 7, 8 and 9 and
    /// byte key 9 of store 0, and none of these setters calls Save(0); InitInfo zeroes all four and
    /// LoadInfo reads them back.
    /// </summary>
    public uint SendBuySeq
    {
        get { return _send_buy_seq; }
        set
        {
            _send_buy_seq = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 7, _send_buy_seq);
        }
    }

    private uint _send_error_code;
    public uint SendErrorCode
    {
        get { return _send_error_code; }
        set
        {
            _send_error_code = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 8, _send_error_code);
        }
    }

    private uint _send_sub_error_code;
    public uint SendSubErrorCode
    {
        get { return _send_sub_error_code; }
        set
        {
            _send_sub_error_code = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 9, _send_sub_error_code);
        }
    }

    private byte _send_buy_result;
    public byte SendBuyResult
    {
        get { return _send_buy_result; }
        set
        {
            _send_buy_result = value;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 9, _send_buy_result);
        }
    }

    /// <summary>
    /// Int32 keys 10 and 11 of store 0 hold the hour stamps that the NextStatisInfoTime_1 and
    /// NextStatisInfoTime_2 setters write whenever they are assigned.
    /// </summary>
    private uint _send_statisinfo_time_1;
    public uint SendStatisInfoTime_1
    {
        get { return _send_statisinfo_time_1; }
        set
        {
            _send_statisinfo_time_1 = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 10, _send_statisinfo_time_1);
        }
    }

    private uint _send_statisinfo_time_2;
    public uint SendStatisInfoTime_2
    {
        get { return _send_statisinfo_time_2; }
        set
        {
            _send_statisinfo_time_2 = value;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 11, _send_statisinfo_time_2);
        }
    }

    //=================================================================
    //                             환경설정
    //=================================================================

    private byte _savever;
    /// <summary>
    /// The private setter and the lack of any store key mean this value only changes inside the
    /// class; Awake sets the field to 0 and nothing shown changes it afterwards.
    /// </summary>
    public byte SaveVer
    {
        get { return _savever; }
        private set
        {
            _savever = value;
        }
    }

    private byte _bgm;
    public byte BGM
    {
        get { return _bgm; }
        set
        {
            _bgm = value;
            // A BGM value of 0 mutes BGMManager and any nonzero value unmutes it; the value is
            // then kept in byte key 0 of store 0 and saved at once.
            BGMManager.instance.Mute = (_bgm > 0) ? false : true;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 0, _bgm);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _sfx;
    public byte SFX
    {
        get { return _sfx; }
        set
        {
            _sfx = value;
            // Same pattern as BGM, applied to SFXManager and stored in byte key 1 of store 0.
            SFXManager.instance.Mute = (_sfx > 0) ? false : true;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 1, _sfx);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _speed;
    public byte Speed
    {
        get { return _speed; }
        set
        {
            _speed = value;
            // Speed 0 selects m_fSlowSpeed, 1 selects normal time and every other value selects
            // m_fFastSpeed; for example Speed = 2 gives Time.timeScale = m_fFastSpeed, and the
            // byte is stored at key 2 of store 0.
            if (_speed == 0)
            {
                Time.timeScale = m_fSlowSpeed;
            }
            else if ( _speed == 1)
            {
				Time.timeScale = 1f;
            }
            else
            {
                Time.timeScale = m_fFastSpeed;
            }
            // CurTimeScale records the scale just applied; InitInfo and LoadInfo set it the same
            // way after choosing their scale.
            CurTimeScale = Time.timeScale;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 2, _speed);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _vibration;
    /// <summary>
    /// A nonzero value sets VibraterManager.On to true, so storing 1 turns vibration on.
    /// </summary>
    public byte Vibration
    {
        get { return _vibration; }
        set
        {
            _vibration = value;
            VibraterManager.instance.On = (_vibration > 0) ? true : false;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 3, _vibration);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _push;
    public byte Push
    {
        get { return _push; }
        set
        {
            _push = value;
            // Push is only stored in byte key 4 of store 0 and saved; nothing in this class acts
            // on its value.
            ALVIVEXPlayerPrefs.instance.SetByte(0, 4, _push);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    //=================================================================
    //                             저장 데이터
    //=================================================================

    private byte _next_statisinfo_time_1;
    public byte NextStatisInfoTime_1
    {
        get { return _next_statisinfo_time_1; }
        set
        {
            _next_statisinfo_time_1 = value;

            // Besides storing the byte, each assignment stamps SendStatisInfoTime_1 with the
            // current local hour as a ten-digit yyyyMMddHH number that Convert.ToUInt32 parses,
            // and that setter writes it to Int32 key 10.
            System.DateTime now = System.DateTime.Now;
            string str = now.ToString("yyyyMMddHH");
            uint unow = Convert.ToUInt32(str);
            SendStatisInfoTime_1 = unow;

            // The byte goes to key 5 of store 0 and Save(0) follows, after the stamp above has
            // already been written.
            ALVIVEXPlayerPrefs.instance.SetByte(0, 5, NextStatisInfoTime_1);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _next_statisinfo_time_2;
    public byte NextStatisInfoTime_2
    {
        get { return _next_statisinfo_time_2; }
        set
        {
            _next_statisinfo_time_2 = value;

            // Same as NextStatisInfoTime_1, but the hour stamp goes to SendStatisInfoTime_2 (Int32
            // key 11) and the byte to key 11.
            System.DateTime now = System.DateTime.Now;
            string str = now.ToString("yyyyMMddHH");
            uint unow = Convert.ToUInt32(str);
            SendStatisInfoTime_2 = unow;

            ALVIVEXPlayerPrefs.instance.SetByte(0, 11, NextStatisInfoTime_2);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _assessment;
    public byte Assessment
    {
        get { return _assessment; }
        set
        {
            _assessment = value;
            ALVIVEXPlayerPrefs.instance.SetByte(0, 10, _assessment);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _slotNum;
    public byte SlotNum
    {
        get { return _slotNum;}
        set
        {
            // Slot numbers run from 1 to 3. Assigning 0 while a slot is active clears the
            // in-memory slot data through ReleaseSlot, and assigning 0 with no slot active changes
            // nothing; as a byte, value cannot be below 0.
            if(value <= 0)
            {
                if (_slotNum > 0)
                {
                    _slotNum = value;
                    ReleaseSlot();
                }
            }
            else
            {
                // The field is set before any slot work, so every SlotNum-keyed read and write in
                // InitSlotInfo, SaveSlotInfo or LoadSlotInfo targets the newly chosen store.
                _slotNum = value;
                // Int32 key 2 + value - 1 of store 0 is the slot's date stamp, with slot 1 at key
                // 2 and slot 3 at key 4. A 0 there sends the slot down the new-slot path, and
                // InitSlot writes that 0 when it wipes a slot.
                uint unowtime = ALVIVEXPlayerPrefs.instance.GetInt32(0, 2 + value - 1);
                if ( unowtime <= 0)
                {
                    System.DateTime now = System.DateTime.Now;
                    // Today's date is packed as year * 416 + month * 32 + day. Because month * 32
                    // + day is at most 12 * 32 + 31 = 415, below the 416 per year, a later date
                    // always packs to a larger number. The stamp is saved with Save(0) before the
                    // slot is built.
                    uint year = Convert.ToUInt32(now.ToString("yyyy")) * 416;
                    uint month = Convert.ToUInt32(now.ToString("MM")) * 32;
                    uint day = Convert.ToUInt32(now.ToString("dd"));
                    uint unow = year + month + day;
                    ALVIVEXPlayerPrefs.instance.SetInt32(0, 2 + value - 1, unow);
                    ALVIVEXPlayerPrefs.instance.Save(0);
                    
                    // A fresh slot gets default characters, party skills and one empty bag per
                    // inventory type from InitSlotInfo, and SaveSlotInfo then writes all of it
                    // under the slot's keys.
                    InitSlotInfo();
                    SaveSlotInfo();
                }
                else
                {
                    // A stored stamp of 837400 or less is replaced with today's packed date before
                    // the slot is loaded; a larger stamp is left unchanged and the slot is simply
                    // read back.
                    if (unowtime <= 837400)
                    {
                        System.DateTime now = System.DateTime.Now;
                        uint year = Convert.ToUInt32(now.ToString("yyyy")) * 416;
                        uint month = Convert.ToUInt32(now.ToString("MM")) * 32;
                        uint day = Convert.ToUInt32(now.ToString("dd"));
                        uint unow = year + month + day;
                        ALVIVEXPlayerPrefs.instance.SetInt32(0, 2 + value - 1, unow);
                        ALVIVEXPlayerPrefs.instance.Save(0);
                    }
                    LoadSlotInfo();
                }
            }
        }
    }

    private byte _hardmode;
    public byte HardMode
    {
        get { return _hardmode; }
        set
        {
            _hardmode = value;
            // Hard mode is kept per slot in store 0 at byte key 6 + SlotNum - 1, with slot 1 at
            // key 6 and slot 3 at key 8. GetPlayMode reads the same key for any slot without
            // loading that slot.
            ALVIVEXPlayerPrefs.instance.SetByte(0, 6 + (SlotNum - 1), _hardmode);
            ALVIVEXPlayerPrefs.instance.Save(0);
        }
    }

    private byte _tutorial;
    public byte Tutorial
    {
        get { return _tutorial; }
        set
        {
            _tutorial = value;
            // Tutorial, Opening, Ending and ShowEnding share byte key 30 of the slot store: bit 4
            // is tutorial, bit 3 opening, bit 2 ending and the low bits ShowEnding. With tutorial
            // 1, opening 1, ending 0 and ShowEnding 1 the byte is 16 + 8 + 0 + 1 = 25, and
            // LoadSlotInfo recovers 1, 1, 0 and 25 & 3 = 1.
            byte temp = (byte) (_tutorial << 4);
            temp += (byte)(_opening << 3);
            temp += (byte)(_ending << 2);
            temp += _showEnding;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 30, temp);
            ALVIVEXPlayerPrefs.instance.Save(SlotNum);
        }
    }

    private byte _opening;
    public byte Opening
    {
        get { return _opening; }
        set
        {
            _opening = value;
            // As in Tutorial, the whole byte is rebuilt from all four current fields, so changing
            // one flag rewrites the other three with their in-memory values, and the slot store is
            // saved at once.
            byte temp = (byte)(_tutorial << 4);
            temp += (byte)(_opening << 3);
            temp += (byte)(_ending << 2);
            temp += _showEnding;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 30, temp);
            ALVIVEXPlayerPrefs.instance.Save(SlotNum);
        }
    }

    private byte _ending;
    public byte Ending
    {
        get { return _ending; }
        set
        {
            _ending = value;
            byte temp = (byte)(_tutorial << 4);
            temp += (byte)(_opening << 3);
            temp += (byte)(_ending << 2);
            temp += _showEnding;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 30, temp);
            ALVIVEXPlayerPrefs.instance.Save(SlotNum);
        }
    }

    private byte _showEnding;
    public byte ShowEnding
    {
        get { return _showEnding; }
        set
        {
            _showEnding = value;
            // ShowEnding is added without a shift, and LoadSlotInfo reads it back as the low two
            // bits of the byte.
            byte temp = (byte)(_tutorial << 4);
            temp += (byte)(_opening << 3);
            temp += (byte)(_ending << 2);
            temp += _showEnding;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 30, temp);
            ALVIVEXPlayerPrefs.instance.Save(SlotNum);
        }
    }

    //=================================================================
    //                   슬롯 별 저장데이터.
    //=================================================================

    private byte _hightestplayarea;         // 가장 높은 레벨로 플레이한 지역.
    public byte HightestPlayArea
    {
        get { return _hightestplayarea; }
        set
        {
            _hightestplayarea = value;
            // Slot-store byte key 1. Like the other progress setters this writes the key without
            // saving; StageClear and StagePlay call Save(SlotNum) after changing progress.
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 1, _hightestplayarea);
        }
    }

    private byte _hightestplaystage;        // 가장 높은 레벨로 플레이한 스테이지.
    public byte HightestPlayStage
    {
        get { return _hightestplaystage; }
        set
        {
            _hightestplaystage = value;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 2, _hightestplaystage);
        }
    }

    public byte _lastplayarea;              // 마지막으로 플레이했던 지역.
    public byte LastPlayArea
    {
        get { return _lastplayarea; }
        set
        {
            _lastplayarea = value;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 3, _lastplayarea);
        }
    }

    public byte _lastplaystage;             // 마지막으로 플레이했던 스테이지.
    public byte LastPlayStage
    {
        get { return _lastplaystage; }
        set
        {
            _lastplaystage = value;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 4, _lastplaystage);
        }
    }

    public byte _selectarea;
    /// <summary>
    /// SelectArea and SelectStage live only in memory: they have no store key, nothing here writes
    /// them to disk, and ReleaseSlot does not reset them.
    /// </summary>
    public byte SelectArea
    {
        get { return _selectarea; }
        set
        {
            _selectarea = value;
        }
    }

    public byte _selectstage;
    public byte SelectStage
    {
        get { return _selectstage; }
        set
        {
            _selectstage = value;
        }
    }

    private byte _pvpGrade;
    public byte PvPGrade
    {
        get { return _pvpGrade; }
        set
        {
            _pvpGrade = value;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 0, _pvpGrade);
        }
    }

    private int _pvpRanking;
    public int PvPRanking
    {
        get { return _pvpRanking; }
        set
        {
            _pvpRanking = value;
            // PvP ranking, point, win and lose count occupy Int16 keys 0 to 3 of the slot store,
            // and PvP grade byte key 0. These setters write them, SaveSlotInfo writes them again,
            // and InitSlotInfo starts ranking at 99999 and the rest at 0.
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, 0, _pvpRanking);
        }
    }

    private int _pvpPoint;
    public int PvPPoint
    {
        get { return _pvpPoint; }
        set
        {
            _pvpPoint = value;
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, 1, _pvpPoint);
        }
    }

    private int _pvpWin;
    public int PvPWin
    {
        get { return _pvpWin; }
        set
        {
            _pvpWin = value;
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, 2, _pvpWin);
        }
    }

    private int _pvpLose;
    public int PvPLose
    {
        get { return _pvpLose; }
        set
        {
            _pvpLose = value;
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, 3, _pvpLose);
        }
    }

	//슬롯넘버는 1,2,3식으로 저장되있다.
    //그러기에 SlotNum - 1 을해서 공통 저장 데이터의 플레이 시간은 첨자로 0,1,2를 사용한다.


    private float _curTimeScale;
    /// <summary>
    /// Plain in-memory copy of the last applied Time.timeScale; it has no store key.
    /// </summary>
    public float CurTimeScale
    {
        get { return _curTimeScale; }
        set { _curTimeScale = value; }
    }

    #endregion
    
    //=================================================================
    //                             캐릭터
    //=================================================================
    private List<Character> _characters = new List<Character>();

    /// <summary>
    /// Counts every entry of _characters, which includes a friend character added by AddFriend.
    /// </summary>
    public int CharacterCount
    {
        get { return _characters.Count; }
    }

	//=================================================================
    //                             가방
    //=================================================================
    public enum InventoryType
    {
        Weapon = 0,
        Helmet,
        Armor,
        Shield,
        Accessary,
        Etc,
        RewardBox,
        Max,
    }
    
    /// <summary>
    /// Bags per inventory type: each list entry is one bag of ItemsCountPerInven slots, where null
    /// marks an empty slot. Awake creates the seven lists, ReleaseSlot empties them, and
    /// InitInvenBag or the LoadInven methods fill them again.
    /// </summary>
    private Dictionary<InventoryType, List<Item[]>> _invens = new Dictionary<InventoryType, List<Item[]>>();

    //=================================================================
    //                      파티 일반 스킬 능력치 데이터
    //=================================================================
    public Dictionary<int, Item> items;

    /// <summary>
    /// Party-skill entries in the fixed order Gold, Exp, Hp, DMG, DR built by InitPartySkillData.
    /// Index k of this list is saved at slot byte key 13 + k, and all code here addresses the
    /// entries by those indexes.
    /// </summary>
    List<PartySkillInfo> _PartySkillList = new List<PartySkillInfo>();
    /// <summary>
    /// Guards Init, so a second call on the same object returns without touching saved data; only
    /// Awake sets it back to false.
    /// </summary>
    private bool bInit = false;
    //=================================================================
    //                             파 티
    //=================================================================
    private List<Character> _party = new List<Character>();
    public Dictionary<ClassType, PvPWeight> _pvpWeight = new Dictionary<ClassType, PvPWeight>();

    /// <summary>
    /// Counts every party member, a friend included; SavePartyData subtracts the friend before
    /// storing the count.
    /// </summary>
    public int PartyCount
    {
        get { return _party.Count; }
    }

    /// <summary>
    /// Total CurrentLevel over the party, a friend included; an empty party gives 0.
    /// </summary>
    public int SumLevel
    {
        get
        {
            if (PartyCount == 0)
                return 0;
                
            int sum = 0;                
            foreach (Character c in _party)
                sum += c.CurrentLevel;
            return sum;
        }
    }

    //=================================================================
    //                             유니티
    //=================================================================
    void Awake()
    {
        // Awake makes this the shared instance and keeps it across scene loads. Start does the
        // loading, so nothing saved is read here.
        instance = this;
        this.useGUILayout = false;

        DontDestroyOnLoad(this);


        bInit = false;

        // SlotNum starts at 0, meaning no slot is active until a caller assigns 1 to 3.
        _savever = 0;
        _slotNum = 0;

        // One list per InventoryType other than Max; every method that indexes _invens relies on
        // these seven keys existing.
        _invens[InventoryType.Weapon] = new List<Item[]>();
        _invens[InventoryType.Helmet] = new List<Item[]>();
        _invens[InventoryType.Armor] = new List<Item[]>();
        _invens[InventoryType.Shield] = new List<Item[]>();
        _invens[InventoryType.Accessary] = new List<Item[]>();
        _invens[InventoryType.Etc] = new List<Item[]>();

        _invens[InventoryType.RewardBox] = new List<Item[]>();
    }

    void Start()
    {
        // Init(false) loads store 0 or writes defaults. The object is then deactivated, so its
        // Unity callbacks stop, while its properties and methods stay reachable through instance.
        Init(false);

        this.gameObject.active = false;
    }

    void OnDestroy()
    {
    }

    public int GetSaveData(byte[] data)
    {
        // The raw buffer is handed straight to ALVIVEXPlayerPrefs and its result returned
        // unchanged; SetSaveData below does the same in the other direction.
        return ALVIVEXPlayerPrefs.instance.GetSaveData(data);
    }

    public bool SetSaveData(byte[] data)
    {
        return ALVIVEXPlayerPrefs.instance.SetSaveData(data);
    }
    
    private void ReleaseSlot()
    {
        // details form character
        _characters.Clear();

        // Clearing the party-skill list matters because InitPartySkillData appends five new
        // entries each time a slot is opened; without this, indexes 0 to 4 would still point at
        // the previous slot's entries.
        _PartySkillList.Clear();
        
        _party.Clear();
        
        // details form inven
        _invens[InventoryType.Weapon].Clear(); //무기
        _invens[InventoryType.Helmet].Clear(); //투구
        _invens[InventoryType.Armor].Clear();  //갑옷
        _invens[InventoryType.Shield].Clear();
        _invens[InventoryType.Accessary].Clear();//악세, 보석등등이것들..
        _invens[InventoryType.Etc].Clear();    //기타, 소모품등... 
        _invens[InventoryType.RewardBox].Clear();
    }
    
    public void Init(bool reset = false)
    {
        // Only the first call proceeds. Because Start already runs Init(false), a later Init(true)
        // returns here and resets nothing.
        if (!bInit)
            bInit = true;
        else
            return;

		// 처음 시작된 경우에는 기본값을 넣어줌. 
        
        if (reset == true || (Settings.instance.Cheat && Settings.instance.CheatData.InitPlayInfo))
        {
            // Defaults are written when a reset is requested or the cheat data asks for a fresh
            // start, even if a saved store 0 exists.
            InitInfo();
        }
		// 저장 정보가 있으면 불러옴.
        else if (IsFileExist(0))
        {
            // Otherwise an existing store 0 is loaded; without one, defaults are written as for a
            // first launch.
            LoadInfo();
        }
		// 저장 정보가 없으면 기본값을 넣어줌. 
        else
        {
            InitInfo();
        }
    }

    public bool IsFileExist(byte slotnum)
    {
        return ALVIVEXPlayerPrefs.instance.IsExist(slotnum);
    }

	public uint GetPlayTime(byte slotnum)
	{
        // Reads the same per-slot Int32 date stamp that the SlotNum setter writes (slot 1 at key
        // 2); after InitSlot it is 0.
        uint temp = ALVIVEXPlayerPrefs.instance.GetInt32(0, 2 + slotnum - 1);
		return temp;
	}

    public int GetPlayMode(byte slotnum)
    {
		// Reads the hard-mode byte that the HardMode setter writes for that slot in store 0.
		int temp = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, (6 + slotnum - 1));
              
        return temp;
    }
    public void InitSlot(byte slotnum)
    {
        // Zeroing the stamp first makes the next SlotNum assignment for this slot take the
        // new-slot path; the slot's own store is then deleted.
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 2 + slotnum - 1, 0);
        ALVIVEXPlayerPrefs.instance.Save(0);
        ALVIVEXPlayerPrefs.instance.Delete(slotnum);
    }
    //=================================================================
    //                   파티 스킬 초기화 함수
    //=================================================================
    private void InitPartySkillData()
    {
        // Each entry is a Copy() of the manager's party skill with EnchantLv reset to 0, appended
        // in Gold, Exp, Hp, DMG, DR order. LoadPartySkillData and SavePartySkillData use indexes 0
        // to 4 in that same order.
        PartySkillInfo goldUpSkill = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Gold).Copy();
        goldUpSkill.EnchantLv = 0;
        _PartySkillList.Add(goldUpSkill);

        PartySkillInfo expUpSkill = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Exp).Copy();
        expUpSkill.EnchantLv = 0;
        _PartySkillList.Add(expUpSkill);

        PartySkillInfo hpUpSkill = CharacterSkillManager.instance.GetPartySkill(PartySkillType.Hp).Copy();
        hpUpSkill.EnchantLv = 0;
        _PartySkillList.Add(hpUpSkill);

        PartySkillInfo DmgUpSkill = CharacterSkillManager.instance.GetPartySkill(PartySkillType.DMG).Copy();
        DmgUpSkill.EnchantLv = 0;
        _PartySkillList.Add(DmgUpSkill);

        PartySkillInfo DrUpSkill = CharacterSkillManager.instance.GetPartySkill(PartySkillType.DR).Copy();
        DrUpSkill.EnchantLv = 0;
        _PartySkillList.Add(DrUpSkill);
    }

    //=================================================================
    //                        데이터 초기화 함수
    //=================================================================
    private void InitInfo()
    {
        // Writes first-launch defaults for every common value into store 0, assigning fields
        // directly so no setter saves in between; one Save(0) at the end follows all the writes.
        System.DateTime now = System.DateTime.Now;
        _appStartTime = now.ToString("yyyyMMddHHmmss");
		ALVIVEXPlayerPrefs.instance.SetString(0, 3, _appStartTime);
		
        _userID = string.Empty;
		ALVIVEXPlayerPrefs.instance.SetString(0, 0, _userID);
		
        _glID = "Ralratia";
		ALVIVEXPlayerPrefs.instance.SetString(0, 1, _glID);

        // Identity strings come from Settings when the emulator flag is set and otherwise from the
        // native RalratiaADBinding calls; both branches write string keys 2, 5 and 4.
        if (Settings.instance._emulater)
        {
            _phoneNumber = Settings.instance._phoneNumber;
			ALVIVEXPlayerPrefs.instance.SetString(0, 2, _phoneNumber);
			
			_deviceid = Settings.instance._deviceID;
			ALVIVEXPlayerPrefs.instance.SetString(0, 5, _deviceid);
			
			_uuID = Settings.instance._uuID;
			ALVIVEXPlayerPrefs.instance.SetString(0, 4, _uuID);
        }
        else
        {
			_phoneNumber = RalratiaADBinding.getPhoneNumber();
	        ALVIVEXPlayerPrefs.instance.SetString(0, 2, _phoneNumber);

			_deviceid = RalratiaADBinding.getDeviceID();
			ALVIVEXPlayerPrefs.instance.SetString(0, 5, _deviceid);
			
			_uuID = RalratiaADBinding.getAndroidID();
            ALVIVEXPlayerPrefs.instance.SetString(0, 4, _uuID);
        }

        ALVIVEXPlayerPrefs.instance.SetString(0, 2, _phoneNumber);

        _gold = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 0, _gold);

        _cash = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 1, _cash);

        _last_buy_seq = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 6, _last_buy_seq);

        _send_buy_seq = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 7, _send_buy_seq); 

        _send_error_code = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 8, _send_error_code); 

        _send_sub_error_code = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 9, _send_sub_error_code); 

        _confirmtime = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 5, _confirmtime); 

        _send_statisinfo_time_1 = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 10, _send_statisinfo_time_1);

        _send_statisinfo_time_2 = 0;
        ALVIVEXPlayerPrefs.instance.SetInt32(0, 11, _send_statisinfo_time_2);

        _bgm = 1;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 0, _bgm);

        _sfx = 1;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 1, _sfx);

        // Speed 1 maps to a time scale of 1, matching what the Speed setter would apply, and
        // CurTimeScale records it.
        _speed = 1;
        Time.timeScale = 1f;
        CurTimeScale = Time.timeScale;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 2, _speed);

        _vibration = 1;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 3, _vibration);

        _push = 1;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 4, _push);

        _next_statisinfo_time_1 = 0;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 5, NextStatisInfoTime_1);

        _next_statisinfo_time_2 = 0;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 11, NextStatisInfoTime_2);

        _send_buy_result = 0;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 9, _send_buy_result);

        _assessment = 0;
        ALVIVEXPlayerPrefs.instance.SetByte(0, 10, _assessment);

        // For each slot 1 to 3, its hard-mode byte (keys 6, 7 and 8) is zeroed and its slot store
        // reset through InitSlot, with Int16 keys 2 to 4 of store 0 zeroed alongside.
        ALVIVEXPlayerPrefs.instance.SetInt16(0, 2, 0);

        ALVIVEXPlayerPrefs.instance.SetByte(0, 6, 0);
        ALVIVEXPlayerPrefs.instance.InitSlot(1);
        ALVIVEXPlayerPrefs.instance.SetInt16(0, 3, 0);

        ALVIVEXPlayerPrefs.instance.SetByte(0, 7, 0);
        ALVIVEXPlayerPrefs.instance.InitSlot(2);
        ALVIVEXPlayerPrefs.instance.SetInt16(0, 4, 0);

        ALVIVEXPlayerPrefs.instance.SetByte(0, 8, 0);
        ALVIVEXPlayerPrefs.instance.InitSlot(3);
		ALVIVEXPlayerPrefs.instance.Save(0);
		
    }

    //=================================================================
    //                        데이터 로드 함수
    //=================================================================
    private void LoadInfo()
    {
        // 파티번호를 초기화 하기 위함
        PlayerPrefs.SetInt("SelectPartyNum", 0);

        // Store 0 is loaded before any Get call. Fields are then filled directly, so no setter
        // re-saves anything, and only the side effects repeated below are applied.
        ALVIVEXPlayerPrefs.instance.Load(0);

        _appStartTime = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 3);
        _userID = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 0);
        _glID = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 1);
        _phoneNumber = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 2);
        _deviceid = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 5);
        _uuID = ALVIVEXPlayerPrefs.instance.GetString((byte)0, 4);
        _gold = ALVIVEXPlayerPrefs.instance.GetInt32(0, 0);
        _cash = ALVIVEXPlayerPrefs.instance.GetInt32(0, 1);
        _confirmtime = ALVIVEXPlayerPrefs.instance.GetInt32(0, 5);
        _last_buy_seq = ALVIVEXPlayerPrefs.instance.GetInt32(0, 6);
        _send_buy_seq = ALVIVEXPlayerPrefs.instance.GetInt32(0, 7);
        _send_error_code = ALVIVEXPlayerPrefs.instance.GetInt32(0, 8);
        _send_sub_error_code = ALVIVEXPlayerPrefs.instance.GetInt32(0, 9);
        _send_statisinfo_time_1 = ALVIVEXPlayerPrefs.instance.GetInt32(0, 10);
        _send_statisinfo_time_2 = ALVIVEXPlayerPrefs.instance.GetInt32(0, 11);

        _bgm = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 0);
        _sfx = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 1);
        _speed = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 2);
        _push = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 4);
        // The Speed setter's mapping is repeated here so the saved speed takes effect on load
        // without another save.
        if (_speed == 0)
        {
            Time.timeScale = m_fSlowSpeed;
        }
        else if ( _speed == 1)
        {
            Time.timeScale = 1f;
        }
        else
        {
            Time.timeScale = m_fFastSpeed;
        }
        CurTimeScale = Time.timeScale;
        _vibration = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 3);
        // Vibration is applied to VibraterManager here, while BGM and SFX are only read into their
        // fields.
        VibraterManager.instance.On = (_vibration > 0) ? true : false;
        _next_statisinfo_time_1 = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 5);
        _next_statisinfo_time_2 = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 11);
        // 일시적 메모리에 남는 구매상태
        _send_buy_result = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 9);
        _assessment = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 10);

        //HD버전에서 ID가 null 이 되는 버그가 발생함.
        if (Settings.instance._userdata == false)
        {
            // A UUID stored as the literal text "null" is replaced by a fresh Android ID and
            // written back to string key 4, unless Settings.instance._userdata is set.
            if (_uuID == "null")
            {
                _uuID = RalratiaADBinding.getAndroidID();
                ALVIVEXPlayerPrefs.instance.SetString(0, 4, _uuID);
            }

        }
        CS_UUID();
		// Only gold above MaxGold goes through the Gold setter, which applies its 252525 cap and
		// saves store 0, so a loaded 9500000 ends as 252525. Loaded gold between 252526 and
		// MaxGold is kept as loaded.
		if(_gold > MaxGold)
		{
			Gold = MaxGold;
		}


    }

    //=================================================================
    //                       슬롯 별 초기화 함수
    //=================================================================    
    


    private void InitSlotInfo()
    {
        // make new character
        items = ItemManager.instance.GetItemFromCatagory(ItemManager.ItemCatagory.EquipItem);
        // `items` is filled with the equipment catalog just above, before InitCharacterData runs,
        // because InitEquipItemData searches it for starting gear.
        InitPartySkillData();

        // The tutorial and opening fields are cleared directly before the Ending and ShowEnding
        // setters run, so the flag byte those setters write at key 30 comes out as 0.
        _tutorial = 0;
        _opening = 0;
        Ending = 0;
        ShowEnding = 0;
        HardMode = 0;

        PvPGrade = 0;
        // The PvP values go through their setters, so byte key 0 and Int16 keys 0 to 3 of the new
        // slot are written here.
        PvPRanking = 99999;
        PvPPoint = 0;
        PvPWin = 0;
        PvPLose = 0;
        
        // With Cheat on, the cheat's cleared area and stage become both highest and last progress,
        // but only when the current HightestPlayArea and HightestPlayStage index an existing area
        // and stage; otherwise progress is left as it is. Without Cheat, progress starts at area
        // 0, stage 0.
        if(Settings.instance.Cheat)
        {
            if(HightestPlayArea < AreaManager.instance.AreaCount 
                && HightestPlayStage < AreaManager.instance[HightestPlayArea].StageCount)
            {
                byte temp = (byte)Settings.instance.CheatData.ClearedArea;
                LastPlayArea = temp;
                HightestPlayArea = temp;

                temp = (byte)Settings.instance.CheatData.ClearedStage;
                LastPlayStage = temp;
                HightestPlayStage = temp;
            }
        }
        else
        {
            HightestPlayArea = 0;
            HightestPlayStage = 0;

            LastPlayArea = 0;
            LastPlayStage = 0;
        }

        // Every character from CharacterManager is added in manager order, so a character's
        // position in _characters equals the n used in its save keys.
        for (int i = 0; i < CharacterManager.instance.CharacterCount; i++)
        {
            Character temp = CharacterManager.instance.GetCharacter(i);
            _characters.Add(temp);
            InitCharacterData(temp);
        }

        // make inven
        InitInvenBag();

        // The slot store is saved before the icon snapshot; SaveSlotInfo, which the SlotNum setter
        // calls right after this method, writes the remaining slot keys.
        ALVIVEXPlayerPrefs.instance.Save(SlotNum);

        DynamicIconImageCapture.instance.Snapshot();
    }


    public void InitCharacterData(Character character)
    {
        // Characters marked Initial start unlocked and in the party; others keep whatever Locked
        // value they already had.
        if (character.Initial)
        {
            character.Locked = false;
            _party.Add(character);
        }

        // base_character
        if (Settings.instance.Cheat)
        {
            // Starting level is the cheat's InitialLevel when Cheat is on and 0 otherwise; exp
            // restarts at 0 either way.
            character.CurrentLevel = Settings.instance.CheatData.InitialLevel;
        }
        else
        {
            character.CurrentLevel = 0;
        }
        character.Exp = 0;
        
        // base_character - equl item
        InitEquipItemData(character, EquipItem.EquipPartType.Helmet);
        InitEquipItemData(character, EquipItem.EquipPartType.Armor);
        InitEquipItemData(character, EquipItem.EquipPartType.Weapon);
        // Shield gear is only looked up when the character can use a shield.
        if (character.UsableShield)
        {
            InitEquipItemData(character, EquipItem.EquipPartType.Shield);
        }
    }
    
    public void InitEquipItemData(Character character, EquipItem.EquipPartType part)
    {
        EquipItem equipitem;
        int key = -1;
        byte enchant = 0;
        byte destroy = 0;
        byte effectcnt = 0;
        byte effectnum = 0;
        byte slotcnt = 0;
        int[] slotnum = new int[3];

        // Scans the whole equipment catalog in `items`, so it must be filled first; every matching
        // entry is passed to ChangeSlotItem in turn.
        foreach (KeyValuePair<int, Item> itempair in items)
        {
            equipitem = itempair.Value as EquipItem;

            if (equipitem.InitialEquip == ClassType.All
                || equipitem.InitialEquip == character.ID)
            {
                // An item counts only when its InitialEquip is ClassType.All or this character's
                // ID, is not 0, and its part equals the requested one.
                if (equipitem.InitialEquip != 0
                    && equipitem.EquipPart == part)
                {
                    key = equipitem.ItemID;
                    effectcnt = (byte)equipitem.EffectDatas.Length;
                    for (int j = 0; j < equipitem.EffectDatas.Length; j++)
                    {
                        // Random effects are resolved on the catalog entry itself from
                        // ItemManager.GetItemEffectData() before Copy() is taken of it, giving a
                        // concrete effect type, value type and value.
                        if (equipitem.EffectDatas[j].EffectType == ItemEffectType.Random)
                        {
                            ItemEffectData effectdata = ItemManager.instance.GetItemEffectData();
                            equipitem.EffectDatas[j].EffectType = effectdata.EffectType;
                            equipitem.EffectDatas[j].EffectValueType = effectdata.EffectValueType;
                            equipitem.EffectDatas[j].EffectValue = effectdata.EffectValue;
                        }
                        effectnum = (byte)equipitem.EffectDatas[j].EffectType;
                    }
                    enchant = (byte)equipitem.EnchantLV;
                    destroy = (byte)((equipitem.Destroy == false) ? 0 : 1);
                    slotcnt = (byte)equipitem.MsSlot;
                    for (int j = 0; j < slotcnt; j++)
                    {
                        slotnum[j] = 0;
                    }
                    character.ChangeSlotItem(character.GetItemSlot(equipitem.EquipPart),
                        equipitem.Copy() as EquipItem, true);
                }
            }
        }
    }


    public void InitInvenBag()
    {
        // A new slot starts with one empty bag of ItemsCountPerInven slots for each of the seven
        // types, so the savers store a bag count of 1 for each.
        _invens[InventoryType.Weapon].Add(new Item[ItemsCountPerInven]);
        _invens[InventoryType.Helmet].Add(new Item[ItemsCountPerInven]);
        _invens[InventoryType.Armor].Add(new Item[ItemsCountPerInven]);
        _invens[InventoryType.Shield].Add(new Item[ItemsCountPerInven]);
        _invens[InventoryType.Accessary].Add(new Item[ItemsCountPerInven]);
        _invens[InventoryType.Etc].Add(new Item[ItemsCountPerInven]);

        _invens[InventoryType.RewardBox].Add(new Item[ItemsCountPerInven]);
    }
    
    //=================================================================
    //                       슬롯 별 로드 함수
    //=================================================================
    private void LoadSlotInfo()
    {

        // The slot's own store is loaded first; hard mode still comes from store 0 at byte key 6 +
        // SlotNum - 1.
        ALVIVEXPlayerPrefs.instance.Load(SlotNum);
        _hardmode = ALVIVEXPlayerPrefs.instance.GetByte((byte)0, 6 + SlotNum - 1);
        items = ItemManager.instance.GetItemFromCatagory(ItemManager.ItemCatagory.EquipItem);

        // Five default party-skill entries are created here and later overwritten with the saved
        // levels by LoadPartySkillData.
        InitPartySkillData();

        // Unpacks the flag byte written by the Tutorial, Opening, Ending and ShowEnding setters:
        // bits 4, 3 and 2 for the first three and the low two bits for ShowEnding.
        byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 30);
        _tutorial = (byte)((temp >> 4) & 1);
        _opening = (byte)((temp >> 3) & 1);
        _ending = (byte)((temp >> 2) & 1);
        _showEnding = (byte)(temp & 3);

        _pvpGrade = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 0);
        _pvpRanking = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, 0);
        _pvpPoint = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, 1);
        _pvpWin = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, 2);
        _pvpLose = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, 3);

        _hightestplayarea = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 1);
        _hightestplaystage = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 2);
        _lastplayarea = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 3);
        _lastplaystage = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 4);

        // Characters are appended in CharacterManager order before their data is read;
        // LoadSkillData relies on this, because it finds each character's index by searching
        // _characters.
        for (int i = 0; i < CharacterManager.instance.CharacterCount; i++)
        {
            Character c = CharacterManager.instance.GetCharacter(i);
            _characters.Add(c);
            LoadCharacterData(c, i);
        }

        // Party loading comes after the characters because LoadPartyData looks party members up in
        // _characters by class.
        LoadPartySkillData();
        LoadPartyData();
        LoadInvenData();
        
        // Both stores are saved once loading ends, and the icon snapshot is taken after that.
        ALVIVEXPlayerPrefs.instance.Save(SlotNum);
        ALVIVEXPlayerPrefs.instance.Save(0);
        DynamicIconImageCapture.instance.Snapshot();
    }

    private void LoadCharacterData(Character character, int num)
    {
        // intkey here addresses the byte key 5 + num and byteKey the Int16 key 4 + num * 35, the
        // same keys SaveCharacterData writes.
        int intkey = 5 + num * ChatracterByteDataSize; // 슬롯별 저장 데이터 바이트
        int byteKey = 4 + num * ChatracterIntDataSize; // 슬롯별 저장 데이터 인트
        
        byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, intkey);
        intkey += ChatracterByteDataSize;
        // The byte holds the locked flag in bit 0 and the level above it: 21 loads as locked at
        // level 10, and 20 as unlocked at level 10.
        character.Locked = ((temp & 1) == 0) ? false : true;
        byte templevel = (byte)(temp >> 1);
        character.CurrentLevel = templevel;

        int tempexp = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, byteKey);
        byteKey++;
        character.Exp = tempexp;

        LoadEquipItemData(character, ItemSlotType.Helmet, num);
        LoadEquipItemData(character, ItemSlotType.Armor, num);
        LoadEquipItemData(character, ItemSlotType.Weapon, num);

        
        if (character.UsableShield)
        {
            LoadEquipItemData(character, ItemSlotType.Shield, num);
        }

        // Accessories use their own two keys, 25 + num * 35 and the one after it, each holding
        // only an item ID.
        byteKey = 25 + num * ChatracterIntDataSize;
        LoadEquipAccessaryItemData(character, ItemSlotType.Accessary1, byteKey);
        byteKey += 1;
        LoadEquipAccessaryItemData(character, ItemSlotType.Accessary2, byteKey);
            
        LoadSkillData(character);
    }
    
    private void LoadEquipItemData(Character character, ItemSlotType itemslot, int num)
    {
        EquipItem item;
        MagicStone stone;
        int key;
        int tempKey;
        int itemkey;
        byte enchant, effectcount, effectnum;
        byte destroy, slotcnt, slotnum;
        // Each equipped item takes up to five Int16 keys starting at 5 + num * 35 + slot * 5; a
        // first value of 0 means the slot is empty and nothing more is read.
        key = 5 + num * ChatracterIntDataSize + (int)itemslot * ItemIntDataSize;
        itemkey = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, tempKey = key);
        key++;

        if (itemkey > 0)
        {
            // The first value packs the item ID above a destroy bit: 301 gives ID 150 with Destroy
            // set.
            tempKey = itemkey >> 1;
            item = ItemManager.instance.GetItem(tempKey).Copy() as EquipItem;
            destroy = (byte)(itemkey & 1);
            character.ChangeSlotItem(itemslot, item, false);

            itemkey = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
            key++;

            // The second value holds the enchant level in bits 12 and up and one 4-bit effect type
            // per effect at shifts 8, 4 and 0. For 13600 that is enchant 3, first effect 5 and
            // second effect 2.
            enchant = (byte)(itemkey >> 12);
            item.EnchantLV = enchant;
            item.Destroy = ((destroy > 0) ? true : false);

            effectcount = (byte)item.EffectDatas.Length;
            for (int j = 0; j < effectcount; j++)
            {
                effectnum = (byte)(itemkey >> (8 - j * 4) & 15);
                int n = ItemManager.instance.GetItemEffectNum((ItemEffectType)effectnum);
                // An effect number that ItemManager does not map to a valid index leaves that
                // effect as it was on the copied item.
                if (0 <= n && n < ItemManager.instance.GetMaxItemEffectCnt())
                {
                    ItemEffectData edata = ItemManager.instance.GetItemEffectData(n);
                    item.EffectDatas[j].EffectType = (ItemEffectType)effectnum;
                    item.EffectDatas[j].EffectValueType = edata.EffectValueType;
                    item.EffectDatas[j].EffectValue = edata.EffectValue;
                }
            }

            slotcnt = (byte)item.MsSlot;
            for (int j = 0; j < slotcnt; j++)
            {
                tempKey = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                key++;
                if (tempKey > 0)
                {

                    // Stone entries pack the stone's item ID above two low bits holding the chosen
                    // candidate. 162 gives stone ID 40 and choice 162 & Candidates.Length, which
                    // is 2 for a stone with three candidates.
                    int itemnum = tempKey >> 2;
                    stone = ItemManager.instance.GetItem(itemnum).Copy() as MagicStone;
                    slotnum = (byte)(tempKey & stone.Candidates.Length);
                    stone.SelectValue = slotnum;
                    // DetermineMagicStone then copies the chosen candidate's name, script, icon
                    // and stats onto the stone before it is placed in slot j.
                    DetermineMagicStone(stone);

                    item.MagicStoneSlots[j] = stone;
                }
            }
        }
    }
    
    private void LoadEquipAccessaryItemData(Character character, ItemSlotType itemslot, int key)
    {
        AccessaryItem item;
        int itemkey = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
        if (itemkey > 0)
        {
            // Accessories are looked up in `items` by their stored ID; an ID not present there
            // makes the dictionary indexer throw KeyNotFoundException.
            item = items[itemkey] as AccessaryItem;
            character.ChangeSlotItem(itemslot, item.Copy() as EquipItem, false);
        }
    }

    private void LoadSkillData(Character character)
    {
        // Finds the character's position in _characters and reads its skills from Int16 key 27 +
        // index * 35 onward.
        int num = instance.GetChrIndexFromChrID(character.ID);
        int key = 27 + num * ChatracterIntDataSize;
        LoadSkillData(character, key); 
    }

    private void LoadSkillData(Character character, int key)
    {
        byte active, enchant, level;
        ushort itemkey;
        // 로드할 스킬 정보
        Dictionary<int, CharacterSkillInfo> skillinfos = CharacterSkillManager.instance.GetCharacterSkillInfos(character.ID);
        int[] skillInfoKeys = new int[skillinfos.Count];
        skillinfos.Keys.CopyTo(skillInfoKeys, 0);
        
        for (int i = 0; i < skillinfos.Count; i++)
        {
            CharacterSkillInfo newskillinfo = skillinfos[skillInfoKeys[i]];

            if (newskillinfo.Type == CharacterSkillInfo.SkillType.Add)
            {
                // 추가 스킬은 외부 로드에서 처리함.
                continue;
            }

            // One key is consumed per non-Add skill info in dictionary order; a zero entry is
            // skipped but still advances the key.
            itemkey = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
            key++;
            if (itemkey > 0)
            {
                // The entry holds the skill number in bits 0 to 3, the enchant in bits 8 to 11 and
                // the usable flag in bit 15, so 33283 gives skill 3, enchant 2, usable.
                level = (byte)(itemkey & 15);
                enchant = (byte)(itemkey >> 8 & 15);
                active = (byte)(itemkey >> 15);

                // A skill the character already has is updated in place; a missing one is added
                // with its usable flag and then given the enchant.
                if (character.FindSkill(level))
                {
                    SkillGetInfo skill = character.GetSkill(level);
                    skill.SkillEnchant = enchant;
                    skill.Useable = (active <= 0) ? false : true;
                }
                else
                {
                    character.AddSkill(level, (active <= 0) ? false : true);
                    SkillGetInfo skill = character.GetSkill(level);
                    skill.SkillEnchant = enchant;
                }
            }
        }
    }

    private void LoadPartySkillData()
    {
        // 파티 스킬 데이터 로드 key = 13
        int key = 13;

        // index 0번째의 Gold UP Skill 로드
        byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        // Each of the five stored levels, at slot keys 13 to 17 in list order, is capped at 9: a
        // stored 12 loads as 9 and a stored 4 stays 4.
        if (temp >= 10)
        {
            temp = 9;
        }
        _PartySkillList[0].EnchantLv = temp;

        temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        if (temp >= 10)
        {
            temp = 9;
        }
        _PartySkillList[1].EnchantLv = temp;

        temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        if (temp >= 10)
        {
            temp = 9;
        }
        _PartySkillList[2].EnchantLv = temp;

        temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        if (temp >= 10)
        {
            temp = 9;
        }
        _PartySkillList[3].EnchantLv = temp;

        temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        if (temp >= 10)
        {
            temp = 9;
        }
        _PartySkillList[4].EnchantLv = temp;
    }

    private void LoadPartyData()
    {
        // Byte key 18 holds the number of stored members and keys 19 onward their class IDs; with
        // a count of 3 the IDs are read from keys 19, 20 and 21.
        int key = 18;
        byte retclasstype;
        byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
        key++;
        for (int i = 0; i < temp; i++)
        {
            retclasstype = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, key);
            key++;
            ClassType type = (ClassType)retclasstype;
            // Each ID is resolved through GetCharacter, so the characters must already be in
            // _characters.
            if (type >= 0)
            {
                Character party = GetCharacter(type);
                // While Settings.instance._userdata is set, every loaded party member gains 5
                // levels, and this happens on every load.
                if (Settings.instance._userdata)
                {
                    party.CurrentLevel = party.CurrentLevel + 5;
                }
                _party.Add(party);
            }
        }
    }
    
    //가방
    public void LoadInvenData()
    {
        // Each loader appends bags to the existing lists; ReleaseSlot empties them when SlotNum is
        // set to 0.
        LoadInvenEquipItem(InventoryType.Weapon);
        LoadInvenEquipItem(InventoryType.Helmet);
        LoadInvenEquipItem(InventoryType.Armor);
        LoadInvenEquipItem(InventoryType.Shield);
        LoadInvenAccessaryItem();
        LoadInvenEtcItem();
        LoadInvenRewardBox();
    }
    
    // 가방에 들어있는 장착장비 불러오기
    private void LoadInvenEquipItem(InventoryType inventype)
    {
        // The bag count for equipment type t is byte key 23 + t; the counts for accessory, etc and
        // reward-box bags follow at 27, 28 and 29.
        byte backpackcnt = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 23 + (int)inventype);
        for (int i = 0; i < backpackcnt; i++)
        {
            _invens[inventype].Add(new Item[ItemsCountPerInven]);
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // For Helmet (1), bag 2, slot 3 the key is 284 + 500 + 100 + 15 = 899; type 4
                // would begin at 2284, which is where the accessory keys start.
                int key = 284 + (int)inventype * MaxInven * ItemsCountPerInven * ItemIntDataSize +
                    i * ItemIntDataSize * ItemsCountPerInven + j * ItemIntDataSize;
                int temp = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                key++;
                if (temp > 0)
                {
                    // Same packing as equipped items: the ID above a destroy bit, then enchant and
                    // effect types, then one entry per magic-stone slot.
                    int destroy = (temp & 1);
                    temp = temp >> 1;
                    Item item = ItemManager.instance.GetItem(temp).Copy();
                    _invens[inventype][i][j] = item;
                    EquipItem equipitem = item as EquipItem;
                    equipitem.Destroy = ((destroy > 0) ? true : false);

                    // 장비아이템 정보값 로드
                    int temp2 = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                    key++;
                    // 강화 레벨 Read
                    int enchant = temp2 >> 12;
                    equipitem.EnchantLV = enchant;

                    {
                        // 추가옵션 read
                        int effectcnt = equipitem.EffectDatas.Length;
                        for (int k = 0; k < effectcnt; k++)
                        {
                            int effectnum = (byte)((temp2 >> (8 - k * 4)) & 15);
                            // An effect nibble of 12 is skipped, leaving that effect as it came on
                            // the copied item.
                            if (effectnum == 12)
                            {
                                continue;
                            }
                            {
                                int n = ItemManager.instance.GetItemEffectNum((ItemEffectType)effectnum);
                                if (0 <= n && n < ItemManager.instance.GetMaxItemEffectCnt())
                                {
                                    ItemEffectData edata = ItemManager.instance.GetItemEffectData(n);

                                    if (equipitem.EffectDatas.Length >= k)
                                    {
                                        equipitem.EffectDatas[k].EffectType = (ItemEffectType)effectnum;
                                        equipitem.EffectDatas[k].EffectValueType = edata.EffectValueType;
                                        equipitem.EffectDatas[k].EffectValue = edata.EffectValue;
                                    }
                                }
                            }
                        }
                    }

                    {
                        // 보석 아이템 read
                        int slotcnt = equipitem.MsSlot;
                        for (int k = 0; k < slotcnt; k++)
                        {
                            int slotnum = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                            key++;

                            if (slotnum > 0)
                            {
                                int itemnum = slotnum >> 2;// 보석 item id
                                MagicStone stone = ItemManager.instance.GetItem(itemnum).Copy() as MagicStone;
                                // Same stone decoding as in LoadEquipItemData: ID in the upper
                                // bits, choice masked by the candidate count.
                                int magicstoneresultnum = (byte)(slotnum & stone.Candidates.Length);
                                stone.SelectValue = magicstoneresultnum;
                                DetermineMagicStone(stone);

                                equipitem.MagicStoneSlots[k] = stone;
                            }
                        }
                    }
                }
            }
        }
    }
    
    // 악세 아이템 Read
    private void LoadInvenAccessaryItem()
    {
        // Accessory bags store only item IDs, one Int16 per slot, with their count at byte key 27.
        byte cnt = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 27);
        for (int i = 0; i < cnt; i++)
        {
            _invens[InventoryType.Accessary].Add(new Item[ItemsCountPerInven]);
            // Bag i starts at 2284 + i * 10, so bag 1 covers keys 2294 to 2303.
            int key = 2284 + i * ItemsCountPerInven;
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                int temp = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                key++;
                if (temp > 0)
                {
                    Item item = ItemManager.instance.GetItem(temp).Copy();
                    _invens[InventoryType.Accessary][i][j] = item;
                }
            }
        }
    }

    // 기타 아이템 Read
    private void LoadInvenEtcItem()
    {
        // Etc bags keep their count at byte key 28 and take two Int16 keys per slot: the ID, then
        // the bundle count.
        byte cnt = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 28);
        for (int i = 0; i < cnt; i++)
        {
            _invens[InventoryType.Etc].Add(new Item[ItemsCountPerInven]);
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // Slot j of bag i starts at 2384 + i * 20 + j * 2, so ten bags end at key 2583.
                int key = 2384 + i * ItemsCountPerInven * 2 + j * 2;
                int temp = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                key++;
                if (temp > 0)
                {
                    Item item = ItemManager.instance.GetItem(temp).Copy();
                    _invens[InventoryType.Etc][i][j] = item;
                    int bundle = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                    key++;
                    // A stored bundle of 0 or less loads as 1.
                    if (bundle <= 0)
                        bundle = 1;
                    item.BundleCount = bundle;
                }
            }
        }
    }

    // 보상상자 아이템 Read
    private void LoadInvenRewardBox()
    {
        // Reward-box bags keep their count at byte key 29 and only item IDs, one per slot.
        byte cnt = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, 29);
        for (int i = 0; i < cnt; i++)
        {
            _invens[InventoryType.RewardBox].Add(new Item[ItemsCountPerInven]);
            // Keys start at 2584, directly after the Etc keys.
            int key = 2584 + i * ItemsCountPerInven;
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // 기초 키 값
                int temp = ALVIVEXPlayerPrefs.instance.GetInt16(SlotNum, key);
                key++;
                if (temp > 0)
                {
                    Item item = ItemManager.instance.GetItem(temp).Copy();
                    _invens[InventoryType.RewardBox][i][j] = item;
                }
            }
        }
    }

    //=================================================================
    //                       슬롯 별 저장 함수
    //=================================================================

    public void SaveSlotInfo()
    {
        // Byte and Int16 counters run side by side: bytes 0 to 4 take PvP grade, highest area and
        // stage, and last area and stage, and Int16 keys 0 to 3 take PvP ranking, point, win and
        // lose.
        int bytekey = 0;
        int intkey = 0;

        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, _pvpGrade);
        bytekey++;

        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, intkey, _pvpRanking);
        intkey++;

        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, intkey, _pvpPoint);
        intkey++;

        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, intkey, _pvpWin);
        intkey++;

        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, intkey, _pvpLose);
        intkey++;

        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, HightestPlayArea);
        bytekey++;

        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, HightestPlayStage);
        bytekey++;

        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, LastPlayArea);
        bytekey++;

        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, LastPlayStage);
        bytekey++;

        for (int i = 0; i < _characters.Count; i++)
        {
            Character chr = _characters[i];
            // Friend characters are not saved; every other character is saved under its index i in
            // _characters.
            if (!chr.Friend)
            {
                SaveCharacterData(chr, i);
            }
        }

        // 파티 스킬 데이터 저장
        SavePartySkillData();

        //여기서 설정한 파티 저장하고            
        SavePartyData();

        SaveInvenData();
    }

    public void SaveCharacterData(Character character)
    {
        // Looks the index up in _characters; for a character not in that list this gives -1.
        int index = instance.GetChrIndexFromChrID(character.ID);
        SaveCharacterData(character, index);
    }

    public void SaveCharacterData(Character character, int num)
    {
        // Same key layout as LoadCharacterData: byte key 5 + num for the locked flag and level,
        // Int16 key 4 + num * 35 for exp.
        int bytekey = 5 + num * ChatracterByteDataSize; // 슬롯별 저장 데이터 바이트
        int intkey = 4 + num * ChatracterIntDataSize; // 슬롯별 저장 데이터 인트


        byte temp = (byte)((character.Locked == false) ? 0 : 1);
		// Knight and Saint are saved unlocked whatever their Locked value is.
		if(character.ID == ClassType.Knight || character.ID == ClassType.Saint)
		{
			temp = 0; 
		}
		// The level goes above the locked bit: level 10 while locked gives 21, and the byte leaves
		// room for levels up to 127.
		temp += (byte)(character.CurrentLevel << 1);
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, bytekey, temp);
        bytekey += ChatracterByteDataSize;
        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, intkey, character.Exp);
        intkey++;

        {
            EquipItem item = character.GetSlotItem(ItemSlotType.Helmet);
            SaveEquipItemData(ItemSlotType.Helmet, item, num);
            item = character.GetSlotItem(ItemSlotType.Armor);
            SaveEquipItemData(ItemSlotType.Armor, item, num);
            item = character.GetSlotItem(ItemSlotType.Weapon);
            SaveEquipItemData(ItemSlotType.Weapon, item, num);
            if (character.UsableShield)
            {
                item = character.GetSlotItem(ItemSlotType.Shield);
                SaveEquipItemData(ItemSlotType.Shield, item, num);
            }
        }

        // Accessory IDs go to 25 + num * 35 and the next key, and the skill entries follow from 27
        // + num * 35.
        intkey = 25 + num * ChatracterIntDataSize;
        {
            EquipItem item = character.GetSlotItem(ItemSlotType.Accessary1);
            SaveEquipAccessaryItemData(item, intkey);
            intkey += 1;
            item = character.GetSlotItem(ItemSlotType.Accessary2);
            SaveEquipAccessaryItemData(item, intkey);
        }
        SaveSkillData(character);
    }
    
    public void SaveEquipItemData(Character character, ItemSlotType itemslot, EquipItem equipitem)
    {
        int index = instance.GetChrIndexFromChrID(character.ID);
        // Only indexes 0 to 7 are written, matching eight 35-key character blocks from Int16 key 4
        // that end at 283, right before the bag keys at 284. A character not in _characters gives
        // -1 and also returns here.
        if (0 > index || index >= 8)
            return;

        int itemkey;

        if (itemslot == ItemSlotType.Accessary1)
        {
            itemkey = 25 + index * ChatracterIntDataSize;
            SaveEquipAccessaryItemData(equipitem, itemkey);
        }
        else if (itemslot == ItemSlotType.Accessary2)
        {
            itemkey = 25 + index * ChatracterIntDataSize + 1;
            SaveEquipAccessaryItemData(equipitem, itemkey);
        }
        else
        {
            SaveEquipItemData(itemslot, equipitem, index);
        }
    }

    public void SaveEquipItemData(ItemSlotType itemslot, EquipItem equipitem, int num)
    {
        // Uses the same key as LoadEquipItemData.
        int key = 5 + num * ChatracterIntDataSize + (int)itemslot * ItemIntDataSize;
        int itemkey;
        int temp;
        byte enchant, magicstonecount, effectcount, effectnum;

        // An empty slot writes only 0 at the first key, which tells the loader to skip the
        // remaining keys of that block.
        if (equipitem == null)
        {
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
            return;
        }

        itemkey = equipitem.ItemID;
        // ID 150 with Destroy set is stored as (150 << 1) + 1 = 301.
        itemkey = itemkey << 1;
        itemkey += (byte)((equipitem.Destroy == false) ? 0 : 1);
        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemkey);
        key++;

        enchant = (byte)equipitem.EnchantLV;
        temp = enchant << 12;
        magicstonecount = (byte)equipitem.MsSlot;
        effectcount = (byte)equipitem.EffectDatas.Length;
        for (int j = 0; j < equipitem.EffectDatas.Length; j++)
        {
            // A still-random effect is resolved on the item itself before saving, so the stored
            // type is concrete and the item keeps that result in memory.
            if (equipitem.EffectDatas[j].EffectType == ItemEffectType.Random)
            {
                SetEffectData(equipitem, j);
            }
            effectnum = (byte)equipitem.EffectDatas[j].EffectType;
            // Effect j goes to shift 8 - 4j: enchant 3 with effects 5 and 2 gives 12288 + 1280 +
            // 32 = 13600.
            temp += effectnum << (8 - j * 4);
        }

        ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, temp);
        key++;

        for (int j = 0; j < magicstonecount; j++)
        {
            if (equipitem.MagicStoneSlots[j] == null)
            {
                ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                key++;
            }
            else
            {
                // Stone entries are ItemID << 2 plus SelectValue, so stone 40 with choice 2
                // becomes 162; an empty stone slot is written as 0.
                temp = equipitem.MagicStoneSlots[j].ItemID << 2;
                temp += equipitem.MagicStoneSlots[j].SelectValue;
                ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, temp);
                key++;
            }
        }
    }
    
    public void SaveEquipAccessaryItemData(EquipItem equipitem, int key)
    {
        // Accessories are stored as their ID alone, or 0 when the slot is empty.
        if (equipitem == null)
        {
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
        }
        else
        {
            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, equipitem.ItemID);
        }
    }

    public void SaveSkillData(Character character)
    {
        int index = instance.GetChrIndexFromChrID(character.ID);
        // Skills start at Int16 key 27 + index * 35, leaving offsets 23 to 34 of the character's
        // block for skill entries.
        int key = 27 + index * ChatracterIntDataSize;
        SaveSkillData(character, key);
    }

    public void SaveSkillData(Character character, int key)
    {
        Dictionary<int, CharacterSkillInfo> skillinfos = CharacterSkillManager.instance.GetCharacterSkillInfos(character.ID);
        int[] skillInfoKeys = new int[skillinfos.Count];
        skillinfos.Keys.CopyTo(skillInfoKeys, 0);

        for (int i = 0; i < skillinfos.Count; i++)
        {
            CharacterSkillInfo newskillinfo = skillinfos[skillInfoKeys[i]];
            if (newskillinfo.Type == CharacterSkillInfo.SkillType.Add)
            {
                // 추가 스킬은 외부 저장에서 처리함.
                continue;
            }
            // The skill number is the dictionary key cut to a byte; bit 15 gets the usable flag
            // and bits 8 and up the enchant, so skill 3 with enchant 2, usable, gives 3 + 32768 +
            // 512 = 33283.
            ushort level = (byte)skillInfoKeys[i];
            if (character.FindSkill(level))
            {
                SkillGetInfo skill = character.GetSkill(level);
                ushort active = (ushort)(((skill.Useable == false) ? 0 : 1) << 15);
                level += active;

                ushort enchant = (ushort)(skill.SkillEnchant << 8);
                level += enchant;

                // The key advances only for skills the character has, so the stored entries are
                // packed without gaps in dictionary order.
                ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, level);
                key++;
            }
        }
    }

    //저장
    public void SaveInvenData()
    {
        // Rewrites every inventory type; SaveInvenData(type) rewrites just one type, and most
        // single-item changes use that version.
        SaveInvenEquipItem(InventoryType.Weapon);
        SaveInvenEquipItem(InventoryType.Helmet);
        SaveInvenEquipItem(InventoryType.Armor);
        SaveInvenEquipItem(InventoryType.Shield);
        SaveInvenAccessaryItem();
        SaveInvenEtcItem();
        SaveInvenRewordBox();
    }

    public void SaveInvenData(InventoryType type)
    {
        // InventoryType.Max matches no case and writes nothing.
        switch(type)
        {
            case InventoryType.Weapon: SaveInvenEquipItem(InventoryType.Weapon); break;
            case InventoryType.Helmet: SaveInvenEquipItem(InventoryType.Helmet); break;
            case InventoryType.Armor: SaveInvenEquipItem(InventoryType.Armor); break;
            case InventoryType.Shield: SaveInvenEquipItem(InventoryType.Shield); break;
            case InventoryType.Accessary: SaveInvenAccessaryItem(); break;
            case InventoryType.Etc: SaveInvenEtcItem(); break;
            case InventoryType.RewardBox: SaveInvenRewordBox(); break;
        }
    }

    // 가방에 들어있는 장착장비 저장하기
    private void SaveInvenEquipItem(InventoryType inventype)
    {
        // The bag count is stored first at byte key 23 + type, then every slot of every bag at the
        // key LoadInvenEquipItem reads.
        byte temp = (byte)_invens[inventype].Count;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 23 + (int)inventype, temp);
        for (int i = 0; i < temp; i++)
        {
            Item[] itemslot = _invens[inventype][i];
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // The layout gives each type room for MaxInven bags of ten slots.
                int key = 284 + (int)inventype * MaxInven * ItemsCountPerInven * ItemIntDataSize +
                    i * ItemIntDataSize * ItemsCountPerInven + j * ItemIntDataSize;
                if (itemslot[j] == null)
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                }
                else
                {
                    EquipItem item = itemslot[j] as EquipItem;
                    int itemkey = item.ItemID;
                    itemkey = itemkey << 1;
                    itemkey += (byte)((item.Destroy == false) ? 0 : 1);
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemkey);
                    key++;

                    int enchant = (byte)item.EnchantLV;
                    int temp2 = enchant << 12;
                    int magicstonecount = (byte)item.MsSlot;
                    int effectcount = (byte)item.EffectDatas.Length;
                    for (int k = 0; k < effectcount; k++)
                    {
                        // Random effects are resolved on the stored item before its types are
                        // packed.
                        if (item.EffectDatas[k].EffectType == ItemEffectType.Random)
                        {
                            SetEffectData(item, k);
                        }
                        temp2 += (int)item.EffectDatas[k].EffectType << (8 - k * 4);
                    }
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, temp2);
                    key++;

                    for (int k = 0; k < magicstonecount; k++)
                    {
                        if (item.MagicStoneSlots[k] == null)
                        {
                            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                            key++;
                        }
                        else
                        {
                            temp2 = item.MagicStoneSlots[k].ItemID << 2;
                            temp2 += item.MagicStoneSlots[k].SelectValue;
                            ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, temp2);
                            key++;
                        }
                    }
                }
            }
        }
    }

    // 악세 아이템 저장
    private void SaveInvenAccessaryItem()
    {
        byte cnt = (byte)_invens[InventoryType.Accessary].Count;
        // The accessory bag count goes to byte key 27 and the IDs follow from 2284 + i * 10.
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 27, cnt);
        for (int i = 0; i < cnt; i++)
        {
            Item[] itemslot = _invens[InventoryType.Accessary][i];
            int key = 2284 + i * ItemsCountPerInven;
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                if (itemslot[j] == null)
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                    key++;
                }
                else
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemslot[j].ItemID);
                    key++;
                }
            }
        }
    }

    // 기타 아이템 저장
    private void SaveInvenEtcItem()
    {
        byte cnt = (byte)_invens[InventoryType.Etc].Count;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 28, cnt);
        for (int i = 0; i < cnt; i++)
        {
            Item[] itemslot = _invens[InventoryType.Etc][i];
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // Each Etc slot takes two keys, so slot j of bag i starts at 2384 + i * 20 + j *
                // 2; an empty slot writes only its first key.
                int key = 2384 + i * ItemsCountPerInven * 2 + j * 2;
                if (itemslot[j] == null)
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                    key++;
                }
                else
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemslot[j].ItemID);
                    key++;
                    // The bundle count goes to the key right after the ID.
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemslot[j].BundleCount);
                }
            }
        }
    }

    // 보상상자 아이템 저장
    private void SaveInvenRewordBox()
    {
        byte cnt = (byte)_invens[InventoryType.RewardBox].Count;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 29, cnt);
        for (int i = 0; i < cnt; i++)
        {
            Item[] itemslot = _invens[InventoryType.RewardBox][i];
            for (int j = 0; j < ItemsCountPerInven; j++)
            {
                // One key per reward-box slot, with 0 for an empty slot.
                int key = 2584 + i * ItemsCountPerInven + j;
                if (itemslot[j] == null)
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, 0);
                }
                else
                {
                    ALVIVEXPlayerPrefs.instance.SetInt16(SlotNum, key, itemslot[j].ItemID);
                }
            }
        }
    }

    public void SavePartySkillData()
    {
        int temp;
        int key = 13;

        // Writes the five list levels to slot byte keys 13 to 17 in list order; the cap at 9 is
        // only applied when loading.
        temp = _PartySkillList[0].EnchantLv;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)temp);
        key++;

        temp = _PartySkillList[1].EnchantLv;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)temp);
        key++;

        temp = _PartySkillList[2].EnchantLv;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)temp);
        key++;

        temp = _PartySkillList[3].EnchantLv;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)temp);
        key++;

        temp = _PartySkillList[4].EnchantLv;
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)temp);
        key++;
    }

    public void StagePlay(int areanum, int stagenum)
    {
        // Records the stage being started as the last played one, saves the slot store, and counts
        // the play in StatisticsInfo.
        LastPlayArea = (byte)areanum;
        LastPlayStage = (byte)stagenum;
        ALVIVEXPlayerPrefs.instance.Save(SlotNum);

        StatisticsInfo.instance.AddStagePalyCnt();
    }

    public void StageClear(int areanum, int stagenum)
    {
        // Progress advances only when the cleared stage is a normal one (below 10) at or past the
        // current highest area and stage; stage numbers of 10 and up are extra stages tracked as
        // bits.
        if (areanum >= HightestPlayArea && stagenum < 10
            && stagenum >= HightestPlayStage)
        {
            HightestPlayStage++;

            // Reaching stage 10 moves to stage 0 of the next area: clearing area 1, stage 9 from a
            // highest of 1/9 ends at 2/0.
            if (HightestPlayStage >= 10)
            {
                // In area 4 the first full clear switches hard mode on and restarts progress at
                // 0/0 with extra-clear bytes 31 to 34 wiped; once hard mode is on, the highest
                // stage is held at 9.
                if (HightestPlayArea == 4)
                {
                    if (HardMode == 0)
                    {
                        HardMode = 1;
                        HightestPlayArea = 0;
                        HightestPlayStage = 0;
                        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 31, 0);
                        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 32, 0);
                        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 33, 0);
                        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 34, 0);
                    }
                    else
                    {
                        HightestPlayStage = 9;
                    }
                }
                else
                {
                    HightestPlayArea++;
                    HightestPlayStage = 0;
                }
            }
            // Last played is set to the new highest position.
            LastPlayArea = HightestPlayArea;
            LastPlayStage = HightestPlayStage;
        }
        else if (stagenum >= 10)
        {
            // Extra stage 13 in area 7 sets bit 3 of the byte for area 7 % 5 = 2, which is key 33.
            SetExtraClear(areanum % 5, (byte)(stagenum % 10));
        }

        // One Save(SlotNum) covers every progress write made above.
        ALVIVEXPlayerPrefs.instance.Save(SlotNum);
    }

    #region get function

    public Character GetCharacter(ClassType id)
    {
        // Returns the first character of this class, or null; a friend added by AddFriend is
        // searched too.
        foreach (Character c in _characters)
            if (c.ID == id) 
                return c;
        return null;
    }

    public Character GetCharacter(string id)
    {
        foreach (Character c in _characters)
            if (c.Name == id)
                return c;
        return null;
    }

    public Character GetCharacter(int index)
    {
        // Indexes straight into _characters; a bad index throws ArgumentOutOfRangeException from
        // the list.
        return _characters[index];
    }
    
    // 전체 캐릭터 리스트에서 ID 에 해당하는 캐릭터 목록번호 리턴
    public int GetChrIndexFromChrID(ClassType id)
    {
        // Returns -1 when absent; the save and load helpers use this index as n in their key
        // formulas.
        for (int i = 0; i < _characters.Count; i++)
        {
            if (_characters[i].ID == id)
                return i;
        }

        return -1;
    }

    public int GetChrIndexFromPartyIndex(int partyIndex)
    {
        // The party member is matched by reference, so a member that is not in _characters gives
        // -1.
        Character chr = _party[partyIndex];

        for (int i = 0; i < _characters.Count; i++)
        {
            if (_characters[i] == chr)
                return i;
        }

        return -1;
    }

    public InventoryType GetBackpackType(Item item)
    {
        InventoryType type;
        // Equipment goes to its part's bag, with any part other than weapon, helmet, armor and
        // shield treated as an accessory; reward boxes get their own bags and every other category
        // goes to Etc.
        if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
        {
            switch ((item as EquipItem).EquipPart)
            {
                case EquipItem.EquipPartType.Weapon:
                    type = InventoryType.Weapon;
                    break;
                case EquipItem.EquipPartType.Helmet:
                    type = InventoryType.Helmet;
                    break;
                case EquipItem.EquipPartType.Armor:
                    type = InventoryType.Armor;
                    break;
                case EquipItem.EquipPartType.Shield:
                    type = InventoryType.Shield;
                    break;
                default:
                    type = InventoryType.Accessary;
                    break;
            }
        }
        else if (item.Catagory == ItemManager.ItemCatagory.RewardBox)
        {
            type = InventoryType.RewardBox;
        }
        else
        {
            type = InventoryType.Etc;
        }
        return type;
    }

    public bool IsFullBackpack(InventoryType invenType)
    {
        // True when no bag of the type has an empty slot, which includes the case of a type with
        // no bags at all.
        foreach (Item[] backpack in _invens[invenType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] == null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public byte GetTotalItemCnt(InventoryType invenType)
    {
        // Counts filled slots in every bag of the type; ten bags of ten slots fit in the byte
        // result.
        byte sum = 0;
        foreach (Item[] backpack in _invens[invenType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] != null)
                {
                    sum++;
                }
            }
        }
        return sum;
    }


    public int GetBackpackIndex(InventoryType invenType)
    {
        // Returns the bag count, which is also the index the next AddBackpack call will use.
        return _invens[invenType].Count;
    }
    
    public int GetEmptyBackpack(Item item)
    {
        InventoryType type = GetBackpackType(item);
        return GetEmptyBackpack(type);
    }
    
    public int GetEmptyBackpack(InventoryType invenType)
    {
        // Counts empty slots across all bags of the type, not empty bags.
        int temp = 0;
        foreach (Item[] backpack in _invens[invenType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] == null)
                {
                    temp++;
                }
            }
        }
        return temp;
    }

    public void AddBackpack(Item item)
    {
        InventoryType type = GetBackpackType(item);
        AddBackpack(type);
    }

    public void AddBackpack(InventoryType invenType)
    {
        // Appends an empty bag and rewrites that type's saved bag data, including the new count.
        _invens[invenType].Add(new Item[ItemsCountPerInven]);
        SaveInvenData(invenType);
    }

    public void SellItem(InventoryType invenType, int backpackIndex, int itemIndex)
    {
        // The slot is cleared before gold is added, and it must hold an item because its price is
        // read from it.
        Item temp = _invens[invenType][backpackIndex][itemIndex];
        _invens[invenType][backpackIndex][itemIndex] = null;

        // Items with a negative Band sell for one SellPrice; others sell for SellPrice times
        // BundleCount, so 4 at 25 each add 100 gold, subject to the Gold cap.
        if (temp.Band < 0)
        {
            Gold += (uint)temp.SellPrice;
            StatisticsInfo.instance.Get_Gold_Etc(temp.SellPrice);
        }
        else
        {
            Gold += (uint)(temp.SellPrice * temp.BundleCount);
            StatisticsInfo.instance.Get_Gold_Etc(temp.SellPrice * temp.BundleCount);
        }
        SaveInvenData(invenType);       
    }

    public Item RemoveItem(InventoryType invenType, int backpackIndex, int itemIndex)
    {
        Item temp = _invens[invenType][backpackIndex][itemIndex];
        _invens[invenType][backpackIndex][itemIndex] = null;
        SaveInvenData(invenType);
        return temp;
    }

    public int RemoveItem(Item item)
    {
        // Clears the first slot whose item has the same ItemID, which need not be the same object,
        // saves every inventory type and returns that bag's index, or -1 if nothing matches.
        InventoryType invenType = GetBackpackType(item);
        foreach (Item[] backpack in _invens[invenType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] != null && backpack[i].ItemID == item.ItemID)
                {
                    backpack[i] = null;
                    SaveInvenData();
                    return _invens[invenType].IndexOf(backpack);                    
                }
            }
        }
        return -1;
    }

    public bool UseItem(int itemID, int usecnt)
    {
        // Stops at the first slot with this ID. If its BundleCount is below usecnt nothing changes
        // and false is returned; otherwise the count drops, and true is returned only when the
        // stack reaches 0 and its slot is cleared. With 5 left, using 2 leaves 3 and returns
        // false, while using 5 clears the slot and returns true.
        foreach (List<Item[]> invenType in _invens.Values)
        {
            foreach (Item[] backpack in invenType)
            {
                for (int i = 0; i < ItemsCountPerInven; i++)
                {
                    if (backpack[i] != null && backpack[i].ItemID == itemID)
                    {
                        if (backpack[i].BundleCount < usecnt)
                        {
                            return false;
                        }

                        backpack[i].BundleCount -= usecnt;
                        if (backpack[i].BundleCount <= 0)
                        {
                            backpack[i] = null;
                            SaveInvenData();
                            return true;
                        }

                        SaveInvenData();
                        return false;
                    }
                }
            }
        }
        return false;
    }
   
    public Item ChangeItem(InventoryType invenType, int backpackIndex, int itemIndex, Item item)
    {
        // Puts the given item, which may be null, into the slot, saves that type and returns what
        // the slot held before.
        Item temp = _invens[invenType][backpackIndex][itemIndex];
        _invens[invenType][backpackIndex][itemIndex] = item;
        SaveInvenData(invenType);
        return temp;
    }

    //가방에 비어 있는곳 찾아서 아이템 추가
    public int AddItem(Item addItem)
    {
        // Random effects of equipment are resolved before the item is stored.
        if (addItem.Catagory == ItemManager.ItemCatagory.EquipItem)
        {
            EquipItem equipItem = addItem as EquipItem;
            for (int j = 0; j < equipItem.EffectDatas.Length; j++)
            {
                if (equipItem.EffectDatas[j].EffectType == ItemEffectType.Random)
                {
                    SetEffectData(equipItem, j);
                }
            }
        }

        if (addItem.Band > 0)  // 아이템의 Band 값이 1이상일 경우 다중 적재(골드, 캐시, 소모품 등) 하는 아이템 임
        {
            // The stored entry is a copy of the catalog item whose ID is Band, carrying addItem's
            // BundleCount.
            Item item = ItemManager.instance.GetItem(addItem.Band).Copy();
            return AddItem(item, addItem.BundleCount);
        }
        else
        {
            // Non-stacking items go into the first empty slot of the first bag that has one; the
            // return value is the bag index, and -1 means every bag of the type is full.
            InventoryType invenType = GetBackpackType(addItem);
            foreach (Item[] backpack in _invens[invenType])
            {
                for (int i = 0; i < ItemsCountPerInven; i++)
                {
                    if (backpack[i] == null)
                    {
                        backpack[i] = addItem;
                        SaveInvenData(invenType);
                        return _invens[invenType].IndexOf(backpack);
                    }
                }
            }
        }
        return -1;
    }

    public int AddItem(Item addItem, int count)
    {
        InventoryType itemType = GetBackpackType(addItem);

        //가방에 같은 종류 아이템에 비어 있는곳 찾아서 카운트 더하고, 슬롯번호 리턴
        foreach (Item[] backpack in _invens[itemType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                // A stack matches when its ItemID equals addItem.Band, and count is added to it.
                if (backpack[i] != null && 
                    backpack[i].ItemID == addItem.Band)
                {
                    backpack[i].BundleCount += count;
                    SaveInvenData(itemType);
                    return _invens[itemType].IndexOf(backpack);
                }
            }
        }
        //가방에 아이템 추가, 슬롯번호를 리턴
        foreach (Item[] backpack in _invens[itemType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] == null)
                {
                    backpack[i] = addItem;
                    // A new stack holds addItem itself, with BundleCount set to count.
                    backpack[i].BundleCount = count;
                    SaveInvenData(itemType);
                    return _invens[itemType].IndexOf(backpack);
                }
            }
        }
        return -1;
    }
    public int GetSlotNum(Item addItem)
    {
        // Matches by reference and returns the slot index within its bag, not the bag index; -1
        // when the object is not stored.
        InventoryType invenType = GetBackpackType(addItem);
        foreach (Item[] backpack in _invens[invenType])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if (backpack[i] == addItem)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private void SetEffectData(EquipItem item, int effectnum)
    {
        // Replaces the effect at index effectnum with a draw from ItemManager.GetItemEffectData(),
        // copying its type, value type and value.
        ItemEffectData effectdata = ItemManager.instance.GetItemEffectData();
        item.EffectDatas[effectnum].EffectType = effectdata.EffectType;
        item.EffectDatas[effectnum].EffectValueType = effectdata.EffectValueType;
        item.EffectDatas[effectnum].EffectValue = effectdata.EffectValue;
    }

    public Item GetItem(InventoryType invenType, int backpackIndex, int itemIndex)
    {
        return _invens[invenType][backpackIndex][itemIndex];
    }

	//인벤토리에서 아이템을 검색해 리턴하는쪽으로 수정
    public Item GetItem(int itemID)
    {
        // Returns the first stored item with this ID across all types in dictionary order, or
        // null.
        foreach (KeyValuePair<InventoryType, List<Item[]>> invenType in _invens)
        {
            foreach (Item[] backpack in invenType.Value)
            {
                foreach (Item item in backpack)
                {
                    if (item != null && item.ItemID == itemID)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }

    public int GetBundleCount(int itemID)
    {
        int sum = 0;
        foreach (KeyValuePair<InventoryType, List<Item[]>> invenType in _invens)
        {
            foreach (Item[] backpack in invenType.Value)
            {
                foreach (Item item in backpack)
                {
                    if (item != null && item.ItemID == itemID)
                    {
                        // Items with a BundleCount of 0 or less count as one, so a stack of 3 plus
                        // one unstacked item gives 4.
                        if (item.BundleCount <= 0)
                        {
                            sum++;
                        }
                        else
                        {
                            sum += item.BundleCount;
                        }
                    }
                }
            }
        }
        return sum;
    }

    public int GetItemCount(int itemID)
    {
        // Counts slots holding this ID and ignores bundle sizes.
        int sum = 0;
        foreach (KeyValuePair<InventoryType, List<Item[]>> invenType in _invens)
        {
            foreach (Item[] backpack in invenType.Value)
            {
                foreach (Item item in backpack)
                {
                    if (item != null && item.ItemID == itemID)
                    {
                        sum++;
                    }
                }
            }
        }
        return sum;
    }

    public bool IsSoulShotDMG()
    {
        // Only Etc bags are searched.
        foreach (Item[] backpack in _invens[InventoryType.Etc])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if(backpack[i] != null )
                {
                    if (backpack[i].Catagory == ItemManager.ItemCatagory.SoulShot)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public int GetSoulShotDMG(ItemGradeType grade)
    {
        // Takes the first soul shot in the Etc bags, uses up one of it and returns its DMG, or 0
        // when there is none.
        foreach (Item[] backpack in _invens[InventoryType.Etc])
        {
            for (int i = 0; i < ItemsCountPerInven; i++)
            {
                if(backpack[i] != null)
                {
                    if (backpack[i].Catagory == ItemManager.ItemCatagory.SoulShot)
                    {
                        int val = (backpack[i] as SoulShot).DMG;
                        grade = backpack[i].ItemGrade;

                        // With Band above 1 one unit is taken from the stack and the slot is
                        // cleared at 0; otherwise the whole item is removed.
                        if (backpack[i].Band > 1)
                        {
                            backpack[i].BundleCount--;
                            if (backpack[i].BundleCount <= 0)
                            {
                                backpack[i] = null;
                            }
                        }
                        else
                        {
                            backpack[i] = null;
                        }           
                        // Only the Etc data is rewritten.
                        SaveInvenEtcItem();
                        return val;
                    }
                }
            }
        }
        return 0;
    }

    public void DetermineMagicStone(Item item)
    {
        // Anything that is not a MagicStone is ignored.
        MagicStone stone = item as MagicStone;
        if (stone == null)
            return;

        // A negative SelectValue picks one of the first three candidates at random, since
        // Random.Range(0, 3) returns 0, 1 or 2.
        if (stone.SelectValue < 0)
        {
            int randomVal = UnityEngine.Random.Range(0, 3);
            stone.SelectValue = (byte)randomVal;
        }

        // The candidate's number indexes ItemManager.MagicStoneReferences, whose name, script,
        // icon and stat values replace the stone's own.
        int num = stone.Candidates[stone.SelectValue];
        MagicStoneReference addableStoneInfo = ItemManager.instance.MagicStoneReferences[num];

        stone.Name = addableStoneInfo.Name;
        stone.Script = addableStoneInfo.Script;
        stone.Icon = addableStoneInfo.Icon;

        stone.VampireVal = addableStoneInfo.VampireVal;
        stone.EvasionRate = addableStoneInfo.EvasionRate;
        stone.CriticalRate = addableStoneInfo.CriticalRate;
    }
    
    //=================================================================
    //               파티 레벨 스킬 사용을 위한 함수
    //=================================================================

    public int GetPartySkillCnt()
    {
        return _PartySkillList.Count;
    }

    public PartySkillInfo GetPartySkill(int num)
    {
        // Indexes at or above the count return null.
        if (_PartySkillList.Count <= num)
            return null;
        return _PartySkillList[num];
    }

    public void SavePartySkillLevel(int num, int level)
    {
        if(_PartySkillList.Count > num)
        {
            // Updates the level in memory and at byte key 13 + num, without saving the store.
            _PartySkillList[num].EnchantLv = level;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, 13 + num, (byte)level);
        }
    }

    #endregion
    #region party function

    public void AddCharacter(Character character)
    {
        _characters.Add(character);
    }
    
    public void RemoveCharacter(Character character)
    {
        _characters.Remove(character);
    }

    public bool AddParty(Character character)
    {
        // A friend, if present, is taken out and appended again after the new member, so it stays
        // last: for [A, B, F], adding C gives [A, B, C, F].
        Character rm = GetPartyFriend();
        if (rm != null)
        {
            _party.Remove(rm);
        }
        _party.Add(character);
        if (rm != null)
        {
            _party.Add(rm);
        }
        SavePartyData();

        return true;
    }

    public bool AddFriend(Character character)
    {
        // Any friend already found in the party is removed from both the party and the character
        // list before the new one is appended to both.
        Character rm = GetPartyFriend();
        if (rm != null)
        {
            _party.Remove(rm);
            _characters.Remove(rm);
        }
        _party.Add(character);
        _characters.Add(character);
        SavePartyData();

        return true;
    }

    public void RemoveParty(Character character)
    {
        // Each party change rewrites the party keys through SavePartyData.
        _party.Remove(character);
        SavePartyData();
    }

    public void RemoveParty(int i)
    {
        _party.RemoveAt(i);
        SavePartyData();
    }

    public bool RemoveFriend()
    {
        Character rm = GetPartyFriend();
        if (rm != null)
        {
            _characters.Remove(rm);
            _party.Remove(rm);
        }
        SavePartyData();

        return true;
    }

    public Character ChangeParty(int index, Character character)
    {
        // Returns the replaced member, or null with no change when index is past the end.
        if (index < _party.Count)
        {
            Character temp = _party[index];
            _party[index] = character;
            SavePartyData();
            return temp;
        }
        return null;
    }

    // ==================
    // =  party method  =
    // ==================

    public Character GetPartyCharacter(int index)
    {
        return _party[index];
    }

    public int GetPartyNum(ClassType id)
    {
        for (int i = 0; i < _party.Count; i++)
        {
            Character chr = _party[i];
            if (chr.ID == id)
                return i;
        }
        return -1;
    }

    public int GetPartyNum(string id)
    {
        for (int i = 0; i < _party.Count; i++)
        {
            Character chr = _party[i];
            if (chr.Name == id)
                return i;
        }
        return -1;
    }
    
    public int GetPartyIndexFromID(ClassType id)
    {
        for (int i = 0; i < _party.Count; i++)
        {
            if (_party[i].ID == id)
                return i;
        }

        return -1;
    }

    public int GetPartyIndexFromID(string id)
    {
        for (int i = 0; i < _party.Count; i++)
        {
            if (_party[i].Name == id)
                return i;
        }

        return -1;
    }

    public Character GetPartyFriend()
    {
        // Returns the first party member flagged Friend, or null.
        for (int i = 0; i < _party.Count; i++)
        {
            if (_party[i].Friend)
                return _party[i];
        }
        return null;
    }

    public int GetPartyFriendNum()
    {
        for (int i = 0; i < _party.Count; i++)
        {
            if (_party[i].Friend)
                return i;
        }
        return -1;
    }
    
    private void SavePartyData()
    {
        // Byte key 18 gets the member count less one when a friend is present, and keys 19 onward
        // the class IDs of that many leading members. AddParty and AddFriend leave the friend
        // last, so a party [A, B, F] stores 2, A and B.
        int key = 18;
        
        Character chr;
        byte cnt = (byte)PartyCount;
        if (GetPartyFriend() != null)
        {
            cnt--;
        }
        ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, cnt);
        key++;

        for (int i = 0; i < cnt; i++)
        {
            chr = GetPartyCharacter(i);
            if (!chr.Friend)
            {
                ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, key, (byte)chr.ID);
            }
            key++;
        }
    }

    public bool GetExtraClear(int areanum, byte num)
    {
        // Extra-clear bits live in one byte per area at slot key 31 + areanum, and bit num tells
        // whether extra stage num was cleared.
        byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, (byte)(31 + areanum));
        bool value = (temp >> num & 1) > 0;
        return value;
    }

    public void SetExtraClear(int areanum, byte num)
    {
        // The bit is added only when it is not yet set, so += acts as a bitwise OR here: setting
        // bit 3 on 0b0101 gives 0b1101.
        if (GetExtraClear(areanum, num) == false)
        {
            byte temp = ALVIVEXPlayerPrefs.instance.GetByte(SlotNum, (byte)(31 + areanum));
            byte temp2 = (byte)(1 << num);
            temp += temp2;
            ALVIVEXPlayerPrefs.instance.SetByte(SlotNum, (byte)(31 + areanum), temp);
        }
    }

    public int SetPvPData(byte[] data)
    {
		// Serialises the current party into data and returns the number of bytes written; data
		// must be large enough for the whole party, or the writes throw.
		int index = 0;
        // Byte 0 is the party size, a friend included.
        data[index] = (byte)PartyCount;
        index++;

        for (int i = 0; i < PartyCount; i++)
        {
            // Each member's block starts with its class ID as four bytes in BitConverter's machine
            // byte order, then its level as one byte.
            Character chr = _party[i];
            // The skill keys are fetched up front because the skill bytes at the end of this
            // member's block walk them in order.
            Dictionary<int, CharacterSkillInfo> skillinfos = CharacterSkillManager.instance.GetCharacterSkillInfos(chr.ID);
            int[] skillInfoKeys = new int[skillinfos.Count];
            skillinfos.Keys.CopyTo(skillInfoKeys, 0);

            // 캐릭터 ID
            BitConverter.GetBytes((int)chr.ID).CopyTo(data, index);
            index += sizeof(int);
            
            // 캐릭터 레벨
            data[index] = (byte)chr.CurrentLevel;
            index++;

            //장비착용
            EquipItem item;
            int itemid;
            byte effectnum;
            byte itemeffecttype;
            byte itemeffectvaltype;
            int itemEffectVal;
            byte enchant;
            byte destroy;
            byte magicstonenum;

            //투구 아이템
            item = chr.GetSlotItem(ItemSlotType.Helmet);
            // Helmet, armor and weapon are each written as a four-byte ID.
            itemid = item.ItemID;

            // Only an ID above 0 is followed by the effect count, six bytes per effect (type,
            // value type, four-byte value), enchant, destroy flag, stone-slot count and four bytes
            // per stone slot, with -1 for an empty one. With two effects and one stone slot that
            // is 4 + 1 + 12 + 3 + 4 = 24 bytes.
            BitConverter.GetBytes(itemid).CopyTo(data, index);
            index += sizeof(int);
            if (itemid > 0)
            {
                effectnum = (byte)item.EffectDatas.Length;
                data[index] = effectnum;
                index++;

                for (int j = 0; j < effectnum; j++)
                {
                    itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                    data[index] = itemeffecttype;
                    index++;
                    itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                    data[index] = itemeffectvaltype;
                    index++;
                    itemEffectVal = item.EffectDatas[j].EffectValue;
                    BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                    index += sizeof(int);
                }

                enchant = (byte)item.EnchantLV;
                data[index] = enchant;
                index++;

                destroy = (byte)((item.Destroy == false) ? 0 : 1);
                data[index] = destroy;
                index++;

                magicstonenum = (byte)item.MsSlot;
                data[index] = magicstonenum;
                index++;

                for (int j = 0; j < magicstonenum; j++)
                {
                    if (item.MagicStoneSlots[j] == null)
                    {
                        BitConverter.GetBytes(-1).CopyTo(data, index);
                        index += sizeof(int);
                        continue;
                    }
                    BitConverter.GetBytes(item.MagicStoneSlots[j].ItemID).CopyTo(data, index);
                    index += sizeof(int);
                }
            }

            //갑옷 아이템
            item = chr.GetSlotItem(ItemSlotType.Armor);
            itemid = item.ItemID;
            BitConverter.GetBytes(itemid).CopyTo(data, index);
            index += sizeof(int);
            if (itemid > 0)
            {
                effectnum = (byte)item.EffectDatas.Length;
                data[index] = effectnum;
                index++;

                for (int j = 0; j < effectnum; j++)
                {
                    itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                    data[index] = itemeffecttype;
                    index++;
                    itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                    data[index] = itemeffectvaltype;
                    index++;
                    itemEffectVal = item.EffectDatas[j].EffectValue;
                    BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                    index += sizeof(int);
                }

                enchant = (byte)item.EnchantLV;
                data[index] = enchant;
                index++;

                destroy = (byte)((item.Destroy == false) ? 0 : 1);
                data[index] = destroy;
                index++;

                magicstonenum = (byte)item.MsSlot;
                data[index] = magicstonenum;
                index++;

                for (int j = 0; j < magicstonenum; j++)
                {
                    if (item.MagicStoneSlots[j] == null)
                    {
                        BitConverter.GetBytes(-1).CopyTo(data, index);
                        index += sizeof(int);
                        continue;
                    }
                    BitConverter.GetBytes(item.MagicStoneSlots[j].ItemID).CopyTo(data, index);
                    index += sizeof(int);
                }
            }

            //무기 아이템
            item = chr.GetSlotItem(ItemSlotType.Weapon);
            itemid = item.ItemID;
            BitConverter.GetBytes(itemid).CopyTo(data, index);
            index += sizeof(int);
            if (itemid > 0)
            {
                effectnum = (byte)item.EffectDatas.Length;
                data[index] = effectnum;
                index++;

                for (int j = 0; j < effectnum; j++)
                {
                    itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                    data[index] = itemeffecttype;
                    index++;
                    itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                    data[index] = itemeffectvaltype;
                    index++;
                    itemEffectVal = item.EffectDatas[j].EffectValue;
                    BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                    index += sizeof(int);
                }

                enchant = (byte)item.EnchantLV;
                data[index] = enchant;
                index++;

                destroy = (byte)((item.Destroy == false) ? 0 : 1);
                data[index] = destroy;
                index++;

                magicstonenum = (byte)item.MsSlot;
                data[index] = magicstonenum;
                index++;

                for (int j = 0; j < magicstonenum; j++)
                {
                    if (item.MagicStoneSlots[j] == null)
                    {
                        BitConverter.GetBytes(-1).CopyTo(data, index);
                        index += sizeof(int);
                        continue;
                    }
                    BitConverter.GetBytes(item.MagicStoneSlots[j].ItemID).CopyTo(data, index);
                    index += sizeof(int);
                }
            }

            //방어구 아이템
            if (chr.UsableShield)
            {
                // The shield block is present only for shield users, so parsing what follows
                // depends on the member's class.
                item = chr.GetSlotItem(ItemSlotType.Shield);
                itemid = item.ItemID;
                BitConverter.GetBytes(itemid).CopyTo(data, index);
                index += sizeof(int);
                if (itemid > 0)
                {
                    effectnum = (byte)item.EffectDatas.Length;
                    data[index] = effectnum;
                    index++;

                    for (int j = 0; j < effectnum; j++)
                    {
                        itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                        data[index] = itemeffecttype;
                        index++;
                        itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                        data[index] = itemeffectvaltype;
                        index++;
                        itemEffectVal = item.EffectDatas[j].EffectValue;
                        BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                        index += sizeof(int);
                    }

                    enchant = (byte)item.EnchantLV;
                    data[index] = enchant;
                    index++;

                    destroy = (byte)((item.Destroy == false) ? 0 : 1);
                    data[index] = destroy;
                    index++;

                    magicstonenum = (byte)item.MsSlot;
                    data[index] = magicstonenum;
                    index++;

                    for (int j = 0; j < magicstonenum; j++)
                    {
                        if (item.MagicStoneSlots[j] == null)
                        {
                            BitConverter.GetBytes(-1).CopyTo(data, index);
                            index += sizeof(int);
                            continue;
                        }
                        BitConverter.GetBytes(item.MagicStoneSlots[j].ItemID).CopyTo(data, index);
                        index += sizeof(int);
                    }
                }
            }

            //악세사리 아이템
            item = chr.GetSlotItem(ItemSlotType.Accessary1);
            // An empty first accessory slot is written as -1; a filled one as its ID and, when
            // that ID is above 0, its effect count and effects, with no enchant, destroy or stone
            // bytes.
            if (item == null)
            {
                BitConverter.GetBytes(-1).CopyTo(data, index);
                index += sizeof(int);
            }
            else
            {
                itemid = item.ItemID;
                BitConverter.GetBytes(itemid).CopyTo(data, index);
                index += sizeof(int);
                if (itemid > 0)
                {

                    effectnum = (byte)item.EffectDatas.Length;
                    data[index] = effectnum;
                    index++;

                    for (int j = 0; j < effectnum; j++)
                    {
                        itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                        data[index] = itemeffecttype;
                        index++;
                        itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                        data[index] = itemeffectvaltype;
                        index++;
                        itemEffectVal = item.EffectDatas[j].EffectValue;
                        BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                        index += sizeof(int);
                    }
                }
            }

            item = chr.GetSlotItem(ItemSlotType.Accessary2);
            if (item == null)
            {
                BitConverter.GetBytes(-1).CopyTo(data, index);
                index += sizeof(int);
            }
            else
            {
                itemid = item.ItemID;
                BitConverter.GetBytes(itemid).CopyTo(data, index);
                index += sizeof(int);

                // For the second accessory the effect list follows the ID whatever the ID's value.
                effectnum = (byte)item.EffectDatas.Length;
                data[index] = effectnum;
                index++;

                for (int j = 0; j < effectnum; j++)
                {
                    itemeffecttype = (byte)(int)item.EffectDatas[j].EffectType;
                    data[index] = itemeffecttype;
                    index++;
                    itemeffectvaltype = (byte)(int)item.EffectDatas[j].EffectValueType;
                    data[index] = itemeffectvaltype;
                    index++;
                    itemEffectVal = item.EffectDatas[j].EffectValue;
                    BitConverter.GetBytes(itemEffectVal).CopyTo(data, index);
                    index += sizeof(int);
                }
            }

            //스킬
            byte skillid;
            byte skillenchant;
            byte activable;
            // Each non-Add skill info gives three bytes (skill number, enchant, usable flag) when
            // the character has that skill and a single 0 otherwise.
            for (byte j = 0; j < skillinfos.Count; j++)
            {
                CharacterSkillInfo newskillinfo = skillinfos[skillInfoKeys[j]];
                if (newskillinfo.Type == CharacterSkillInfo.SkillType.Add)
                {                    
                    continue;
                }
                                                               
                skillid = (byte)skillInfoKeys[j];
                if (chr.FindSkill(skillid))
                {
                    SkillGetInfo getInfo = chr.GetSkill(skillid);
                    data[index] = skillid;
                    index++;
                    skillenchant = (byte)getInfo.SkillEnchant;
                    data[index] = skillenchant;
                    index++;
                    activable = (byte)((getInfo.Useable == false) ? 0 : 1);
                    data[index] = activable;
                    index++;
                }
                else
                {
                    data[index] = 0;
                    index++;
				}
            }
        }
        // The buffer ends with the five party-skill levels in list order, one byte each.
        byte temp = (byte)_PartySkillList[0].EnchantLv;
        data[index] = temp;
        index++;
        temp = (byte)_PartySkillList[1].EnchantLv;
        data[index] = temp;
        index++;
        temp = (byte)_PartySkillList[2].EnchantLv;
        data[index] = temp;
        index++;
        temp = (byte)_PartySkillList[3].EnchantLv;
        data[index] = temp;
        index++;
        temp = (byte)_PartySkillList[4].EnchantLv;
        data[index] = temp;
        index++;
        return index;
    }
    #endregion

    private void CS_UUID()
        {
            // Only logs the current UUID as a warning, and only when both
            // Settings.instance._userdata and Cheat are set.
            if (Settings.instance._userdata && Settings.instance.Cheat)
            {

                Debug.LogWarning(" Old  : " + _uuID);

            }

        }
    

}
