/*
 * Builds one row of a Windows Forms display for a single device channel: a sandglass marker, a box
 * for the channel number, name and type labels, and read-only boxes for the value in decimal and
 * hex, its status and its response time. Typing a channel number triggers UpdateInfo, which asks
 * the device for the channel's name and type through the parent form. Public UpdateData asks for
 * the channel's current value and fills the value boxes. The parent form supplies the addresses
 * and the path that frames take to the device. Both setters move themselves onto the UI thread
 * before they touch controls.
 */
using System;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.Threading;

using L2PUMB_Common;


namespace TordeRen
{
    public class UserControl_PollChannel : UserControl
    {
        /// <summary>
        /// These delegate types let each setter re-enter itself on the UI thread through Invoke.
        /// </summary>
        public  delegate void SetChannelInfo_Delegate(BRITERIX.BRITERIX_Response.BRITERIX_ChannelInfo CurInfo);
        public  delegate void SetChannelValue_Delegate(L2PUMB_DataValue CurValue, byte CurValueStatus,int ResponseTime);

        private TextBox m_tb_Channel;
        private Label m_lb_ChannelLabel;
        private Label m_lb_ChannelType;
        private TextBox m_tb_ChannelVal;
        private TextBox m_tb_ChannelValHex;
        private TextBox m_tb_ChannelStatus;
        private TextBox m_tb_ChannelResponsetime;
        private Label m_lb_Working;

        private Point m_BaseLocation;
        private int m_XPos;
        private int m_YPos;

        /// <summary>
        /// Supplies the to and from addresses and the means of sending frames for both request
        /// kinds.
        /// </summary>
        private Form1 m_ParentForm;
        public ushort ChannelID
        {
            get 
            {
                // Empty text gives 0; any other text is parsed as a base-10 number.
                if (m_tb_Channel.Text.Length > 0)
                    return Convert.ToUInt16(m_tb_Channel.Text, 10); 
                else
                    return 0;
            }
        }

        
        public void SetChannelValue(L2PUMB_DataValue CurValue, byte CurValueStatus, int ResponseTime)
        {
            // Invoke is synchronous, so a caller on another thread waits until the boxes are
            // updated.
            if (this.InvokeRequired)
            {
                SetChannelValue_Delegate d = new SetChannelValue_Delegate(this.SetChannelValue);
                this.Invoke(d, new Object[] { CurValue, CurValueStatus, ResponseTime });
            }
            else
            {
                // The sandglass is hidden and repainted at once, then the UI thread pauses 100 ms,
                // so the marker blinks once per update before it is shown again below. Refresh is
                // needed because no normal paint can run while this handler holds the UI thread.
                m_lb_Working.Visible = false;
                m_lb_Working.Refresh();
                System.Threading.Thread.Sleep(100);
                
                // A null value means no response arrived, so all four boxes show "---" in place of
                // stale data.
                if (CurValue == null)
                {
                    m_tb_ChannelVal.Text = "---";
                    m_tb_ChannelValHex.Text = "---";
                    m_tb_ChannelStatus.Text = "---";
                    m_tb_ChannelResponsetime.Text = "---";
                }
                else
                {
                    m_tb_ChannelVal.Text = CurValue.GetString(false);
                    m_tb_ChannelValHex.Text = "0x" + CurValue.GetString(true);
                    m_tb_ChannelStatus.Text = L2P.L2P_Status.LookupStatus(CurValueStatus);
                    // A response time of 42 is shown as "42ms".
                    m_tb_ChannelResponsetime.Text = String.Format("{0}ms", ResponseTime);
                }
                m_lb_Working.Visible = true;
                m_lb_Working.Refresh();
            }
        }

        public void SetChannelInfo(BRITERIX.BRITERIX_Response.BRITERIX_ChannelInfo CurInfo)
        {
            if (this.InvokeRequired)
            {
                SetChannelInfo_Delegate d = new SetChannelInfo_Delegate(this.SetChannelInfo);
                this.Invoke(d, new Object[] { CurInfo });
            }
            else
            {
                // Null info leaves the name and type labels as they were.
                if (CurInfo != null)
                {
                    m_lb_ChannelLabel.Text = CurInfo.Name;
                    m_lb_ChannelType.Text = L2PUMB_DataType.GetName(CurInfo.DataType);
                }
            }
        }

        private void tb_Channel_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Each typed character is tested alone; anything other than a digit or backspace
            // (character 8) is marked handled and is not inserted. Text that is pasted does not
            // pass through this filter.
            System.Text.RegularExpressions.Regex l_Regex = new System.Text.RegularExpressions.Regex("^[0-9]*$");
            if (!l_Regex.IsMatch(e.KeyChar.ToString()) && e.KeyChar != (Char)8)
                e.Handled = true;
        }

        private void tb_Channel_OnTextChanged(object sender, EventArgs e)
        {
            // Every text change sends a request, so typing "123" asks for channels 1, 12 and 123
            // in turn.
            UpdateInfo();
        }

