using System;
using System.Text;

namespace Utilities
{
    public static class Utils
    {
        // Upper-case hex bytes separated by spaces, e.g. "01 10 A0"
        public static string ByteArrayToString(byte[] Data)
        {
            if (Data == null)
                return "";
            StringBuilder sb = new StringBuilder(Data.Length * 3);
            for (int i = 0; i < Data.Length; i++)
            {
                if (i > 0)
                    sb.Append(' ');
                sb.AppendFormat("{0:X2}", Data[i]);
            }
            return sb.ToString();
        }

        // Reads hex text back into bytes; spaces between the bytes are skipped
        public static byte[] StringToByteArray(this string HexText)
        {
            string hex = HexText.Replace(" ", String.Empty);
            byte[] Data = new byte[hex.Length / 2];
            for (int i = 0; i < Data.Length; i++)
            {
                Data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return Data;
        }

        public static DateTime UnixTimeStampToDateTime(uint UnixTimeStamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(UnixTimeStamp);
        }
    }

    // CRC-CCITT in its reflected form (polynomial 0x1021 processed LSB first), as the frames carry it
    public class CheckSumCalculator
    {
        public UInt16 UpdCRC16(byte Data, UInt16 CRC)
        {
            CRC ^= Data;
            for (int i = 0; i < 8; i++)
            {
                if ((CRC & 0x0001) != 0)
                    CRC = (UInt16)((CRC >> 1) ^ 0x8408);
                else
                    CRC = (UInt16)(CRC >> 1);
            }
            return CRC;
        }
    }
}
