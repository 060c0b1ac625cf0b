namespace TordeRen
{
    partial class Form1
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gp_RawFrame = new System.Windows.Forms.GroupBox();
            this.tb_rawrecvframe_len = new System.Windows.Forms.TextBox();
            this.tb_rawframe_len = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.tb_rawrecvframe = new System.Windows.Forms.TextBox();
            this.tb_rawframe = new System.Windows.Forms.TextBox();
            this.gp_decodedframe = new System.Windows.Forms.GroupBox();
            this.gp_protocol = new System.Windows.Forms.GroupBox();
            this.rb_briterix = new System.Windows.Forms.RadioButton();
            this.rb_l2p = new System.Windows.Forms.RadioButton();
            this.gp_RawFrame.SuspendLayout();
            this.gp_protocol.SuspendLayout();
            this.SuspendLayout();
            // 
            // gp_RawFrame
            // 
            this.gp_RawFrame.AutoSize = true;
            this.gp_RawFrame.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gp_RawFrame.Controls.Add(this.tb_rawrecvframe_len);
            this.gp_RawFrame.Controls.Add(this.tb_rawframe_len);
            this.gp_RawFrame.Controls.Add(this.label21);
            this.gp_RawFrame.Controls.Add(this.label20);
            this.gp_RawFrame.Controls.Add(this.tb_rawrecvframe);
            this.gp_RawFrame.Controls.Add(this.tb_rawframe);
            this.gp_RawFrame.Location = new System.Drawing.Point(10, 88);
            this.gp_RawFrame.Margin = new System.Windows.Forms.Padding(2);
            this.gp_RawFrame.Name = "gp_RawFrame";
            this.gp_RawFrame.Padding = new System.Windows.Forms.Padding(2);
            this.gp_RawFrame.Size = new System.Drawing.Size(895, 159);
            this.gp_RawFrame.TabIndex = 5;
            this.gp_RawFrame.TabStop = false;
            this.gp_RawFrame.Text = "Raw Frame";
            // 
            // tb_rawrecvframe_len
            // 
            this.tb_rawrecvframe_len.Location = new System.Drawing.Point(854, 83);
            this.tb_rawrecvframe_len.Margin = new System.Windows.Forms.Padding(2);
            this.tb_rawrecvframe_len.Name = "tb_rawrecvframe_len";
            this.tb_rawrecvframe_len.ReadOnly = true;
            this.tb_rawrecvframe_len.Size = new System.Drawing.Size(37, 20);
            this.tb_rawrecvframe_len.TabIndex = 33;
            // 
            // tb_rawframe_len
            // 
            this.tb_rawframe_len.Location = new System.Drawing.Point(854, 18);
            this.tb_rawframe_len.Margin = new System.Windows.Forms.Padding(2);
            this.tb_rawframe_len.Name = "tb_rawframe_len";
            this.tb_rawframe_len.ReadOnly = true;
            this.tb_rawframe_len.Size = new System.Drawing.Size(37, 20);
            this.tb_rawframe_len.TabIndex = 32;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(9, 87);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(69, 13);
            this.label21.TabIndex = 31;
            this.label21.Text = "RESPONSE:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(9, 20);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(62, 13);
            this.label20.TabIndex = 30;
            this.label20.Text = "REQUEST:";
            // 
            // tb_rawrecvframe
            // 
            this.tb_rawrecvframe.Font = new System.Drawing.Font("Courier New", 7.8F);
            this.tb_rawrecvframe.Location = new System.Drawing.Point(80, 84);
            this.tb_rawrecvframe.Margin = new System.Windows.Forms.Padding(2);
            this.tb_rawrecvframe.Multiline = true;
            this.tb_rawrecvframe.Name = "tb_rawrecvframe";
            this.tb_rawrecvframe.ReadOnly = true;
            this.tb_rawrecvframe.Size = new System.Drawing.Size(770, 58);
            this.tb_rawrecvframe.TabIndex = 29;
            // 
            // tb_rawframe
            // 
            this.tb_rawframe.Font = new System.Drawing.Font("Courier New", 7.8F);
            this.tb_rawframe.Location = new System.Drawing.Point(80, 18);
            this.tb_rawframe.Margin = new System.Windows.Forms.Padding(2);
            this.tb_rawframe.Multiline = true;
            this.tb_rawframe.Name = "tb_rawframe";
            this.tb_rawframe.Size = new System.Drawing.Size(770, 62);
            this.tb_rawframe.TabIndex = 28;
            this.tb_rawframe.TextChanged += new System.EventHandler(this.OnRequestChanged);
            this.tb_rawframe.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_rawframe_OnKeyPress);
            // 
            // gp_decodedframe
            // 
            this.gp_decodedframe.AutoSize = true;
            this.gp_decodedframe.Location = new System.Drawing.Point(8, 251);
            this.gp_decodedframe.Margin = new System.Windows.Forms.Padding(2);
            this.gp_decodedframe.Name = "gp_decodedframe";
            this.gp_decodedframe.Padding = new System.Windows.Forms.Padding(2);
            this.gp_decodedframe.Size = new System.Drawing.Size(897, 42);
            this.gp_decodedframe.TabIndex = 32;
            this.gp_decodedframe.TabStop = false;
            this.gp_decodedframe.Text = "Decoded Frame";
            // 
            // gp_protocol
            // 
            this.gp_protocol.Controls.Add(this.rb_briterix);
            this.gp_protocol.Controls.Add(this.rb_l2p);
            this.gp_protocol.Location = new System.Drawing.Point(10, 11);
            this.gp_protocol.Margin = new System.Windows.Forms.Padding(2);
            this.gp_protocol.Name = "gp_protocol";
            this.gp_protocol.Padding = new System.Windows.Forms.Padding(2);
            this.gp_protocol.Size = new System.Drawing.Size(68, 73);
            this.gp_protocol.TabIndex = 33;
            this.gp_protocol.TabStop = false;
            this.gp_protocol.Text = "Protocol";
            // 
            // rb_briterix
            // 
            this.rb_briterix.AutoSize = true;
            this.rb_briterix.Location = new System.Drawing.Point(5, 40);
            this.rb_briterix.Margin = new System.Windows.Forms.Padding(2);
            this.rb_briterix.Name = "rb_briterix";
            this.rb_briterix.Size = new System.Drawing.Size(49, 17);
            this.rb_briterix.TabIndex = 1;
            this.rb_briterix.Text = "BRITERIX";
            this.rb_briterix.UseVisualStyleBackColor = true;
            this.rb_briterix.Click += new System.EventHandler(this.proto_briterixOnClick);
            // 
            // rb_l2p
            // 
            this.rb_l2p.AutoSize = true;
            this.rb_l2p.Checked = true;
            this.rb_l2p.Location = new System.Drawing.Point(5, 21);
            this.rb_l2p.Margin = new System.Windows.Forms.Padding(2);
            this.rb_l2p.Name = "rb_l2p";
            this.rb_l2p.Size = new System.Drawing.Size(44, 17);
            this.rb_l2p.TabIndex = 0;
            this.rb_l2p.TabStop = true;
            this.rb_l2p.Text = "L2P";
            this.rb_l2p.UseVisualStyleBackColor = true;
            this.rb_l2p.Click += new System.EventHandler(this.proto_l2pOnClick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(922, 304);
            this.Controls.Add(this.gp_protocol);
            this.Controls.Add(this.gp_decodedframe);
            this.Controls.Add(this.gp_RawFrame);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(938, 342);
            this.Name = "Form1";
            this.Text = "L2P - Frame Generator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.gp_RawFrame.ResumeLayout(false);
            this.gp_RawFrame.PerformLayout();
            this.gp_protocol.ResumeLayout(false);
            this.gp_protocol.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.GroupBox gp_RawFrame;
        private System.Windows.Forms.TextBox tb_rawframe;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox tb_rawrecvframe;
        private System.Windows.Forms.GroupBox gp_decodedframe;
        private System.Windows.Forms.TextBox tb_rawrecvframe_len;
        private System.Windows.Forms.TextBox tb_rawframe_len;
        private System.Windows.Forms.GroupBox gp_protocol;
        private System.Windows.Forms.RadioButton rb_briterix;
        private System.Windows.Forms.RadioButton rb_l2p;
    }
}
