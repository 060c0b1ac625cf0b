using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TordeRen;
using Xunit;

namespace Tests
{
    // The main window's L2P jobs against stubs/l2p_device.py
    public class L2PJobTests
    {
        /// <summary>
        /// This shows the form and pumps its messages, so the load handlers run and the scanner
        /// thread starts.
        /// </summary>
        public static Form1 Open()
        {
            Form1 f = new Form1();
            f.Show();
            Ui.Pump(200);
            return f;
        }

        // L1: the scanner finds the device, Connect opens it and enables the L2P dialog
        public static Form1 Connected(StandIn dev, string Name = "T660")
        {
            Form1 f = Open();
            Button open = Ui.Find<Button>(f.L2P_devctrl, "btn_devopen");
            // The scanner runs on its own thread, and Connect is enabled only once it has found a
            // device.
            Ui.WaitFor(() => open.Enabled ? "" : null);
            Assert.Equal(Name, Ui.Find<ComboBox>(f.L2P_devctrl, "cb_usbdevices").Text);
            open.PerformClick();
            Assert.Equal("Disconnect", open.Text);
            return f;
        }

        static string Click(Form1 f, string Button)
        {
            Ui.Find<Button>(f, Button).PerformClick();
            Ui.Pump(100);
            return Ui.Decoded(f);
        }

        [Fact]
        public void T1_StartsAndSwitchesProtocol()
        {
            Form1 f = Open();
            Assert.Equal("L2P - Frame Generator", f.Text);
            RadioButton briterix = Ui.Find<RadioButton>(f, "rb_briterix");
            briterix.PerformClick();
            Assert.True(f.BRITERIX_devctrl.Visible);
            Assert.False(f.L2P_devctrl.Visible);
            Ui.Find<RadioButton>(f, "rb_l2p").PerformClick();
            Assert.True(f.L2P_devctrl.Visible);
            f.Close();

            // the device panel disposed as any control is stops its scanner
            f = Open();
            System.Threading.Thread scanner = Ui.Field<System.Threading.Thread>(f.L2P_devctrl, "m_DetectThread");
            Control panel = f.L2P_devctrl;
            // Disposing the panel itself, not closing the form, checks that disposal alone ends
            // the scanner within 5 s.
            panel.Dispose();
            Assert.True(scanner.Join(5000));
            f.Close();
        }

        [Fact]
        public void L1_L3_ConnectsAndRunsPredefinedCommands()
        {
            using (StandIn dev = StandIn.L2P())
            {
                Form1 f = Connected(dev);
                // Buttons are found from the form, but the channel and info combos are found from
                // this button's parent.
                Control dlg = Ui.Find<Button>(f, "btn_sendstatus").Parent;
                Assert.True(Ui.Find<Button>(f, "btn_sendstatus").Enabled);
                Assert.Contains("Status Frame Response", Click(f, "btn_sendstatus"));
                Assert.StartsWith("01 10 00 00 00 00 04 02 26 10 00", Ui.Find<TextBox>(f, "tb_rawrecvframe").Text);

                // the list fills the channel box, whose first entry is then read
                Assert.Contains("Get Channel Data Response", Click(f, "btn_readavailabelchannels"));
                ComboBox channels = Ui.Find<ComboBox>(dlg, "cb_channels");
                Assert.Equal(new[] { "1", "2" }, channels.Items.Cast<string>().ToArray());
                Assert.Contains("F32", Click(f, "btn_readchannel"));
                Assert.Contains("Temperature", Click(f, "btn_readinfo"));

                Ui.Find<ComboBox>(dlg, "cb_devInfo").SelectedIndex = 1;
                Assert.Contains("00:1B:23:45:67:89", Click(f, "btn_devinfo"));
                Assert.Contains("Reset Response", Click(f, "btn_reset"));
                Assert.Contains("|0|OK", Click(f, "btn_testcommand"));

                // the read interval repeats D
                Ui.Find<TextBox>(f, "tb_rawrecvframe").Text = "";
                Ui.Find<ComboBox>(dlg, "cb_readinterval").SelectedIndex = 1;
                Ui.WaitFor(() => Ui.Find<TextBox>(f, "tb_rawrecvframe").Text.Contains(" 23 10 ") ? "" : null, 5000);
                f.Close();
            }
        }

