using L2PUMB_Common;

namespace JalmeNo
{
    // Project of a device, as its USB product id gives it
    public enum Device_ProjectID
    {
        Dev_Proj_Unknown = 0,
        Dev_Proj_MARWIS_BRITERIX = 0x0A00,
        Dev_Proj_T610_L2P = 0x0610,
        Dev_Proj_T660_L2P = 0x0660
    }

    // Class of a device, as the high nibble of its BRITERIX address gives it
    public enum Device_ClassID
    {
        Dev_Class_Unknown = 0,
        Dev_Class_MARWIS_BRITERIX = 0xA
    }

    /// <summary>
    /// The T660 speaks L2P; its adjustment values are read from the device, so it has no table.
    /// </summary>
    public class Device_T660_L2P : DeviceSpecific
    {
        public Device_T660_L2P()
        {
            m_Protocol = L2PUMB_Protocol.Protocol_L2P;
        }
    }
}
