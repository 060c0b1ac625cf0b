/*
 * Builds a window of device parameters the user can edit. The constructor asks the device, through
 * the frame control, for its adjustable parameters and lays out one row per parameter: name, value
 * type, current value and a write button. Pressing a row's button reads that parameter again, sets
 * it from the row's text, writes it to the device and shows the value it then holds. The frame
 * control passed in is kept and used for every read and write.
 */
using System;
using System.Text;
using System.Windows.Forms;
using L2PUMB_Common;
using L2P;

namespace JalmeNo
{
    public class Form_L2P_ConfigurationParms : Form
    {
        L2PUMB_FrameControl m_FrameCtrl;
        L2P_AdjParam[] m_AdjParmList;

        public Form_L2P_ConfigurationParms(L2PUMB_FrameControl FrameCtrl)
        {
            // Each row starts again at x = 10 and moves right by each control's width. y grows by
            // the label height plus 2 per row.
            int ctrl_x = 10;
            int ctrl_y = 10;

            InitializeComponent();


            m_FrameCtrl = FrameCtrl;

            m_AdjParmList = L2P_AdjParam.ReadAvailAdjParms(m_FrameCtrl);



            // A null list ends setup: a message is shown, Close is called and no rows are built.
            if (m_AdjParmList == null)
            {
                MessageBox.Show("Device not supported");
                Close();
                return;
            }
            

            foreach (L2P_AdjParam curAdjParm in m_AdjParmList)
            {
                ctrl_x = 10;
                Label lbl_AdjName = new Label();
                lbl_AdjName.Text = curAdjParm.Name;
                lbl_AdjName.Width = 180;
                lbl_AdjName.TextAlign = System.Drawing.ContentAlignment.TopRight;
                lbl_AdjName.Location = new System.Drawing.Point(ctrl_x, ctrl_y);
                this.Controls.Add(lbl_AdjName);
                ctrl_x += lbl_AdjName.Width;

                Label lbl_AdjValType = new Label();
                lbl_AdjValType.Text = curAdjParm.ValueType.ToString();
                lbl_AdjValType.Width = 30;
                lbl_AdjValType.Location = new System.Drawing.Point(ctrl_x, ctrl_y);
                this.Controls.Add(lbl_AdjValType);
                ctrl_x += lbl_AdjValType.Width;

                TextBox tb_AdjVal = new TextBox();

                // Each parameter is read from the device once while the form is built. A null read
                // shows "n.a." in the box.
                L2PUMB_DataValue curAdjVal = curAdjParm.ReadAdjValue(m_FrameCtrl);
                if (curAdjVal != null)
                    tb_AdjVal.Text = curAdjVal.GetString(false);
                else
                    tb_AdjVal.Text = "n.a.";
                tb_AdjVal.Width = 180;
                tb_AdjVal.Location = new System.Drawing.Point(ctrl_x, ctrl_y);
                this.Controls.Add(tb_AdjVal);
                ctrl_x += tb_AdjVal.Width;

                Button btn_Write = new Button();
                btn_Write.Location = new System.Drawing.Point(ctrl_x, ctrl_y);
                btn_Write.Text = "write";
                // The handler is bound per row and passes that row's parameter and text box, so
                // each button writes only its own row.
                btn_Write.Click += (sender2, e2) => btn_Write_Click(sender2, e2, curAdjParm, tb_AdjVal);
                this.Controls.Add(btn_Write);
                ctrl_x += btn_Write.Width;

                ctrl_y += lbl_AdjName.Height + 2;
            }
        }

        private void btn_Write_Click(object sender, EventArgs e, L2P_AdjParam AdjParm, TextBox AdjVal)
        {
            // The value is read again before writing. If AdjValue is still null after that,
            // nothing is written and the box shows "n.a.".
            AdjParm.ReadAdjValue(m_FrameCtrl);
            if (AdjParm.AdjValue != null)
            {
                AdjParm.AdjValue.SetByString(AdjVal.Text);
                AdjParm.WriteAdjValue(m_FrameCtrl);
                // The box is refilled from AdjValue after SetByString and the write, so it shows
                // the value as the parameter holds it rather than the raw typed text.
                AdjVal.Text = AdjParm.AdjValue.GetString(false);
            }
            else
                AdjVal.Text = "n.a.";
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
            this.SuspendLayout();
            // 
            // Form_L2P_ConfigurationParms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "Form_L2P_ConfigurationParms";
            this.Text = "L2P_ConfigurationParms";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
