/*
 * Maps a device's reported project and class IDs to a short name and to a device object that
 * supplies its protocol, its table of adjustable parameters, a response decoder and an optional
 * custom panel. Callers get the object from getDeviceObject, then read Protocol and AdjParms and
 * call the virtual gen and get methods. The base versions build the generic BRITERIX or L2P
 * response and return no panel, while the MARWIS subclass swaps in its own response type and
 * control. Both lookups try the project ID first and fall back to the class ID. A separate class
 * collects MARWIS test subcommand byte codes.
 */
using System;
using System.Windows.Forms;


using BRITERIX;
using L2P;
using L2PUMB_Common;


namespace JalmeNo
{
    /// <summary>
    /// Base for per-device behaviour; subclasses set the protocol and parameter table in their
    /// constructors and override only the hooks they need.
    /// </summary>
    public class DeviceSpecific
    {
        /// <summary>
        /// Assigned by subclass constructors; in any subclass that never assigns it, the field
        /// stays null and AdjParms returns null.
        /// </summary>
        protected BRITERIX_ConfigurationParm[] m_BRITERIX_ConfigurationParm;
        protected L2PUMB_Protocol m_Protocol;

        /// <summary>
        /// Hands out the array itself, not a copy, so a change to one of its elements is seen by
        /// every holder of this device object.
        /// </summary>
        public BRITERIX_ConfigurationParm[] AdjParms
        {
            get { return m_BRITERIX_ConfigurationParm; }
        }
        
        public L2PUMB_Protocol Protocol
        {
            get { return m_Protocol; }
        }

        /// <summary>
        /// Returns an empty string, not null, when neither ID is recognised, so callers must test
        /// for the empty string.
        /// </summary>
        public static string getDeviceName(Device_ProjectID ProjectID, Device_ClassID ClassID)
        {
            switch (ProjectID)
            {
                case Device_ProjectID.Dev_Proj_MARWIS_BRITERIX:
                    return "MarwisBRITERIX";

                case Device_ProjectID.Dev_Proj_T660_L2P:
                    return "T660";

                case Device_ProjectID.Dev_Proj_T610_L2P:
                    return "T610";

                // Project ID takes priority; the class ID is consulted only when the project ID
                // matches none of the cases above, so a device reporting an unknown project but
                // the MARWIS class still resolves to "MarwisBRITERIX".
                default:
                    switch (ClassID)
                    {
                        case Device_ClassID.Dev_Class_MARWIS_BRITERIX:
                            return "MarwisBRITERIX";

                        default:
                            break;
                    }
                    break;
            }

            // Reached when the project ID falls into the default branch and the class ID matches
            // no case either.
            return "";
        }

        /// <summary>
        /// Same priority as getDeviceName: the project ID decides first, and the class ID is
        /// checked only for unmatched projects.
        /// </summary>
        public static DeviceSpecific getDeviceObject(Device_ProjectID ProjectID, Device_ClassID ClassID)
        {
            switch (ProjectID)
            {
                case Device_ProjectID.Dev_Proj_MARWIS_BRITERIX:
                    return new Device_MARWIS_BRITERIX();

                case Device_ProjectID.Dev_Proj_T660_L2P:
                    return new Device_T660_L2P();

                // Only two project IDs are matched here, so T610, which getDeviceName does name,
                // falls through to the class-ID check like any other unlisted project.
                default:
                    switch (ClassID)
                    {
                        case Device_ClassID.Dev_Class_MARWIS_BRITERIX:
                            return new Device_MARWIS_BRITERIX();

                        default:
                            break;
                    }
                    break;
            }

            // Null means no device object exists for this pair, so callers must check before
            // reading Protocol or calling the virtual hooks.
            return null;
        }

