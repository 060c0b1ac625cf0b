/*
 * Describes numbered value types, holds one value of such a type, and defines the abstract
 * transport that sends frames. L2PUMB_DataType maps a type code to its name and byte size.
 * L2PUMB_DataValue stores a value in the field picked by its type code and converts it to bytes,
 * to text and back from text. L2PUMB_FrameControl is the base a concrete transport derives from:
 * SendRawFrame takes a frame and returns the reply frame, and the timeout accessors do nothing
 * unless overridden.
 */
using System;
using System.Linq;
using System.Text;

namespace L2PUMB_Common
{
    // Encapsulates BRITERIX type Datatypes
    public class L2PUMB_DataType
    {
        /// <summary>
        /// Type codes 16 to 22. A code selects the live field in L2PUMB_DataValue and is sent as
        /// the datatype byte by Gen_WriteAdjustparam.
        /// </summary>
        public const byte L2PUMB_DataType_U8 = 16;
        public const byte L2PUMB_DataType_S8 = 17;
        public const byte L2PUMB_DataType_U16 = 18;
        public const byte L2PUMB_DataType_S16 = 19;
        public const byte L2PUMB_DataType_U32 = 20;
        public const byte L2PUMB_DataType_S32 = 21;
        public const byte L2PUMB_DataType_F32 = 22;

        public static string GetName( byte DataType )
        {
            switch (DataType)
            {
                case L2PUMB_DataType_U8:
                    return "U8";
                case L2PUMB_DataType_S8:
                    return "S8";
                case L2PUMB_DataType_U16:
                    return "U16";
                case L2PUMB_DataType_S16:
                    return "S16";
                case L2PUMB_DataType_U32:
                    return "U32";
                case L2PUMB_DataType_S32:
                    return "S32";
                case L2PUMB_DataType_F32:
                    return "F32";

                default:
                    {
                        return "UNKNOWN";
                    }
            }
        }

        /// <summary>
        /// Unknown codes fall through to 4 along with the 32-bit types, so GetSize never returns 0.
        /// Example: code 18 gives 2, and code 99 gives 4.
        /// </summary>
        public static UInt32 GetSize(byte DataType)
        {
            switch (DataType)
            {
                case L2PUMB_DataType_U8:
                case L2PUMB_DataType_S8:
                    return 1;

                case L2PUMB_DataType_U16:
                case L2PUMB_DataType_S16:
                    return 2;

                case L2PUMB_DataType_U32:
                case L2PUMB_DataType_S32:
                case L2PUMB_DataType_F32:
                default:
                    return 4;
            }
        }
    }

    // Encapsulates L2P specific data-values
    public class L2PUMB_DataValue
    {
        /// <summary>
        /// The type code decides which one of the fields below is live. The others stay 0, as no
        /// method writes the field of another type.
        /// </summary>
        byte m_Datatype;

        float m_fValue;
        UInt16 m_u16Value;
        Int16 m_s16Value;
        UInt32 m_u32Value;
        Int32 m_s32Value;
        byte m_u8Value;
        sbyte m_s8Value;

        /// <summary>
        /// Each accessor returns its own field regardless of m_Datatype, so reading a U16 value
        /// through ToUInt32 gives 0, not the value.
        /// </summary>
        public UInt16 ToUInt16()
        {
            return m_u16Value;
        }

        public Int16 ToInt16()
        {
            return m_s16Value;
        }

        public UInt32 ToUInt32()
        {
            return m_u32Value;
        }

        public Int32 ToInt32()
        {
            return m_s32Value;
        }

        public byte ToUByte()
        {
            return m_u8Value;
        }

        public sbyte ToByte()
        {
            return m_s8Value;
        }

        /// <summary>
        /// Hides object.GetType with a byte-returning method, so on this class the call yields the
        /// type code, not a System.Type.
        /// </summary>
        public byte GetType()
        {
            return m_Datatype;
        }

