using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalmeNo;
using TordeRen;
using Xunit;

namespace Tests
{
    // The MARWIS jobs: the configuration form and the device-specific panel
    public class MarwisJobTests
    {
        [Fact]
        public void B6_ConfigurationListsWritesAndForcesThePinWrite()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = BriterixJobTests.Connected(dev);
                Ui.Find<Button>(f, "btn_configuration").PerformClick();
                Form cfg = Application.OpenForms.OfType<Form_BRITERIX_ConfigurationParms>().Single();
                TextBox[] values = cfg.Controls.OfType<TextBox>().ToArray();
                // There is one row per parameter: the box, the force check box and the write
                // button share an index.
                Assert.Equal(39, values.Length);
                // 4711 is 0x1267, shown low byte first as 67 12.
                Assert.Equal("67 12", values[0].Text);               // Laufende Nummer 4711
                CheckBox[] force = cfg.Controls.OfType<CheckBox>().ToArray();
                Button[] write = cfg.Controls.OfType<Button>().ToArray();

                values[11].Text = "05";                             // Baudrate, a plain write
                write[11].PerformClick();
                Assert.Equal("05", values[11].Text);

                values[0].Text = "01 00";                           // protected: needs the PIN write
                write[0].PerformClick();
                // Without force, the protected write is refused and the box rereads the old value.
                Assert.Equal("67 12", values[0].Text);
                // With force checked, the write goes with the PIN and is taken.
                force[0].Checked = true;
                values[0].Text = "01 00";
                write[0].PerformClick();
                Assert.Equal("01 00", values[0].Text);

                // the write the device refuses reports failure
                BRITERIX.BRITERIX_ConfigurationParm parm = f.BRITERIX_devctrl.DeviceSpecificObject.AdjParms[1];
                parm.DataValue = new byte[] { 1, 2 };
                Assert.False(parm.WriteAdjParmValue(f.BRITERIX_devctrl.FrameControl, f.ToAddress(), f.FromAddress()));
                cfg.Close();
                f.Close();
            }
        }

        [Fact]
        public void B6_OtherDeviceClassIsNotSupported()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = BriterixJobTests.Connected(dev);
                Form_BRITERIX_ConfigurationParms cfg = null;
                // B001 is no MARWIS, so the constructor reports it and disposes the form; the box
                // is dismissed with OK.
                var msgs = Ui.Answering(() => cfg = new Form_BRITERIX_ConfigurationParms(f.BRITERIX_devctrl.FrameControl, new BRITERIX.BRITERIX_Address(0xB001), f.FromAddress()), DialogResult.OK);
                Assert.Equal(new[] { "Device not supported" }, msgs);
                Assert.True(cfg.IsDisposed);
                f.Close();
            }
        }

        [Fact]
        public void B8_MarwisPanelCommandsAndProfileFiles()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = BriterixJobTests.Connected(dev);
                Control panel = Ui.Descendants(f).OfType<Control_Marwis_BRITERIX>().Single();
                Func<string, string> click = name => { Ui.Find<Button>(panel, name).PerformClick(); Ui.Pump(100); return Ui.Decoded(f); };
                Assert.Contains("Test Mode Response", click("btn_testmode_on"));
                Assert.Contains("Test Mode Response", click("btn_suspend_on"));
                Assert.Contains("Profile 1", click("btn_read_adj_profile"));

                Ui.Find<ComboBox>(panel, "cb_cal_adj_profile").Text = "5";
                Ui.Find<TextBox>(panel, "tb_cal_duration").Text = "1";
                Ui.Find<TextBox>(panel, "tb_cal_adj_prof_Name").Text = "Snow";
                Assert.Contains("Calibration Start Response", click("btn_cal_adj_profile"));
                // This waits long enough for the calibration of duration 1 to report 100%.
                Ui.Pump(1200);
                Assert.Contains("Progress|100%", click("btn_cal_adj_profile_status"));
                Assert.Contains("Adjustment Profile BIN", click("btn_read_adj_profile_bin"));

                // read file saves profile 1, write file sends it to profile 3
                string adj = Path.Combine(dev.Dir, "p1.adj");
                Ui.Answering(() => click("btn_adj_read_file"), DialogResult.OK, Ui.Field<FileDialog>(panel, "saveFileDialog_ADJ"), adj);
                Assert.Equal(TestProfile(1), File.ReadAllBytes(adj));
                Ui.Find<ComboBox>(panel, "cb_read_adj_profile").Text = "3";
                var msgs = Ui.Answering(() => click("btn_adj_write_file"), DialogResult.OK, Ui.Field<FileDialog>(panel, "openFileDialog_ADJ"), adj);
                Assert.Equal(new[] { "Adjustment profile written to device successfully!" }, msgs);
                BRITERIX_Response_MARWIS read = (BRITERIX_Response_MARWIS)f.BRITERIX_devctrl.FrameControl.SendRawFrame(
                    BRITERIX_Request_MARWIS.Gen_ReadAdjProfileBin(f.ToAddress(), f.FromAddress(), 3), false);
                // Profile 3 now holds profile 1's bytes.
                Assert.Equal(TestProfile(1), read.AdjProfileDump);
                Ui.Find<ComboBox>(panel, "cb_read_adj_profile").Text = "11";
                msgs = Ui.Answering(() => click("btn_adj_write_file"), DialogResult.OK, Ui.Field<FileDialog>(panel, "openFileDialog_ADJ"), adj);
                // The write to profile 11 is refused and reported.
                Assert.Equal(new[] { "Writing Adjustment profile failed!" }, msgs);

                // a profile number the device lacks gives an error reply without a dump
                BRITERIX_Response_MARWIS r = (BRITERIX_Response_MARWIS)f.BRITERIX_devctrl.FrameControl.SendRawFrame(
                    BRITERIX_Request_MARWIS.Gen_ReadAdjProfileBin(f.ToAddress(), f.FromAddress(), 9), false);
                Assert.NotEqual(0, r.Status);
                Assert.Null(r.AdjProfileDump);
                f.Close();
            }
        }

        /// <summary>
        /// This gives 64 bytes starting at Id*16, so Id 1 gives 16 to 79. The byte cast wraps from
        /// Id 13 on.
        /// </summary>
        static byte[] TestProfile(int Id)
        {
            return Enumerable.Range(0, 64).Select(n => (byte)(Id * 16 + n)).ToArray();
        }
    }
}
