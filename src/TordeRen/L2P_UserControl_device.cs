/*
 * Polls for USB devices once a second on a background thread and shows the result in a WinForms
 * control. Each pass hands its outcome to NotifyDevice, which moves to the UI thread to fill the
 * combo box, recolour the button and, depending on the autoconnect flag, enable the button or
 * toggle the connection itself. UpdateDeviceState is the single toggle used by both the button and
 * autoconnect: it calls Open or Close and then raises evUpdateDeviceStatus. Open builds the
 * DeviceSpecific object and frame control exposed through the properties, and Close sets both back
 * to null.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;

using LowLevelUSB;
using L2PUMB_Common;
using JalmeNo;

using TordeRen.Properties;
using L2PUMB_UserControls;


namespace TordeRen
{
    public partial class L2P_UserControl_device : UserControl
    {
        
    #region Private Vars
        /// <summary>
        /// True only between a successful Open and the next Close; the detection thread reads it to
        /// decide whether it may replace m_UsbConnection.
        /// </summary>
        private bool                                        m_dev_opened;
        /// <summary>
        /// Last availability passed to NotifyDevice; Open refuses to open while this is false.
        /// </summary>
        private bool                                        m_dev_available;
        private System.Windows.Forms.Form                   m_ParentForm;
        private LowLevelUSBScanner                          m_UsbScanner;
        /// <summary>
        /// The connection that Open and Close act on; both the detection thread and NotifyDevice
        /// reassign it.
        /// </summary>
        private USBConnection                               m_UsbConnection;
        private List<USBConnection>                         m_UsbConnectionList;
        private Thread                                      m_DetectThread;
        private L2P_FrameControl                            m_FrameControl;
        private DeviceSpecific                              m_DeviceSpecificObject;
        private bool                                        m_Autoconnect;
        /// <summary>
        /// When null, devices of every project ID are accepted; otherwise NotifyDevice checks each
        /// scanned PID against this list.
        /// </summary>
        private List<Device_ProjectID>                      m_ValidProjectIDs;
    #endregion
        
    #region Get, Set
        /// <summary>
        /// Null until Open succeeds and null again after Close, so callers must check it before
        /// sending frames.
        /// </summary>
        public L2PUMB_FrameControl FrameControl
        {
            get
            {
                return m_FrameControl;
            }
        }
        /// <summary>
        /// Has the same lifetime as FrameControl: set by a successful Open and cleared by Close.
        /// </summary>
        public DeviceSpecific DeviceSpecificObject
        {
            get
            {
                return m_DeviceSpecificObject;
            }
        }
    #endregion

        #region Constructor
        /// <summary>
        /// Starts device detection at once, so NotifyDevice can run before the caller has
        /// subscribed to evUpdateDeviceStatus.
        /// </summary>
        public L2P_UserControl_device(System.Windows.Forms.Form ParentForm, Boolean bAutoconnect = false, List<Device_ProjectID> ProjectIds = null)
        {
            // Initialize Forms
            InitializeComponent();

            // Autoconnect
            m_Autoconnect = bAutoconnect;
            m_ValidProjectIDs = ProjectIds;
            
            // Member vars
            m_UsbScanner                    = new LowLevelUSBScanner();
            m_UsbConnection                 = null;
            m_ParentForm                    = ParentForm;
            m_FrameControl                  = null;
            m_dev_opened                    = false;

            // Init the Button
            btn_devopen.Enabled             = false;
            
            btn_devopen.FlatStyle           = System.Windows.Forms.FlatStyle.Flat;
            btn_devopen.FlatAppearance.BorderSize = 0;
            btn_devopen.BackgroundImage     = Resources.pb_red_small;

            // In autoconnect mode the label shows a state ("Disconnected"/"Connected"); in manual
            // mode it names the next action ("Connect"/"Disconnect").
            if (m_Autoconnect == true)
            {
                btn_devopen.Text = "Disconnected";
            }
            else
            {
                btn_devopen.Text = "Connect";
            }

            // Start device detect thread
            m_DetectThread = new Thread(DoDetectDevice);
            m_DetectThread.Name = "L2P device detection thread";
            // Started last, after every field the loop reads has been set.
            m_DetectThread.Start();
        }         

        #endregion

        /// <summary>
        /// Returns 0 while there is no connection; Open casts this value to Device_ProjectID to
        /// look up the device object.
        /// </summary>
        public ushort CurPID
        {
            get
            {
                if (m_UsbConnection == null)
                {
                    return 0;
                }

                return (ushort)m_UsbConnection.USBPid;
            }
        }

#region Threading stuff
        #region Delegates and Events
        public delegate void NotifyDevice_Delegate(Boolean available);
        public delegate void Close_Delegate();
        public delegate void Open_Delegate();
        private delegate void UpdateDeviceState_Delegate();


        private event System.EventHandler<UpdateDeviceStatusEventArgs> m_evUpdateDeviceStatus;
        /// <summary>
        /// Raised after every toggle with the open state that results, including a failed Open,
        /// which reports false.
        /// </summary>
        public event System.EventHandler<UpdateDeviceStatusEventArgs> evUpdateDeviceStatus
        {
            add
            {
                m_evUpdateDeviceStatus += value;
            }
            remove
            {
                m_evUpdateDeviceStatus -= value;
            }
        }
        #endregion

        /// <summary>
        /// The detection loop never ends by itself, so it is stopped here before the control is
        /// disposed, however the dispose is reached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_DetectThread != null)
            {
                // The field is set to null afterwards, so a repeated Dispose skips the abort.
                m_DetectThread.Abort();
                m_DetectThread = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Device Checkbackgroundworker
        /// </summary>
        public void DoDetectDevice()
        {
            // Waits half a second before the first scan.
            Thread.Sleep(500);

            while (true)
            {
                ushort VID = 0x0;
                
                // m_UsbConnectionList is replaced on every pass and read again by NotifyDevice on
                // the UI thread. Only the first connection of a successful scan is taken, and only
                // while no device is open, so Close closes the connection that was opened.
                if (m_UsbScanner.ScanDevices(out m_UsbConnectionList, VID, 0x23D1))
                {
                    foreach (USBConnection conn in m_UsbConnectionList)
                    {
                        Console.WriteLine("device name: {0}", conn.DevicePathName);
                        if (m_dev_opened == false)
                            m_UsbConnection = conn;
                        // The break limits each pass to one notification; a scan that succeeds
                        // with an empty list sends none on that pass.
                        NotifyDevice(true);
                        break;
                    }
                }
                else
                     NotifyDevice(false);

                // Sets the polling period to one second between scans.
                Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// Invoke is synchronous, so the detection thread waits until the UI work below has
        /// finished.
        /// </summary>
        public void NotifyDevice(Boolean available)
        {
            if (this.InvokeRequired == true)
            {
                NotifyDevice_Delegate method = NotifyDevice;
                this.Invoke(method, new object[] {available});
            }
            else
            {
                foreach (USBConnection conn in m_UsbConnectionList)
                {
                    // One rejected PID returns at once and skips every later update on this pass.
                    // Example: valid IDs {A} and a scan reporting B first leave the combo box and
                    // button image unchanged.
                    if ((m_ValidProjectIDs != null) && !m_ValidProjectIDs.Contains((Device_ProjectID)conn.USBPid))
                    {
                        return ;
                    }

                    // Entries are keyed by display name, so two connected devices with the same
                    // project ID share one combo box entry.
                    String strDevName = DeviceSpecific.getDeviceName((Device_ProjectID)conn.USBPid, Device_ClassID.Dev_Class_Unknown);
                    // wenn Device noch nicht drin, neu eintragen
                    if (!cb_usbdevices.Items.Contains(strDevName))
                    {
                        new USBConnectionItem(conn.DeviceName, conn);

                        cb_usbdevices.Items.Add(strDevName);

                        // Each newly listed device becomes the current connection, even while
                        // another connection is open.
                        m_UsbConnection = conn;
                    }
                }

                if (available == false)
                {
                    cb_usbdevices.Items.Clear();
                    // Clears the selection along with the items, so the next available pass
                    // selects entry 0 again.
                    cb_usbdevices.SelectedIndex = -1;
                }
                else
                {
                    if (cb_usbdevices.SelectedIndex == -1)
                        cb_usbdevices.SelectedIndex = 0;
                }

                m_dev_available = available;

                if (available == true)
                {
                    btn_devopen.BackgroundImage = Resources.pb_green_small;
                }
                else
                {
                    btn_devopen.BackgroundImage = Resources.pb_red_small;
                }

                // Autoconnect toggles only when availability and open state disagree: available
                // and closed opens, unavailable and open closes.
                if (m_Autoconnect == true)
                {
                    if ((available == true) && (m_dev_opened == false))
                    {
                        UpdateDeviceState();
                    }
                    else if ((available == false) && (m_dev_opened == true))
                    {
                        UpdateDeviceState();
                    }
                }
                else
                {
                    // Manual mode enables the button once a device appears. It disables the button
                    // only after a connection that is open has been closed because the device was
                    // lost.
                    if (available == true)
                    {
                        btn_devopen.Enabled = true;
                    }
                    else
                    {
                        if (m_dev_opened == true)
                        {
                            UpdateDeviceState();

                            btn_devopen.Enabled = false;
                        }
                    }
                }
                

            }
        }

        /// <summary>
        /// Marshals to the UI thread like the other public methods, and does nothing when no device
        /// is open.
        /// </summary>
        public void Close()
        {
            if (this.InvokeRequired == true)
            {
                Close_Delegate method = Close;
                this.Invoke(method);
            }
            else
            {
                // wenn was offen ist, halt zumachen!
                if (m_dev_opened == true)
                {
                    if (m_UsbConnection != null)
                    {
                        m_UsbConnection.Close();
                    }

                    m_dev_opened = false;

                    if (m_Autoconnect == true)
                    {
                        btn_devopen.Text = "Disconnected";
                    }
                    else
                    {
                        btn_devopen.Text = "Connect";
                    }

                    // Objects that callers fetched earlier through the properties still refer to
                    // the connection that was just closed.
                    m_DeviceSpecificObject              = null;
                    m_FrameControl                      = null;
                }
            }
        }
        
        /// <summary>
        /// On failure it shows a message box and leaves m_dev_opened false, which the status event
        /// then reports.
        /// </summary>
        public void Open()
        {
            if (this.InvokeRequired == true)
            {
                Close_Delegate method = Open;
                this.Invoke(method);
            }
            else
            {
                // man will grad was aufmachen?
                // ist irgendwas da zum reden?
                if (m_dev_available == true)
                {
                    if (m_UsbConnection != null && m_UsbConnection.Open() == true)
                    {
                        m_dev_opened = true;

                        //Non-specific device object
                        
                        m_DeviceSpecificObject              = DeviceSpecific.getDeviceObject((Device_ProjectID)CurPID, Device_ClassID.Dev_Class_Unknown);
                        // Falls back to a generic DeviceSpecific when no specific object exists
                        // for the current PID.
                        if (m_DeviceSpecificObject == null)
                            m_DeviceSpecificObject          = new DeviceSpecific();
                        // The frame control is bound to the connection opened above and to the
                        // device object.
                        m_FrameControl                      = new L2P_FrameControl(m_UsbConnection, m_DeviceSpecificObject);

                        if (m_Autoconnect == true)
                        {
                            btn_devopen.Text = "Connected";
                        }
                        else
                        {
                            btn_devopen.Text = "Disconnect";
                        }
                    }
                    else
                    {
                        MessageBox.Show("Could not open device!");
                    }
                }
                else
                {
                    MessageBox.Show("Device not available! Not connected?");
                }
            }
        }
#endregion

#region UI events
#region Debugging
#endregion

#region Buttons
        private void btn_devopenclose_Click(object sender, EventArgs e)
        {
            // The click goes through the same toggle as autoconnect, so the status event fires for
            // manual clicks as well.
            UpdateDeviceState();
        }
        /// <summary>
        /// The branch is chosen only by m_dev_opened, so the same call opens a closed device and
        /// closes an open one.
        /// </summary>
        private void UpdateDeviceState()
        {
            if (this.InvokeRequired == true)
            {
                UpdateDeviceState_Delegate method = UpdateDeviceState;
                this.Invoke(method);
            }
            else
            {
                // stand der dinge abfragen
                if (m_dev_opened == true)
                {
                    Close();
                }
                else
                {
                    Open();
                }

                // Raise event to inform parent about new availability control-state
                if (m_evUpdateDeviceStatus != null)
                {
                    // Sends the state after the toggle: true only if Open succeeded, false after
                    // Close.
                    m_evUpdateDeviceStatus(this, new UpdateDeviceStatusEventArgs(m_dev_opened));
                }
            }
        }
#endregion
#endregion

#region Forms Controls
        #region Vars
        #endregion

        #region Setting up Forms
        #endregion

        #region Helper functions
        #endregion

        #region Delegates
        #endregion
#endregion
    }
}