        public int GetSize()
        {
            return (int)L2PUMB_DataType.GetSize(m_Datatype);
        }

        /// <summary>
        /// U8 and S8 are widened to Int16 and come back as two bytes, while GetSize reports 1; on a
        /// little-endian machine, the first byte holds the value. Example: an S8 value of -1 gives
        /// {0xFF, 0xFF}. An unknown type code returns null.
        /// </summary>
        public byte[] GetBytes()
        {
            switch (m_Datatype)
            {
                case L2PUMB_DataType.L2PUMB_DataType_U8:
                    return BitConverter.GetBytes((Int16)m_u8Value);
                case L2PUMB_DataType.L2PUMB_DataType_S8:
                    return BitConverter.GetBytes((Int16)m_s8Value);
                case L2PUMB_DataType.L2PUMB_DataType_U16:
                    return BitConverter.GetBytes(m_u16Value);
                case L2PUMB_DataType.L2PUMB_DataType_S16:
                    return BitConverter.GetBytes(m_s16Value);
                case L2PUMB_DataType.L2PUMB_DataType_U32:
                    return BitConverter.GetBytes(m_u32Value);
                case L2PUMB_DataType.L2PUMB_DataType_S32:
                    return BitConverter.GetBytes(m_s32Value);
                case L2PUMB_DataType.L2PUMB_DataType_F32:
                    return BitConverter.GetBytes(m_fValue);

                default:
                    return null;
            }
        }

        /// <summary>
        /// The byte and sbyte constructors widen to Int16 so BitConverter has a type to convert;
        /// the main constructor reads back only the first of the two bytes.
        /// </summary>
        public L2PUMB_DataValue(byte Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_U8, BitConverter.GetBytes((Int16)Value))
        {
        }

        public L2PUMB_DataValue(sbyte Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_S8, BitConverter.GetBytes((Int16)Value))
        {
        }

        public L2PUMB_DataValue(UInt16 Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_U16, BitConverter.GetBytes(Value))
        {
        }

        public L2PUMB_DataValue(Int16 Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_S16, BitConverter.GetBytes(Value))
        {
        }

        public L2PUMB_DataValue(UInt32 Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_U32, BitConverter.GetBytes(Value))
        {
        }

        public L2PUMB_DataValue(Int32 Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_S32, BitConverter.GetBytes(Value))
        {
        }

        public L2PUMB_DataValue(float Value)
            : this(L2PUMB_DataType.L2PUMB_DataType_F32, BitConverter.GetBytes(Value))
        {
        }

