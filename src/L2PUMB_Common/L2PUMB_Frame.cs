/*
 * Holds the state every protocol frame shares: command, command version, subcommand flag, name,
 * protocol, frame type, raw bytes and CRC. It also derives views from the raw bytes that a derived
 * class fills. Payload, FrameLength and CalcCRC read m_rawFrame or m_PayloadLength, so they give
 * meaningful results only after a derived constructor has written them. WinForms helpers lay out a
 * decode form, with a pixel cursor advancing as labels, text boxes and buttons are added.
 * DecodeForm_TextBoxValue binds text boxes to single values or array elements, and DecodeFrame
 * returns null unless a derived class overrides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utilities;
using System.ComponentModel;

namespace L2PUMB_Common
{
    public class L2PUMB_Frame
    {
        private L2PUMB_FrameType m_FrameType;
        private L2PUMB_Protocol m_Protocol;

        protected L2PUMB_FrameControl   m_FrameControl;  // empty if FrameType != Event, status values

        protected byte m_Cmd;
        protected byte m_CmdVersion;
        protected byte m_SubCommand;
        protected bool m_hasSubCommand;

        protected string m_Name;

        protected uint m_PayloadLength;             // length of Payload, without Delimiters

        protected byte[] m_rawFrame;                // raw frame data, incl delimiters
        protected byte[] m_rawFrameCRC;

        /// <summary>
        /// Stays false after the base constructor; a derived constructor sets it once the frame is
        /// built, as BRITERIX_Request does.
        /// </summary>
        protected bool m_Valid;

        // decoding form
        protected int m_DecodeForm_xPos;
        /// <summary>
        /// Layout cursor in pixels for the decode form. Labels take a 120-pixel column, and each
        /// row is 25 pixels high.
        /// </summary>
        protected int m_DecodeForm_yPos;
        protected Form m_DecodeForm;
        protected Form DecodeForm { get { return m_DecodeForm; } set { m_DecodeForm = value; } }

        /// <summary>
        /// Assigning Subcommand here calls the virtual setter. An override such as BRITERIX_Frame's
        /// therefore runs before any derived constructor body and fixes HasSubcommand at this
        /// point.
        /// </summary>
        public L2PUMB_Frame(byte Command, byte SubCommand, byte CmdVersion, string Name, L2PUMB_Protocol Protocol, L2PUMB_FrameType FrameType, L2PUMB_FrameControl  FrameControl)
        {
            m_FrameType     = FrameType;
            m_Protocol      = Protocol;
            m_FrameControl  = FrameControl;

            m_Cmd = Command;
            Subcommand = SubCommand;
            m_CmdVersion = CmdVersion;

            m_Name = Name;
            m_Valid = false;
        }

        /// <summary>
        /// Call this before adding the first control so that items start at the form's top-left
        /// corner.
        /// </summary>
        protected void DecodeForm_Pos_Reset()
        {
            m_DecodeForm_xPos = 0;
            m_DecodeForm_yPos = 0;
        }
        protected void DecodeForm_Pos_Tab()
        {
            m_DecodeForm_xPos += 120;
        }
        protected void DecodeForm_NewLine()
        {
            m_DecodeForm_yPos += 25;
            m_DecodeForm_xPos = 0;
        }

        /// <summary>
        /// m_DecodeForm must be set first, otherwise adding the control throws
        /// NullReferenceException. The button is placed at the cursor, and the cursor then moves to
        /// the next row.
        /// </summary>
        protected void DecodeForm_AddConfirmButton(EventHandler evBtnClickHandler, string buttonText = "")
        {
            Button confirmationButton = new Button();
            confirmationButton.Text     = buttonText;
            confirmationButton.Width    = 120;
            confirmationButton.Location = new Point(m_DecodeForm_xPos,m_DecodeForm_yPos);
            DecodeForm_NewLine();
            confirmationButton.Click   += evBtnClickHandler;
            m_DecodeForm.Controls.Add(confirmationButton);
        }

        /// <summary>
        /// Exposes a value, or one element of an array, as a text property for data binding. It
        /// formats the value by element type and converts edited text back.
        /// </summary>
        public class DecodeForm_TextBoxValue
        {
            private Object m_RefvalObject;
            private string m_FormatString;
            private int m_MaxDelimiter;
            private Type m_RefvalType;
            private TypeConverter m_Typeconverter;
            private int m_ArrayOffset;

            public object RefValObject
            {
                get { return m_RefvalObject; }
            }

            public int ArrayOffset
            {
                get { return m_ArrayOffset; }
            }

            public int MaxDelimiter
            {
                get { return m_MaxDelimiter; }
            }

            /// <summary>
            /// For an array, the element type drives formatting and conversion, and ArrayOffset
            /// picks the element. A null RefvalObject makes GetType throw NullReferenceException.
            /// </summary>
            public DecodeForm_TextBoxValue(Object RefvalObject, int ArrayOffset=0)
            {
                m_RefvalObject = RefvalObject;
                m_ArrayOffset = ArrayOffset;

                if (m_RefvalObject.GetType().IsArray)
                {
                    m_RefvalType = m_RefvalObject.GetType().GetElementType();
                }
                else
                {
                    m_RefvalType = m_RefvalObject.GetType();
                }

                // Edited text is cut to 16 characters before conversion.
                m_MaxDelimiter = 16;

                // The integer types print as plain decimal, float prints with four decimals, and
                // any other type uses its default formatting.
                if (m_RefvalType == typeof(byte))
                {
                    m_FormatString = "{0:D}";
                }
                else if (m_RefvalType == typeof(UInt16))
                {
                    m_FormatString = "{0:D}";
                }
                else if (m_RefvalType == typeof(UInt32))
                {
                    m_FormatString = "{0:D}";
                }
                else if (m_RefvalType == typeof(float))
                {
                    m_FormatString = "{0:F4}";                    
                }
                else
                {
                    m_FormatString = "{0}";
                }
                m_Typeconverter = TypeDescriptor.GetConverter(m_RefvalType);
            }

            public string MyText
            {
                get
                {
                    // The array element is read on each get, so changes made elsewhere to the
                    // array show up when the binding refreshes.
                    if(RefValObject.GetType().IsArray)
                    {
                        return String.Format(m_FormatString, ((Array)RefValObject).GetValue(m_ArrayOffset));
                    }
                    else
                        return String.Format(m_FormatString, RefValObject);
                }
                set
                {
                    if (value.Length > m_MaxDelimiter)
                    {
                        value = value.Substring(0, m_MaxDelimiter);
                    }

                    // We have to be really cheeky here because string not convertable natively to byte[] etc.
                    Object newValue;
                    
                    // float.Parse is outside the try block, so text that is not a number throws
                    // FormatException out of the setter.
                    if(m_RefvalType == typeof(float))
                        newValue = float.Parse(value);
                    else if(m_RefvalType == typeof(string))
                        newValue = value;
                    else
                    {
                        // If conversion fails, the current text is converted back instead, which
                        // leaves the value unchanged. For example, "300" for a byte fails, and the
                        // old value is written again.
                        try { newValue = m_Typeconverter.ConvertFromString(value); }
                        catch { newValue = m_Typeconverter.ConvertFromString(this.MyText); }
                    }
                    // For arrays, the element is replaced in place, so the caller's array sees the
                    // edit. For a single value, only this wrapper's own reference is replaced.
                    if (RefValObject.GetType().IsArray)
                    {
                        ((Array)RefValObject).SetValue(newValue, m_ArrayOffset);
                    }
                    else
                        m_RefvalObject = newValue;
                }
            }
        }

        /// <summary>
        /// Adds a label and one text box per value on the current row, then moves to the next row.
        /// Arrays with more than one element, or a null DataMember, bind through
        /// DecodeForm_TextBoxValue; otherwise the box binds directly to the DataMember property.
        /// Starting from x 0, a byte[3] puts the label at 0 and 63-pixel boxes at 120, 186 and 252.
        /// </summary>
        protected void DecodeForm_AddItem(string Name, Object DataSource, string DataMember,bool bEditable=false)
        {
            Int32 nArrayCnt = 1;
            Int32 nFitSpace = 3;

            Label itemLabel = new Label();
            itemLabel.Text = Name;
            itemLabel.Width = 120;
            itemLabel.Location = new Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            m_DecodeForm.Controls.Add(itemLabel);

            // An empty array gives a count of 0, so only the label is added.
            if (DataSource.GetType().IsArray)
            {
                Array refArray = ((Array)DataSource);
                nArrayCnt = refArray.Length;
            }

            // we need to create a new TextBoxValue object and bind its members.
            for (int n = 0; n < nArrayCnt; n++)
            {
                TextBox itemValue = new TextBox();
                itemValue.TextAlign = HorizontalAlignment.Center;

                DecodeForm_TextBoxValue p;
                Size sTextBox;

                // A one-element array with a non-null DataMember takes the direct-binding branch
                // instead of the wrapper.
                if (nArrayCnt > 1 || DataMember == null)
                {
                    p = new DecodeForm_TextBoxValue(DataSource,n);
                    itemValue.DataBindings.Add("Text", p, "myText");
                    sTextBox = new System.Drawing.Size(60, 20);
                }
                else
                {
                    itemValue.DataBindings.Add("Text", DataSource, DataMember);
                    // DataMember must name a public property of DataSource whose value is not
                    // null, otherwise GetProperty or GetType use throws. String values size the
                    // box to their measured text, and other values get 60 pixels.
                    if (DataSource.GetType().GetProperty(DataMember).GetValue(DataSource, null).GetType() == typeof(String))
                    {
                        sTextBox = TextRenderer.MeasureText(DataSource.GetType().GetProperty(DataMember).GetValue(DataSource, null).ToString(), itemValue.Font);
                    }
                    else
                    {
                        sTextBox = new System.Drawing.Size(60, 20);
                    }
                }
                itemValue.ReadOnly = !bEditable;
                itemValue.Width = sTextBox.Width + nFitSpace;
                itemValue.Location = new Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                // Advancing by the width plus 3 leaves a 3-pixel gap before the next box.
                m_DecodeForm_xPos += itemValue.Width + nFitSpace;
                m_DecodeForm.Controls.Add(itemValue);
            }
            DecodeForm_NewLine();
        }

        /// <summary>
        /// Read-only variant for strings. Each box is sized to its measured text plus 3 pixels and
        /// is not bound, so later changes to Data do not show.
        /// </summary>
        protected void DecodeForm_AddItem(string Name, string[] Data)
        {
            Label itemLabel = new Label();
            itemLabel.Text = Name;
            itemLabel.Width = 120;
            itemLabel.Location = new Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
            DecodeForm_Pos_Tab();
            m_DecodeForm.Controls.Add(itemLabel);

            for (int n = 0; n < Data.Length; n++)
            {
                TextBox itemValue = new TextBox();
                itemValue.Text = Data[n];
                itemValue.ReadOnly=true;

                int nFitSpace = 3;
                Size sTextBox = TextRenderer.MeasureText(Data[n], itemValue.Font);
                
                itemValue.Width = sTextBox.Width + nFitSpace;
                itemValue.Location = new Point(m_DecodeForm_xPos, m_DecodeForm_yPos);
                m_DecodeForm_xPos +=  itemValue.Width + nFitSpace;
                m_DecodeForm.Controls.Add(itemValue);
            }
            DecodeForm_NewLine();
        }

        #region "Frame Related"
        public byte[] CRC 
        {
            get { return m_rawFrameCRC; }
        }
        
        /// <summary>
        /// Returns a new copy of m_PayloadLength bytes starting at offset 10, or null when that
        /// length is 0. For BRITERIX requests with a subcommand, the first byte is the subcommand.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                if (m_PayloadLength == 0)
                    return null;
                else
                {
                    byte[] Payload = new byte[m_PayloadLength];
                    Buffer.BlockCopy(m_rawFrame, 10, Payload, 0, (int)m_PayloadLength);
                    return Payload;
                }
            }
        }
        /// <summary>
        /// The frame length is the payload plus 2 for Cmd and CmdVersion; Convert.ToUInt16 throws
        /// when the payload is over 65535 bytes.
        /// </summary>
        public UInt16 FrameLength
        {
           get   {
                       UInt16 FrameLength  = System.Convert.ToUInt16(this.m_PayloadLength);
                       FrameLength += 2;
                       return FrameLength;                
                   } 
         }

        public bool Valid
        {
            get { return m_Valid; }
        }

        /// <summary>
        /// Runs UpdCRC16 over every byte except the last three, so m_rawFrame must already have its
        /// full length, with every byte before the CRC slots written. For a 14-byte frame, that
        /// covers bytes 0..10. The result is stored in m_rawFrameCRC as well as returned, low byte
        /// first.
        /// </summary>
        public byte[] CalcCRC()
        {
            UInt16 CRC = 0xFFFF;					// initial value of CRC must be 0xFFFF
            UInt16 CheckLen = 0;
            UInt16 i        = 0;
            CheckSumCalculator CRC_ccittCalc = new CheckSumCalculator();
            
            CheckLen = (UInt16)(m_rawFrame.Length-(2+1));      // 2 x CRC byte, 1 x end delimiter

            for(i=0;i<CheckLen;i++)
            {
                CRC = CRC_ccittCalc.UpdCRC16(m_rawFrame[i],CRC);
            }

            m_rawFrameCRC = new byte[2];

            m_rawFrameCRC[0]= System.Convert.ToByte((CRC&0x00FF));
            m_rawFrameCRC[1]= System.Convert.ToByte(((CRC&0xFF00)>>8));

            return m_rawFrameCRC;  
        }
        
        public byte CmdVal
        {
            get { return m_Cmd; }
        }
        
        public byte CmdVersionVal
        {
            get { return m_CmdVersion; }
        }
        /// <summary>
        /// Returns the internal array itself rather than a copy, so writes through it change this
        /// frame.
        /// </summary>
        public byte[] RawFrame
        {
            get { return m_rawFrame; }
        }
        /// <summary>
        /// Only an overriding Subcommand setter sets m_hasSubCommand; with the base auto-property
        /// it stays false.
        /// </summary>
        public bool HasSubcommand
        {
            get { return m_hasSubCommand; }
        }

        #region Abstract Properties
        /// <summary>
        /// The base version stores into its own hidden backing field, which is separate from
        /// m_SubCommand; only overrides use m_SubCommand.
        /// </summary>
        public virtual byte Subcommand
        {
            get;
            protected set;
        }
        #endregion
        #endregion

        #region Abstracts 
        public virtual Form DecodeFrame()
        {
            return null;
        }
        #endregion
        /// <summary>
        /// Wraps a UInt16 for binding through DataValue. The ref argument is read once into
        /// m_RefSourceVal, and later reads and writes go to that field.
        /// </summary>
        public class ArrayWrapper_UInt16
        {
            private UInt16 m_RefSourceVal;
            public UInt16 DataValue
            {
                get { return m_RefSourceVal; }
                set { m_RefSourceVal = (UInt16)value; }
            }
            public ArrayWrapper_UInt16(ref UInt16 RefSourceVal)
            {
                m_RefSourceVal = RefSourceVal;
            }
        }
    }
}
