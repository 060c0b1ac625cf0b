// Stand-in for Windows' HID and SetupAPI device lookup (hid.dll, setupapi.dll), which this machine
// lacks. The HID device nodes are the entries of the folder named by the environment variable
// L2P_HID_DEVICES; each is named like "?hid#vid_23d1&pid_0660" (stubs/l2p_device.py makes one).
using System;
using System.IO;

namespace LowLevelUSB
{
    public static class Win32Hid
    {
        public static void HidD_GetHidGuid(ref Guid HidGuid)
        {
            HidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
        }
    }

    public static class Win32DeviceManagement
    {
        public static bool FindDeviceFromGuid(Guid DeviceGuid, ref string[] DevicePathNames)
        {
            string Folder = Environment.GetEnvironmentVariable("L2P_HID_DEVICES");
            if (String.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
                return false;
            string[] Found = Directory.GetFileSystemEntries(Folder);
            int n = Math.Min(Found.Length, DevicePathNames.Length);
            Array.Copy(Found, DevicePathNames, n);
            return n > 0;
        }
    }
}
