using System;

namespace EvlaRa
{
    public class FWUpdateStatusEventArgs : EventArgs
    {
        public int Exitcode;
        public bool Finished;
        public uint Progress;
        // set with Finished when the window is to close by itself
        public bool Close;
    }

    // Texts of the outcome codes that FWUpdate and the argument check return
    public class FWUpdateError
    {
        public static string LookupStatus(int ErrCode)
        {
            switch (ErrCode)
            {
                case 0: return "Firmware update successful";
                case 1: return "Invalid arguments";
                case 2: return "Firmware image not readable";
                case 4: return "Port not accessible";
                case 5: return "Firmware update init failed";
                case 6: return "Firmware data transfer failed";
                case 7: return "Firmware update aborted by the user";
                default: return "Unknown error";
            }
        }
    }
}
