/*
 * Builds and parses the byte frames of the BRITERIX protocol on top of the common L2PUMB_Frame.
 * BRITERIX_Frame adds destination and source addresses, and its Subcommand setter decides whether
 * a subcommand byte is present. The BRITERIX_Request constructor then lays out the raw bytes,
 * delimiters, length byte and CRC. The static Gen_ factories only pack command-specific payload
 * bytes and hand them to that constructor, and FromRaw turns received bytes back into a request
 * the same way. The base class's CalcCRC and Payload read the m_rawFrame that this constructor
 * fills.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using L2PUMB_Common;
using Utilities;

namespace BRITERIX
{
    /// <summary>
    /// Frame with source and destination addresses; the protocol is fixed to BRITERIX.
    /// </summary>
    public class BRITERIX_Frame : L2PUMB_Frame
    {
        /// <summary>
        /// Both addresses are assigned in the constructor body, after the base constructor has run.
        /// BRITERIX_Request reads them through GetRawAddress when it builds the raw frame.
        /// </summary>
        protected BRITERIX_Address m_From;
        protected BRITERIX_Address m_To;

        protected BRITERIX_ExtVersionInfo m_ExtVersionInfo;

        #region Constructor
        /// <summary>
        /// Fixes the protocol to Protocol_BRITERIX. The base constructor stores command, subcommand
        /// and version, and it runs the Subcommand setter below before m_To and m_From are
        /// assigned.
        /// </summary>
        public BRITERIX_Frame(BRITERIX_Address To, BRITERIX_Address From, byte Command, byte SubCommand, byte CmdVersion, string Name, L2PUMB_FrameType FrameType, L2PUMB_FrameControl  FrameControl) : base(Command, SubCommand, CmdVersion, Name, L2PUMB_Protocol.Protocol_BRITERIX, FrameType, FrameControl)
        {
            m_To = To;
            m_From = From;
        }
        #endregion

        #region Properties
        public override byte Subcommand
        {
            get
            {
                return m_SubCommand;
            }
            // Runs from the base constructor. A value of 0 means no subcommand, so m_hasSubCommand
            // stays false and BRITERIX_Request writes no subcommand byte. Any nonzero value sets
            // the flag, and this setter never clears it again.
            protected set
            {
                m_SubCommand = value;

                if (m_SubCommand != 0)
                {
                    m_hasSubCommand = true;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The whole wire image is built once in the constructor; nothing shown here rebuilds
    /// m_rawFrame when fields change later.
    /// </summary>
    public class BRITERIX_Request : BRITERIX_Frame
    {
        #region Constructors
        /// <summary>
        /// Parses a received frame into a request. A frame shorter than 14 bytes, the size of a
        /// request without payload, gives null.
        /// </summary>
        public static BRITERIX_Request FromRaw(ref byte[] rawFrame, L2PUMB_FrameControl FrameControl)
        {
            // Example: a 14-byte frame has no payload, so SubFrameLen becomes 0 and the payload
            // array is empty; a 17-byte frame yields the 3 bytes at offsets 10..12.
            UInt16 FrameLen                 = (UInt16)rawFrame.Length;                       
            UInt16 SubFrameLen                  = 0;
		        
            if(FrameLen < 14)
            {
               return null;
            }
	        // Offsets 8 and 9 follow the layout the constructor writes: the command comes right
	        // after the 0x02 delimiter at offset 7, and the version comes after the command.
	        byte Cmd                            = rawFrame[8];
            byte CmdVersion                 = rawFrame[9];

            SubFrameLen = FrameLen;
            SubFrameLen -= 14;                // skip header, cmd and CRC --> [DT2 (01) SRC_ad2 SRC_ad1 DST_ad2 DST_ad1 LEN DT2 CMD CMD_VER Payload DT3 CRC1 CRC2 DT4]
                                    // len is counted from src onwards, this means len = src + dst + cmd + cmd_ver + payload + CRCDelim = length(rawframe) - 8

            byte[] SubFramePayload = new byte[SubFrameLen];

            // Every byte between CmdVersion and the 0x03 delimiter is copied, including a
            // subcommand byte if the sender put one there. The request is then built with SubCmd
            // 0, so that byte becomes the first payload byte. The constructor re-encodes the frame
            // and recomputes the CRC, so RawFrame of the result is the rebuilt image rather than
            // the received bytes.
            System.Buffer.BlockCopy(rawFrame, 10, SubFramePayload,0,SubFrameLen);
            
            // Byte order in the raw address pairs is swapped for the BRITERIX_Address arguments; the
            // destination is at 2..3 and the source at 4..5.
            return new BRITERIX_Request(new BRITERIX_Address(rawFrame[3],rawFrame[2],true),new BRITERIX_Address(rawFrame[5],rawFrame[4],true),Cmd, CmdVersion, ref SubFramePayload,FrameControl);
        }

        /// <summary>
        /// Writes the frame 0x01 0x10, To(2), From(2), Len, 0x02, Cmd, CmdVersion, optional
        /// subcommand, payload, 0x03, CRC low, CRC high, 0x04. For the status request, with an
        /// empty payload and no subcommand, that is 14 bytes with Len = 2.
        /// </summary>
        public BRITERIX_Request(BRITERIX_Address To, BRITERIX_Address From, byte Cmd, byte CmdVersion, ref byte[] Payload, L2PUMB_FrameControl FrameControl = null, string CmdName = "", byte SubCmd = 0) : base (  To, From,   Cmd, SubCmd, CmdVersion,  CmdName,     L2PUMB_FrameType.Frametype_Request, FrameControl)
        {
		    // A payload over 255 bytes makes Convert.ToByte throw OverflowException. The same
		    // happens at the second conversion when a subcommand byte lifts the length to 256.
		    byte PayloadLen2send= System.Convert.ToByte(Payload.Length);
	        UInt32 i = 0;

            m_Valid = true;

      		// m_PayloadLength counts the subcommand byte as payload. That is why the base Payload
      		// getter, which reads from offset 10, returns the subcommand first.
      		m_PayloadLength = PayloadLen2send;
            if (HasSubcommand)
            {
                m_PayloadLength++;
            }
	        byte FrameLen           = System.Convert.ToByte(m_PayloadLength);
	        FrameLen           += 2;                // BRITERIX Frames include Cmd+CmdVersion in FrameLen

            // The size is 10 header bytes through CmdVersion, then the payload with any
            // subcommand, then 0x03, two CRC bytes and 0x04.
            m_rawFrame = new Byte[10 + m_PayloadLength + 1 + 2 + 1];
      		
            m_rawFrame[i++] = 0x01;
            m_rawFrame[i++] = 0x10;
             
            // GetRawAddress must return at least two bytes, and only the first two are copied. The
            // destination precedes the source.
            Buffer.BlockCopy (m_To.GetRawAddress(),0,m_rawFrame,(int)i,2);
            i+=2;

            Buffer.BlockCopy (m_From.GetRawAddress(),0,m_rawFrame,(int)i,2);
            i+=2;

		    // The length byte at offset 6 is payload plus subcommand plus 2; for example, a 3-byte
		    // payload with a subcommand gives 6.
		    m_rawFrame[i++] = FrameLen;

            m_rawFrame[i++] = 0x02;
            m_rawFrame[i++] = m_Cmd;
            m_rawFrame[i++] = m_CmdVersion;

            if (HasSubcommand)
            {
                m_rawFrame[i++] = Subcommand;
            }

            if (PayloadLen2send > 0)
            {
                Buffer.BlockCopy(Payload, 0, m_rawFrame, (int)i, (int)PayloadLen2send);
                i += PayloadLen2send;
            }
		    // The 0x03 delimiter must be in place before CalcCRC. The CRC covers every byte up to
		    // and including it and skips only the last three slots.
		    m_rawFrame[i++] =  0x03;

		    m_rawFrameCRC = CalcCRC();

		    // The CRC is written low byte first, then high byte, and the 0x04 end delimiter
		    // follows as the last array element.
		    m_rawFrame[i++] = m_rawFrameCRC[0];
		    m_rawFrame[i++] = m_rawFrameCRC[1];

		    m_rawFrame[i] =  0x04;        
        }
        #endregion
        #region Factory Methods
        #region Status Request
        /// <summary>
        /// Empty payload and no subcommand, so the frame is the 14-byte minimum that FromRaw
        /// accepts.
        /// </summary>
        public static BRITERIX_Request Gen_StatusRequest(BRITERIX_Address To, BRITERIX_Address From)
        {
                byte[] empty = new byte[0];

                return new BRITERIX_Request(To, From, 38, 16, ref empty, null, "Status Request");
        }
        #endregion

        #region Reset
        /// <summary>
        /// Reset in case of BRITERIX
        /// </summary>
        public static BRITERIX_Request Gen_ResetRequest(BRITERIX_Address To, BRITERIX_Address From, byte SubCommand = 0x10)
        {
                // Passing SubCommand 0 drops the subcommand byte. The default 0x10 adds one, which
                // gives a 15-byte frame.
                byte[] empty = new byte[0];

                return new BRITERIX_Request(To, From, 37, 16, ref empty, null, "Reset Command", SubCommand); 
        }
        #endregion

        #region Data Frames
        public static BRITERIX_Request Gen_ReadChannelDataRequest(BRITERIX_Address To, BRITERIX_Address From, UInt16 uChannelNum)
        {
            // BitConverter uses host byte order, so on a little-endian machine channel 0x0102 is
            // sent as 02 01.
            byte[] DataArray = BitConverter.GetBytes(uChannelNum);
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadData, 16, ref DataArray, null, "Read Channel");
        }
        #endregion

        #region Channel Info
        /// <summary>
        /// Read string channel info 
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        /// <param name="uChannelNum"></param>
        public static BRITERIX_Request Gen_ReadChannelInfo(BRITERIX_Address To, BRITERIX_Address From, UInt16 uChannelNum)
        {
            // Sends the same 2-byte channel payload as the read-data request, with GetChannelInfo
            // as the subcommand byte when that value is nonzero.
            byte[] DataArray = BitConverter.GetBytes(uChannelNum);
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadDeviceInfo, 16, ref DataArray, null, "Read Channel",(byte)L2PUMB_CommonCommands_SubCmd.GetChannelInfo);

        }
        #endregion

        #region Read Bootloader Version
        public static BRITERIX_Request Gen_ReadBLVersion(BRITERIX_Address To, BRITERIX_Address From, UInt16 uChannelNum)
        {
            // Works like Gen_ReadChannelInfo but uses the GetBootloaderVersion subcommand and a
            // different name.
            byte[] DataArray = BitConverter.GetBytes(uChannelNum);
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadDeviceInfo, 16, ref DataArray, null, "Read Bootloader Version", (byte)L2PUMB_CommonCommands_SubCmd.GetBootloaderVersion);

        }
        #endregion
        #region Read Static Device Info
        #region Read Devicename
        #region Devicename
        public static BRITERIX_Request Gen_ReadDeviceName(BRITERIX_Address To, BRITERIX_Address From)
        {
                // No payload is sent; when GetDeviceName is nonzero, the subcommand byte alone
                // selects what is read.
                byte[] NoArray = new byte[0];
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadDeviceInfo, 16, ref NoArray, null, "Read DeviceName", (byte)L2PUMB_CommonCommands_SubCmd.GetDeviceName);
        }
        #endregion
        #endregion
        #region Read HW/SW version
        public static BRITERIX_Request Gen_ReadSwHwVersion(BRITERIX_Address To, BRITERIX_Address From)
        {
                // An explicit SubCmd of 0 means no subcommand byte is written, so the frame is 14
                // bytes.
                byte[] NoArray = new byte[0];
                return new BRITERIX_Request(To, From, 0x20, 16, ref NoArray, null, "Read HW/FW Version",0);
        }
        #endregion
        #region Read Device info
        public static BRITERIX_Request Gen_ReadDeviceInfo(BRITERIX_Address To, BRITERIX_Address From, byte SubCommand)
        {
                // The caller's SubCommand selects what is read; 0 sends the bare command with no
                // subcommand byte.
                byte[] NoArray = new byte[0];
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadDeviceInfo, 0x10, ref NoArray, null, "Read Device Information", SubCommand);
        }
        #endregion
        #region Read Available Channels
        public static BRITERIX_Request Gen_ReadAvailableChannelsRequest(BRITERIX_Address To, BRITERIX_Address From)
        {
                byte[] NoArray = new byte[0];
                return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.ReadDeviceInfo, 16, ref NoArray, null, "Read Available Channels",(byte)L2PUMB_CommonCommands_SubCmd.GetAllMeas);
             
        }
        #endregion
        #endregion
        #region Read configuration
        public static BRITERIX_Request Gen_ReadConfiguration(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, UInt16 Address, byte Length)
        {
            // The payload is a 2-byte start address in host byte order, then the byte count to
            // read. Address 0x0010 with Length 4 gives 10 00 04 on a little-endian host.
            byte[] arrPayload = new byte[3];

            System.Buffer.BlockCopy(BitConverter.GetBytes(Address), 0, arrPayload, 0, 2);
            arrPayload[2] = Length;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadConfiguration, 0x10, ref arrPayload, null, "Read Configuratio");
        }
        #endregion
        #region Write configuration
        public static BRITERIX_Request Gen_WriteConfiguration(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, UInt16 Address, byte[] Data)
        {
            // The cast keeps only the low 8 bits of Data.Length, and only that many bytes are
            // copied. Data of up to 252 bytes is copied whole and, with the 3-byte header, fits
            // the constructor's 255-byte payload limit.
            byte Length = (byte)Data.Length;
            byte[] arrPayload = new byte[3 + Length];

            System.Buffer.BlockCopy(BitConverter.GetBytes(Address), 0, arrPayload, 0, 2);
            arrPayload[2] = Length;
            System.Buffer.BlockCopy(Data, 0, arrPayload, 3, Length);

            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.WriteReadConfiguration, 0x10, ref arrPayload, null, "Write Configuratio");
        }
        #endregion
        #region Write Config PIN (MARWIS only?)
        public static BRITERIX_Request Gen_WriteConfigurationPIN(BRITERIX_Address To, BRITERIX_Address From, UInt16 Address, byte[] Data)
        {
            // The payload starts with the first two bytes of the PIN's ByteArray. The address,
            // length and data fields of Gen_WriteConfiguration follow, shifted by two bytes.
            BRITERIX_PinCode Pin = new BRITERIX_PinCode(0x2209);
            byte Length = (byte)Data.Length;
            byte[] arrPayload = new byte[5 + Length];

            System.Buffer.BlockCopy(Pin.ByteArray, 0, arrPayload, 0, 2);
            System.Buffer.BlockCopy(BitConverter.GetBytes(Address), 0, arrPayload, 2, 2);
            arrPayload[4] = Length;
            System.Buffer.BlockCopy(Data, 0, arrPayload, 5, Length);

            return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.WriteConfiguration, 0x10, ref arrPayload, null, "Write Configuration");
        }
        #endregion
        #region AdjustmentPIN (MARWIS only?)
        public static BRITERIX_Request Gen_WriteAdjustmentPIN(BRITERIX_Address To, BRITERIX_Address From, UInt16 Address, byte[] Data)
        {
            // Builds the same payload and command as Gen_WriteConfigurationPIN, apart from the
            // method name.
            BRITERIX_PinCode Pin = new BRITERIX_PinCode(0x2209);
            byte Length = (byte)Data.Length;
            byte[] arrPayload = new byte[5 + Length];

            System.Buffer.BlockCopy(Pin.ByteArray, 0, arrPayload, 0, 2);
            System.Buffer.BlockCopy(BitConverter.GetBytes(Address), 0, arrPayload, 2, 2);
            arrPayload[4] = Length;
            System.Buffer.BlockCopy(Data, 0, arrPayload, 5, Length);

            return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.WriteConfiguration, 0x10, ref arrPayload, null, "Write Configuration");
        }
        #endregion
        #region Init FW Update
        public static BRITERIX_Request Gen_InitFWUpdate(BRITERIX_Address To, BRITERIX_Address From, UInt32 FWSize, byte FWversion, UInt32 FWTime, UInt16 CRC, bool bReboot, bool bForce)
        {
            // Uses a fixed 13-byte layout in host byte order: size at 0..3, version at 4, time at
            // 5..8, CRC at 9..10, reboot flag at 11 and force flag at 12.
            byte[] args = new byte[13];

            BitConverter.GetBytes(FWSize);

            System.Buffer.BlockCopy(BitConverter.GetBytes(FWSize), 0, args,0,4);                             // FW Length

            args[4] = FWversion;   

            System.Buffer.BlockCopy(BitConverter.GetBytes(FWTime), 0, args,5,4);            
            System.Buffer.BlockCopy(BitConverter.GetBytes(CRC), 0, args,9,2);            

            args[11] = bReboot ? (byte)1 : (byte)0;
            args[12] = bForce  ? (byte)1 : (byte)0;

            return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.TransferFWData, 0x10, ref args, null, "Initialize FW Update", (byte)L2PUMB_CommonCommands_SubCmd.FWUpdInit);
        }
        #endregion
        #region Data transfer
        public static BRITERIX_Request Gen_InitFWData(BRITERIX_Address To, BRITERIX_Address From, ref byte[] Data,UInt32 FWOffset)
        {
            // The payload is a 2-byte chunk length, a 4-byte firmware offset, then the chunk; a
            // 128-byte chunk at offset 0x400 gives a 134-byte payload. A chunk longer than 249
            // bytes pushes the payload past 255, and the constructor throws.
            UInt16 Datalength = (UInt16)Data.Length;

            byte[] args = new byte[(Data.Length+2+4)];

            System.Buffer.BlockCopy(BitConverter.GetBytes(Datalength), 0, args,0,2);
            System.Buffer.BlockCopy(BitConverter.GetBytes(FWOffset), 0, args,2,4);
            System.Buffer.BlockCopy(Data, 0, args,6,Data.Length);

            return new BRITERIX_Request(To, From, (byte)L2PUMB_CommonCommands.TransferFWData, 0x10, ref args, null, "Transfer FW Data",(byte)L2PUMB_CommonCommands_SubCmd.FWUpdData);

        }
        #endregion

        #region Monitorrequest
        public static BRITERIX_Request Gen_MonitorRequest(BRITERIX_Address To, BRITERIX_Address From,string strMonRequest)
        {
            // The string is sent as ASCII bytes with no terminator, and characters outside ASCII
            // are replaced with '?'.
            byte[] args = System.Text.Encoding.ASCII.GetBytes(strMonRequest);

            return new BRITERIX_Request(To, From, 0x2A, 0x10, ref args, null, "Monitor Request");
        }
        #endregion

        #endregion
    } // class BRITERIX_Request
}