        /// <summary>
        /// Places the child controls from left to right starting at BaseLocation, each one at
        /// m_XPos, which then advances by that control's width plus a 5-pixel gap. With a base X of
        /// 10, the sandglass sits at 10, the channel box at 26 (10+11+5) and the name label at 111
        /// (26+80+5).
        /// </summary>
        public UserControl_PollChannel(Form1 ParentForm, Point BaseLocation)
        {
            m_ParentForm = ParentForm;
            m_BaseLocation = BaseLocation;
            
            m_tb_Channel = new TextBox();
            m_lb_ChannelLabel = new Label();
            m_lb_ChannelType = new Label();
            m_tb_ChannelVal = new TextBox();
            m_tb_ChannelValHex = new TextBox();
            m_tb_ChannelStatus = new TextBox();
            m_tb_ChannelResponsetime = new TextBox();
            m_lb_Working = new Label();

            // Only the channel box takes input; the four result boxes are filled in by
            // SetChannelValue.
            m_tb_ChannelVal.ReadOnly = true;
            m_tb_ChannelValHex.ReadOnly = true;
            m_tb_ChannelStatus.ReadOnly = true;
            m_tb_ChannelResponsetime.ReadOnly = true;

            m_XPos = BaseLocation.X;
            m_YPos = BaseLocation.Y;
            this.Height = 80;

            m_lb_Working.Location = new Point(m_XPos, m_YPos);
            m_lb_Working.Width = 11;
            m_lb_Working.BackgroundImage = global::TordeRen.Properties.Resources.sandglass;
            m_lb_Working.BackgroundImageLayout = ImageLayout.None;
            m_lb_Working.BackColor = Color.Transparent;
            m_lb_Working.FlatStyle = FlatStyle.Flat;
            m_lb_Working.Enabled = true;
            m_lb_Working.Visible = true;
            m_XPos += m_lb_Working.Width + 5;
            this.Controls.Add(m_lb_Working);

            m_tb_Channel.Width = 80;
            m_tb_Channel.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_tb_Channel.Width + 5;
            m_tb_Channel.Visible = true;
            m_tb_Channel.TextChanged += new EventHandler(tb_Channel_OnTextChanged);
            m_tb_Channel.KeyPress += new KeyPressEventHandler(this.tb_Channel_OnKeyPress);
            this.Controls.Add(m_tb_Channel);

            m_lb_ChannelLabel.Width = 140;
            m_lb_ChannelLabel.Text = "<Name>";
            m_lb_ChannelLabel.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_lb_ChannelLabel.Width + 5;
            this.Controls.Add(m_lb_ChannelLabel);

            m_tb_ChannelVal.Width = 80;
            m_tb_ChannelVal.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_tb_ChannelVal.Width + 5;
            this.Controls.Add(m_tb_ChannelVal);

            m_tb_ChannelValHex.Width = 80;
            m_tb_ChannelValHex.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_tb_ChannelValHex.Width + 5;
            this.Controls.Add(m_tb_ChannelValHex);

            m_lb_ChannelType.Width = 80;
            m_lb_ChannelType.Text = "<Type>";
            m_lb_ChannelType.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_lb_ChannelType.Width + 5;
            this.Controls.Add(m_lb_ChannelType);

            m_tb_ChannelStatus.Width = 120;
            m_tb_ChannelStatus.Text = "<Status>";
            m_tb_ChannelStatus.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_tb_ChannelStatus.Width + 5;
            this.Controls.Add(m_tb_ChannelStatus);

            m_tb_ChannelResponsetime.Width = 80;
            m_tb_ChannelResponsetime.Text = "<Time>";
            m_tb_ChannelResponsetime.Location = new Point(m_XPos, m_YPos);
            m_XPos += m_tb_ChannelResponsetime.Width + 5;
            this.Controls.Add(m_tb_ChannelResponsetime);
        }

        protected override void Dispose(bool disposing)
        {
            // The child controls are disposed explicitly before the base class disposes the
            // control itself.
            m_tb_Channel.Dispose();
            m_lb_ChannelLabel.Dispose();
            m_lb_ChannelType.Dispose();
            m_tb_ChannelVal.Dispose();
            m_tb_ChannelValHex.Dispose();
            m_tb_ChannelStatus.Dispose();
            m_tb_ChannelResponsetime.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sends one read channel data request with a 500 ms timeout; does nothing while the
        /// channel box holds no channel number.
        /// </summary>
        public void UpdateData()
        {
            UInt16 l_ChannelID;
            // Text that is no channel number (empty, above 65535 or pasted) is not read.
            if (UInt16.TryParse(m_tb_Channel.Text, out l_ChannelID))
            {
                // The request is addressed with the parent form's current to and from addresses,
                // so a change of address there affects the next poll.
                BRITERIX.BRITERIX_Request l_Request = BRITERIX.BRITERIX_Request.Gen_ReadChannelDataRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), l_ChannelID);
                // Unlike UpdateInfo, this call sends straight through the device's frame control,
                // passing false and a 500 ms timeout.
                BRITERIX.BRITERIX_Response l_Response = (BRITERIX.BRITERIX_Response)m_ParentForm.BRITERIX_devctrl.FrameControl.SendRawFrame(l_Request, false, 500);
                if (l_Response != null)
                {
                    SetChannelValue(l_Response.ChannelValue, l_Response.Status, l_Response.ResponseTime);
                }
                else
                {
                    // A missing response still goes through SetChannelValue, which then shows
                    // "---" in every result box.
                    SetChannelValue(null, 0, 0);
                }
            }
        }

        /// <summary>
        /// Sends a channel info request through the parent form's SendRawFrameBRITERIX helper,
        /// passing true. The labels change only when a response arrives and reports itself valid; a
        /// missing or invalid response leaves the previous name and type in place.
        /// </summary>
        private void UpdateInfo()
        {
            UInt16 l_ChannelID;
            // Empty text, or a number above 65535, sends no request at all.
            if (UInt16.TryParse(m_tb_Channel.Text, out l_ChannelID))
            {
                BRITERIX.BRITERIX_Request l_Request = BRITERIX.BRITERIX_Request.Gen_ReadChannelInfo(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), l_ChannelID);
                
                BRITERIX.BRITERIX_Response l_Response = m_ParentForm.SendRawFrameBRITERIX(l_Request, true);
                if ((l_Response != null) && (l_Response.Valid))
                {
                    SetChannelInfo(l_Response.ChannelInfo);
                }
            }
        }
    }
}
