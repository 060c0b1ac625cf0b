/*
 * Hosts a frame generator for two protocols, L2P and BRITERIX. For each protocol it builds a
 * device panel, a control dialog and a frame-editing panel, places each pair at the same spot, and
 * shows only the set for the chosen protocol. A request is built either from the frame panel's
 * fields or from hex typed into the raw request box, stored in m_l2p_request or
 * m_briterix_request, and written back into both views by the UpdateRawSendFrame methods. The
 * SendRawFrame methods hand the stored or given request to the device's frame control under
 * m_SendLock, and DecodeResponse shows the raw reply and embeds the form it decodes into. Public
 * methods that touch controls first move onto the UI thread with Invoke, and device open/close
 * events drive which controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using L2P;
using BRITERIX;
using Utilities;
using L2PUMB_Common;
using L2PUMB_UserControls;
using JalmeNo;

namespace TordeRen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The last L2P request built by UpdateRawSendFrameL2P, OnRequestChanged or the status
        /// button; SendRawFrameL2P sends this one when it is called without an argument.
        /// </summary>
        private L2P_Request m_l2p_request;

        /// <summary>
        /// The last built BRITERIX request. It is replaced on every edit and is the one sent when
        /// SendRawFrameBRITERIX gets no argument.
        /// </summary>
        private BRITERIX_Request m_briterix_request;

        /// <summary>
        /// Whether the active protocol's device is open. Only updateDevStatus sets it, and
        /// updateSendFrameStatus reads it to enable or disable both frame panels.
        /// </summary>
        private bool m_dev_opened;

        /// <summary>
        /// The form returned by the last decoded response, embedded without a border inside
        /// gp_decodedframe. It is disposed when a newer response is decoded or when the device
        /// reports closed.
        /// </summary>
        private Form m_SubForm;

        /// <summary>
        /// The two frame panels share one location; SwitchProtocol makes exactly one of them
        /// visible for L2P or BRITERIX.
        /// </summary>
        private L2P_UserControl_frame m_L2P_UsrCtrl_RawFrame;

        private BRITERIX_UserControl_frame m_BRITERIX_UsrCtrl_RawFrame;

        /// <summary>
        /// Device panels for each protocol; both raise evUpdateDeviceStatus into
        /// c_UpdateDeviceStatus, and their FrameControl does the actual sending.
        /// </summary>
        private L2P_UserControl_device m_UsrCtrl_L2PDevice;

        private BRITERIX_UserControl_device m_UsrCtrl_BRITERIXDevice;

        /// <summary>
        /// Control dialogs stay disabled until updateDevStatus sees the matching device open while
        /// that protocol is active.
        /// </summary>
        private L2P_ControlDialog m_CtrlDialog_L2P;

        private BRITERIX_ControlDialog m_CtrlDialog_BRITERIX;

        /// <summary>
        /// Selects which request field, device panel and address source the send, parse and address
        /// methods use.
        /// </summary>
        private L2PUMB_Protocol m_CurProtocol;

        private DeviceSpecific m_DeviceSpecificObject;

        // lock on when sending a frame, (just to make sure frames don't get send while other frames are still pending)
        private object m_SendLock = new object();

        public Form1()
        {
            // Starts as UNKNOWN so that SwitchProtocol(Protocol_L2P) at the end of the constructor
            // counts as a change and runs its close-and-reset branch.
            m_CurProtocol = L2PUMB_Protocol.Protocol_UNKNOWN;

            InitializeComponent();

            Icon = Properties.Resources.L2P_BRITERIX;

            // Only vertical scrolling is allowed because every row below is stacked downward from
            // the protocol box.
            VerticalScroll.Enabled = true;
            HorizontalScroll.Enabled = false;

            Point MyDevPos = gp_protocol.Location;

            // so y pos is fixed, (no matter window resize)
            int panels_xpos = MyDevPos.X + gp_protocol.Width + 8;
            int panels_ypos = MyDevPos.Y;
            // Both device panels get this same position; SwitchProtocol hides the one not in use.
            Point DevPos = new Point(panels_xpos, panels_ypos);

            // create L2P device panel
            m_UsrCtrl_L2PDevice = new L2P_UserControl_device(this, false, null);
            // The L2P device only reports open and close to this form, while the BRITERIX device
            // below also forwards each sent request and received response.
            m_UsrCtrl_L2PDevice.evUpdateDeviceStatus += c_UpdateDeviceStatus;
            m_UsrCtrl_L2PDevice.Location = DevPos;
            this.Controls.Add(m_UsrCtrl_L2PDevice);

            // create BRITERIX device panel
            m_UsrCtrl_BRITERIXDevice = new BRITERIX_UserControl_device(this);
            m_UsrCtrl_BRITERIXDevice.Location = DevPos;
            m_UsrCtrl_BRITERIXDevice.evUpdateDeviceStatus += c_UpdateDeviceStatus;
            // A received BRITERIX frame goes to DecodeResponse and a sent one goes through
            // HandleRequestSend, which refreshes the raw request views.
            m_UsrCtrl_BRITERIXDevice.evResponseRecievedEvent += c_DecodeResponse;
            m_UsrCtrl_BRITERIXDevice.evRequestSendEvent += c_RequestSend;
            this.Controls.Add(m_UsrCtrl_BRITERIXDevice);

            // The control dialogs start 8 pixels right of the wider device panel, so neither
            // device panel overlaps them. With the protocol box at X 10 and 68 wide, device panels
            // sit at X 86; if they are 300 and 280 wide, the dialogs start at 86 + 300 + 8 = 394.
            panels_xpos += Math.Max(m_UsrCtrl_L2PDevice.Width, m_UsrCtrl_BRITERIXDevice.Width) + 8;
            Point CtrlDiaPos = new Point(panels_xpos, panels_ypos);

            // create L2P device control panel
            m_CtrlDialog_L2P = new L2P_ControlDialog(this);
            // Disabled at creation; updateDevStatus enables it once the L2P device reports opened.
            m_CtrlDialog_L2P.EnableControls(false);
            m_CtrlDialog_L2P.Location = CtrlDiaPos;
            this.Controls.Add(m_CtrlDialog_L2P);

            // create BRITERIX device control panel
            m_CtrlDialog_BRITERIX = new BRITERIX_ControlDialog(this);
            m_CtrlDialog_BRITERIX.EnableControls(false);
            m_CtrlDialog_BRITERIX.Location = CtrlDiaPos;
            this.Controls.Add(m_CtrlDialog_BRITERIX);

            // next row of panels, (save x,because we need to set it a second time)
            panels_xpos = MyDevPos.X;
            // The frame panels go 50 pixels below the taller of the two control dialogs, at the
            // left edge of the protocol box.
            panels_ypos += Math.Max(m_CtrlDialog_BRITERIX.Height, m_CtrlDialog_L2P.Height) + 50;
            Point FramePos = new Point(panels_xpos, panels_ypos);

            // L2P frame panel
            m_L2P_UsrCtrl_RawFrame = new L2P_UserControl_frame(this);
            m_L2P_UsrCtrl_RawFrame.Location = FramePos;
            this.Controls.Add(m_L2P_UsrCtrl_RawFrame);

            // BRITERIX frame panel
            m_BRITERIX_UsrCtrl_RawFrame = new BRITERIX_UserControl_frame(this);
            m_BRITERIX_UsrCtrl_RawFrame.Location = FramePos;
            this.Controls.Add(m_BRITERIX_UsrCtrl_RawFrame);

            // Moves below the taller frame panel, so whichever protocol is shown, nothing overlaps
            // the raw frame box.
            panels_ypos += Math.Max(m_L2P_UsrCtrl_RawFrame.Height, m_BRITERIX_UsrCtrl_RawFrame.Height);

            // The designer location of the raw frame box is replaced here, and the decoded frame
            // box is stacked directly below it.
            gp_RawFrame.Location = new Point(panels_xpos, panels_ypos);
            panels_ypos += gp_RawFrame.Height; // next row

            gp_decodedframe.Location = new Point(panels_xpos, panels_ypos);
            panels_ypos += gp_decodedframe.Height; // next row

            // Shows the L2P panels and, because the protocol changes from UNKNOWN, closes both
            // devices first.
            SwitchProtocol(L2PUMB_Protocol.Protocol_L2P);
            // Leaves the control dialog and both frame panels disabled until a device reports
            // itself opened.
            updateDevStatus(false);
        }

        public L2PUMB_Protocol CurProtocol
        {
            get
            {
                return m_CurProtocol;
            }
        }

        private void updateSendFrameStatus(bool valid)
        {
            updateSendFrameStatus();
        }

        /// <summary>
        /// Both frame panels follow m_dev_opened, including the hidden one, so switching protocol
        /// shows a panel already in the right state.
        /// </summary>
        private void updateSendFrameStatus()
        {
            if (m_dev_opened)
	        {
                m_BRITERIX_UsrCtrl_RawFrame.Enable(true);
                m_L2P_UsrCtrl_RawFrame.Enable(true);
            }
            else
	        {
                m_BRITERIX_UsrCtrl_RawFrame.Enable(false);
                m_L2P_UsrCtrl_RawFrame.Enable(false);
            }
        }

        #region "BRITERIX Fields"
        public delegate BRITERIX_Address ToAddress_Delegate();
        /// <summary>
        /// Returns the destination address from the BRITERIX frame panel. When called from another
        /// thread, Invoke runs it on the UI thread and blocks the caller until the value comes
        /// back.
        /// </summary>
        public BRITERIX_Address ToAddress()
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                ToAddress_Delegate d = new ToAddress_Delegate(ToAddress);
                return (BRITERIX_Address)this.Invoke(d);
            }
            // Outside BRITERIX mode there is no address, and callers get null.
            if (m_CurProtocol == L2PUMB_Protocol.Protocol_BRITERIX)
                return m_BRITERIX_UsrCtrl_RawFrame.ToAddress;
            return null;
        }

        public delegate BRITERIX_Address FromAddress_Delegate();
        /// <summary>
        /// Works like ToAddress but returns the sender address typed into the BRITERIX frame panel.
        /// </summary>
        public BRITERIX_Address FromAddress()
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                ToAddress_Delegate d = new ToAddress_Delegate(FromAddress);
                return (BRITERIX_Address)this.Invoke(d);
            }
            // Outside BRITERIX mode there is no address, and callers get null.
            if (m_CurProtocol == L2PUMB_Protocol.Protocol_BRITERIX)
                return m_BRITERIX_UsrCtrl_RawFrame.FromAddress;
            return null;
        }
        #endregion

        #region "Handle Device Status Updates"
        /// <summary>
        /// Shared handler for both device panels; it passes only the opened flag on to
        /// updateDevStatus.
        /// </summary>
        public void c_UpdateDeviceStatus(object sender, UpdateDeviceStatusEventArgs e)
        {
            updateDevStatus(e.bOpened);
        }

        /// <summary>
        /// Only the control dialog of the active protocol is enabled or disabled; the hidden dialog
        /// keeps its last state. Closing also discards the decoded sub form, and both branches end
        /// by updating the frame panels.
        /// </summary>
        private void updateDevStatus(bool bOpened)
        {
            m_dev_opened = bOpened;
            if (m_dev_opened)
            {
                if (m_CurProtocol == L2PUMB_Protocol.Protocol_L2P)
                    m_CtrlDialog_L2P.EnableControls(true);
                if (m_CurProtocol == L2PUMB_Protocol.Protocol_BRITERIX)
                    m_CtrlDialog_BRITERIX.EnableControls(true);
            }
            else
            {
                if (m_CurProtocol == L2PUMB_Protocol.Protocol_L2P)
                    m_CtrlDialog_L2P.EnableControls(false);
                if (m_CurProtocol == L2PUMB_Protocol.Protocol_BRITERIX)
                    m_CtrlDialog_BRITERIX.EnableControls(false);
                // Clearing the field here is what lets the delayed visibility callback in
                // DecodeResponse see that its sub form is gone.
                if (m_SubForm != null)
                {
                    m_SubForm.Dispose();
                    m_SubForm = null;
                }
            }
            updateSendFrameStatus();
        }

        /// <summary>
        /// Gives other components access to the L2P device panel created in the constructor.
        /// </summary>
        public L2P_UserControl_device L2P_devctrl
        {
            get
            {
                return m_UsrCtrl_L2PDevice;
            }
        }

        /// <summary>
        /// Gives other components access to the BRITERIX device panel created in the constructor.
        /// </summary>
        public BRITERIX_UserControl_device BRITERIX_devctrl
        {
            get
            {
                return m_UsrCtrl_BRITERIXDevice;
            }
        }
        #endregion

        #region "Send Feature"
        // is called, on user form control button click
        public delegate L2P_Response SendRawFrameL2P_Delegate(L2P_Request NewRequest);
        /// <summary>
        /// With a request given, sends it and returns the reply without showing it. Without one, it
        /// sends m_l2p_request and decodes the reply into the form. A call from another thread is
        /// moved to the UI thread and blocks until the reply returns.
        /// </summary>
        public L2P_Response SendRawFrameL2P(L2P_Request NewRequest = null)
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                SendRawFrameL2P_Delegate d = new SendRawFrameL2P_Delegate(SendRawFrameL2P);
                return (L2P_Response)this.Invoke(d, new object[] { NewRequest });
            }

            // Both send methods take m_SendLock, so an L2P send and a BRITERIX send never run at
            // the same time.
            lock (m_SendLock)
            {
                if (NewRequest != null)
		        {
                    L2P_Response response = (L2P_Response)m_UsrCtrl_L2PDevice.FrameControl.SendRawFrame(NewRequest, false);
                    return response;
                }
                L2P_Response ret_response = (L2P_Response)m_UsrCtrl_L2PDevice.FrameControl.SendRawFrame(m_l2p_request, false);
                // DecodeResponse returns at once on a null reply, so a failed send leaves the
                // views untouched.
                DecodeResponse(ret_response);
                return ret_response;
            }
        }


        /// <summary>
        /// Raised by the BRITERIX device when it sends a frame, so the raw request box shows what
        /// actually went out.
        /// </summary>
        public void c_RequestSend(object sender, FrameEventEventArgs e)
        {
            HandleRequestSend(e.Frame);
        }

        /// <summary>
        /// The check uses the exact runtime type, so a null frame, or a frame of any other type
        /// including a subclass of either request, is ignored.
        /// </summary>
        void HandleRequestSend(L2PUMB_Frame RequestFrame)
        {
            if (RequestFrame != null)
            {
                if (RequestFrame.GetType() == typeof(BRITERIX_Request))
                {
                    UpdateRawSendFrameBRITERIX((BRITERIX_Request)RequestFrame);
                }
                if (RequestFrame.GetType() == typeof(L2P_Request))
                {
                    UpdateRawSendFrameL2P((L2P_Request)RequestFrame);
                }
            }
        }

        #endregion

        #region "Decode Feature"

        /// <summary>
        /// Raised by the BRITERIX device for each received frame.
        /// </summary>
        public void c_DecodeResponse(object sender, FrameEventEventArgs e)
        {
            DecodeResponse(e.Frame);
        }

        /// <summary>
        /// Shows the reply's bytes as hex and its length in hex, then replaces any earlier decoded
        /// form with the one the reply builds for itself.
        /// </summary>
        private void DecodeResponse(L2PUMB_Frame ResponseFrame)
        {
            if (ResponseFrame == null)
                return;

			tb_rawrecvframe.Text = Utils.ByteArrayToString(ResponseFrame.RawFrame);
            // The length uses two hex digits; a 20-byte reply shows 14.
            tb_rawrecvframe_len.Text = String.Format("{0:X2}", ResponseFrame.RawFrame.Length);
            if (m_SubForm != null)
            {
                // The old sub form is taken out of the group box and the box emptied before
                // disposal, so nothing from the previous reply stays on screen.
                if (gp_decodedframe.Controls.Contains(m_SubForm))
                    gp_decodedframe.Controls.Remove(m_SubForm);
                gp_decodedframe.Controls.Clear();
                m_SubForm.Dispose();
                m_SubForm = null;
            }

            // DecodeFrame may return null, in which case the decoded box simply stays empty.
            m_SubForm = ResponseFrame.DecodeFrame();
            if (m_SubForm != null)
            {
                // A Form can be added to another control's Controls only when it is not top-level;
                // the border is dropped and its width matched to the group box so it reads as part
                // of the window.
                m_SubForm.TopLevel = false;
                m_SubForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                m_SubForm.Location = new Point(20, 20);
                m_SubForm.Width = gp_decodedframe.Width;
                gp_decodedframe.Controls.Add(m_SubForm);
                gp_decodedframe.AutoSize = true;
                gp_decodedframe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                // Visible is set through BeginInvoke, so the sub form is shown only after this
                // handler returns and the group box has taken it in. Showing a form focuses it, so
                // the focus is given back to the control that had it (the poll row, the monitor).
                this.BeginInvoke(new Action(() =>
                {
                    // A device closed meanwhile has taken the sub form away.
                    if (m_SubForm == null)
                        return;
                    Control focused = FocusedControl(Application.OpenForms);
                    m_SubForm.Visible = true;
                    if (focused != null)
                        focused.Focus();
                }));
                m_SubForm.Refresh();
            }

            // These checks matter once OnFormClosing has disposed and nulled the panels while a
            // response is still arriving.
            if(m_BRITERIX_UsrCtrl_RawFrame != null)
                m_BRITERIX_UsrCtrl_RawFrame.Refresh();
            if (m_L2P_UsrCtrl_RawFrame != null)
                m_L2P_UsrCtrl_RawFrame.Refresh();
        }

        /// <summary>
        /// Depth-first search through the given controls and their children, returning the first
        /// control whose Focused is true, or null if none has focus. Typing the parameter as
        /// IEnumerable lets it take both Application.OpenForms and a ControlCollection.
        /// </summary>
        private static Control FocusedControl(System.Collections.IEnumerable Controls)
        {
            foreach (Control c in Controls)
            {
                Control focused = c.Focused ? c : FocusedControl(c.Controls);
                if (focused != null)
                    return focused;
            }
            return null;
        }

        // is called, on user form control button click
        public delegate BRITERIX_Response SendRawFrameBRITERIX_Delegate(BRITERIX_Request NewRequest, bool bDecode = true);
        /// <summary>
        /// Sends the given request, or m_briterix_request when none is given, and decodes the reply
        /// unless bDecode is false. A null reply returns null without touching the views.
        /// </summary>
        public BRITERIX_Response SendRawFrameBRITERIX(BRITERIX_Request NewRequest = null, bool bDecode = true)
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                SendRawFrameBRITERIX_Delegate d = new SendRawFrameBRITERIX_Delegate(SendRawFrameBRITERIX);
                // Both arguments are passed explicitly, because Invoke with an object array does
                // not fill in optional parameter defaults.
                return (BRITERIX_Response)this.Invoke(d, new object[] { NewRequest, bDecode });
            }

            // assuming a decent USB driver, that doesn't reorder our frames
            // it should in theory be impossible, to send a frame, while a another request/response is in the process, but let's make sure
            lock (m_SendLock)
            {
                BRITERIX_Response ret_response;
                if (NewRequest != null)
		        {
                    ret_response = (BRITERIX_Response)m_UsrCtrl_BRITERIXDevice.FrameControl.SendRawFrame(NewRequest, true);
                }
                else
    			{
                    ret_response = (BRITERIX_Response)m_UsrCtrl_BRITERIXDevice.FrameControl.SendRawFrame(m_briterix_request, true);
                }
                if (ret_response == null)
                    return null;
                if(bDecode)
                    DecodeResponse(ret_response);
                return ret_response;
            }

        }

        #endregion

        /// <summary>
        /// Parses hex typed into the raw request box into a request of the active protocol. Spaces
        /// are removed first, so "0A 1B" and "0A1B" are the same. A parsed request is rewritten
        /// into the box in canonical form by the UpdateRawSendFrame methods.
        /// </summary>
        private void OnRequestChanged(object sender, EventArgs e)
        {
            String tmpCurStr = tb_rawframe.Text;
            var tmpCursor = tb_rawframe.Cursor;
            tmpCurStr = tmpCurStr.Replace(" ", String.Empty);
            // An odd number of digits means a byte is still half typed, so "0A1" is ignored until
            // the next digit arrives.
            if ((tmpCurStr.Length % 2) == 0)
            {
                // Input shorter than 0xE (14) bytes, or with a character that is no hex digit, is
                // not parsed, and the previously stored request stays in place until it is whole.
                if(tmpCurStr.Length/2 >= 0xE && System.Text.RegularExpressions.Regex.IsMatch(tmpCurStr, "^[0-9A-Fa-f]*$"))
                {
                    byte[] newRawFrame = tmpCurStr.StringToByteArray();
                    // With the protocol still UNKNOWN, nothing is built and the stored requests
                    // stay as they were.
                    switch (m_CurProtocol)
                    {
                        case L2PUMB_Protocol.Protocol_L2P:
                            m_l2p_request = L2P_Request.FromRaw(ref newRawFrame, m_UsrCtrl_L2PDevice.FrameControl);
                            UpdateRawSendFrameL2P(m_l2p_request);
                            break;
                        case L2PUMB_Protocol.Protocol_BRITERIX:
                            m_briterix_request = BRITERIX_Request.FromRaw(ref newRawFrame, m_UsrCtrl_BRITERIXDevice.FrameControl);
                            UpdateRawSendFrameBRITERIX(m_briterix_request);
                            break;
                    }
                    tb_rawframe.Cursor = tmpCursor;
                }
            }
        }

        #region "L2P Frame features"

        public delegate void UpdateRawSendFrameL2P_Delegate(L2P_Request newRequest);
        /// <summary>
        /// With a request given, stores and shows it. Without one, it builds a request from the
        /// panel's Command, Version and Payload fields. In both cases the result is written back
        /// into the panel fields and the raw box. Old response views are cleared first, since they
        /// belong to an earlier request.
        /// </summary>
        public void UpdateRawSendFrameL2P(L2P_Request newRequest = null)
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                UpdateRawSendFrameL2P_Delegate d = new UpdateRawSendFrameL2P_Delegate(UpdateRawSendFrameL2P);
                this.Invoke(d, new object[] { newRequest });
                return;
            }

            // clear old responses
            gp_decodedframe.Controls.Clear();
            tb_rawrecvframe.Text = String.Empty;

            // update on new request
            m_l2p_request = null;
            if (newRequest != null)
	        {
                m_l2p_request = newRequest;
            }
            else
	        {
                string payload = m_L2P_UsrCtrl_RawFrame.Payload;
                payload = payload.Replace(" ", String.Empty);

                // A provisional length of payload bytes plus 2, written in decimal: payload "AA BB
                // CC" gives 6 digits, 3 bytes, 5. When a request is built it is replaced below by
                // FrameLength in hex.
                int tmpFrameLen = ((payload.Length/2)+2);
                m_L2P_UsrCtrl_RawFrame.Len = tmpFrameLen.ToString();
                // Command and Version must have at least two characters each and be hex numbers
                // up to FF. If either field is too short or no such number, no request is stored
                // and the raw box is cleared.
                byte cmd, ver;
                if ((m_L2P_UsrCtrl_RawFrame.Command.Length >= 2) && (m_L2P_UsrCtrl_RawFrame.Version.Length >= 2)
                    && byte.TryParse(m_L2P_UsrCtrl_RawFrame.Command, System.Globalization.NumberStyles.AllowHexSpecifier, null, out cmd)
                    && byte.TryParse(m_L2P_UsrCtrl_RawFrame.Version, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ver))
                {
                    byte[] byte_payload = payload.StringToByteArray();
                    byte len = Convert.ToByte(byte_payload.Length);
                    m_l2p_request = new L2P_Request(cmd, ver, ref byte_payload);
                    updateSendFrameStatus(true);
                }
                else
                {
                    updateSendFrameStatus(false);
                }
            }
            // OnRequestChanged is detached while tb_rawframe.Text is rewritten below, so the text
            // produced here is not parsed again and does not call back into this method; it is
            // reattached afterwards.
            tb_rawframe.TextChanged -= OnRequestChanged;
            tb_rawframe.TextChanged -= OnRequestChanged;
            if (m_l2p_request != null)
            {
                if(m_l2p_request.Payload != null)
                    m_L2P_UsrCtrl_RawFrame.Payload = Utils.ByteArrayToString(m_l2p_request.Payload);
                else
                    m_L2P_UsrCtrl_RawFrame.Payload = "";
                tb_rawframe.Text = Utils.ByteArrayToString(m_l2p_request.RawFrame);
                tb_rawframe_len.Text = String.Format("{0:X2}", m_l2p_request.RawFrame.Length);
                // All fields are written back as two hex digits, so a typed "a" command reappears
                // as its normalised form taken from the request.
                m_L2P_UsrCtrl_RawFrame.Len = String.Format("{0:X2}",m_l2p_request.FrameLength);
                m_L2P_UsrCtrl_RawFrame.Command = String.Format("{0:X2}",m_l2p_request.CmdVal);
                m_L2P_UsrCtrl_RawFrame.Version = String.Format("{0:X2}",m_l2p_request.CmdVersionVal);
                // The two CRC bytes are shown separated by a space; bytes 0x3F and 0x0A display as
                // "3F 0A".
                m_L2P_UsrCtrl_RawFrame.CRC = String.Format("{0:X2} {1:X2}", m_l2p_request.CRC[0], m_l2p_request.CRC[1]);
            }
            else
            {
                // With no valid request both raw boxes are emptied, while the panel fields keep
                // whatever the user typed.
                tb_rawrecvframe.Text = String.Empty;
                tb_rawframe.Text = String.Empty;
            }
            tb_rawframe.TextChanged += OnRequestChanged;
            updateSendFrameStatus();
        }
        #endregion

        #region "BRITERIX Frame features"

        public delegate void UpdateRawSendFrameBRITERIX_Delegate(BRITERIX_Request newRequest);
        /// <summary>
        /// Mirrors UpdateRawSendFrameL2P for BRITERIX; a request built from the fields also takes
        /// its To and From addresses from the frame panel.
        /// </summary>
        public void UpdateRawSendFrameBRITERIX(BRITERIX_Request newRequest = null)
        {
            // are we on the wrong thread ?
            if (this.InvokeRequired)
            {
                UpdateRawSendFrameBRITERIX_Delegate d = new UpdateRawSendFrameBRITERIX_Delegate(UpdateRawSendFrameBRITERIX);
                this.Invoke(d, new object[] { newRequest });
                return;
            }

            // clear old responses
            gp_decodedframe.Controls.Clear();
            tb_rawrecvframe.Text = String.Empty;

            m_briterix_request = null;
            if (newRequest != null)
            {
                m_briterix_request = newRequest;
            }
            else
            {
                string payload = m_BRITERIX_UsrCtrl_RawFrame.Payload;
                payload = payload.Replace(" ", String.Empty);

                // Same provisional decimal length as in the L2P path, replaced in hex once a
                // request exists.
                int tmpFrameLen = ((payload.Length / 2) + 2);
                m_BRITERIX_UsrCtrl_RawFrame.Len = tmpFrameLen.ToString();
                // Command and Version must have at least two characters each and be hex numbers
                // up to FF. If either field is too short or no such number, no request is stored
                // and the raw box is cleared.
                byte cmd, ver;
                if ((m_BRITERIX_UsrCtrl_RawFrame.Command.Length >= 2) && (m_BRITERIX_UsrCtrl_RawFrame.Version.Length >= 2)
                    && byte.TryParse(m_BRITERIX_UsrCtrl_RawFrame.Command, System.Globalization.NumberStyles.AllowHexSpecifier, null, out cmd)
                    && byte.TryParse(m_BRITERIX_UsrCtrl_RawFrame.Version, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ver))
                {
                    byte[] byte_payload = payload.StringToByteArray();
                    byte len = Convert.ToByte(byte_payload.Length);
                    BRITERIX_Address newToAddress = m_BRITERIX_UsrCtrl_RawFrame.ToAddress;
                    BRITERIX_Address newFromAddress = m_BRITERIX_UsrCtrl_RawFrame.FromAddress;
                    // The addresses are read from the panel at build time, so later address edits
                    // need a rebuild to reach the stored request.
                    m_briterix_request = new BRITERIX_Request(newToAddress, newFromAddress, cmd, ver, ref byte_payload);
                    updateSendFrameStatus(true);
                }
                else
                {
                    updateSendFrameStatus(false);
                }
            }
            // OnRequestChanged is detached while the raw box is rewritten, so the canonical text
            // written here is not parsed back into a new request.
            tb_rawframe.TextChanged -= OnRequestChanged;
            tb_rawframe.TextChanged -= OnRequestChanged;
            if (m_briterix_request != null)
            {
                if(m_briterix_request.Payload != null)
                    m_BRITERIX_UsrCtrl_RawFrame.Payload = Utils.ByteArrayToString(m_briterix_request.Payload);
                else
                    m_BRITERIX_UsrCtrl_RawFrame.Payload = "";
                tb_rawframe.Text = Utils.ByteArrayToString(m_briterix_request.RawFrame);
                tb_rawframe_len.Text = String.Format("{0:X2}", m_briterix_request.RawFrame.Length);
                m_BRITERIX_UsrCtrl_RawFrame.Len = String.Format("{0:X2}", m_briterix_request.FrameLength);
                m_BRITERIX_UsrCtrl_RawFrame.Command = String.Format("{0:X2}", m_briterix_request.CmdVal);
                m_BRITERIX_UsrCtrl_RawFrame.Version = String.Format("{0:X2}", m_briterix_request.CmdVersionVal);
                m_BRITERIX_UsrCtrl_RawFrame.CRC = String.Format("{0:X2} {1:X2}", m_briterix_request.CRC[0], m_briterix_request.CRC[1]);
            }
            else
            {
                tb_rawrecvframe.Text = String.Empty;
                tb_rawframe.Text = String.Empty;
            }
            tb_rawframe.TextChanged += OnRequestChanged;
            updateSendFrameStatus();
        }
        #endregion

        /// <summary>
        /// Builds a status request for the active protocol, shows it, then sends it; both
        /// no-argument send calls decode the reply into the form.
        /// </summary>
        private void btn_sendstatus_Click(object sender, EventArgs e)
        {
            switch (m_CurProtocol)
            {
                case L2PUMB_Protocol.Protocol_L2P:
                    m_l2p_request = L2P_Request.Gen_StatusRequest();
                    UpdateRawSendFrameL2P(m_l2p_request);
                    // With no argument this sends m_l2p_request just stored above and decodes its
                    // reply.
                    SendRawFrameL2P();
                    break;
                case L2PUMB_Protocol.Protocol_BRITERIX:
                    m_briterix_request = BRITERIX_Request.Gen_StatusRequest(m_BRITERIX_UsrCtrl_RawFrame.ToAddress, m_BRITERIX_UsrCtrl_RawFrame.FromAddress);
                    // The request is shown before it is sent, because UpdateRawSendFrameBRITERIX clears
                    // the decoded view and the response box. Running it after the send would wipe
                    // the reply that was just decoded.
                    UpdateRawSendFrameBRITERIX(m_briterix_request);
                    // Passing no argument sends the stored m_briterix_request with bDecode true, so the
                    // reply is decoded into the form.
                    SendRawFrameBRITERIX();
                    break;
            }
        }

        /// <summary>
        /// Any protocol other than BRITERIX, including UNKNOWN, takes the L2P path.
        /// </summary>
        private void btn_send_Click(object sender, EventArgs e)
        {
            // This sends the stored request of the active protocol and decodes its reply.
            if (m_CurProtocol == L2PUMB_Protocol.Protocol_BRITERIX)
                SendRawFrameBRITERIX();
            else
                SendRawFrameL2P();
        }

        private void tb_rawframe_OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// A real change of protocol closes both devices and resets the device status, so no device
        /// of the old protocol stays open behind hidden panels. Selecting the current protocol
        /// again only reapplies visibility, and UNKNOWN changes no visibility.
        /// </summary>
        private void SwitchProtocol(L2PUMB_Protocol SelProtocol)
        {
            if (SelProtocol != m_CurProtocol)
            {
                m_UsrCtrl_L2PDevice.Close();
                m_UsrCtrl_BRITERIXDevice.Close();
                updateDevStatus(false);
            }
            m_CurProtocol = SelProtocol;
            switch (m_CurProtocol)
            {
                case L2PUMB_Protocol.Protocol_L2P:
                    m_UsrCtrl_L2PDevice.Visible = true;
                    m_L2P_UsrCtrl_RawFrame.Visible = true;
                    m_CtrlDialog_L2P.Visible = true;
                    m_UsrCtrl_BRITERIXDevice.Visible = false;
                    m_BRITERIX_UsrCtrl_RawFrame.Visible = false;
                    m_CtrlDialog_BRITERIX.Visible = false;
                    break;
                case L2PUMB_Protocol.Protocol_BRITERIX:
                    m_UsrCtrl_L2PDevice.Visible = false;
                    m_L2P_UsrCtrl_RawFrame.Visible = false;
                    m_CtrlDialog_L2P.Visible = false;
                    m_UsrCtrl_BRITERIXDevice.Visible = true;
                    m_BRITERIX_UsrCtrl_RawFrame.Visible = true;
                    m_CtrlDialog_BRITERIX.Visible = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Clicking the already-selected protocol leaves its device open, because SwitchProtocol
        /// closes devices only on a change.
        /// </summary>
        private void proto_l2pOnClick(object sender, EventArgs e)
        {
            rb_l2p.Checked = true;
            rb_briterix.Checked = false;
            SwitchProtocol(L2PUMB_Protocol.Protocol_L2P);
        }

        private void proto_briterixOnClick(object sender, EventArgs e)
        {
            rb_l2p.Checked = false;
            rb_briterix.Checked = true;
            SwitchProtocol(L2PUMB_Protocol.Protocol_BRITERIX);
        }

        /// <summary>
        /// Disposes the BRITERIX frame panel and both device panels when the form closes and nulls
        /// their fields, which the null checks in DecodeResponse depend on.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_BRITERIX_UsrCtrl_RawFrame != null)
            {
                m_BRITERIX_UsrCtrl_RawFrame.Dispose();
                m_BRITERIX_UsrCtrl_RawFrame = null;
            }
            if (m_BRITERIX_UsrCtrl_RawFrame != null)
            {
                m_BRITERIX_UsrCtrl_RawFrame.Dispose();
                m_BRITERIX_UsrCtrl_RawFrame = null;
            }

            if (m_UsrCtrl_L2PDevice != null)
            {
                m_UsrCtrl_L2PDevice.Dispose();
                m_UsrCtrl_L2PDevice = null;
            }

            if (m_UsrCtrl_BRITERIXDevice != null)
            {
                m_UsrCtrl_BRITERIXDevice.Dispose();
                m_UsrCtrl_BRITERIXDevice = null;
            }
        }

        #region "Version query"

        /// <summary>
        /// Works only in BRITERIX mode. It builds a software and hardware version read request from
        /// the frame panel's addresses, shows it before sending so the decoded reply is not wiped,
        /// then sends it with decoding.
        /// </summary>
        public void btn_fwVersion_Click(object sender, EventArgs e)
        {
            if (m_CurProtocol != L2PUMB_Protocol.Protocol_BRITERIX)
                return; // BRITERIX only feature
            
            m_briterix_request = BRITERIX_Request.Gen_ReadSwHwVersion(m_BRITERIX_UsrCtrl_RawFrame.ToAddress, m_BRITERIX_UsrCtrl_RawFrame.FromAddress);
            UpdateRawSendFrameBRITERIX(m_briterix_request);
            SendRawFrameBRITERIX();
        }
        #endregion
    }
}
