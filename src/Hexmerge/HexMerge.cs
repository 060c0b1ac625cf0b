/*
 * Reads a firmware image file whose header starts with a 32-bit length that gives where the
 * firmware payload begins, and exposes the header fields and the payload bytes. HexmergeFile must
 * be opened first. Open reads and checks that length, copies the whole header, and builds a
 * BINFileInfo from fixed positions in it. FWData then reads the payload on first use and keeps it,
 * and Check hands back the parsed header values. Close releases the stream, after which Size is 0
 * and FWData returns an empty array.
 */
using System;
using System.IO;

namespace Hexmerge
{
    /// <summary>
    /// Holds header values set at construction. There are only getters, so an instance never
    /// changes after it is created.
    /// </summary>
    public class BINFileInfo
    {
        private uint m_FWSize;
        private uint m_FWCrc;
        private uint m_Project;
        private uint m_DevVariant;
        private uint m_Version;
        private uint m_SWTime;

        public BINFileInfo (uint FWSize, uint FWCrc, uint Project, uint DevVariant, uint Version, uint SWTime) 
        {
            m_FWSize = FWSize;
            m_FWCrc = FWCrc;
            m_Project = Project;
            m_DevVariant = DevVariant;
            m_Version = Version;
            m_SWTime = SWTime;
        }

        public uint fw_size
        {
            get
            {
                return m_FWSize;
            }
        }

        public uint fw_crc
        {
            get
            {
                return m_FWCrc;
            }
        }

        public uint project_nr
        {
            get
            {
                return m_Project;
            }
        }

        public uint dev_varienat
        {
            get
            {
                return m_DevVariant;
            }
        }

        public uint sw_version
        {
            get
            {
                return m_Version;
            }
        }


        public uint sw_time
        {
            get
            {
                return m_SWTime;
            }
        }
    }

    public class HexmergeFile
    {
        public const uint HEADER_SIZE = 36;

        private string m_Filename; 
        private BINFileInfo m_FileInfo;
        private FileStream m_BinFile;
        private uint m_FWOffset;
        private uint m_CDOffset;
        private byte[] m_FileHeader;
        private byte[] m_FWData;
        private byte[] m_CDData;

        public HexmergeFile(string FileName)
        {
            m_Filename = FileName;
            m_BinFile = null;
            m_FileInfo = null;
            // These are defaults used until Open reads the real header length, so Offset returns
            // 34 if it is read before Open.
            m_FWOffset = HEADER_SIZE - 2; // 34;
            m_CDOffset = m_FWOffset + 10;   // 44;
            m_FileHeader = null;
            m_FWData = null;
            m_CDData = null;
        }

        public int Offset 
        {
            get { return (int)m_FWOffset; }
        }


        public bool Open()
        {
            // The file is only read, so a read-only file or one open for writing elsewhere opens too.
            m_BinFile = new FileStream(m_Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // An empty file has no header and is refused like a bad header length. m_FileInfo stays
            // null, so Check returns null and FWData gives an empty array.
            if (m_BinFile.Length > 0)
            {
                byte[] FWOffset = new byte[4];

                m_BinFile.Seek(0, SeekOrigin.Begin);
                // The first four bytes hold the header length, which BitConverter reads in the
                // machine's byte order.
                m_BinFile.Read(FWOffset, 0, 4);

                m_FWOffset = BitConverter.ToUInt32(FWOffset, 0);
                // At least 32 bytes are needed because the fields read below reach up to the word
                // at bytes 28 to 31. The upper bound keeps the header read inside the file.
                if (m_FWOffset < 32 || m_FWOffset > m_BinFile.Length)
                {
                    throw new InvalidDataException("Invalid header length in firmware file.");
                }
                m_CDOffset = m_FWOffset + 12;

                m_FileHeader = new byte[m_FWOffset];
                // The header copy starts again at byte 0, so it includes the length word itself,
                // and the field positions below count from the start of the file.
                m_BinFile.Seek(0, SeekOrigin.Begin);
                m_BinFile.Read(m_FileHeader, 0, (int)m_FWOffset);


                // The fields sit at these header positions: 4 project, 8 variant, 12 version, 16
                // time, 24 size and 28 CRC. Bytes 20 to 23 are not read here.
                m_FileInfo = new BINFileInfo(BitConverter.ToUInt32(m_FileHeader, 24),
                                             BitConverter.ToUInt32(m_FileHeader, 28),
                                             BitConverter.ToUInt32(m_FileHeader, 4),
                                             BitConverter.ToUInt32(m_FileHeader, 8),
                                             BitConverter.ToUInt32(m_FileHeader, 12),
                                             BitConverter.ToUInt32(m_FileHeader, 16));
            }
            else
            {
                throw new InvalidDataException("Empty firmware file.");
            }

            return true;
        }

        public bool Close()
        {
            if (m_BinFile != null)
            {
                m_BinFile.Close();
                m_BinFile = null;
            }

            return true;
        }


        public int Size
        {
            // Gives the length of the open file, or 0 before Open and after Close.
            get { if (m_BinFile != null) { return (int)m_BinFile.Length; } else { return 0; } }
        }


        public byte[] FWData
        {
            get
            {
                if (m_BinFile != null && m_FileInfo != null)
                {
                    // The payload is read once and cached, so later calls return the same array
                    // while the file is open.
                    if (m_FWData == null)
                    {
                        // The long cast keeps the sum from wrapping around as a uint. For example,
                        // a header length of 64 and a size of 1000 need a file of at least 1064
                        // bytes.
                        if ((long)m_FWOffset + m_FileInfo.fw_size > m_BinFile.Length)
                        {
                            throw new InvalidDataException("Invalid firmware size in firmware file.");
                        }
                        m_FWData = new byte[m_FileInfo.fw_size];
                        m_BinFile.Seek(m_FWOffset, SeekOrigin.Begin);
                        m_BinFile.Read(m_FWData, 0, (int)m_FileInfo.fw_size);
                    }
                    return m_FWData;
                }
                else
                {
                    // Without an open, non-empty file, FWData returns an empty array rather than
                    // null.
                    return new byte[0];
                }
            }
        }

        /// <summary>
        /// Returns null until Open has succeeded, and the values stay available after Close.
        /// </summary>
        public BINFileInfo Check()
        {
            return m_FileInfo;
        }
    }

}