        [Fact]
        public void L1_DeviceWithoutOwnDeviceObjectConnects()
        {
            using (StandIn dev = StandIn.L2P("--pid 0610"))
            {
                Form1 f = Connected(dev, "T610");
                Assert.Contains("Status Frame Response", Click(f, "btn_sendstatus"));

                // Disconnect after a further scan pass closes the connection that was opened
                LowLevelUSB.USBConnection opened = Ui.Field<LowLevelUSB.USBConnection>(f.L2P_devctrl.FrameControl, "m_UsbConnection");
                Ui.Pump(1500);
                Ui.Find<Button>(f.L2P_devctrl, "btn_devopen").PerformClick();
                Assert.False(opened.IsOpen());

                // the scanner also finds the device by its product id
                System.Collections.Generic.List<LowLevelUSB.USBConnection> found;
                // The product id comes first, then the vendor id.
                Assert.True(new LowLevelUSB.LowLevelUSBScanner().ScanDevices(out found, 0x0610, 0x23D1));
                f.Close();
            }
        }

        [Fact]
        public void L1_UnpluggingAnOpenDeviceClosesIt()
        {
            using (StandIn dev = StandIn.L2P("--unplug-after 4"))
            {
                Form1 f = Connected(dev);
                Button status = Ui.Find<Button>(f, "btn_sendstatus");
                Assert.True(status.Enabled);
                // WaitFor stops on a non-null result; here it waits until the unplug disables the
                // status button.
                Ui.WaitFor(() => status.Enabled ? null : "", 10000);
                Assert.Equal("Connect", Ui.Find<Button>(f.L2P_devctrl, "btn_devopen").Text);
                f.Close();
            }
        }

