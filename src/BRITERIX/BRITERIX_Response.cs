/*
 * Parses a received BRITERIX response frame into checked, typed fields and builds a Windows Forms
 * view of them. The constructor copies the raw bytes, takes the payload length from byte 6 and the
 * status from byte 10, and finds the two checksum bytes after the payload. It then calls
 * CheckAndParse, which verifies the checksum and, for a zero status, picks a parser by command
 * byte and, for commands 0x2D and 0x37, by the subcommand byte at offset 11. Parsed values go into
 * private fields exposed through read-only properties, and m_Valid records whether every length
 * and bounds check passed. DecodeFrame later builds a form from those same fields: a common
 * header, then per-command rows from Decode_Details for valid frames only. All Decode_ helpers
 * share the cursor pair m_DecodeForm_xPos and m_DecodeForm_yPos, reading and advancing it, so rows
 * appear in the order the helpers are called.
 */
using System;
using System.Text;
using Utilities;
using L2PUMB_Common;

namespace BRITERIX
{
    /// <summary>
    /// Response side of a BRITERIX frame. The base constructor receives both addresses from bytes 2
    /// to 5, the command from byte 8 and byte 9 straight from the raw frame; this class adds the
    /// interpretation of status, payload and checksum.
    /// </summary>
    public class BRITERIX_Response : BRITERIX_Frame
    {
        /// <summary>
        /// Plain holder for one channel description from a 0x2D/0x30 reply. CheckAndParse fills
        /// every field and always sets ChannelGroup to 0. The instance the constructor creates has
        /// null MinValue and MaxValue until a valid reply supplies them.
        /// </summary>
        public class BRITERIX_ChannelInfo
        {
            public ushort Channel;
            public byte ChannelGroup;
            public string Name;
            public string UnitName;
            public byte MeasureType;
            public byte DataType;
            /// <summary>
            /// Both limits use the channel's DataType, and each takes
            /// L2PUMB_DataType.GetSize(DataType) bytes in the frame.
            /// </summary>
            public L2PUMB_DataValue MinValue;
            public L2PUMB_DataValue MaxValue;
        }

        /// <summary>
        /// Kept only for callers to set and read; nothing in the parsing or display code here reads
        /// or writes it.
        /// </summary>
        private int m_ResponseTime = 0;
        public int ResponseTime
        {
            get { return m_ResponseTime; }
            set { m_ResponseTime = value; }
        }

        /// <summary>
        /// Always BRITERIX_PinCode(0) after construction, because no parse path assigns it.
        /// </summary>
        private BRITERIX_PinCode m_PinCode;
        public BRITERIX_PinCode PinCode { get { return m_PinCode; } }

        private byte m_SWVersion;
        public byte SWVersion { get { return m_SWVersion; } }

        private byte m_HWVersion;
        public byte HWVersion { get { return m_HWVersion; } }

        private byte m_BLVersion;
        public byte BLVersion { get { return m_BLVersion; } }
        
        /// <summary>
        /// Status byte from offset 10. A non-zero value makes CheckAndParse return before any
        /// command-specific parsing, so the other fields keep their constructor defaults.
        /// </summary>
        private byte m_Status;
        public byte Status { get { return m_Status; } }

        /// <summary>
        /// An empty array by default and replaced only by a valid 0x2D/0x16 reply, so callers can
        /// iterate it without a null check.
        /// </summary>
        private ushort[] m_ChannelList;
        public ushort[] ChannelList { get { return m_ChannelList; } }

        private String m_DeviceName;
        public string DeviceName { get { return m_DeviceName; } }

        /// <summary>
        /// Unlike DeviceName, the constructor does not initialise this field, so it stays null
        /// unless a valid 0x2D/0x11 reply was parsed.
        /// </summary>
        private String m_DeviceDescription;
        public string DeviceDescription { get { return m_DeviceDescription; } }

        private BRITERIX_ChannelInfo m_ChannelInfo;
        public BRITERIX_ChannelInfo ChannelInfo { get { return m_ChannelInfo; } }

        /// <summary>
        /// Starts as L2PUMB_DataValue(0). Only a 0x23 reply whose value fits in four bytes and lies
        /// within the frame replaces it.
        /// </summary>
        private L2PUMB_DataValue m_ChannelValue;
        public L2PUMB_DataValue ChannelValue { get { return m_ChannelValue; } }
        
        /// <summary>
        /// Empty unless a 0x21 reply was parsed; it then holds exactly the number of bytes
        /// announced at offset 13.
        /// </summary>
        private byte[] m_ConfigValue;
        public byte[] ConfigValue { get { return m_ConfigValue; } }

        /// <summary>
        /// Channel number shared by two commands: 0x23 reads it at offset 11, 0x2D/0x30 at offset
        /// 12. It is 0 for every other reply.
        /// </summary>
        private ushort m_Channel;
        public ushort Channel { get { return m_Channel; } }

        /// <summary>
        /// Text of a 0x2A reply: the payload without its first byte, decoded with the platform's
        /// default text encoding. Any other command yields an empty string.
        /// </summary>
        public String MonitorResponse
        {
            get
            {
                if (m_Cmd == 0x2A)
                {
                    byte[] Data = new byte[Payload.Length - 1];
                    // Payload byte 0 is skipped. With a 6-byte payload, the string is built from
                    // the 5 bytes at payload positions 1 to 5.
                    Buffer.BlockCopy(Payload, 1, Data, 0, Data.Length);
                    return System.Text.Encoding.Default.GetString(Data);
                }
                return "";
            }
        }

