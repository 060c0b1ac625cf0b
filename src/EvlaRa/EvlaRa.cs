/*
 * Runs a firmware update of one device over a serial port from a small window. The constructor
 * builds the form and starts a worker thread at once. The worker parses the command line, opens
 * the port and the firmware image, sends an init request, then sends the image in chunks, and
 * finally reports an exit code. The worker reaches the controls only through LogMsg, StatusMsg,
 * updateProgressbar and ErrorExit, each of which re-enters itself on the GUI thread through
 * Invoke. Progress and the result reach the caller through one shared FWUpdateStatusEventArgs
 * instance, which is updated in place and raised on m_FWUpdateStatus. Closing the window sets an
 * abort flag that the transfer loop checks after each chunk, and the close is refused while the
 * worker is alive.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Reflection;

using Hexmerge;
using BRITERIX;

namespace EvlaRa
{
    public class EvlaRa : Form
    {
        private delegate void LogMsg_Delegate(string strLogMessage);
        private delegate void StatusMsg_Delegate(string strStatusMsg);
        private delegate void ErrorExit_Delegate(string LogMessage, int ErrCode);
        private delegate void updateProgressbar_Delegate(uint CurProgress);

        /// <summary>
        /// Defaults used until ParseAndExecureCMDLine overwrites them. A successful parse always
        /// replaces port, baud rate and file, because the file is accepted only as the fourth
        /// positional argument. The flags stay false unless they are given.
        /// </summary>
        string cmdline_strCOMPort = "COM4";
        string cmdline_strCOMBaudrate = "19200";
        string cmdline_strBINFile = "MARWIS_Release.bin";
        bool cmdline_bForceFlag = false;
        bool cmdline_bRebootFlag = false;
        /// <summary>
        /// Only logged. Requests use m_ToAddress, which case 3 of the parse builds from this hex
        /// text.
        /// </summary>
        string cmdline_strToAddr = "A001";
        bool cmdline_bVerbose = true;
        bool cmdline_bKeepDialog = false;

        /// <summary>
        /// Worker started in the constructor. OnFormClosing checks IsAlive and sets m_bThreadAbort,
        /// which the transfer loop polls after each chunk.
        /// </summary>
        Thread m_UpdateThread;
        bool m_bThreadAbort;

        HexmergeFile m_FWFile;
        BINFileInfo m_FWFileInfo;

        SerialPort m_ComDev;
        /// <summary>
        /// Receive buffer shared by every SendRawFrameBRITERIX call. Only the seven header bytes
        /// are read into it; the rest of a frame goes into a fresh array.
        /// </summary>
        byte[] m_ReadBuf;

        BRITERIX_Address m_ToAddress;
        BRITERIX_Address m_FromAddress;

        int m_UpdateProgess;
        int m_ErrorCode;

        bool m_bShowDialog;


        FWUpdateError m_FWUpdateError;
        /// <summary>
        /// A single instance, mutated and raised again on every notification, so handlers see its
        /// latest state rather than a snapshot.
        /// </summary>
        FWUpdateStatusEventArgs m_StatusEventArgs;
        event EventHandler<FWUpdateStatusEventArgs> m_FWUpdateStatus;
        public bool Verbose { get { return cmdline_bVerbose; } }
        public bool KeepDialog { get { return cmdline_bKeepDialog; } }

        public EvlaRa(EventHandler<FWUpdateStatusEventArgs> FWUpdateStatus) 
        {
            this.InitializeComponent();
            Icon = global::EvlaRa.Properties.Resources.BRITERIX_Logo_SW;
            m_FWUpdateStatus += FWUpdateStatus;
            m_StatusEventArgs = new FWUpdateStatusEventArgs();
            m_StatusEventArgs.Exitcode = -1;
            m_StatusEventArgs.Finished = false;
            m_StatusEventArgs.Progress = 0;
            m_StatusEventArgs.Close = false;
            m_FWUpdateError = new FWUpdateError();

            // Fixed sender address. The target default 0xA001 is replaced when the command line
            // names a device.
            m_FromAddress = new BRITERIX_Address(0xF001);
            m_ToAddress = new BRITERIX_Address(0xA001);

            m_ReadBuf = new byte[255];

            pb_updateProgess.Minimum = 0;
            pb_updateProgess.Maximum = 100;
            pb_updateProgess.Value = 0;


            // The worker starts before the constructor returns and before the form is shown.
            m_bThreadAbort = false;
            m_UpdateThread = new Thread(UpdateThread);
            m_UpdateThread.Start();
            
        }

        /// <summary>
        /// Appends one line and scrolls to it. Called from the worker, it blocks there until the
        /// GUI thread has done the append.
        /// </summary>
        private void LogMsg(string strLogMessage)
        {
            if (this.InvokeRequired)
            {
                // Marshaller vom Sekundärthread auf GUI-Hauptthread:
                this.Invoke(new MethodInvoker(() => LogMsg(strLogMessage)));
                return;
            }
            rtb_logMessage.AppendText(strLogMessage + "\r\n");
            rtb_logMessage.ScrollToCaret();
        }

        private void StatusMsg(string strStatusMsg)
        {
            if (this.InvokeRequired)
            {
                // Marshaller vom Sekundärthread auf GUI-Hauptthread:
                this.Invoke(new MethodInvoker(() => StatusMsg(strStatusMsg)));
                return;
            }
            tb_statusMsg.Text = strStatusMsg;
            
            // Runs after marshalling, so this two-second pause happens on the GUI thread, and a
            // worker caller waits for it inside Invoke.
            Thread.Sleep(2000);
        }


        private void ErrorExit(string LogMessage, int ErrCode)
        {
            if (this.InvokeRequired)
            {
                // Marshaller vom Sekundärthread auf GUI-Hauptthread:
                this.Invoke(new MethodInvoker(() => ErrorExit(LogMessage, ErrCode)));
                return;
            }

            // Reached once, at the end of UpdateThread, with the final code. The bar is set full
            // whether the update succeeded or failed.
            pb_updateProgess.Value = 100;

            // The status text is derived from the code through FWUpdateError.LookupStatus.
            StatusMsg(FWUpdateError.LookupStatus(ErrCode));
            // Update repaints the form right away, so the status shows before the handler runs.
            Update();

            m_StatusEventArgs.Exitcode = ErrCode;
            m_StatusEventArgs.Finished = true;
            m_StatusEventArgs.Progress = 100;
            // Tells the handler whether to close the window. Without -k it is always true. With -k
            // it is true only if the user tried to close during the run, a close that
            // OnFormClosing cancelled.
            m_StatusEventArgs.Close = !cmdline_bKeepDialog || m_bThreadAbort;
            if (m_FWUpdateStatus != null)
                m_FWUpdateStatus(this, m_StatusEventArgs);
        }

        private void updateProgressbar(uint CurProgress)
        {
            if (this.InvokeRequired)
            {
                // Marshaller vom Sekundärthread auf GUI-Hauptthread:
                this.Invoke(new MethodInvoker(() => updateProgressbar(CurProgress)));
                return;
            }
            // FWUpdate passes a percentage from 0 to 100, which matches the bar range set in the
            // constructor.
            pb_updateProgess.Value = (int) CurProgress;
            m_StatusEventArgs.Progress = CurProgress;
            if (m_FWUpdateStatus != null)
                m_FWUpdateStatus(this, m_StatusEventArgs);
        }

        public void UpdateThread()
        {
            Thread.Sleep(200);      // Wait until window created 
            LogMsg("Update Process started...");
            // This first notification is raised directly on the worker thread. Later ones go
            // through updateProgressbar and ErrorExit and are raised on the GUI thread.
            m_StatusEventArgs.Progress = 0;
            if (m_FWUpdateStatus != null)
                m_FWUpdateStatus(this, m_StatusEventArgs);

            LogMsg("Parsing command line arguments...");

            // A nonzero result means the command line was rejected. In that case no port is opened
            // and the usage text is logged instead.
            m_ErrorCode = ParseAndExecureCMDLine();
            if (m_ErrorCode != 0)
            {
                LogMsg("\tUsage:");
                LogMsg("\tEvlaRa <COM-Port> <Baudrate> <Device-Addr> <BIN file> [-f] [-r] [-k]");
                LogMsg("\t\t<COM-Port>      ...COM Port to be used");
                LogMsg("\t\t<Baudrate>      ...Baudrate setting");
                LogMsg("\t\t<Device-Addr>   ...Address of the target BRITERIX-device (ClassID+DevID)");
                LogMsg("\t\t<BIN file>      ...Firmware image");
                LogMsg("\t\t[-f]            ...set Force-Flag (force FW Update)");
                LogMsg("\t\t[-r]            ...set Reboot-Flag (reboot device automatically)");
                LogMsg("\t\t[-k]            ...Keep dialog. By default program will close automatically");
            }
            else
            {
                LogMsg("Starting Firmware Update...");
                m_ErrorCode = FWUpdate();
                // The port is released whatever the outcome.
                if (m_ComDev != null)
                    m_ComDev.Close();
            }

            // Runs on both paths, so the handler always receives Finished with the final code: 0
            // for success, 1 for bad arguments, or one of FWUpdate's codes.
            ErrorExit("", m_ErrorCode);
        }

        /// <summary>
        /// Sends one request frame and reads one reply synchronously. It returns null if the port
        /// is closed, the request is null, or either wait runs out. Timeout counts 1 ms sleeps for
        /// the header wait only; the body wait always restarts at 500.
        /// </summary>
        public BRITERIX_Response SendRawFrameBRITERIX(BRITERIX_Request briterix_request, bool bTriggDecode = true, int Timeout = 500)
        {
            int iPayloadStart = 7;      // Realtime response if FW update init, only header requested
            BRITERIX_Response reponse = null;

            if ((m_ComDev.IsOpen) && (briterix_request != null))
            {
                // Discarding both buffers drops stale bytes, so whatever is read next belongs to
                // the reply to this request.
                m_ComDev.DiscardOutBuffer();
                m_ComDev.DiscardInBuffer();

                m_ComDev.Write(briterix_request.RawFrame, 0, briterix_request.RawFrame.Length);

                // The response time runs from just after the write and covers both waits.
                DateTime dtStartTime = DateTime.Now;

                while (m_ComDev.BytesToRead < iPayloadStart && Timeout > 0)
                {
                    Timeout--;
                    Thread.Sleep(1);
                }

                // Timeout is 0 here only if the header never arrived. Null is then returned, and
                // any late bytes stay buffered until the next call discards them.
                if (Timeout > 0)
                {
                    m_ComDev.Read(m_ReadBuf, 0, iPayloadStart);

                    // The total frame length is header byte 6 plus 12, and the body still to read
                    // is that minus the seven bytes already taken. For example, byte 6 = 20 gives
                    // a 32-byte frame and 25 more bytes.
                    int iRealFrameLength = m_ReadBuf[6] + 12;

                    byte[] RawResponse = new byte[iRealFrameLength];

                    int iBytesToRead = iRealFrameLength - iPayloadStart;

                    Buffer.BlockCopy(m_ReadBuf, 0, RawResponse, 0, iPayloadStart);

                    Timeout = 500;
                    while ((m_ComDev.BytesToRead < iBytesToRead) && (Timeout > 0))
                    {
                        Timeout--;
                        Thread.Sleep(1);
                    }
                    // Read may return fewer bytes than requested; a short read gives a null
                    // response. Once the wait has run out nothing is read, as Read would block.
                    if ((Timeout > 0) && (iBytesToRead == m_ComDev.Read(RawResponse, iPayloadStart, iBytesToRead)))
                    {
                        DateTime dtResponseTime = DateTime.Now;

                        reponse = new BRITERIX_Response(ref RawResponse, null, "", 0);
                        reponse.ResponseTime = (int)(dtResponseTime - dtStartTime).TotalMilliseconds;
                    }
                }
            }
            return reponse;
        }



        /// <summary>
        /// Runs the whole transfer and returns a code: 4 if the port could not be opened, 2 if the
        /// image could not be opened or checked, 5 if init was rejected or unanswered, 6 if a chunk
        /// failed, 7 if aborted, and 0 for success. UpdateThread closes the port. The image is
        /// closed here on every path after a successful check.
        /// </summary>
        private int FWUpdate()
        {
            int error = 0;

            LogMsg("Opening COMPort (" + cmdline_strCOMPort + ")");
            try
            {
                m_ComDev = new SerialPort(cmdline_strCOMPort);
                // Convert.ToInt32 throws on non-numeric baud text, and the catch turns that into
                // code 4, the same as a port that cannot be opened.
                m_ComDev.BaudRate = Convert.ToInt32(cmdline_strCOMBaudrate);
                m_ComDev.Parity = Parity.None;
                m_ComDev.StopBits = StopBits.One;
                m_ComDev.DataBits = 8;
                m_ComDev.Handshake = Handshake.None;
                m_ComDev.Open();
            }
            catch
            {
                error = 4; // port not accessible
                return error;
            }

            BRITERIX_Response Response = null;
            BRITERIX_Response responseTransf = null;
            int errorcountTransf = 0;

            LogMsg("Opening BinFile (" + cmdline_strBINFile + ")");
            try
            {
                m_FWFile = new HexmergeFile(cmdline_strBINFile);
                m_FWFile.Open();
                m_FWFileInfo = m_FWFile.Check();
            }
            catch
            {
                error = 2;  // Other error
                return error;
            }

            // These four image values go into the init request. The casts truncate the version to
            // one byte and the CRC to 16 bits.
            uint uiFWFileSize = m_FWFileInfo.fw_size;
            byte ucFWSWVersion = (byte) m_FWFileInfo.sw_version;
            uint uiFWTime = m_FWFileInfo.sw_time;
            UInt16 usFWCRC = (UInt16) m_FWFileInfo.fw_crc;

            LogMsg("BinFile metadata: ProjectNumber:" + m_FWFileInfo.project_nr + 
                    "; SWVersion:" + m_FWFileInfo.sw_version + 
                    "; Size:" + m_FWFileInfo.fw_size + "Bytes");

            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            // Begin timing.
            stopWatch.Start();

            BRITERIX_Request requestInit = BRITERIX_Request.Gen_InitFWUpdate(m_ToAddress, m_FromAddress, uiFWFileSize, ucFWSWVersion, uiFWTime, usFWCRC, cmdline_bRebootFlag, cmdline_bForceFlag);
            // The init reply is awaited for up to 500 one-millisecond steps, and any reply that is
            // missing or invalid stops the update with code 5.
            Response = SendRawFrameBRITERIX(requestInit, false, 500);
            if ((Response == null) || (Response.Valid == false))
            {
                error = 5;   // FW Update init failed
                m_FWFile.Close();
                return error;
            }

            uint uiAddressCounter = 0;
            // The chunk size comes from payload byte 2 of the init reply, so a frame carries at
            // most 255 bytes, and that size holds for the whole transfer.
            int iSendDataLength = Convert.ToUInt16(Response.Payload[2]);
            int iFrameDataLength = 0;
            byte[] FrameData = new byte[iSendDataLength];

            byte[] allFWData = m_FWFile.FWData;

            LogMsg("Transfering data");
            do
            {
                // The last chunk is cut to what remains, in a new array of exact size. For
                // example, 1000 bytes with chunk size 128 gives seven full chunks up to 896, then
                // 104.
                if ((uiAddressCounter + iSendDataLength) > uiFWFileSize)
                {
                    iFrameDataLength = ((int)uiFWFileSize) - ((int)uiAddressCounter);
                    FrameData = new byte[iFrameDataLength];
                }
                else
                {
                    iFrameDataLength = iSendDataLength;
                }


                Buffer.BlockCopy(allFWData, ((int)uiAddressCounter), FrameData, 0, iFrameDataLength);

                // Each chunk is sent up to four times: the counter grows only when there is no
                // reply, and the loop stops once it reaches 4. Any reply, even one reporting an
                // error, ends the retries and resets the count.
                do
                {
                    BRITERIX_Request requestTransfer = null;
                    requestTransfer = BRITERIX_Request.Gen_InitFWData(m_ToAddress, m_FromAddress, ref FrameData, uiAddressCounter);
                    responseTransf = SendRawFrameBRITERIX(requestTransfer, false, 2000);
                    if (responseTransf == null)
                        errorcountTransf++;
                    else
                        errorcountTransf = 0;
                } while ((responseTransf == null) && (errorcountTransf <= 3));

                // The address advances even when every attempt failed. The outer loop condition
                // then stops on the null reply.
                uiAddressCounter += (uint)iFrameDataLength;

                // An integer percentage of the bytes sent, for example 896 of 1000 gives 89.
                updateProgressbar((uint)(uiAddressCounter * 100 / uiFWFileSize));
                    
            } while ((uiAddressCounter < uiFWFileSize) && (responseTransf != null) && (responseTransf.Status == L2P.L2P_Status.L2P_STATUS_OK) && (responseTransf.Valid == true) &&
                    (m_bThreadAbort == false));

            stopWatch.Stop();

            // Abort is checked first, so a user close wins even when the last chunk also failed.
            if (m_bThreadAbort == true)
            {
                LogMsg("Firmware donwload aborted");
                error = 7;  // process aborted by the user
            }
            else if ((responseTransf == null) || (Response == null) || (responseTransf.Status != L2P.L2P_Status.L2P_STATUS_OK) || (responseTransf.Valid == false))
            {
                // Reached when the loop stopped on a missing, invalid or non-OK chunk reply.
                LogMsg("Firmware donwload failed");
                error = 6;  // data transfer failed
            }
            else
            {
                LogMsg("Firmware updated sucessfully (" + stopWatch.Elapsed.ToString() + ")");
                error = 0;  // Successfully
            }

            m_FWFile.Close();
            return error;
        }

        /// <summary>
        /// Flags may appear anywhere. Arguments not starting with '-' are positional: 0 is the
        /// program path, then port, baud rate, address and file. Returns 0 only when a fourth
        /// positional is present, no fifth follows and the address is a hex number. Unknown flags
        /// are ignored.
        /// </summary>
        private int ParseAndExecureCMDLine()
        {
            int iParseError = 0;
            bool bCMDLineOK = false;
            // Parse through command line arguments of the program
            int iCMDPargCount = 0;
            string[] args = System.Environment.GetCommandLineArgs();
            foreach(string arg in args)
            {
                args[0] = string.Empty;
                if ((arg == "-f") || (arg == "-F"))
                {
                    LogMsg("\tForce-Flags set");
                    cmdline_bForceFlag = true;
                }
                if ((arg == "-r") || (arg == "-R"))
                {
                    LogMsg("\tReboot-Flags set");
                    cmdline_bRebootFlag = true;
                }
                if ((arg == "-q") || (arg == "-Q"))
                {
                    LogMsg("\tQuiet mode activated (not implemented yet!)");
                    cmdline_bVerbose = false;
                }
                if ((arg == "-k") || (arg == "-K"))
                {
                    LogMsg("\tKeep Dialog opened after success");
                    cmdline_bKeepDialog = true;
                }

                if (arg[0] != '-')
                {
                    switch (iCMDPargCount)
                    {
                        case 1:
                            cmdline_strCOMPort = arg;
                            LogMsg("\tCom-Port:" + cmdline_strCOMPort);
                            break;
                        case 2:
                            cmdline_strCOMBaudrate = arg;
                            LogMsg("\tBaudate:" + cmdline_strCOMBaudrate);
                            break;
                        case 3:
                            cmdline_strToAddr = arg;
                            LogMsg("\tDevice Address:" + cmdline_strToAddr);
                            // Parsed as hex: "A001" gives 0xA001. The ushort cast keeps only the
                            // low 16 bits. Text that is no hex number is an invalid argument.
                            int iToAddr;
                            if (int.TryParse(cmdline_strToAddr, System.Globalization.NumberStyles.HexNumber, null, out iToAddr))
                                m_ToAddress = new BRITERIX_Address((ushort)iToAddr);
                            else
                                iParseError = 1;
                            break;
                        case 4:
                            cmdline_strBINFile = arg;
                            LogMsg("\tFW file:" + cmdline_strBINFile);
                            bCMDLineOK = true;      // Since here at least a FWFile paramter has been found
                            break;
                        case 0:
                            break;
                        default:
                            bCMDLineOK = false;
                            break;
                    } // switch(argument counter)
                    iCMDPargCount++;
                }
            }

            // A bad address fails the parse even when a file was given, because both conditions
            // must hold.
            if (bCMDLineOK && (iParseError == 0))
            {
                iParseError = 0;
                LogMsg("Parsing passed");
            }
            else
            {
                iParseError = 1;
                LogMsg("Invalid argument(s) detected");
            }
            return iParseError;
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
            this.pb_updateProgess = new System.Windows.Forms.ProgressBar();
            this.tb_statusMsg = new System.Windows.Forms.TextBox();
            this.rtb_logMessage = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // pb_updateProgess
            // 
            this.pb_updateProgess.Location = new System.Drawing.Point(13, 13);
            this.pb_updateProgess.Name = "pb_updateProgess";
            this.pb_updateProgess.Size = new System.Drawing.Size(590, 23);
            this.pb_updateProgess.TabIndex = 0;
            // 
            // tb_statusMsg
            // 
            this.tb_statusMsg.Location = new System.Drawing.Point(12, 208);
            this.tb_statusMsg.Name = "tb_statusMsg";
            this.tb_statusMsg.ReadOnly = true;
            this.tb_statusMsg.Size = new System.Drawing.Size(591, 20);
            this.tb_statusMsg.TabIndex = 2;
            this.tb_statusMsg.TabStop = false;
            // 
            // rtb_logMessage
            // 
            this.rtb_logMessage.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtb_logMessage.Location = new System.Drawing.Point(13, 42);
            this.rtb_logMessage.Name = "rtb_logMessage";
            this.rtb_logMessage.ReadOnly = true;
            this.rtb_logMessage.Size = new System.Drawing.Size(590, 160);
            this.rtb_logMessage.TabIndex = 3;
            this.rtb_logMessage.TabStop = false;
            this.rtb_logMessage.Text = "";
            // 
            // EvlaRa
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(615, 233);
            this.Controls.Add(this.rtb_logMessage);
            this.Controls.Add(this.tb_statusMsg);
            this.Controls.Add(this.pb_updateProgess);
            this.MaximizeBox = false;
            this.Name = "EvlaRa";
            this.Text = "EvlaRa";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ProgressBar pb_updateProgess;
        private TextBox tb_statusMsg;
        /// <summary>
        /// Every close request sets the abort flag, and the close is cancelled while the worker
        /// runs. ErrorExit later reports Close as true because the flag is set.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            m_bThreadAbort = true;
            if (m_UpdateThread.IsAlive)
                e.Cancel = true;
        
        }
        private System.Windows.Forms.RichTextBox rtb_logMessage;
    }
}
