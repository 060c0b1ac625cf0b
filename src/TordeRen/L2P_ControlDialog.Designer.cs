namespace TordeRen
{
    partial class L2P_ControlDialog
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btn_poll = new System.Windows.Forms.Button();
            this.cb_readinterval = new System.Windows.Forms.ComboBox();
            this.btn_testcommand = new System.Windows.Forms.Button();
            this.cb_testcommands = new System.Windows.Forms.ComboBox();
            this.pb_fwupdate = new System.Windows.Forms.ProgressBar();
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
            this.btn_adjustment = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btn_adjustment);
            this.groupBox2.Controls.Add(this.btn_poll);
            this.groupBox2.Controls.Add(this.cb_readinterval);
            this.groupBox2.Controls.Add(this.btn_testcommand);
            this.groupBox2.Controls.Add(this.cb_testcommands);
            this.groupBox2.Controls.Add(this.pb_fwupdate);
            this.groupBox2.Controls.Add(this.cb_devInfo);
            this.groupBox2.Controls.Add(this.btn_devinfo);
            this.groupBox2.Controls.Add(this.cb_restsubcmd);
            this.groupBox2.Controls.Add(this.btn_fwupdate);
            this.groupBox2.Controls.Add(this.btn_readinfo);
            this.groupBox2.Controls.Add(this.cb_channels);
            this.groupBox2.Controls.Add(this.btn_readchannel);
            this.groupBox2.Controls.Add(this.btn_readavailabelchannels);
            this.groupBox2.Controls.Add(this.btn_sendstatus);
            this.groupBox2.Controls.Add(this.btn_reset);
            this.groupBox2.Location = new System.Drawing.Point(2, 2);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(725, 78);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Predefined Commands";
            // 
            // btn_poll
            // 
            this.btn_poll.Enabled = false;
            this.btn_poll.Location = new System.Drawing.Point(209, 41);
            this.btn_poll.Margin = new System.Windows.Forms.Padding(2);
            this.btn_poll.Name = "btn_poll";
            this.btn_poll.Size = new System.Drawing.Size(23, 19);
            this.btn_poll.TabIndex = 43;
            this.btn_poll.Text = "P";
            this.btn_poll.UseVisualStyleBackColor = true;
            this.btn_poll.Click += new System.EventHandler(this.btn_poll_Click);
            // 
            // cb_readinterval
            // 
            this.cb_readinterval.Enabled = false;
            this.cb_readinterval.FormattingEnabled = true;
            this.cb_readinterval.Items.AddRange(new object[] {
            "single",
            "1s",
            "2s",
            "5s",
            "10s",
            "20s",
            "30s"});
            this.cb_readinterval.Location = new System.Drawing.Point(238, 40);
            this.cb_readinterval.Margin = new System.Windows.Forms.Padding(2);
            this.cb_readinterval.Name = "cb_readinterval";
            this.cb_readinterval.Size = new System.Drawing.Size(53, 21);
            this.cb_readinterval.TabIndex = 42;
            // 
            // btn_testcommand
            // 
            this.btn_testcommand.Enabled = false;
            this.btn_testcommand.Location = new System.Drawing.Point(548, 17);
            this.btn_testcommand.Margin = new System.Windows.Forms.Padding(2);
            this.btn_testcommand.Name = "btn_testcommand";
            this.btn_testcommand.Size = new System.Drawing.Size(83, 19);
            this.btn_testcommand.TabIndex = 41;
            this.btn_testcommand.Text = "TestCommand";
            this.btn_testcommand.UseVisualStyleBackColor = true;
            this.btn_testcommand.Click += new System.EventHandler(this.btn_testcommand_Click);
            // 
            // cb_testcommands
            // 
            this.cb_testcommands.Enabled = false;
            this.cb_testcommands.FormattingEnabled = true;
            this.cb_testcommands.Location = new System.Drawing.Point(548, 38);
            this.cb_testcommands.Margin = new System.Windows.Forms.Padding(2);
            this.cb_testcommands.Name = "cb_testcommands";
            this.cb_testcommands.Size = new System.Drawing.Size(84, 21);
            this.cb_testcommands.TabIndex = 40;
            // 
            // pb_fwupdate
            // 
            this.pb_fwupdate.Location = new System.Drawing.Point(468, 38);
            this.pb_fwupdate.Margin = new System.Windows.Forms.Padding(2);
            this.pb_fwupdate.Name = "pb_fwupdate";
            this.pb_fwupdate.Size = new System.Drawing.Size(75, 19);
            this.pb_fwupdate.TabIndex = 39;
            // 
            // cb_devInfo
            // 
            this.cb_devInfo.Enabled = false;
            this.cb_devInfo.FormattingEnabled = true;
            this.cb_devInfo.Location = new System.Drawing.Point(368, 38);
            this.cb_devInfo.Margin = new System.Windows.Forms.Padding(2);
            this.cb_devInfo.Name = "cb_devInfo";
            this.cb_devInfo.Size = new System.Drawing.Size(96, 21);
            this.cb_devInfo.TabIndex = 38;
            // 
            // btn_devinfo
            // 
            this.btn_devinfo.Enabled = false;
            this.btn_devinfo.Location = new System.Drawing.Point(368, 17);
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
            this.cb_restsubcmd.Location = new System.Drawing.Point(75, 41);
            this.cb_restsubcmd.Margin = new System.Windows.Forms.Padding(2);
            this.cb_restsubcmd.Name = "cb_restsubcmd";
            this.cb_restsubcmd.Size = new System.Drawing.Size(76, 21);
            this.cb_restsubcmd.TabIndex = 36;
            // 
            // btn_fwupdate
            // 
            this.btn_fwupdate.Enabled = false;
            this.btn_fwupdate.Location = new System.Drawing.Point(467, 17);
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
            this.btn_readinfo.Location = new System.Drawing.Point(182, 41);
            this.btn_readinfo.Margin = new System.Windows.Forms.Padding(2);
            this.btn_readinfo.Name = "btn_readinfo";
            this.btn_readinfo.Size = new System.Drawing.Size(23, 19);
            this.btn_readinfo.TabIndex = 33;
            this.btn_readinfo.Text = "I";
            this.btn_readinfo.UseVisualStyleBackColor = true;
            this.btn_readinfo.Click += new System.EventHandler(this.btn_readinfo_Click);
            // 
            // cb_channels
            // 
            this.cb_channels.Enabled = false;
            this.cb_channels.FormattingEnabled = true;
            this.cb_channels.Location = new System.Drawing.Point(294, 38);
            this.cb_channels.Margin = new System.Windows.Forms.Padding(2);
            this.cb_channels.Name = "cb_channels";
            this.cb_channels.Size = new System.Drawing.Size(71, 21);
            this.cb_channels.TabIndex = 4;
            this.cb_channels.SelectedIndexChanged += new System.EventHandler(this.cb_channel_OnSelectedIndexChanged);
            this.cb_channels.TextUpdate += new System.EventHandler(this.cb_channels_OnTextUpdate);
            this.cb_channels.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cb_channels_OnKeyPress);
            // 
            // btn_readchannel
            // 
            this.btn_readchannel.Enabled = false;
            this.btn_readchannel.Location = new System.Drawing.Point(154, 41);
            this.btn_readchannel.Margin = new System.Windows.Forms.Padding(2);
            this.btn_readchannel.Name = "btn_readchannel";
            this.btn_readchannel.Size = new System.Drawing.Size(24, 19);
            this.btn_readchannel.TabIndex = 3;
            this.btn_readchannel.Text = "D";
            this.btn_readchannel.UseVisualStyleBackColor = true;
            this.btn_readchannel.Click += new System.EventHandler(this.btn_readchannel_Click);
            // 
            // btn_readavailabelchannels
            // 
            this.btn_readavailabelchannels.Location = new System.Drawing.Point(154, 17);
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
            this.btn_sendstatus.Location = new System.Drawing.Point(8, 17);
            this.btn_sendstatus.Margin = new System.Windows.Forms.Padding(2);
            this.btn_sendstatus.Name = "btn_sendstatus";
            this.btn_sendstatus.Size = new System.Drawing.Size(62, 45);
            this.btn_sendstatus.TabIndex = 1;
            this.btn_sendstatus.Text = "Status";
            this.btn_sendstatus.UseVisualStyleBackColor = true;
            this.btn_sendstatus.Click += new System.EventHandler(this.btn_sendstatus_Click);
            // 
            // btn_reset
            // 
            this.btn_reset.Location = new System.Drawing.Point(75, 17);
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
            this.gb_device_specific.Location = new System.Drawing.Point(3, 85);
            this.gb_device_specific.MinimumSize = new System.Drawing.Size(569, 82);
            this.gb_device_specific.Name = "gb_device_specific";
            this.gb_device_specific.Size = new System.Drawing.Size(569, 82);
            this.gb_device_specific.TabIndex = 48;
            this.gb_device_specific.TabStop = false;
            this.gb_device_specific.Text = "Device Specific";
            // 
            // btn_adjustment
            // 
            this.btn_adjustment.Location = new System.Drawing.Point(638, 17);
            this.btn_adjustment.Margin = new System.Windows.Forms.Padding(2);
            this.btn_adjustment.Name = "btn_adjustment";
            this.btn_adjustment.Size = new System.Drawing.Size(79, 19);
            this.btn_adjustment.TabIndex = 47;
            this.btn_adjustment.Text = "Adjustment";
            this.btn_adjustment.UseVisualStyleBackColor = true;
            this.btn_adjustment.Click += new System.EventHandler(this.btn_adjustment_Click_1);
            // 
            // L2P_ControlDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.gb_device_specific);
            this.Controls.Add(this.groupBox2);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "L2P_ControlDialog";
            this.Size = new System.Drawing.Size(729, 170);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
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
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ProgressBar pb_fwupdate;
        private System.Windows.Forms.Button btn_testcommand;
        private System.Windows.Forms.ComboBox cb_testcommands;
        private System.Windows.Forms.ComboBox cb_readinterval;
        private System.Windows.Forms.GroupBox gb_device_specific;
        private System.Windows.Forms.Button btn_poll;
        private System.Windows.Forms.Button btn_adjustment;
    }
}
