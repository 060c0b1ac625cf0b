/*
 * A form that lists each adjustment parameter reported by the DeviceSpecific object for the
 * target's class ID, one row per parameter, and lets each value be edited and written back. The
 * constructor stores the frame control and the two addresses in fields, and every handler reuses
 * them. While building the rows, it reads each value from the device once. A row's write button
 * converts its text to bytes, writes them, then reads the value back into the box. A row's force
 * check box sets ForceWrite on that row's parameter object.
 */
using System;
using System.Windows.Forms;

using BRITERIX;
using Utilities;

namespace JalmeNo
{
    /// <summary>
    /// InitializeComponent only sets form properties; AutoSize with GrowAndShrink lets the form fit
    /// the rows the constructor adds.
    /// </summary>
    public class Form_BRITERIX_ConfigurationParms : Form
    {
        L2PUMB_Common.L2PUMB_FrameControl m_FrameCtrl;
        BRITERIX.BRITERIX_Address m_ToAddr;
        BRITERIX.BRITERIX_Address m_FromAddr;
        /// <summary>
        /// Null when the class ID is not supported; in that case the constructor stops before
        /// building any row.
        /// </summary>
        DeviceSpecific m_DeviceObject;

        public Form_BRITERIX_ConfigurationParms(L2PUMB_Common.L2PUMB_FrameControl FrameCtrl, BRITERIX.BRITERIX_Address ToAddr, BRITERIX.BRITERIX_Address FromAddr)
        {

            int iXpos = 10;
            int iYpos = 10;

            InitializeComponent();
            this.m_FrameCtrl = FrameCtrl;
            this.m_FromAddr = FromAddr;
            this.m_ToAddr = ToAddr;

            // The project is passed as Dev_Proj_Unknown, so the lookup rests only on the class ID
            // taken from ToAddr.
            this.m_DeviceObject = DeviceSpecific.getDeviceObject(Device_ProjectID.Dev_Proj_Unknown, (Device_ClassID)ToAddr.ClassID);
            if (this.m_DeviceObject == null)
            {
                MessageBox.Show("Device not supported");
                Close();
                return;
            }

            // iXpos returns to 10 for each parameter and advances by each control's width in turn:
            // 180 for the name, 30 for the size, 60 for the address, 180 for the value, then the
            // button and check box widths. iYpos then moves down by the check box height plus 2,
            // so rows stack with a 2-pixel gap.
            foreach (BRITERIX_ConfigurationParm curAdjParm in this.m_DeviceObject.AdjParms)
            {
                iXpos = 10;

                // PARM NAME
                Label parmName = new Label();

                parmName.Text = curAdjParm.Name;
                parmName.Width = 180;
                parmName.TextAlign = System.Drawing.ContentAlignment.TopRight;
                parmName.Location = new System.Drawing.Point(iXpos, iYpos);
                Controls.Add(parmName);
                iXpos += parmName.Width;

                // PARM DATASIZE
                Label parmDataSize = new Label();

                parmDataSize.Text = curAdjParm.DataSize.ToString();
                parmDataSize.Width = 30;
                parmDataSize.Location = new System.Drawing.Point(iXpos, iYpos);
                Controls.Add(parmDataSize);
                iXpos += parmDataSize.Width;

                // PARM ADDRESS
                Label parmAddr = new Label();

                // The D format writes the address as a decimal integer, so an address of 16 shows
                // as "@16".
                parmAddr.Text = String.Format("@{0:D}", curAdjParm.Address);
                parmAddr.Width = 60;
                parmAddr.TextAlign = System.Drawing.ContentAlignment.TopRight;
                parmAddr.Location = new System.Drawing.Point(iXpos, iYpos);
                Controls.Add(parmAddr);
                iXpos += parmAddr.Width;

                // CURRENT PARM VALUE
                TextBox tb_AdjVal = new TextBox();

                // Each parameter costs one device read during construction; a null result is shown
                // as "n.a." and the row stays available for writing.
                byte[] Parm_Value = curAdjParm.ReadAdjParmValue(m_FrameCtrl, m_ToAddr, m_FromAddr);
                if (Parm_Value != null)
                    tb_AdjVal.Text =Utilities.Utils.ByteArrayToString(Parm_Value);
                else
                    tb_AdjVal.Text = "n.a.";

                tb_AdjVal.Width = 180;
                tb_AdjVal.Location = new System.Drawing.Point(iXpos, iYpos);
                Controls.Add(tb_AdjVal);
                iXpos += tb_AdjVal.Width;

                // WRITE BUTTON
                Button btn_write = new Button();

                btn_write.Location = new System.Drawing.Point(iXpos, iYpos);
                btn_write.Text = "write";

                // Each foreach iteration has its own curAdjParm and tb_AdjVal, so every lambda
                // binds its button to that row's parameter and text box.
                btn_write.Click += (sender2, e2) => btn_Write_Click(sender2, e2,curAdjParm, tb_AdjVal);
                Controls.Add(btn_write);
                iXpos += btn_write.Width;

                // FORCE WRITE CHECKBOX
                CheckBox cb_Force = new CheckBox();

                cb_Force.Location = new System.Drawing.Point(iXpos, iYpos);
                cb_Force.Text = "force";
                cb_Force.Checked = false;
                // Bound the same way as the write button, so each check box changes only its own
                // row's parameter.
                cb_Force.CheckedChanged += (sender2, e2) => btn_Force_Change(sender2, e2, curAdjParm, cb_Force);
                Controls.Add(cb_Force);
                iXpos += cb_Force.Width;

                iYpos += cb_Force.Height + 2;
            }
        }

        /// <summary>
        /// Copies the check box state onto the row's parameter object; nothing is sent to the
        /// device here.
        /// </summary>
        private void btn_Force_Change(object sender, EventArgs e, BRITERIX_ConfigurationParm AdjParm, CheckBox AdjVal)
        {
            if( AdjVal.Checked == true)
                AdjParm.ForceWrite = true;
            else
                AdjParm.ForceWrite = false;

            return;
        }

        /// <summary>
        /// Stores the converted text in DataValue and writes it. The read that follows replaces the
        /// text with what the device then returns, so the box shows the stored value rather than
        /// the typed one, or "n.a." when the read gives null.
        /// </summary>
        private void btn_Write_Click(object sender, EventArgs e, BRITERIX_ConfigurationParm AdjParm, TextBox AdjVal)
        {
            AdjParm.DataValue = Utilities.Utils.StringToByteArray(AdjVal.Text);
            AdjParm.WriteAdjParmValue(this.m_FrameCtrl, this.m_ToAddr, this.m_FromAddr);
            byte[] Parm_Value = AdjParm.ReadAdjParmValue(this.m_FrameCtrl, this.m_ToAddr, this.m_FromAddr);

            if (Parm_Value != null)
                AdjVal.Text = Utilities.Utils.ByteArrayToString(Parm_Value);
            else
                AdjVal.Text = "n.a.";

            return;
        }




        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the container only on explicit disposal, then lets the base form dispose
            // the rows added in the constructor.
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
            this.SuspendLayout();
            // 
            // Form_BRITERIX_ConfigurationParms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "Form_BRITERIX_ConfigurationParms";
            this.Text = "BRITERIX_ConfigurationParms";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
