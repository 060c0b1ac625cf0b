/*
 * Builds outgoing request frames and parses incoming ones for a framed byte protocol, turns status
 * codes into text, and drives the reading and writing of adjustment parameters over an
 * L2PUMB_FrameControl. Each Gen_ factory packs its arguments into a payload and hands it to the
 * L2P_Request constructor. The constructor lays out the header, optional PIN, optional subcommand,
 * payload and trailer in m_rawFrame. L2P_AdjParam ties the pieces together: it builds requests
 * with these factories, sends them through SendRawFrame with a timeout argument of 500, and casts
 * each reply to L2P_Response to read its Valid, AdjParamList and AdjParam members. L2P_Data and
 * L2P_Status only work on data already received and hold no link to the transport.
 */
using System;
using System.Text;
using L2PUMB_Common;

namespace L2P
{
    // Encapsulates logic for generating and parsing a L2P request packet
    public class L2P_Request : L2P_Frame
    {
        /// <summary>
        /// PIN written into the frame right after the command version, or null when the request
        /// carries none; its length is also counted into m_PayloadLength.
        /// </summary>
        private L2P_PinCode m_PinCode;

        /// <summary>
        /// Parses a received frame by fixed offsets: command at byte 8, command version at byte 9,
        /// and everything between the 10-byte header and the 4-byte trailer becomes the payload.
        /// A frame of version 0x20 has a 2-byte length field, which moves these one byte on.
        /// Returns null when the frame is too short to hold header and trailer.
        /// </summary>
        public static L2P_Request FromRaw(ref byte[] rawFrame, L2PUMB_FrameControl FrameControl)
        {
            // The cast to ushort keeps only the low 16 bits of the array length, so the offsets
            // below assume frames shorter than 65536 bytes.
            ushort Length = (UInt16)rawFrame.Length;
            // 10 byte header (11 with the 2-byte length of version 0x20), 4 byte trailer:
            int HeaderLen = (Length > 1 && rawFrame[1] == 0x20) ? 11 : 10;
            // Anything shorter than 14 bytes (15 for version 0x20) is rejected here, so PayloadLen
            // below cannot go negative.
            if (Length < HeaderLen + 4)
            {
                return null;
            }
            byte Command = rawFrame[HeaderLen - 2];
            byte CmdVersion = rawFrame[HeaderLen - 1];
            // Example: a 16-byte frame of version 0x10 gives HeaderLen 10, the command at byte 8,
            // the command version at byte 9, a 2-byte payload at bytes 10 and 11, and the trailer
            // at bytes 12 to 15.
            UInt16 PayloadLen = (UInt16)(Length - HeaderLen - 4);
            byte[] Payload = new byte[PayloadLen];
            Buffer.BlockCopy(rawFrame, HeaderLen, Payload, 0, PayloadLen);

            // The frame is rebuilt through the constructor rather than kept. SubCmd and PinCode
            // take their defaults, so any subcommand or PIN bytes the received frame held stay
            // inside Payload, and the frame version, length and CRC are computed afresh.
            return new L2P_Request(Command, CmdVersion, ref Payload, FrameControl);
        }

