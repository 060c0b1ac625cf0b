/*
 * Defines the byte codes of the L2P protocol's commands, subcommands, command versions and
 * measurement types. It also defines an L2P frame type built on the shared L2P/UMB frame base and
 * a 4-byte PIN code wrapper. Frames pass Protocol_L2P to the base, so every L2P_Frame is tagged
 * with that protocol, and the subcommand setter records whether a real subcommand is present.
 */
using System;

namespace L2P
{
    public class L2P_Command
    {
        public const byte L2P_CMD_STATUS = 0x26;
        public const byte L2P_CMD_RESET = 0x25;
        public const byte L2P_CMD_GETCHANNEL = 0x23;
        public const byte L2P_CMD_GETDEVINFO = 0x31;
        public const byte L2P_CMD_ADJDATA = 0x39;
        public const byte L2P_CMD_FWUPDATE = 0x37;
        public const byte L2P_CMD_TESTCMD = 0x42;
        public const byte L2P_CMD_E2_READ = 0x21;
        public const byte L2P_CMD_E2_WRITE = 0x22;

        /// <summary>
        /// 0xFF marks a frame with no subcommand, and the Subcommand setter of L2P_Frame tests for
        /// this value.
        /// </summary>
        public const byte L2P_SUBCMD_NONE = 0xFF;

        public const byte L2P_SUBCMD_RESET_SW = 0x10;
        public const byte L2P_SUBCMD_RESET_DEL = 0x11;
        public const byte L2P_SUBCMD_RESET_UPDATE = 0x12;

        public const byte L2P_SUBCMD_ADJDATA_GET_VALUES = 0x00;
        public const byte L2P_SUBCMD_ADJDATA_READ_VALUE = 0x01;
        public const byte L2P_SUBCMD_ADJDATA_WRITE_VALUE = 0x10;

        public const byte L2P_SUBCMD_FWUPDATE_INIT = 0x01;
        public const byte L2P_SUBCMD_FWUPDATE_TX = 0x10;

        public const byte L2P_SUBCMD_GETDEVINFO_DEVNAME = 0x10;
        public const byte L2P_SUBCMD_GETDEVINFO_EXTINFO = 0x13;
        public const byte L2P_SUBCMD_GETDEVINFO_GETCHANNELS = 0x16;
        public const byte L2P_SUBCMD_GETDEVINFO_GETGROUPS = 0x17;
        public const byte L2P_SUBCMD_GETDEVINFO_GETCHANNEL_INFO = 0x30;
        public const byte L2P_SUBCMD_GETDEVINFO_VERIONDATETIME = 0x71;

        public const byte L2P_SUBCMD_TESTCMD_MANU_RESET = 0x25;

        public const byte L2P_CMDVER_10 = 0x10;
        public const byte L2P_CMDVER_11 = 0x11;
    }

    public class L2P_MeasureType
    {
        public const byte L2P_MEASTYPE_ACT = 0x10;
        public const byte L2P_MEASTYPE_MIN = 0x11;
        public const byte L2P_MEASTYPE_MAX = 0x12;
        public const byte L2P_MEASTYPE_AVG = 0x13;

        /// <summary>
        /// Maps the four measurement type codes to three-letter labels. Any other byte, including
        /// 0x00, gives "--".
        /// </summary>
        public static string GetName(byte MeasureType)
        {
            switch (MeasureType)
            {
                case L2P_MEASTYPE_ACT: return "ACT";
                case L2P_MEASTYPE_MIN: return "MIN";
                case L2P_MEASTYPE_MAX: return "MAX";
                case L2P_MEASTYPE_AVG: return "AVG";
                default: return "--";
            }
        }
    }

    public class L2P_Frame : L2PUMB_Common.L2PUMB_Frame
    {
        public const uint L2P_FRAME_MIN_LENGTH = 14;

        /// <summary>
        /// There are two frame formats. Version 0x10 has a 12-byte header and at most 210 payload
        /// bytes, and version 0x20 has a 13-byte header and at most 65535 payload bytes.
        /// </summary>
        public const byte L2P_FRAME_V10 = 0x10; // old L2P protokoll
        public const uint L2P_FRAME_HEADER_LENGTH_V10 = 12;
        public const uint L2P_FRAME_PAYLOAD_MAX_LENGTH_V10 = 210;

        public const byte L2P_FRAME_V20 = 0x20; // new L2P protocoll
        public const uint L2P_FRAME_HEADER_LENGTH_V20 = 13;
        public const uint L2P_FRAME_PAYLOAD_MAX_LENGTH_V20 = 65535;

        protected byte m_FrameVersion;

        public L2P_Frame(byte Command, byte SubCommand, byte CmdVersion, string Name, L2PUMB_Common.L2PUMB_FrameType FrameType, L2PUMB_Common.L2PUMB_FrameControl FrameControl)
            : base(Command, SubCommand, CmdVersion, Name, L2PUMB_Common.L2PUMB_Protocol.Protocol_L2P, FrameType, FrameControl)
        {
        }

        public override byte Subcommand
        {
            get { return m_SubCommand; }
            // Any value other than 0xFF turns m_hasSubCommand on, but writing 0xFF later does not
            // turn it off.
            protected set
            {
                m_SubCommand = value;
                if (m_SubCommand != L2P_Command.L2P_SUBCMD_NONE) m_hasSubCommand = true;
            }
        }
    }

    public class L2P_PinCode
    {
        public const uint L2P_PINCODE_ADJPARM = 0x2A68E80C;
        private uint m_PinCode;

        public L2P_PinCode(uint PinCode)
        {
            m_PinCode = PinCode;
        }

        public byte[] ByteArray
        {
            get
            {
                // BitConverter gives the four bytes in the machine's byte order and builds a new
                // array on each call, so a caller can change the result without affecting later
                // calls.
                byte[] ret = BitConverter.GetBytes(m_PinCode);
                return ret;
            }
        }
        /// <summary>
        /// Fixed at 4 to match the size of ByteArray.
        /// </summary>
        public int Length
        {
            get { return 4; }
        }
    }
}
