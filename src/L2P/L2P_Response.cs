/*
 * Parses a received response frame into typed fields and builds a Windows Forms window that shows
 * them. The constructor copies the raw bytes, derives the payload length, frame version, status
 * and the two CRC bytes, then calls CheckAndParse. CheckAndParse checks the CRC and lets a derived
 * class claim the frame through CheckAndParse_Hook. Otherwise it switches on the command and
 * subcommand, checks the payload size and fills the matching fields that the read-only properties
 * expose. DecodeFrame later reads those fields, and a few raw bytes, and lays out labels and
 * read-only text boxes row by row, using the m_xPos/m_yPos cursor on the form held in
 * m_DecodedResponse.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace L2P
{
    /// <summary>
    /// Decoded response frame. All parsing happens once in the constructor, and a derived class can
    /// take over parsing by overriding CheckAndParse_Hook. The private Decode_* helpers all draw
    /// onto m_DecodedResponse, so they must only run from DecodeFrame after it has created that
    /// form.
    /// </summary>
    public class L2P_Response : L2P.L2P_Frame
    {
        // Offset from left border to where all controls are placed
        private int m_xPos;
        // Offset from top of frame to where all controls are placed
        private int m_yPos;
        // Decoded response frame
        Form m_DecodedResponse = null;

        // PIN Code
        private L2P_PinCode m_PinCode;
        // Adjustment Parameter
        private L2P_AdjParam m_AdjParam;
        // Adjustment Parameter list
        private byte[] m_AdjParamList;
        // Last known protocol status
        private byte m_Status;
        // List of available channels
        private ushort[] m_ChannelList;
        // Device name
        private string m_DeviceName;

        /// <summary>
        /// Decoded fields of a channel-info reply (command 49, subcommand 48). They are filled only
        /// when that reply has a payload length of 85; otherwise the instance made by the
        /// constructor keeps default values, with null strings and null values.
        /// </summary>
        public class L2P_ChannelInfo
        {
            public ushort Channel;
            public byte ChannelGroup;
            public string Name;
            public string UnitName;
            public byte MeasureType;
            public byte DataType;
            /// <summary>
            /// Min and max are both built with the channel's DataType, each from GetSize(DataType)
            /// bytes copied into a 4-byte buffer.
            /// </summary>
            public L2PUMB_Common.L2PUMB_DataValue MinValue;
            public L2PUMB_Common.L2PUMB_DataValue MaxValue;
        };

        /// <summary>
        /// Decoded fields of an extended device-info reply (command 49, subcommand 19), read from
        /// fixed offsets that start at byte 12 of the raw frame.
        /// </summary>
        public class L2P_ExtVersionInfo
        {
            public ushort SerialNo;
            public ushort ProdDate;
            public ushort Project;
            public byte Partlist;
            public byte SchematicVer;
            public byte HWVersion;
            public byte SWVersion;
            public byte DevVariant;
            public byte InitSWVersion;
            public ushort DevVersion;
            /// <summary>
            /// Six bytes copied from raw offsets 32 to 37; this stays null unless the extended
            /// device-info reply was parsed.
            /// </summary>
            public byte[] MAC;
            public ushort VID;
            public ushort PID;
            public ushort ConfigCRC;
        };

        private L2P_ChannelInfo m_ChannelInfo;
        private L2P_ExtVersionInfo m_ExtVersionInfo;
        /// <summary>
        /// Set from bytes 11-12 for command 35, even when that reply fails its size check, or from
        /// bytes 12-13 for the channel-info reply; otherwise it is 0.
        /// </summary>
        private ushort m_Channel;
        /// <summary>
        /// ASCII text of the version date reply; it stays null until that reply parses, because the
        /// constructor gives it no default.
        /// </summary>
        private string m_VersionDate;
        /// <summary>
        /// Bytes from offset 11 of an E2 read reply, one fewer than the payload length; it stays
        /// null unless that reply parses.
        /// </summary>
        private byte[] m_E2Data;

        #region Properties
        /// <summary>
        /// Built from the four raw bytes starting at offset 11 for command 57; otherwise it is the
        /// PinCode(0) created in the constructor.
        /// </summary>
        public L2P_PinCode PinCode
        {
            get
            {
                return m_PinCode;
            }
        }

        /// <summary>
        /// The same instance created in the constructor, filled in place for command 57 subcommand
        /// 1 when the payload is at least 47.
        /// </summary>
        public L2P_AdjParam AdjParam
        {
            get
            {
                return m_AdjParam;
            }
        }

        /// <summary>
        /// Empty array unless command 57 subcommand 0 passes its length check.
        /// </summary>
        public byte[] AdjParamList
        {
            get
            {
                return m_AdjParamList;
            }
        }

        /// <summary>
        /// Raw byte 10. Any non-zero value stops parsing right after the CRC check.
        /// </summary>
        public byte Status
        {
            get
            {
                return m_Status;
            }
        }

        /// <summary>
        /// Empty array unless the available-channels reply parsed.
        /// </summary>
        public ushort[] ChannelList
        {
            get
            {
                return m_ChannelList;
            }
        }

        /// <summary>
        /// Empty string unless the device-name reply parsed. The 80 ASCII bytes are decoded as they
        /// are, so zero padding stays in the string as '\0' characters.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return m_DeviceName;
            }
        }

        public L2P_ChannelInfo ChannelInfo
        {
            get
            {
                return m_ChannelInfo;
            }
        }

        public L2P_ExtVersionInfo ExtVersionInfo
        {
            get
            {
                return m_ExtVersionInfo;
            }
        }

        public ushort Channel
        {
            get
            {
                return m_Channel;
            }
        }

        /// <summary>
        /// Null unless command 49 subcommand 113 parsed.
        /// </summary>
        public string VersionDate
        {
            get
            {
                return m_VersionDate;
            }
        }

        /// <summary>
        /// Null unless command 33 parsed with a payload of at least 5.
        /// </summary>
        public byte[] E2Data
        {
            get
            {
                return m_E2Data;
            }
        }

        #endregion


        // Receiver
        public L2P_Response(ref byte[] rawFrame, L2PUMB_Common.L2PUMB_FrameControl FrameControl, string Name = "", uint FrameSize = 0)
            : base(rawFrame[8], 255, rawFrame[9], Name, L2PUMB_Common.L2PUMB_FrameType.Frametype_Response, FrameControl)
        {
            // A FrameSize of 0 means the whole buffer is the frame. A non-zero FrameSize copies
            // only that many leading bytes, and BlockCopy throws if it exceeds the length of
            // rawFrame.
            if (FrameSize == 0)
            {
                m_rawFrame = new byte[rawFrame.Length];
            }
            else
            {
                m_rawFrame = new byte[FrameSize];
            }
            // The bytes are copied, so later changes to the caller's buffer do not alter the
            // parsed frame.
            System.Buffer.BlockCopy(rawFrame, 0, m_rawFrame, 0, m_rawFrame.Length);

            // Payload length (excluding CMD + CTRL)
            m_PayloadLength = m_rawFrame[6];
            // subtract checksum length
            m_PayloadLength -= 2;

            // The frame version follows the payload size. Byte 6 = 213 gives payload 211 and
            // version 0x20; byte 6 = 12 gives payload 10 and version 0x10.
            if (m_PayloadLength > 210)
            {
                m_FrameVersion = 0x20;
            }
            else
            {
                m_FrameVersion = 0x10;
            }

            // Defaults let the properties return empty objects when the reply is not one that
            // fills them. m_E2Data and m_VersionDate get no default here and stay null.
            m_PinCode = new L2P_PinCode(0);
            m_AdjParamList = new byte[0];
            m_AdjParam = new L2P_AdjParam();
            m_ChannelList = new ushort[0];
            m_ChannelInfo = new L2P_ChannelInfo();
            m_ExtVersionInfo = new L2P_ExtVersionInfo();
            m_DeviceName = "";
            // Byte 10 is the status byte that CheckAndParse and DecodeFrame compare against 0.
            m_Status = m_rawFrame[10];
            m_Channel = 0;
            m_DeviceName = string.Empty;

            // The two CRC bytes sit at PayloadLength + 11 and + 12. For example, byte 6 = 5 gives
            // payload 3 and CRC bytes at offsets 14 and 15. A frame shorter than PayloadLength +
            // 13 throws IndexOutOfRangeException here.
            m_rawFrameCRC = new byte[2] { m_rawFrame[m_PayloadLength + 11], m_rawFrame[m_PayloadLength + 12] };

            // First check message OK
            CheckAndParse();
        }

        /// <summary>
        /// Extension point, called only after the CRC and status checks pass. A derived class
        /// returns true once it has handled the frame itself; this keeps the m_Valid value from the
        /// CRC check and skips the built-in command switch. This base version returns false, so the
        /// built-in switch runs unless a subclass overrides it.
        /// </summary>
        protected virtual bool CheckAndParse_Hook()
        {
            return false;
        }

        /// <summary>
        /// Sets and returns m_Valid. The order of steps matters: CRC first, then status, then the
        /// hook, then the command switch.
        /// </summary>
        private bool CheckAndParse()
        {
            m_Valid = CheckCRC();

            if (! m_Valid)
            {
                return m_Valid;
            }

            // Status error: the result of the CRC check is returned and the payload is left
            // unparsed, so the name and all parsed fields keep their constructor defaults.
            if (m_Status != 0)
            {
                // Status error message
                return m_Valid;
            }

            if (CheckAndParse_Hook())
            {
                return m_Valid;
            }

            // From here validity has to be earned. Each case sets m_Valid only when its
            // payload-length check passes, and unknown commands or subcommands stay invalid.
            m_Valid = false;
            // m_Cmd is inherited from the base frame and selects which reply layout to parse.
            switch (m_Cmd)
            {
                case 37:
                    m_Name = "Reset Response";
                    // Reset (37) and E2 write (34) require a payload of exactly 1; the status
                    // frame (38) and channel groups require exactly 2.
                    if (m_PayloadLength == 1)
                    {
                        m_Valid = true;
                    }
                    break;
                case 38:
                    m_Name = "Status Frame Response";
                    if (m_PayloadLength == 2)
                    {
                        m_Valid = true;
                    }
                    break;
                case 35:
                    m_Name = "Get Channel Data Response";
                    if (m_PayloadLength == 8)
                    {
                        m_Valid = true;
                    }
                    // Read before or regardless of the size check, so m_Channel is filled even on
                    // an invalid reply.
                    m_Channel = BitConverter.ToUInt16(m_rawFrame, 11);
                    break;
                case 55:
                    m_Name = "Firmware Update Response";
                    // Accepted with no payload-size check at all.
                    m_Valid = true;
                    break;
                case 33:
                    m_Name = "E2 Read Response";
                    // For example, payload length 5 copies 4 bytes, from offsets 11 to 14, into
                    // m_E2Data.
                    if (m_PayloadLength >= 5)
                    {
                        m_Valid = true;
                        m_E2Data = new byte[m_PayloadLength - 1];
                        System.Buffer.BlockCopy(m_rawFrame, 11, m_E2Data, 0, m_E2Data.Length);
                    }
                    break;
                case 34:
                    m_Name = "E2 Write Response";
                    if (m_PayloadLength == 1)
                    {
                        m_Valid = true;
                    }
                    break;
                case 57:
                    // The subcommand is byte 11. The PIN code is built from the four bytes at 11
                    // to 14, so it includes the subcommand byte. This case never sets m_Name.
                    Subcommand = m_rawFrame[11];
                    m_PinCode = new L2P_PinCode(BitConverter.ToUInt32(m_rawFrame, 11));

                    switch (Subcommand)
                    {
                        case 0:
                            if (m_PayloadLength >= 1)
                            {
                                // Byte 12 gives the list length and the list starts at 13; the
                                // bound keeps the last list byte at or before PayloadLength + 10.
                                // For example, payload 5 and length 3 gives 16 <= 16, so offsets
                                // 13 to 15 are copied.
                                byte length = m_rawFrame[12];
                                if (13 + length <= m_PayloadLength + 11)
                                {
                                    m_Valid = true;
                                    m_AdjParamList = new byte[length];

                                    int i = 13;
                                    for (int j = 0; j < length; j++)
                                    {
                                        m_AdjParamList[j] = m_rawFrame[13 + j];
                                        i++;
                                    }
                                }
                            }
                            break;
                        case 1:
                            // Layout: the ID is at 12 and the data type at 13, followed by the
                            // current, min and max values of GetSize(type) bytes each and then a
                            // 40-byte ASCII name. For a 4-byte type the values start at 14, 18 and
                            // 22 and the name at 26. Each value buffer is 4 bytes, so a type size
                            // above 4 makes BlockCopy throw.
                            if (m_PayloadLength >= 47)
                            {
                                m_Valid = true;
                                int i = 12;
                                m_AdjParam.ValueID = m_rawFrame[i];
                                i++;
                                byte datatype = m_rawFrame[i];
                                m_AdjParam.ValueType = datatype;
                                i++;
                                byte[] buf = new byte[4];

                                System.Buffer.BlockCopy(m_rawFrame, i, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype));
                                m_AdjParam.AdjValue = new L2PUMB_Common.L2PUMB_DataValue(datatype, buf);
                                i += (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype);
                                buf = new byte[4];
                                System.Buffer.BlockCopy(m_rawFrame, i, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype));
                                m_AdjParam.AdjValueMin = new L2PUMB_Common.L2PUMB_DataValue(datatype, buf);
                                i += (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype);
                                buf = new byte[4];
                                System.Buffer.BlockCopy(m_rawFrame, i, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype));
                                m_AdjParam.AdjValueMax = new L2PUMB_Common.L2PUMB_DataValue(datatype, buf);
                                i += (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype);

                                byte[] b = new byte[40];
                                System.Buffer.BlockCopy(m_rawFrame, i, b, 0, b.Length);
                                // ASCII decoding keeps any zero padding as '\0' characters in the
                                // name.
                                m_AdjParam.Name = System.Text.Encoding.ASCII.GetString(b);
                                i += 40;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case 49:
                    // Byte 11 selects the sub-reply. Each known branch sets m_Name; an unknown
                    // subcommand leaves the frame invalid and the name unchanged.
                    Subcommand = m_rawFrame[11];
                    switch (Subcommand)
                    {
                        case 113:
                            m_Name = "Get Version Date/Time";
                            if (m_PayloadLength >= 2)
                            {
                                // Byte 12 is the text length and the text starts at 13, bounded
                                // the same way as the command-57 list. For example, payload 10
                                // allows up to 8 bytes.
                                byte len = m_rawFrame[12];
                                if (13 + len <= m_PayloadLength + 11)
                                {
                                    m_Valid = true;
                                    byte[] buf = new byte[len];
                                    System.Buffer.BlockCopy(m_rawFrame, 13, buf, 0, len);
                                    m_VersionDate = System.Text.Encoding.ASCII.GetString(buf);
                                }
                            }
                            break;
                        case 16:
                            m_Name = "Get Device-Name Request";
                            // Exact size only: the name is 80 bytes taken from offset 12.
                            if (m_PayloadLength == 82)
                            {
                                m_Valid = true;
                                byte[] buf = new byte[80];
                                System.Buffer.BlockCopy(m_rawFrame, 12, buf, 0, 80);
                                m_DeviceName = System.Text.Encoding.ASCII.GetString(buf);
                            }
                            break;
                        case 19:
                            m_Name = "Get Extended Device-Info Request";
                            // Offsets for payload 34: serial at 12, production date at 14, project
                            // at 16, single bytes at 18 to 23, four skipped bytes at 24 to 27 and
                            // one at 28, device version at 29, reserved at 31, MAC at 32 to 37,
                            // VID at 38, PID at 40, and config CRC at 42. BitConverter reads the
                            // multi-byte values in the machine's byte order.
                            if (m_PayloadLength == 34)
                            {
                                m_Valid = true;
                                int i = 12;

                                // The object is replaced rather than filled in place, unlike
                                // m_AdjParam in command 57.
                                m_ExtVersionInfo = new L2P_ExtVersionInfo();
                                m_ExtVersionInfo.SerialNo = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                                m_ExtVersionInfo.ProdDate = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                                m_ExtVersionInfo.Project = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                                m_ExtVersionInfo.Partlist = m_rawFrame[i];
                                i += 1;
                                m_ExtVersionInfo.SchematicVer = m_rawFrame[i];
                                i += 1;
                                m_ExtVersionInfo.HWVersion = m_rawFrame[i];
                                i += 1;
                                m_ExtVersionInfo.SWVersion = m_rawFrame[i];
                                i += 1;
                                m_ExtVersionInfo.DevVariant = m_rawFrame[i];
                                i += 1;
                                m_ExtVersionInfo.InitSWVersion = m_rawFrame[i];
                                i += 1;

                                i += 4; // bootSWVersion - skip
                                i += 1; // num Devices

                                m_ExtVersionInfo.DevVersion = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;

                                i += 1; // Reserved
                                m_ExtVersionInfo.MAC = new byte[6];
                                System.Buffer.BlockCopy(m_rawFrame, i, m_ExtVersionInfo.MAC, 0, 6);
                                i += 6;

                                m_ExtVersionInfo.VID = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                                m_ExtVersionInfo.PID = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                                m_ExtVersionInfo.ConfigCRC = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;
                            }
                            break;
                        case 48:
                            m_Name = "Get Channel-Info Request";
                            // Payload 85 layout: channel at 12, group at 14, 40-byte ASCII name at
                            // 15 to 54, 30-byte unit name at 55 to 84, measure type at 85, data
                            // type at 86, and the min value at 87 with the max right after it.
                            if (m_PayloadLength == 85)
                            {
                                m_Valid = true;
                                int i = 12;

                                m_Channel = BitConverter.ToUInt16(m_rawFrame, i);
                                i += 2;

                                m_ChannelInfo = new L2P_ChannelInfo();
                                m_ChannelInfo.Channel = m_Channel;
                                m_ChannelInfo.ChannelGroup = m_rawFrame[i];
                                i += 1;

                                byte[] b = new byte[40];
                                System.Buffer.BlockCopy(m_rawFrame, i, b, 0, b.Length);
                                m_ChannelInfo.Name = System.Text.Encoding.ASCII.GetString(b);
                                i += 40;

                                b = new byte[30];
                                System.Buffer.BlockCopy(m_rawFrame, i, b, 0, b.Length);
                                // Encoding.Unicode is UTF-16 little-endian, so the 30 bytes give
                                // 15 characters, unlike the ASCII name above.
                                m_ChannelInfo.UnitName = System.Text.Encoding.Unicode.GetString(b);
                                i += 30;

                                m_ChannelInfo.MeasureType = m_rawFrame[i];
                                i += 1;

                                byte datatype = m_rawFrame[i];
                                m_ChannelInfo.DataType = datatype;
                                i += 1;

                                byte[] buf = new byte[4];
                                System.Buffer.BlockCopy(m_rawFrame, i, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype));
                                m_ChannelInfo.MinValue = new L2PUMB_Common.L2PUMB_DataValue(datatype, buf);
                                i += (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype);

                                System.Buffer.BlockCopy(m_rawFrame, i, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype));
                                m_ChannelInfo.MaxValue = new L2PUMB_Common.L2PUMB_DataValue(datatype, buf);
                                i += (int)L2PUMB_Common.L2PUMB_DataType.GetSize(datatype);
                            }
                            break;
                        case 22:
                            m_Name = "Get Available Channels Request";
                            // Byte 12 is the entry count and the entries are 2-byte values from
                            // offset 13. For example, 2 entries need 13 + 4 <= PayloadLength + 11,
                            // so a payload of at least 6, and they are read at offsets 13 and 15.
                            if (m_PayloadLength >= 3)
                            {
                                byte numChannels = m_rawFrame[12];
                                if (13 + 2 * numChannels <= m_PayloadLength + 11)
                                {
                                    m_Valid = true;

                                    m_ChannelList = null;
                                    m_ChannelList = new ushort[numChannels];

                                    for (int j = 0; j < numChannels; j++)
                                    {
                                        // 11 + 2*(j+1) equals 13 + 2*j, so entry j starts at 13 +
                                        // 2*j.
                                        m_ChannelList[j] = BitConverter.ToUInt16(m_rawFrame, 11 + 2 * (j + 1));
                                    }
                                }
                            }
                            break;
                        case 23:
                            m_Name = "Get Channel Groups";
                            if (m_PayloadLength == 2)
                            {
                                m_Valid = true;
                            }
                            break;
                        default:
                            break;
                   }
                    break;
                default:
                    // Unknown command: only the name is set, and m_Valid stays false.
                    m_Name = "UNKOWN Response";
                    break;
            }

            return m_Valid;
        }

        /// <summary>
        /// Compares the base class's CalcCRC result with the received bytes. Element 0 is checked
        /// against offset PayloadLength + 11 and element 1 against + 12, so the byte order must
        /// match what CalcCRC returns.
        /// </summary>
        private bool CheckCRC()
        {
            byte[] crc = this.CalcCRC();

            if ((crc[0]==m_rawFrame[m_PayloadLength + 11])
                && (crc[1]==m_rawFrame[m_PayloadLength + 12])
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a stand-alone window with only a bold TIMEOUT heading. It is static, so it needs
        /// no parsed frame and leaves m_DecodedResponse alone.
        /// </summary>
        public static Form Decode_Timeout()
        {
            Form DecodedResponse = new Form();

            Label label_title = new Label();
            int x = 0, y = 0;

            // Display header
            label_title.Text = "TIMEOUT";
            label_title.Font = new Font(label_title.Font, FontStyle.Bold);
            label_title.Width = 280;
            label_title.Location = new Point(x, y);
            y += 30;
            DecodedResponse.Controls.Add(label_title);

            return (DecodedResponse);
        }

        /// <summary>
        /// Rebuilds the display window on each call. Any previous form is closed first, then a
        /// title row and a status row are laid out. Error frames stop there, and valid frames get a
        /// content section chosen by command and subcommand. The helpers it calls share m_xPos and
        /// m_yPos as a cursor: rows are 30 pixels apart, controls are 5 pixels apart, and helpers
        /// that end a row reset m_xPos to 0.
        /// </summary>
        public override Form DecodeFrame()
        {

            // Display decoded Response
            Label label_title = new Label();
            Label label = new Label();
            TextBox TBox = new TextBox();
            TextBox TBox2 = new TextBox();

            // Closing the old form before replacing the reference keeps only one window open per
            // response.
            if (m_DecodedResponse != null)
            {
                m_DecodedResponse.Close();
                m_DecodedResponse = null;
            }
            m_DecodedResponse = new Form();
            // GrowAndShrink lets the form fit itself to the controls added below.
            m_DecodedResponse.AutoSize = true;
            m_DecodedResponse.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            m_xPos = 0;
            m_yPos = 0;
            
            label_title.Text = m_Name;
            label_title.Font = new Font(label_title.Font, FontStyle.Bold);
            label_title.Width = 280;
            label_title.Location = new Point(m_xPos, m_yPos);
            m_yPos += 30;
            m_DecodedResponse.Controls.Add(label_title);

            label.Text = "Status";
            label.Width = 80;
            label.Location = new Point(m_xPos, m_yPos);
            // Label.Size.Width is the 80 set above, so the number box starts at 85 and the status
            // text at 130.
            m_xPos += label.Size.Width + 5;
            m_DecodedResponse.Controls.Add(label);

            TBox2.Text = Convert.ToString(m_Status);
            TBox2.ReadOnly = true;
            TBox2.Width = 40;
            TBox2.Location = new Point(m_xPos, m_yPos);
            m_xPos += TBox2.Size.Width + 5;
            m_DecodedResponse.Controls.Add(TBox2);

            // The status text from L2P_Status.LookupStatus sits beside the number; m_xPos is not
            // advanced past this box.
            TBox.Text = L2P_Status.LookupStatus(m_Status);
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            TBox.Width = 280;
            m_DecodedResponse.Controls.Add(TBox);

            // Command 38 is exempt because a status-frame reply with a non-zero status still has
            // content to show. CheckAndParse returned early for it with a validity based on the
            // CRC alone.
            if ((m_Status != 0)
                && (m_Cmd != 38)
                )
            {
                Decode_Error("Invalid/Unrecognized Response");
                return m_DecodedResponse;
            }

            // Catches frames that failed the CRC check or their command's size check.
            if (Valid != true)
            {
                Decode_Error("Invalid frame");
                return m_DecodedResponse;
            }

            // Starts the content section on a new row below the status row.
            m_xPos = 0;
            m_yPos += 30;

            // Display frame content
            switch (m_Cmd)
            {
                case 38:
                    Decode_StatusFrame();
                    break;
                case 35:
                    Decode_GetChannelData();
                    break;
                case 49:
                    switch (Subcommand)
                    {
                        case 16:
                            Decode_GetDeviceName();
                            break;
                        case 113:
                            Decode_GetVersionDateTime();
                            break;
                        case 22:
                            Decode_GetAvailableChannels();
                            break;
                        case 48:
                            Decode_ChannelInfo();
                            break;
                        case 19:
                            Decode_DevInfoExtInfo();
                            break;
                        default:
                            break;
                    }
                    break;
                // Commands 37, 33, 34, 55 and 57, and command 49 subcommand 23, show only the
                // title and status rows.
                case 37:
                    break;
                default:
                    break;
            }

            return m_DecodedResponse;
        }

        /// <summary>
        /// Adds one row with a label and the ASCII text from the version date reply. It leaves
        /// m_xPos after the text box and does not advance m_yPos.
        /// </summary>
        private void Decode_GetVersionDateTime()
        {
            Label label = new Label();
            TextBox TBox = new TextBox();

            // Version Date/Time
            label.Text = "Version Date/Time";
            label.Width = 80;
            label.Location = new Point(m_xPos, m_yPos);
            m_xPos += label.Size.Width + 5;
            m_DecodedResponse.Controls.Add(label);

            TBox.Text = m_VersionDate;
            TBox.Width = 180;
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_xPos += TBox.Size.Width + 5;
            m_DecodedResponse.Controls.Add(TBox);
        }

        /// <summary>
        /// Adds one row with a label and the 80-byte device name decoded during parsing, including
        /// any '\0' padding. It leaves m_xPos after the box.
        /// </summary>
        private void Decode_GetDeviceName()
        {
            Label label = new Label();
            TextBox TBox = new TextBox();

            // Device Name
            label.Text = "Device Name";
            label.Width = 80;
            label.Location = new Point(m_xPos, m_yPos);
            m_xPos += label.Size.Width + 5;
            m_DecodedResponse.Controls.Add(label);

            TBox.Text = m_DeviceName;
            TBox.Width = 180;
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_xPos += TBox.Size.Width + 5;
            m_DecodedResponse.Controls.Add(TBox);
        }

        /// <summary>
        /// Appends a 180-pixel text box with the message at the current cursor, on the same row,
        /// and moves m_xPos past it.
        /// </summary>
        private void Decode_Error(string ErrorMsg = "Invalid/Unrecognized Response")
        {
            TextBox TBox = new TextBox();
            TBox.Text = ErrorMsg;
            TBox.Width = 180;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_xPos += TBox.Size.Width + 5;
            m_DecodedResponse.Controls.Add(TBox);
        }

        /// <summary>
        /// Shows the byte at offset 11 as a number and as status text. Both boxes show '---' when
        /// raw byte 6 is below 4. A reply that passed the size check has byte 6 = 4 (payload 2),
        /// but one with a non-zero status skipped that check, so a shorter frame can reach here.
        /// </summary>
        private void Decode_StatusFrame()
        {
            Label label = new Label();
            TextBox TBox2 = new TextBox();
            TextBox TBox = new TextBox();

            byte LastStatus = m_rawFrame[11];

            label.Text = "Last Status";
            label.Width = 80;
            label.Location = new Point(m_xPos, m_yPos);
            m_xPos += label.Size.Width + 5;
            m_DecodedResponse.Controls.Add(label);

            if (m_rawFrame[6] < 4)
            {
                TBox2.Text = "---";
            }
            else
            {
                TBox2.Text = Convert.ToString(LastStatus);
            }
            TBox2.ReadOnly = true;
            TBox2.Width = 40;
            TBox2.Location = new Point(m_xPos, m_yPos);
            m_xPos += TBox2.Size.Width + 5;
            m_DecodedResponse.Controls.Add(TBox2);

            if (m_rawFrame[6] < 4)
            {
                TBox.Text = "---";
            }
            else
            {
                TBox.Text = L2P_Status.LookupStatus(LastStatus);
            }
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            TBox.Width = 180;
            m_DecodedResponse.Controls.Add(TBox);
        }

        /// <summary>
        /// Shows one row with the channel, the data type name and the value, reading the value from
        /// offset 14 using GetSize(DataType) bytes.
        /// </summary>
        private void Decode_GetChannelData()
        {
            if (m_rawFrame.Length <= 10)
            {
                Decode_Error("Invalid/Unrecognized Response");
                return;
            }

            // Display decoded Response
            Label label = new Label();
            TextBox TBox = new TextBox();
            TextBox TBox2 = new TextBox();

            ushort Channel = BitConverter.ToUInt16(m_rawFrame, 11);
            // ToChar reads bytes 13 and 14, and the cast keeps the low-order byte, which is byte
            // 13 on a little-endian machine.
            byte DataType = (byte)(BitConverter.ToChar(m_rawFrame, 13));

            // The label shows the channel stored during parsing, formatted as #n.
            label.Text = String.Format("#{0:d}", m_Channel);
            label.Width = 80;
            label.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label);
            m_xPos += label.Width + 5;

            TBox.Text = L2PUMB_Common.L2PUMB_DataType.GetName(DataType);
            TBox.Width = 40;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox);
            m_xPos += TBox.Width + 5;

            // The frame must be longer than 14 plus the value size, so a 4-byte type needs at
            // least 19 bytes. Otherwise an error box ends the row.
            if (m_rawFrame.Length <= (int)(14 + L2PUMB_Common.L2PUMB_DataType.GetSize(DataType)))
            {
                Decode_Error("Invalid/Unrecognized Response");
                return;
            }

            byte[] buf = new byte[4];
            System.Buffer.BlockCopy(m_rawFrame, 14, buf, 0, (int)L2PUMB_Common.L2PUMB_DataType.GetSize(DataType));
            L2PUMB_Common.L2PUMB_DataValue Value = new L2PUMB_Common.L2PUMB_DataValue(DataType, buf);
            TBox2.Text = Value.GetString(false);
            TBox2.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox2);
            m_xPos += TBox2.Width + 5;
        }

        /// <summary>
        /// Adds one row per channel: the label is a running index and the box shows the channel
        /// number. An empty list adds nothing and leaves the cursor where it was.
        /// </summary>
        private void Decode_GetAvailableChannels()
        {
            // Counter for the row labels; the post-increment makes the first row #0, the next #1,
            // and so on.
            ushort Label = 0;
            
            foreach (ushort channel in m_ChannelList)
            {
                TextBox TBox = new TextBox();
                Label label = new Label();
                label.Text = String.Format("#{0:d}", Label++);
                label.Width = 80;
                label.Location = new Point(m_xPos, m_yPos);
                m_DecodedResponse.Controls.Add(label);
                m_xPos += label.Width + 5;

                TBox.Text = String.Format("{0:d}", channel);
                TBox.Width = 180;
                TBox.ReadOnly = true;
                TBox.Location = new Point(m_xPos, m_yPos);
                m_DecodedResponse.Controls.Add(TBox);
                m_xPos = 0;
                m_yPos += 30;
            };
        }

        /// <summary>
        /// Shows the extended device-info fields, one row each. The hardware, software and initial
        /// software versions and the VID/PID are shown in hex, the MAC as six colon-separated hex
        /// pairs, and the rest in decimal. MAC must be non-null; the built-in parse of subcommand
        /// 19 sets it whenever it marks the frame valid.
        /// </summary>
        private void Decode_DevInfoExtInfo()
        {
            if (m_ExtVersionInfo == null)
            {
                return;
            }

            Label label = new Label();
            label.Text = "Serial";
            label.Width = 180;
            label.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label);
            m_xPos += label.Width + 5;

            TextBox TBox = new TextBox();
            TBox.Text = m_ExtVersionInfo.SerialNo.ToString();
            TBox.Width = 180;
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox);
            m_xPos = 0;
            m_yPos += 30;

            Label label_ProdDate = new Label();
            label_ProdDate.Text = "Date";
            label_ProdDate.Width = 180;
            label_ProdDate.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_ProdDate);
            m_xPos += label_ProdDate.Width + 5;

            TextBox TBox_ProdDate = new TextBox();
            TBox_ProdDate.Text = m_ExtVersionInfo.ProdDate.ToString();
            TBox_ProdDate.Width = 180;
            TBox_ProdDate.ReadOnly = true;
            TBox_ProdDate.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_ProdDate);
            m_xPos = 0;
            m_yPos += 30;

            Label label_project = new Label();
            label_project.Text = "Project";
            label_project.Width = 180;
            label_project.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_project);
            m_xPos += label_project.Width + 5;

            TextBox TBox_Project = new TextBox();
            TBox_Project.Text = m_ExtVersionInfo.Project.ToString();
            TBox_Project.Width = 180;
            TBox_Project.ReadOnly = true;
            TBox_Project.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_Project);
            m_xPos = 0;
            m_yPos += 30;


            Label label_PartList = new Label();
            label_PartList.Text = "Partlist";
            label_PartList.Width = 180;
            label_PartList.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_PartList);
            m_xPos += label_PartList.Width + 5;

            TextBox TBox_PartList = new TextBox();
            TBox_PartList.Text = m_ExtVersionInfo.Partlist.ToString();
            TBox_PartList.Width = 180;
            TBox_PartList.ReadOnly = true;
            TBox_PartList.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_PartList);
            m_xPos = 0;
            m_yPos += 30;

            Label label_Schematic = new Label();
            label_Schematic.Text = "Schematic";
            label_Schematic.Width = 180;
            label_Schematic.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_Schematic);
            m_xPos += label_Schematic.Width + 5;

            TextBox TBox_SchematicVer = new TextBox();
            TBox_SchematicVer.Text = m_ExtVersionInfo.SchematicVer.ToString();
            TBox_SchematicVer.Width = 180;
            TBox_SchematicVer.ReadOnly = true;
            TBox_SchematicVer.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_SchematicVer);
            m_xPos = 0;
            m_yPos += 30;


            Label label_HW = new Label();
            label_HW.Text = "HW Version";
            label_HW.Width = 180;
            label_HW.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_HW);
            m_xPos += label_HW.Width + 5;

            TextBox TBox_HW = new TextBox();
            // {0:X} prints without padding, so a value of 5 shows as 0x5 and 26 as 0x1A.
            TBox_HW.Text = String.Format("0x{0:X}", m_ExtVersionInfo.HWVersion);
            TBox_HW.Width = 180;
            TBox_HW.ReadOnly = true;
            TBox_HW.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_HW);
            m_xPos = 0;
            m_yPos += 30;


            Label label_SW = new Label();
            label_SW.Text = "SW Version";
            label_SW.Width = 180;
            label_SW.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_SW);
            m_xPos += label_SW.Width + 5;

            TextBox TBox_SW = new TextBox();
            TBox_SW.Text = String.Format("0x{0:X}", m_ExtVersionInfo.SWVersion);
            TBox_SW.Width = 180;
            TBox_SW.ReadOnly = true;
            TBox_SW.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_SW);
            m_xPos = 0;
            m_yPos += 30;


            Label label_DevVariant = new Label();
            label_DevVariant.Text = "Device Variant";
            label_DevVariant.Width = 180;
            label_DevVariant.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_DevVariant);
            m_xPos += label_DevVariant.Width + 5;

            TextBox TBox_DevVariant = new TextBox();
            TBox_DevVariant.Text = m_ExtVersionInfo.DevVariant.ToString();
            TBox_DevVariant.Width = 180;
            TBox_DevVariant.ReadOnly = true;
            TBox_DevVariant.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_DevVariant);
            m_xPos = 0;
            m_yPos += 30;


            Label label_InitSWVersion = new Label();
            label_InitSWVersion.Text = "Initial SW Version";
            label_InitSWVersion.Width = 180;
            label_InitSWVersion.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_InitSWVersion);
            m_xPos += label_InitSWVersion.Width + 5;

            TextBox TBox_InitSWVersion = new TextBox();
            TBox_InitSWVersion.Text = String.Format("0x{0:X}", m_ExtVersionInfo.InitSWVersion);
            TBox_InitSWVersion.Width = 180;
            TBox_InitSWVersion.ReadOnly = true;
            TBox_InitSWVersion.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_InitSWVersion);
            m_xPos = 0;
            m_yPos += 30;


            Label label_DevVersion = new Label();
            label_DevVersion.Text = "Device Version";
            label_DevVersion.Width = 180;
            label_DevVersion.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_DevVersion);
            m_xPos += label_DevVersion.Width + 5;

            TextBox TBox_DevVersion = new TextBox();
            TBox_DevVersion.Text = m_ExtVersionInfo.DevVersion.ToString();
            TBox_DevVersion.Width = 180;
            TBox_DevVersion.ReadOnly = true;
            TBox_DevVersion.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_DevVersion);
            m_xPos = 0;
            m_yPos += 30;


            Label label_Mac = new Label();
            label_Mac.Text = "MAC";
            label_Mac.Width = 180;
            label_Mac.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_Mac);
            m_xPos += label_Mac.Width + 5;

            TextBox TBox_Mac = new TextBox();
            // X2 pads each byte to two hex digits, so a byte of 10 prints as 0A.
            TBox_Mac.Text = String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                m_ExtVersionInfo.MAC[0], m_ExtVersionInfo.MAC[1], m_ExtVersionInfo.MAC[2],
                m_ExtVersionInfo.MAC[3], m_ExtVersionInfo.MAC[4], m_ExtVersionInfo.MAC[5]
                );
            TBox_Mac.Width = 180;
            TBox_Mac.ReadOnly = true;
            TBox_Mac.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_Mac);
            m_xPos = 0;
            m_yPos += 30;


            Label label_VidPid = new Label();
            label_VidPid.Text = "VID/PID";
            label_VidPid.Width = 180;
            label_VidPid.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_VidPid);
            // Advances by label_Mac's width, which equals the 180 of this row's label.
            m_xPos += label_Mac.Width + 5;

            TextBox TBox_VidPid = new TextBox();
            TBox_VidPid.Text = String.Format("0x{0:X}/0x{1:X}", m_ExtVersionInfo.VID, m_ExtVersionInfo.PID);
            TBox_VidPid.Width = 180;
            TBox_VidPid.ReadOnly = true;
            TBox_VidPid.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_VidPid);
            m_xPos = 0;
            m_yPos += 30;
        }

        /// <summary>
        /// Shows the parsed channel info, one row per field. The measure type and data type rows
        /// each get two 90-pixel boxes, one with the hex code and one with the name.
        /// </summary>
        private void Decode_ChannelInfo()
        {
            if (m_ChannelInfo == null)
            {
                return;
            }

            Label label = new Label();
            label.Text = "Channel";
            label.Width = 180;
            label.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label);
            m_xPos += label.Width + 5;

            TextBox TBox = new TextBox();
            TBox.Text = m_ChannelInfo.Channel.ToString();
            TBox.Width = 180;
            TBox.ReadOnly = true;
            TBox.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox);
            m_xPos = 0;
            m_yPos += 30;

            Label label_ChannelGroup = new Label();
            label_ChannelGroup.Text = "Channel Group";
            label_ChannelGroup.Width = 180;
            label_ChannelGroup.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_ChannelGroup);
            // Uses the first row's label width, which is also 180.
            m_xPos += label.Width + 5;

            TextBox TBox_ChannelGroup = new TextBox();
            TBox_ChannelGroup.Text = String.Format("0x{0:X2}", m_ChannelInfo.ChannelGroup);
            TBox_ChannelGroup.Width = 180;
            TBox_ChannelGroup.ReadOnly = true;
            TBox_ChannelGroup.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_ChannelGroup);
            m_xPos = 0;
            m_yPos += 30;

            Label label_MeasureName = new Label();
            label_MeasureName.Text = "Measure Name";
            label_MeasureName.Width = 180;
            label_MeasureName.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_MeasureName);
            m_xPos += label_MeasureName.Width + 5;

            TextBox TBox_MeasureName = new TextBox();
            // ASCII name from raw offsets 15 to 54, with any zero padding kept.
            TBox_MeasureName.Text = m_ChannelInfo.Name;
            TBox_MeasureName.Width = 180;
            TBox_MeasureName.ReadOnly = true;
            TBox_MeasureName.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_MeasureName);
            m_xPos = 0;
            m_yPos += 30;

            Label label_UnitName = new Label();
            label_UnitName.Text = "Unit Name";
            label_UnitName.Width = 180;
            label_UnitName.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_UnitName);
            m_xPos += label_UnitName.Width + 5;

            TextBox TBox_UnitName = new TextBox();
            // Unit name decoded from UTF-16 during parsing, at most 15 characters.
            TBox_UnitName.Text = m_ChannelInfo.UnitName;
            TBox_UnitName.Width = 180;
            TBox_UnitName.ReadOnly = true;
            TBox_UnitName.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_UnitName);
            m_xPos = 0;
            m_yPos += 30;

            Label label_MeasureType = new Label();
            label_MeasureType.Text = "Measure Type";
            label_MeasureType.Width = 180;
            label_MeasureType.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_MeasureType);
            m_xPos += label_MeasureType.Width + 5;

            TextBox TBox_MeasureTypeHex = new TextBox();
            // The hex box and the name box are 90 pixels each and together fill the same 180-pixel
            // column as the other value boxes; no gap is added between them.
            TBox_MeasureTypeHex.Text = String.Format("0x{0:X2}", m_ChannelInfo.MeasureType);
            TBox_MeasureTypeHex.Width = 90;
            TBox_MeasureTypeHex.ReadOnly = true;
            TBox_MeasureTypeHex.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_MeasureTypeHex);
            m_xPos += TBox_MeasureTypeHex.Width;

            TextBox TBox_MeasureType = new TextBox();
            // The name comes from L2P_MeasureType.GetName for the parsed measure-type byte.
            TBox_MeasureType.Text = L2P_MeasureType.GetName(m_ChannelInfo.MeasureType);
            TBox_MeasureType.Width = 90;
            TBox_MeasureType.ReadOnly = true;
            TBox_MeasureType.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_MeasureType);
            m_xPos = 0;
            m_yPos += 30;

            Label label_DataType = new Label();
            label_DataType.Text = "Data Type";
            label_DataType.Width = 180;
            label_DataType.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_DataType);
            m_xPos += label_DataType.Width + 5;

            TextBox TBox_DataTypeHex = new TextBox();
            TBox_DataTypeHex.Text = String.Format("0x{0:X2}", m_ChannelInfo.DataType);
            TBox_DataTypeHex.Width = 90;
            TBox_DataTypeHex.ReadOnly = true;
            TBox_DataTypeHex.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_DataTypeHex);
            m_xPos += TBox_DataTypeHex.Width;

            TextBox TBox_DataType = new TextBox();
            // The name comes from L2PUMB_DataType.GetName, the same lookup that
            // Decode_GetChannelData uses.
            TBox_DataType.Text = L2PUMB_Common.L2PUMB_DataType.GetName(m_ChannelInfo.DataType);
            TBox_DataType.Width = 90;
            TBox_DataType.ReadOnly = true;
            TBox_DataType.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_DataType);
            m_xPos = 0;
            m_yPos += 30;

            Label label_MinValue = new Label();
            label_MinValue.Text = "Min Value";
            label_MinValue.Width = 180;
            label_MinValue.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_MinValue);
            m_xPos += label_MinValue.Width + 5;

            TextBox TBox_MinValue = new TextBox();
            // Min and max were decoded with the channel's DataType from raw offset 87 onward.
            TBox_MinValue.Text = m_ChannelInfo.MinValue.GetString(false);
            TBox_MinValue.Width = 180;
            TBox_MinValue.ReadOnly = true;
            TBox_MinValue.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_MinValue);
            m_xPos = 0;
            m_yPos += 30;

            Label label_MaxValue = new Label();
            label_MaxValue.Text = "Max Value";
            label_MaxValue.Width = 180;
            label_MaxValue.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(label_MaxValue);
            m_xPos += label_MaxValue.Width + 5;

            TextBox TBox_MaxValue = new TextBox();
            TBox_MaxValue.Text = m_ChannelInfo.MaxValue.GetString(false);
            TBox_MaxValue.Width = 180;
            TBox_MaxValue.ReadOnly = true;
            TBox_MaxValue.Location = new Point(m_xPos, m_yPos);
            m_DecodedResponse.Controls.Add(TBox_MaxValue);
            m_xPos = 0;
            m_yPos += 30;
        }
    }
}
