using System;

namespace TordeRen
{
    partial class L2P_UserControl_device
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.groupBox3 = new System.Windows.Forms.GroupBox();
        this.cb_usbdevices = new System.Windows.Forms.ComboBox();
        this.btn_devopen = new System.Windows.Forms.Button();
        this.groupBox3.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupBox3
        // 
        this.groupBox3.Controls.Add(this.cb_usbdevices);
        this.groupBox3.Controls.Add(this.btn_devopen);
        this.groupBox3.Location = new System.Drawing.Point(0, 0);
        this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
        this.groupBox3.Size = new System.Drawing.Size(146, 79);
        this.groupBox3.TabIndex = 8;
        this.groupBox3.TabStop = false;
        this.groupBox3.Text = "Device";
        // 
        // cb_usbdevices
        // 
        this.cb_usbdevices.Enabled = false;
        this.cb_usbdevices.FormattingEnabled = true;
        this.cb_usbdevices.Location = new System.Drawing.Point(5, 16);
        this.cb_usbdevices.Name = "cb_usbdevices";
        this.cb_usbdevices.Size = new System.Drawing.Size(136, 21);
        this.cb_usbdevices.TabIndex = 6;
        // 
        // btn_devopen
        // 
        this.btn_devopen.BackColor = System.Drawing.Color.Transparent;
        this.btn_devopen.BackgroundImage = global::TordeRen.Properties.Resources.pb_red_small;
        this.btn_devopen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.btn_devopen.Enabled = false;
        this.btn_devopen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btn_devopen.ForeColor = System.Drawing.Color.Black;
        this.btn_devopen.Location = new System.Drawing.Point(28, 40);
        this.btn_devopen.Margin = new System.Windows.Forms.Padding(0);
        this.btn_devopen.Name = "btn_devopen";
        this.btn_devopen.Size = new System.Drawing.Size(89, 29);
        this.btn_devopen.TabIndex = 5;
        this.btn_devopen.TabStop = false;
        this.btn_devopen.Text = "Connect";
        this.btn_devopen.UseVisualStyleBackColor = true;
        this.btn_devopen.Click += new System.EventHandler(this.btn_devopenclose_Click);
        // 
        // L2P_UserControl_device
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.groupBox3);
        this.Margin = new System.Windows.Forms.Padding(2);
        this.Name = "L2P_UserControl_device";
        this.Size = new System.Drawing.Size(148, 81);
        this.groupBox3.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
    
    #region Variables
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Button btn_devopen;
    private System.Windows.Forms.ComboBox cb_usbdevices;
    #endregion
}
}