        /* ----------------------------------------------------------------------------
         * Constructor
         */
        public BRITERIX_Response(ref byte[] rawFrame, L2PUMB_FrameControl FrameControl, String Name = "", byte FrameSize = 0)
           : base(new BRITERIX_Address(rawFrame[3], rawFrame[2], true), new BRITERIX_Address(rawFrame[5], rawFrame[4], true), rawFrame[8], (byte)(0), (byte)(rawFrame[9]), Name, L2PUMB_FrameType.Frametype_Response, FrameControl)
        {
            // A non-zero FrameSize limits the copy to the first FrameSize bytes, so trailing bytes
            // in a larger receive buffer are dropped; zero copies the whole array. FrameSize must
            // not exceed rawFrame.Length, or the BlockCopy below throws. Every later offset
            // indexes into this private copy, not the caller's array.
            if (FrameSize == 0)
                m_rawFrame = new byte[rawFrame.Length];
            else
                m_rawFrame = new byte[FrameSize];

            Buffer.BlockCopy(rawFrame, 0, m_rawFrame, 0, m_rawFrame.Length);
            // Byte 6 is the length field, and the payload length used everywhere is that value
            // minus 2. The payload starts at offset 11, right after the status byte. For example,
            // a length byte of 7 gives a 5-byte payload at offsets 11 to 15.
            m_PayloadLength = m_rawFrame[6];
            m_PayloadLength -= 2;

            // Defaults are set before any validity check, so these properties return defined
            // values even when the frame is rejected just below or by CheckAndParse.
            m_PinCode = new BRITERIX_PinCode(0);
            m_ChannelList = new ushort[0];
            m_ChannelInfo = new BRITERIX_ChannelInfo();
            m_DeviceName = "";
            m_ConfigValue = new byte[0];
            m_ChannelValue = new L2PUMB_DataValue(0);

            // Status is read before the length test, so it is available even for a frame that
            // turns out to be too short.
            m_Status = m_rawFrame[10];
            m_Channel = 0;

            m_HWVersion = 0;
            m_SWVersion = 0;
            m_BLVersion = 0;

            // The two checksum bytes sit straight after the payload, at offsets 11 +
            // m_PayloadLength and 12 + m_PayloadLength. With 5 payload bytes that is offsets 16
            // and 17. A length byte that points past the end of the copied frame makes the frame
            // invalid before the checksum is ever checked.
            if (m_PayloadLength + 12 >= m_rawFrame.Length)
            {
                m_Valid = false;
                return;
            }
            // The received checksum bytes are also kept in m_rawFrameCRC. CheckCRC reads the same
            // two bytes straight from m_rawFrame.
            m_rawFrameCRC = new byte[2] { m_rawFrame[m_PayloadLength + 11],
                                          m_rawFrame[m_PayloadLength + 12] };

            // Runs only after both checksum offsets are known to lie inside the frame, which
            // CheckCRC relies on when it indexes them.
            CheckAndParse();
        }

