/*
 * Builds and parses the binary messages exchanged with the server. Nested CS classes lay out a
 * request in their constructor and expose it through Packet; nested SC classes read a received
 * reply in their constructor into properties, fields or shared game objects. A request starts with
 * a two-byte total length and a two-byte command code, then fields at fixed offsets. A reply adds
 * a signed ack byte at offset 4, so field reading starts at offset 5. Numbers pass through
 * BitConverter in the machine's byte order, text travels in fixed-width UTF-8 slots padded with
 * zero bytes, and many builders read the Settings, MyInfo and StatisticsInfo singletons at the
 * moment they are constructed.
 */
using UnityEngine;
using System;
using Ralratia;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System.Text;

namespace Network
{
    /// <summary>
    /// Holds no instance state. It groups the command and ack constants, the field widths, three
    /// header readers and a Base64 rewrapper, and nests one class per message. The nested classes
    /// use the constants by their unqualified names, so changing a width or code here changes every
    /// layout that uses it.
    /// </summary>
    public class PU_Packet
    {
        /// <summary>
        /// Command codes are grouped by their high byte (0x1xx, 0x2xx and so on). In most pairs the
        /// request (CS) code is even and the reply (SC) code is the next odd value.
        /// </summary>
        public const short PU_CS_CONNECT = 0x100;
        public const short PU_SC_CONNECT = 0x101;
        public const short PU_CS_CREATE_USER_ID = 0x102;
        public const short PU_SC_CREATE_USER_ID = 0x103;
        public const short PU_CS_DAY_REWARD = 0x104;
        public const short PU_SC_DAY_REWARD = 0x105;
        public const short PU_CS_PING = 0x106;
        public const short PU_SC_PING = 0x107;
        public const short PU_CS_GET_PUSH_STATE = 0x10A;
        public const short PU_SC_GET_PUSH_STATE = 0x10B;
        public const short PU_CS_SET_PUSH_STATE = 0x10C;
        public const short PU_SC_SET_PUSH_STATE = 0x10D;
        public const short PU_CS_TUTORIAL_REWARD = 0x10E;
        public const short PU_SC_TUTORIAL_REWARD = 0x10F;
        public const short PU_CS_CPI_REQUEST = 0x110;
        public const short PU_SC_CPI_REQUEST = 0x111;
        public const short PU_CS_DAY_REWARD_V2 = 0x112;
        public const short PU_SC_DAY_REWARD_V2 = 0x113;

        public const short PU_CS_GET_MESSAGE = 0x200;
        public const short PU_SC_GET_MESSAGE = 0x201;
        public const short PU_CS_GET_EXCEPTION_MESSAGE = 0x202;
        public const short PU_SC_GET_EXCEPTION_MESSAGE = 0x203;

        public const short PU_CS_GET_RANKING = 0x300;
        public const short PU_SC_GET_RANKING = 0x301;

        public const short PU_CS_BUY_ITEM = 0x400;
        public const short PU_SC_BUY_ITEM = 0x401;
        /// <summary>
        /// These two charge-confirm codes are both request codes with no reply constant of their
        /// own, so they break the even/odd pairing used by their neighbours.
        /// </summary>
        public const short PU_CS_BUY_CHARGE_CONFIRM_SKT = 0x402;
        public const short PU_CS_BUY_CHARGE_CONFIRM_LGT = 0x403;
        public const short PU_CS_REQ_BUY_ITEM_ANDROID = 0x404;		// [3.2 start] Android In app Billing
        public const short PU_SC_REQ_BUY_ITEM_ANDROID = 0x405;
        public const short PU_CS_REG_BUY_ITEM_ANDROID = 0x406;
        public const short PU_SC_REG_BUY_ITEM_ANDROID = 0x407;				// [3.2 end]
        public const short PU_CS_BUY_ITEM_GB = 0x408;
        public const short PU_SC_BUY_ITEM_GB = 0x409;

        public const short PU_CS_GET_BUY_ITEM_LIST = 0x40A;                 // [4.6 start] Buy 000 cash + bonus items in one-time payment for easy payment purpose
        public const short PU_SC_GET_BUY_ITEM_LIST = 0x40B;
        public const short PU_CS_CASH_INCREASE_DECREASED = 0x40C;
        public const short PU_SC_CASH_INCREASE_DECREASE = 0x40D;

        public const short PU_CS_GET_BUY_ITEM_LIST_GB = 0x40E;
        public const short PU_SC_GET_BUY_ITEM_LIST_GB = 0x40F;              // [4.6 end]

        public const short PU_CS_GET_MAIL_LIST = 0x500;
        public const short PU_SC_GET_MAIL_LIST = 0x501;
        public const short PU_CS_GET_MAIL_DESC = 0x502;
        public const short PU_SC_GET_MAIL_DESC = 0x503;
        public const short PU_CS_ERASE_MAIL = 0x504;
        public const short PU_SC_ERASE_MAIL = 0x505;
        public const short PU_CS_GET_MAIL_DESC_CONFIRM = 0x506;
        public const short PU_SC_GET_MAIL_DESC_CONFIRM = 0x507;

        public const short PU_CS_PUT_GAME_DATA = 0x600;
        public const short PU_SC_PUT_GAME_DATA = 0x601;
        public const short PU_CS_PUT_GAME_DATA_CONFIRM = 0x602;
        public const short PU_SC_PUT_GAME_DATA_CONFIRM = 0x603;
        public const short PU_CS_GET_GAME_DATA = 0x604;
        public const short PU_SC_GET_GAME_DATA = 0x605;
        public const short PU_CS_GET_GAME_DATA_CONFIRM = 0x606;
        public const short PU_SC_GET_GAME_DATA_CONFIRM = 0x607;
        public const short PU_CS_PUT_CLASS_DATA = 0x608;
        public const short PU_SC_PUT_CLASS_DATA = 0x609;
        public const short PU_CS_GET_CLASS_DATA = 0x60A;
        public const short PU_SC_GET_CLASS_DATA = 0x60B;

        public const short PU_CS_GET_STAGE = 0x700;
        public const short PU_SC_GET_STAGE = 0x701;
        public const short PU_CS_GET_PHASE = 0x702;
        public const short PU_SC_GET_PHASE = 0x703;
        public const short PU_CS_STAGE_COMPETITION_START = 0x704;
        public const short PU_SC_STAGE_COMPETITION_START = 0x705;
        public const short PU_CS_STAGE_COMPETITION_CLEAR = 0x706;
        public const short PU_SC_STAGE_COMPETITION_CLEAR = 0x707;

        public const short PU_CS_GET_TICKET = 0x800;
        public const short PU_SC_GET_TICKET = 0x801;
        public const short PU_CS_TICKET_CONFIRM = 0x802;
        public const short PU_SC_TICKET_CONFIRM = 0x803;

        public const short PU_CS_STATISTICS = 0x900;
        public const short PU_SC_STATISTICS = 0x901;

        // fixed statistics 
        public const short PU_CS_STATISTICS_V2_1 = 0x902;
        public const short PU_SC_STATISTICS_V2_1 = 0x903;
        public const short PU_CS_STATISTICS_V2_2 = 0x904;
        public const short PU_SC_STATISTICS_V2_2 = 0x905;
        public const short PU_CS_STATISTICS_V2_3 = 0x906;
        public const short PU_SC_STATISTICS_V2_3 = 0x907;


        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        public const short PU_CS_GET_MATCH_USER = 0xA00;
        public const short PU_SC_GET_MATCH_USER = 0xA01;
        public const short PU_CS_REG_MATCH_RESULT = 0xA02;
        public const short PU_SC_REG_MATCH_RESULT = 0xA03;
        public const short PU_CS_GET_GL_MATCH_LIST = 0xA04;
        public const short PU_SC_GET_GL_MATCH_LIST = 0xA05;
        public const short PU_CS_PUT_MATCH_USER = 0xA06;
        public const short PU_SC_PUT_MATCH_USER = 0xA07;
        public const short PU_CS_GET_MATCH_USER_CONFIRM = 0xA08;
        public const short PU_SC_GET_MATCH_USER_CONFIRM = 0xA09;

        /// <summary>
        /// Although declared after the match commands, the PvP weight pair uses 0x708/0x709. That
        /// continues the 0x7xx range right after the competition codes at 0x706/0x707, so a new
        /// 0x7xx code must avoid these two values.
        /// </summary>
        public const short PU_CS_GET_PVP_WEIGHT = 0x708;
        public const short PU_SC_GET_PVP_WEIGHT = 0x709;

        /// <summary>
        /// Ack values arrive as the signed byte at offset 4 of a reply (see GetAckFromHeader).
        /// ACK_OK is 1 and every failure code declared here is negative, so a sign test separates
        /// success from failure as long as new codes keep that convention.
        /// </summary>
        public const sbyte ACK_OK = 1;
        public const sbyte ACK_ERROR = -1;
        public const sbyte ACK_DB_ERROR = -2;
        public const sbyte ACK_NO_DATA = -3;
        public const sbyte ACK_INVALID_DATA = -4;
        public const sbyte ACK_EXCEED_DATA = -5;
        public const sbyte ACK_HANDLE_DATA = -6;
        public const sbyte ACK_DETECT_HACKING = -7;
        public const sbyte ACK_HACKING_USER = -8;
        public const sbyte ACK_EXCEED_BUY_LIMIT_MONTH = -9;
        public const sbyte ACK_EXCEED_BUY_LIMIT_DAY = -10;
        public const sbyte ACK_DENY_CHARGE_USER = -11;
        public const sbyte ACK_DENY_CHARGE_IP = -12;
        public const sbyte ACK_ALREADY_PAY_REGISTERED = -13;
        public const sbyte ACK_CANNOT_MYSELF = -14;
        public const sbyte ACK_NO_REGISTER_USER = -15;
        public const sbyte ACK_ALREADY_USE_ID = -16;
        public const sbyte ACK_NO_BACKUP_DATA = -17;
        public const sbyte ACK_NO_REGISTER_RALRATIALIVE_ID = -18;
        public const sbyte ACK_NO_RALRATIALIVE_ID = -19;
        public const sbyte ACK_CANNOT_SEND_MYSELF = -20;

        public const sbyte ACK_EXCEED_CASH_GOLD_LIMIT_DAY = -21;
        public const sbyte ACK_CASH_GOLD_LIMIT = -22;

        /// <summary>
        /// The exception-message acks form a separate block from -50 to -52, away from the numbered
        /// error run that ends at -22. ACK_UnKnown takes the next value, -53.
        /// </summary>
        public const sbyte ACK_EXCEPTION_MESSAGE = -50;
        public const sbyte ACK_NORMAL_EXCEPTION_MESSAGE = -51;
        public const sbyte ACK_EXIT_EXCEPTION_MESSAGE = -52;

        public const sbyte ACK_UnKnown = -53;

        /// <summary>
        /// Sizes in bytes of the two header fields that open each request built here: a short total
        /// length followed by a short command code. That is why request payloads start at offset
        /// HeaderLength + HeaderCommand = 4.
        /// </summary>
        public const short HeaderLength = 2;
        public const short HeaderCommand = 2;

        /// <summary>
        /// Fixed slot widths for text fields. Builders copy at most this many UTF-8 bytes into a
        /// slot and leave the rest as zero bytes, and parsers read exactly this many, so both ends
        /// must agree on every width.
        /// </summary>
        public const short LenUUID = 64;
        public const short LenDeviceID = 64;
        public const short LenPhoneNumber = 64;
        public const short LenPhoneModel = 30;
        public const short LenAppID = 20;
        /// <summary>
        /// A "yyyyMMddHHmmss" timestamp is 14 characters, so it fills LenAppStartTime exactly. In a
        /// LenClientDateTime slot (16) the same format leaves two trailing zero bytes.
        /// </summary>
        public const short LenAppStartTime = 14;
        public const short LenAppVer = 10;
        public const short LenPayCode = 12;

        public const short LenCIDCode = 20;

        public const short LenUserID = 12;
        public const short LenGlID = 12;
        public const short LenListPassword = 20;
        public const short LenMatchPassword = 16;
        public const short LenClientDateTime = 16;

        public const short LenLvStage = 16;

        /// <summary>
        /// The GB pay code slot is 20 bytes, while LenPayCode, used by the Android purchase reply,
        /// is 12. The two are not interchangeable when reading or writing pay codes.
        /// </summary>
        public const short LenPayCodeGB = 20;

        /// <summary>
        /// Reads the total-length short from a received buffer. When Settings reports one
        /// particular vendor value, the length is read at offset 1 instead of 0; offset 1 is also
        /// where EncodeBase64 puts its length field, after the leading marker byte. The buffer must
        /// hold two bytes past the chosen offset or BitConverter throws.
        /// </summary>
        public static short GetLengthFromHeader(byte[] packet)
        {
            if (Settings.instance._vendor == Vendor.KT)
            {
                return BitConverter.ToInt16(packet, 1);
            }
            return BitConverter.ToInt16(packet, 0);
        }

