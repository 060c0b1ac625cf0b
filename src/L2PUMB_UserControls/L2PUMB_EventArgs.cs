using System;
using L2PUMB_Common;

namespace L2PUMB_UserControls
{
    // A request about to be sent, or a reply just received (null when none came)
    public class FrameEventEventArgs : EventArgs
    {
        private L2PUMB_Frame m_Frame;

        public FrameEventEventArgs(L2PUMB_Frame Frame)
        {
            m_Frame = Frame;
        }

        public L2PUMB_Frame Frame
        {
            get { return m_Frame; }
        }
    }

    public class UpdateDeviceStatusEventArgs : EventArgs
    {
        public bool bOpened;

        public UpdateDeviceStatusEventArgs(bool bOpened)
        {
            this.bOpened = bOpened;
        }
    }
}
