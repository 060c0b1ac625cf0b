/*
 * Pairs a display name with a USB connection; ToString returns the name, so a list control holding
 * these items shows that name.
 */
using System;
using System.Windows.Forms;
using JalmeNo;
using LowLevelUSB;

namespace TordeRen
{
        public class USBConnectionItem
        {
            public String Name;
            public LowLevelUSB.USBConnection UsbConnection;

            public USBConnectionItem(String Name, LowLevelUSB.USBConnection UsbConnection)
            {
                this.Name = Name;
                this.UsbConnection = UsbConnection;
            }

            public override string ToString()
            {
                return Name;
            }
        }
}
