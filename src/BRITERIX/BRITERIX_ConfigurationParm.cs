/*
 * Keeps one device configuration parameter: its address, size, sub-command byte and name are fixed
 * at construction, and it also holds a cached value and a flag that picks which write request is
 * used. ReadAdjParmValue requests the parameter through the given frame control and caches what
 * comes back. WriteAdjParmValue sends the cached value back to the device. The cached value starts
 * null, so it must be filled by a read or by the DataValue setter before a write sends anything
 * meaningful.
 */
namespace BRITERIX
{
    public class BRITERIX_ConfigurationParm
    {
        #region Member Declarations

        private ushort m_Address;
        private string m_Name;
        private uint m_Size;
        private byte m_SubCommand;
        /// <summary>
        /// Stays null until a successful read or the setter fills it.
        /// </summary>
        private byte[] m_DataValue;
        /// <summary>
        /// When true, WriteAdjParmValue builds the PIN variant of the write request instead of the
        /// plain one.
        /// </summary>
        private bool m_ForceWrite;
        #endregion Member Declarations

        #region Constructor

        public BRITERIX_ConfigurationParm(ushort Address, uint size, byte SubCommand, string Name)
        {
            m_Address = Address;
            m_Name = Name;
            m_Size = size;
            m_SubCommand = SubCommand;
            m_DataValue = null;
            m_ForceWrite = false;
        }
        #endregion Constructor

        #region Properties

        public ushort Address
        {
            get { return m_Address; }
        }

        public uint DataSize
        {
            get { return m_Size; }
        }

        /// <summary>
        /// Returns the byte given to the constructor, widened to uint.
        /// </summary>
        public uint SubCommand
        {
            get { return m_SubCommand; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public byte[] DataValue
        {
            get { return m_DataValue; }
            set { m_DataValue = value; }
        }

        public bool ForceWrite
        {
            get { return m_ForceWrite; }
            set { m_ForceWrite = value; }
        }
        #endregion Properties

        #region Device Access

        public byte[] ReadAdjParmValue(L2PUMB_Common.L2PUMB_FrameControl FrameCtrl, BRITERIX_Address ToAddr, BRITERIX_Address FromAddr)
        {
            // DataSize is cast to byte, so only its low 8 bits are sent; for example, a size of
            // 300 goes out as 44.
            BRITERIX_Request request = BRITERIX_Request.Gen_ReadConfiguration(ToAddr, FromAddr, Address, (byte)DataSize);
            // The reply is cast to BRITERIX_Response; false and 500 are passed through to
            // SendRawFrame unchanged.
            BRITERIX_Response response = (BRITERIX_Response)FrameCtrl.SendRawFrame(request, false, 500);

            // only take over the value of a valid answer without error
            if (response != null && response.Valid && response.Status == 0)
            {
                m_DataValue = response.ConfigValue;
            }
            // On a null, invalid or nonzero-status reply, the previously cached value is returned,
            // which is null if no read has ever succeeded.
            return m_DataValue;
        }

        public bool WriteAdjParmValue(L2PUMB_Common.L2PUMB_FrameControl FrameCtrl, BRITERIX_Address ToAddr, BRITERIX_Address FromAddr)
        {
            // The cached value is sent as it is, with no null or length check here.
            byte[] value = m_DataValue;
            BRITERIX_Request request = null;

            if (ForceWrite)
            {
                request = BRITERIX_Request.Gen_WriteConfigurationPIN(ToAddr, FromAddr, Address, value);
            }
            else
            {
                request = BRITERIX_Request.Gen_WriteConfiguration(ToAddr, FromAddr, Address, value);
            }

            BRITERIX_Response response = (BRITERIX_Response)FrameCtrl.SendRawFrame(request, false, 500);
            // As with the read, only a valid answer without error counts.
            return response != null && response.Valid && response.Status == 0;
        }
        #endregion Device Access
    }
}
