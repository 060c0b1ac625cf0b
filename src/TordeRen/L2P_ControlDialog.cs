/*
 * Serves as the L2P command panel inside the parent form. The constructor binds sub-command tables
 * to combo boxes. Each button builds an L2P_Request, passes it to the parent with
 * UpdateRawSendFrameL2P and then calls SendRawFrameL2P(null). EnableControls switches the panel on
 * or off; on enable it starts a background thread that repeatedly clicks the read-channel button
 * at the chosen interval and shows the device's own control, and on disable it tears both down. A
 * firmware update runs in a separate form, which reports progress back through SignalUpdateStatus;
 * that method re-enables the panel when the update finishes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TordeRen;
using JalmeNo;
using System.Threading;
using L2P;
using L2PUMB_Common;

namespace TordeRen
{
    public partial class L2P_ControlDialog : UserControl
    {

        /// <summary>
        /// Every request goes through this parent form, which also supplies the update addresses
        /// and L2P_devctrl.
        /// </summary>
        private Form1 m_ParentForm;
        /// <summary>
        /// Each of these tables maps a combo box display string (Identifier) to the sub-command
        /// byte that is sent, and click handlers look entries up by string equality.
        /// </summary>
        L2P_SubCMD_Desc[] m_ResetSubCmdDescs;
        L2P_SubCMD_Desc[] m_L2P_DevInfoSubCmd;
        L2P_SubCMD_Desc[] m_Testcmd_SubCmdDescs;
        /// <summary>
        /// Maps interval labels to seconds and is read through GetCurReadInterval, which the poll
        /// thread calls.
        /// </summary>
        private volatile PollChannels_ReadInvervalSettings[] m_ReadIntverValItems;

        /// <summary>
        /// Set when an update starts; SignalUpdateStatus closes it when the update reports that it
        /// has finished.
        /// </summary>
        Form_FirmwareUpdate m_FirmareUpdate;
        /// <summary>
        /// Poll thread; null means none is running, so EnableControls(true) starts at most one.
        /// </summary>
        Thread m_ReadThread;
        /// <summary>
        /// Only the most recently opened poll window is kept; btn_poll_Click closes the previous
        /// one.
        /// </summary>
        Form_PollChannels m_Form_PollChannels;

        /// <summary>
        /// Custom control from the device object, hosted in gb_device_specific while enabled and
        /// disposed on disable.
        /// </summary>
        UserControl m_DeviceSpecificCtrls;

        /// <summary>
        /// InitializeComponent must run first because the combo boxes it creates are bound below.
        /// </summary>
        public L2P_ControlDialog(Form1 Parent)
        {
            InitializeComponent();
            m_FirmareUpdate = null;
            m_ParentForm    = Parent;
            m_ReadThread = null;

            // Combo boxes are bound to plain string lists, so SelectedItem is a string that
            // handlers match against Identifier.
            m_ResetSubCmdDescs = new L2P_SubCMD_Desc[]{new L2P_SubCMD_Desc("SW-Reset",0x10),
                                                      new L2P_SubCMD_Desc("Factory Reset",0x11),
                                                      new L2P_SubCMD_Desc("Magic Reset",0x12)};

            List<string> lCB_RestSubList = new List<string>();
            foreach (L2P_SubCMD_Desc d in m_ResetSubCmdDescs)
            {
                lCB_RestSubList.Add(d.Identifier);
            }
            cb_restsubcmd.DataSource = lCB_RestSubList;


            m_L2P_DevInfoSubCmd = new L2P_SubCMD_Desc[] {new L2P_SubCMD_Desc("Name",0x10),
                                                      new L2P_SubCMD_Desc("Ext.Info",0x13),
                                                      new L2P_SubCMD_Desc("Version Date/Time",0x71)};

            List<string> lCB_DevInfoList = new List<string>();
            foreach (L2P_SubCMD_Desc d in m_L2P_DevInfoSubCmd)
            {
                lCB_DevInfoList.Add(d.Identifier);
            }
            cb_devInfo.DataSource = lCB_DevInfoList;

            m_Testcmd_SubCmdDescs = new L2P_SubCMD_Desc[]{new L2P_SubCMD_Desc("Manuf. Reset",0x25)};

            List<string> lCB_TestcmdList = new List<string>();
            foreach (L2P_SubCMD_Desc d in m_Testcmd_SubCmdDescs)
            {
                lCB_TestcmdList.Add(d.Identifier);
            }
            cb_testcommands.DataSource = lCB_TestcmdList;

 
            // The seconds value drives ReadThread: 0 ("Single") never auto-clicks, while e.g. "5s"
            // gives 5, which means a click and then a 5000 ms sleep.
            m_ReadIntverValItems = new PollChannels_ReadInvervalSettings[] {new PollChannels_ReadInvervalSettings("Single",0),
                                                                            new PollChannels_ReadInvervalSettings("1s",1),
                                                                            new PollChannels_ReadInvervalSettings("2s",2),
                                                                            new PollChannels_ReadInvervalSettings("5s",5),
                                                                            new PollChannels_ReadInvervalSettings("10s",10),
                                                                            new PollChannels_ReadInvervalSettings("20s",20),
                                                                            new PollChannels_ReadInvervalSettings("30s",30)};

            List<string> lCB_ReadInterateList = new List<string>();
            foreach(var item in m_ReadIntverValItems)
            {
                lCB_ReadInterateList.Add(item.Identifier);
            }
            cb_readinterval.DataSource = lCB_ReadInterateList;

            //set to default single read
            cb_readinterval.SelectedIndex = 0;


            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSize = true;
        }

         /// <summary>
         /// The poll thread is stopped before the base dispose, so its Invoke calls do not target a
         /// disposed control.
         /// </summary>
         protected override void Dispose(bool disposing)
        {
            if (m_ReadThread != null)
            {
                m_ReadThread.Abort();
                m_ReadThread = null;
            }

            base.Dispose(disposing);
        }

         public delegate int GetCurReadInterval_Delegate();

         /// <summary>
         /// When called from the poll thread it calls itself again on the UI thread via Invoke and
         /// unboxes the int result; on the UI thread it maps the selected label to seconds through
         /// GetTimeValue.
         /// </summary>
         public int GetCurReadInterval()
         {

             if (this.InvokeRequired == true)
             {
                 GetCurReadInterval_Delegate d;
                 d = new GetCurReadInterval_Delegate(GetCurReadInterval);
                 return (int)this.Invoke(d);
             }

             return PollChannels_ReadInvervalSettings.GetTimeValue(m_ReadIntverValItems, 
                                                            (string)cb_readinterval.SelectedItem);
         }


        /// <summary>
        /// Runs until aborted. With interval 0 it only re-checks every 2 s. Otherwise it clicks the
        /// read button on the UI thread and sleeps, e.g. "10s" gives a click every 10000 ms.
        /// PerformClick raises Click only when the button can be selected, so a disabled read
        /// button sends nothing.
        /// </summary>
        public void ReadThread()
        {
            while (true)
            {
                int i = GetCurReadInterval();
                if (i != 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        btn_readchannel.PerformClick();
                    });
                    Thread.Sleep(i * 1000);
                }
                else
                    Thread.Sleep(2000);
            }
        }


        /// <summary>
        /// Enabling leaves the read-channel, read-info and interval controls disabled; they unlock
        /// only once a channel list arrives or channel text is typed.
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            if (bEnable == true)
            {
                btn_reset.Enabled               = true;
                btn_sendstatus.Enabled          = true;
                btn_readavailabelchannels.Enabled = true;
                cb_channels.Enabled = true;
                btn_fwupdate.Enabled = true;
                cb_restsubcmd.Enabled = true;
                cb_devInfo.Enabled = true;
                btn_devinfo.Enabled = true;
                btn_testcommand.Enabled = true;
                cb_testcommands.Enabled = true;

                btn_adjustment.Enabled = true;

                if (m_ReadThread == null)
                {
                    m_ReadThread = new Thread(new ThreadStart(this.ReadThread));
                    m_ReadThread.Start();
                }

                

                //View Device Specific Controls
                m_DeviceSpecificCtrls = m_ParentForm.L2P_devctrl.DeviceSpecificObject.getCustomUserControl(m_ParentForm.L2P_devctrl.FrameControl);
                // A null result means the device offers no custom controls; otherwise the control
                // is placed at (10,15) inside the group box.
                if(m_DeviceSpecificCtrls != null)
                {
                    m_DeviceSpecificCtrls.Location = new System.Drawing.Point(10, 15);
                    gb_device_specific.Controls.Add(m_DeviceSpecificCtrls);
                    m_DeviceSpecificCtrls.Show();
                    gb_device_specific.Update();
                    this.Update();
                }
            }
            else
            {
                // Disabling covers every command control, including the channel ones that the
                // enable branch leaves alone.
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
                btn_testcommand.Enabled = false;
                cb_testcommands.Enabled = false;

                btn_adjustment.Enabled = false;

                if (m_ReadThread != null)
                {
                    m_ReadThread.Abort();
                    m_ReadThread = null;
                }

                if (m_DeviceSpecificCtrls != null)
                {
                    // Disposing the control also removes it from gb_device_specific.
                    m_DeviceSpecificCtrls.Dispose();
                    m_DeviceSpecificCtrls = null;
                }
            }
        }
  

        /// <summary>
        /// Falls back to 0x10 when no Identifier matches; e.g. "Factory Reset" gives 0x11.
        /// </summary>
        private void btn_reset_Click(object sender, EventArgs e)
        {
            string strSubCmd = (string)cb_restsubcmd.SelectedItem;
            byte subCmd = 0x10;
            foreach (L2P_SubCMD_Desc d in m_ResetSubCmdDescs)
            {
                if (strSubCmd == d.Identifier)
                {
                    subCmd = d.SubCommand;
                    
                }
            }

            L2P_Request request = L2P_Request.Gen_ResetRequest(subCmd);
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response =  m_ParentForm.SendRawFrameL2P(null);
        }

        /// <summary>
        /// A null response or an empty channel list leaves the combo box and buttons unchanged.
        /// </summary>
        private void btn_readavailabelchannels_Click(object sender, EventArgs e)
        {
            List<string> strChannelList = new List<string>();

            L2P_Request request = L2P_Request.Gen_ReadAvailableChannelsRequest();
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
            if (response != null)
            {

                ushort[] channels = response.ChannelList;
                foreach (ushort ch in channels)
                {
                    // Channels are shown as decimal text, which the read handlers parse back with
                    // base 10.
                    strChannelList.Add(ch.ToString());

                }

                if (strChannelList.Count > 0)
                {
                    cb_channels.DataSource = strChannelList;
                    btn_readchannel.Enabled = true;
                    btn_readinfo.Enabled = true;
                    cb_channels.Enabled = true;
                    cb_readinterval.Enabled = true;
                    // Resetting to single read keeps polling from starting on its own after a new
                    // list arrives.
                    cb_readinterval.SelectedIndex = 0;
                }
             }

        }

        /// <summary>
        /// Parses the selected decimal text, e.g. "12" gives channel 12; text above 65535 makes
        /// Convert throw OverflowException.
        /// </summary>
        private void btn_readchannel_Click(object sender, EventArgs e)
        {
            string ch = (string)cb_channels.SelectedItem;

            L2P_Request request = L2P_Request.Gen_ReadChannelDataRequest(Convert.ToUInt16(ch, 10));
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
        }


        /// <summary>
        /// Choosing a channel sends the same read-data request at once, without the D button.
        /// </summary>
        private void cb_channel_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            string ch = (string)cb_channels.SelectedItem;

            L2P_Request request = L2P_Request.Gen_ReadChannelDataRequest(Convert.ToUInt16(ch, 10));
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
        
        }


        /// <summary>
        /// Same channel parsing as the read handler, but it asks for channel info instead of data.
        /// </summary>
        private void btn_readinfo_Click(object sender, EventArgs e)
        {
            string ch = (string)cb_channels.SelectedItem;

            L2P_Request request = L2P_Request.Gen_ReadChannelInfo(Convert.ToUInt16(ch, 10));
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
        }


        public delegate void SignalUpdateStatus_Delegate(uint uProgress, bool Finished);

        /// <summary>
        /// This is the progress callback handed to Form_FirmwareUpdate. Calls from other threads
        /// are marshalled to the UI thread. uProgress must lie within 0..100, or the ProgressBar
        /// throws.
        /// </summary>
        public void SignalUpdateStatus(uint uProgress, bool Finished = false)
        {

            if (this.InvokeRequired == true)
            {
                SignalUpdateStatus_Delegate d;
                d = new SignalUpdateStatus_Delegate(SignalUpdateStatus);
                this.Invoke(d, new object[] { uProgress, Finished });
                return;
            }

            pb_fwupdate.Maximum = 100;
            pb_fwupdate.Minimum = 0;
            pb_fwupdate.Value = (int)uProgress;
            // Finishing closes the update form and calls EnableControls(true), which restarts
            // polling and reloads the device control.
            if (Finished == true && m_FirmareUpdate != null)
            {
                m_FirmareUpdate.WaitForFinished(1000);
                m_FirmareUpdate.Close();
                EnableControls(true);
            }

        
        }
        /// <summary>
        /// Nothing happens unless a file is chosen. Disabling the panel after Start also stops the
        /// poll thread for the whole update. Any exception is shown in a message box, and if it is
        /// thrown before EnableControls(false) the panel stays enabled.
        /// </summary>
        private void btn_fwupdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (DialogResult.OK == openFileDialog1.ShowDialog())
                {
                    m_FirmareUpdate = new Form_FirmwareUpdate(m_ParentForm, openFileDialog1.FileName, m_ParentForm.ToAddress(), m_ParentForm.FromAddress(), SignalUpdateStatus, L2PUMB_Protocol.Protocol_L2P, false, false);
                    m_FirmareUpdate.Show();
                    m_FirmareUpdate.Start();
                    EnableControls(false);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

        }




        /// <summary>
        /// Status takes no sub-command and uses the same two-call send as the other handlers.
        /// </summary>
        private void btn_sendstatus_Click(object sender, EventArgs e)
        {
            L2P_Request request = L2P_Request.Gen_StatusRequest();
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
          
        }


        /// <summary>
        /// Defaults to 0x10 ("Name"); e.g. "Version Date/Time" gives 0x71.
        /// </summary>
        private void btn_devinfo_Click(object sender, EventArgs e)
        {
            string strSubCmd = (string)cb_devInfo.SelectedItem;
            byte subCmd = 0x10;
            foreach (L2P_SubCMD_Desc d in m_L2P_DevInfoSubCmd)
            {
                if (strSubCmd == d.Identifier)
                {
                    subCmd = d.SubCommand;

                }
            }

            L2P_Request request = L2P_Request.Gen_ReadDeviceInfo(subCmd);
            m_ParentForm.UpdateRawSendFrameL2P(request);
            L2P_Response response = m_ParentForm.SendRawFrameL2P(null);

        }

        private void btn_testcommand_Click(object sender, EventArgs e)
        {
            string strSubCmd = (string)cb_testcommands.SelectedItem;
            // 0xFF marks "no match", and in that case nothing is sent.
            byte subCmd = 0xFF;
            foreach (L2P_SubCMD_Desc d in m_Testcmd_SubCmdDescs)
            {
                if (strSubCmd == d.Identifier)
                {
                    subCmd = d.SubCommand;

                }
            }


            if (subCmd != 0xFF)
            {

                L2P_Request request = L2P_Request.Gen_TestCMD(subCmd);
                m_ParentForm.UpdateRawSendFrameL2P(request);
                L2P_Response response = m_ParentForm.SendRawFrameL2P(null);
            }
        }

        /// <summary>
        /// Typing channel text unlocks the read controls. Clearing it locks them and sets the
        /// interval back to single, so the poll thread goes idle.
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

        /// <summary>
        /// Only the digits 0-9 and backspace (0x08) get through; every other key is marked handled
        /// and dropped, which keeps the channel text parseable as decimal.
        /// </summary>
        private void cb_channels_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            Regex regex = new Regex("^[0-9]*$");
            if (!regex.IsMatch(e.KeyChar.ToString()) && e.KeyChar != 0x08)
                e.Handled = true;
        }

        /// <summary>
        /// Opens the configuration window for the device's frame control, showing it only if it was
        /// not already disposed during construction.
        /// </summary>
        private void btn_adjustment_Click(object sender, EventArgs e)
        {
            Form_L2P_ConfigurationParms ConfigParms = new Form_L2P_ConfigurationParms(m_ParentForm.L2P_devctrl.FrameControl);
            if (!ConfigParms.IsDisposed)
            {
                ConfigParms.Show();
            };
        }

        //Form_PollChannels
        private void btn_poll_Click(object sender, EventArgs e)
        {
            // The existing window is closed first, so only one poll window is tracked.
            if (m_Form_PollChannels != null)
            {
                m_Form_PollChannels.Close();
                m_Form_PollChannels = null;
            }

            
            m_Form_PollChannels = new Form_PollChannels(m_ParentForm);
            m_Form_PollChannels.Show();
        }

        /// <summary>
        /// Same behaviour as btn_adjustment_Click: opens the configuration window for the current
        /// frame control.
        /// </summary>
        private void btn_adjustment_Click_1(object sender, EventArgs e)
        {
            Form_L2P_ConfigurationParms ConfigParms = new Form_L2P_ConfigurationParms(m_ParentForm.L2P_devctrl.FrameControl);
            if (!ConfigParms.IsDisposed)
            {
                ConfigParms.Show();
            };
        }
    }
}
