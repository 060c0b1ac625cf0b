/*
 * Finds HID devices through Win32 helper classes and opens a USBConnection for each device path
 * that fits the requested vendor and product IDs. It also holds a self-starting stopwatch and a
 * set of conversion helpers between strings, hex text and byte buffers. ScanDevices gets the HID
 * class GUID, fills a path array from it, and tries each path in order until it reaches a null
 * entry or the end of the array. The conversion helpers share one convention: UTF-16 characters
 * are stored low byte first, and text read back from buffers passes through CleanString.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LowLevelUSB;

namespace LowLevelUSB
{
    /// <summary>
    /// Scans for HID devices; a failure is kept in LastError and the exception is rethrown, so
    /// callers must still catch it.
    /// </summary>
    public class LowLevelUSBScanner
    {
        /// <summary>
        /// Passed as the timeout argument to every USBConnection.Open call made during a scan.
        /// </summary>
        private const uint M_DEVICE_TIMEOUT = 2000;                    // 2 seconds.
        /// <summary>
        /// Set only in the catch block of ScanDevices, so it holds the last exception text until a
        /// later scan fails.
        /// </summary>
        private string m_last_error;
        public string LastError { get { return m_last_error; } }

        /// <summary>
        /// With the defaults, each path is opened as PID 0x0802 and VID 0x23C1; passing 0 as the
        /// product ID switches to matching on the vendor ID parsed from each path. Returns true
        /// only when at least one connection opened, and the out list is always created, even when
        /// empty.
        /// </summary>
        public bool ScanDevices(out List<USBConnection> usb_connection_list, int usb_product_id = 0x0802, int usb_vendor_id = 0x23C1)
        {
            // Fixed room for 512 paths; the loop below stops at the first null entry or after the
            // last slot.
            string[] dev_path = new string[512];   //最多512個設備
            Guid hid_guid = Guid.Empty;
            int n = 0;
            string usb_connection_path = null;

            usb_connection_list = new List<USBConnection>();

            try
            {
                // Fills hid_guid with the HID class GUID that the device search below uses.
                Win32Hid.HidD_GetHidGuid(ref hid_guid);

                if (Win32DeviceManagement.FindDeviceFromGuid(hid_guid, ref dev_path))
                {
                    n = 0;


                    // Matches paths such as \\?\hid#vid_23c1&pid_0802..., capturing the 4-digit
                    // hex vendor ID in group 1 and product ID in group 2, case-insensitive.
                    System.Text.RegularExpressions.Regex dev_regex = new System.Text.RegularExpressions.Regex(@"\\*\?\\*hid#vid_([0-9a-f]{4})&pid_([0-9a-f]{4}).*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    do
                    {

                        // Takes the product ID from the path itself, so any product of the given
                        // vendor is opened.
                        if (0 == usb_product_id) // if PID is not specified, find all the HID device and use the PID that has been found.
                        {
                            usb_connection_path = dev_path[n];
                            System.Text.RegularExpressions.Match m = dev_regex.Match(usb_connection_path);
                            if (m.Success && m.Groups.Count == 3)
                            {
                                for (int i = 0; i < m.Groups.Count; i++)
                                {
                                    // Prints group 0 (the whole match) and both captured IDs to
                                    // the console for each matching path.
                                    Console.WriteLine("[{0}] = {1}", dev_regex.GetGroupNames()[i], m.Groups[i].Value);
                                }

                                // Converts the hex text to a number, e.g. "23c1" becomes 0x23C1
                                // (9153), which is then compared with usb_vendor_id.
                                int vid_in_string = Convert.ToInt32(m.Groups[1].Value, 16);
                                int pid_in_string = Convert.ToInt32(m.Groups[2].Value, 16);

                                if (usb_vendor_id == vid_in_string)
                                {
                                    USBConnection usb_conn = new USBConnection();
                                     
                                    if (usb_conn.Open(usb_connection_path, IntPtr.Zero, M_DEVICE_TIMEOUT, pid_in_string, vid_in_string))
                                    {
                                       
                                        usb_connection_list.Add(usb_conn);
                                    }
                                    
                                }

                            }
                        }
                        else
                        {
                            usb_connection_path = dev_path[n];
                            USBConnection usb_conn = new USBConnection();
                            // Every path is tried with the caller's IDs; only paths that Open
                            // accepts are added to the list.
                            if (usb_conn.Open(usb_connection_path, IntPtr.Zero, M_DEVICE_TIMEOUT, usb_product_id, usb_vendor_id))
                            {
                                usb_connection_list.Add(usb_conn);
                            }
                        }
                        n++;

                    } while (n < dev_path.Length&&dev_path[n]!=null);
                }
                //return true only if at least one device found
                return usb_connection_list.Count > 0;

            }
            catch (Exception e)
            {
                // Builds text such as "LowLevelUSB.LowLevelUSBScanner.ScanDevices() exception ..."
                // followed by the full exception, including its stack trace.
                m_last_error = string.Format(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "() exception {0}", e.ToString());
                throw;
            }
        }

      

    }
    
    /// <summary>
    /// Starts timing when constructed, so creating it marks the start point; ToString reports the
    /// time passed so far.
    /// </summary>
    class StopWatch : System.Diagnostics.Stopwatch
    {
        public StopWatch()
        {
            Start();
        }
        private double ElapsedSec()
        {
            // Dividing by 1000.0 keeps the fraction, e.g. 1500 ms gives 1.5.
            return ElapsedMilliseconds / 1000.0;
        }
        public override string ToString()
        {
            // Prints, for example, "1.5 s"; the decimal separator follows the current culture.
            return string.Format("{0} s", ElapsedSec());
        }
    }
    class StringUtility
    {
        //////////////////////////////////////////////////////////////////////////
        //  Buffer Hex Dumping
        //?XM_A?
        public string HexDump(byte[] buffer, bool show_ascii = false)
        {
            return HexDump(buffer, (uint)buffer.Length, show_ascii);
        }

        public string HexDump(byte[] buffer, uint length)
        {
            return HexDump(buffer, length, true);
        }

        //根據buffer中內?翞撯H辜b唸?,????
        public string HexDump(byte[] buffer, uint length, bool show_ascii) 
        {
            // Built by repeated concatenation, so the cost grows quadratically with long buffers.
            string msg = "";
            string msg_ascii = "";
            string msg_tmp;

            for (int i = 0; i < length; i++)
            {
                // Only printable ASCII from '!' to '~' is shown; a space and every control or high
                // byte become a blank in the ASCII part.
                if (buffer[i] >= 0x21 && buffer[i] <= 0x7E)
                {
                    msg_ascii = msg_ascii + (char)(buffer[i]);
                }
                else
                {
                    msg_ascii = msg_ascii + ' ';
                }
                // Each byte adds " 0x" and two uppercase hex digits, e.g. {0x41, 0x00} with
                // show_ascii gives "[A ] 0x41 0x00".
                msg = msg + " 0x" + BitConverter.ToString(buffer, i, 1);

            }

            if (show_ascii)
            {
                msg_tmp = "["; msg_tmp += msg_ascii; msg_tmp += "]"; msg_tmp += msg;
            }
            else
            {
                msg_tmp = msg;
            }

            return msg_tmp;
        }

        /////////////////////////////////////////////////////////////////////
        //?!?????  unicode 16-bit /ascii 8-bit

        public string ByteArray2String(byte[] buffer, uint offset, uint length)
        {
            //USB=window  傳輸是小端 0 1 2 3
            //BitConverter.ToChar 在window是小端
            //等同unicodeEncoding class

            string msg_read = "";
            uint n = 0; 
            for (n = 0; n < length; n += 2)
            {
                // Reads two bytes per character, low byte first on little-endian Windows, so
                // length counts bytes, not characters.
                char message = BitConverter.ToChar(buffer, (int)(offset + n));  //unicode
                msg_read += message;
            }

            // A buffer whose first character is NUL gives an empty string (see CleanString).
            msg_read = CleanString(msg_read);

            return msg_read;
        }

        public void String2ByteArrayUni(string in_string, byte[] buffer, uint offset, uint byte_to_write)
        {
            //the size of byte_to_write must be even
            //no zero terminator

            int i = 0;
            uint n = 0;

            for (i = 0; i < in_string.Length; i++)
            {
                // Copies both bytes of the UTF-16 code unit, e.g. "AB" with byte_to_write 6 gives
                // 41 00 42 00 00 00.
                Buffer.BlockCopy(BitConverter.GetBytes(in_string[i]), 0, buffer, (int)(offset + n), 2);
                n += 2;
                if (n >= byte_to_write)
                    break;
            }

            // Fills the rest of the field with zeros; when the string fills the field, no
            // terminator is written.
            while (n < byte_to_write)
            {
                buffer[offset + n] = 0;
                n += 1;
            }

        }



        //////////////////////////////////////////////////////////////////////////////
        // Convert Unicode(16bit) String to ASCII(8bit) Byte array
        //

        public void String2ByteArrayAnsi(string in_string, byte[] buffer, int offset, int byte_to_write, bool pad_with_zero)
        {
            System.Text.Encoding enc_dest = System.Text.ASCIIEncoding.ASCII;
            System.Text.Encoding enc_source = System.Text.UnicodeEncoding.Unicode;

            int bu_len = 0;

            byte[] source_bytes = enc_source.GetBytes(in_string);
            // Characters outside ASCII cannot be kept and are replaced by the encoding's fallback
            // character, '?'.
            byte[] dest_bytes =  System.Text.Encoding.Convert(enc_source, enc_dest, source_bytes);

            if (dest_bytes.Length > byte_to_write)
            {
                bu_len = byte_to_write;
            }
            else
            {
                bu_len = dest_bytes.Length;
            }

            // Copies at most byte_to_write bytes, so longer strings are cut off without any sign
            // to the caller.
            Buffer.BlockCopy(dest_bytes, 0, buffer, offset, bu_len);

            if (bu_len < byte_to_write)
            {
                // When padding is off, bytes past the copied text keep their old contents.
                if (pad_with_zero)                
                {
                    for (int n = 0; n < (byte_to_write - bu_len); n++)
                    {
                        buffer[offset + bu_len + n] = 0x00;
                    }
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Convert ASCII-8bit byte array to String with 16-bit unicode character
        public string ByteArray2StringAnsi(byte[] buffer, uint offset, uint length)
        {
            string msg_read = "";
            uint n = 0;
            for (n = 0; n < length; n++)
            {

                // Each byte becomes the character with the same code, so bytes 0x80 to 0xFF map to
                // Latin-1 code points.
                char message = (char)(buffer[offset + n]);  //Ascii
                msg_read += message;
            }

            msg_read = CleanString(msg_read);

            return msg_read;
        }

        //////////////////////////////////////////////////////////////////////////
        //  String/Hex conversion

        public string String2Hex(string uni_str)
        {
            System.Text.StringBuilder hex_message = new System.Text.StringBuilder();
            //for unicode only!?!?

            if (uni_str != null)
            {
                for (int index = 0; index < (uni_str.Length); index++)
                {
                    //改回unicode 16 bits
                    byte[] src_bytes = BitConverter.GetBytes(Convert.ToUInt16(uni_str[index]));

                    for (int n = 0; n < src_bytes.Length; n++)
                    {
                        // Produces four hex digits per character, low byte first, e.g. "A" gives
                        // "4100"; Hex2String reverses this.
                        hex_message.Append(BitConverter.ToString(src_bytes, n, 1));
                    }


                }
            }

            return hex_message.ToString();
        }

        public string Hex2String(string hex_str)
        {
            System.Text.StringBuilder String_Message = new System.Text.StringBuilder();
            byte[] bytes_array = new byte[2];

            // Each character uses four hex digits, so one to three leftover digits at the end are
            // ignored.
            int string_length = (int)hex_str.Length/4;
            for (int n = 0; n < string_length; n++)
            {
                string sub_string;
                
                //Little Endian
                sub_string = hex_str.Substring(n * 4, 2);
                // The first pair is the low byte, e.g. "4100" gives bytes 0x41, 0x00 and the
                // character 'A'.
                bytes_array[0] = Convert.ToByte(sub_string, 16);
                sub_string = hex_str.Substring(n * 4 + 2, 2);
                bytes_array[1] = Convert.ToByte(sub_string, 16);

                String_Message.Append(BitConverter.ToChar(bytes_array, 0));
            }

            return String_Message.ToString();

        }

        /////////////////////////////////////////////////
        public string Byte2Hex(byte[] buffer)
        {
            System.Text.StringBuilder hex_message = new System.Text.StringBuilder();

            if (buffer != null)
            {
                for (int n = 0; n < buffer.Length; n++)
                {
                    hex_message.Append(BitConverter.ToString(buffer, n, 1));
                }
            }

            return hex_message.ToString();
        }



        public byte[] Hex2Byte (string hex_str)
        {
            int byte_length;

            byte_length = hex_str.Length / 2;
            // An empty string or a single digit gives null rather than an empty array.
            if (byte_length == 0) return null;

            byte[] buffer = new byte[byte_length];


            for (int n = 0; n < byte_length; n++)
            {
                string tmp_string;
                // An odd trailing digit is dropped, e.g. "ABC" gives {0xAB}.
                tmp_string = hex_str.Substring(n * 2, 2);

                try
                {
                    buffer[n] = Convert.ToByte(tmp_string, 16);
                }
                catch (Exception)
                {
                    // Any pair that is not valid hex makes the whole result null.
                    return null;
                }

            }
            
            return buffer;
        }

        public bool MacStringToDeviceId(string mac_string, out ulong device_id)
        {
            
            device_id = 0;
            // Requires exactly 12 hex digits, i.e. 6 bytes.
            if (mac_string.Length != 12)
            {
                return false;
            }

            byte[] mac_bytes = Hex2Byte(mac_string);
            if (mac_bytes == null)
            {
                return false;
            }

            // The first byte of the text lands in the lowest byte, e.g. "0A1B2C3D4E5F" gives
            // 0x5F4E3D2C1B0A.
            device_id = ((ulong)mac_bytes[5] << 40) +
                        ((ulong)mac_bytes[4] << 32) +
                        ((ulong)mac_bytes[3] << 24) +
                        ((ulong)mac_bytes[2] << 16) +
                        ((ulong)mac_bytes[1] << 8) +
                        (ulong)((mac_bytes[0]));
            return true;
        }



        public string DeviceIdToMacString(ulong device_id)
        {
            // On a little-endian machine id_bytes[0] is the lowest byte, so 0x5F4E3D2C1B0A gives
            // back "0A1B2C3D4E5F"; the top two bytes of the ulong are not printed.
            byte[] id_bytes = BitConverter.GetBytes(device_id);
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
                        id_bytes[0],
                        id_bytes[1],
                        id_bytes[2],
                        id_bytes[3],
                        id_bytes[4],
                        id_bytes[5]);

        }

        //////////////////////////////////////////////////////////////////////////
        //Clean the received/readout strings

        public string CleanString(string name)
        {
            string name_cleaned="";
            // Trims both NUL and space from both ends, e.g. "AB\0\0" becomes "AB".
            char[] trim_char = { (char)0x00, ' ' };
            if (name != "")
            {
                // A string that starts with NUL is treated as empty, even if text follows it.
                if (name[0] != 0x00)
                {
                    name_cleaned = name.Trim(trim_char);
                }
                else
                {
                    name_cleaned = "";
                }
            }
            else name_cleaned = "";

            return name_cleaned;
        }


    }
}