        [Fact]
        public void L2_RawFrameIsBuiltAndSent()
        {
            using (StandIn dev = StandIn.L2P())
            {
                Form1 f = Connected(dev);
                Control panel = Ui.Field<Control>(f, "m_L2P_UsrCtrl_RawFrame");
                Ui.Find<TextBox>(panel, "tb_command").Text = "26";
                Ui.Find<TextBox>(panel, "tb_version").Text = "10";
                // 0E is the length in hex: 14 bytes with no payload.
                Assert.StartsWith("01 10 00 00 00 00 02 02 26 10 03", Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Assert.Equal("0E", Ui.Find<TextBox>(f, "tb_rawframe_len").Text);
                Ui.Find<Button>(panel, "btn_send").PerformClick();
                Assert.Contains("Status Frame Response", Ui.Decoded(f));
                // 10 in hex means the reply is 16 bytes.
                Assert.Equal("10", Ui.Find<TextBox>(f, "tb_rawrecvframe_len").Text);

                // a payload typed key by key, each at the caret
                TextBox payload = Ui.Find<TextBox>(panel, "tb_payload");
                foreach (char c in "A1B2C3D4")
                    payload.SelectedText = c.ToString();
                Assert.Equal("A1 B2 C3 D4", payload.Text);
                Assert.Contains(" 26 10 A1 B2 C3 D4 03 ", Ui.Find<TextBox>(f, "tb_rawframe").Text);

                // a version that is no hex number builds nothing, nor does a typed frame with a typo
                Ui.Find<TextBox>(panel, "tb_version").Text = "1 ";
                // A trailing space makes the version no hex number, so no frame is built.
                Assert.Equal("", Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Ui.Find<TextBox>(f, "tb_rawframe").Text = "01 10 00 00 00 00 02 02 26 10 03 FE 2A 0G";
                // 0G is no hex byte, so the typed frame is not parsed and the fields keep their
                // text.
                Assert.Equal("1 ", Ui.Find<TextBox>(panel, "tb_version").Text);
                f.Close();
            }
        }

        [Fact]
        public void L4_AdjustmentListsAndWritesValues()
        {
            using (StandIn dev = StandIn.L2P())
            {
                Form1 f = Connected(dev);
                Ui.Find<Button>(f, "btn_adjustment").PerformClick();
                Form adj = Application.OpenForms.OfType<JalmeNo.Form_L2P_ConfigurationParms>().Single();
                TextBox[] values = adj.Controls.OfType<TextBox>().ToArray();
                // There is one text box per parameter, and the button at the same index writes it;
                // reopening the form reads the values back from the device.
                Assert.Equal(new[] { "0", "1.0", "4" }, values.Select(t => t.Text).ToArray());
                values[2].Text = "7";
                adj.Controls.OfType<Button>().ElementAt(2).PerformClick();
                adj.Close();
                Ui.Find<Button>(f, "btn_adjustment").PerformClick();
                adj = Application.OpenForms.OfType<JalmeNo.Form_L2P_ConfigurationParms>().Single();
                Assert.Equal("7", adj.Controls.OfType<TextBox>().ElementAt(2).Text);

                // text that is no number keeps the value
                adj.Controls.OfType<TextBox>().ElementAt(2).Text = "x";
                adj.Controls.OfType<Button>().ElementAt(2).PerformClick();
                Assert.Equal("7", adj.Controls.OfType<TextBox>().ElementAt(2).Text);
                adj.Close();
                f.Close();
            }
        }

        [Fact]
        public void L4_DeviceWithoutParametersIsNotSupported()
        {
            using (StandIn dev = StandIn.L2P("--no-adjust"))
            {
                Form1 f = Connected(dev);
                var msgs = Ui.Answering(() => Ui.Find<Button>(f, "btn_adjustment").PerformClick(), DialogResult.OK);
                Assert.Equal(new[] { "Device not supported" }, msgs);
                f.Close();
            }
        }

        [Fact]
        public void L5_FirmwareUpdateAndInvalidFile()
        {
            using (StandIn dev = StandIn.L2P())
            {
                Form1 f = Connected(dev);
                Button update = Ui.Find<Button>(f, "btn_fwupdate");
                // The file dialog is a field of the button's grandparent.
                FileDialog dialog = Ui.Field<FileDialog>(update.Parent.Parent, "openFileDialog1");
                byte[] image = TestImage.Data(700);
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.img"), image, 0x22);
                var msgs = Ui.Answering(() =>
                {
                    update.PerformClick();
                    Ui.WaitFor(() => update.Enabled ? "" : null, 30000);
                }, DialogResult.Yes, dialog, file);
                // The first message shows the image header before the Yes, and the second gives
                // the result.
                Assert.StartsWith("ProjectNumber\t= 660", msgs[0]);
                Assert.Equal("Firmware updated sucessfully", msgs[1]);
                Assert.Equal(image, File.ReadAllBytes(dev.FwOut));

                // the device refuses an image whose CRC field is wrong
                byte[] refused = File.ReadAllBytes(file);
                refused[28] ^= 0xFF;
                File.WriteAllBytes(file, refused);
                msgs = Ui.Answering(() =>
                {
                    update.PerformClick();
                    Ui.WaitFor(() => update.Enabled ? "" : null, 30000);
                }, DialogResult.Yes, dialog, file);
                // The header message is skipped, and status 129 is the device's refusal.
                Assert.Equal(new[] { "TX error. L2P_Status:129", "Firmware donwload failed" }, msgs.Skip(1).ToArray());

                // an invalid file is reported and the dialog comes back
                File.WriteAllBytes(file, new byte[] { 8, 0, 0, 0, 1, 2 });
                msgs = Ui.Answering(() =>
                {
                    update.PerformClick();
                    Ui.WaitFor(() => update.Enabled ? "" : null, 10000);
                }, DialogResult.OK, dialog, file);
                Assert.Equal(new[] { "Invalid FW-File!" }, msgs);
                f.Close();
            }
        }

        [Fact]
        public void L5_WaitingForARunningUpdateDoesNotAbortIt()
        {
            using (StandIn dev = StandIn.L2P())
            {
                Form1 f = Connected(dev);
                byte[] image = TestImage.Data(700);
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.img"), image, 0x22);
                Form_FirmwareUpdate fw = new Form_FirmwareUpdate(f, file, null, null, (p, finished) => { }, L2PUMB_Common.L2PUMB_Protocol.Protocol_L2P);
                fw.Show();
                fw.Start();
                // the update sleeps and waits for replies and dialogs, and is running all the while
                System.Threading.Thread wait = new System.Threading.Thread(() => fw.WaitForFinished(30000));
                wait.Start();
                // This is done when the waiting thread ends, and the wait must not cut the update
                // short.
                var msgs = Ui.Answering(() => Ui.WaitFor(() => wait.IsAlive ? null : "", 30000), DialogResult.Yes);
                Assert.Equal("Firmware updated sucessfully", msgs.Last());
                Assert.Equal(image, File.ReadAllBytes(dev.FwOut));
                fw.Close();
                f.Close();
            }
        }
    }
}
