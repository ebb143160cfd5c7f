/*
 * Builds and parses the billing server's fixed-layout packets. A CS class lays out its whole
 * request in its constructor, and an SC class walks a received reply starting just past its
 * header. One running offset is passed by ref through the shared write and read helpers, and each
 * helper advances it by the field's fixed width. So the order of calls in a constructor is the
 * wire order, and swapping two calls moves every later field. Header and Base64 work is handed to
 * PU_Packet.
 */
using System;
using System.Text;
using P = Network.Packet.Packet;

// The billing server's packets, sent and read by NetworkGO (001_Ralratia/src/NetworkGO.cs).
// Framing as in PU_Packet: a request is [int16 total length][int16 command][body]; a reply is
// [int16 total length][int16 command][sbyte ack][body]. Host byte order; strings UTF-8, fixed width, NUL-padded.
// A reply's command is its request's command plus HEADER_SIZE.
namespace Network.Packet
{
    public static class Packet
    {
        /// <summary>
        /// 2 bytes of length, 2 of command and 1 of ack; every SC constructor starts reading at
        /// offset 5.
        /// </summary>
        public const short HEADER_SIZE = 5;         // a reply's header: length, command, ack
        /// <summary>
        /// 2 bytes of length and 2 of command; NewRequest leaves the write offset at 4.
        /// </summary>
        const int CS_HEADER_SIZE = 4;               // a request's header: length, command

        public const sbyte ACK_SUCCESS = 1;

        public const short CS_GET_SERVER_INFO = 0x100;
        public const short CS_GET_EXCEPTION_MESSAGE = 0x200;
        public const short CS_BUY_ITEM = 0x400;
        public const short CS_BUY_ITEM_T_STORE_REQUEST = 0x410;
        public const short CS_BUY_ITEM_T_STORE_RESULT = 0x420;
        public const short CS_CHECK_GIFT = 0x500;

        /// <summary>
        /// These are fixed field widths on the wire. Longer strings are cut to this width, and
        /// shorter ones leave the rest of the field as zero bytes.
        /// </summary>
        public const int LEN_PHONE_NUMBER = 64;
        public const int LEN_PHONE_MODEL = 30;
        public const int LEN_APP_ID = 20;
        public const int LEN_PAY_CODE = 12;
        public const int LEN_IP = 16;
        public const int LEN_MESSAGE = 512;

        /// <summary>
        /// Reads bytes 0 and 1 in host byte order; unlike the command and ack readers, it does not
        /// go through PU_Packet.
        /// </summary>
        public static short GetLengthFromHeader(byte[] packet)
        {
            return BitConverter.ToInt16(packet, 0);
        }

        public static short GetCommandFromHeader(byte[] packet)
        {
            return PU_Packet.GetCommandFromHeader(packet);
        }

        public static sbyte GetAckFromHeader(byte[] packet)
        {
            return PU_Packet.GetAckFromHeader(packet);
        }

        // KT form, as the game server's: PU_Packet.EncodeBase64.
        public static byte[] EncodeBase64(byte[] srcPacket)
        {
            return PU_Packet.EncodeBase64(srcPacket);
        }

        // Starts a request of the given body length; ptr is left at the body.
        internal static byte[] NewRequest(short command, int bodyLength, out int ptr)
        {
            byte[] packet = new byte[CS_HEADER_SIZE + bodyLength];
            BitConverter.GetBytes((short)packet.Length).CopyTo(packet, 0);
            BitConverter.GetBytes(command).CopyTo(packet, 2);
            ptr = CS_HEADER_SIZE;
            return packet;
        }

        /// <summary>
        /// Writes 4 bytes in host byte order. CopyTo throws if fewer than 4 bytes remain, so a body
        /// length that leaves out a field fails here.
        /// </summary>
        internal static void WriteInt(byte[] packet, ref int ptr, int value)
        {
            BitConverter.GetBytes(value).CopyTo(packet, ptr);
            ptr += 4;
        }

