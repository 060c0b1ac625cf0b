/*
 * Reads a firmware image file, shows its header to the user for confirmation, then sends the image
 * in chunks to a device on a worker thread, using either BRITERIX or L2P frames. Start picks the
 * worker method from the protocol given to the constructor, and WaitForFinished lets the caller
 * poll that thread until it ends or a timeout passes. The worker and the caller share
 * m_FWUpdateSuccess and m_bThreadAbort; the abort button and the wait loop set the flag, and the
 * worker reads it after each chunk. The status callback is posted to the form's UI thread with
 * BeginInvoke, while the progress bar and byte count are updated through Invoke, so the worker
 * waits for each of those updates. The expected order is: construct the dialog, call Start, then
 * optionally call WaitForFinished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using BRITERIX;
using System.Diagnostics;

namespace TordeRen
{
    /// <summary>
    /// Dialog that runs one firmware transfer on a worker thread over BRITERIX or L2P, chosen by the
    /// protocol passed in, and shows byte count and percentage progress while it runs.
    /// </summary>
    public class Form_FirmwareUpdate : Form
    {       
        /// <summary>
        /// Path of the image file; each worker method opens it with its own HexmergeFile and closes
        /// it before the final callback.
        /// </summary>
        private string m_BinFile;
        
        /// <summary>
        /// Target and source addresses, used only on the BRITERIX path; the L2P path builds its
        /// frames without them.
        /// </summary>
        private BRITERIX_Address m_ToAddress;
        private BRITERIX_Address m_FromAddress;
        
        /// <summary>
        /// Supplies both device controllers and SendRawFrameL2P, so every frame this dialog sends
        /// goes through the parent form.
        /// </summary>
        private Form1 m_ParentForm;

        /// <summary>
        /// Assigned by Start and set back to null by WaitForFinished once the thread has ended or
        /// timed out; while it is null, WaitForFinished returns at once.
        /// </summary>
        private Thread m_UpdateThread;
        /// <summary>
        /// Timeout in milliseconds, compared in WaitForFinished against a counter that grows by
        /// 1000 on each poll.
        /// </summary>
        private uint m_MaxTimeout;
        
        /// <summary>
        /// Written only by the worker thread and read by WaitForFinished; it stays false on every
        /// path except a confirmed transfer that ends with an OK response.
        /// </summary>
        private bool m_FWUpdateSuccess;
        
        private UpdateFWStatus m_UpdateFWStatusCallback;

        /// <summary>
        /// Checked at the end of each chunk loop iteration; Start clears it so that a new run is
        /// not stopped by an earlier abort.
        /// </summary>
        private bool m_bThreadAbort;

        private L2PUMB_Common.L2PUMB_Protocol m_Protocol;

        /// <summary>
        /// This flag and m_bForce are passed only to the BRITERIX init request.
        /// </summary>
        private bool m_bReboot;

        private bool m_bForce;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tb_debug;
        private System.Windows.Forms.ProgressBar pb_fwupdate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_abort;
 
        /// <summary>
        /// During the transfer, uProgress is a percentage and bFinished is false; at the end it is
        /// (0, true) on success or (100, true) on failure.
        /// </summary>
        public delegate void UpdateFWStatus(uint uProgress, bool bFinished);
        private delegate void updateProgressbar_Delegate(uint CurProgress);
        private delegate void updateStatusText_Delegate(string CurStatus);

        /// <summary>
        /// Only stores its arguments; no thread exists until Start is called.
        /// </summary>
        public Form_FirmwareUpdate(Form1 ParentForm, string BinFile, BRITERIX_Address ToAddress, BRITERIX_Address FromAddress, UpdateFWStatus UpdateFWStatusCallback, L2PUMB_Common.L2PUMB_Protocol Protocol, bool bReboot=false, bool bForce=false)
        {
            InitializeComponent();

            m_UpdateFWStatusCallback = UpdateFWStatusCallback;
            
            m_ParentForm = ParentForm;

            m_ToAddress = ToAddress;
            m_FromAddress = FromAddress;

            m_BinFile = BinFile;

            m_UpdateThread = null;
            m_MaxTimeout = 0;

            m_FWUpdateSuccess = false;

            m_bThreadAbort = false;

            m_Protocol = Protocol;

            m_bReboot = bReboot;

            m_bForce = bForce;
        }

        /// <summary>
        /// Starts the updating.  During and after the update, UpdateFWStatusCallback is called,
        /// so you have a uint progress (0-100) and bool finished indication in it.
        /// If bFinished is false, progress will give you the progress in percentage.
        /// If bFinished is true, progress will indicate if the update was successful or not:
        /// progress=0 means success, progress=100 means failure.
        /// </summary>
        public void Start()
        {
            m_bThreadAbort = false;
            // Only the two protocol values listed here create a thread; any other value leaves
            // m_UpdateThread unassigned by this call.
            switch(m_Protocol)
            {
                case L2PUMB_Common.L2PUMB_Protocol.Protocol_BRITERIX:
                m_UpdateThread = new Thread(FWUpdateThread_BRITERIX);                 
                    break;

                case L2PUMB_Common.L2PUMB_Protocol.Protocol_L2P:
                m_UpdateThread = new Thread(FWUpdateThread_L2P);                 
                    break;            
            }
            m_UpdateThread.Name = "FW UPdate thread";
            m_UpdateThread.Start();
        }

        /// <summary>
        /// Waits for the update thread, checking once per second.  Once more than MaxTimeout milliseconds
        /// have passed, or the thread has ended, the thread is aborted. A thread that sleeps or waits
        /// for a reply, a dialog or the UI is still running.
        /// The function returns true, if the update was successful.
        /// </summary>
        /// <param name="MaxTimeout"></param>
        /// <returns></returns>
        public bool WaitForFinished(uint MaxTimeout = 0)
        {
            // Example: with MaxTimeout 5000, the checks at cnt 0 through 5000 pass, and the abort
            // happens at cnt 6000, after about six seconds; with the default 0, it happens after
            // the first one-second sleep unless the thread has already ended.
            m_MaxTimeout = MaxTimeout;

            uint cnt = 0;
            while (m_UpdateThread != null)
            {
                if (cnt > m_MaxTimeout)
                {
                    // The flag is set first and followed by a 100 ms pause, so the worker can
                    // leave its loop at its next end-of-chunk check before Abort is called.
                    m_bThreadAbort = true;
                    System.Threading.Thread.Sleep(100);
                    m_UpdateThread.Abort();
                    m_UpdateThread = null;
                    return m_FWUpdateSuccess;
                }

                // The thread has ended on its own, so m_FWUpdateSuccess already holds its final
                // value.
                if (!m_UpdateThread.IsAlive)  
                {
                    m_bThreadAbort = true;
                    System.Threading.Thread.Sleep(100);
                    m_UpdateThread.Abort();
                    m_UpdateThread = null;                   
                    return m_FWUpdateSuccess;
                }
                System.Threading.Thread.Sleep(1000);
                cnt += 1000;
            }
            return m_FWUpdateSuccess;
        }


        /// <summary>
        /// When called from the worker, this re-enters itself on the UI thread through a
        /// synchronous Invoke; the value is a percentage, which fits the bar's default range of 0
        /// to 100.
        /// </summary>
        private void updateProgressbar(uint CurProgress)
        {
            if (this.InvokeRequired)
            {                
                updateProgressbar_Delegate d = new updateProgressbar_Delegate(updateProgressbar);                
                this.Invoke(d, new object[] { CurProgress});
                return;
            }
            pb_fwupdate.Value = (int)CurProgress;
        }

        /// <summary>
        /// Uses the same marshalling as updateProgressbar; the worker passes the transferred byte
        /// count as text.
        /// </summary>
        private void updateStatusText(string CurStatus)
        {
            if (this.InvokeRequired)
            {
                updateStatusText_Delegate d = new updateStatusText_Delegate(updateStatusText);
                this.Invoke(d, new object[] { CurStatus });
                return;
            }
            tb_debug.Text = CurStatus;
        }

        /// <summary>
        /// The actual firmware update thread.  Sends the FW file via BRITERIX.
        /// At the end, the status callback is called with finished = true and progress 0 on success, 100 on failure.
        /// </summary>
        public void FWUpdateThread_BRITERIX()
        {
            // Counts consecutive missing replies for the current chunk; any reply resets it to 0.
            int txcount = 0;

            m_FWUpdateSuccess = false;
            System.Threading.Thread.Sleep(500);

            BRITERIX_Response ResponseInit = null;
            BRITERIX_Response Response = null;

            
            Hexmerge.HexmergeFile hmf = new Hexmerge.HexmergeFile(m_BinFile);

            Hexmerge.BINFileInfo bi;
            // Any exception from opening or checking the file is reported as an invalid file and
            // ends the run with a (100, true) callback.
            try
            {
                hmf.Open();
                bi = hmf.Check();  
            }
            catch
            {
                // Returns early with m_FWUpdateSuccess false; the final status callback reports
                // the failure.
                MessageBox.Show("Invalid FW-File!");
                BeginInvoke(m_UpdateFWStatusCallback, (uint)100, true);
                return;
            }            
            // The version and CRC are cut down to the byte and ushort widths that Gen_InitFWUpdate
            // takes, which drops any higher bits.
            uint fw_size = bi.fw_size;
            byte sw_version = (byte)bi.sw_version;
            uint sw_time = bi.sw_time;
            ushort fw_crc = (ushort)bi.fw_crc;

            string debug_outstring = string.Format("ProjectNumber\t= {0:d}\r\nSWVersion\t= {1:d}\r\nSWTime\t\t= {2:s}\r\nFWSize\t\t= {3:d}\r\nFWCRC\t\t= {4:X4}\r\n\r\n", bi.project_nr, bi.sw_version, Utilities.Utils.UnixTimeStampToDateTime(bi.sw_time).ToString(), bi.fw_size, bi.fw_crc); 
            DialogResult dr = MessageBox.Show(debug_outstring + "Start Update?", "FW Update", MessageBoxButtons.YesNo);
            // Answering No skips the transfer; m_FWUpdateSuccess stays false, so the final
            // callback reports (100, true).
            if (dr == DialogResult.Yes)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                BRITERIX_Request Request = BRITERIX_Request.Gen_InitFWUpdate(m_ToAddress, m_FromAddress, fw_size, sw_version, sw_time, fw_crc, m_bReboot, m_bForce);

                // The init request waits up to 500 ms for its reply, and the reply must be valid
                // before any data is sent.
                ResponseInit = (BRITERIX_Response)m_ParentForm.BRITERIX_devctrl.FrameControl.SendRawFrame(Request, false, 500);

                if ((ResponseInit != null) && (ResponseInit.Valid))
                {
                    int TransferedBytes = 0;
                    int ActualSendPayloadSize = 0;
                    // The chunk size is a single byte of the init reply, so it is at most 255.
                    int MaxPayloadSize = System.Convert.ToUInt16(ResponseInit.Payload[2]);
                    byte[] SendPayload = new byte[MaxPayloadSize];
                    byte[] FWPayload = hmf.FWData;

                    BeginInvoke(m_UpdateFWStatusCallback, (uint)0, false);

                    do
                    {
                        // Example: with fw_size 1050 and chunk size 200, chunks at offsets 0 to
                        // 800 are full; at offset 1000, 1200 > 1050, so a 50-byte array is made
                        // and the last frame carries no leftover bytes.
                        if (TransferedBytes + MaxPayloadSize > fw_size)
                        {
                            ActualSendPayloadSize = (int)fw_size - TransferedBytes;
                            SendPayload = new byte[ActualSendPayloadSize];
                        }
                        else
                        {
                            ActualSendPayloadSize = MaxPayloadSize;
                        }

                        System.Buffer.BlockCopy(FWPayload, TransferedBytes, SendPayload, 0, ActualSendPayloadSize);

                        // Each attempt waits up to 2000 ms; txcount reaches 4 after four missing
                        // replies, so a chunk gets at most four attempts. The offset sent with
                        // each chunk tells the device where it belongs.
                        do
                        {
                            BRITERIX_Request RequestData = null;

                            RequestData = BRITERIX_Request.Gen_InitFWData(m_ToAddress, m_FromAddress, ref SendPayload, (uint)TransferedBytes);

                            Response = (BRITERIX_Response)m_ParentForm.BRITERIX_devctrl.FrameControl.SendRawFrame(RequestData, false, 2000);
                            if (Response == null)
                            {
                                txcount++;
                            }
                            else
                            {
                                txcount = 0;
                            }

                        } while ((Response == null) && (txcount <= 3));

                        // The count advances even when every attempt failed; the loop condition
                        // then stops on the null response.
                        TransferedBytes += ActualSendPayloadSize;

                        updateStatusText(TransferedBytes.ToString());                        

                        // The percentage uses integer division, so 600 of 1050 bytes gives 60000 /
                        // 1050 = 57, and only the last chunk gives 100.
                        BeginInvoke(m_UpdateFWStatusCallback, (uint)(((TransferedBytes * 100) / fw_size)), false);

                        updateProgressbar((uint)(((TransferedBytes * 100) / fw_size)));
                    } while ((TransferedBytes < fw_size) && (Response != null) && (Response.Status == L2P.L2P_Status.L2P_STATUS_OK) && (Response.Valid) && !m_bThreadAbort);

                }

                sw.Stop();
                

                // Abort is checked first, so an abort is reported as aborted even if the last
                // reply was OK.
                if(m_bThreadAbort)
                {
                    MessageBox.Show("Firmware download aborted");
                    m_FWUpdateSuccess = false;
                }
                else if ((Response == null) || (ResponseInit == null) || (Response.Status != L2P.L2P_Status.L2P_STATUS_OK) || !Response.Valid)
                {
                    MessageBox.Show("Firmware donwload failed");
                    m_FWUpdateSuccess = false;
                }
                else
                {
                    MessageBox.Show("Firmware updated sucessfully (" + sw.Elapsed.ToString() + ")");
                    m_FWUpdateSuccess = true;
                }
            }
            // The file is closed whether or not the user confirmed the transfer.
            hmf.Close();

            if (m_FWUpdateSuccess)
            {              
                BeginInvoke(m_UpdateFWStatusCallback, (uint)0, true);
            }
            else
            {               
                BeginInvoke(m_UpdateFWStatusCallback, (uint)100, true);
            }           
        }

        /// <summary>
        /// Follows the same flow as the BRITERIX worker, but without addresses, chunk offsets or
        /// per-chunk retries. It also raises the communication timeout during the transfer, pauses
        /// 200 ms between chunks, and accepts any non-null init reply.
        /// </summary>
        public void FWUpdateThread_L2P()
        {
            m_FWUpdateSuccess = false;
            System.Threading.Thread.Sleep(500);

            L2P.L2P_Response ResponseInit = null;
            L2P.L2P_Response Response = null;

            Hexmerge.HexmergeFile hmf = new Hexmerge.HexmergeFile(m_BinFile);
            Hexmerge.BINFileInfo bi;
            try
            {
                hmf.Open();
                bi = hmf.Check();
            }
            catch
            {
                MessageBox.Show("Invalid FW-File!");
                BeginInvoke(m_UpdateFWStatusCallback, (uint)100, true);
                return;
            }
            uint fw_size = bi.fw_size;
            byte sw_version = (byte)bi.sw_version;
            uint sw_time = bi.sw_time;
            ushort fw_crc = (ushort)bi.fw_crc;

            string debug_outstring = string.Format("ProjectNumber\t= {0:d}\r\nSWVersion\t= {1:d}\r\nSWTime\t\t= {2:s}\r\nFWSize\t\t= {3:d}\r\nFWCRC\t\t= {4:X4}\r\n\r\n", bi.project_nr, bi.sw_version, Utilities.Utils.UnixTimeStampToDateTime(bi.sw_time).ToString(), bi.fw_size, bi.fw_crc);
            DialogResult dr = MessageBox.Show(debug_outstring + "Start Update?", "FW Update", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                // The timeout is set to five times its current value for the transfer and is
                // restored after the chunk loop, whatever the outcome.
                uint orig_timeout = m_ParentForm.L2P_devctrl.FrameControl.GetCommTimeout();
                m_ParentForm.L2P_devctrl.FrameControl.SetCommTimeout(orig_timeout*5);

                L2P.L2P_Request Request = L2P.L2P_Request.Gen_InitFWUpdate(fw_size, sw_version, sw_time, fw_crc);

                ResponseInit = m_ParentForm.SendRawFrameL2P(Request);

                if (ResponseInit != null)
                {
                    int TransferedBytes = 0;
                    int ActualSendPayloadSize = 0;
                    // The chunk size is read from payload bytes 1 and 2 as a UInt16, in the
                    // machine's byte order.
                    int MaxPayloadSize = System.BitConverter.ToUInt16(ResponseInit.Payload, 1);
                    byte[] SendPayload = new byte[MaxPayloadSize];
                    byte[] FWPayload = hmf.FWData;

                    BeginInvoke(m_UpdateFWStatusCallback, (uint)0, false);

                    do
                    {
                        if (TransferedBytes + MaxPayloadSize > fw_size)
                        {
                            ActualSendPayloadSize = (int)fw_size - TransferedBytes;
                            SendPayload = new byte[ActualSendPayloadSize];
                        }
                        else
                        {
                            ActualSendPayloadSize = MaxPayloadSize;
                        }

                        System.Buffer.BlockCopy(FWPayload, TransferedBytes, SendPayload, 0, ActualSendPayloadSize);

                        L2P.L2P_Request RequestData = null;

                        RequestData = L2P.L2P_Request.Gen_InitFWData(ref SendPayload);

                        Response = m_ParentForm.SendRawFrameL2P(RequestData);

                        // A non-success status is shown to the user and, like a missing
                        // response, stops the transfer.
                        if ((Response != null) && (Response.Status != L2P.L2P_Status.L2P_STATUS_OK))                            
                            MessageBox.Show("TX error. L2P_Status:" + Response.Status);
                        
                        // As on the BRITERIX path, the count advances even after an error reply or
                        // no reply; the loop condition then ends the transfer.
                        TransferedBytes += ActualSendPayloadSize;

                        updateStatusText(TransferedBytes.ToString());

                        BeginInvoke(m_UpdateFWStatusCallback, (uint)(((TransferedBytes * 100) / fw_size)), false);

                        updateProgressbar((uint)(((TransferedBytes * 100) / fw_size)));

                        // Paces the chunks: each one is followed by a 200 ms pause before the next
                        // is sent.
                        System.Threading.Thread.Sleep(200);
                    } while ((TransferedBytes < fw_size) && (Response != null) && (Response.Status == L2P.L2P_Status.L2P_STATUS_OK) && !m_bThreadAbort);
                    
                }
                
                m_ParentForm.L2P_devctrl.FrameControl.SetCommTimeout(orig_timeout); 


                // The result checks run in the same order as on the BRITERIX path, and abort takes
                // precedence.
                if (m_bThreadAbort)
                {
                    MessageBox.Show("Firmware donwload aborted");
                    m_FWUpdateSuccess = false;
                }
                else if ((Response == null) || (ResponseInit == null) || (Response.Status != L2P.L2P_Status.L2P_STATUS_OK))
                {
                    MessageBox.Show("Firmware donwload failed");
                    m_FWUpdateSuccess = false;
                }
                else
                {
                    MessageBox.Show("Firmware updated sucessfully");
                    m_FWUpdateSuccess = true;
                }
            }
            hmf.Close();

            if (m_FWUpdateSuccess)
            {               
                BeginInvoke(m_UpdateFWStatusCallback, (uint)0, true);
            }
            else
            {               
                BeginInvoke(m_UpdateFWStatusCallback, (uint)100, true);
            }            
        }

        /// <summary>
        /// Only raises the flag; the worker stops after the chunk it is sending, including any
        /// retries, has finished.
        /// </summary>
        private void btn_abort_Click(object sender, EventArgs e)
        {
            m_bThreadAbort = true;
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: the progress bar on top, and below it a read-only byte-count
        /// box and the abort button, which is wired to btn_abort_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.tb_debug = new System.Windows.Forms.TextBox();
            this.pb_fwupdate = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.btn_abort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tb_debug
            // 
            this.tb_debug.Cursor = System.Windows.Forms.Cursors.No;
            this.tb_debug.Location = new System.Drawing.Point(50, 56);
            this.tb_debug.Name = "tb_debug";
            this.tb_debug.ReadOnly = true;
            this.tb_debug.Size = new System.Drawing.Size(130, 22);
            this.tb_debug.TabIndex = 38;
            this.tb_debug.TabStop = false;
            // 
            // pb_fwupdate
            // 
            this.pb_fwupdate.Location = new System.Drawing.Point(21, 27);
            this.pb_fwupdate.Name = "pb_fwupdate";
            this.pb_fwupdate.Size = new System.Drawing.Size(254, 23);
            this.pb_fwupdate.TabIndex = 37;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 17);
            this.label1.TabIndex = 39;
            this.label1.Text = "TX";
            // 
            // btn_abort
            // 
            this.btn_abort.Location = new System.Drawing.Point(186, 54);
            this.btn_abort.Name = "btn_abort";
            this.btn_abort.Size = new System.Drawing.Size(89, 26);
            this.btn_abort.TabIndex = 40;
            this.btn_abort.Text = "Abbruch";
            this.btn_abort.UseVisualStyleBackColor = true;
            this.btn_abort.Click += new System.EventHandler(this.btn_abort_Click);
            // 
            // Form_FirmwareUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 92);
            this.Controls.Add(this.btn_abort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_debug);
            this.Controls.Add(this.pb_fwupdate);
            this.Name = "Form_FirmwareUpdate";
            this.Text = "Form_FirmwareUpdate";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