        /// <summary>
        /// Payload is only read; the frame is assembled in a new m_rawFrame in this order: start
        /// code, version, four zero bytes, length, frame type, command, command version, PIN,
        /// subcommand, payload, then the 4-byte trailer.
        /// </summary>
        public L2P_Request(byte Cmd, byte CmdVersion, ref byte[] Payload, L2PUMB_FrameControl FrameControl = null, string CmdName = "", byte SubCmd = 0xFF, L2P_PinCode PinCode = null):
        base(Cmd, SubCmd, CmdVersion, CmdName, L2PUMB_FrameType.Frametype_Request, FrameControl)
        {
            uint len = (uint)Payload.Length;
            uint CurOfs = 0;

            m_Valid = true;
            m_PinCode = PinCode;
            // m_PayloadLength counts everything between the command version and the trailer, not
            // just Payload: the subcommand byte and the PIN bytes are added below.
            m_PayloadLength = len;

            if (HasSubcommand)
            {
                m_PayloadLength += 1;
            }

            if (m_PinCode != null)
            {
                m_PayloadLength += (byte)m_PinCode.Length;
            }

            // The length field carries the counted payload plus 2; the fixed header bytes are not
            // in it. Example: a 2-byte payload with a subcommand gives m_PayloadLength 3 and a
            // length value of 5.
            uint FramelenVal = m_PayloadLength;

            // Add framehead+framets+crc
            FramelenVal += 2;

            // The fixed overhead is 14 bytes: the 8 bytes before the command, the command and its
            // version, then the start code, two CRC bytes and the stop code. Example:
            // m_PayloadLength 3 gives a 17-byte frame.
            uint raw_packet_size = 8 + 2 + m_PayloadLength + 1 + 2 + 1;

            // Above 210 (0xD2) counted bytes, the frame switches to version 0x20 and a 2-byte
            // length field, which is why it grows by one byte. At the limit, 210 + 2 = 212 still
            // fits the one-byte length of version 0x10. Example: 259 counted bytes give a 274-byte
            // frame and a length value of 261.
            if (m_PayloadLength > 0xD2)
            {
                m_FrameVersion = 0x20;
                raw_packet_size += 1;
            }
            else
            {
                m_FrameVersion = 0x10;
            }

            m_rawFrame = new byte[raw_packet_size];

            Buffer.BlockCopy(Payload, 0, m_rawFrame, 0, Payload.Length);

            // Start seq
            m_rawFrame[CurOfs++] = 0x01;

            // Frame Version
            m_rawFrame[CurOfs++] = m_FrameVersion;

            // Reserved 4 bytes
            m_rawFrame[CurOfs++] = 0;
            m_rawFrame[CurOfs++] = 0;
            m_rawFrame[CurOfs++] = 0;
            m_rawFrame[CurOfs++] = 0;

            // This must follow the version decision above: the extra byte reserved for version
            // 0x20 is filled here, and every later offset moves one byte on.
            if (m_FrameVersion == 0x20)
            {
                UInt16 FramelenValue16 = (UInt16)FramelenVal;
                // BitConverter writes the 16-bit length in the machine's byte order, which is
                // little-endian on the usual .NET platforms.
                Buffer.BlockCopy(BitConverter.GetBytes(FramelenValue16), 0, m_rawFrame, (int)CurOfs, 2);
                CurOfs += 2;
            }
            else
            {
                // Frame Length
                m_rawFrame[CurOfs++] = (byte)FramelenVal;
            }

            // Frametype == Request
            m_rawFrame[CurOfs++] = 0x02;

            // Command-ID
            m_rawFrame[CurOfs++] = m_Cmd;

            // Command-Version
            m_rawFrame[CurOfs++] = m_CmdVersion;
            
            // The PIN goes before the subcommand, and m_PinCode.Length bytes are copied, matching
            // what was added to m_PayloadLength.
            if (m_PinCode != null)
            {
                // 7-byte PIN given
                Buffer.BlockCopy(m_PinCode.ByteArray, 0, m_rawFrame, (int)CurOfs, m_PinCode.Length);
                CurOfs += (uint)m_PinCode.Length;
            }

            if (HasSubcommand)
            {
                m_rawFrame[CurOfs++] = Subcommand;
            }

            // An empty payload, as in the status and reset requests, copies nothing, so the start
            // code follows the header, PIN or subcommand directly.
            if (len > 0)
            {
                Buffer.BlockCopy(Payload, 0, m_rawFrame, (int)CurOfs, (int)len);
                CurOfs += len;
            }

            // BRITERIX-Trailer startCode
            m_rawFrame[CurOfs++] = 0x03;

            // Calc CRC
            byte[] CRC = CalcCRC();

            // CalcCRC is called once the start code is written, while these two CRC slots and the
            // stop code are still zero; CRC[0] is stored first.
            m_rawFrame[CurOfs++] = CRC[0];
            m_rawFrame[CurOfs++] = CRC[1];

            // Stop Code
            m_rawFrame[CurOfs++] = 0x04;
        }

