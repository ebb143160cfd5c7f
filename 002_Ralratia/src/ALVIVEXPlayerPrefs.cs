/*
 * Keeps the game's save data in memory as four slots of typed arrays and writes each slot to a
 * numbered file, through the file system on PC or through RalratiaADBinding calls on phones. Awake
 * builds slot 0 (global) and slots 1–3 with fixed array sizes. Game code reads and writes single
 * values through the Get/Set accessors, then calls Save or Load to move a whole slot to or from
 * its file as tab-separated text lines. Start must run after Settings.instance exists, because it
 * builds a DES key from the device ID and game ID and sets the file name prefix. A separate
 * 20-byte binary file holds purchase state, and GetSaveData/SetSaveData pack slot files 0–3 into
 * one length-prefixed byte array and unpack it again.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;


public class ALVIVEXPlayerPrefs : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the component that woke most recently; other classes reach the save store
    /// through it.
    /// </summary>
    public static ALVIVEXPlayerPrefs instance = null; //★ 다른 클래스에서 땡겨다 쓰기위함
    /// <summary>
    /// Purchase state kept apart from the slot arrays and written to and read from its own file by
    /// IapSave and IapLoad.
    /// </summary>
    public Ralratia.IAPSave _iapSave;

#region 변수 선언
    /// <summary>
    /// Prefix for every file name, with the slot number appended, so slot 2 is stored as "data2"
    /// once Start has set it.
    /// </summary>
    string _path = ""; //스틦별로 파일 구분 ex)path0

#region 스틦배열 
    /// <summary>
    /// Each of these four lists is indexed by slot number: entry 0 is the global slot and entries
    /// 1–3 are the game slots. The order of the Add calls in Awake therefore fixes which array
    /// belongs to which slot.
    /// </summary>
    List<byte[]> byteSlotInfos = new List<byte[]>();
    List<ushort[]> int16SlotInfos = new List<ushort[]>();
    List<uint[]> int32SlotInfos = new List<uint[]>();
    List<string[]> stringSlotInfos = new List<string[]>();

    int[] SaveDataSize;
    //스틦배열 끝
#endregion

    byte[] GameBuffer;
    /// <summary>
    /// GameBuffer and SlotBuffer only set the starting capacity of the stream that Save writes
    /// into: 400 bytes for slot 0 and 8500 for the others. Load replaces its local reference with
    /// the data it reads.
    /// </summary>
    byte[] SlotBuffer;
    byte[] LoadBuffer;
    
    //게임로그기록
    byte[] _userid = new byte[12];
    byte[] _glid = new byte[12];
    byte[] _phonenember = new byte[64];
    byte[] _deviceid = new byte[64];
    byte[] _uuid = new byte[64];
    byte[] _appstarttime = new byte[14];

    /// <summary>
    /// Eight-byte DES key filled in Start; the same bytes also serve as the IV.
    /// </summary>
    byte[] _key = new byte[8];
    DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();

#endregion


    // Use this for initialization
	void Awake()
    {

        instance = this; //전역변수
#region 초기화
        //중복방지
        useGUILayout = false;
		// Keeps the object across scene loads, so the slot data in memory outlives a scene change.
		DontDestroyOnLoad( this );

        //0 : Global
        byte[] TempByte = new byte[16];
        // Slot 0 gets 16 bytes, one ushort, 16 uints and six strings. The strings start as the
        // text "null" rather than as null references.
        byteSlotInfos.Add(TempByte);
        ushort[] TempInt16 = new ushort[1];
        int16SlotInfos.Add(TempInt16);

        uint[] TempInt32 = new uint[16];
        int32SlotInfos.Add(TempInt32);

        string[] TempString = new string[6];
        for (int i = 0; i < 6; i++)
            TempString[i] = "null";
        stringSlotInfos.Add(TempString);

        //1~3 : Slot 1~3
        for (int i = 0; i < 3; i++)
        {
            // Slots 1–3 each get fresh arrays of 36 bytes, 2684 ushorts, one uint and one string.
            // The string entry stays a null reference until InitSlot or Load fills it.
            TempByte = new byte[36];
            byteSlotInfos.Add(TempByte);
            TempInt16 = new ushort[2684];
            int16SlotInfos.Add(TempInt16);
            TempInt32 = new uint[1];
            int32SlotInfos.Add(TempInt32);
            TempString = new string[1];
            stringSlotInfos.Add(TempString);
        }

        //IAP
        _iapSave = new Ralratia.IAPSave();
        // Purchase values start at zero until IapLoad reads the stored file.
        _iapSave._gold = 0;
        _iapSave._send_buy_seq = 0;
        _iapSave._send_error_code = 0;
        _iapSave._send_sub_error_code = 0;
        _iapSave._send_buy_result = 0;

        //블룹배열 초기화
        GameBuffer = new byte[400];
        SlotBuffer = new byte[8500];
#endregion
    }

    void Start()
    {
#region 암호화 초기작업
        // The key interleaves device ID bytes at indexes 2, 3, 7 and 10 with the last four bytes
        // of the game ID text. The device ID must be at least 11 UTF-8 bytes and the game ID text
        // at least four bytes, or the indexing throws.
        byte[] deviceID = System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier);
        byte[] pd = System.Text.Encoding.UTF8.GetBytes(Settings.instance._gameID.ToString());
        _key[0] = deviceID[2];
        _key[1] = pd[pd.Length - 1];

        _key[2] = deviceID[3];
        _key[3] = pd[pd.Length - 2];

        _key[4] = deviceID[7];
        _key[5] = pd[pd.Length - 3];

        _key[6] = deviceID[10];
        _key[7] = pd[pd.Length - 4];

        _DES.Key = _key;
        _DES.IV = _key;
#endregion

        // 스틦  경로 설정
        if (Settings.instance._emulater == true) //PC 버전
            _path = "data";
        else  //폰버전
            _path = "data";

        Debug.Log("ALVIVEXPlayerPrefs Start() _path = " + _path+"==================================");
        // Deactivating the object stops its Unity callbacks, but the component stays reachable
        // through instance, so the save methods below can still be called.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
    }

    //============================iap =============================
    public void IapSave()
    {

        // The purchase record uses the slot-4 file name, next to slots 0–3; the argument-less
        // Delete also removes it.
        string strFileName = _path + 4;
        
        // Layout: four 4-byte values at offsets 0, 4, 8 and 12, then the result byte at 16, with
        // bytes 17–19 left zero. BitConverter uses the machine's byte order, so the file reads
        // back correctly only on a machine with the same order.
        byte[] btSaveBuffer = new byte[20];
        int nPosition = 0;
        System.BitConverter.GetBytes(_iapSave._gold).CopyTo(btSaveBuffer, nPosition); nPosition += sizeof(int);
        System.BitConverter.GetBytes(_iapSave._send_buy_seq).CopyTo(btSaveBuffer, nPosition); nPosition += sizeof(int);
        System.BitConverter.GetBytes(_iapSave._send_error_code).CopyTo(btSaveBuffer, nPosition); nPosition += sizeof(int);
        System.BitConverter.GetBytes(_iapSave._send_sub_error_code).CopyTo(btSaveBuffer, nPosition); nPosition += sizeof(int);
        btSaveBuffer[nPosition++] = _iapSave._send_buy_result;

        RalratiaADBinding.saveFileNV(strFileName, btSaveBuffer);
   
    }

    public void IapLoad()
    {
        string strFileName = _path + 4;

        if (RalratiaADBinding.isFileExistNV(strFileName) > 0)
        {
            // Reads the fields back at the offsets IapSave wrote them. A stored file shorter than
            // 17 bytes would make these reads throw.
            byte[] btLoadBuffer = RalratiaADBinding.loadFileNV(strFileName);

            int nPosition = 0;
            _iapSave._gold = (uint)(BitConverter.ToInt32(btLoadBuffer, nPosition)); nPosition += sizeof(int);
            _iapSave._send_buy_seq = (uint)(BitConverter.ToInt32(btLoadBuffer, nPosition)); nPosition += sizeof(int);
            _iapSave._send_error_code = (uint)(BitConverter.ToInt32(btLoadBuffer, nPosition)); nPosition += sizeof(int);
            _iapSave._send_sub_error_code = (uint)(BitConverter.ToInt32(btLoadBuffer, nPosition)); nPosition += sizeof(int);
            _iapSave._send_buy_result = btLoadBuffer[nPosition++];
        }
    }
    //============================ save load ft============================

    public bool IsExist(byte slotnum)
    {
        // On PC no folder is prepended, so the name is resolved against the process's current
        // directory.
        string path = _path + slotnum;

        if (Settings.instance._emulater == true) //PC
        {
            bool isFileExist = File.Exists(path);
            return isFileExist;
        }
        else //Phone
        {
            int nResult = RalratiaADBinding.isFileExistNV(path);
            return nResult > 0;
        }
    }
    public bool Load(byte slotnum)
    {
        string path = _path + slotnum;
        
        byte[] SlotBufferTemp;
        // Slot 0 and the other slots get different initial buffers, but both branches below
        // replace this reference with the bytes actually read.
        if(slotnum == 0)
            SlotBufferTemp = GameBuffer;
        else
            SlotBufferTemp = SlotBuffer;

        if (IsExist(slotnum))
        {
            if (Settings.instance._emulater)
            {
                //PC Version
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                SlotBufferTemp = new byte[(int)file.Length];
                file.Read(SlotBufferTemp, 0, (int)file.Length);
                file.Close();
            }
            else
            {
                if (slotnum == 0)
                {
                    // On phones, loading the global slot also refreshes the purchase record; on PC
                    // it does not.
                    IapLoad();
                }
                
                //PHone Version
                SlotBufferTemp = RalratiaADBinding.loadFileNV(path);
           
            }

            MemoryStream ms;
            StreamReader sr;

            ms = new MemoryStream(SlotBufferTemp);
            sr = new StreamReader(ms);

            // string -> int 변환시 try
            try
            {
                //byte
                string[] words = sr.ReadLine().Split('\t');
                // Each section header holds a name, an element count and a check value equal to
                // the combined length of the name and the count text. For "ByteInfosCount\t16"
                // that is 14 + 2 = 16, the same value Save wrote as line length 17 minus one.
                if (words.Length != 3 || (words[0].Length + words[1].Length != Convert.ToInt32(words[2])))
                {
                    throw new Exception("Hacked file!");
                }

                // The count comes from the file, not from the array. A count larger than the
                // slot's array makes the indexing throw, and a smaller one leaves the remaining
                // entries with their earlier values.
                int nCount = Convert.ToInt32(words[1]);
                for (int i = 0; i < nCount; ++i)
                {
                    words = sr.ReadLine().Split('\t');
                    byteSlotInfos[slotnum][i] = Convert.ToByte(words[0]);
                }
        
                //int16
                words = sr.ReadLine().Split('\t');
                if (words.Length != 3 || (words[0].Length + words[1].Length != Convert.ToInt32(words[2])))
                {
                    throw new Exception("Hacked file!");
                }

                nCount = Convert.ToInt32(words[1]);
                for (int i = 0; i < nCount; ++i)
                {
                    words = sr.ReadLine().Split('\t');
                    int16SlotInfos[slotnum][i] = Convert.ToUInt16(words[0]);
                }

                //int32
                words = sr.ReadLine().Split('\t');
                if (words.Length != 3 || (words[0].Length + words[1].Length != Convert.ToInt32(words[2])))
                {
                    throw new Exception("Hacked file!");
                }

                nCount = Convert.ToInt32(words[1]);
                for (int i = 0; i < nCount; ++i)
                {
                    words = sr.ReadLine().Split('\t');
                    int32SlotInfos[slotnum][i] = Convert.ToUInt32(words[0]);
                }

                //string
                words = sr.ReadLine().Split('\t');
                if (words.Length != 3 || (words[0].Length + words[1].Length != Convert.ToInt32(words[2])))
                {
                    throw new Exception("Hacked file!");
                }

                nCount = Convert.ToInt32(words[1]);
                for (int i = 0; i < nCount; ++i)
                {
                    words = sr.ReadLine().Split('\t');
                    // Only the text before the first tab is kept, which is why SetString turns
                    // tabs into spaces.
                    stringSlotInfos[slotnum][i] = words[0];
                }

            }
            catch (Exception)
            {
                // Any header or parse failure ends the game through the binding; the method still
                // reaches the return below and reports true.
                RalratiaADBinding.GameExit();
            }
            finally
            {
                sr.Close();
                sr.Dispose();
                ms.Close();
                ms.Dispose();
            }

            return true;
        }

        return false;
    }

    public bool Save(byte slotnum)
    {
        string path = _path + slotnum;

        byte[] SlotBufferTemp;
        if (slotnum == 0)
            SlotBufferTemp = GameBuffer;
        else
            SlotBufferTemp = SlotBuffer;

        MemoryStream ms = new MemoryStream(SlotBufferTemp.Length);
        if (ms == null)
            return false;

        StreamWriter sw = new StreamWriter(ms);
        if (sw == null)
            return false;

        // num adds each value's byte size (1 per byte, 2 per ushort, 4 per uint, 1 per string) and
        // is checked in the finally block before the file is written.
        int num = 0;
        try
        {
            //byte
            string line = string.Format("{0}\t{1}", "ByteInfosCount", byteSlotInfos[slotnum].Length);
            // The check value is the line length minus its one tab, that is the name length plus
            // the count text length, which Load verifies.
            sw.WriteLine(line + '\t' + (line.Length - 1));
            foreach (byte x in byteSlotInfos[slotnum])
            {
                line = string.Format("{0}", x);
                sw.WriteLine(line);
                ++num;
            }

            //int16
            line = string.Format("{0}\t{1}", "IntInfosCount", int16SlotInfos[slotnum].Length);
            sw.WriteLine(line + '\t' + (line.Length - 1));
            foreach (ushort x in int16SlotInfos[slotnum])
            {
                line = string.Format("{0}", x);
                sw.WriteLine(line);
                num += 2;
            }

            //int32
            line = string.Format("{0}\t{1}", "IntInfosCount", int32SlotInfos[slotnum].Length);
            sw.WriteLine(line + '\t' + (line.Length - 1));
            foreach (uint x in int32SlotInfos[slotnum])
            {
                line = string.Format("{0}", x);
                sw.WriteLine(line);
                num += 4;
            }

            //string
            line = string.Format("{0}\t{1}", "StringInfosCount", stringSlotInfos[slotnum].Length);
            sw.WriteLine(line + '\t' + (line.Length - 1));
            foreach (string x in stringSlotInfos[slotnum])
            {
                line = string.Format("{0}", x);
                sw.WriteLine(line);
                ++num;
            }
        }
        catch (Exception)
        {
            // On a write failure the game is exited and false is returned, but the finally block
            // below still runs first.
            RalratiaADBinding.GameExit();
            return false;
        }
        finally
        {
            sw.Close();
            sw = null;

            // Closing the writer flushes its pending text into the stream, and a MemoryStream's
            // contents can still be read by ToArray after it is closed.
            SlotBufferTemp = ms.ToArray();

            ms.Close();
            ms = null;

            //번호따라 배열 오차 다르게 검사
            if (((slotnum == 0) && (num >= 88)) || (slotnum > 0 && num >= 5404)) 
            {
                // The write happens only when num reaches the threshold. A complete slot-0 pass
                // counts 16 + 2 + 64 + 6 = 88, and a complete pass over slots 1–3 counts 36 + 5368
                // + 4 + 1 = 5409, at or above 5404. A pass that stops below that count writes
                // nothing.
                if (Settings.instance._emulater == true) //PC
                {
                    // The PC file is written through FileManager at the same path that Load later
                    // opens with a FileStream.
                    FileManager.instance.Save_Native(path, SlotBufferTemp, SlotBufferTemp.Length);
                }
                else //폰버전
                {
                    RalratiaADBinding.saveFileNV(path, SlotBufferTemp);
                }
            }
            GC.Collect();
        }

        return true;
    }

    public void Delete(byte slotnum)
    {
        string path = _path + slotnum;

        if (IsExist(slotnum))
        {
            if (Settings.instance._emulater == true) //PC
            {
                File.Delete(path);
            }
            else //폰버전
            {
                RalratiaADBinding.deleteFileNV(path);
            }
        }
    }
    public void Delete()
    { //★스틦삭제

        string path;

        // Walks names 0 through 4, so besides the four slot files it also removes the purchase
        // record file.
        for (byte i = 0; i < 5; i++)
        {
            path = _path + i;

            if (IsExist(i))
            {
                if (Settings.instance._emulater == true) //PC
                {
                    File.Delete(path);
                }
                else //폰버전
                {
                    RalratiaADBinding.deleteFileNV(path);
                }
            }
        }
    }

    //============================저장 불러오기 ft(접근 함수) ============================

    public void InitSlot(byte slotnum)
    {
        // Resets values in place; array sizes stay as Awake set them, and strings become empty
        // rather than the text "null".
        for (int i = 0; i < byteSlotInfos[slotnum].Length; ++i)
            byteSlotInfos[slotnum][i] = 0;
        for (int i = 0; i < int16SlotInfos[slotnum].Length; ++i)
            int16SlotInfos[slotnum][i] = 0;
        for (int i = 0; i < int32SlotInfos[slotnum].Length; ++i)
            int32SlotInfos[slotnum][i] = 0;
        for (int i = 0; i < stringSlotInfos[slotnum].Length; ++i)
            stringSlotInfos[slotnum][i] = string.Empty;
    }


    public byte GetByte(byte slot, int num)
    {
        // Only the upper bound is checked, so a negative num or a slot outside 0–3 still throws.
        if (byteSlotInfos[slot].Length > num)
            return byteSlotInfos[slot][num];
        else
            return 0;
    }
    public byte GetByte(byte slot, int num, byte defaultValue)
    {
        if (byteSlotInfos[slot].Length > num)
            return byteSlotInfos[slot][num];
        else
            return defaultValue;
    }

    public void SetByte(byte slot, int num, byte value)
    {
        if (byteSlotInfos[slot].Length > num)
            byteSlotInfos[slot][num] = value;
    }

    public ushort GetInt16(byte slot, int num)
    {
        if (int16SlotInfos[slot].Length > num)
            return int16SlotInfos[slot][num];
        else
            return 0;
    }

    public uint GetInt32(byte slot, int num)
    {
        if (int32SlotInfos[slot].Length > num)
            return int32SlotInfos[slot][num];
        else
            return 0;
    }

    public void SetInt16(byte slot, int num, int value)
    {
        // The value is cast to ushort, which keeps only the low 16 bits: 70000 is stored as 4464.
        if (int16SlotInfos[slot].Length > num)
            int16SlotInfos[slot][num] = (ushort)value;
    }
    public void SetInt32(byte slot, int num, uint value)
    {
        if (int32SlotInfos[slot].Length > num)
            int32SlotInfos[slot][num] = value;
    }

    public string GetString(byte slot, int num)
    {
        if (stringSlotInfos[slot].Length > num)
            return stringSlotInfos[slot][num];
        else
            return string.Empty;
    }
    public string GetString(byte slot, int num, string defaultValue)
    {
        if (stringSlotInfos[slot].Length > num)
            return stringSlotInfos[slot][num];
        else
            return defaultValue;
    }
    public void SetString(byte slot, int num, string value)
    {
        // A null value leaves the stored entry unchanged.
        if (value == null)
            return;
        // Load splits each line on tabs and keeps the first part, so a tab inside the text would
        // cut it short; it is stored as a space instead.
        value = value.Replace('\t', ' ');
        if (stringSlotInfos[slot].Length > num)
            stringSlotInfos[slot][num] = value;
    }

    /// <summary>
    /// Packs slot files 0–3 into packet. Each slot is written as a 4-byte length followed by that
    /// many bytes, or as a bare zero length if its file is missing, and the method returns the
    /// bytes used. The caller must size packet large enough. Example: only slot 0 present, with 100
    /// bytes, gives 4 + 100 + 4 + 4 + 4 = 116.
    /// </summary>
    public int GetSaveData(byte[] packet) //[0] 샄 모으깅
    {
        if (Settings.instance._emulater == true) //PC
        {
            return GetSaveData_Native(packet);
        }

        string path;
        int pos = 0;
        for (byte i = 0; i < 4; ++i)
        {
            if (IsExist(i) == true)
            {
                path = _path + i;
                byte[] readdata = RalratiaADBinding.loadFileNV(path);
                byte[] newdata = new byte[readdata.Length];
                Array.Copy(readdata, 0, newdata, 0, readdata.Length);
                System.BitConverter.GetBytes(readdata.Length).CopyTo(packet, pos);
                pos += sizeof(int);
                Array.Copy(newdata, 0, packet, pos, readdata.Length);
                pos += readdata.Length;
            }
            else
            {
                System.BitConverter.GetBytes(0).CopyTo(packet, pos);
                pos += sizeof(int);
            }
        }

        return pos;
    }

    /// <summary>
    /// Builds the same layout as GetSaveData, reading the files from disk.
    /// </summary>
    public int GetSaveData_Native(byte[] packet) //[0] 샄 모으깅
    {
        string path;
        int pos = 0;
        int length = 0;
        for (byte i = 0; i < 4; ++i)
        {
            if (IsExist(i) == true)
            {
                path = _path + i;
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                length = (int)file.Length;
                System.BitConverter.GetBytes(length).CopyTo(packet, pos);
                pos += sizeof(int);
                byte[] newdata = new byte[length];
                file.Read(newdata, 0, length);
                Array.Copy(newdata, 0, packet, pos, length);
                pos += length;
                file.Close();
            }
            else
            {
                System.BitConverter.GetBytes(0).CopyTo(packet, pos);
                pos += sizeof(int);
            }
        }

        return pos;
    }

    public bool SetSaveData(byte[] packet)
    {
        if (Settings.instance._emulater == true) //PC
        {
            return SetSaveData_Native(packet);
        }

        // The whole packet is checked before any file is written, so a truncated packet changes no
        // file.
        if (!IsValidSaveData(packet))
            return false;

        string path;
        int pos = 0;
        int length = 0;
        for (int i = 0; i < 4; ++i)
        {
            path = _path + i;
            length = System.BitConverter.ToInt32(packet, pos);
            pos += sizeof(int);
            // A zero or negative length skips the slot and leaves any existing file for it
            // untouched.
            if (length > 0)
            {
                byte[] newdata = new byte[length];
                Array.Copy(packet, pos, newdata, 0, length);
                pos += length;

                RalratiaADBinding.saveFileNV(path, newdata);
            }
        }
        return true;
    }

    /// <summary>
    /// Walks the same layout without copying, checking that every length field and every declared
    /// body fits inside the packet. Trailing bytes after the fourth slot are accepted.
    /// </summary>
    private bool IsValidSaveData(byte[] packet)
    {
        if (packet == null)
            return false;

        int pos = 0;
        for (int i = 0; i < 4; ++i)
        {
            if (packet.Length - pos < sizeof(int))
                return false;
            int length = System.BitConverter.ToInt32(packet, pos);
            pos += sizeof(int);
            if (length > 0)
            {
                if (length > packet.Length - pos)
                    return false;
                pos += length;
            }
        }
        return true;
    }

    public bool SetSaveData_Native(byte[] packet)
    {
        if (!IsValidSaveData(packet))
            return false;

        string path;
        int pos = 0;
        int length = 0;
        for (int i = 0; i < 4; ++i)
        {
            length = System.BitConverter.ToInt32(packet, pos);
            pos += sizeof(int);
            if (length > 0)
            {
                path = _path + i;
                // FileMode.Create truncates an existing file, so the slot's old contents are
                // replaced entirely.
                FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
                file.Write(packet, pos, length);
                pos += length;
                file.Close();
            }
        }
        return true;
    }

}
