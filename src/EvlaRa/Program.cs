using System;
using System.Windows.Forms;

namespace EvlaRa
{
    static class Program
    {
        static int s_Exitcode = -1;

        [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new EvlaRa(OnFWUpdateStatus));
            return s_Exitcode;
        }

        static void OnFWUpdateStatus(object sender, FWUpdateStatusEventArgs e)
        {
            s_Exitcode = e.Exitcode;
            if (e.Finished && e.Close)
            {
                // This runs inside the worker's last call; the window refuses to close while the
                // worker lives, so closing is tried until it has ended.
                EvlaRa Form = (EvlaRa)sender;
                Timer CloseTimer = new Timer();
                CloseTimer.Interval = 100;
                CloseTimer.Tick += (s, a) => Form.Close();
                CloseTimer.Start();
            }
        }
    }
}