        /// <summary>
        /// Returns the command short stored right after the length. The offset is fixed at 2
        /// whatever the vendor setting, so the buffer needs at least 4 bytes.
        /// </summary>
        public static short GetCommandFromHeader(byte[] packet)
        {
            return BitConverter.ToInt16(packet, 2);
        }

        /// <summary>
        /// Reinterprets the byte at offset 4 as signed, so a raw 0xFF gives ACK_ERROR (-1) and 0x01
        /// gives ACK_OK. Only replies carry an ack there; in a built request offset 4 is already
        /// payload.
        /// </summary>
        public static sbyte GetAckFromHeader(byte[] packet)
        {
            return (sbyte)packet[4];
        }

        /// <summary>
        /// Rewraps a request built by one of the CS classes. The 4-byte length/command header is
        /// dropped and the remaining payload is Base64-encoded as ASCII text. The new frame is
        /// marker byte 2, the text length as a short, the original command, the text, then trailer
        /// bytes 3, 3, 4. A 3-byte payload encodes to 4 characters, so the result is 12 bytes with
        /// 4 in its length field; unlike the plain header, that field counts only the text.
        /// </summary>
        public static byte[] EncodeBase64(byte[] srcPacket)
        {
            short command = GetCommandFromHeader(srcPacket);
            // The payload size is the buffer length minus the 4-byte header. A header-only request
            // gives 0, which encodes to an empty string and an 8-byte frame whose length field is
            // 0. A buffer shorter than 4 bytes makes len negative, and the allocation below then
            // throws.
            int len = srcPacket.Length - 4;
            byte[] buffer = new byte[len];
            System.Array.Copy(srcPacket, 4, buffer, 0, len);
            // Convert.ToBase64String produces only ASCII characters, so encoding it with ASCII
            // gives one byte per character and bytes.Length equals the text length.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(buffer));

            short packetLen = (short)bytes.Length;
            // The 4 + text + 4 size matches what is written below: 1 marker byte, 2 length bytes,
            // 2 command bytes, the text and 3 trailer bytes.
            byte[] toSend = new byte[4 + packetLen + 4];
            int ptr = 0;
            toSend[ptr++] = 2;
            BitConverter.GetBytes(packetLen).CopyTo(toSend, ptr);
            ptr += 2;
            BitConverter.GetBytes(command).CopyTo(toSend, ptr);
            ptr += 2;

            System.Array.Copy(bytes, 0, toSend, ptr, packetLen);
            ptr += packetLen;
            toSend[ptr++] = 3;
            toSend[ptr++] = 3;
            toSend[ptr++] = 4;

            return toSend;
        }

        #region " [PU_CS_STATISTICS_V2_3] "
        /// <summary>
        /// Reads the single byte after the ack into _next_send. Nothing else in the reply is
        /// consumed.
        /// </summary>
        public class SCStatistics_Data_3
        {
            public byte _next_send;

            public SCStatistics_Data_3(byte[] packet)
            {
                // Offset 5 skips the 2-byte length, the 2-byte command and the 1-byte ack. The
                // other reply parsers below start at the same offset for the same reason.
                int ptr = 5;

                _next_send = packet[ptr];
                ptr++;
            }
        }
        #endregion

        #region " [PU_CS_CASH_INCREASE_DECREASED] "
        /// <summary>
        /// Parses two ints, cash and bonus, at offsets 5 and 9, so the reply must be at least 13
        /// bytes.
        /// </summary>
        public class SCCashIncreaseDecrease
        {
            public int _cash;
            public int _cash_bonus;

            public SCCashIncreaseDecrease(byte[] packet)
            {
                int ptr = 5;

                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _cash_bonus = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                // The bonus is added only after both reads, so _cash ends up holding the sum while
                // _cash_bonus keeps the bonus alone. A reply of 100 and 20 leaves _cash = 120 and
                // _cash_bonus = 20.
                _cash += _cash_bonus;
            }
        }
        #endregion

        #region " [PU_CS_GET_MESSAGE] "
        /// <summary>
        /// Decodes a 512-byte UTF-8 text block followed by a one-byte continuation flag. The reply
        /// must be at least 5 + 512 + 1 = 518 bytes or Array.Copy throws.
        /// </summary>
        public class SCGetMessage
        {
            private const short LenMessage = 512;
            public SCGetMessage(byte[] packet)
            {
                int ptr = 5;
                byte[] buffer = new byte[LenMessage];
                System.Array.Copy(packet, ptr, buffer, 0, LenMessage);
                ptr += LenMessage;

                // Zero padding is turned into spaces, and Trim then removes it along with any real
                // leading or trailing whitespace, so an all-zero block gives an empty string. A
                // zero byte inside the text becomes a visible space instead of ending the string.
                _message = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                // The flag sits after the full 512-byte block, at offset 517, however short the
                // decoded text is.
                _next = packet[ptr];
                ptr++;
            }

            public string _message { get; private set; }
            public byte _next { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_EXCEPTION_MESSAGE] "
        /// <summary>
        /// Uses the same 512-byte text as SCGetMessage, but the one-byte flag comes before the
        /// text, so the text starts at offset 6. The two message parsers cannot stand in for each
        /// other even though their total sizes match.
        /// </summary>
        public class SCGetExceptionMessage
        {
            private const short LenMessage = 512;
            public SCGetExceptionMessage(byte[] packet)
            {
                int ptr = 5;

                _end_yn = packet[ptr];
                ptr++;

                byte[] buffer = new byte[LenMessage];
                System.Array.Copy(packet, ptr, buffer, 0, LenMessage);


                _message = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();


            }

            public string _message { get; private set; }
            public byte _end_yn { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_BUY_ITEM_LIST] "
        /// <summary>
        /// Parses a count byte and that many 21-byte item records: int sequence, type byte, then
        /// int code, amount, price and bonus. The reply needs 6 + 21 × count bytes, and a count of
        /// 0 gives an empty array rather than null.
        /// </summary>
        public class SCGetBuyItemList
        {
            public BuyItemInfo[] _itemInfo;

            public SCGetBuyItemList(byte[] packet)
            {
                int ptr = 5;

                // The count is a single byte, so at most 255 items can be described.
                _item_num = packet[ptr];
                ptr++;

                _itemInfo = new BuyItemInfo[_item_num];

                for (int i = 0; i < _item_num; i++)
                {
                    _itemInfo[i] = new BuyItemInfo();

                    _itemInfo[i]._buy_item_seq = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _itemInfo[i]._type = packet[ptr];
                    ptr++;

                    _itemInfo[i]._item_code = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _itemInfo[i]._amount = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _itemInfo[i]._price = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _itemInfo[i]._bonus_amount = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                }
            }

            public byte _item_num { get; private set; }
        }
        #endregion

        #region " [PU_CS_REQ_BUY_ITEM_ANDROID] "
        /// <summary>
        /// Reads the purchase sequence int at offset 5 and a 12-byte pay code at offset 9, trimming
        /// its zero padding. The reply must reach offset 21.
        /// </summary>
        public class SCReqBuyItemAndroid
        {
            public SCReqBuyItemAndroid(byte[] packet)
            {
                int ptr = 5;

                _buy_seq = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                byte[] buffer = new byte[LenPayCode];
                System.Array.Copy(packet, ptr, buffer, 0, LenPayCode);
                ptr += LenPayCode;

                _pay_code = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();
            }

            public int _buy_seq { get; private set; }
            public string _pay_code { get; private set; }
        }

        /// <summary>
        /// Reads the int at offset 5 into _cash. The setter is public, so callers can change the
        /// value after parsing.
        /// </summary>
        public class SCRegBuyItemAndroid
        {
            public SCRegBuyItemAndroid(byte[] packet)
            {
                int ptr = 5;

                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _cash { get; set; }
        }
        #endregion

        #region " [PU_CS_BUY_ITEM] "
        /// <summary>
        /// Same single-int layout as SCRegBuyItemAndroid and SCBuyItemGB: the int at offset 5
        /// becomes _cash.
        /// </summary>
        public class SCBuyItem
        {
            public SCBuyItem(byte[] packet)
            {
                int ptr = 5;
                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _cash { get; set; }
        }
        #endregion
        #region " [PU_CS_GET_BUY_ITEM_LIST_GB] "
        /// <summary>
        /// GB variant of the item list. Each record has the same 21 bytes as SCGetBuyItemList plus
        /// a 20-byte pay code, so records are 41 bytes and the reply needs 6 + 41 × count bytes.
        /// </summary>
        public class SCGetBuyItemListGB
        {
            public BuyItemInfo[] _itemInfo;
            public SCGetBuyItemListGB(byte[] packet)
            {
                int ptr = 5;
                _item_num = packet[ptr];
                ptr++;
                _itemInfo = new BuyItemInfo[_item_num];
                for (int i = 0; i < _item_num; i++)
                {
                    _itemInfo[i] = new BuyItemInfo();
                    _itemInfo[i]._buy_item_seq = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _itemInfo[i]._type = packet[ptr];
                    ptr++;
                    _itemInfo[i]._item_code = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _itemInfo[i]._amount = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _itemInfo[i]._price = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _itemInfo[i]._bonus_amount = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    byte[] buffer = new byte[LenPayCodeGB];
                    System.Array.Copy(packet, ptr, buffer, 0, LenPayCodeGB);
                    ptr += LenPayCodeGB;
                    // Unlike the other text fields in this file, the pay code is decoded without
                    // replacing zeros or trimming. A short ASCII code therefore keeps its trailing
                    // '\0' characters, and the string length stays 20.
                    _itemInfo[i]._pay_code = Encoding.UTF8.GetString(buffer);
                }
            }
            public byte _item_num { get; private set; }

        }
        #endregion
        #region " [PU_CS_BUY_ITEM_GB] "
        public class SCBuyItemGB
        {
            public SCBuyItemGB(byte[] packet)
            {
                int ptr = 5;
                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }
            public int _cash { get; set; }
        }
        #endregion

        #region " [PU_CS_GET_MAIL_LIST] "
        /// <summary>
        /// Parses a count byte and that many 41-byte mail records: int sequence, status byte, a
        /// 12-byte user ID, gold, cash, item code and item count as ints, and an 8-byte date text.
        /// Records start at offset 6.
        /// </summary>
        public class SCGetMailList
        {
            /// <summary>
            /// The receive date arrives as 8 bytes of text and is kept as a trimmed string. Nothing
            /// here converts it into a DateTime.
            /// </summary>
            private const short LenReceiveDate = 8;

            public MailInfo[] _mailInfo;

            public SCGetMailList(byte[] packet)
            {
                int ptr = 5;

                // With a one-byte count, a single reply describes at most 255 mails.
                _mailCount = packet[ptr];
                ptr++;

                _mailInfo = new MailInfo[_mailCount];
                for (int i = 0; i < _mailCount; i++)
                {
                    _mailInfo[i] = new MailInfo();

                    _mailInfo[i]._sequence = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _mailInfo[i]._status = packet[ptr];
                    ptr++;

                    byte[] buffer = new byte[LenUserID];
                    System.Array.Copy(packet, ptr, buffer, 0, LenUserID);
                    ptr += LenUserID;

                    _mailInfo[i]._userID = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                    _mailInfo[i]._gold = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _mailInfo[i]._cash = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _mailInfo[i]._item_Code = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _mailInfo[i]._item_Count = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    byte[] bufferReceiveDate = new byte[LenReceiveDate];
                    System.Array.Copy(packet, ptr, bufferReceiveDate, 0, LenReceiveDate);
                    ptr += LenReceiveDate;

                    _mailInfo[i]._receiveDate = Encoding.UTF8.GetString(bufferReceiveDate).Replace('\0', ' ').Trim();
                }
            }

            public byte _mailCount { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_MAIL_DESC] "
        /// <summary>
        /// Reads a 128-byte message, then gold, cash, item code and item count into a new MailInfo,
        /// ending at offset 149. That MailInfo's sequence, status, user and date members are not
        /// assigned by this reply.
        /// </summary>
        public class SCGetMailDesc
        {
            private const short LenMessage = 128;

            public MailInfo _mailInfo;

