/*
 * Shows a window where rows of channel controls can be added and removed, and polls each row on a
 * background thread at an interval chosen in a combobox. The constructor fills the interval list
 * and starts the thread at once. The thread sleeps for the selected number of seconds, then calls
 * UpdateData on each row present. The add and remove buttons change m_ChannelList and
 * m_NumChannels on the UI thread while the poll thread reads them. The interval is fetched through
 * Invoke, so the combobox is only touched on the UI thread, and Dispose aborts the thread.
 */
using L2PUMB_Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TordeRen
{
    public partial class Form_PollChannels : Form
    {
        /// <summary>
        /// A hard limit on rows; the add button does nothing once it is reached.
        /// </summary>
        public const byte MAX_CHANNEL_NUM = 10;

        UserControl_PollChannel[] m_ChannelList;

        /// <summary>
        /// Pairs the text shown in cb_interval with its number of seconds; GetCurReadInterval maps
        /// the selected text back through this array.
        /// </summary>
        volatile PollChannels_ReadInvervalSettings[] m_ReadIntverValItems;

        /// <summary>
        /// The count of filled slots at the front of m_ChannelList. Rows are added and removed only
        /// at the end, so slots 0 to m_NumChannels - 1 hold the live rows.
        /// </summary>
        int m_NumChannels;

        System.Threading.Thread m_ReadThread;

        Form1 m_ParentForm;

        public Form_PollChannels( Form1 ParentForm )
        {
            InitializeComponent();

            m_ParentForm = ParentForm;

            this.m_ReadIntverValItems = new PollChannels_ReadInvervalSettings[]
            { 
                new PollChannels_ReadInvervalSettings("0s", 0 ),
                new PollChannels_ReadInvervalSettings("1s", 1 ),
                new PollChannels_ReadInvervalSettings("2s", 2 ),
                new PollChannels_ReadInvervalSettings("5s", 5 ),
                new PollChannels_ReadInvervalSettings("10s", 10 ),
                new PollChannels_ReadInvervalSettings("20s", 20 ),
                new PollChannels_ReadInvervalSettings("30s", 30 ),
            };

            List<string> ComboboxItems = new List<string>();

        foreach( PollChannels_ReadInvervalSettings IntervalSetting in m_ReadIntverValItems )
            {
                ComboboxItems.Add( IntervalSetting.Identifier );
            }

            cb_interval.DataSource = ComboboxItems;
            // Index 2 selects "2s", so polling starts with a 2-second pause.
            cb_interval.SelectedIndex = 2;

            m_NumChannels = 0;
            m_ChannelList = new UserControl_PollChannel[MAX_CHANNEL_NUM];

            // A thread created this way is a foreground thread, so it keeps the process alive
            // until Dispose aborts it.
            m_ReadThread = new System.Threading.Thread(ReadThread);

            m_ReadThread.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if ( m_ReadThread != null )
            {
                m_ReadThread.Abort();
                m_ReadThread = null;
            }

            base.Dispose(disposing);
        }

        public delegate int GetCurReadInterval_Delegate();

        public void ReadThread()
        {
            while (true)
            {
                // The interval is read on every pass, so a new combobox choice takes effect after
                // the current pause ends. An interval of 0 gives Sleep(0), and the rows are then
                // polled back to back.
                int curTimeout = GetCurReadInterval();

                System.Threading.Thread.Sleep( curTimeout * 1000 );

                // UpdateData runs on this worker thread, not on the UI thread.
                for( int i=0; i< m_NumChannels; i++ )
                {
                    // The row is taken once, as the remove button may clear its entry meanwhile.
                    UserControl_PollChannel Channel = m_ChannelList[i];
                    if (Channel != null)
                        Channel.UpdateData();
                }
            }
        }

        // thread safe fetch of currently selected interval combobox setting.
        public int GetCurReadInterval()
        {
            // Check InvokeRequired and avoid foosing when called within main thread context
            if (this.InvokeRequired == true)
            {
                // Invoke blocks this worker until the UI thread has run the delegate, and the
                // boxed int it returns is unboxed below. While the UI thread is busy, the poll
                // loop waits.
                GetCurReadInterval_Delegate d = new GetCurReadInterval_Delegate(GetCurReadInterval);

                // Invoke inside an application's main thread to avoid race condition
                return (int)this.Invoke(d);
            }
            else
            {
                // This runs on the UI thread, so reading SelectedItem here is allowed.
                return PollChannels_ReadInvervalSettings.GetTimeValue(m_ReadIntverValItems, (string)cb_interval.SelectedItem);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (m_NumChannels < MAX_CHANNEL_NUM)
            {
                // The new row is placed right of the add button at its current height, and the
                // buttons and combobox then move 30 pixels down, so each row takes the position
                // the controls held. Example: the first row goes to (31, 11), and the controls
                // move to Y 41.
                Point NewCoords = btn_add.Location;
                NewCoords.X += btn_add.Width;

                m_ChannelList[m_NumChannels] = new UserControl_PollChannel(m_ParentForm, NewCoords);
                m_ChannelList[m_NumChannels].Visible = true;
                m_ChannelList[m_NumChannels].Enabled = true;
                m_ChannelList[m_NumChannels].AutoSize = true;
                m_ChannelList[m_NumChannels].AutoSizeMode = AutoSizeMode.GrowAndShrink;
                m_ChannelList[m_NumChannels].Refresh();

                this.Controls.Add(m_ChannelList[m_NumChannels]);

                btn_add.Location = new Point(btn_add.Location.X, btn_add.Location.Y + 30);
                btn_remove.Location = new Point(btn_remove.Location.X, btn_remove.Location.Y + 30);
                cb_interval.Location = new Point(cb_interval.Location.X, cb_interval.Location.Y + 30);

                // Incremented only after the slot has been filled and added to the form.
                m_NumChannels++;
            }
        }

        private void btn_remove_Click(object sender, EventArgs e)
        {
            // Removes the most recently added row only; with no rows, the click does nothing.
            if ((m_NumChannels > 0) && ( m_NumChannels <= MAX_CHANNEL_NUM))
            {

                m_ChannelList[m_NumChannels-1].Dispose();
                // The slot is cleared before the count drops, which is why the poll loop checks
                // each row for null.
                m_ChannelList[m_NumChannels-1] = null;
                m_NumChannels--;

                btn_add.Location = new Point(btn_add.Location.X, btn_add.Location.Y - 30);
                btn_remove.Location = new Point(btn_remove.Location.X, btn_remove.Location.Y - 30);
                cb_interval.Location = new Point(cb_interval.Location.X, cb_interval.Location.Y - 30);
            }
        }
    }
}