        /// <summary>
        /// The frame array is passed by ref, so the response constructor may replace the caller's
        /// reference; subclasses override this to return a device-specific subtype.
        /// </summary>
        public virtual BRITERIX.BRITERIX_Response genCustomResponse_BRITERIX(ref byte[] briterix_recv_frame_raw, L2PUMB_FrameControl FrameControl)
        {
            return new BRITERIX_Response(ref briterix_recv_frame_raw, FrameControl);
        }

        /// <summary>
        /// L2P counterpart of the hook above; no subclass in this file overrides it, so the MARWIS
        /// device and the base class both return the generic L2P response.
        /// </summary>
        public virtual L2P.L2P_Response genCustomResponse_L2P(ref byte[] l2p_recv_frame_raw, L2PUMB_FrameControl FrameControl)
        {
            return new L2P_Response(ref l2p_recv_frame_raw, FrameControl);
        }

        /// <summary>
        /// Null tells the caller the device has no custom panel; subclasses that have one override
        /// this.
        /// </summary>
        public virtual UserControl getCustomUserControl(L2PUMB_FrameControl FrameControl)
        {
            return null;
        }

    }

    /// <summary>
    /// MARWIS sensor that talks BRITERIX and has its own response decoder and control panel.
    /// </summary>
    public class Device_MARWIS_BRITERIX : DeviceSpecific
    {
        public Device_MARWIS_BRITERIX()
        {
            // Set before the table so Protocol already reports BRITERIX once the constructor
            // returns.
            m_Protocol = L2PUMB_Protocol.Protocol_BRITERIX;
            // Each entry pairs a BRITERIX GET command with two numeric arguments and a label; a
            // fresh array is built for every device object, so instances don't share it.
            m_BRITERIX_ConfigurationParm = new BRITERIX_ConfigurationParm[] {

                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_PRODUCTION_NUMBER, 2, 0, "Laufende Nummer"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_PRODUCTION_DATE, 2, 0, "Monat+Jahr"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_TEST_LABEL, 2, 0, "Projektnummer"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_HARDWARE_BOARD_CODE, 1, 0, "STÜLI"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_SOFTWARE_BOARD_CODE, 1, 0,   "SPLAN"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__VERSION_HW, 1, 0,  "HW"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__VERSION_SW, 1, 0,    "SW"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__VERSION_SETUP, 1, 0,  "Setup Version"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_MEASURMENT_BOARD_CODE, 2, 0,  "Geräte Version"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__DEVICE_ID, 1, 0, "Geräte-ID"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_LABEL ,40,0, "Bezeichnung"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BRITERIX_PORT_BAUDRATE,1,0,"Baudrate"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BRITERIX_PORT_MODE ,1,0, "Protokoll-Mode"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BRITERIX_PORT_TIMEOUT ,1,0, "Protokoll-Timeout"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__DEBUG_FLAGS, 1, 0,"Debug Flags"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_STATUS_LED_ENABLE ,1,0, "Status-LED aktiviert"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_LED_HEATER_MODE, 1, 0,  "LED Heater Mode"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_LED_HEATER_SETPOINT_TEMPERATURE, 4, 0,"LED Heater Setpoint Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_BODY_HEATER_MODE ,1,0, "Heater Mode"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_BODY_HEATER_SETPOINT_TEMPERATURE, 4,0,  "Heater Setpoint Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_SPOILER_HEATER_MODE ,1,0, "SP Heater Mode"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_LED_BOARD_CODE ,1,0,"LED Board Code"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_ADJ_PROFILE ,1,0,"NIR adjustment profile"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_SUPRESSION_ENABLE ,1,0, "NIR supression"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_MIN_LED_TEMPERATURE ,4,0, "NIR Min LED Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_MAX_LED_TEMPERATURE ,4, 0,"NIR Max LED Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_MIN_BODY_TEMPERATURE ,4,0, "NIR Min BODY Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_MAX_BODY_TEMPERATURE, 4, 0,"NIR Max BODY Temperature"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_NIR_SUPRESSION_ENABLE ,1,0, "NIR supression"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_WET_FILM_HEIGHT_LIMIT_MOIST, 2, 0, "WFH limit moist"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_WET_FILM_HEIGHT_LIMIT_WET, 2, 0,"WFH limit wet"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__ADJ_TFF_SN, 8, 0,"TFF SN"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_MODULE_CONFIGURED, 1, 0,"BT configured"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_MODULE_DISABLED, 1, 0, "BT disabled"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_CONNECTION_MODE, 1, 0,"BT connection mode"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_LINK_POLICY, 1, 0,"BT link policy"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_PIN, 2, 0,"BT PIN"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_PAIRED_BD_ADDR, 6, 0,"BT paired bd-addr"),
                new BRITERIX_ConfigurationParm(BRITERIX_Command.BRITERIX_GET__BT_PAIRED_NAME, 64, 0, "BT paired name")
            };

        }

