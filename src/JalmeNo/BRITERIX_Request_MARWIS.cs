/*
 * Builds device-specific requests that are all sent as BRITERIX_Commands.ReadStatusTable, version
 * 0x10, through the BRITERIX_Request constructor. Each payload starts with the first two bytes of
 * a BRITERIX_PinCode built from the same fixed number. One selector byte follows to tell the
 * operations apart, and then come any arguments. The static factories return plain
 * BRITERIX_Request objects, and all except Gen_ReadAdjProfile pass null as frame control. None of
 * them sets a subcommand, so the selector sits right after the command version, starting at
 * payload offset 2.
 */
using System;
using System.Linq;
using System.Text;
using BRITERIX;
using L2PUMB_Common;
using Utilities;

namespace JalmeNo
{
    /// <summary>
    /// Device-specific requests. The factories build plain BRITERIX_Request objects, not this type.
    /// </summary>
    public class BRITERIX_Request_MARWIS : BRITERIX_Request
    {
        /// <summary>
        /// Only forwards to the BRITERIX_Request constructor; unlike the base constructor,
        /// FrameControl has no default here.
        /// </summary>
        public BRITERIX_Request_MARWIS(BRITERIX_Address To, BRITERIX_Address From, byte Cmd, byte CmdVersion, ref byte[] Payload, L2PUMB_FrameControl FrameControl, string CmdName = "", byte SubCmd = 0)
            : base(To, From, Cmd, CmdVersion, ref Payload, FrameControl, CmdName, SubCmd)
        { }

        #region Factory Methods
        #region Ajustment Profiles
        #region Start Adjustment Profile Calibration

        #region Read Adjustment Profile
        /// <summary>
        /// Generate Command Request for reading an adjustment profile
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        /// <param name="ProfileID"></param>
        /// <param name="FrameControl"></param>
        public static BRITERIX_Request Gen_ReadAdjProfile(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, byte ProfileID, L2PUMB_FrameControl FrameControl)
        {
            // Four bytes: two PIN bytes, selector 0x35, then the profile ID.
            byte[] arrPayload = new byte[4];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x35;
            arrPayload[3] = ProfileID;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, FrameControl, "Read Adjustment Profile");
        }
        #endregion


        #region AdjProfileCalibration
        /// <summary>
        /// Generate Command Request for starting an adjustment profile calibration
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        /// <param name="ProfileID"></param>
        /// <param name="Duration"></param>
        /// <param name="Name"></param>
        /// <param name="UserOverwrite"></param>
        public static BRITERIX_Request Gen_AdjProfileStartCal(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, byte ProfileID, byte Duration, string Name, byte UserOverwrite)
        {
            // Name is converted with Encoding.ASCII, so a null Name makes GetBytes throw
            // ArgumentNullException before any payload is built.
            Byte[] arrName = System.Text.Encoding.ASCII.GetBytes(Name);

            // The 23 bytes hold the PIN at 0..1, selector 0x37 at 2, profile at 3, duration at 4,
            // the overwrite flag at 5 and a 16-byte name field at 6..21. Byte 22, which nothing
            // here writes, stays 0.
            byte[] arrPayload = new byte[23];
            arrPayload = Enumerable.Repeat((byte)0, arrPayload.Length).ToArray();

            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x37;                       
            arrPayload[3] = ProfileID;
            arrPayload[4] = Duration;
            arrPayload[5] = UserOverwrite;
            // Names longer than 16 bytes are cut, and shorter ones leave the rest of the field
            // zero. For example, the name "ABC" fills bytes 6..8, and bytes 9..22 remain 0.
            System.Buffer.BlockCopy(arrName, 0, arrPayload, 6, Math.Min(arrName.Length,16)); 
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Start Adjustment Profile Calibration");
        }
        #endregion

        #region CalStatus
        /// <summary>
        /// Generate Command Request for reading the calibration status
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        public static BRITERIX_Request Gen_AdjProfileStartCalStatus(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From)
        {
            // Three bytes: the PIN and selector 0x38, with no arguments.
            byte[] arrPayload = new byte[3];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x38;                      
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Get calibration status");
        }
        #endregion
        #endregion

        #region Read Adjustment Profile
        /// <summary>
        /// Generate Command Request for reading a binary adjustment profile
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        /// <param name="ProfileID"></param>
        public static BRITERIX_Request Gen_ReadAdjProfileBin(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, byte ProfileID)
        {
            // Same four-byte shape as Gen_ReadAdjProfile, with selector 0x36 instead of 0x35.
            byte[] arrPayload = new byte[4];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x36;
            arrPayload[3] = ProfileID;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Read Adjustment Profile BIN");
        }
        #endregion

        #region Read Adjustment Profile
        /// <summary>
        /// Generate Command Request for writing a binary adjustment profile
        /// </summary>
        /// <param name="To"></param>
        /// <param name="From"></param>
        /// <param name="ProfileID"></param>
        /// <param name="data"></param>
        public static BRITERIX_Request Gen_WriteAdjProfileBin(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From, byte ProfileID, byte[] data)
        {
            // The payload is the PIN, selector 0x39, profile ID, a length byte of
            // (byte)data.Length and then the data. Data longer than 250 bytes pushes the payload
            // past 255, and the constructor throws OverflowException.
            byte[] arrPayload = new byte[5 + data.Length];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x39;                       
            arrPayload[3] = ProfileID;
            arrPayload[4] = (byte)data.Length;
            System.Buffer.BlockCopy(data, 0, arrPayload, 5, data.Length); 
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Write Adjustment Profile BIN");
        }
        #endregion
        #endregion

        #region Enable Test Mode
        /// <param name="To"></param>
        /// <param name="From"></param>
        public static BRITERIX_Request Gen_TestModeOn(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From)
        {
            // Test mode on and off differ only in this selector byte, 0x10 or 0x11. The suspend
            // pair below uses 0x20 and 0x21 the same way.
            byte[] arrPayload = new byte[3];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x10;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Enable Test Mode");
        }
        #endregion

        #region Disable Test Mode
        /// <param name="To"></param>
        /// <param name="From"></param>
        public static BRITERIX_Request Gen_TestModeOff(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From)
        {
            byte[] arrPayload = new byte[3];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x11;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Disable Test Mode");
        }
        #endregion

        #region Enable Suspend Mode
        /// <param name="To"></param>
        /// <param name="From"></param>
        public static BRITERIX_Request Gen_SuspendModeOn(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From)
        {
            // Same three-byte layout as the test-mode requests, with selector 0x20.
            byte[] arrPayload = new byte[3];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x20;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Enable Suspend Mode");
        }
        #endregion

        #region Disable Suspend Mode
        /// <param name="To"></param>
        /// <param name="From"></param>
        public static BRITERIX_Request Gen_SuspendModeOff(BRITERIX.BRITERIX_Address To, BRITERIX.BRITERIX_Address From)
        {
            byte[] arrPayload = new byte[3];
            BRITERIX_PinCode SurfaceCode = new BRITERIX_PinCode(0x7322);
            System.Buffer.BlockCopy(SurfaceCode.ByteArray, 0, arrPayload, 0, 2);

            arrPayload[2] = 0x21;
            return new BRITERIX_Request(To, From, (byte)BRITERIX_Commands.ReadStatusTable, 0x10, ref arrPayload, null, "Disable Suspend Mode");
        }
        #endregion

        #endregion
    }
}
