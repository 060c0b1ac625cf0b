/*
 * Provides the device command panel. Each button builds one request with BRITERIX_Request, hands
 * it to the parent form's UpdateRawSendFrameBRITERIX, and sends it with SendRawFrameBRITERIX.
 * Combo boxes show labels taken from label/sub-command tables, and the click handlers map the
 * selected label back to its number. EnableControls switches the panel on and off; turning it on
 * starts a background polling thread and inserts a device-specific control supplied by the parent.
 * The polling thread reads the interval combo on the UI thread and clicks the read-channel button.
 * A firmware update runs in a separate form that reports progress back through SignalUpdateStatus,
 * which re-enables the panel when the update finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TordeRen
{
    public class BRITERIX_ControlDialog : UserControl
    {
        #region Member Declarations
        
        /// <summary>
        /// Supplies the addresses, the send path, the frame control and the device object; every
        /// request from this panel goes through it.
        /// </summary>
        private Form1 m_ParentForm;

        /// <summary>
        /// Label/sub-command pairs; the combo shows only the labels, and btn_reset_Click looks the
        /// number up again by label.
        /// </summary>
        private L2P.L2P_SubCMD_Desc[] m_ResetSubCmdDescs;
        private L2P.L2P_SubCMD_Desc[] m_BRITERIX_DevInfoSubCmd;

        // to periodical read out
        private volatile PollChannels_ReadInvervalSettings[] m_ReadIntverValItems;
        /// <summary>
        /// Non-null while an update form is open; SignalUpdateStatus closes it and clears it.
        /// </summary>
        private Form_FirmwareUpdate m_FirmareUpdate;
        /// <summary>
        /// Non-null only between EnableControls(true) and EnableControls(false) or Dispose.
        /// </summary>
        private System.Threading.Thread m_ReadThread;

        private Form_PollChannels m_Form_PollChannels;
        private CommandMonitor m_CommandMonitor;

        /// <summary>
        /// Hosted inside gb_device_specific, and disposed when the controls are disabled.
        /// </summary>
        private System.Windows.Forms.UserControl m_DeviceSpecificCtrls;
        #endregion Member Declarations

        /// <summary>
        /// Lets GetCurReadInterval marshal itself onto the UI thread.
        /// </summary>
        public delegate int GetCurReadInterval_Delegate();

        #region Constructor / Destructor
        
        public BRITERIX_ControlDialog(Form1 Parent)
        {
            m_ParentForm = Parent;

            // Must run after m_ParentForm is set, because the designer code wires btn_fwVersion to
            // a handler on the parent form, and it must run before the combos below are bound.
            InitializeComponent();

            // ResetSubCmd
            m_ResetSubCmdDescs = new L2P.L2P_SubCMD_Desc[3];
            m_ResetSubCmdDescs[0] = new L2P.L2P_SubCMD_Desc("SW-Reset", 16);
            m_ResetSubCmdDescs[1] = new L2P.L2P_SubCMD_Desc("Factory Reset", 17);
            m_ResetSubCmdDescs[2] = new L2P.L2P_SubCMD_Desc("Magic Reset", 19);

            // identifier collector
            List<string> ResetSubCmdIdentifier = new List<string>();
            foreach (L2P.L2P_SubCMD_Desc iter in m_ResetSubCmdDescs)
            {
                ResetSubCmdIdentifier.Add(iter.Identifier);
            }
            // The combo lists labels in array order.
            this.cb_restsubcmd.DataSource = ResetSubCmdIdentifier;

            // Device Info SubCmd
            m_BRITERIX_DevInfoSubCmd = new L2P.L2P_SubCMD_Desc[5];
            m_BRITERIX_DevInfoSubCmd[0] = new L2P.L2P_SubCMD_Desc("Name", 16);
            m_BRITERIX_DevInfoSubCmd[1] = new L2P.L2P_SubCMD_Desc("Description", 17);
            m_BRITERIX_DevInfoSubCmd[2] = new L2P.L2P_SubCMD_Desc("HW/SW-Version", 18);
            m_BRITERIX_DevInfoSubCmd[3] = new L2P.L2P_SubCMD_Desc("Ext Version Info", 19);
            m_BRITERIX_DevInfoSubCmd[4] = new L2P.L2P_SubCMD_Desc("BL-Version", 64);

            // identifier collector
            List<string> BRITERIX_DevInfoSubCmdIdentifier = new List<string>();
            foreach (L2P.L2P_SubCMD_Desc iter in m_BRITERIX_DevInfoSubCmd)
            {
                BRITERIX_DevInfoSubCmdIdentifier.Add(iter.Identifier);
            }
            this.cb_devInfo.DataSource = BRITERIX_DevInfoSubCmdIdentifier;

            // Each entry pairs a label with seconds between reads; 0 ("Single") means ReadThread
            // sends nothing and only re-checks the setting.
            m_ReadIntverValItems = new PollChannels_ReadInvervalSettings[7];
            m_ReadIntverValItems[0] = new PollChannels_ReadInvervalSettings("Single", 0);
            m_ReadIntverValItems[1] = new PollChannels_ReadInvervalSettings("1s", 1);
            m_ReadIntverValItems[2] = new PollChannels_ReadInvervalSettings("2s", 2);
            m_ReadIntverValItems[3] = new PollChannels_ReadInvervalSettings("5s", 5);
            m_ReadIntverValItems[4] = new PollChannels_ReadInvervalSettings("10s", 10);
            m_ReadIntverValItems[5] = new PollChannels_ReadInvervalSettings("20s", 20);
            m_ReadIntverValItems[6] = new PollChannels_ReadInvervalSettings("30s", 30);
            List<string> ReadIntervalIdentifier = new List<string>();
            foreach (PollChannels_ReadInvervalSettings iter in m_ReadIntverValItems)
            {
                ReadIntervalIdentifier.Add(iter.Identifier);
            }
            this.cb_readinterval.DataSource = ReadIntervalIdentifier;
            // Index 0 is "Single", so periodic reading starts switched off.
            this.cb_readinterval.SelectedIndex = 0;
			// Lets the control grow and shrink with the device-specific group.
			this.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.AutoSize = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the polling thread before the base disposal, so the thread no longer calls
            // into this control.
            if (m_ReadThread != null)
            {
                m_ReadThread.Abort();
                m_ReadThread = null;
            }

            base.Dispose(disposing);
        }
        #endregion Constructor / Destructor

        #region Internal Helpers
        /// <summary>
        /// Called from the polling thread. Off the UI thread it re-invokes itself on the UI thread,
        /// since the combo belongs to that thread. On the UI thread it maps the selected label to
        /// seconds; for example, "5s" gives 5.
        /// </summary>
        public int GetCurReadInterval()
        {
            if(this.InvokeRequired)
            {
                GetCurReadInterval_Delegate d = new GetCurReadInterval_Delegate(GetCurReadInterval);
                return (int)this.Invoke(d, new object[] { });
            }
            else
            {
                return PollChannels_ReadInvervalSettings.GetTimeValue(m_ReadIntverValItems, (string)cb_readinterval.SelectedItem);

            }
        }

        /// <summary>
        /// Loops until EnableControls(false) or Dispose aborts the thread. Each pass reads the
        /// interval; with "10s" it clicks the read-channel button on the UI thread, then sleeps
        /// 10000 ms. With 0 it only waits 2000 ms and checks again, so a new choice takes effect
        /// within about two seconds.
        /// </summary>
        public void ReadThread()
        {
            while (true)
            {
                int Timeout = GetCurReadInterval();
                if(Timeout != 0)
                {
                    // PerformClick runs btn_readchannel_Click, which reads the channel currently
                    // entered in cb_channels.
                    this.Invoke(new Action(this.btn_readchannel.PerformClick));
                    System.Threading.Thread.Sleep(1000 * Timeout);
                }
                else
                {
                    System.Threading.Thread.Sleep(2000);
                }
            }

        }


        /// <summary>
        /// Enabling does not switch on the channel read buttons or the interval combo; those are
        /// enabled by btn_readavailabelchannels_Click or by typing a channel.
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            if (bEnable)
            {
                btn_reset.Enabled = true;
                btn_sendstatus.Enabled = true;
                btn_readavailabelchannels.Enabled = true;
                cb_channels.Enabled = true;
                btn_fwupdate.Enabled = true;
                cb_restsubcmd.Enabled = true;
                cb_devInfo.Enabled = true;
                btn_devinfo.Enabled = true;
                btn_fwVersion.Enabled = true;
                cb_fwupdate_force.Enabled = true;
                cb_fwupdate_reboot.Enabled = true;
                btn_polldata.Enabled = true;
                btn_monitor.Enabled = true;
                this.btn_configuration.Enabled = true;

                // Guards against starting a second polling thread when enabling is repeated.
                if (m_ReadThread == null)
                {
                    m_ReadThread = new System.Threading.Thread(ReadThread);
                    m_ReadThread.Start();
                }

                // Asks the parent's device object for a custom control on each enable; a null
                // result leaves the group empty.
                m_DeviceSpecificCtrls = m_ParentForm.BRITERIX_devctrl.DeviceSpecificObject.getCustomUserControl(m_ParentForm.BRITERIX_devctrl.FrameControl);
                if (m_DeviceSpecificCtrls != null)
                {
                    // Places the custom control at (10, 15) inside the group box, below the group
                    // caption.
                    System.Drawing.Point pt = new Point(10, 15);
                    m_DeviceSpecificCtrls.Location = pt;
                    gb_device_specific.Controls.Add(m_DeviceSpecificCtrls);
                    m_DeviceSpecificCtrls.Show();
                    gb_device_specific.Update();
                    Update();
                }

            }
            else
            {
                //Disable controls

                btn_reset.Enabled = false;
                btn_sendstatus.Enabled = false;
                btn_readavailabelchannels.Enabled = false;
                cb_channels.Enabled = false;
                cb_readinterval.Enabled = false;
                btn_readchannel.Enabled = false;
                btn_readinfo.Enabled = false;
                btn_fwupdate.Enabled = false;
                cb_restsubcmd.Enabled = false;
                cb_devInfo.Enabled = false;
                btn_devinfo.Enabled = false;
                btn_fwVersion.Enabled = false;
                cb_fwupdate_force.Enabled = false;
                cb_fwupdate_reboot.Enabled = false;
                btn_polldata.Enabled = false;
                btn_monitor.Enabled = false;
                this.btn_configuration.Enabled = false;

                // Stops the polling thread, so no periodic reads run while the panel is disabled.
                if (m_ReadThread != null)
                {
                    m_ReadThread.Abort();
                    m_ReadThread = null;
                }
                // disable all device specific
                if (m_DeviceSpecificCtrls != null)
                {
                    m_DeviceSpecificCtrls.Dispose();
                    m_DeviceSpecificCtrls = null;
                }
            }
        }
        #endregion Internal Helpers
        #region Callbacks from UserInterface
        private void btn_devinfo_Click(object sender, EventArgs e)
        {
            // Used if the selected label matches no table entry.
            byte SubCommand = 16;

            string sCommand = (string)cb_devInfo.SelectedItem;
            // The loop does not break; the number of the last entry whose label matches wins.
            foreach (L2P.L2P_SubCMD_Desc iter in m_BRITERIX_DevInfoSubCmd)
            {
                if (sCommand == iter.Identifier)
                {
                    SubCommand = iter.SubCommand;
                }
            }

            BRITERIX.BRITERIX_Request BRITERIXFrame;
            // The request is first placed into the parent's raw send frame; the send call then
            // gets null and true.
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_ReadDeviceInfo(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), SubCommand);
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);
            m_ParentForm.SendRawFrameBRITERIX(null, true);
        }
        private void btn_reset_Click(object sender, EventArgs e)
        {
            // Used if the selected label matches no reset entry.
            byte SubCommand = 16;

            string sCommand = (string)cb_restsubcmd.SelectedItem;
            foreach (L2P.L2P_SubCMD_Desc iter in m_ResetSubCmdDescs)
            {
                if (sCommand == iter.Identifier)
                {
                    SubCommand = iter.SubCommand;
                }
            }

            BRITERIX.BRITERIX_Request BRITERIXFrame;
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_ResetRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), SubCommand);
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);
            m_ParentForm.SendRawFrameBRITERIX(null, true);
        }

        /// <summary>
        /// Lists each channel number as its decimal text. The combo is rebound and the channel
        /// controls enabled only when the list holds at least one channel, and the interval is
        /// reset to "Single". A null reply or an empty list leaves the combo unchanged.
        /// </summary>
        private void btn_readavailabelchannels_Click(object sender, EventArgs e)
        {
            List<string> ChannelIdentifier = new List<string>();

            BRITERIX.BRITERIX_Request BRITERIXFrame;
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_ReadAvailableChannelsRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress());
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);

            BRITERIX.BRITERIX_Response response = m_ParentForm.SendRawFrameBRITERIX(null, true);
            if (response != null)
            {
                ushort[] Channels = response.ChannelList;
                foreach (ushort iter in Channels)
                {
                    ChannelIdentifier.Add(iter.ToString());
                }
                if (ChannelIdentifier.Count > 0)
                {
                    this.cb_channels.DataSource = ChannelIdentifier;
                    this.btn_readchannel.Enabled = true;
                    this.btn_readinfo.Enabled = true;
                    this.cb_channels.Enabled = true;
                    this.cb_readinterval.Enabled = true;
                    this.cb_readinterval.SelectedIndex = 0;
                }
            }
        }

        private void btn_readchannel_Click(object sender, EventArgs e)
        {
            // Uses Text rather than SelectedItem, so a typed channel number works as well as a
            // listed one.
            string sCurrentChannel = cb_channels.Text;
            ushort uChannel;

            BRITERIX.BRITERIX_Request BRITERIXFrame;
            // The key filter only lets digits and backspace through, but empty text or a number
            // above 65535 is no channel, so nothing is sent.
            if (!UInt16.TryParse(sCurrentChannel, out uChannel))
                return;
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_ReadChannelDataRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), uChannel);
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);
            m_ParentForm.SendRawFrameBRITERIX(null, true);
        }

        private void btn_readinfo_Click(object sender, EventArgs e)
        {
            // Same parsing as btn_readchannel_Click; text that does not parse as a channel sends
            // nothing.
            string sCurrentChannel = cb_channels.Text;
            ushort uChannel;

            BRITERIX.BRITERIX_Request BRITERIXFrame;
            if (!UInt16.TryParse(sCurrentChannel, out uChannel))
                return;
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_ReadChannelInfo(m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), uChannel);
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);
            m_ParentForm.SendRawFrameBRITERIX(null, true);
        }

        private void btn_sendstatus_Click(object sender, EventArgs e)
        {
            BRITERIX.BRITERIX_Request BRITERIXFrame;
            // Needs no channel or sub-command, only the two addresses.
            BRITERIXFrame = BRITERIX.BRITERIX_Request.Gen_StatusRequest(m_ParentForm.ToAddress(), m_ParentForm.FromAddress());
            m_ParentForm.UpdateRawSendFrameBRITERIX(BRITERIXFrame);
            m_ParentForm.SendRawFrameBRITERIX(null, true);
        }

        /// <summary>
        /// Progress callback from the update form, on the scale 0 to 100 set up in
        /// btn_fwupdate_Click; ProgressBar rejects values outside its range.
        /// </summary>
        public void SignalUpdateStatus(uint uProgress, bool bFinished)
        {
            // Update Status with uProgress
            pb_fwupdate.Value = (int)uProgress;

            if (bFinished)
            {
                // Waits with a limit of 1000 for the update form, then closes it, clears it, and
                // re-enables the panel, which also restarts the polling thread.
                m_FirmareUpdate.WaitForFinished(1000);
                m_FirmareUpdate.Close();
                m_FirmareUpdate = null;
                EnableControls(true);
            }
        }

        private void btn_fwupdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens unless a file is chosen; any exception raised while starting the
                // update is shown in a message box.
                if (DialogResult.OK == this.openFileDialog1.ShowDialog())
                {
                    Form_FirmwareUpdate.UpdateFWStatus FWReporter = new Form_FirmwareUpdate.UpdateFWStatus(SignalUpdateStatus);

                    // The checkbox states are read before the panel is disabled below.
                    bool rebootAfterUpdate = cb_fwupdate_reboot.Checked;
                    bool bForceReceive = cb_fwupdate_force.Checked;

                    pb_fwupdate.Minimum = 0;
                    pb_fwupdate.Maximum = 100;

                    m_FirmareUpdate = new Form_FirmwareUpdate(m_ParentForm, openFileDialog1.FileName,
                           m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), FWReporter, L2PUMB_Common.L2PUMB_Protocol.Protocol_BRITERIX, rebootAfterUpdate, bForceReceive);
                    m_FirmareUpdate.Show();
                    m_FirmareUpdate.Start();

                    // Disabling after Start also stops the polling thread, so no channel reads run
                    // during the update.
                    EnableControls(false);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on typed edits. Emptying the text disables the read buttons and resets the interval
        /// to "Single", so ReadThread stops clicking.
        /// </summary>
        private void cb_channels_OnTextUpdate(object sender, EventArgs e)
        {
            if (cb_channels.Text.Length > 0)
            {
                btn_readchannel.Enabled = true;
                btn_readinfo.Enabled = true;
                cb_readinterval.Enabled = true;
            }
            else
            {
                btn_readchannel.Enabled = false;
                btn_readinfo.Enabled = false;
                cb_readinterval.Enabled = false;
                cb_readinterval.SelectedIndex = 0;
            }

        }

        private void cb_channels_OnKeyPress(object sender, KeyPressEventArgs k)
        {
            // Each key character is tested alone; anything that is not a digit or backspace is
            // marked handled and so is not entered.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^[0-9]*$");
            if (!reg.IsMatch(k.KeyChar.ToString())&&((Keys)k.KeyChar!=Keys.Back))
            {
                k.Handled = true;
            }
        }
        /// <summary>
        /// Closes any earlier poll window first, so only one stays open through this field.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (m_Form_PollChannels != null)
            {
                m_Form_PollChannels.Close();
                m_Form_PollChannels = null;
            }

            m_Form_PollChannels = new Form_PollChannels(m_ParentForm);
            m_Form_PollChannels.Show();
        }
        private void monitor_Click(object sender, EventArgs e)
        {
            // Each click opens a new monitor window and replaces the stored reference.
            m_CommandMonitor = new CommandMonitor(m_ParentForm);
            m_CommandMonitor.Show();
        }

        private void btn_configuration_Click(object sender, EventArgs e)
        {
            JalmeNo.Form_BRITERIX_ConfigurationParms parm = new JalmeNo.Form_BRITERIX_ConfigurationParms(
                m_ParentForm.BRITERIX_devctrl.FrameControl, m_ParentForm.ToAddress(), m_ParentForm.FromAddress());
            // The form is shown only if it was not disposed during its construction.
            if (!parm.IsDisposed)
            {
                parm.Show();
            }

        }
        #endregion Callbacks from UserInterface

        #region Form Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout. gp_predef_commands holds all the fixed commands, and
        /// gb_device_specific sits below it at y = 120 for the device-specific control.
        /// </summary>
        private void InitializeComponent()
        {
            this.gp_predef_commands = new System.Windows.Forms.GroupBox();
            this.btn_monitor = new System.Windows.Forms.Button();
            this.btn_polldata = new System.Windows.Forms.Button();
            this.cb_readinterval = new System.Windows.Forms.ComboBox();
            this.cb_fwupdate_force = new System.Windows.Forms.CheckBox();
            this.cb_fwupdate_reboot = new System.Windows.Forms.CheckBox();
            this.pb_fwupdate = new System.Windows.Forms.ProgressBar();
            this.btn_fwVersion = new System.Windows.Forms.Button();
            this.cb_devInfo = new System.Windows.Forms.ComboBox();
            this.btn_devinfo = new System.Windows.Forms.Button();
            this.cb_restsubcmd = new System.Windows.Forms.ComboBox();
            this.btn_fwupdate = new System.Windows.Forms.Button();
            this.btn_readinfo = new System.Windows.Forms.Button();
            this.cb_channels = new System.Windows.Forms.ComboBox();
            this.btn_readchannel = new System.Windows.Forms.Button();
            this.btn_readavailabelchannels = new System.Windows.Forms.Button();
            this.btn_sendstatus = new System.Windows.Forms.Button();
            this.btn_reset = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.gb_device_specific = new System.Windows.Forms.GroupBox();
            this.btn_configuration = new System.Windows.Forms.Button();
            this.gp_predef_commands.SuspendLayout();
            this.SuspendLayout();
            // 
            // gp_predef_commands
            // 
            this.gp_predef_commands.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gp_predef_commands.Controls.Add(this.btn_configuration);
            this.gp_predef_commands.Controls.Add(this.btn_monitor);
            this.gp_predef_commands.Controls.Add(this.btn_polldata);
            this.gp_predef_commands.Controls.Add(this.cb_readinterval);
            this.gp_predef_commands.Controls.Add(this.cb_fwupdate_force);
            this.gp_predef_commands.Controls.Add(this.cb_fwupdate_reboot);
            this.gp_predef_commands.Controls.Add(this.pb_fwupdate);
            this.gp_predef_commands.Controls.Add(this.btn_fwVersion);
            this.gp_predef_commands.Controls.Add(this.cb_devInfo);
            this.gp_predef_commands.Controls.Add(this.btn_devinfo);
            this.gp_predef_commands.Controls.Add(this.cb_restsubcmd);
            this.gp_predef_commands.Controls.Add(this.btn_fwupdate);
            this.gp_predef_commands.Controls.Add(this.btn_readinfo);
            this.gp_predef_commands.Controls.Add(this.cb_channels);
            this.gp_predef_commands.Controls.Add(this.btn_readchannel);
            this.gp_predef_commands.Controls.Add(this.btn_readavailabelchannels);
            this.gp_predef_commands.Controls.Add(this.btn_sendstatus);
            this.gp_predef_commands.Controls.Add(this.btn_reset);
            this.gp_predef_commands.Location = new System.Drawing.Point(0, 0);
            this.gp_predef_commands.Margin = new System.Windows.Forms.Padding(2);
            this.gp_predef_commands.Name = "gp_predef_commands";
            this.gp_predef_commands.Padding = new System.Windows.Forms.Padding(2);
            this.gp_predef_commands.Size = new System.Drawing.Size(777, 115);
            this.gp_predef_commands.TabIndex = 7;
            this.gp_predef_commands.TabStop = false;
            this.gp_predef_commands.Text = "Predefined Commands";
            // 
            // btn_monitor
            // 
            this.btn_monitor.Location = new System.Drawing.Point(683, 20);
            this.btn_monitor.Margin = new System.Windows.Forms.Padding(2);
            this.btn_monitor.Name = "btn_monitor";
            this.btn_monitor.Size = new System.Drawing.Size(83, 19);
            this.btn_monitor.TabIndex = 47;
            this.btn_monitor.Text = "Monitor";
            this.btn_monitor.UseVisualStyleBackColor = true;
            this.btn_monitor.Click += new System.EventHandler(this.monitor_Click);
            // 
            // btn_polldata
            // 
            this.btn_polldata.Enabled = false;
            this.btn_polldata.Location = new System.Drawing.Point(201, 43);
            this.btn_polldata.Margin = new System.Windows.Forms.Padding(2);
            this.btn_polldata.Name = "btn_polldata";
            this.btn_polldata.Size = new System.Drawing.Size(19, 19);
            this.btn_polldata.TabIndex = 44;
            this.btn_polldata.Text = "P";
            this.btn_polldata.UseVisualStyleBackColor = true;
            this.btn_polldata.Click += new System.EventHandler(this.button1_Click);
            // 
            // cb_readinterval
            // 
            this.cb_readinterval.FormattingEnabled = true;
            this.cb_readinterval.Location = new System.Drawing.Point(228, 42);
            this.cb_readinterval.Margin = new System.Windows.Forms.Padding(2);
            this.cb_readinterval.Name = "cb_readinterval";
            this.cb_readinterval.Size = new System.Drawing.Size(62, 21);
            this.cb_readinterval.TabIndex = 43;
            // 
            // cb_fwupdate_force
            // 
            this.cb_fwupdate_force.AutoSize = true;
            this.cb_fwupdate_force.Location = new System.Drawing.Point(548, 43);
            this.cb_fwupdate_force.Margin = new System.Windows.Forms.Padding(2);
            this.cb_fwupdate_force.Name = "cb_fwupdate_force";
            this.cb_fwupdate_force.Size = new System.Drawing.Size(53, 17);
            this.cb_fwupdate_force.TabIndex = 42;
            this.cb_fwupdate_force.Text = "Force";
            this.cb_fwupdate_force.UseVisualStyleBackColor = true;
            // 
            // cb_fwupdate_reboot
            // 
            this.cb_fwupdate_reboot.AutoSize = true;
            this.cb_fwupdate_reboot.Location = new System.Drawing.Point(548, 20);
            this.cb_fwupdate_reboot.Margin = new System.Windows.Forms.Padding(2);
            this.cb_fwupdate_reboot.Name = "cb_fwupdate_reboot";
            this.cb_fwupdate_reboot.Size = new System.Drawing.Size(61, 17);
            this.cb_fwupdate_reboot.TabIndex = 41;
            this.cb_fwupdate_reboot.Text = "Reboot";
            this.cb_fwupdate_reboot.UseVisualStyleBackColor = true;
            // 
            // pb_fwupdate
            // 
            this.pb_fwupdate.Location = new System.Drawing.Point(468, 41);
            this.pb_fwupdate.Margin = new System.Windows.Forms.Padding(2);
            this.pb_fwupdate.Name = "pb_fwupdate";
            this.pb_fwupdate.Size = new System.Drawing.Size(75, 19);
            this.pb_fwupdate.TabIndex = 40;
            // 
            // btn_fwVersion
            // 
            this.btn_fwVersion.Enabled = false;
            this.btn_fwVersion.Location = new System.Drawing.Point(611, 20);
            this.btn_fwVersion.Margin = new System.Windows.Forms.Padding(2);
            this.btn_fwVersion.Name = "btn_fwVersion";
            this.btn_fwVersion.Size = new System.Drawing.Size(68, 41);
            this.btn_fwVersion.TabIndex = 39;
            this.btn_fwVersion.Text = "FW Version";
            this.btn_fwVersion.UseVisualStyleBackColor = true;
            this.btn_fwVersion.Click += new System.EventHandler(m_ParentForm.btn_fwVersion_Click);
            // 
            // cb_devInfo
            // 
            this.cb_devInfo.Enabled = false;
            this.cb_devInfo.FormattingEnabled = true;
            this.cb_devInfo.Location = new System.Drawing.Point(368, 41);
            this.cb_devInfo.Margin = new System.Windows.Forms.Padding(2);
            this.cb_devInfo.Name = "cb_devInfo";
            this.cb_devInfo.Size = new System.Drawing.Size(96, 21);
            this.cb_devInfo.TabIndex = 38;
            // 
            // btn_devinfo
            // 
            this.btn_devinfo.Enabled = false;
            this.btn_devinfo.Location = new System.Drawing.Point(368, 20);
            this.btn_devinfo.Margin = new System.Windows.Forms.Padding(2);
            this.btn_devinfo.Name = "btn_devinfo";
            this.btn_devinfo.Size = new System.Drawing.Size(94, 19);
            this.btn_devinfo.TabIndex = 37;
            this.btn_devinfo.Text = "Device Info";
            this.btn_devinfo.UseVisualStyleBackColor = true;
            this.btn_devinfo.Click += new System.EventHandler(this.btn_devinfo_Click);
            // 
            // cb_restsubcmd
            // 
            this.cb_restsubcmd.Enabled = false;
            this.cb_restsubcmd.FormattingEnabled = true;
            this.cb_restsubcmd.Location = new System.Drawing.Point(75, 43);
            this.cb_restsubcmd.Margin = new System.Windows.Forms.Padding(2);
            this.cb_restsubcmd.Name = "cb_restsubcmd";
            this.cb_restsubcmd.Size = new System.Drawing.Size(76, 21);
            this.cb_restsubcmd.TabIndex = 36;
            // 
            // btn_fwupdate
            // 
            this.btn_fwupdate.Enabled = false;
            this.btn_fwupdate.Location = new System.Drawing.Point(467, 20);
            this.btn_fwupdate.Margin = new System.Windows.Forms.Padding(2);
            this.btn_fwupdate.Name = "btn_fwupdate";
            this.btn_fwupdate.Size = new System.Drawing.Size(75, 19);
            this.btn_fwupdate.TabIndex = 34;
            this.btn_fwupdate.Text = "FW Update";
            this.btn_fwupdate.UseVisualStyleBackColor = true;
            this.btn_fwupdate.Click += new System.EventHandler(this.btn_fwupdate_Click);
            // 
            // btn_readinfo
            // 
            this.btn_readinfo.Enabled = false;
            this.btn_readinfo.Location = new System.Drawing.Point(178, 43);
            this.btn_readinfo.Margin = new System.Windows.Forms.Padding(2);
            this.btn_readinfo.Name = "btn_readinfo";
            this.btn_readinfo.Size = new System.Drawing.Size(19, 19);
            this.btn_readinfo.TabIndex = 33;
            this.btn_readinfo.Text = "I";
            this.btn_readinfo.UseVisualStyleBackColor = true;
            this.btn_readinfo.Click += new System.EventHandler(this.btn_readinfo_Click);
            // 
            // cb_channels
            // 
            this.cb_channels.FormattingEnabled = true;
            this.cb_channels.Location = new System.Drawing.Point(294, 41);
            this.cb_channels.Margin = new System.Windows.Forms.Padding(2);
            this.cb_channels.Name = "cb_channels";
            this.cb_channels.Size = new System.Drawing.Size(71, 21);
            this.cb_channels.TabIndex = 4;
            this.cb_channels.TextUpdate += new System.EventHandler(this.cb_channels_OnTextUpdate);
            this.cb_channels.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cb_channels_OnKeyPress);
            // 
            // btn_readchannel
            // 
            this.btn_readchannel.Enabled = false;
            this.btn_readchannel.Location = new System.Drawing.Point(154, 43);
            this.btn_readchannel.Margin = new System.Windows.Forms.Padding(2);
            this.btn_readchannel.Name = "btn_readchannel";
            this.btn_readchannel.Size = new System.Drawing.Size(19, 19);
            this.btn_readchannel.TabIndex = 3;
            this.btn_readchannel.Text = "D";
            this.btn_readchannel.UseVisualStyleBackColor = true;
            this.btn_readchannel.Click += new System.EventHandler(this.btn_readchannel_Click);
            // 
            // btn_readavailabelchannels
            // 
            this.btn_readavailabelchannels.Enabled = false;
            this.btn_readavailabelchannels.Location = new System.Drawing.Point(154, 20);
            this.btn_readavailabelchannels.Margin = new System.Windows.Forms.Padding(2);
            this.btn_readavailabelchannels.Name = "btn_readavailabelchannels";
            this.btn_readavailabelchannels.Size = new System.Drawing.Size(209, 19);
            this.btn_readavailabelchannels.TabIndex = 2;
            this.btn_readavailabelchannels.Text = "Read available Channels";
            this.btn_readavailabelchannels.UseVisualStyleBackColor = true;
            this.btn_readavailabelchannels.Click += new System.EventHandler(this.btn_readavailabelchannels_Click);
            // 
            // btn_sendstatus
            // 
            this.btn_sendstatus.Location = new System.Drawing.Point(8, 20);
            this.btn_sendstatus.Margin = new System.Windows.Forms.Padding(2);
            this.btn_sendstatus.Name = "btn_sendstatus";
            this.btn_sendstatus.Size = new System.Drawing.Size(62, 42);
            this.btn_sendstatus.TabIndex = 1;
            this.btn_sendstatus.Text = "Status";
            this.btn_sendstatus.UseVisualStyleBackColor = true;
            this.btn_sendstatus.Click += new System.EventHandler(this.btn_sendstatus_Click);
            // 
            // btn_reset
            // 
            this.btn_reset.Location = new System.Drawing.Point(75, 20);
            this.btn_reset.Margin = new System.Windows.Forms.Padding(2);
            this.btn_reset.Name = "btn_reset";
            this.btn_reset.Size = new System.Drawing.Size(75, 19);
            this.btn_reset.TabIndex = 0;
            this.btn_reset.Text = "Reset";
            this.btn_reset.UseVisualStyleBackColor = true;
            this.btn_reset.Click += new System.EventHandler(this.btn_reset_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // gb_device_specific
            // 
            this.gb_device_specific.AutoSize = true;
            this.gb_device_specific.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gb_device_specific.Location = new System.Drawing.Point(0, 120);
            this.gb_device_specific.MinimumSize = new System.Drawing.Size(569, 82);
            this.gb_device_specific.Name = "gb_device_specific";
            this.gb_device_specific.Size = new System.Drawing.Size(569, 82);
            this.gb_device_specific.TabIndex = 46;
            this.gb_device_specific.TabStop = false;
            this.gb_device_specific.Text = "Device Specific";
            // 
            // btn_configuration
            // 
            this.btn_configuration.Location = new System.Drawing.Point(683, 43);
            this.btn_configuration.Margin = new System.Windows.Forms.Padding(2);
            this.btn_configuration.Name = "btn_configuration";
            this.btn_configuration.Size = new System.Drawing.Size(83, 20);
            this.btn_configuration.TabIndex = 50;
            this.btn_configuration.Text = "Configuration";
            this.btn_configuration.UseVisualStyleBackColor = true;
            this.btn_configuration.Click += new System.EventHandler(this.btn_configuration_Click);
            // 
            // BRITERIX_ControlDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.gb_device_specific);
            this.Controls.Add(this.gp_predef_commands);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "BRITERIX_ControlDialog";
            this.Size = new System.Drawing.Size(939, 212);
            this.gp_predef_commands.ResumeLayout(false);
            this.gp_predef_commands.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox gp_predef_commands;
        private System.Windows.Forms.Button btn_fwVersion;
        private System.Windows.Forms.ComboBox cb_devInfo;
        private System.Windows.Forms.Button btn_devinfo;
        private System.Windows.Forms.ComboBox cb_restsubcmd;
        private System.Windows.Forms.Button btn_fwupdate;
        private System.Windows.Forms.Button btn_readinfo;
        private System.Windows.Forms.ComboBox cb_channels;
        private System.Windows.Forms.Button btn_readchannel;
        private System.Windows.Forms.Button btn_readavailabelchannels;
        private System.Windows.Forms.Button btn_sendstatus;
        private System.Windows.Forms.Button btn_reset;
        private OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ProgressBar pb_fwupdate;
        private System.Windows.Forms.CheckBox cb_fwupdate_force;
        private System.Windows.Forms.CheckBox cb_fwupdate_reboot;
        /// <summary>
        /// The polling thread reads this only through GetCurReadInterval, which runs on the UI
        /// thread.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_readinterval;
        private System.Windows.Forms.Button btn_polldata;
        private System.Windows.Forms.Button btn_monitor;
        /// <summary>
        /// Auto-sizes around the device-specific control, but never shrinks below 569 × 82.
        /// </summary>
        private System.Windows.Forms.GroupBox gb_device_specific;
        private System.Windows.Forms.Button btn_configuration;
        #endregion Form Designer
    }
}
