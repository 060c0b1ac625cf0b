using System.Windows.Forms;
using BRITERIX;

namespace TordeRen
{
    /// <summary>
    /// Console for sending monitor commands to the parent's target device and appending each reply.
    /// </summary>
    public class CommandMonitor : Form
    {
        Form1 m_ParentForm;
        public CommandMonitor(Form1 ParentForm)
        {
            BRITERIX_Request RawRequest = null;

            InitializeComponent();

            m_ParentForm = ParentForm;

            // Sends "V" once on opening, so the first reply is shown before anything is typed.
            RawRequest = BRITERIX_Request.Gen_MonitorRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), "V");

            if (RawRequest != null)
            {
                // Sent and awaited on the GUI thread, so the window does not respond until the
                // reply or its timeout.
                BRITERIX_Response response = m_ParentForm.SendRawFrameBRITERIX(RawRequest, true);
                if (response != null)
                {
                    string strRespText = response.MonitorResponse;
                    rtb_monitor.AppendText(strRespText);
                }
            }
        }

        // Enter is taken on KeyUp, once its line break is in the box, so the typed line is the
        // second-to-last one and the reply starts on a line of its own.
        private void OnKeyPressed(object sender, KeyEventArgs e)
        {
            BRITERIX_Request RawRequest = null;
            
            if (e.KeyCode == Keys.Enter)
            {
                // Despite its name, this is the index of the second-to-last line. With fewer than
                // two lines, nothing is sent.
                int iLengthOfCommand = rtb_monitor.Lines.Length - 2;
                if (iLengthOfCommand >= 0)
                {
                    string strCommandLine = rtb_monitor.Lines[iLengthOfCommand];
                    RawRequest = BRITERIX_Request.Gen_MonitorRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), strCommandLine);

                    if (RawRequest != null)
                    {
                        BRITERIX_Response response = m_ParentForm.SendRawFrameBRITERIX(RawRequest, true);
                        if (response != null)
                        {
                            string strRespText = response.MonitorResponse;
                            rtb_monitor.AppendText(strRespText);
                        }
                    }
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtb_monitor = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // rtb_monitor
            // 
            this.rtb_monitor.Location = new System.Drawing.Point(13, 13);
            this.rtb_monitor.Name = "rtb_monitor";
            this.rtb_monitor.Size = new System.Drawing.Size(783, 309);
            this.rtb_monitor.TabIndex = 0;
            this.rtb_monitor.Text = "";
            this.rtb_monitor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyPressed);
            // 
            // CommandMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(808, 334);
            this.Controls.Add(this.rtb_monitor);
            this.Name = "CommandMonitor";
            this.Text = "Monitor";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox rtb_monitor;
    }
}