        /// <summary>
        /// Reads the field for DataType from the start of DataValue in BitConverter byte order. An
        /// unknown code sets no field, leaving every value 0, and an array shorter than the type
        /// needs throws.
        /// </summary>
        public L2PUMB_DataValue(byte DataType, byte[] DataValue)
        {
            m_Datatype = DataType;

            switch (m_Datatype)
            {
                case L2PUMB_DataType.L2PUMB_DataType_U8:
                    {
                        m_u8Value = DataValue[0];
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_S8:
                    {
                        m_s8Value = (sbyte)DataValue[0];
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_U16:
                    {
                        m_u16Value = BitConverter.ToUInt16(DataValue, 0);
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_S16:
                    {
                        m_s16Value = BitConverter.ToInt16(DataValue, 0);
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_U32:
                    {
                        m_u32Value = BitConverter.ToUInt32(DataValue, 0);
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_S32:
                    {
                        m_s32Value = BitConverter.ToInt32(DataValue, 0);
                    }
                    break;

                case L2PUMB_DataType.L2PUMB_DataType_F32:
                    {
                        m_fValue = BitConverter.ToSingle(DataValue, 0);
                    }
                    break;
            }
        }

        // Converts data value to a textual representation
        // bHex - true = Datavalue as Hex, false = Datavalue as decimal
        // return value - textual representation of data-value
        public string GetString(bool bHex = false)
        {
            string formatStr;

            if (bHex == true)
            {
                formatStr = "{0:X}";
            }
            else
            {
                formatStr = "{0:d}";
            }

            // Integer types use the chosen format. Negative signed values in hex show their two's
            // complement in the type's width: for example, S8 -1 gives "FF" and S16 -1 gives
            // "FFFF".
            switch (m_Datatype)
            {
                case L2PUMB_DataType.L2PUMB_DataType_U8:
                    {
                        return String.Format(formatStr, m_u8Value);
                    }

                case L2PUMB_DataType.L2PUMB_DataType_S8:
                    {
                        return String.Format(formatStr, m_s8Value);
                    }

                case L2PUMB_DataType.L2PUMB_DataType_U16:
                    {
                        return String.Format(formatStr, m_u16Value);
                    }

                case L2PUMB_DataType.L2PUMB_DataType_S16:
                    {
                        return String.Format(formatStr, m_s16Value);
                    }

                case L2PUMB_DataType.L2PUMB_DataType_U32:
                    {
                        return String.Format(formatStr, m_u32Value);
                    }
                case L2PUMB_DataType.L2PUMB_DataType_S32:
                    {
                        return String.Format(formatStr, m_s32Value);
                    }
                case L2PUMB_DataType.L2PUMB_DataType_F32:
                    {
                        // F32 has no hex form and gives "-". Decimal output keeps one digit after
                        // the separator, so 2.46 shows as "2.5", and the separator follows the
                        // current culture.
                        if (bHex == true)
                        {
                            return "-";
                        }
                        return String.Format( "{0:0.0}", m_fValue);
                    }

                default:
                    {
                        // An unknown type code shows as "--", which is distinct from the F32 hex
                        // result "-".
                        return "--";
                    }
            }
        }

        // Sets the data value from textual representation
        // NewValue - new data value as string
        // return - true if operation successfull, false if failed
        public bool SetByString(string NewValue)
        {
            // Text that is no number, or a value outside the type's range, leaves the value as
            // it was.
            try
            {
                // Only the field of the current type is parsed into; the type code itself never
                // changes. Parsing uses the current culture, so a float written with the other
                // decimal separator may be rejected or parse to a different number.
                switch (m_Datatype)
                {
                    case L2PUMB_DataType.L2PUMB_DataType_U8:
                        {
                            m_u8Value = Convert.ToByte(NewValue); 
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_S8:
                        {
                            m_s8Value = Convert.ToSByte(NewValue);
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_U16:
                        {
                            m_u16Value = Convert.ToUInt16(NewValue);
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_S16:
                        {
                            m_s16Value = Convert.ToInt16(NewValue);
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_U32:
                        {
                            m_u32Value = Convert.ToUInt32(NewValue);
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_S32:
                        {
                            m_s32Value = Convert.ToInt32(NewValue);
                            return true;
                        }
                    case L2PUMB_DataType.L2PUMB_DataType_F32:
                        {
                            // Reading back through GetString gives only one decimal place, so a
                            // value set here can show rounded.
                            m_fValue = Convert.ToSingle(NewValue);
                            return true;
                        }

                    default:
                        {
                            // An unknown type code rejects every string without throwing.
                            return false;
                        }
                }
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }

    // Encapsulates L2P Framecontrol Protocol packet & framing logic
    public abstract class L2PUMB_FrameControl
    {
        /// <summary>
        /// Returns the reply frame. The L2P_AdjParam callers pass false for bTrigDecode and 500 for
        /// the timeout, cast the result to L2P_Response, and treat null as failure.
        /// </summary>
        public abstract L2PUMB_Frame SendRawFrame(L2PUMB_Frame Frame, bool bTrigDecode = false, int Timeout = 500);

        /// <summary>
        /// The base versions ignore the value and report 0, so a transport that does not override
        /// them has no timeout settable through these calls.
        /// </summary>
        public virtual void SetCommTimeout( uint timeout )
        {

        }

        public virtual uint GetCommTimeout()
        {
            return 0 ;
        }
    }

}
