/*
 * Sends a raw L2P request frame over a USB connection and reads back one reply frame, holding a
 * lock so that only one exchange runs at a time. SendRawFrame first clears stale input with
 * ReadJunk, then writes the request, then calls ReceiveFrame. ReceiveFrame reads a fixed header,
 * works out the total length from the header's version field and reads the rest. Failed attempts
 * are retried, and the timeout accessors pass straight through to the connection.
 */
using System;
using L2P;
using L2PUMB_Common;
using LowLevelUSB;
using JalmeNo;

namespace TordeRen
{
    public class L2P_FrameControl : L2PUMB_FrameControl
    {
        LowLevelUSB.USBConnection m_UsbConnection;
        JalmeNo.DeviceSpecific m_DeviceSpecificObject;
        byte[] m_ReadBuf = null;
        /// <summary>
        /// Guards SendRawFrame so that each drain, write and read sequence finishes before another
        /// thread starts one on the same connection.
        /// </summary>
        object m_L2PLock;

        public L2P_FrameControl(LowLevelUSB.USBConnection UsbConnection, JalmeNo.DeviceSpecific DeviceSpecificObject)
        {
            m_UsbConnection = UsbConnection;
            m_DeviceSpecificObject = DeviceSpecificObject;

            m_ReadBuf = new byte[255];
            m_L2PLock = new object();
        }

        /// <summary>
        /// Returns the parsed reply, or null when the connection is closed, the request is null, or
        /// every attempt fails.
        /// </summary>
        public override L2PUMB_Frame SendRawFrame(L2PUMB_Frame l2p_request, bool bTriggDecode = true, int Timeout = 500)
        {
            lock (m_L2PLock)            // The following function has timing criticality so needs to be locked to prevent multi threading access.
            {
                if (m_UsbConnection.IsOpen() && l2p_request != null)
                {
                    // Makes up to five attempts; an exception, or a false result from Write or
                    // ReceiveFrame, moves on to the next attempt.
                    for (uint i = 0; i < 5; i++)
                    {
                        try
                        {
                            // Discards bytes left over from earlier exchanges so they are not
                            // parsed as the header of this reply.
                            ReadJunk();
                            byte[] response;
                            if (m_UsbConnection.Write(l2p_request.RawFrame, 0, (uint)l2p_request.RawFrame.Length) == true
                                && ReceiveFrame(out response) == true)
                            {
                                return new L2P_Response(ref response, null, "", (uint)response.Length);
                            }
                        }
                        catch (Exception)
                        {
                            //Continue loop
                        }
                    }
                }
                return null;
            }
        }

        bool ReadJunk()
        {
            uint avail = 0;
            uint bytesRead = 0;

            if (m_UsbConnection == null)
                return false;

            // Keeps reading until RxAvail reports zero; each chunk goes into a throwaway buffer
            // sized from the reported count.
            do
            {
                avail = m_UsbConnection.RxAvail();
                if (avail > 0)
                {
                    byte[] Buf = new byte[avail + 10];
                    bytesRead = 0;
                    m_UsbConnection.Read(Buf, avail, ref bytesRead);
                }
            } while (avail > 0);
            return true;
        }

        /// <summary>
        /// Returns true with the whole frame, header included; on any read or version error it sets
        /// response to null and returns false.
        /// </summary>
        bool ReceiveFrame(out byte[] response)
        {
            byte[] frameHeader = new byte[32];
            // The header is six 16-bit words (12 bytes) and is read first so that the version and
            // length fields can be inspected.
            uint headerLength = sizeof(UInt16) * 6;
            uint bytesRead = 0;
            uint bytesToRead = 0;
            ushort frameLength = 0;
            byte[] responseBuf = null;
            response = new byte[0];
            if (m_UsbConnection == null)
                return false;

            try
            {
                if (m_UsbConnection.Read(frameHeader, headerLength, ref bytesRead) == false)
                {
                    throw new Exception("error reading frame header");
                }

                // Standard frames carry a one-byte length and AMP frames a 16-bit length; a length
                // of 20 gives 20 + CRC_first or 20 + CheckSum bytes in total. Boot and unknown
                // versions throw, which makes SendRawFrame retry.
                switch (frameHeader[(int)HeaderFieldOffsets.INTEF_Version])
                {
                    case (byte)InterfaceVersions.IV_STANDARD:
                        frameLength = frameHeader[(int)HeaderFieldOffsets.STDF_ByteLength];
                        bytesToRead = (uint)frameLength + (uint)HeaderFieldOffsets.CRC_first;
                        break;
                    case (byte)InterfaceVersions.IV_AMP:
                        frameLength = BitConverter.ToUInt16(frameHeader, (int)HeaderFieldOffsets.STDF_ByteLength);
                        bytesToRead = (uint)frameLength + (uint)HeaderFieldOffsets.CheckSum;
                        break;
                    case (byte)InterfaceVersions.IV_BOOT:
                    default:
                        throw new Exception("frame version invalid");
                }

                responseBuf = new byte[bytesToRead];
                // The header already read is copied to the front of the reply buffer, and the
                // second read asks only for the bytes not yet received.
                System.Buffer.BlockCopy(frameHeader, 0, responseBuf, 0, (int)headerLength);

                if (m_UsbConnection.Read(responseBuf, (bytesToRead - bytesRead), ref bytesRead) == false)
                {
                    throw new Exception("Error reading frame header");
                }

                response = responseBuf;
                return true;
            }
            catch (Exception)
            {
                response = null;
                return false;
            }
        }


        public override void SetCommTimeout(uint timeout)
        {
            m_UsbConnection.SetCommTimeout(timeout);
        }

        public override uint GetCommTimeout()
        {
            return m_UsbConnection.GetCommTimeout();
        }

   }
}