        /// <summary>
        /// Null becomes an empty string. The UTF-8 bytes are cut at len, which can split a
        /// multi-byte character. ptr always moves by the full len, so later fields stay in place,
        /// and unused bytes stay zero because the array is new. Example: an 11-byte phone number is
        /// followed by 53 zero bytes.
        /// </summary>
        internal static void WriteString(byte[] packet, ref int ptr, string value, int len)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Array.Copy(buffer, 0, packet, ptr, Math.Min(buffer.Length, len));
            ptr += len;
        }

        /// <summary>
        /// Throws if the reply has fewer than 4 bytes left at ptr.
        /// </summary>
        internal static int ReadInt(byte[] packet, ref int ptr)
        {
            int value = BitConverter.ToInt32(packet, ptr);
            ptr += 4;
            return value;
        }

        /// <summary>
        /// Decodes all len bytes, then strips NULs and spaces from both ends. An all-padding field
        /// gives an empty string, and the read throws if the reply is shorter than ptr + len.
        /// </summary>
        internal static string ReadString(byte[] packet, ref int ptr, int len)
        {
            string value = Encoding.UTF8.GetString(packet, ptr, len).Trim('\0', ' ');
            ptr += len;
            return value;
        }
    }

    public class CSGetServerInfo
    {
        public byte[] Packet { get; private set; }

        public CSGetServerInfo(int gameID, string phoneNumber)
        {
            int ptr;
            Packet = P.NewRequest(P.CS_GET_SERVER_INFO, 4 + P.LEN_PHONE_NUMBER, out ptr);
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteString(Packet, ref ptr, phoneNumber, P.LEN_PHONE_NUMBER);
        }
    }

    public class SCGetServerInfo
    {
        public string IP { get; private set; }
        public int Port { get; private set; }

        /// <summary>
        /// The IP is 16 bytes of text at offset 5, and the port is an int at offset 21.
        /// </summary>
        public SCGetServerInfo(byte[] packet)
        {
            int ptr = P.HEADER_SIZE;
            IP = P.ReadString(packet, ref ptr, P.LEN_IP);
            Port = P.ReadInt(packet, ref ptr);
        }
    }

    public class CSGetExceptionMessage
    {
        public byte[] Packet { get; private set; }

        /// <summary>
        /// The int sent after the game id is the code whose text is asked for; the body is 8 bytes
        /// and the packet 12.
        /// </summary>
        public CSGetExceptionMessage(int gameID, int ack)
        {
            int ptr;
            Packet = P.NewRequest(P.CS_GET_EXCEPTION_MESSAGE, 4 + 4, out ptr);
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteInt(Packet, ref ptr, ack);
        }
    }

    public class SCGetExceptionMessage
    {
        // null when the server has no text for the code.
        public string Message { get; private set; }

        public SCGetExceptionMessage(byte[] packet)
        {
            int ptr = P.HEADER_SIZE;
            Message = P.ReadString(packet, ref ptr, P.LEN_MESSAGE);
            if (Message.Length == 0)
                Message = null;
        }
    }

    public class CSCheckGift
    {
        public byte[] Packet { get; private set; }

        public CSCheckGift(int gameID, string phoneNumber, byte saleCode)
        {
            int ptr;
            // The body is 4 + 64 + 1 = 69 bytes, so the packet is 73, with the sale code as one
            // raw byte at offset 72.
            Packet = P.NewRequest(P.CS_CHECK_GIFT, 4 + P.LEN_PHONE_NUMBER + 1, out ptr);
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteString(Packet, ref ptr, phoneNumber, P.LEN_PHONE_NUMBER);
            Packet[ptr++] = saleCode;
        }
    }

    public class SCCheckGift
    {
        /// <summary>
        /// A public field rather than a get-only property, unlike the other replies; it is read as
        /// an int at offset 5.
        /// </summary>
        public int gift_value;

        public SCCheckGift(byte[] packet)
        {
            int ptr = P.HEADER_SIZE;
            gift_value = P.ReadInt(packet, ref ptr);
        }
    }

    public class CSBuyItemTStoreRequest
    {
        public byte[] Packet { get; private set; }

        /// <summary>
        /// Offsets are phone 4, model 68, gameID 98, itemSeq 102, itemNameSeq 106, saleCode 110 and
        /// buySeq 111, for 115 bytes in all. buySeq sits at an odd offset, which BitConverter
        /// accepts.
        /// </summary>
        public CSBuyItemTStoreRequest(string phoneNumber, string phoneModel, int gameID, int itemSeq, int itemNameSeq, byte saleCode, int buySeq)
        {
            int ptr;
            Packet = P.NewRequest(P.CS_BUY_ITEM_T_STORE_REQUEST, P.LEN_PHONE_NUMBER + P.LEN_PHONE_MODEL + 4 + 4 + 4 + 1 + 4, out ptr);
            P.WriteString(Packet, ref ptr, phoneNumber, P.LEN_PHONE_NUMBER);
            P.WriteString(Packet, ref ptr, phoneModel, P.LEN_PHONE_MODEL);
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteInt(Packet, ref ptr, itemSeq);
            P.WriteInt(Packet, ref ptr, itemNameSeq);
            Packet[ptr++] = saleCode;
            P.WriteInt(Packet, ref ptr, buySeq);
        }
    }

    public class SCBuyItemTStoreRequest
    {
        public int BuySeq { get; private set; }
        public string PayCode { get; private set; }

        /// <summary>
        /// BuySeq is at offset 5, followed by the 12-byte pay code at offsets 9 to 20.
        /// </summary>
        public SCBuyItemTStoreRequest(byte[] packet)
        {
            int ptr = P.HEADER_SIZE;
            BuySeq = P.ReadInt(packet, ref ptr);
            PayCode = P.ReadString(packet, ref ptr, P.LEN_PAY_CODE);
        }
    }

    public class CSBuyItemTStoreResult
    {
        public byte[] Packet { get; private set; }

        /// <summary>
        /// The order differs from the request: buySeq 98, result byte 102, gameID 103, errCode 107
        /// and subErrCode 111, for 115 bytes in all.
        /// </summary>
        public CSBuyItemTStoreResult(string phoneNumber, string phoneModel, int buySeq, byte result, int gameID, int errCode, int subErrCode)
        {
            int ptr;
            Packet = P.NewRequest(P.CS_BUY_ITEM_T_STORE_RESULT, P.LEN_PHONE_NUMBER + P.LEN_PHONE_MODEL + 4 + 1 + 4 + 4 + 4, out ptr);
            P.WriteString(Packet, ref ptr, phoneNumber, P.LEN_PHONE_NUMBER);
            P.WriteString(Packet, ref ptr, phoneModel, P.LEN_PHONE_MODEL);
            P.WriteInt(Packet, ref ptr, buySeq);
            Packet[ptr++] = result;
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteInt(Packet, ref ptr, errCode);
            P.WriteInt(Packet, ref ptr, subErrCode);
        }
    }

    public class CSBuyItem
    {
        public byte[] Packet { get; private set; }

        /// <summary>
        /// Same start as the T store request up to the sale code at 110, but it ends with the
        /// 20-byte app id at 111 instead of buySeq, for 131 bytes in all.
        /// </summary>
        public CSBuyItem(string phoneNumber, string phoneModel, int gameID, int itemSeq, int itemNameSeq, byte saleCode, string appID)
        {
            int ptr;
            Packet = P.NewRequest(P.CS_BUY_ITEM, P.LEN_PHONE_NUMBER + P.LEN_PHONE_MODEL + 4 + 4 + 4 + 1 + P.LEN_APP_ID, out ptr);
            P.WriteString(Packet, ref ptr, phoneNumber, P.LEN_PHONE_NUMBER);
            P.WriteString(Packet, ref ptr, phoneModel, P.LEN_PHONE_MODEL);
            P.WriteInt(Packet, ref ptr, gameID);
            P.WriteInt(Packet, ref ptr, itemSeq);
            P.WriteInt(Packet, ref ptr, itemNameSeq);
            Packet[ptr++] = saleCode;
            P.WriteString(Packet, ref ptr, appID, P.LEN_APP_ID);
        }
    }
}