        /// <summary>
        /// Creates a new control on every call, bound to the given frame control, so each caller
        /// gets its own panel instance.
        /// </summary>
        public override UserControl getCustomUserControl(L2PUMB_FrameControl FrameControl)
        {
            return new Control_Marwis_BRITERIX(FrameControl);
        }

        /// <summary>
        /// Replaces the generic BRITERIX response so frames from this sensor are decoded by the
        /// MARWIS-specific response type.
        /// </summary>
        public override BRITERIX.BRITERIX_Response genCustomResponse_BRITERIX(ref byte[] briterix_recv_frame_raw, L2PUMB_FrameControl FrameControl)
        {
            return new BRITERIX_Response_MARWIS(ref briterix_recv_frame_raw, FrameControl);
        }

    }

    /// <summary>
    /// Test subcommand codes for the MARWIS sensor; it has no access modifier, so it is internal to
    /// this assembly.
    /// </summary>
    class BRITERIX_Command_MARWIS
    {

        public const byte BRITERIX_SUBCMD_TEST_MODE_ON = 0x10;        /* enter test mode */
        public const byte BRITERIX_SUBCMD_TEST_MODE_OFF = 0x11;         /* leave test mode */
        /// <summary>
        /// Suspend mode follows the same on/off pattern as test mode, with off one above on.
        /// </summary>
        public const byte BRITERIX_SUBCMD_TEST_SUSPEND_MODE_ON = 0x20;
        public const byte BRITERIX_SUBCMD_TEST_SUSPEND_MODE_OFF = 0x21;

        /// <summary>
        /// The codes are grouped by their high nibble: 0x1 test mode, 0x2 suspend mode, 0x3 NIR LED
        /// and adjustment profiles, 0x4 heaters.
        /// </summary>
        public const byte BRITERIX_SUBCMD_TEST_NIR_LED_CTRL = 0x30;

        /// <summary>
        /// Adjustment-profile subcommands run in sequence from 0x34 to 0x39 and cover count, read,
        /// binary read and write, calibration and its status.
        /// </summary>
        public const byte BRITERIX_SUBCMD_TEST_NUM_ADJ_PROFILE = 0x34;
        public const byte BRITERIX_SUBCMD_TEST_GET_ADJ_PROFILE = 0x35;
        public const byte BRITERIX_SUBCMD_TEST_GET_ADJ_PROFILE_BIN = 0x36;
        public const byte BRITERIX_SUBCMD_TEST_CAL_ADJ_PROFILE = 0x37;
        public const byte BRITERIX_SUBCMD_TEST_CAL_ADJ_PROFILE_STATUS = 0x38;
        public const byte BRITERIX_SUBCMD_TEST_SET_ADJ_PROFILE_BIN = 0x39;


        /// <summary>
        /// One subcommand per heater, for the body, LED and spoiler heaters in that order.
        /// </summary>
        public const byte BRITERIX_SUBCMD_TEST_SET_BODY_HEATER = 0x40;
        public const byte BRITERIX_SUBCMD_TEST_SET_LED_HEATER = 0x41;
        public const byte BRITERIX_SUBCMD_TEST_SET_SPOILER_HEATER = 0x42;


    }
}
