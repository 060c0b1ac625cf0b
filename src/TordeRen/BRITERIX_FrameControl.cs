/*
 * Sends one request frame over a serial port and polls for a reply whose total length comes from
 * its seventh byte, then hands the reply bytes to a device-specific object that builds the
 * response. A single lock covers the whole write-and-read exchange, so concurrent callers cannot
 * interleave their frames. When decoding is requested, optional callbacks are raised before the
 * write and after the exchange.
 */
using JalmeNo;
using L2PUMB_UserControls;
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace TordeRen
{
    public class BRITERIX_FrameControl : L2PUMB_Common.L2PUMB_FrameControl
    {
        private SerialPort m_ComDev;
        private DeviceSpecific m_DeviceSpecificObject;
        BRITERIX.BRITERIX_Address m_ToAddr;
        BRITERIX.BRITERIX_Address m_FromAddr;
        /// <summary>
        /// Scratch buffer of 255 bytes; only its first seven bytes, the reply header, are used.
        /// </summary>
        private byte[] m_ReadBuf;
        public BRITERIX.BRITERIX_Address ToAddr { get { return m_ToAddr; } }
        public BRITERIX.BRITERIX_Address FromAddr { get { return m_FromAddr; } }
        private Object m_BRITERIXLock;
        event EventHandler<FrameEventEventArgs> m_evResponseRecievedEvent;
        event EventHandler<FrameEventEventArgs> m_evRequestSendEvent;

        public BRITERIX_FrameControl(SerialPort ComDev, DeviceSpecific DeviceSpecificObject,
                                BRITERIX.BRITERIX_Address ToAddr, BRITERIX.BRITERIX_Address FromAddr,
                                EventHandler<FrameEventEventArgs> evResponseRecievedEvent,
                                EventHandler<FrameEventEventArgs> evRequestSendEvent)
        {
            m_ComDev = ComDev;
            m_DeviceSpecificObject = DeviceSpecificObject;
            m_ReadBuf = new byte[255];
            m_ToAddr = ToAddr;
            m_FromAddr = FromAddr;
            m_evResponseRecievedEvent = evResponseRecievedEvent;
            m_evRequestSendEvent = evRequestSendEvent;
            m_BRITERIXLock = new Object();
        }

        public override L2PUMB_Common.L2PUMB_Frame SendRawFrame(L2PUMB_Common.L2PUMB_Frame briterix_request, bool bTriggDecode = true, int Timeout = 500)
        {
            // Number of header bytes awaited before the reply's full length can be known.
            int BytesToRead = 7;
            BRITERIX.BRITERIX_Response briterix_response = null;
            lock (m_BRITERIXLock)
            {
                if ((m_ComDev.IsOpen) && (briterix_request != null))
                {
                    if (m_evRequestSendEvent != null)
                    {
                        if (bTriggDecode)
                        {
                            m_evRequestSendEvent(this, new FrameEventEventArgs(briterix_request));
                        }

                    }
                    // Both buffers are cleared first so stale bytes from an earlier exchange are
                    // not taken as the start of this reply.
                    m_ComDev.DiscardOutBuffer();
                    m_ComDev.DiscardInBuffer();
                    m_ComDev.Write(briterix_request.RawFrame, 0, briterix_request.RawFrame.Length);
                    {
                        DateTime start = DateTime.Now;
                        // Timeout counts polls with a one-millisecond sleep each, so with the
                        // default of 500 the wait lasts at least about 500 ms.
                        while ((m_ComDev.BytesToRead < BytesToRead) && (Timeout > 0)) 
                        {Timeout--; System.Threading.Thread.Sleep(1);};
                        
                        if (Timeout > 0) {
                            m_ComDev.Read(m_ReadBuf, 0, BytesToRead);
                            // Total length is header byte 6 plus 12; for example, a value of 20
                            // gives a 32-byte frame, leaving 25 bytes after the header.
                            int nLen = m_ReadBuf[6] + 12;
                            byte[] buf = new byte[nLen];
                            int nBytesToRead = nLen - BytesToRead;
                            System.Buffer.BlockCopy(m_ReadBuf, 0, buf, 0, BytesToRead);
                            // The body wait always gets 500 polls, whatever Timeout the caller
                            // passed.
                            Timeout = 500;
                            while ((m_ComDev.BytesToRead < nBytesToRead) && (Timeout > 0)) { Timeout--; System.Threading.Thread.Sleep(1); };
                            {
                                // Once the wait has run out nothing is read, as Read would block.
                                if ((Timeout > 0) && (nBytesToRead == m_ComDev.Read(buf, BytesToRead, nBytesToRead))) { 

                                if (Timeout > 0)
                                {
                                    DateTime end = DateTime.Now;
                                    briterix_response = m_DeviceSpecificObject.genCustomResponse_BRITERIX(ref buf, this);
                                    // Measured from just after the write until the whole reply has
                                    // been read.
                                    briterix_response.ResponseTime = (int)(end - start).TotalMilliseconds;
                                }
                                }
                            }
                        }
                    }
                }

                // Raised even when no reply was built, passing a null response.
                if (m_evResponseRecievedEvent != null)
                {
                    if (bTriggDecode)
                    {
                        m_evResponseRecievedEvent(this, new FrameEventEventArgs(briterix_response));
                    }

                }
            }
            // Null when the port is closed, the request is null, either wait runs out, or the body
            // read returns too few bytes.
            return briterix_response;
        }

    }
}
