using System;
using System.IO;
using System.IO.Ports;

namespace LowLevelUSB
{
    // Byte offsets of the L2P frame header: 01 VER 00 00 00 00 LEN 02 CMD VER ... 03 CRC CRC 04
    public enum HeaderFieldOffsets
    {
        INTEF_Version = 1,
        STDF_ByteLength = 6,
        // LEN + CRC_first is the whole frame with a one-byte length, LEN + CheckSum with a two-byte one
        CRC_first = 12,
        CheckSum = 13
    }

    public enum InterfaceVersions
    {
        IV_STANDARD = 0x10,
        IV_AMP = 0x20,
        IV_BOOT = 0x30
    }

    /// <summary>
    /// Byte stream to one device node. Open(path, ...) only takes the device's identity, so a
    /// connection that is only scanned leaves the device free; Open() then opens the node.
    /// </summary>
    public class USBConnection
    {
        private string m_DevicePathName;
        private int m_USBPid;
        private int m_USBVid;
        private uint m_CommTimeout;
        private SerialPort m_Port;

        public int USBPid { get { return m_USBPid; } }
        public string DevicePathName { get { return m_DevicePathName; } }
        public string DeviceName { get { return String.Format("VID_{0:X4}&PID_{1:X4}", m_USBVid, m_USBPid); } }

        public bool Open(string DevicePathName, IntPtr hWnd, uint Timeout, int Pid, int Vid)
        {
            m_DevicePathName = DevicePathName;
            m_CommTimeout = Timeout;
            m_USBPid = Pid;
            m_USBVid = Vid;
            return File.Exists(DevicePathName);
        }

        public bool Open()
        {
            try
            {
                m_Port = new SerialPort(m_DevicePathName);
                m_Port.ReadTimeout = (int)m_CommTimeout;
                m_Port.WriteTimeout = (int)m_CommTimeout;
                m_Port.Open();
                return true;
            }
            catch (Exception)
            {
                m_Port = null;
                return false;
            }
        }

        public void Close()
        {
            if (m_Port != null)
            {
                m_Port.Close();
                m_Port = null;
            }
        }

        public bool IsOpen()
        {
            return m_Port != null && m_Port.IsOpen;
        }

        public bool Write(byte[] Buffer, int Offset, uint Length)
        {
            try
            {
                m_Port.Write(Buffer, Offset, (int)Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Reads Count bytes into Buffer at Position and moves Position behind them; false if they
        // do not arrive within the comm timeout
        public bool Read(byte[] Buffer, uint Count, ref uint Position)
        {
            uint End = Position + Count;
            try
            {
                while (Position < End)
                {
                    Position += (uint)m_Port.Read(Buffer, (int)Position, (int)(End - Position));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public uint RxAvail()
        {
            return IsOpen() ? (uint)m_Port.BytesToRead : 0;
        }

        public void SetCommTimeout(uint Timeout)
        {
            m_CommTimeout = Timeout;
            if (m_Port != null)
            {
                m_Port.ReadTimeout = (int)Timeout;
                m_Port.WriteTimeout = (int)Timeout;
            }
        }

        public uint GetCommTimeout()
        {
            return m_CommTimeout;
        }
    }
}