            public SCGetMailDesc(byte[] packet)
            {
                int ptr = 5;

                byte[] buffer = new byte[LenMessage];
                System.Array.Copy(packet, ptr, buffer, 0, LenMessage);
                ptr += LenMessage;

                _message = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                _mailInfo = new MailInfo();

                _mailInfo._gold = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _mailInfo._cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _mailInfo._item_Code = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _mailInfo._item_Count = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public string _message { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_MAIL_DESC_CONFIRM] "
        /// <summary>
        /// The reply carries one int, which is read into the public _cash field.
        /// </summary>
        public class SCGetMailDescConfirm
        {
            public SCGetMailDescConfirm(byte[] packet)
            {
                int ptr = 5;

                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }


            public int _cash;
        }
        #endregion

        #region " [PU_SC_GET_TICKET] "
        /// <summary>
        /// The ticket count is a full int at offset 5, not a byte.
        /// </summary>
        public class SCGetTicket
        {
            public SCGetTicket(byte[] packet)
            {
                int ptr = 5;

                _tickeCount = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _tickeCount { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_STAGE] "
        /// <summary>
        /// Parses one page of a stage table: total count and page number as ints, a one-byte count
        /// for this page, then that many 60-byte records of fifteen ints starting at offset 14. The
        /// four random percentages are turned into running totals as they are read.
        /// </summary>
        public class SCGetStage
        {
            public Ralratia.GetStageInfo[] _stageInfo;

            public SCGetStage(byte[] packet)
            {
                int ptr = 5;

                _stage_total_count = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _page_num = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                // The per-page count is a byte, so a page holds at most 255 stages even though the
                // total count is an int.
                _stage_count = packet[ptr];
                ptr++;

                _stageInfo = new GetStageInfo[_stage_count];
                for (int i = 0; i < _stage_count; i++)
                {
                    _stageInfo[i] = new GetStageInfo();

                    _stageInfo[i]._area_num = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._stage_num = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._difficulty = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._standard_level = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._base_item = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._base_number = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_item_1 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_per_1 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_item_2 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_per_2 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    // Each later percentage gets the running total so far added to it. Raw values
                    // 10, 20, 30, 40 are stored as 10, 30, 60, 100, so the stored numbers are
                    // upper bounds of consecutive bands rather than the values the server sent.
                    _stageInfo[i]._random_per_2 += _stageInfo[i]._random_per_1;

                    _stageInfo[i]._random_item_3 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_per_3 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _stageInfo[i]._random_per_3 += _stageInfo[i]._random_per_2;

                    _stageInfo[i]._random_item_4 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _stageInfo[i]._random_per_4 = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    _stageInfo[i]._random_per_4 += _stageInfo[i]._random_per_3;

                    _stageInfo[i]._day_reward = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                }
            }

            public int _stage_total_count { get; private set; }
            public int _page_num { get; private set; }
            public byte _stage_count { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_PHASE] "
        /// <summary>
        /// Does not parse the reply itself: it hands the whole buffer to
        /// AreaManager.instance.SetPhaseInfo. The results land in AreaManager's state, and this
        /// object's _phaseInfo and _phase_list_count keep their defaults of null and 0.
        /// </summary>
        public class SCGetPhase
        {
            private const short LenMonsterID = 20;

            public Ralratia.GetPhaseInfo[] _phaseInfo;

            public SCGetPhase(byte[] packet)
            {
                AreaManager.instance.SetPhaseInfo(packet);
            }

            public byte _phase_list_count { get; private set; }
        }
        #endregion

        #region " [PU_CS_STAGE_COMPETITION_START] "
        /// <summary>
        /// Two ints: the setting count at offset 5 and the used count at offset 9.
        /// </summary>
        public class SCStageCompetitionStart
        {
            public SCStageCompetitionStart(byte[] packet)
            {
                int ptr = 5;
                _day_setting_num = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _day_using_num = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _day_setting_num { get; private set; }
            public int _day_using_num { get; private set; }
        }
        #endregion

        #region "[PU_CS_STAGE_COMPETITION_CLEAR]"
        /// <summary>
        /// The reply carries one int at offset 5.
        /// </summary>
        public class SCStageCompetitionClear
        {
            public SCStageCompetitionClear(byte[] packet)
            {
                int ptr = 5;

                _day_user_end_num = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _day_user_end_num { get; private set; }
        }
        #endregion

        #region  "[PU_SC_CPI_REQUEST]"
        /// <summary>
        /// The reply carries one int at offset 5, stored in the public _cash field.
        /// </summary>
        public class SCCpiRequest
        {
            public SCCpiRequest(byte[] packet)
            {
                int ptr = 5;

                _cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _cash;


        }
        #endregion

        #region [PU_SC_DAY_REWARD]
        /// <summary>
        /// A count byte at offset 5 followed by the gold int at offset 6. BitConverter reads the
        /// unaligned int without trouble.
        /// </summary>
        public class SCDayReward
        {
            public SCDayReward(byte[] packet)
            {
                int ptr = 5;

                _continue_num = packet[ptr];
                ptr++;

                _gold = BitConverter.ToInt32(packet, ptr);
                ptr += 4;



            }

            public byte _continue_num { get; private set; }

            public int _gold { get; private set; }

        }
        #endregion
        #region [PU_SC_DAY_REWARD_V2]
        /// <summary>
        /// Extends the day-reward layout with the same leading count byte, then five ints covering
        /// bytes 6 to 25: today's gold and star, tomorrow's gold and star, and _star. The reply
        /// needs at least 26 bytes.
        /// </summary>
        public class SCDayRewardV2
        {
            public SCDayRewardV2(byte[] packet)
            {
                int ptr = 5;

                _continue_num = packet[ptr];
                ptr++;

                _today_gold = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _today_star = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _tomorrow_gold = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _tomorrow_star = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _star = BitConverter.ToInt32(packet, ptr);
                ptr += 4;




            }

            public byte _continue_num { get; private set; }
            public int _today_gold { get; private set; }
            public int _today_star { get; private set; }
            public int _tomorrow_gold { get; private set; }
            public int _tomorrow_star { get; private set; }
            public int _star { get; private set; }

        }
        #endregion

        #region " [PU_CS_GET_RANKING] "
        /// <summary>
        /// Parses a ranking page in two parts. First, the player's own rank, grade, wins, losses
        /// and points (bytes 5 to 21) are written straight into the caller's myinfo. Then a count
        /// byte at offset 22 and that many 30-byte entries fill _rankInfo. myinfo is already
        /// changed if the list part later throws.
        /// </summary>
        public class SCGetRanking
        {
            public List<GetUserInfo> _rankInfo = new List<GetUserInfo>();

            public SCGetRanking(byte[] packet, GetUserInfo myinfo)
            {
                int ptr = 5;

                int ranking = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                // A negative rank is replaced by 99999 before it is stored, so myinfo._ranking is
                // never negative after this call. Ranks of list entries below are stored
                // unchanged, negatives included.
                if (ranking < 0)
                {
                    ranking = 99999;
                }
                myinfo._ranking = ranking;

                myinfo._grade = packet[ptr];
                ptr++;

                myinfo._win = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                myinfo._lose = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                myinfo._point = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _rank_num = packet[ptr];
                ptr++;

                for (int i = 0; i < _rank_num; i++)
                {
                    GetUserInfo userinfo = new GetUserInfo();
                    // The entry is added before its fields are filled, so _rankInfo[i] is that
                    // same object. This holds because _rankInfo starts empty for each new
                    // instance.
                    _rankInfo.Add(userinfo);

                    byte[] buffer = new byte[LenUserID];
                    System.Array.Copy(packet, ptr, buffer, 0, LenUserID);
                    ptr += LenUserID;

                    _rankInfo[i]._user_id = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                    _rankInfo[i]._slot_num = packet[ptr];
                    ptr++;

                    _rankInfo[i]._ranking = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _rankInfo[i]._grade = packet[ptr];
                    ptr++;

                    _rankInfo[i]._win = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _rankInfo[i]._lose = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _rankInfo[i]._point = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    // This reply has no GL ID field, so each entry gets a single space in that
                    // member. SCGetGLMatchList instead fills the same member from the wire.
                    _rankInfo[i]._gl_id = " ";
                }
            }

            public byte _rank_num { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_GL_MATCH_LIST] "
        /// <summary>
        /// Parses a match list: a total count int, a 512-byte image URL kept in the private
        /// strImgUrl, a count byte at offset 521, then that many 42-byte entries from offset 522.
        /// Each entry holds user ID, GL ID, slot, rank, grade, wins, losses and points.
        /// </summary>
        public class SCGetGLMatchList
        {
            private const short LenDownLoadImgUrl = 512;
            private string strImgUrl = string.Empty;
            public List<GetUserInfo> _userInfos = new List<GetUserInfo>();

            public SCGetGLMatchList(byte[] packet)
            {
                int ptr = 5;

                _total_num = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                byte[] buffer = new byte[LenDownLoadImgUrl];
                System.Array.Copy(packet, ptr, buffer, 0, LenDownLoadImgUrl);
                ptr += LenDownLoadImgUrl;

                strImgUrl = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                // The user count is a byte, so at most 255 entries are read, while _total_num can
                // be any int.
                _user_num = packet[ptr];
                ptr++;

                for (int i = 0; i < _user_num; i++)
                {
                    GetUserInfo userinfo = new GetUserInfo();
                    _userInfos.Add(userinfo);

                    byte[] userIdBuffer = new byte[LenUserID];
                    System.Array.Copy(packet, ptr, userIdBuffer, 0, LenUserID);
                    ptr += LenUserID;

                    _userInfos[i]._user_id = Encoding.UTF8.GetString(userIdBuffer).Replace('\0', ' ').Trim();

                    byte[] glIdBuffer = new byte[LenGlID];
                    System.Array.Copy(packet, ptr, glIdBuffer, 0, LenGlID);
                    ptr += LenGlID;

                    _userInfos[i]._gl_id = Encoding.UTF8.GetString(glIdBuffer).Replace('\0', ' ').Trim();

                    _userInfos[i]._slot_num = packet[ptr];
                    ptr++;

                    _userInfos[i]._ranking = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _userInfos[i]._grade = packet[ptr];
                    ptr++;

                    _userInfos[i]._win = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _userInfos[i]._lose = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    _userInfos[i]._point = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                }
            }

            public int _total_num { get; private set; }
            public byte _user_num { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_MATCH_USER] "
        /// <summary>
        /// Like SCGetRanking, it first overwrites the caller's myinfo with the player's own stats,
        /// using the same 99999 substitute for a negative rank. It then reads one 30-byte opponent
        /// record into a new _userInfo and copies the 700-byte class block after it. The opponent's
        /// rank is not clamped, and its GL ID member is not assigned here.
        /// </summary>
        public class SCGetMatchUser
        {
            private const short LenClassData = 700;
            public GetUserInfo _userInfo;

            public SCGetMatchUser(byte[] packet, GetUserInfo myinfo)
            {
                _userInfo = new GetUserInfo();
                int ptr = 5;
                int ranking = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                if (ranking < 0)
                {
                    ranking = 99999;
                }
                myinfo._ranking = ranking;
                myinfo._grade = packet[ptr];
                ptr++;
                myinfo._win = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                myinfo._lose = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                myinfo._point = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                // The opponent record begins at offset 22, right after the player's own 17 bytes
                // of stats.
                byte[] buffer = new byte[LenUserID];
                System.Array.Copy(packet, ptr, buffer, 0, LenUserID);
                ptr += LenUserID;

                _userInfo._user_id = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();
                _userInfo._slot_num = packet[ptr];
                ptr++;

                _userInfo._ranking = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                _userInfo._grade = packet[ptr];
                ptr++;

                _userInfo._win = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                _userInfo._lose = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
                _userInfo._point = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                // The class block covers bytes 52 to 751 and is kept as raw bytes that nothing
                // here interprets. A reply shorter than 752 bytes makes the copy throw.
                _target_class_data = new byte[LenClassData];
                System.Array.Copy(packet, ptr, _target_class_data, 0, LenClassData);
                ptr += LenClassData;
            }

            public byte[] _target_class_data { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_MATCH_USER_CONFIRM] "
        /// <summary>
        /// Reads the match sequence int at offset 5.
        /// </summary>
        public class SCGetMatchUserConfirm
        {
            public SCGetMatchUserConfirm(byte[] packet)
            {
                int ptr = 5;

                _match_seq = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _match_seq { get; private set; }
        }
        #endregion

        #region " [PU_CS_REG_MATCH_RESULT] "
        /// <summary>
        /// Two ints, the reward point at offset 5 and the reward item code at offset 9.
        /// </summary>
        public class SCRegMatchResult
        {
            public SCRegMatchResult(byte[] packet)
            {
                int ptr = 5;

                _reward_point = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _reward_item_code = BitConverter.ToInt32(packet, ptr);
                ptr += 4;
            }

            public int _reward_point { get; private set; }
            public int _reward_item_code { get; private set; }
        }
        #endregion

        #region [PU_CS_GET_PVP_WEIGHT]
        /// <summary>
        /// Decodes per-class PvP weights and stores them directly in MyInfo.instance._pvpWeight or
        /// UserInfo.instance._pvpWeight; the object itself keeps nothing. After a one-byte entry
        /// count, each entry is a 16-byte class name, a target byte and three ints for the HP,
        /// damage and damage-reduction weights, 29 bytes in all.
        /// </summary>
        public class SCGetPvPWeightData
        {
            static Dictionary<string, int> dp;
            public SCGetPvPWeightData(byte[] packet)
            {
                int ptr = 5;

                byte len = packet[ptr];
                ptr++;

                ClassType classtype;
                string str;
                // This local HeaderLength is the 16-byte class-name width. It hides
                // PU_Packet.HeaderLength (2) for the rest of the constructor, so code added here
                // that means the packet header must write PU_Packet.HeaderLength.
                const int HeaderLength = 16;

                for (int i = 0; i < len; ++i)
                {
                    PvPWeight weight = new PvPWeight();
                    byte[] buffer = new byte[HeaderLength];
                    System.Array.Copy(packet, ptr, buffer, 0, HeaderLength);
                    ptr += HeaderLength;

                    // The name must match exactly after trimming: "Temple Knight" needs its inner
                    // space, and letter case must agree.
                    str = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                    switch (str)
                    {
                        case "Knight":
                            classtype = ClassType.Knight;
                            break;
                        case "Temple Knight":
                            classtype = ClassType.TempleKnight;
                            break;
                        case "Assassin":
                            classtype = ClassType.Assassin;
                            break;
                        case "Barbarian":
                            classtype = ClassType.Barbarian;
                            break;
                        case "Archer":
                            classtype = ClassType.Archer;
                            break;
                        case "Hunter":
                            classtype = ClassType.Hunter;
                            break;
                        case "Mage":
                            classtype = ClassType.Mage;
                            break;
                        case "Saint":
                            classtype = ClassType.Saint;
                            break;
                        // An unrecognised name ends the whole constructor, not just that entry.
                        // Weights stored from earlier entries remain, and the entries after it are
                        // never read.
                        default:
                            return;
                    }

                    // A target byte of 0 sends the weights to MyInfo; any other value sends them
                    // to UserInfo.
                    byte _type = packet[ptr];
                    ptr++;

                    weight.ValueType_HP = 0;
                    weight.Weight_HP = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;
                    // Only the HP weight is scaled by 0.01, so a wire value of 150 becomes 1.5.
                    // The damage and reduction weights keep their raw integer values.
                    weight.Weight_HP *= 0.01f;

                    weight.ValueType_DMG = 1;
                    weight.Weight_DMG = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    weight.ValueType_DR = 1;
                    weight.Weight_DR = BitConverter.ToInt32(packet, ptr);
                    ptr += 4;

                    // The ContainsKey checks mean the first weight received for a class is kept. A
                    // repeated class, or a later reply while the dictionaries still hold values,
                    // leaves the existing entry in place instead of throwing from Dictionary.Add.
                    if (_type == 0)
                    {
                        if (MyInfo.instance._pvpWeight.ContainsKey(classtype) == false)
                            MyInfo.instance._pvpWeight.Add(classtype, weight);
                    }
                    else if (UserInfo.instance._pvpWeight.ContainsKey(classtype) == false)
                    {
                        UserInfo.instance._pvpWeight.Add(classtype, weight);
                    }
                }
            }
        }

        #endregion

        #region " [PU_CS_PUT_GAME_DATA] "
        /// <summary>
        /// Reads the more-to-send flag byte at offset 5.
        /// </summary>
        public class SCPutGameData
        {
            public SCPutGameData(byte[] packet)
            {
                int ptr = 5;

                _is_next = packet[ptr];
                ptr++;
            }

            public byte _is_next { get; private set; }
        }
        #endregion

        #region " [PU_CS_PUT_GAME_DATA_CONFIRM] "
        /// <summary>
        /// Reads nothing from the reply.
        /// </summary>
        public class SCPutGameDataConfirm
        {
            public SCPutGameDataConfirm(byte[] packet)
            {
            }
        }
        #endregion

        #region " [PU_CS_GET_GAME_DATA] "
        /// <summary>
        /// Handles one chunk of a saved-data download. It reads the total size, this chunk's size
        /// and a more-to-come flag, then copies the chunk into the caller's buffer at startpos. The
        /// caller owns data and the running position: for a 2500-byte total sent as 1000, 1000 and
        /// 500, advancing startpos by each _size fills data at 0, 1000 and 2000.
        /// </summary>
        public class SCGetGameData
        {
            public SCGetGameData(byte[] packet, int startpos, byte[] data)
            {
                int ptr = 5;

                _total_size = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _size = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                _is_next = packet[ptr];
                ptr++;

                // Chunk bytes start at offset 14, so the reply must hold 14 + _size bytes and data
                // must have room for startpos + _size. A negative _size makes Array.Copy throw
                // before anything is written.
                System.Array.Copy(packet, ptr, data, startpos, _size);
                ptr += _size;
            }

            public int _total_size { get; private set; }
            public int _size { get; private set; }
            public byte _is_next { get; private set; }
        }
        #endregion

        #region " [PU_CS_GET_CLASS_DATA] "
        /// <summary>
        /// Reads the leading int at offset 5 into a local only to step past it. The 700-byte class
        /// block at offsets 9 to 708 is copied to the start of the caller's data, which must be at
        /// least 700 bytes long.
        /// </summary>
        public class SCGetClassData
        {
            const short LenClassData = 700;
            public SCGetClassData(byte[] packet, byte[] data)
            {
                int ptr = 5;

                int sumLevel = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

                System.Array.Copy(packet, ptr, data, 0, LenClassData);
                ptr += LenClassData;
            }
        }
        #endregion

        #region " [PU_CS_GET_PUSH_STATE] "
        /// <summary>
        /// Reads the push flag at offset 5 into a private field that this class exposes through no
        /// accessor.
        /// </summary>
        public class SCGetPush
        {
            public SCGetPush(byte[] packet)
            {
                int ptr = 5;

                _flag = packet[ptr];
                ptr++;
            }

            private byte _flag;
        }
        #endregion

        #region " [PU_CS_CREATE_USER_ID] "
        /// <summary>
        /// Builds the user-ID creation request: header plus UUID, phone number and device ID at 64
        /// bytes each, then the requested ID at 12 bytes, 208 bytes in total. Text longer than its
        /// slot is cut at the byte limit, and shorter text leaves zeros because a new array starts
        /// zeroed.
        /// </summary>
        public class CSCreateUserID
        {
            public CSCreateUserID(byte reqinfo, short command, string id)
            {
                // Addition order has no effect on the total. The write order below (UUID, phone
                // number, device ID, user ID) fixes the field offsets at 4, 68, 132 and 196.
                short packetLen = HeaderLength + HeaderCommand + LenUUID + LenDeviceID + LenPhoneNumber + LenUserID;	// #226번 캐릭터 삭제 및 게임종료 반복시 서버 다운 수정
                int ptr = 0;
                _packet = new byte[packetLen];

                // The length field holds the full size including the header itself, 208 here. The
                // other builders follow the same convention.
                BitConverter.GetBytes(packetLen).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
                // Truncation counts UTF-8 bytes, not characters, so a multi-byte character that
                // straddles the slot limit is cut partway through.
                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;
                buffer = Encoding.UTF8.GetBytes(id);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;
            }

            /// <summary>
            /// Returns the array itself, not a copy, so changes made through Packet show up for
            /// every later reader of it.
            /// </summary>
            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_STATISTICS_V2_2] "
        /// <summary>
        /// Builds the second statistics upload in a fixed 995-byte buffer: identity fields, then
        /// per-character equipment levels, dungeon results, gold and cash counters, inventory use
        /// and purchase counts, all read from StatisticsInfo and MyInfo at construction. The length
        /// field says 995 whatever was written. Unused tail bytes stay zero, and data that would
        /// run past 995 bytes throws IndexOutOfRangeException partway through.
        /// </summary>
        public class CSStatistics_Data_2
        {
            public CSStatistics_Data_2(byte reqinfo, short command, byte type)
            {
                // The statistics requests use fixed literal sizes rather than a sum of widths, so
                // adding a field here means checking that the collected data still fits.
                short packetLen = 995;

                int ptr = 0;
                _packet = new byte[packetLen];

                // 기본 해더
                BitConverter.GetBytes(packetLen).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                // SlotNum becomes a zero-based index by subtracting one, except that 0 stays 0:
                // slot 3 is sent as 2, while slots 1 and 0 both go out as 0. Most builders below
                // repeat this same shift.
                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0) 	// index swap
                {
                    idx_swap -= 1;
                }


                // 정보 셋팅
                _packet[ptr++] = type;				// Patch Type
                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                // _selCode is narrowed to a single byte here. The GL match list and match
                // registration requests send it as a four-byte int.
                _packet[ptr++] = (byte)Settings.instance._selCode;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr++] = idx_swap;			// Slot Index Swap

                // LV
                _packet[ptr++] = (byte)StatisticsInfo.instance.CharacterInfos.Count;

                // The character count byte is written just before this loop. For each character,
                // the weapon, helmet and armor level arrays follow back to back with no per-array
                // length, in the dictionary's enumeration order.
                foreach (StatisticsInfo.StatisticsCharacterInfo chinfo in StatisticsInfo.instance.CharacterInfos.Values)
                {
                    for (int j = 0; j < chinfo.Weapon_Lv.Length; j++)
                    {
                        _packet[ptr++] = chinfo.Weapon_Lv[j];
                    }
                    for (int j = 0; j < chinfo.Helmat_Lv.Length; j++)
                    {
                        _packet[ptr++] = chinfo.Helmat_Lv[j];
                    }
                    for (int j = 0; j < chinfo.Armor_Lv.Length; j++)
                    {
                        _packet[ptr++] = chinfo.Armor_Lv[j];
                    }
                }

                // Dungon
                _packet[ptr++] = (byte)(StatisticsInfo.instance.DungeonInfos.Length);
                // Each dungeon record is 4 bytes: rebirth count, continue count, and the clear
                // level narrowed to a short. The record count byte before the loop is the array
                // length cast to byte.
                foreach (StatisticsInfo.StatisticsDungeonInfo dInfo in StatisticsInfo.instance.DungeonInfos)
                {
                    _packet[ptr++] = dInfo.RebirthCnt;
                    _packet[ptr++] = dInfo.ContinueCnt;
                    BitConverter.GetBytes((short)dInfo.ClearLevel).CopyTo(_packet, ptr);
                    ptr += 2;
                }

                // Gold
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_Stage).CopyTo(_packet, ptr);
                // The gold block is fifteen 4-byte values: six earned-gold counters, then eight
                // spent-gold counters, then MyInfo's current gold, 60 bytes in all.
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_Dungeon).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_PvP).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_Buy).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_Etc).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Get_Gold_Total).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Item_Enchant).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Buy_Item_Scroll).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Skill_Enchant).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Buy_Skill_Scroll).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Open_Box).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Buy_Item).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Etc).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.GoldInfo.Use_Gold_Total).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(MyInfo.instance.Gold).CopyTo(_packet, ptr);
                ptr += 4;