        /* ----------------------------------------------------------------------------
         * Slave-specific frame parsing (must return false for master)
         */
        protected virtual bool CheckAndParse_Hook()
        {
            // The base behaviour declines every frame, so CheckAndParse always falls through to
            // its own command switch. An override that returns true takes over parsing completely.
            // CheckAndParse then returns with m_Valid still true from the checksum, and the switch
            // below does not run.
            return false;
        }
        /// <summary>
        /// Decides validity in stages: checksum, then status, then the derived-class hook, then
        /// per-command length and bounds checks. The command switch starts from m_Valid = false,
        /// and each case sets it true only when its checks pass. A command case without a length
        /// check therefore stays invalid, and no unchecked data is reported as valid.
        /// </summary>
        private bool CheckAndParse()
        {
            m_Valid = CheckCRC();
            if (true != m_Valid)
                return m_Valid;

            // A non-zero status with a matching checksum still counts as valid, but the payload is
            // not parsed. DecodeFrame later shows such a frame as an error, except for command
            // 0x26.
            if (0 != m_Status)
                return m_Valid;
            if (CheckAndParse_Hook())
                return m_Valid;

            // Reset so that each case below must prove the frame valid on its own.
            m_Valid = false;

            switch (m_Cmd)
            {
                // Only the exact payload length of 2 is checked; nothing is extracted from the
                // payload.
                case 0x25:  // Response for Reset Frame
                    m_Name = "Reset Response";
                    if (2 == m_PayloadLength)
                    {
                        m_Valid = true;
                    }
                    break;

                // Validity needs a 2-byte payload, which means a length byte of 4. The last-status
                // byte at offset 11 is read later by Decode_StatusFrame, not here.
                case 0x26:  // Response for StatusFrame
                    m_Name = "Status Frame Response";

                    if (2 == m_PayloadLength)
                    {
                        m_Valid = true;
                    }
                    break;

                // Any payload of at least one byte is accepted. Its text is not stored;
                // MonitorResponse decodes it on demand.
                case 0x2A:  // Response for MonitorFrame
                    m_Name = "Monitor Response";
                    if (1 <= m_PayloadLength)
                    {
                        m_Valid = true;
                    }
                    break;

                // Layout: payload from offset 11, a data-length byte at offset 13, then the
                // configuration bytes from offset 14. The copy is bounded by the end of the frame,
                // not by the payload length. With a length byte of 6, bytes 14 to 19 are copied,
                // so the frame must hold at least 20 bytes or the reply is marked invalid.
                case 0x21:  // Response for Get Config Frame
                    m_Name = "Read Configuration Response";
                    if (4 <= m_PayloadLength)
                    {
                        m_Valid = true;
                    }

                    if (true == m_Valid)
                    {
                        byte Data_Length = m_rawFrame[13];
                        if (HasFrameData(14, Data_Length))
                        {
                            m_ConfigValue = new byte[Data_Length];
                            Buffer.BlockCopy(m_rawFrame, 14, m_ConfigValue, 0, Data_Length);
                        }
                        else
                        {
                            m_Valid = false;
                        }
                    }
                    break;
                // Exactly one payload byte is required, and nothing is extracted.
                case 0x22:  // Response for Write Config Frame
                    m_Name = "Write Configuration Response";

                    if (1 == m_PayloadLength)
                    {
                        m_Valid = true;
                    }
                    break;
                // Only the name is set. m_Valid keeps the false from the reset above, so
                // DecodeFrame shows this reply as an invalid frame.
                case (byte)0xF0:  // Response for Write Config Frame with PIN
                    m_Name = "Write Configuration (with PIN) Response";
                    break;
                // The payload must be longer than 2 bytes. Layout: channel at offsets 11 and 12,
                // data type at 13, value from 14.
                case 0x23:  // Response for Get Chan Data
                    m_Name = "Get Channel Data Response";
                    if (2 < m_PayloadLength)
                    {
                        m_Valid = true;
                    }

                    if (true == m_Valid)
                    {
                        // BitConverter uses the host's byte order; on a little-endian host, byte
                        // 11 is the low byte of the channel number.
                        m_Channel = BitConverter.ToUInt16(m_rawFrame, 11);

                        // The value buffer is always four bytes long. A type larger than that is
                        // rejected, and a smaller value leaves the upper buffer bytes at zero.
                        byte[] Value = new byte[4];
                        // ToChar reads bytes 13 and 14. The cast keeps only the low-order byte,
                        // which on a little-endian host is byte 13.
                        byte DataType = (byte)BitConverter.ToChar(m_rawFrame, 13);
                        int Size = (int)L2PUMB_DataType.GetSize(DataType);
                        // Example: a type of size 2 needs bytes 14 and 15 inside the frame, so the
                        // frame must be at least 16 bytes long.
                        if (Size <= Value.Length && HasFrameData(14, Size))
                        {
                            Buffer.BlockCopy(m_rawFrame, 14, Value, 0, Size);
                        
                            m_ChannelValue = new L2PUMB_DataValue(DataType, Value);
                        }
                        else
                        {
                            m_Valid = false;
                        }
                    }
                    break;
                // The byte at offset 11 is stored in Subcommand, which Decode_Details routes on
                // later. Init replies (0x01) need a 4-byte payload, and transfer replies (0x10)
                // need a 2-byte payload. Any other subcommand leaves the frame invalid and keeps
                // whatever name the base constructor set.
                case 0x37: // Firmware Update
                    {
                        Subcommand = m_rawFrame[11];
                        switch (Subcommand)
                        {
                            case 0x01:
                                m_Name = "Firmware Update-Init Response";
                                if (Subcommand == m_rawFrame[11] && m_PayloadLength == 4)
                                {
                                    m_Valid = true;
                                }
                                break;
                            case 0x10:
                                m_Name = "Firmware Update-TX Response";
                                if (Subcommand == m_rawFrame[11] && m_PayloadLength == 2)
                                {
                                    m_Valid = true;
                                }
                                break;
                        }
                        break;
                    }
                // Needs a payload of exactly 5 bytes, with the hardware version at offset 11 and
                // the software version at offset 12. The remaining payload bytes are not read.
                case 0x20:  // Response for Get HW/SW Version
                    m_Name = "Get HW/SW-Version Request";

                    if (5 == m_PayloadLength)
                    {
                        m_Valid = true;
                    }

                    if (true == m_Valid)
                    {
                        m_HWVersion = m_rawFrame[11];
                        m_SWVersion = m_rawFrame[12];
                    }
                    break;
                // A shared check comes first: any payload of at least 3 bytes makes the reply
                // valid, and each subcommand may then withdraw that with its own checks.
                // Subcommands 0x40 and 0x17 add no checks of their own, so the length alone
                // decides them. A subcommand not listed below also stays valid but keeps the name
                // set by the base constructor.
                case (byte)0x2D:
                    if (3 <= m_PayloadLength)
                    {
                        m_Valid = true;
                    }

                    // Stored in Subcommand so that Decode_Details dispatches on the same value
                    // CheckAndParse used.
                    Subcommand = m_rawFrame[11];
                    switch (Subcommand)
                    {
                        case 0x10:
                            m_Name = "Get Device-Name Request";
                            // The name is a fixed 40-byte field at offsets 12 to 51, so the frame
                            // must hold at least 52 bytes. The bytes are decoded as ASCII without
                            // trimming, so padding bytes stay in the string, and bytes above 0x7F
                            // become '?'.
                            if (m_Valid && !HasFrameData(12, 40))
                            {
                                m_Valid = false;
                            }
                            if (m_Valid)
                            {
                                byte[] Data = new byte[40];
                                Buffer.BlockCopy(m_rawFrame, 12, Data, 0, 40);
                                m_DeviceName = System.Text.Encoding.ASCII.GetString(Data);
                            }
                            break;
                        case 0x11:
                            m_Name = "Get Device-Description Request";
                            // Same fixed 40-byte layout at offset 12 as the device name, stored in
                            // its own field.
                            if (m_Valid && !HasFrameData(12, 40))
                            {
                                m_Valid = false;
                            }
                            if (m_Valid)
                            {
                                byte[] Data = new byte[40];
                                Buffer.BlockCopy(m_rawFrame, 12, Data, 0, 40);
                                m_DeviceDescription = System.Text.Encoding.ASCII.GetString(Data);
                            }
                            break;

                        case 0x12:
                            m_Name = "Get HW/SW-Version Request"; 

                            // The payload must be exactly 5 bytes long. The versions are at
                            // bytes 12 and 13, after the subcommand byte.
                            if (5 != m_PayloadLength)
                            {
                                m_Valid = false;
                            }

                            if (true == m_Valid)
                            {
                                m_HWVersion = m_rawFrame[12];
                                m_SWVersion = m_rawFrame[13];
                            }
                            break;
                        case 0x13:
                            m_Name = "Get Extended Version Information";

                            // The extended version block is 13 bytes at offset 12, so the payload
                            // is 15 bytes counted from offset 11, allowing for the two leading
                            // bytes. Any other length makes the reply invalid.
                            if (15 != m_PayloadLength)
                            {
                                m_Valid = false;
                            }

                            if (m_Valid)
                            {
                                byte[] Data = new byte[13];
                                Buffer.BlockCopy(m_rawFrame, 12, Data, 0, 13);
                                // Decode_GetExtVersion reads this field back for display.
                                m_ExtVersionInfo = new BRITERIX_ExtVersionInfo(Data);
                            }
                            break;

                        case 0x30:
                            m_Name = "Get Channel-Info Request";

                            // The fixed part is 39 bytes: 2 for the channel, 20 for the name, 15
                            // for the unit, 1 for the measure type and 1 for the data type.
                            // Offsets 12 to 50 must therefore exist.
                            if (m_Valid && !HasFrameData(12, 2 + 20 + 15 + 1 + 1))
                            {
                                m_Valid = false;
                            }

                            if (m_Valid)
                            {
                                // RawFramePos walks the fields in wire order. After the fixed part
                                // it stands at 51, where the minimum value starts.
                                int RawFramePos = 12;

                                m_Channel = BitConverter.ToUInt16(m_rawFrame, RawFramePos);
                                RawFramePos += 2;

                                m_ChannelInfo = new BRITERIX_ChannelInfo();
                                m_ChannelInfo.Channel = m_Channel;
                                m_ChannelInfo.ChannelGroup = 0; // Not implemented, at the moment.
                                
                                byte[] Name_Data = new byte[20];
                                Buffer.BlockCopy(m_rawFrame, RawFramePos, Name_Data, 0, Name_Data.Length);
                                // Name and unit are fixed-width ASCII fields decoded without
                                // trimming, so padding stays in the text.
                                m_ChannelInfo.Name = System.Text.Encoding.ASCII.GetString(Name_Data);
                                RawFramePos += 20;

                                Name_Data = new byte[15];
                                Buffer.BlockCopy(m_rawFrame, RawFramePos, Name_Data, 0, Name_Data.Length);
                                m_ChannelInfo.UnitName = System.Text.Encoding.ASCII.GetString(Name_Data);
                                RawFramePos += 15;
                                                                
                                m_ChannelInfo.MeasureType = m_rawFrame[RawFramePos];
                                RawFramePos += 1;

                                byte DataType = m_rawFrame[RawFramePos];
                                m_ChannelInfo.DataType = DataType;
                                RawFramePos += 1;

                                // Minimum and maximum follow back to back, each GetSize(DataType)
                                // bytes long. For a 4-byte type, the minimum is bytes 51 to 54 and
                                // the maximum bytes 55 to 58, so the frame needs at least 59
                                // bytes. A shorter frame makes the whole reply invalid even though
                                // the fixed fields were already stored.
                                if (HasFrameData(RawFramePos, 2 * (int)L2PUMB_DataType.GetSize(DataType)))
                                {
                                    byte[] Value_Data = new byte[(int)L2PUMB_DataType.GetSize(DataType)];
                                    Buffer.BlockCopy(m_rawFrame, RawFramePos, Value_Data, 0, Value_Data.Length);
                                    m_ChannelInfo.MinValue = new L2PUMB_DataValue(DataType, Value_Data);
                                    RawFramePos += (int)L2PUMB_DataType.GetSize(DataType);

                                    Buffer.BlockCopy(m_rawFrame, RawFramePos, Value_Data, 0, Value_Data.Length);
                                    m_ChannelInfo.MaxValue = new L2PUMB_DataValue(DataType, Value_Data);
                                    RawFramePos += (int)L2PUMB_DataType.GetSize(DataType);
                                }
                                else
                                {
                                    m_Valid = false;
                                }
                            }
                            break;

                        // Reads the single version byte at offset 12. The shared 3-byte minimum
                        // places offset 12 inside the payload of any valid reply.
                        case 0x40:
                            m_Name = "Get Bootloader Verison Response";
                            m_BLVersion = m_rawFrame[12];
                            break;
                            
                        case 0x16:
                            m_Name = "Get Available Channels Response";

                            // Layout: a count byte at offset 12, then that many 16-bit channel
                            // numbers from offset 13. The index 11 + 2 * (i + 1) equals 13 + 2 *
                            // i. With a count of 3, the channels are at 13, 15 and 17, and the
                            // frame must hold at least 19 bytes.
                            if (m_Valid)
                            {
                                byte c = m_rawFrame[12];
                                if (HasFrameData(13, 2 * c))
                                {
                                    m_ChannelList = null;
                                    m_ChannelList = new ushort[c];
                                
                                    for (int i = 0; i < c; ++i)
                                    {
                                        m_ChannelList[i] = BitConverter.ToUInt16(m_rawFrame, 11 + (2 * (i + 1)));
                                    }
                                }
                                else
                                {
                                    m_Valid = false;
                                }
                            }
                            break;

                        // Only the name is set; nothing is parsed, and validity comes from the
                        // shared length check alone.
                        case 0x17:
                            m_Name = "Get Channel Groups";
                            break;
                    }
                    break;
                // Unknown commands are named but stay invalid from the reset above.
                default:
                    m_Name = "UNKNOWN Response";
                    break;
            }

            return m_Valid;
        }
        /// <summary>
        /// Compares the checksum from the base class's CalcCRC with the two bytes right after the
        /// payload, first byte against first byte. The constructor has already confirmed that both
        /// offsets lie inside m_rawFrame.
        /// </summary>
        private bool CheckCRC()
        {
            byte[] crc = CalcCRC();
            if (crc[0] == m_rawFrame[m_PayloadLength + 11]
             && crc[1] == m_rawFrame[m_PayloadLength + 12])
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Bounds test used before each variable-length or fixed-block read: true when count bytes
        /// starting at offset all lie inside m_rawFrame. Example: HasFrameData(12, 40) is true on a
        /// 52-byte frame (12 + 40 = 52) and false on a 51-byte one. A count of zero at offset
        /// Length is also true.
        /// </summary>
        private bool HasFrameData(int offset, int count)
        {
            return offset >= 0 && count >= 0 && offset + count <= m_rawFrame.Length;
        }

        /// <summary>
        /// Builds a separate form holding only a bold "TIMEOUT" label at its top-left corner.
        /// Because it is static, it needs no frame and uses none of the instance layout cursor.
        /// </summary>
        public static System.Windows.Forms.Form Decode_Timeout()
        {
            System.Windows.Forms.Form DecodeForm = new System.Windows.Forms.Form();
            System.Windows.Forms.Label l;
            int x, y;

            x = 0;
            y = 0;

            l = new System.Windows.Forms.Label();
            l.Text = "TIMEOUT";
            l.Font = new System.Drawing.Font(l.Font, System.Drawing.FontStyle.Bold);
            l.Width = 280;
            l.Location = new System.Drawing.Point(x, x);
            y += 30;
            DecodeForm.Controls.Add(l);

            return DecodeForm;
        }
        /// <summary>
        /// Any earlier form from this response is closed and dropped first, so this object keeps at
        /// most one decode form. The form sizes itself to its controls, so the rows only need
        /// positions and no explicit form size.
        /// </summary>
        public override System.Windows.Forms.Form DecodeFrame()
        {
            System.Windows.Forms.Label l,l1,l2,l3,l4;
            System.Windows.Forms.TextBox t, t1, t2, t3, t4;
           
            if (null != DecodeForm)
            {
                DecodeForm.Close();
                DecodeForm = null;
            }
            DecodeForm = new System.Windows.Forms.Form();
            DecodeForm.AutoSize = true;
            DecodeForm.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

            // Resets the layout cursor. Every helper below places its control at this position and
            // then moves it along.
            m_DecodeForm_xPos = 0;
            m_DecodeForm_yPos = 0;

            // Header row: the name chosen by CheckAndParse, or the name from the base constructor
            // for replies whose case sets none.
            l = new System.Windows.Forms.Label();
            l.Text = m_Name;
            l.Font = new System.Drawing.Font(l.Font, System.Drawing.FontStyle.Bold);
            l.Width = 280;
            l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(l);
            DecodeForm_NewLine();

            l1 = new System.Windows.Forms.Label();
            l1.Text = "Status";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(l1);

            // Status row: the raw byte in a narrow box, followed by its text from
            // L2P_Status.LookupStatus.
            t2 = new System.Windows.Forms.TextBox();
            t2.Text = Convert.ToString(m_Status);
            t2.ReadOnly = true;
            t2.Width = 40;
            t2.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t2.Size.Width + 5;
            DecodeForm.Controls.Add(t2);

            t = new System.Windows.Forms.TextBox();
            t.Text = L2P.L2P_Status.LookupStatus(m_Status);
            t.ReadOnly = true;
            t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t.Width = 280;
            DecodeForm.Controls.Add(t);
            DecodeForm_NewLine();

            l2 = new System.Windows.Forms.Label();
            l2.Text = "From";
            l2.Width = 80;
            l2.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(l2);

            t1 = new System.Windows.Forms.TextBox();
            // Each address is shown as four hex digits of its raw 16-bit form; for example, a raw
            // address of 258 appears as 0102.
            t1.Text = String.Format("{0:X4}", m_From.GetRawAddressUInt16());
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t1.Width = 40;
            DecodeForm.Controls.Add(t1);
            DecodeForm_NewLine();

            l3 = new System.Windows.Forms.Label();
            l3.Text = "To";
            l3.Width = 80;
            l3.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(l3);

            t3 = new System.Windows.Forms.TextBox();
            t3.Text = String.Format("{0:X4}", m_To.GetRawAddressUInt16());
            t3.ReadOnly = true;
            t3.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t3.Width = 40;
            DecodeForm.Controls.Add(t3);
            DecodeForm_NewLine();

            l4 = new System.Windows.Forms.Label();
            l4.Text = "Payload";
            l4.Width = 80;
            l4.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(l4);

            t4 = new System.Windows.Forms.TextBox();
            // The payload bytes are shown for every frame, whether or not it is valid.
            t4.Text = Utils.ByteArrayToString(Payload);
            t4.ReadOnly = true;
            t4.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t4.Width = 200;
            DecodeForm.Controls.Add(t4);
            DecodeForm_NewLine();

            // The order of checks matters. An error status is reported before validity because
            // CheckAndParse leaves such frames valid but unparsed. Command 0x26 is exempt, so a
            // status-frame reply with a non-zero status still gets its detail rows.
            if ((0 != m_Status) && (0x26 != m_Cmd))
            {
                Decode_Error("Invalid/Unrecognized Response");
                return DecodeForm;
            }
            else if (false == Valid)
            {
                Decode_Error("Invalid frame");
                return DecodeForm;
            }
            else
            {
                Decode_Details();
            }
            return DecodeForm;
        }
        /// <summary>
        /// Adds the per-command rows under the header. It is virtual, so a derived class can handle
        /// further commands. DecodeFrame calls it only for valid frames, so each helper can read
        /// the fields CheckAndParse filled for that command. Commands and subcommands not listed,
        /// such as 0x25, 0x2D/0x17 or 0x37/0x10, show only the header.
        /// </summary>
        protected virtual void Decode_Details()
        {
            switch (m_Cmd)
            {
                case 0x26:
                    Decode_StatusFrame();
                    break;
                case 0x23:
                    Decode_GetChannelData();
                    break;
                case 0x20:
                    Decode_GetFwHwVersion();
                    break;
                case (byte)0x2D:
                    switch (Subcommand)
                    {
                        case 0x10:
                            Decode_GetDeviceName();
                            break;
                        case 0x11:
                            Decode_GetDeviceDescription();
                            break;
                        case 0x16:
                            Decode_GetAvailableChannels();
                            break;
                        case 0x12:
                            Decode_GetHWSWVersion();
                            break;
                        case 0x13:
                            Decode_GetExtVersion();
                            break;
                        case 0x30:
                            Decode_ChannelInfo();
                            break;
                        case 0x40:
                            Decode_BLVersion();
                            break;
                    }
                    break;
                case 0x37:
                    switch(Subcommand)
                    {
                        case 0x01:
                            Decode_FWUpdateInitFrame();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Two rows for command 0x20: the hardware version, then the software version on a new
        /// line, each a label followed by a read-only box.
        /// </summary>
        private void Decode_GetFwHwVersion()
        {
            System.Windows.Forms.Label l;
            System.Windows.Forms.TextBox t;
            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;

            l = new System.Windows.Forms.Label();
            l.Text = "HW Version";
            l.Width = 80;
            l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l.Size.Width + 5;
            DecodeForm.Controls.Add(l);

            t = new System.Windows.Forms.TextBox();
            t.Text = m_HWVersion.ToString();
            t.Width = 180;
            t.ReadOnly = true;
            t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(t);
            DecodeForm_NewLine();

            l1 = new System.Windows.Forms.Label();
            l1.Text = "SW Version";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Size.Width + 5;
            DecodeForm.Controls.Add(l1);

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = m_SWVersion.ToString();
            t1.Width = 180;
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t1.Size.Width + 5;
            DecodeForm.Controls.Add(t1);
        }
        /// <summary>
        /// One row for 0x2D/0x10, showing the 40-character name exactly as parsed, padding
        /// included.
        /// </summary>
        private void Decode_GetDeviceName()
        {
            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;

            l1 = new System.Windows.Forms.Label();
            l1.Text = "Device Name";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Size.Width + 5;
            DecodeForm.Controls.Add(l1);

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = m_DeviceName;
            t1.Width = 180;
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t1.Size.Width + 5;
            DecodeForm.Controls.Add(t1);
        }
        /// <summary>
        /// One row for 0x2D/0x11, showing the text CheckAndParse stored.
        /// </summary>
        private void Decode_GetDeviceDescription()
        {
            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;

            l1 = new System.Windows.Forms.Label();
            l1.Text = "Device Description";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Size.Width + 5;
            DecodeForm.Controls.Add(l1);

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = m_DeviceDescription;
            t1.Width = 180;
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t1.Size.Width + 5;
            DecodeForm.Controls.Add(t1);
        }
        /// <summary>
        /// Adds a read-only message box at the current cursor and moves the cursor right by its
        /// width plus a 5-pixel gap, without starting a new line.
        /// </summary>
        private void Decode_Error(string ErrorMsg = "Invalid/Unrecognized Response")
        {
            System.Windows.Forms.TextBox t1;
            t1 = new System.Windows.Forms.TextBox();
            t1.Text = ErrorMsg;
            t1.Width = 180;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t1.ReadOnly = true;
            m_DecodeForm_xPos = m_DecodeForm_xPos + t1.Size.Width + 5;
            DecodeForm.Controls.Add(t1);
        }
        /// <summary>
        /// One row for command 0x26: the last-status byte at offset 11, shown both as a number and
        /// as text from L2P_Status.LookupStatus.
        /// </summary>
        private void Decode_StatusFrame()
        {
            System.Windows.Forms.Label l;
            System.Windows.Forms.TextBox t;
            System.Windows.Forms.TextBox t1;

            // Last Status
            byte LastStatus = m_rawFrame[11];

            l = new System.Windows.Forms.Label();
            l.Text = "Last Status";
            l.Width = 80;
            l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            DecodeForm.Controls.Add(l);

            // A length byte below 4 means no last-status byte follows, so placeholders are shown
            // instead of byte 11.
            if (m_rawFrame[6] < 4)
            {
                t = new System.Windows.Forms.TextBox();
                t.Text = "---";
            }
            else
            {
                t = new System.Windows.Forms.TextBox();
                t.Text = Convert.ToString(LastStatus);
            }
            t.ReadOnly = true;
            t.Width = 40;
            t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t.Size.Width + 5;
            DecodeForm.Controls.Add(t);

            // Same length test as above. A status-0 reply passes CheckAndParse only with a length
            // byte of 4 (a 2-byte payload), so it always shows both values. An error-status reply
            // with a length byte of 2 shows placeholders instead.
            if (m_rawFrame[6] < 4)
            {
                t1 = new System.Windows.Forms.TextBox();
                t1.Text = "---";
            }
            else
            {
                t1 = new System.Windows.Forms.TextBox();
                t1.Text = L2P.L2P_Status.LookupStatus(LastStatus);
            }
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t1.Width = 180;
            DecodeForm.Controls.Add(t1);
        }
        /// <summary>
        /// One row for command 0x23: the channel number as "#n", the data-type name and the value
        /// string. A frame of 10 bytes or fewer gets the error box instead.
        /// </summary>
        private void Decode_GetChannelData()
        {
            if (m_rawFrame.Length <= 10)
            {
                Decode_Error("Invalid/Unrecognized Response");
                return;
            }

            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;
            System.Windows.Forms.TextBox t2;

            l1 = new System.Windows.Forms.Label();
            l1.Text = string.Format("#{0:d}", m_Channel);
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(l1);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Width + 5;

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = L2PUMB_DataType.GetName(m_ChannelValue.GetType());
            t1.Width = 40;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(t1);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t1.Width + 5;

            t2 = new System.Windows.Forms.TextBox();
            t2.Text = m_ChannelValue.GetString(false);
            t2.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(t2);
            m_DecodeForm_xPos = m_DecodeForm_xPos + t2.Width + 5;
        }

        /// <summary>
        /// Nine rows, one per field of m_ExtVersionInfo. Each row is built in its own block so that
        /// the names l and t can be reused. The only caller, Decode_Details, reaches it for a valid
        /// 0x2D/0x13 reply, and parsing such a reply in this class assigns m_ExtVersionInfo.
        /// </summary>
        private void Decode_GetExtVersion()
        {
            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Laufende Nummer";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.LfdNr.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "MM/JJ";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.MMJJ.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Projekt";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.Projekt.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Stüli";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.Stueli.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Splan";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.Splan.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Hardware";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.Hardware.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Software";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.Software.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "E2Version";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.E2Version.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                System.Windows.Forms.Label l;
                l = new System.Windows.Forms.Label();
                l.Text = "Geräteversion";
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                System.Windows.Forms.TextBox t;
                t = new System.Windows.Forms.TextBox();
                t.Text = m_ExtVersionInfo.DevVersion.ToString();
                t.Width = 80;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }
        }


        /// <summary>
        /// Two rows for 0x2D/0x12, showing the versions read from offsets 12 and 13 rather than
        /// from 11 and 12 as for command 0x20.
        /// </summary>
        private void Decode_GetHWSWVersion()
        {
            System.Windows.Forms.Label l;
            System.Windows.Forms.TextBox t;
            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;

            l = new System.Windows.Forms.Label();
            l.Text = "HW-Version";
            l.Width = 80;
            l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(l);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

            t = new System.Windows.Forms.TextBox();
            t.Text = m_HWVersion.ToString();
            t.Width = 80;
            t.ReadOnly = true;
            t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(t);
            DecodeForm_Pos_Tab();
            DecodeForm_NewLine();

            l1 = new System.Windows.Forms.Label();
            l1.Text = "SW-Version";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(l1);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Width + 5;

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = m_SWVersion.ToString();
            t1.Width = 80;
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(t1);
            DecodeForm_Pos_Tab();
            DecodeForm_NewLine();
        }
        /// <summary>
        /// One row per entry of m_ChannelList: a label with the list index counted from 0, and a
        /// box with the channel number. For example, a list {5, 9} gives the rows "#0" with 5 and
        /// "#1" with 9. An empty list adds no rows.
        /// </summary>
        private void Decode_GetAvailableChannels()
        {
            ushort i;
            System.Windows.Forms.TextBox t;
            System.Windows.Forms.Label l;

            l = new System.Windows.Forms.Label();

            i = 0;
            foreach (ushort chan in m_ChannelList)
            {
                t = new System.Windows.Forms.TextBox();

                l = new System.Windows.Forms.Label();
                l.Text = string.Format("#{0:d}", i++);
                l.Width = 80;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t.Text = string.Format("{0:d}", chan);
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }
        }
        /// <summary>
        /// One row for 0x2D/0x40, showing the bootloader version byte read from offset 12.
        /// </summary>
        private void Decode_BLVersion()
        {
            System.Windows.Forms.Label l1;
            System.Windows.Forms.TextBox t1;

            l1 = new System.Windows.Forms.Label();
            l1.Text = "Bootloader Version";
            l1.Width = 80;
            l1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(l1);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l1.Width + 5;

            t1 = new System.Windows.Forms.TextBox();
            t1.Text = m_BLVersion.ToString();
            t1.Width = 180;
            t1.ReadOnly = true;
            t1.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm.Controls.Add(t1);
            DecodeForm_Pos_Tab();
            DecodeForm_NewLine();
        }
        /// <summary>
        /// Eight rows describing the channel from a 0x2D/0x30 reply. MinValue and MaxValue are used
        /// without a null check. A valid reply parsed by this class always sets both, and this
        /// method is reached only for valid frames.
        /// </summary>
        private void Decode_ChannelInfo()
        {
            if (null == m_ChannelInfo)
                return;

            System.Windows.Forms.Label l;
            System.Windows.Forms.TextBox t;
            
            {
                l = new System.Windows.Forms.Label();
                l.Text = "Channel";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = m_ChannelInfo.Channel.ToString();
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Channel Group";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                // CheckAndParse always sets ChannelGroup to 0, so this box shows 0x00.
                t.Text = string.Format("0x{0:X2}", m_ChannelInfo.ChannelGroup);
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Measure Name";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = m_ChannelInfo.Name;
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Unit Name";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = m_ChannelInfo.UnitName;
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Measure Type";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                // Measure type and data type each show the raw byte in hex next to its name. The
                // two 90-pixel boxes sit edge to edge, without the usual 5-pixel gap.
                t.Text = string.Format("0x{0:X2}", m_ChannelInfo.MeasureType);
                t.Width = 90;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                m_DecodeForm_xPos = m_DecodeForm_xPos + t.Width;

                t = new System.Windows.Forms.TextBox();
                t.Text = L2P.L2P_MeasureType.GetName(m_ChannelInfo.MeasureType);
                t.Width = 90;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Data Type";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = string.Format("0x{0:X2}", m_ChannelInfo.DataType);
                t.Width = 90;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                m_DecodeForm_xPos = m_DecodeForm_xPos + t.Width;

                t = new System.Windows.Forms.TextBox();
                t.Text = L2PUMB_DataType.GetName(m_ChannelInfo.DataType);
                t.Width = 90;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Min Value";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = m_ChannelInfo.MinValue.GetString(false);
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }

            {
                l = new System.Windows.Forms.Label();
                l.Text = "Max Value";
                l.Width = 180;
                l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(l);
                m_DecodeForm_xPos = m_DecodeForm_xPos + l.Width + 5;

                t = new System.Windows.Forms.TextBox();
                t.Text = m_ChannelInfo.MaxValue.GetString(false);
                t.Width = 180;
                t.ReadOnly = true;
                t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                DecodeForm.Controls.Add(t);
                DecodeForm_Pos_Tab();
                DecodeForm_NewLine();
            }
        }
        /// <summary>
        /// Shows the 16-bit block length at offsets 12 and 13 of a 0x37/0x01 reply, in host byte
        /// order. A valid init reply has a 4-byte payload at offsets 11 to 14, so both bytes lie
        /// inside it.
        /// </summary>
        private void Decode_FWUpdateInitFrame()
        {
            System.Windows.Forms.Label l;
            System.Windows.Forms.TextBox t;

            UInt16 blocklen = BitConverter.ToUInt16(m_rawFrame, 12);

            l = new System.Windows.Forms.Label();
            l.Text = "Blocklen";
            l.Width = 80;
            l.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            m_DecodeForm_xPos = m_DecodeForm_xPos + l.Size.Width + 5;
            DecodeForm.Controls.Add(l);

            t = new System.Windows.Forms.TextBox();
            t.Text = blocklen.ToString();
            t.ReadOnly = true;
            t.Location = new System.Drawing.Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            t.Width = 180;
            DecodeForm.Controls.Add(t);
        }
    }
}
