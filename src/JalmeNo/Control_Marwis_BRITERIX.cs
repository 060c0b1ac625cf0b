/*
 * A user control whose buttons each build one BRITERIX_Request_MARWIS request and send it through
 * the frame control handed to the constructor. Every request is addressed with that frame
 * control's ToAddr and FromAddr, and every send uses the same arguments, true and 500. Most
 * handlers discard the reply; only the file export and file import handlers inspect it as a
 * BRITERIX_Response_MARWIS. Profile numbers, the calibration duration, the name and the overwrite
 * flag are read from the designer-created controls at click time. For that reason the constructor
 * must run InitializeComponent before any handler can fire.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BRITERIX;
using Utilities;

namespace JalmeNo
{
    public class Control_Marwis_BRITERIX : UserControl
    {
        /// <summary>
        /// Set once in the constructor and shared by every handler, both for addressing and for
        /// sending; its ToAddr and FromAddr are read again on each click.
        /// </summary>
        TordeRen.BRITERIX_FrameControl m_FrameControl;

        public Control_Marwis_BRITERIX(L2PUMB_Common.L2PUMB_FrameControl FrameControl)
        {
            // Creates the child controls and attaches the Click handlers defined below.
            InitializeComponent();

            // The control requires a BRITERIX_FrameControl; any other frame control type makes this
            // cast throw InvalidCastException.
            this.m_FrameControl = (TordeRen.BRITERIX_FrameControl)FrameControl;
        }

        /// <summary>
        /// Requests profile information for the number in cb_read_adj_profile. Convert.ToByte
        /// accepts only 0 to 255: "1" sends 1, while "abc" throws FormatException and "256" throws
        /// OverflowException before anything is sent. Unlike the binary read, this generator also
        /// receives the frame control itself.
        /// </summary>
        private void btn_read_adj_profile_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_ReadAdjProfile(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr
                                                                          ,Convert.ToByte(cb_read_adj_profile.Text)
                                                                          ,this.m_FrameControl);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }
        /// <summary>
        /// This handler and the three test/suspend mode handlers below share one pattern: a request
        /// carrying only the two addresses, sent with the reply ignored.
        /// </summary>
        private void btn_testmode_on_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_TestModeOn(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        private void btn_testmode_off_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_TestModeOff(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }
        private void btn_suspend_on_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_SuspendModeOn(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        private void btn_suspend_off_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_SuspendModeOff(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        /// <summary>
        /// Uses the same profile combo box as the information read, so both reads target one
        /// profile number. The reply is ignored here; btn_adj_read_file_Click sends this same
        /// request and saves the reply.
        /// </summary>
        private void btn_read_adj_profile_bin_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_ReadAdjProfileBin(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr
                                                                          ,Convert.ToByte(cb_read_adj_profile.Text));
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        /// <summary>
        /// Starts calibration of the profile in cb_cal_adj_profile. The duration goes through
        /// Convert.ToByte, so although the text box allows long input, only 0 to 255 is sent: the
        /// default "10" sends 10, and "300" throws OverflowException. The name is passed as typed,
        /// and the check box becomes the byte 1 when checked and 0 otherwise.
        /// </summary>
        private void btn_cal_adj_profile_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_AdjProfileStartCal(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr
                                                                          , Convert.ToByte(cb_cal_adj_profile.Text)
                                                                          , Convert.ToByte(tb_cal_duration.Text)
                                                                          , tb_cal_adj_prof_Name.Text
                                                                          , (byte)(this.cb_user_overwrite.Checked ? 1 : 0));
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        /// <summary>
        /// Queries a calibration started by the handler above. No profile number is sent, and the
        /// reply is not read here.
        /// </summary>
        private void btn_cal_adj_profile_status_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_AdjProfileStartCalStatus(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr);
            this.m_FrameControl.SendRawFrame(req, true, 500);
        }

        /// <summary>
        /// Reads the selected profile in binary form and offers to save it. If the reply is null,
        /// is of another type, is not Valid, has a nonzero Status or has no AdjProfileDump, the
        /// method returns without showing any message.
        /// </summary>
        private void btn_adj_read_file_Click(object sender, EventArgs e)
        {
            BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_ReadAdjProfileBin(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr,Convert.ToByte(cb_read_adj_profile.Text));
            
            BRITERIX_Response_MARWIS response = this.m_FrameControl.SendRawFrame(req, true, 500) as BRITERIX_Response_MARWIS;
            if(response != null && response.Valid && response.Status == 0 && response.AdjProfileDump != null)
            {
                // FilterIndex is 1-based, so 1 preselects the first pair, the .adj files.
                saveFileDialog_ADJ.Filter = "ADJ Files (.adj)|*.adj|Profile Files (*.prof)|*.prof";
                saveFileDialog_ADJ.FilterIndex = 1;;

                if (DialogResult.OK == saveFileDialog_ADJ.ShowDialog())
                {
                    // FileMode.Create replaces an existing file, and SetLength(0) leaves it empty
                    // before the dump bytes are written unchanged from offset 0.
                    System.IO.Stream outFile = new System.IO.FileStream(saveFileDialog_ADJ.FileName, System.IO.FileMode.Create);

                    outFile.SetLength(0);
                    outFile.Write(response.AdjProfileDump, 0, response.AdjProfileDump.Length);
                    outFile.Close();

                    MessageBox.Show("Adjustment profile exported to file successfully!");
                }
            }

            
        }

        /// <summary>
        /// Sends a whole file's bytes as the binary content of the profile chosen in
        /// cb_read_adj_profile, the same box both reads use, then reports the outcome in a message
        /// box.
        /// </summary>
        private void btn_adj_write_file_Click(object sender, EventArgs e)
        {
            openFileDialog_ADJ.Filter = "ADJ Files (.adj)|*.adj|Profile Files (*.prof)|*.prof";
            openFileDialog_ADJ.FilterIndex = 1;

            if (DialogResult.OK == openFileDialog_ADJ.ShowDialog())
            {
                if (openFileDialog_ADJ.CheckFileExists == true)
                {
                    System.IO.Stream infile = new System.IO.FileStream(openFileDialog_ADJ.FileName, System.IO.FileMode.Open);
                    // The buffer gets one element per file byte and goes to Gen_WriteAdjProfileBin
                    // unchanged.
                    byte[] data = new byte[infile.Length];
                    infile.Read(data, 0, (int)infile.Length);
                    infile.Close();

                    BRITERIX_Request req = BRITERIX_Request_MARWIS.Gen_WriteAdjProfileBin(this.m_FrameControl.ToAddr, this.m_FrameControl.FromAddr, Convert.ToByte(cb_read_adj_profile.Text), data);
                    BRITERIX_Response_MARWIS response = m_FrameControl.SendRawFrame(req, true, 500) as BRITERIX_Response_MARWIS;

                    // Success needs a response of type BRITERIX_Response_MARWIS with status 0 and Valid
                    // set; a response of another type becomes null through the "as" cast and is
                    // reported as a failure.
                    if (response != null && response.Status == 0 && response.Valid == true)
                    {
                        MessageBox.Show("Adjustment profile written to device successfully!");
                        return;
                    }
                    
                    // Reached only when the reply fails the check above; the success branch
                    // returns first, so just one message appears.
                    MessageBox.Show("Writing Adjustment profile failed!");
                }
                else
                {
                       MessageBox.Show("Invalid file!");
                }
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only on an explicit Dispose call, not from a
            // finalizer; the base class then releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_read_adj_profile = new System.Windows.Forms.Button();
            this.cb_read_adj_profile = new System.Windows.Forms.ComboBox();
            this.btn_testmode_on = new System.Windows.Forms.Button();
            this.btn_testmode_off = new System.Windows.Forms.Button();
            this.btn_suspend_on = new System.Windows.Forms.Button();
            this.btn_suspend_off = new System.Windows.Forms.Button();
            this.btn_read_adj_profile_bin = new System.Windows.Forms.Button();
            this.cb_cal_adj_profile = new System.Windows.Forms.ComboBox();
            this.btn_cal_adj_profile = new System.Windows.Forms.Button();
            this.tb_cal_duration = new System.Windows.Forms.TextBox();
            this.tb_cal_adj_prof_Name = new System.Windows.Forms.TextBox();
            this.btn_cal_adj_profile_status = new System.Windows.Forms.Button();
            this.cb_user_overwrite = new System.Windows.Forms.CheckBox();
            this.btn_adj_read_file = new System.Windows.Forms.Button();
            this.btn_adj_write_file = new System.Windows.Forms.Button();
            this.openFileDialog_ADJ = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog_ADJ = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // btn_read_adj_profile
            // 
            this.btn_read_adj_profile.Location = new System.Drawing.Point(326, 3);
            this.btn_read_adj_profile.Name = "btn_read_adj_profile";
            this.btn_read_adj_profile.Size = new System.Drawing.Size(54, 23);
            this.btn_read_adj_profile.TabIndex = 0;
            this.btn_read_adj_profile.Text = "cal info";
            this.btn_read_adj_profile.UseVisualStyleBackColor = true;
            this.btn_read_adj_profile.Click += new System.EventHandler(this.btn_read_adj_profile_Click);
            // 
            // cb_read_adj_profile
            // 
            this.cb_read_adj_profile.FormattingEnabled = true;
            this.cb_read_adj_profile.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.cb_read_adj_profile.Location = new System.Drawing.Point(326, 32);
            this.cb_read_adj_profile.Name = "cb_read_adj_profile";
            this.cb_read_adj_profile.Size = new System.Drawing.Size(137, 21);
            this.cb_read_adj_profile.TabIndex = 1;
            this.cb_read_adj_profile.Text = "1";
            // 
            // btn_testmode_on
            // 
            this.btn_testmode_on.Location = new System.Drawing.Point(3, 3);
            this.btn_testmode_on.Name = "btn_testmode_on";
            this.btn_testmode_on.Size = new System.Drawing.Size(59, 23);
            this.btn_testmode_on.TabIndex = 2;
            this.btn_testmode_on.Text = "TM on";
            this.btn_testmode_on.UseVisualStyleBackColor = true;
            this.btn_testmode_on.Click += new System.EventHandler(this.btn_testmode_on_Click);
            // 
            // btn_testmode_off
            // 
            this.btn_testmode_off.Location = new System.Drawing.Point(3, 30);
            this.btn_testmode_off.Name = "btn_testmode_off";
            this.btn_testmode_off.Size = new System.Drawing.Size(59, 23);
            this.btn_testmode_off.TabIndex = 3;
            this.btn_testmode_off.Text = "TM off";
            this.btn_testmode_off.UseVisualStyleBackColor = true;
            this.btn_testmode_off.Click += new System.EventHandler(this.btn_testmode_off_Click);
            // 
            // btn_suspend_on
            // 
            this.btn_suspend_on.Location = new System.Drawing.Point(68, 3);
            this.btn_suspend_on.Name = "btn_suspend_on";
            this.btn_suspend_on.Size = new System.Drawing.Size(59, 23);
            this.btn_suspend_on.TabIndex = 4;
            this.btn_suspend_on.Text = "SM on";
            this.btn_suspend_on.UseVisualStyleBackColor = true;
            this.btn_suspend_on.Click += new System.EventHandler(this.btn_suspend_on_Click);
            // 
            // btn_suspend_off
            // 
            this.btn_suspend_off.Location = new System.Drawing.Point(68, 30);
            this.btn_suspend_off.Name = "btn_suspend_off";
            this.btn_suspend_off.Size = new System.Drawing.Size(59, 23);
            this.btn_suspend_off.TabIndex = 5;
            this.btn_suspend_off.Text = "SM off";
            this.btn_suspend_off.UseVisualStyleBackColor = true;
            this.btn_suspend_off.Click += new System.EventHandler(this.btn_suspend_off_Click);
            // 
            // btn_read_adj_profile_bin
            // 
            this.btn_read_adj_profile_bin.Location = new System.Drawing.Point(386, 3);
            this.btn_read_adj_profile_bin.Name = "btn_read_adj_profile_bin";
            this.btn_read_adj_profile_bin.Size = new System.Drawing.Size(77, 23);
            this.btn_read_adj_profile_bin.TabIndex = 6;
            this.btn_read_adj_profile_bin.Text = "cal read BIN";
            this.btn_read_adj_profile_bin.UseVisualStyleBackColor = true;
            this.btn_read_adj_profile_bin.Click += new System.EventHandler(this.btn_read_adj_profile_bin_Click);
            // 
            // cb_cal_adj_profile
            // 
            this.cb_cal_adj_profile.FormattingEnabled = true;
            this.cb_cal_adj_profile.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.cb_cal_adj_profile.Location = new System.Drawing.Point(144, 32);
            this.cb_cal_adj_profile.Name = "cb_cal_adj_profile";
            this.cb_cal_adj_profile.Size = new System.Drawing.Size(31, 21);
            this.cb_cal_adj_profile.TabIndex = 8;
            this.cb_cal_adj_profile.Text = "1";
            // 
            // btn_cal_adj_profile
            // 
            this.btn_cal_adj_profile.Location = new System.Drawing.Point(144, 3);
            this.btn_cal_adj_profile.Name = "btn_cal_adj_profile";
            this.btn_cal_adj_profile.Size = new System.Drawing.Size(81, 23);
            this.btn_cal_adj_profile.TabIndex = 7;
            this.btn_cal_adj_profile.Text = "calibrate";
            this.btn_cal_adj_profile.UseVisualStyleBackColor = true;
            this.btn_cal_adj_profile.Click += new System.EventHandler(this.btn_cal_adj_profile_Click);
            // 
            // tb_cal_duration
            // 
            this.tb_cal_duration.Location = new System.Drawing.Point(181, 33);
            this.tb_cal_duration.MaxLength = 60000;
            this.tb_cal_duration.Name = "tb_cal_duration";
            this.tb_cal_duration.Size = new System.Drawing.Size(30, 20);
            this.tb_cal_duration.TabIndex = 9;
            this.tb_cal_duration.Text = "10";
            // 
            // tb_cal_adj_prof_Name
            // 
            this.tb_cal_adj_prof_Name.Location = new System.Drawing.Point(144, 59);
            this.tb_cal_adj_prof_Name.MaxLength = 60000;
            this.tb_cal_adj_prof_Name.Name = "tb_cal_adj_prof_Name";
            this.tb_cal_adj_prof_Name.Size = new System.Drawing.Size(165, 20);
            this.tb_cal_adj_prof_Name.TabIndex = 10;
            this.tb_cal_adj_prof_Name.Text = "<name>";
            // 
            // btn_cal_adj_profile_status
            // 
            this.btn_cal_adj_profile_status.Location = new System.Drawing.Point(231, 4);
            this.btn_cal_adj_profile_status.Name = "btn_cal_adj_profile_status";
            this.btn_cal_adj_profile_status.Size = new System.Drawing.Size(78, 23);
            this.btn_cal_adj_profile_status.TabIndex = 11;
            this.btn_cal_adj_profile_status.Text = "status";
            this.btn_cal_adj_profile_status.UseVisualStyleBackColor = true;
            this.btn_cal_adj_profile_status.Click += new System.EventHandler(this.btn_cal_adj_profile_status_Click);
            // 
            // cb_user_overwrite
            // 
            this.cb_user_overwrite.AutoSize = true;
            this.cb_user_overwrite.Location = new System.Drawing.Point(217, 34);
            this.cb_user_overwrite.Name = "cb_user_overwrite";
            this.cb_user_overwrite.Size = new System.Drawing.Size(92, 17);
            this.cb_user_overwrite.TabIndex = 12;
            this.cb_user_overwrite.Text = "user overwrite";
            this.cb_user_overwrite.UseVisualStyleBackColor = true;
            // 
            // btn_adj_read_file
            // 
            this.btn_adj_read_file.Location = new System.Drawing.Point(326, 56);
            this.btn_adj_read_file.Name = "btn_adj_read_file";
            this.btn_adj_read_file.Size = new System.Drawing.Size(65, 23);
            this.btn_adj_read_file.TabIndex = 13;
            this.btn_adj_read_file.Text = "read file";
            this.btn_adj_read_file.UseVisualStyleBackColor = true;
            this.btn_adj_read_file.Click += new System.EventHandler(this.btn_adj_read_file_Click);
            // 
            // btn_adj_write_file
            // 
            this.btn_adj_write_file.Location = new System.Drawing.Point(397, 57);
            this.btn_adj_write_file.Name = "btn_adj_write_file";
            this.btn_adj_write_file.Size = new System.Drawing.Size(66, 23);
            this.btn_adj_write_file.TabIndex = 14;
            this.btn_adj_write_file.Text = "write file";
            this.btn_adj_write_file.UseVisualStyleBackColor = true;
            this.btn_adj_write_file.Click += new System.EventHandler(this.btn_adj_write_file_Click);
            // 
            // openFileDialog_ADJ
            // 
            this.openFileDialog_ADJ.FileName = "openFileDialog1";
            // 
            // Control_Marwis_BRITERIX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.btn_adj_write_file);
            this.Controls.Add(this.btn_adj_read_file);
            this.Controls.Add(this.cb_user_overwrite);
            this.Controls.Add(this.btn_cal_adj_profile_status);
            this.Controls.Add(this.tb_cal_adj_prof_Name);
            this.Controls.Add(this.tb_cal_duration);
            this.Controls.Add(this.cb_cal_adj_profile);
            this.Controls.Add(this.btn_cal_adj_profile);
            this.Controls.Add(this.btn_read_adj_profile_bin);
            this.Controls.Add(this.btn_suspend_off);
            this.Controls.Add(this.btn_suspend_on);
            this.Controls.Add(this.btn_testmode_off);
            this.Controls.Add(this.btn_testmode_on);
            this.Controls.Add(this.cb_read_adj_profile);
            this.Controls.Add(this.btn_read_adj_profile);
            this.Name = "Control_Marwis_BRITERIX";
            this.Size = new System.Drawing.Size(477, 91);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Designer-created controls; the handlers read their Text and Checked values at the moment
        /// of each click.
        /// </summary>
        private System.Windows.Forms.Button btn_read_adj_profile;
        private System.Windows.Forms.ComboBox cb_read_adj_profile;
        private System.Windows.Forms.Button btn_testmode_on;
        private System.Windows.Forms.Button btn_testmode_off;
        private System.Windows.Forms.Button btn_suspend_on;
        private System.Windows.Forms.Button btn_suspend_off;
        private System.Windows.Forms.Button btn_read_adj_profile_bin;
        private System.Windows.Forms.ComboBox cb_cal_adj_profile;
        private System.Windows.Forms.Button btn_cal_adj_profile;
        private System.Windows.Forms.TextBox tb_cal_duration;
        private System.Windows.Forms.TextBox tb_cal_adj_prof_Name;
        private System.Windows.Forms.Button btn_cal_adj_profile_status;
        private System.Windows.Forms.CheckBox cb_user_overwrite;
        private System.Windows.Forms.Button btn_adj_read_file;
        private System.Windows.Forms.Button btn_adj_write_file;
        private System.Windows.Forms.OpenFileDialog openFileDialog_ADJ;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_ADJ;
    }
}