        // Generates L2P status request packet
        public static L2P_Request Gen_StatusRequest()
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_STATUS, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Status Request");

            return Request;
        }

        /// <summary>
        /// SubCommand defaults to L2P_SUBCMD_RESET_SW; any other byte a caller passes goes into the
        /// frame unchecked.
        /// </summary>
        public static L2P_Request Gen_ResetRequest(byte SubCommand = L2P_Command.L2P_SUBCMD_RESET_SW)
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_RESET, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Reset Command", SubCommand);

            return Request;
        }

        public static L2P_Request Gen_ReadChannelDataRequest(UInt16 uChannelNum)
        {
            // The channel number becomes a 2-byte payload in the byte order BitConverter returns.
            byte[] Payload = BitConverter.GetBytes(uChannelNum);

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_GETCHANNEL, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Channel");

            return Request;
        }

        public static L2P_Request Gen_ReadChannelInfo(UInt16 uChannelNum)
        {
            byte[] Payload = BitConverter.GetBytes(uChannelNum);

            // Uses the same 2-byte channel payload as Gen_ReadChannelDataRequest, but is sent as a
            // GETDEVINFO command with the channel-info subcommand.
            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_GETDEVINFO, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Channel", L2P_Command.L2P_SUBCMD_GETDEVINFO_GETCHANNEL_INFO);

            return Request;
        }

        public static L2P_Request Gen_ReadDeviceName()
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_GETDEVINFO, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read DeviceName", L2P_Command.L2P_SUBCMD_GETDEVINFO_DEVNAME);

            return Request;
        }

        /// <summary>
        /// Generic form of the GETDEVINFO requests: the caller picks the subcommand, and the
        /// payload stays empty.
        /// </summary>
        public static L2P_Request Gen_ReadDeviceInfo(byte SubCommand)
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_GETDEVINFO, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Device Information", SubCommand);

            return Request;
        }

        public static L2P_Request Gen_ReadAvailAdjustParams()
        {
            byte[] Payload = new byte[0];

            // This request, the other two adjustment requests and Gen_TestCMD carry the same PIN
            // value; every other factory here passes no PIN.
            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_ADJDATA, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read available Adjustment Parameters", L2P_Command.L2P_SUBCMD_ADJDATA_GET_VALUES, new L2P_PinCode(0x2A68E80C));

            return Request;
        }

        public static L2P_Request Gen_ReadAdjustParam(byte byValueID)
        {
            byte[] Payload = new byte[1];

            // The one-byte payload is the ID of the parameter to read.
            Payload[0] = byValueID;

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_ADJDATA, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Adjustment Parameter", L2P_Command.L2P_SUBCMD_ADJDATA_READ_VALUE, new L2P_PinCode(0x2A68E80C));

            return Request;
        }

        public static L2P_Request Gen_WriteAdjustparam(byte byValueID, L2PUMB_DataValue DataValue )
        {
            // GetType here is the datatype code from L2PUMB_DataValue, not System.Object.GetType.
            // A null DataValue throws at this line.
            byte byDatatype = DataValue.GetType();

            // The payload is three leading bytes (the constant 1, the value ID and the datatype
            // code) followed by GetSize bytes of value. Example: a U16 value gives a 5-byte
            // payload, and a U8 value a 4-byte one.
            byte[] Payload = new byte[3 + DataValue.GetSize()];

            Payload[0] = 1;
            Payload[1] = byValueID;
            Payload[2] = byDatatype;

            // GetBytes returns two bytes for U8 and S8, but GetSize reports 1, so only the first
            // of them is copied. For an unknown datatype, GetBytes returns null and this copy
            // throws.
            Buffer.BlockCopy(DataValue.GetBytes(), 0, Payload, 3, DataValue.GetSize());

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_ADJDATA, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Adjustment Parameter", L2P_Command.L2P_SUBCMD_ADJDATA_WRITE_VALUE, new L2P_PinCode(0x2A68E80C));

            return Request;
        }

        public static L2P_Request Gen_E2Read(UInt16 uAddr, byte byDataSize)
        {
            // Three bytes: the 16-bit address in BitConverter byte order at offsets 0 and 1, then
            // the number of bytes to read.
            byte[] Payload = new byte[1 + 2];
            Buffer.BlockCopy(BitConverter.GetBytes(uAddr), 0, Payload, 0, 2);
            Payload[2] = byDataSize;

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_E2_READ, L2P_Command.L2P_CMDVER_10, ref Payload, null, "EEProm Read");

            return Request;
        }

        public static L2P_Request Gen_E2Write(UInt16 uAddr, byte[] byData)
        {
            byte[] Payload = new byte[1 + 2 + byData.Length];
            Buffer.BlockCopy(BitConverter.GetBytes(uAddr), 0, Payload, 0, 2);
            // Convert.ToByte throws OverflowException when byData holds more than 255 bytes, and
            // the exception leaves this method. Example: 4 data bytes give a 7-byte payload of
            // address, count 4 and the data.
            Payload[2] = Convert.ToByte(byData.Length);
            Buffer.BlockCopy(byData, 0, Payload, 1 + 2, byData.Length);

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_E2_WRITE, L2P_Command.L2P_CMDVER_10, ref Payload, null, "EEProm Write");

            return Request;
        }

        public static L2P_Request Gen_TestCMD(byte SubCommand)
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_TESTCMD, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Testcommand", SubCommand, new L2P_PinCode(0x2A68E80C));

            return Request;
        }

        public static L2P_Request Gen_ReadAvailableChannelsRequest()
        {
            byte[] Payload = new byte[0];

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_GETDEVINFO, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Read Available Channels", L2P_Command.L2P_SUBCMD_GETDEVINFO_GETCHANNELS);

            return Request;
        }

        public static L2P_Request Gen_InitFWUpdate( uint FWSize, byte FWversion, uint FWTime, UInt16 CRC)
        {
            // Eleven bytes: size (4), version (1), time (4) and CRC (2), each multi-byte field in
            // BitConverter byte order. Even with a subcommand byte counted, this stays a version
            // 0x10 frame.
            byte[] Payload = new byte[ 4 + 1 + 4 + 2 ];
            Buffer.BlockCopy(BitConverter.GetBytes(FWSize), 0, Payload, 0, 4);
            Payload[4] = FWversion;
            Buffer.BlockCopy(BitConverter.GetBytes(FWTime), 0, Payload, 4+1, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(CRC), 0, Payload, 4+1+4, 2);

            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_FWUPDATE, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Initialize FW Update", L2P_Command.L2P_SUBCMD_FWUPDATE_INIT);

            return Request;
        }

        public static L2P_Request Gen_InitFWData(ref byte[] Data )
        {
            // The cast keeps only the low 16 bits, so the length prefix matches Data only for
            // chunks under 65536 bytes.
            ushort len = (ushort)Data.Length;
            byte[] Payload = new byte[Data.Length + 2];
            Buffer.BlockCopy(BitConverter.GetBytes(len), 0, Payload, 0, 2);
            Buffer.BlockCopy(Data, 0, Payload, 2, Data.Length);

            // With the 2-byte prefix and a subcommand byte counted, chunks of 208 bytes or more
            // exceed 210 counted bytes and produce a version 0x20 frame with a 2-byte length
            // field.
            L2P_Request Request = new L2P_Request(L2P_Command.L2P_CMD_FWUPDATE, L2P_Command.L2P_CMDVER_10, ref Payload, null, "Transfer FW Data", L2P_Command.L2P_SUBCMD_FWUPDATE_TX);

            return Request;
        }   
    }

    // Encapsulates template data block within L2P response packet
    public class L2P_Data
    {
        /// <summary>
        /// A private copy of the slice, so later changes to the source array do not reach it.
        /// </summary>
        private Byte[] m_byData;
        private UInt32 m_Len;

        /// <summary>
        /// Copies len bytes starting at offset; Buffer.BlockCopy throws if offset + len runs past
        /// the end of Data.
        /// </summary>
        public L2P_Data(ref Byte[] Data, UInt32 offset, UInt32 len)
        {
            m_byData = new Byte[len];
            Buffer.BlockCopy(Data, (int)offset, m_byData, 0, (int)len);
            m_Len = len;
        }

        /// <summary>
        /// Reads the stored bytes most significant first: they are reversed and BitConverter reads
        /// the first two. Example: {0x12, 0x34} gives 0x1234 on a little-endian machine. An empty
        /// block returns 0, a one-byte block throws, and with four bytes only the last two count.
        /// </summary>
        public UInt16 GetUInt16()
        {
            UInt16 ret = 0;
            if (m_Len != 0)
            {
                Byte[] Data = new Byte[m_Len];
                for (int o = 0; o < m_Len; o++)
                {
                    Data[o] = m_byData[(m_Len - 1) - o];
                }
                ret = BitConverter.ToUInt16(Data, 0);
            }

            return ret;
        }

        /// <summary>
        /// Uses the same reversal as GetUInt16. Example: {0x3F, 0x80, 0x00, 0x00} gives 1.0 on a
        /// little-endian machine. A block shorter than four bytes throws, and an empty one returns
        /// 0.
        /// </summary>
        public float GetFloat32()
        {
            float ret = 0;
            if (m_Len != 0)
            {
                Byte[] Data = new Byte[m_Len];
                for (int o = 0; o < m_Len; o++)
                {
                    Data[o] = m_byData[(m_Len - 1) - o];
                }
                ret = BitConverter.ToSingle(Data, 0);
            }

            return ret;
        }
    }

    // Interprets L2P status code
    public class L2P_Status
    {
        public const byte L2P_STATUS_OK = 0;

        public class L2P_StatusLUT
        {
            public byte m_Status = 0;
            public string m_StatusText = "";

            public L2P_StatusLUT(byte Status, string Text)
            {
                m_Status = Status;
                m_StatusText = Text;
            }
        }

        /// <summary>
        /// Status codes with their texts, searched in order by LookupStatus. Every code appears
        /// once, so the first match is the only one; gaps such as 0x15 to 0x1F have no entry.
        /// </summary>
        static L2P_StatusLUT[] m_StatusLUT = new L2P_StatusLUT[] 
        {
          new L2P_StatusLUT(0, "OK"),
          new L2P_StatusLUT(0x10,"Unbekanntest Kommando"),
          new L2P_StatusLUT(0x11,"ungültige Parameter"),
          new L2P_StatusLUT(0x12,"ungültige Header-Version"),
          new L2P_StatusLUT(0x13,"ungültige Version des Befehls"),
          new L2P_StatusLUT(0x14,"Passwort für Kommando falsch"),
          new L2P_StatusLUT(0x20,"Lesefehler"),
          new L2P_StatusLUT(0x21,"Schreibfehler"),
          new L2P_StatusLUT(0x22,"Zu lang"),
          new L2P_StatusLUT(0x23,"ungültige Adresse"),
          new L2P_StatusLUT(0x24,"ungültiger Kanal"),
          new L2P_StatusLUT(0x25,"Kommando in diesem Modus nicht möglich"),
          new L2P_StatusLUT(0x26,"unbekanntes Abgleich-Kommando"),
          new L2P_StatusLUT(0x27,"Fehler bei der Kalibrierung"),
          new L2P_StatusLUT(0x28,"Busy"),
          new L2P_StatusLUT(0x29,"Unterspannung"),
          new L2P_StatusLUT(0x2A,"Hardwarefehler"),
          new L2P_StatusLUT(0x2B,"Fehler in der Messung"),
          new L2P_StatusLUT(0x2C,"Fehler bei der Geräteinitialisierung"),
          new L2P_StatusLUT(0x2D,"Fehler im Betriebssystem"),
          new L2P_StatusLUT(0x30,"Fehler, Default-Konfiguration wurde geladen"),
          new L2P_StatusLUT(0x31,"Abgleich ist ungültig, Messung nicht möglich"),
          new L2P_StatusLUT(0x32,"CRC-Fehler, Default-Konfiguration geladen"),
          new L2P_StatusLUT(0x33,"CRC-Fehler Abgleich-Daten, Messung nicht möglic"),

          new L2P_StatusLUT(0x34,"Abgleich Step 1"),
          new L2P_StatusLUT(0x35,"Abgleich OK"),
          new L2P_StatusLUT(0x36,"Kanal deaktiviert"),

          new L2P_StatusLUT(0x50,"Messgröße (+Offset) liegt oberhalb des eingestellten Darstellungsbereichs"),
          new L2P_StatusLUT(0x51,"Messgröße (+Offset) liegt unterhalb des eingestellten Darstellungsbereichs"),
          new L2P_StatusLUT(0x52,"Messwert (physikalisch) liegt oberhalb des Messbereichs"),
          new L2P_StatusLUT(0x53,"Messwert (physikalisch) liegt unterhalb des Messbereichs"),
          new L2P_StatusLUT(0x54,"Messdaten ungültig oder nicht vorhanden"),
          new L2P_StatusLUT(0x55,"Umgebungsbedingung! Keine Messung möglich"),

          new L2P_StatusLUT(0x60,"CRC-Fehler in den Flash-Daten"),
          new L2P_StatusLUT(0x61,"Fehler beim Schreiben ins Flash"),
          new L2P_StatusLUT(0x62,"Flash enthält ungültige Float-Werte"),

          new L2P_StatusLUT(0x80,"Firmwareübertragungsmodus nicht möglich"),
          new L2P_StatusLUT(0x81,"CRC Fehler"),
          new L2P_StatusLUT(0x82,"Zeitfenster abgelaufen"),
        };

        /// <summary>
        /// A linear search over the table. A code with no entry returns "---", and so does any
        /// value above 255, since the entries hold bytes.
        /// </summary>
        public static string LookupStatus(UInt16 Status)
        {
            for (int i = 0; i < m_StatusLUT.Length; i++)
            {
                if (m_StatusLUT[i].m_Status == Status)
                {
                    return m_StatusLUT[i].m_StatusText;
                }
            }

            return "---";
        }
    }

    // Encapsulates L2P subcommand type
    public class L2P_SubCMD_Desc
    {
        /// <summary>
        /// Pairs a display identifier with a subcommand byte; both are fixed at construction, as
        /// the properties have no setters.
        /// </summary>
        string m_Identifier;
        byte m_SubCommand;

        public string Identifier
        {
            get
            {
                return m_Identifier;
            }
        }

        public byte SubCommand
        {
            get
            {
                return m_SubCommand;
            }
        }

        public L2P_SubCMD_Desc(string Identifier, byte SubCommand)
        {
            m_Identifier = Identifier;
            m_SubCommand = SubCommand;
        }
    }

    // Encapsulates L2P specific adjustment parameter
    public class L2P_AdjParam
    {
        public byte ValueID
        {
            set;
            get;
        }
        public byte ValueType
        {
            set;
            get;
        }
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// AdjValue, AdjValueMin and AdjValueMax start null; only AdjValue is filled by the methods
        /// of this class.
        /// </summary>
        public L2PUMB_DataValue AdjValue
        {
            set;
            get;
        }
        public L2PUMB_DataValue AdjValueMin
        {
            set;
            get;
        }
        public L2PUMB_DataValue AdjValueMax
        {
            set;
            get;
        }
        public L2P_AdjParam()
            : this(0, "", 0)
        {
        }

        public L2P_AdjParam(byte ValueID, string Name, byte ValueType)
        {
            this.ValueID = ValueID;
            this.Name = Name;
            this.ValueType = ValueType;

            AdjValue = null;
            AdjValueMin = null;
            AdjValueMax = null;
        }

        // Requests the list of available adjustment parameters and reads each of them
        public static L2P_AdjParam[] ReadAvailAdjParms(L2PUMB_FrameControl FrameControl)
        {
            // Stays null when the list request fails or the reply carries no list, and callers get
            // null back in that case.
            L2P_AdjParam[] AdjParamList = null;

            uint Index = 0;

            L2P_Request Request = L2P_Request.Gen_ReadAvailAdjustParams();

            // The reply is cast directly, so a frame of any type other than L2P_Response throws
            // InvalidCastException, while a null reply passes to the check below.
            L2P_Response Response = (L2P_Response)FrameControl.SendRawFrame(Request, false, 500);

            if (Response != null && Response.Valid == true && Response.AdjParamList != null)
            {
                // The array is sized for every listed ID, but Index counts only the parameters
                // read successfully.
                AdjParamList = new L2P_AdjParam[Response.AdjParamList.Length];

                foreach (byte byValueID in Response.AdjParamList)
                {
                    L2P_Request ReqAdjInfo = L2P_Request.Gen_ReadAdjustParam(byValueID);

                    // This first read supplies the name and type. ReadAdjValue then sends a second
                    // read for the same ID to fetch the value, so n listed parameters cost 1 + 2n
                    // requests in all.
                    L2P_Response ResAdjInfo = (L2P_Response)FrameControl.SendRawFrame(ReqAdjInfo, false, 500);

                    if (ResAdjInfo != null && ResAdjInfo.Valid == true)
                    {
                        AdjParamList[Index] = new L2P_AdjParam(byValueID, ResAdjInfo.AdjParam.Name, ResAdjInfo.AdjParam.ValueType);
                        // If this second read fails, the entry is still kept, with AdjValue left
                        // null.
                        AdjParamList[Index].ReadAdjValue(FrameControl);
                        Index++;
                    }
                }
                // A parameter whose read failed leaves no empty entry behind.
                Array.Resize(ref AdjParamList, (int)Index);
            }
            return AdjParamList;
        }

        // does a individual read request to read this parameter
        // A full list of available parameters can be obtained by calling ReadAvailAdjParms()
        public L2PUMB_DataValue ReadAdjValue( L2PUMB_FrameControl FrameControl )
        {
            // Sends a fresh read each time. The value in the reply replaces AdjValue, while a
            // failed or missing reply keeps the previous value (null for a new object), and that
            // value is returned.
            L2P_Request Request = L2P_Request.Gen_ReadAdjustParam(ValueID);
            L2P_Response Response = (L2P_Response)FrameControl.SendRawFrame(Request, false, 500);

            if (Response != null && Response.Valid == true)
            {
                AdjValue = Response.AdjParam.AdjValue;
            }

            return AdjValue;
        }

        // does an individual write request to write this parameter
        public bool WriteAdjValue(L2PUMB_FrameControl FrameControl)
        {
            // Sends whatever AdjValue currently holds, so set it first, for example through
            // SetByString; a null AdjValue throws in Gen_WriteAdjustparam. The result reports only
            // Response.Valid; no value is read back.
            L2P_Request Request = L2P_Request.Gen_WriteAdjustparam(ValueID, AdjValue);
            L2P_Response Response = (L2P_Response)FrameControl.SendRawFrame(Request, false, 500);

            if (Response != null && Response.Valid == true)
            {
                return true;
            }

            return false;
        }
    }
}