                // Cash
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Get_Cash_Buy).CopyTo(_packet, ptr);
                // The cash block mixes 2-byte and 4-byte slots, and the pointer advance after each
                // copy sets where the next value lands. The block ends with MyInfo's current cash.
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Get_Cash_Etc).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Get_Cash_Total).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Buy_Item_Scroll).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Buy_Skill_Scroll).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Open_Box_0).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Open_Box_1).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Open_Box_2).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Open_Box_3).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Open_Box_4).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Buy_Item).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Buy_Inven).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Etc).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(StatisticsInfo.instance.CashInfo.Use_Cash_Total).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(MyInfo.instance.Cash).CopyTo(_packet, ptr);
                ptr += 4;

                // 인벤토리 사용 갯수
                _packet[ptr++] = (byte)(StatisticsInfo.instance.InvenInfos.Count + 1);

                // The count byte before this loop is the inventory count plus one, to cover the
                // extra pair of zeros written after it. Four inventory types give a count of 5
                // followed by five two-byte pairs, each holding the recorded value and MyInfo's
                // current total for that type.
                foreach (KeyValuePair<MyInfo.InventoryType, byte> info in StatisticsInfo.instance.InvenInfos)
                {
                    _packet[ptr++] = info.Value;
                    _packet[ptr++] = MyInfo.instance.GetTotalItemCnt(info.Key);
                }
                // The extra zero pair is the one the +1 in the count byte accounts for. It is
                // written whether or not the dictionary is empty.
                _packet[ptr++] = 0;	// ITEM_EQUIP_TYPE_COSTUME_EQUIP,
                _packet[ptr++] = 0;	// ITEM_EQUIP_TYPE_COSTUME_INVENTORY,

                // Buy Gold Items
                foreach (Dictionary<int, short> cintensityInfo in StatisticsInfo.instance.Buy_Gold_Items.Values)
                {
                    // Gold purchase counts are written as shorts with no count prefix, flattened
                    // across the nested dictionaries in enumeration order.
                    foreach (short cnt in cintensityInfo.Values)
                    {
                        BitConverter.GetBytes(cnt).CopyTo(_packet, ptr);
                        ptr += 2;
                    }
                }

                // Buy Gold Accessary Items
                _packet[ptr++] = (byte)(StatisticsInfo.instance.Buy_Gold_Accessary_Items.Count / 3);
                // The prefix written before this loop is the entry count divided by three with
                // truncation, yet every entry follows: nine entries give a prefix of 3 followed by
                // nine bytes.
                foreach (byte cnt in StatisticsInfo.instance.Buy_Gold_Accessary_Items.Values)
                {
                    _packet[ptr++] = cnt;
                }

                // Buy Gold EquipItems
                foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> chinfo in StatisticsInfo.instance.Buy_Gold_EquipItems)
                {
                    // For each class, only the number of equipment parts is written, not the class
                    // itself or how many values each part holds. The values then follow as single
                    // bytes.
                    _packet[ptr++] = (byte)chinfo.Value.Count;
                    foreach (Dictionary<int, byte> cintensityInfo in chinfo.Value.Values)
                    {
                        foreach (byte cnt in cintensityInfo.Values)
                        {
                            _packet[ptr++] = cnt;
                        }
                    }
                }

                // Buy Cash Items
                foreach (Dictionary<int, short> cintensityInfo in StatisticsInfo.instance.Buy_Cash_Items.Values)
                {
                    // Cash purchase counts use the same unprefixed short layout as the gold
                    // purchase counts.
                    foreach (short cnt in cintensityInfo.Values)
                    {
                        BitConverter.GetBytes(cnt).CopyTo(_packet, ptr);
                        ptr += 2;
                    }
                }
                // Buy Cash Accessary Items
                foreach (byte cnt in StatisticsInfo.instance.Buy_Cash_Accessary_Items.Values)
                {
                    // The cash accessory counts close the packet as single bytes with no count
                    // prefix.
                    _packet[ptr++] = cnt;
                }
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        #endregion

        #region " [PU_CS_STATISTICS_V2_3] "
        /// <summary>
        /// Builds the third statistics upload in a fixed 768-byte buffer: the same identity prefix
        /// as the other statistics requests, then cash-bought equipment counts, enchant results and
        /// the level-9 enchant details.
        /// </summary>
        public class CSStatistics_Data_3
        {
            public CSStatistics_Data_3(byte reqinfo, short command, byte type)
            {
                // The header and identity fields take 1 + 64 + 64 + 64 + 30 + 1 + 10 + 1 = 235
                // bytes after the 4-byte header. That leaves 529 bytes for the variable sections
                // below.
                short packetLen = 768;

                int ptr = 0;
                _packet = new byte[packetLen];

                // 기본 해더
                BitConverter.GetBytes(packetLen).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
                byte idx_swap = MyInfo.instance.SlotNum;
                // Same one-based to zero-based slot shift as in the other statistics requests.
                if (idx_swap > 0) 	// index swap
                {
                    idx_swap -= 1;
                }


                // 정보 셋팅
                _packet[ptr++] = type;	    // Patch Type
                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                _packet[ptr++] = (byte)Settings.instance._selCode;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr++] = idx_swap;	// Slot Index Swap

                // Buy Cash EquipItems
                _packet[ptr] = (byte)StatisticsInfo.instance.Buy_Cash_EquipItems.Count;
                ptr++;
                // Unlike the gold version in CSStatistics_Data_2, the prefix here counts classes
                // and no per-class part count is written. The bytes for each part and intensity
                // follow flat.
                foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> chinfo in StatisticsInfo.instance.Buy_Cash_EquipItems)
                {
                    foreach (Dictionary<int, byte> cintensityInfo in chinfo.Value.Values)
                    {
                        foreach (byte cnt in cintensityInfo.Values)
                        {
                            _packet[ptr++] = cnt;
                        }
                    }
                }

                // Enchant Succ
                _packet[ptr++] = (byte)(StatisticsInfo.instance.EnchantInfos.Length);
                // Each enchant record adds three bytes per item, the enchant, scroll-use and
                // repair counts, for itemcnt items. No per-record item count is written, and each
                // count is narrowed to a byte.
                foreach (StatisticsInfo.StatisticsEnchantInfo eInfo in StatisticsInfo.instance.EnchantInfos)
                {
                    for (int i = 0; i < eInfo.itemcnt; i++)
                    {
                        _packet[ptr++] = (byte)eInfo.EnchantCnt[i];
                        _packet[ptr++] = (byte)eInfo.UseScrollCnt[i];
                        _packet[ptr++] = (byte)eInfo.RepairCnt[i];
                    }
                }

                // L9
                _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.itemcnt;
                // Each level-9 entry is 15 bytes: three count bytes, the gold and scroll totals as
                // 4-byte values, then the success, fail, destroy and repair counts as bytes. The
                // count bytes wrap above 255.
                for (int i = 0; i < StatisticsInfo.instance.Lv9EnchantInfos.itemcnt; i++)
                {
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.EnchantCnt[i];
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.UseScrollCnt[i];
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.NotUseScrollCnt[i];
                    BitConverter.GetBytes(StatisticsInfo.instance.Lv9EnchantInfos.UseGold[i]).CopyTo(_packet, ptr);
                    ptr += 4;
                    BitConverter.GetBytes(StatisticsInfo.instance.Lv9EnchantInfos.UseScroll[i]).CopyTo(_packet, ptr);
                    ptr += 4;
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.SuccessCnt[i];
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.FailCnt[i];
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.DestroyCnt[i];
                    _packet[ptr++] = (byte)StatisticsInfo.instance.Lv9EnchantInfos.RepairCnt[i];
                }
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        #endregion


        #region " [PU_CS_CONNECT] "
        /// <summary>
        /// Builds the connect request: device and app identity, start and confirm times, selection
        /// and trial codes, the zero-based slot, the GL ID bytes, current cash and gold, the
        /// reqinfo status byte, the language byte and a 48-byte block of party levels, 327 bytes in
        /// all. reqinfo is written into the packet here as the byte after gold.
        /// </summary>
        public class CSConnect
        {
            private const short LenSlotInfo = 16;

            public CSConnect(byte reqinfo, short command)
            {
                // Scratch buffer for per-slot party data. 50 bytes are allocated and the first 48
                // are sent; slot regions are 16 bytes apart and member records 4 bytes apart.
                byte[] sLeveInfo = new byte[50];
                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                {
                    idx_swap--;	// index swap

                    for (int i = 0; i < MyInfo.instance.PartyCount; i++)
                    {
                        Character ch = MyInfo.instance.GetPartyCharacter(i);

                        // Records go at (SlotNum − 1) × 16 + i × 4. For SlotNum 2 and member 1
                        // that is offset 20: member index at 20, level starting at 21, character
                        // ID byte at 23. Only the current slot's region is filled, and a SlotNum
                        // of 0 skips the whole block, so 48 zero bytes are sent.
                        sLeveInfo[(MyInfo.instance.SlotNum - 1) * 16 + (i * 4)] = (byte)i;
                        BitConverter.GetBytes(ch.CurrentLevel).CopyTo(sLeveInfo, (MyInfo.instance.SlotNum - 1) * 16 + (i * 4) + 1);
                        sLeveInfo[(MyInfo.instance.SlotNum - 1) * 16 + (i * 4) + 3] = (byte)ch.ID;
                    }
                }

                // Payload widths add up to 323 bytes, so the total with the 4-byte header is 327.
                // The LenUserID term is the slot that the GL ID bytes fill later.
                int packetLen = LenUUID +
                        LenPhoneNumber +
                        LenDeviceID +
                        LenPhoneModel +
                        LenAppStartTime +
                        4 + // ConfirmTime
                        LenAppVer +
                        1 + // SelCode +
                        1 + // trialCode +
                        1 + // SlotNum
                        LenUserID +
                        4 +	// Cash
                        4 +	// Gold
                        1 + // Force Restore
                        1 + //lenguage
                        48; //sLeveInfo

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                string AppStartTime;
                // When MyInfo has no start time (null or empty), the current local time is
                // formatted as yyyyMMddHHmmss. That is exactly 14 characters, so it fills
                // LenAppStartTime with no padding.
                if (MyInfo.instance.AppStartTime == null || MyInfo.instance.AppStartTime == string.Empty)
                {
                    System.DateTime cur = System.DateTime.Now;
                    AppStartTime = cur.ToString("yyyyMMddHHmmss");
                }
                else
                {
                    AppStartTime = MyInfo.instance.AppStartTime;
                }

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;
                buffer = Encoding.UTF8.GetBytes(AppStartTime);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppStartTime));
                ptr += LenAppStartTime;
                // ConfirmTime gets a 4-byte slot at offset 240 in the packet.
                BitConverter.GetBytes(MyInfo.instance.ConfirmTime).CopyTo(_packet, ptr);
                ptr += 4;
                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;
                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;
                _packet[ptr] = (byte)Settings.instance._trialCode;
                ptr++;
                _packet[ptr] = idx_swap;
                ptr++;
                // _glID is already a byte array, so it is copied as is rather than encoded. At
                // most LenUserID (12) bytes go out.
                buffer = Settings.instance._glID;
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;
                // Add [3.0] Immortal/Villain cash/gold Synchronous process
                BitConverter.GetBytes(MyInfo.instance.Cash).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(MyInfo.instance.Gold).CopyTo(_packet, ptr);
                ptr += 4;
                // Client Status Information
                _packet[ptr] = reqinfo;
                ptr++;
                //Add [v4.2] Multiple language support 
                _packet[ptr] = (byte)Settings.instance._lenguage;
                ptr++;

                // The first 48 scratch bytes are copied, which exactly covers the slot regions for
                // SlotNum 1 to 3.
                System.Array.Copy(sLeveInfo, 0, _packet, ptr, 48);
                ptr += 48;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Reads the connect reply into a ConnectInfo created along with the object: a 12-byte user
        /// ID, then seven status bytes (force restore, message, mail, backup, two ticket values,
        /// day reward), then the cash int at offset 24. The reply must be at least 28 bytes.
        /// </summary>
        public class SCConnect
        {
            public ConnectInfo _connectinfo = new ConnectInfo();

            public SCConnect(byte[] packet)
            {
                int ptr = 5;

                byte[] buffer = new byte[LenUserID];
                System.Array.Copy(packet, ptr, buffer, 0, LenUserID);
                ptr += LenUserID;

                _connectinfo._userID = Encoding.UTF8.GetString(buffer).Replace('\0', ' ').Trim();

                _connectinfo._force_Restore = packet[ptr];
                ptr++;

                _connectinfo._message = packet[ptr];
                ptr++;

                _connectinfo._mail = packet[ptr];
                ptr++;

                _connectinfo._backup = packet[ptr];
                ptr++;

                _connectinfo._entrance_Ticket = packet[ptr];
                ptr++;

                _connectinfo._challenge_Ticket = packet[ptr];
                ptr++;

                _connectinfo._day_Reward = packet[ptr];
                ptr++;

                _connectinfo._cash = BitConverter.ToInt32(packet, ptr);
                ptr += 4;

            }
        }
        #endregion

        #region " [PU_CS_CASH_INCREASE_DECREASED] "
        /// <summary>
        /// Sends a signed cash change together with the phone number and selection code: 64 + 1 + 4
        /// = 69 payload bytes, 73 in total. A negative cashvalue is written in two's complement
        /// like any int.
        /// </summary>
        public class CSCashIncreaseDecrease
        {
            public CSCashIncreaseDecrease(byte reqinfo, short command, int cashvalue)
            {
                int packetLen = LenPhoneNumber +
                                1 +
                                4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                BitConverter.GetBytes(cashvalue).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_MESSAGE] "
        /// <summary>
        /// Asks for one message by its sequence byte, together with the client language byte. The
        /// request is 6 bytes.
        /// </summary>
        public class CSGetMessage
        {
            public CSGetMessage(byte reqinfo, short command, byte message_seq)
            {
                int packetLen = 1 + 1; // message_seq + language

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = message_seq;
                ptr++;

                _packet[ptr] = (byte)Settings.instance._lenguage;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_TICKET] "
        /// <summary>
        /// Sends the current local time and the ticket type. The 14-character timestamp sits in a
        /// 16-byte slot, so two zero bytes follow it and the type byte lands at offset 20; the
        /// request is 21 bytes.
        /// </summary>
        public class CSGetTicket
        {
            public CSGetTicket(byte reqinfo, short command, byte tickettype)
            {
                int packetLen = LenClientDateTime + 1;
                int len = HeaderLength + HeaderCommand + packetLen;

                System.DateTime cur = System.DateTime.Now;
                string curclientdatetime = cur.ToString("yyyyMMddHHmmss");

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
                byte[] buffer = Encoding.UTF8.GetBytes(curclientdatetime);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenClientDateTime));
                ptr += LenClientDateTime;
                _packet[ptr] = tickettype;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Sends just the ticket type byte, 5 bytes in total.
        /// </summary>
        public class CSGetTicketConfirm
        {
            public CSGetTicketConfirm(byte reqinfo, short command, byte tickettype)
            {
                int packetLen = 1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = tickettype;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_MAIL_LIST] "
        /// <summary>
        /// Header-only request: the length field holds 4 and nothing follows the command.
        /// </summary>
        public class CSGetMailList
        {
            public CSGetMailList(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_MAIL_DESC] "
        /// <summary>
        /// Sends the mail sequence as an int, 8 bytes in total.
        /// </summary>
        public class CSGetMailDesc
        {
            public CSGetMailDesc(byte reqinfo, short command, int mail_seq)
            {
                int packetLen = 0 + 4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(mail_seq).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_MAIL_DESC_CONFIRM] "
        /// <summary>
        /// Same 8-byte layout as CSGetMailDesc; only the command passed in distinguishes them.
        /// </summary>
        public class CSGetMailDescConfirm
        {
            public CSGetMailDescConfirm(byte reqinfo, short command, int mail_seq)
            {
                int packetLen = 4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(mail_seq).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_ERASE_MAIL] "
        /// <summary>
        /// Same 8-byte mail-sequence layout as the two mail description requests.
        /// </summary>
        public class CSEraseMail
        {
            public CSEraseMail(byte reqinfo, short command, int mail_seq)
            {
                int packetLen = 0 + 4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(mail_seq).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_BUY_ITEM_GB] "
        /// <summary>
        /// Requests the item list along with the buyer's identity: phone number, model, selection
        /// and trial codes, app ID, user ID, zero-based slot, play time divided by 60, a 20-byte
        /// pay code, and _pid as an int. That is 157 payload bytes, 161 in total.
        /// </summary>
        public class CSGetBuyItemList
        {
            public string pay_code = string.Empty;

            public CSGetBuyItemList(byte reqinfo, short command)
            {
                int packetLen = LenPhoneNumber +
                                LenPhoneModel +
                                1 +          //Settings.instance._selCode
                                1 +          //Settings.instance._trialCode
                                LenAppID +
                                LenUserID +
                                1 +          //SlotNum 1 Byte
                                4 +          //Login 출시 시간
                                LenPayCodeGB +
                                4; //Market


                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                // Play time is cast to int and then divided by 60 with integer division, so 3725
                // becomes 62 and anything under 60 becomes 0.
                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum)) / 60;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                _packet[ptr] = (byte)Settings.instance._trialCode;
                ptr++;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppID));
                ptr += LenAppID;

                // Add [1.5.3] (중요) UserId가 Validation 하기 위해서 추가. 보안차원.

                buffer = Encoding.UTF8.GetBytes(MyInfo.instance.UserID);
                // The user ID comes from MyInfo and is UTF-8 encoded into a 12-byte slot. The
                // connect request instead sends the raw GL ID bytes in a slot of the same width.
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;

                _packet[ptr] = idx_swap;
                ptr++;

                // Add [1.6.8] Login 출시 시간

                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;

                // Add [2.0] Paycode
                buffer = Encoding.UTF8.GetBytes(pay_code);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPayCodeGB));
                ptr += LenPayCodeGB;

                //Add [v5.0] Network processing branches Real / Test
                BitConverter.GetBytes((int)Settings.instance._pid).CopyTo(_packet, ptr);
                // _pid is cast to int and written as 4 bytes, filling the final slot that the size
                // sum labels Market.
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_REQ_BUY_ITEM_ANDROID] "
        /// <summary>
        /// Opens an in-app purchase. It sends phone number, model, item sequence, selection and
        /// trial codes, MyInfo's last purchase sequence, a stage label, app version, zero-based
        /// slot and play time divided by 60: 135 payload bytes, 139 in total.
        /// </summary>
        public class CSReqBuyItemAndroid
        {
            public CSReqBuyItemAndroid(byte reqinfo, short command, int item_seq)
            {
                int packetLen = LenPhoneNumber +
                                LenPhoneModel +
                                4 +          //item_seq
                                1 +          //Settings.instance._selCode
                                1 +         //Settings.instance._trialCode
                                4 +          //last_buy_seq
                                LenLvStage + //Stage_0_0
                                LenAppVer +  //1.6.8
                                1 +          //SlotNum
                                4;           //최종 접속 시간(분)

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum)) / 60;

                // stage area dungeon
                string stageinfo = "Stage_";
                // The stage label is "Stage_", then "N_" when HardMode is 0 or below or "H_"
                // otherwise, then the area, an underscore and the stage. Normal mode, area 3,
                // stage 7 gives "Stage_N_3_7", 11 bytes inside the 16-byte LenLvStage slot; longer
                // labels are cut at 16 bytes.
                if (MyInfo.instance.HardMode <= 0)
                    stageinfo += "N_";
                else
                    stageinfo += "H_";
                stageinfo += MyInfo.instance.LastPlayArea;
                stageinfo += "_";
                stageinfo += MyInfo.instance.LastPlayStage;

                // The header is written after the label is built. Every value goes to its own
                // computed offset, so this ordering does not change the bytes.
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                BitConverter.GetBytes(item_seq).CopyTo(_packet, ptr);
                ptr += 4;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                _packet[ptr] = (byte)Settings.instance._trialCode;
                ptr++;

                // Add [2.0] 구매 시퀀스 증가하도록 조정
                BitConverter.GetBytes(MyInfo.instance.LastBuySeq).CopyTo(_packet, ptr);
                ptr += 4;
                // Add [p3.0] 통계를 위한 스테이지 Stage_0_10 형식
                buffer = Encoding.UTF8.GetBytes(stageinfo);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenLvStage));
                ptr += LenLvStage;
                //Add [1.6.8] 게임 버젼
                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr] = idx_swap;
                ptr++;

                // Add [1.6.8] 최종 접속 시간(분)
                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_REG_BUY_ITEM_ANDROID] "
        /// <summary>
        /// Reports the outcome of a purchase: item sequence, a result byte and two int error codes,
        /// 13 payload bytes and 17 in total. Every value comes from the arguments.
        /// </summary>
        public class CSRegBuyItemAndroid
        {
            public CSRegBuyItemAndroid(byte reqinfo, short command, int item_seq, byte result, int error, int suberror)
            {
                int packetLen = 4 +          //item_seq
                                1 +          //Result
                                4 +          //error
                                4;           //suberror


                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(item_seq).CopyTo(_packet, ptr);
                ptr += 4;

                _packet[ptr] = result;
                ptr++;

                BitConverter.GetBytes(error).CopyTo(_packet, ptr);
                ptr += 4;

                BitConverter.GetBytes(suberror).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_BUY_ITEM] "
        /// <summary>
        /// Direct purchase request without the trial code or last sequence. It sends phone number,
        /// model, item sequence, selection code, app ID, stage label, version, slot and play time
        /// divided by 60: 150 payload bytes, 154 in total.
        /// </summary>
        public class CSBuyItem
        {
            public CSBuyItem(byte reqinfo, short command, int item_seq)
            {
                int packetLen = LenPhoneNumber +
                                LenPhoneModel +
                                4 +          //item_seq
                                1 +          //Settings.instance._selCode;
                                LenAppID +   //Settings.instance._appID
                                LenLvStage + //Stage_0_0
                                LenAppVer +  //1.6.8
                                1 +          //SlotNum
                                4;           //최종 접속 시간(분)

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum)) / 60;
                // stage area dungeon
                string stageinfo = "Stage_";
                // Uses the same Stage_N_/Stage_H_ label scheme as CSReqBuyItemAndroid.
                if (MyInfo.instance.HardMode <= 0)
                    stageinfo += "N_";
                else
                    stageinfo += "H_";
                stageinfo += MyInfo.instance.LastPlayArea;
                stageinfo += "_";
                stageinfo += MyInfo.instance.LastPlayStage;


                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                BitConverter.GetBytes(item_seq).CopyTo(_packet, ptr);
                ptr += 4;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppID));
                ptr += LenAppID;

                buffer = Encoding.UTF8.GetBytes(stageinfo);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenLvStage));
                ptr += LenLvStage;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr] = idx_swap;
                ptr++;

                // Add [1.6.8] Login 출시 시간
                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_BUY_ITEM_GB] "
        /// <summary>
        /// Same byte layout as CSGetBuyItemList (161 bytes); only the command passed in tells the
        /// two apart.
        /// </summary>
        public class CSGetBuyItemListGB
        {
            public string pay_code = string.Empty;
            public CSGetBuyItemListGB(byte reqinfo, short command)
            {
                // Keep these widths identical to CSGetBuyItemList's sum if both requests are meant
                // to stay interchangeable apart from the command.
                int packetLen = LenPhoneNumber +
                                LenPhoneModel +
                                1 +          //Settings.instance._selCode
                                1 +          //Settings.instance._trialCode
                                LenAppID +
                                LenUserID +
                                1 +          //SlotNum 1 Byte
                                4 +          //Login 출시 시간
                                LenPayCodeGB +
                                4;//Market


                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum)) / 60;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                _packet[ptr] = (byte)Settings.instance._trialCode;
                ptr++;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppID));
                ptr += LenAppID;

                // Add [1.5.3] (중요) UserId가 Validation 하기 위해서 추가. 보안차원.

                buffer = Encoding.UTF8.GetBytes(MyInfo.instance.UserID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;

                _packet[ptr] = idx_swap;
                ptr++;

                // Add [1.6.8] Login 출시 시간

                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;

                // Add [2.0] Paycode
                buffer = Encoding.UTF8.GetBytes(pay_code);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPayCodeGB));
                ptr += LenPayCodeGB;

                //Add [v5.0] Network processing branches Real / Test
                BitConverter.GetBytes((int)Settings.instance._pid).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region  " [PU_CS_BUY_ITEM_GB] "
        /// <summary>
        /// Purchase request that adds the trial code and ends with the device UUID. The size sum
        /// reserves 50 bytes for the UUID, which gives 151 + 50 = 201 payload bytes and 205 in
        /// total.
        /// </summary>
        public class CSBuyItemGB
        {
            public CSBuyItemGB(byte reqinfo, short command, int item_seq)
            {
                int packetLen = LenPhoneNumber +
                                LenPhoneModel +
                                4 +          //item_seq
                                1 +          //Settings.instance._selCode;
                                1 +          //trialCode
                                LenAppID +   //Settings.instance._appID
                                LenLvStage + //Stage_0_0
                                LenAppVer +  //1.6.8
                                1 +          //SlotNum
                                4 +          //Login 출시 시간
                                50;          //uuid

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum)) / 60;

                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                // stage area dungeon
                string stageinfo = "Stage_";
                if (MyInfo.instance.HardMode <= 0)
                    stageinfo += "N_";
                else
                    stageinfo += "H_";
                stageinfo += MyInfo.instance.LastPlayArea;
                stageinfo += "_";
                stageinfo += MyInfo.instance.LastPlayStage;

                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                BitConverter.GetBytes(item_seq).CopyTo(_packet, ptr);
                ptr += 4;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                _packet[ptr] = (byte)Settings.instance._trialCode;
                ptr++;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppID));
                ptr += LenAppID;

                buffer = Encoding.UTF8.GetBytes(stageinfo);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenLvStage));
                ptr += LenLvStage;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr] = idx_swap;
                ptr++;

                // Add [1.6.8] Login 출시 시간
                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;

                // The UUID is the last field, starting at offset 155 after the 4-byte header and
                // the 151 bytes before it.
                buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_CLASS_DATA] "
        /// <summary>
        /// Asks for another user's class data by user ID (12 bytes) and slot number, 17 bytes in
        /// total. The slot is sent as passed, without the zero-based shift.
        /// </summary>
        public class CSGetClassData
        {
            public CSGetClassData(byte reqinfo, short command, string friendid, byte slotnum)
            {
                int packetLen = LenUserID + 1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(friendid);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;

                _packet[ptr] = (byte)slotnum;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_STAGE] "
        /// <summary>
        /// Sends the page number as an int, 8 bytes in total.
        /// </summary>
        public class CSGetStage
        {
            public CSGetStage(byte reqinfo, short command, int pagenum)
            {
                int packetLen = 4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(pagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region "[PU_CS_GET_PHASE]"
        /// <summary>
        /// Sends the area and stage numbers as two ints, 12 bytes in total.
        /// </summary>
        public class CSGetPhase
        {
            public CSGetPhase(byte reqinfo, short command, int areanum, int stagenum)
            {
                int packetLen = 4 + 4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(areanum).CopyTo(_packet, ptr);
                ptr += 4;

                BitConverter.GetBytes(stagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_STAGE_COMPETITION_START] "
        /// <summary>
        /// Sends the local time in a 16-byte slot (14 characters plus two zeros) and the stage
        /// number, 24 bytes in total. The time is DateTime.Now when the object is constructed.
        /// </summary>
        public class CSStageCompetitionStart
        {
            public CSStageCompetitionStart(byte reqinfo, short command, int stagenum)
            {
                DateTime sTime = DateTime.Now;
                string startdatetime = sTime.ToString("yyyyMMddHHmmss");

                int packetLen = 16 + 4;
                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(startdatetime);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenClientDateTime));
                ptr += LenClientDateTime;

                BitConverter.GetBytes(stagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        #endregion

        #region "[PU_CS_STAGE_COMPETITION_CLEAR]"
        /// <summary>
        /// Same 24-byte layout as CSStageCompetitionStart, again stamped with DateTime.Now at
        /// construction.
        /// </summary>
        public class CSStageCompetitionClear
        {
            public CSStageCompetitionClear(byte reqinfo, short command, int stagenum)
            {
                DateTime sTime = DateTime.Now;
                string startdatetime = sTime.ToString("yyyyMMddHHmmss");

                int packetLen = 16 + 4;
                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(startdatetime);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenClientDateTime));
                ptr += LenClientDateTime;

                BitConverter.GetBytes(stagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region "[PU_CS_DAY_REWARD]"
        /// <summary>
        /// Sends the phone number and selection byte: 64 + 1 = 65 payload bytes, 69 in total.
        /// </summary>
        public class CSDayReward
        {
            public CSDayReward(byte reqinfo, short command)
            {
                int packetLen = LenPhoneNumber +
                                1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;


                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;


                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region "[PU_CS_DAY_REWARD_V2]"
        /// <summary>
        /// Same 69-byte layout as CSDayReward; the command code passed in is what distinguishes the
        /// two.
        /// </summary>
        public class CSDayRewardV2
        {
            public CSDayRewardV2(byte reqinfo, short command)
            {
                int packetLen = LenPhoneNumber +
                                1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;


                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;


                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region "[PU_CS_CPI_REQUEST]"

        /// <summary>
        /// Sends UUID, phone number, device ID, the selection byte, an int index and a 50-byte text
        /// value: 247 payload bytes, 251 in total.
        /// </summary>
        public class CSCpiRequest
        {
            private const short LenDecreaseValue = 50;

            public CSCpiRequest(byte reqinfo, short command, int decreaseindex, string decreasevalue)
            {
                int packetLen = LenUUID +
                                LenPhoneNumber +
                                LenDeviceID +
                                1 +
                                4 +
                                LenDecreaseValue;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;

                _packet[ptr] = (byte)Settings.instance._selCode;
                ptr++;

                BitConverter.GetBytes(decreaseindex).CopyTo(_packet, ptr);
                ptr += 4;

                // decreasevalue is cut at 50 UTF-8 bytes, and a shorter value leaves the rest of
                // its slot as zeros.
                buffer = Encoding.UTF8.GetBytes(decreasevalue);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDecreaseValue));
                ptr += LenDecreaseValue;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }


        #endregion

        #region "[PU_CS_TUTORIAL_REWARD]"
        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSTutorialReward
        {
            public CSTutorialReward(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }


        /// <summary>
        /// Reads nothing from the reply.
        /// </summary>
        public class SCTutorialReward
        {
            public SCTutorialReward(byte[] packet)
            {
            }
        }

        // [v4.0] Vertifing Point fairness
        public class CSGetRanking
        {
            /// <summary>
            /// Sends a rank type byte, a rank byte and the page number int, 10 bytes in total.
            /// </summary>
            public CSGetRanking(byte reqinfo, short command, byte ranktype, byte rank, int pagenum)
            {
                int packetLen = 1 +
                                1 +
                                4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = ranktype;
                ptr++;
                _packet[ptr] = rank;
                ptr++;

                BitConverter.GetBytes(pagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Lists match candidates using the stored GL ID and password bytes, followed by game ID,
        /// market, selection code and page as ints: 48 payload bytes, 52 in total.
        /// </summary>
        public class CSGetGLMatchList
        {
            public CSGetGLMatchList(byte reqinfo, short command, int pagenum)
            {
                int ptr = 0;

                short packetLen = LenGlID + LenListPassword + 4 + 4 + 4 + 4;
                int len = HeaderLength + HeaderCommand + packetLen;

                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                // _glID and _glPass are byte arrays copied without encoding. The password gets a
                // 20-byte slot here but a 16-byte slot (LenMatchPassword) in CSPutMatchUser.
                byte[] buffer = Settings.instance._glID;
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenGlID));
                ptr += LenGlID;
                buffer = Settings.instance._glPass;
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenListPassword));
                ptr += LenListPassword;
                BitConverter.GetBytes(Settings.instance._gameID).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes((int)Settings.instance._market).CopyTo(_packet, ptr);
                ptr += 4;
                // Here the selection code goes out as a 4-byte int, not the single byte most other
                // requests use.
                BitConverter.GetBytes((int)Settings.instance._selCode).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes(pagenum).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }


        /// <summary>
        /// Requests a match opponent: match type, target user ID and GL ID at 12 bytes each, the
        /// slot number as passed, and MyInfo's SumLevel as 4 bytes. That is 30 payload bytes, 34 in
        /// total.
        /// </summary>
        public class CSGetMatchUser
        {
            private const short LenTargetUserID = 12;
            private const short LenTargetGlId = 12;

            public CSGetMatchUser(byte reqinfo, short command, byte matchtype, string targetid, string targetglid, byte slotnum)
            {
                int packetLen = 1 +				// type
                                LenTargetUserID +
                                LenTargetGlId +
                                1 +
                                4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = matchtype;
                ptr++;

                byte[] buffer = Encoding.UTF8.GetBytes(targetid);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenTargetUserID));
                ptr += LenTargetUserID;

                // This copy is capped with LenTargetUserID. Both target widths are 12, so the cap
                // equals LenTargetGlId.
                buffer = Encoding.UTF8.GetBytes(targetglid);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenTargetUserID));
                ptr += LenTargetGlId;

                _packet[ptr] = slotnum;
                ptr++;

                BitConverter.GetBytes(MyInfo.instance.SumLevel).CopyTo(_packet, ptr);
                ptr += 4;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSGetMatchUserConfirm
        {
            public CSGetMatchUserConfirm(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Registers a match entry: ID type, target user ID, own GL ID, a 16-byte password, game
        /// ID, market and selection code as ints, then the target GL ID. That is 65 payload bytes,
        /// 69 in total.
        /// </summary>
        public class CSPutMatchUser
        {
            public CSPutMatchUser(byte reqinfo, short command, byte idtype, string targetid, string targetglid)
            {
                int packetLen = 1 +				// type
                                LenUserID +
                                LenGlID +
                                LenMatchPassword +
                                4 +             // game id
                                4 +             // market
                                4 +             // sel code
                                LenGlID;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = idtype;
                ptr++;

                byte[] buffer = Encoding.UTF8.GetBytes(targetid);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUserID));
                ptr += LenUserID;

                buffer = Settings.instance._glID;
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenGlID));
                ptr += LenGlID;

                buffer = Settings.instance._glPass;
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenMatchPassword));
                ptr += LenMatchPassword;

                BitConverter.GetBytes(Settings.instance._gameID).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes((int)Settings.instance._market).CopyTo(_packet, ptr);
                ptr += 4;
                BitConverter.GetBytes((int)Settings.instance._selCode).CopyTo(_packet, ptr);
                ptr += 4;

                // A null targetglid is sent as 12 zero bytes. This check is needed because
                // Encoding.UTF8.GetBytes throws ArgumentNullException on null; an empty string
                // would produce the same zero slot.
                if (targetglid == null)
                {
                    byte[] empty = new byte[LenGlID];
                    System.Array.Copy(empty, 0, _packet, ptr, LenGlID);
                    ptr += LenGlID;
                }
                else
                {
                    buffer = Encoding.UTF8.GetBytes(targetglid);
                    System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenGlID));
                    ptr += LenGlID;
                }
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Uploads the player's class data. MyInfo.SetPvPData fills a 1000-byte scratch buffer and
        /// returns a point value, and the request carries the zero-based slot, SumLevel, that value
        /// and the first 700 buffer bytes: 709 payload bytes, 713 in total.
        /// </summary>
        public class CSPutClassData
        {
            private const short LenClassData = 700;

            public CSPutClassData(byte reqinfo, short command)
            {
                byte[] buffer = new byte[1000];
                // Anything SetPvPData writes past byte 700 of the scratch buffer is not sent.
                int pointvalue = MyInfo.instance.SetPvPData(buffer);
                int packetLen = 1 +
                                4 +
                                4 +
                                LenClassData;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0)
                    idx_swap--;	// index swap

                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = idx_swap;
                ptr++;

                BitConverter.GetBytes(MyInfo.instance.SumLevel).CopyTo(_packet, ptr);
                ptr += 4;

                BitConverter.GetBytes(pointvalue).CopyTo(_packet, ptr);
                ptr += 4;

                System.Array.Copy(buffer, 0, _packet, ptr, LenClassData);
                ptr += LenClassData;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSGetPvPWeightData
        {
            public CSGetPvPWeightData(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Sends match type, result byte and match sequence, 10 bytes in total.
        /// </summary>
        public class CSRegMatchResult
        {
            public CSRegMatchResult(byte reqinfo, short command, byte matchtype, byte matchresult, int matchseq)
            {
                int packetLen = 1 +				// type
                                1 +
                                4;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = matchtype;
                ptr++;

                _packet[ptr] = matchresult;
                ptr++;

                BitConverter.GetBytes(matchseq).CopyTo(_packet, ptr);
                ptr += 4;

            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_PUSH_STATE] PUSH 상태 가져오기 "
        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSGetPush
        {
            public CSGetPush(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_SET_PUSH_STATE] PUSH 상태 설정하기 "
        /// <summary>
        /// Sends the push flag as one byte, 5 bytes in total.
        /// </summary>
        public class CSSetPush
        {
            public CSSetPush(byte reqinfo, short command, byte flag)
            {
                int packetLen = 1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = flag;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_STATISTICS_V2_1] "
        /// <summary>
        /// Builds the first statistics upload in a fixed 1106-byte buffer: identity prefix, play
        /// time, highest stage code and PvP point, then per-stage records, then per-character
        /// records. Each character record covers party state, level, enchant counters, equipped
        /// item levels and skill enchant levels.
        /// </summary>
        public class CSStatistics_Data_1
        {
            public CSStatistics_Data_1(byte reqinfo, short command, byte type)
            {
                short _statistics_size = 1106;

                int ptr = 0;
                _packet = new byte[_statistics_size];

                // 기본 해더
                BitConverter.GetBytes(_statistics_size).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                // Play time is sent as its plain int value here, not divided by 60 as in the
                // purchase requests.
                int playtime = (int)(MyInfo.instance.GetPlayTime(MyInfo.instance.SlotNum));
                byte playstage;
                // The stage code packs area and stage into one byte as area × 10 + stage, with
                // stages of 10 or more clamped to 9: area 2 stage 4 gives 24, and area 2 stage 12
                // gives 29. Results above 255 wrap when narrowed to a byte.
                if (MyInfo.instance.HightestPlayStage >= 10)
                    playstage = (byte)(MyInfo.instance.HightestPlayArea * 10 + 9);
                else
                    playstage = (byte)(MyInfo.instance.HightestPlayArea * 10 + MyInfo.instance.HightestPlayStage);

                // Hard mode replaces whatever stage code was computed with 50.
                if (MyInfo.instance.HardMode > 0)
                {
                    playstage = 50;
                }

                byte idx_swap = MyInfo.instance.SlotNum;
                if (idx_swap > 0) 	// index swap
                {
                    idx_swap -= 1;
                }

                // 정보 셋팅
                _packet[ptr++] = type;				// Patch Type
                byte[] buffer = Encoding.UTF8.GetBytes(Settings.instance._uuID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenUUID));
                ptr += LenUUID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneNumber);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneNumber));
                ptr += LenPhoneNumber;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._deviceID);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenDeviceID));
                ptr += LenDeviceID;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._phoneModel);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenPhoneModel));
                ptr += LenPhoneModel;

                _packet[ptr++] = (byte)Settings.instance._selCode;

                buffer = Encoding.UTF8.GetBytes(Settings.instance._appVer);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenAppVer));
                ptr += LenAppVer;

                _packet[ptr++] = idx_swap;			// Slot Index Swap

                BitConverter.GetBytes(playtime).CopyTo(_packet, ptr);
                ptr += 4;
                _packet[ptr++] = playstage;
                BitConverter.GetBytes(MyInfo.instance.PvPPoint).CopyTo(_packet, ptr);
                ptr += 4;

                // Each stage record is 8 bytes: play, clear, rebirth and continue counts as bytes,
                // clear time in a 2-byte slot, and clear level narrowed to a short.
                _packet[ptr++] = (byte)(StatisticsInfo.instance.StageInfos.Length);

                foreach (StatisticsInfo.StatisticsStageInfo sInfo in StatisticsInfo.instance.StageInfos)
                {
                    _packet[ptr++] = sInfo.PlayCnt;
                    _packet[ptr++] = sInfo.ClearCnt;
                    _packet[ptr++] = sInfo.RebirthCnt;
                    _packet[ptr++] = sInfo.ContinueCnt;
                    BitConverter.GetBytes(sInfo.ClearTime).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes((short)sInfo.ClearLevel).CopyTo(_packet, ptr);
                    ptr += 2;
                }

                _packet[ptr++] = (byte)(StatisticsInfo.instance.CharacterInfos.Count);

                // 캐릭터
                foreach (StatisticsInfo.StatisticsCharacterInfo chinfo in StatisticsInfo.instance.CharacterInfos.Values)
                {
                    _packet[ptr++] = chinfo.IsOpen;
                    _packet[ptr++] = chinfo.Open_Level;

                    // Party flag: 0 when the character is not in the party. A party member gets 1
                    // unless it is also the current party friend, in which case 0 is sent, the
                    // same as a non-party character.
                    int idx = MyInfo.instance.GetPartyIndexFromID(chinfo.Type);
                    if (idx < 0) // 비파티
                    {
                        _packet[ptr++] = 0; // 비파티
                    }
                    else
                    {
                        Character friend = MyInfo.instance.GetPartyFriend();

                        if (friend == null || friend.ID != chinfo.Type) // 하나 파티
                        {
                            _packet[ptr++] = 1; // 하나 파티
                        }
                        else // 둘 이상 파티
                        {
                            _packet[ptr++] = 0; // 비파티
                        }
                    }

                    // 레벨은 여기서 한번에
                    Character basech = MyInfo.instance.GetCharacter(chinfo.Type);
                    // The level is narrowed to a byte, so levels above 255 wrap.
                    byte level = (byte)(basech.CurrentLevel);
                    _packet[ptr++] = level;

                    // 강화
                    BitConverter.GetBytes(chinfo.Use_level_Cash).CopyTo(_packet, ptr);
                    // Enchant counters use 2-byte slots except the two gold totals, which get 4;
                    // the destroy and repair counts are single bytes. Item enchant fields come
                    // first, then skill enchant fields.
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Use_Scroll_Item_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.NotUse_Scroll_Item_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Use_Item_Enchant_Gold).CopyTo(_packet, ptr);
                    ptr += 4;
                    BitConverter.GetBytes(chinfo.Use_Item_Enchant_Scroll).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Success_Item_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Fail_Item_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    _packet[ptr++] = chinfo.Destroy_Cnt;
                    _packet[ptr++] = chinfo.Repair_Cnt;

                    BitConverter.GetBytes(chinfo.Use_Scroll_Skill_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.NotUse_Scroll_Skill_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Use_Skill_Enchant_Gold).CopyTo(_packet, ptr);
                    ptr += 4;
                    BitConverter.GetBytes(chinfo.Use_Skill_Enchant_Scroll).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Success_Skill_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;
                    BitConverter.GetBytes(chinfo.Fail_Skill_Enchant_Cnt).CopyTo(_packet, ptr);
                    ptr += 2;

                    // 강화 무기
                    EquipItem eitem = basech.GetSlotItem(ItemSlotType.Weapon);
                    byte enchantLevel;
                    // Item levels below 5 are sent as they are. From 5 up the value is 1 + ItemLV
                    // / 5 with integer division, so 5 and 9 give 2, 10 gives 3, and 15 gives 4.
                    // Grade and enchant level follow as bytes, and the same encoding repeats for
                    // helmet and armor.
                    if (eitem.ItemLV < 5)  // 1, 2, 3, 4
                        enchantLevel = (byte)eitem.ItemLV;
                    else                    // 2->5, 3->6,
                        enchantLevel = (byte)(1 + (eitem.ItemLV / 5));
                    _packet[ptr++] = enchantLevel;
                    _packet[ptr++] = (byte)eitem.ItemGrade;
                    _packet[ptr++] = (byte)eitem.EnchantLV;

                    // 강화 방어구
                    eitem = basech.GetSlotItem(ItemSlotType.Helmet);
                    if (eitem.ItemLV < 5)  // 1, 2, 3, 4
                        enchantLevel = (byte)eitem.ItemLV;
                    else                    // 2->5, 3->6,
                        enchantLevel = (byte)(1 + (eitem.ItemLV / 5));
                    _packet[ptr++] = enchantLevel;
                    _packet[ptr++] = (byte)eitem.ItemGrade;
                    _packet[ptr++] = (byte)eitem.EnchantLV;

                    eitem = basech.GetSlotItem(ItemSlotType.Armor);
                    if (eitem.ItemLV < 5)  // 1, 2, 3, 4
                        enchantLevel = (byte)eitem.ItemLV;
                    else                    // 2->5, 3->6,
                        enchantLevel = (byte)(1 + (eitem.ItemLV / 5));
                    _packet[ptr++] = enchantLevel;
                    _packet[ptr++] = (byte)eitem.ItemGrade;
                    _packet[ptr++] = (byte)eitem.EnchantLV;

                    // 강화 스킬
                    Dictionary<int, CharacterSkillInfo> cskllInfos = CharacterSkillManager.instance.GetCharacterSkillInfos(basech.ID);
                    // Writes one byte per entry in the character's skill table, skipping Add-type
                    // skills: 0 if the character lacks the skill, otherwise its enchant level. No
                    // count is written, so the number of bytes depends on the skill table, and
                    // each key is narrowed to a byte before lookup.
                    foreach (KeyValuePair<int, CharacterSkillInfo> info in cskllInfos)
                    {
                        // 추가 스킬은 강화 체크 안 함
                        if (info.Value.Type == CharacterSkillInfo.SkillType.Add)
                        {
                            continue;
                        }

                        byte skillID = (byte)info.Key;

                        if (basech.FindSkill(skillID) == false)
                        {
                            _packet[ptr++] = 0;
                            continue;
                        }

                        SkillGetInfo skillinfo = basech.GetSkill(skillID);

                        _packet[ptr++] = (byte)skillinfo.SkillEnchant;
                    }
                }
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion

        #region " [PU_CS_GET_EXCEPTION_MESSAGE] "
        /// <summary>
        /// Writes its own command, PU_CS_GET_EXCEPTION_MESSAGE, instead of taking one as a
        /// parameter. It then sends the ack value as a 4-byte int and the language byte, 9 bytes in
        /// total.
        /// </summary>
        public class CSGetExceptionMessage
        {
            public CSGetExceptionMessage(int ackNum)
            {
                short packetLen = HeaderLength + HeaderCommand + 4 + 1;
                short command = PU_CS_GET_EXCEPTION_MESSAGE;
                int ptr = 0;
                _packet = new byte[packetLen];

                // 기본 해더
                BitConverter.GetBytes(packetLen).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(ackNum).CopyTo(_packet, ptr);
                ptr += 4;

                _packet[ptr] = (byte)Settings.instance._lenguage;
                ptr++;

            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;

        }
        #endregion

        #region " [SCStore] "
        /// <summary>
        /// Neither statistics reply parser reads anything beyond what the caller already has in the
        /// buffer.
        /// </summary>
        public class SCStatistics_Data_1
        {
            public SCStatistics_Data_1(byte[] packet)
            {
            }
        }
        public class SCStatistics_Data_2
        {
            public SCStatistics_Data_2(byte[] packet)
            {
            }
        }

        /// <summary>
        /// Reads nothing from the reply.
        /// </summary>
        public class SCCreateUserID
        {
            public SCCreateUserID(byte[] packet)
            {
            }
        }

        /// <summary>
        /// Five-byte request whose payload is the single result byte taken from the public result
        /// field.
        /// </summary>
        public class CSBuyChargeConfirmSKT
        {
            public byte result;

            public CSBuyChargeConfirmSKT(byte reqinfo, short command)
            {
                int packetLen = 1;

                int len = HeaderLength + HeaderCommand + packetLen; // 결제 실패 입력 1

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                _packet[ptr] = result;
                ptr++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// The payload is an 11-byte text slot (LenResult) holding the UTF-8 result string, 15
        /// bytes in total.
        /// </summary>
        public class CSBuyChargeConfirmLGT
        {
            private const short LenResult = 11;
            public string result = string.Empty;

            public CSBuyChargeConfirmLGT(byte reqinfo, short command)
            {
                int packetLen = LenResult;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                // LGT 결제 인증 실패한 트랜젝션 코드
                byte[] buffer = Encoding.UTF8.GetBytes(result);
                System.Array.Copy(buffer, 0, _packet, ptr, System.Math.Min(buffer.Length, LenResult));
                ptr += LenResult;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }


        /// <summary>
        /// Reads nothing from the reply.
        /// </summary>
        public class SCEraseMail
        {
            public SCEraseMail(byte[] packet)
            {
            }
        }

        /// <summary>
        /// Reads the force-restore flag byte at offset 5.
        /// </summary>
        public class SCGetGameDataConfirm
        {
            public SCGetGameDataConfirm(byte[] packet)
            {
                int ptr = 5;

                _is_force_restore = packet[ptr];
                ptr++;
            }

            public byte _is_force_restore { get; private set; }
        }

        /// <summary>
        /// Several of the following reply classes read nothing from their reply.
        /// </summary>
        public class SCPutClassData
        {
            public SCPutClassData(byte[] packet)
            {
            }
        }

        public class SCGetTicketConfirm
        {
            public SCGetTicketConfirm(byte[] packet)
            {
            }
        }

        public class SCPutMatchUser
        {
            public SCPutMatchUser(byte[] packet)
            {
            }
        }


        public class SCSetPush
        {
            public SCSetPush(byte[] packet)
            {
            }
        }

        /// <summary>
        /// The size counts one payload byte after the command, but nothing is written there, so
        /// that byte stays zero and the ping is 5 bytes.
        /// </summary>
        public class CSPing
        {
            public CSPing(byte reqinfo, short command)
            {
                int packetLen = 1;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        public class SCPing
        {
            public SCPing(byte[] packet)
            {
            }
        }
        #endregion
        #region " [PU_CS_PUT_GAME_DATA_CONFIRM] "
        /// <summary>
        /// Uploads one chunk of saved data: total size, chunk size, then datasize bytes copied from
        /// data starting at startpos, so data must hold startpos + datasize bytes. The caller does
        /// the chunking: a 2500-byte save sent in 1000-byte chunks would use startpos 0, 1000 and
        /// 2000 with datasize 1000, 1000 and 500.
        /// </summary>
        public class CSPutGameData
        {
            public CSPutGameData(byte reqinfo, short command, int totalsize, short datasize, int startpos, byte[] data)
            {
                // The whole request is 12 + datasize bytes, and the total is written as a short.
                int packetLen = 4 +          //totalsize
                                4 +          //datasize
                                datasize;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;

                BitConverter.GetBytes(totalsize).CopyTo(_packet, ptr);
                ptr += 4;

                // datasize is a short, so GetBytes yields 2 bytes and the other 2 bytes of the
                // 4-byte slot stay zero. On a little-endian machine that reads back as the same
                // non-negative int: 1000 goes out as E8 03 00 00.
                BitConverter.GetBytes(datasize).CopyTo(_packet, ptr);
                ptr += 4;

                System.Array.Copy(data, startpos, _packet, ptr, datasize);
                ptr += datasize;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSPutGameDataConfirm
        {
            public CSPutGameDataConfirm(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Header-only request of 4 bytes; the reply arrives in chunks that SCGetGameData reads.
        /// </summary>
        public class CSGetGameData
        {
            public CSGetGameData(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }

        /// <summary>
        /// Header-only request of 4 bytes.
        /// </summary>
        public class CSGetGameDataConfirm
        {
            public CSGetGameDataConfirm(byte reqinfo, short command)
            {
                int packetLen = 0;

                int len = HeaderLength + HeaderCommand + packetLen;

                int ptr = 0;
                _packet = new byte[len];
                BitConverter.GetBytes((short)len).CopyTo(_packet, ptr);
                ptr += 2;
                BitConverter.GetBytes(command).CopyTo(_packet, ptr);
                ptr += 2;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }

            private byte[] _packet;
        }
        #endregion
    }

}
