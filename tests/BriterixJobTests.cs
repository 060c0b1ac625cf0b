using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TordeRen;
using Xunit;

namespace Tests
{
    // The main window's BRITERIX jobs against stubs/briterix_device.py (a MARWIS at A001)
    public class BriterixJobTests
    {
        // B1: the port is chosen and opened; the dialog is enabled and the device object follows To
        public static Form1 Connected(StandIn dev)
        {
            // This reuses the L2P start-up, which shows the form and pumps its messages before the
            // protocol switch.
            Form1 f = L2PJobTests.Open();
            Ui.Find<RadioButton>(f, "rb_briterix").PerformClick();
            Ui.Find<ComboBox>(f.BRITERIX_devctrl, "cb_ports").Text = dev.Port;
            Ui.Find<Button>(f.BRITERIX_devctrl, "btn_devopen").PerformClick();
            // A null FrameControl means the port did not open, so the test fails here rather than
            // later on a null reference.
            Assert.NotNull(f.BRITERIX_devctrl.FrameControl);
            return f;
        }

        static Control Dialog(Form1 f)
        {
            // The predefined command buttons sit in the panel that holds this group, so searches
            // start from its parent.
            return Ui.Find<GroupBox>(f, "gp_predef_commands").Parent;
        }

        static string Click(Control root, string Button)
        {
            Ui.Find<Button>(root, Button).PerformClick();
            // The pause lets the reply arrive and be decoded on the UI thread before the decoded
            // text is read.
            Ui.Pump(100);
            return Ui.Decoded((Form)root.FindForm());
        }

        [Fact]
        public void B1_B3_ConnectsAndRunsPredefinedCommands()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = Connected(dev);
                Control dlg = Dialog(f);
                Assert.IsType<JalmeNo.Device_MARWIS_BRITERIX>(f.BRITERIX_devctrl.DeviceSpecificObject);
                // The reply swaps the addresses: it comes from the device at A001 and goes to the
                // tool at F001.
                Assert.Contains("Status Frame Response|Status|0|OK|From|A001|To|F001", Click(dlg, "btn_sendstatus"));
                Assert.Contains("Reset Response", Click(dlg, "btn_reset"));

                Click(dlg, "btn_readavailabelchannels");
                Assert.Equal(new[] { "100", "110", "900" }, Ui.Find<ComboBox>(dlg, "cb_channels").Items.Cast<string>().ToArray());
                Assert.Contains("|F32|", Click(dlg, "btn_readchannel"));
                Assert.Contains("Surface Temp", Click(dlg, "btn_readinfo"));

                ComboBox info = Ui.Find<ComboBox>(dlg, "cb_devInfo");
                // Each entry matches the cb_devInfo item at the same index, so reordering those
                // items breaks this loop.
                string[] expect = { "MARWIS", "MARWIS stand-in", "HW-Version|18", "Laufende Nummer|4711", "Bootloader Version|19" };
                for (int i = 0; i < expect.Length; i++)
                {
                    info.SelectedIndex = i;
                    Assert.Contains(expect[i], Click(dlg, "btn_devinfo"));
                }
                Assert.Contains("HW Version|18|SW Version|33", Click(dlg, "btn_fwVersion"));

                // a channel the device lacks gives its error status
                Ui.Find<ComboBox>(dlg, "cb_channels").Text = "5";
                string decoded = Click(dlg, "btn_readchannel");
                Assert.Contains("ungültiger Kanal", decoded);
                // a number above 65535 is no channel and sends nothing
                Ui.Find<ComboBox>(dlg, "cb_channels").Text = "70000";
                // The decoded text stays as it was, which shows that no frame went out for 70000.
                Assert.Equal(decoded, Click(dlg, "btn_readchannel"));
                f.Close();
            }
        }

        [Fact]
        public void B2_RawFrameWithAddresses()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = Connected(dev);
                Control panel = Ui.Field<Control>(f, "m_BRITERIX_UsrCtrl_RawFrame");
                Ui.Find<TextBox>(panel, "tb_command").Text = "2D";
                Ui.Find<TextBox>(panel, "tb_version").Text = "1";
                // The version needs two hex digits, so "1" and "1 " leave the frame empty.
                Assert.Equal("", Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Ui.Find<TextBox>(panel, "tb_version").Text = "1 ";
                Assert.Equal("", Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Ui.Find<TextBox>(panel, "tb_version").Text = "10";
                string noPayload = Ui.Find<TextBox>(f, "tb_rawframe").Text;
                // A001 and F001 appear low byte first, as 01 A0 01 F0.
                Assert.StartsWith("01 10 01 A0 01 F0 02 02 2D 10 03", noPayload);
                Ui.Find<TextBox>(panel, "tb_payload").Text = "100";
                // A payload with an odd number of digits is not taken, so the last good frame
                // stays.
                Assert.Equal(noPayload, Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Ui.Find<TextBox>(panel, "tb_payload").Text = "10";
                // One payload byte raises the field after the addresses from 02 to 03.
                Assert.StartsWith("01 10 01 A0 01 F0 03 02 2D 10 10 03", Ui.Find<TextBox>(f, "tb_rawframe").Text);
                Assert.Equal("0F", Ui.Find<TextBox>(f, "tb_rawframe_len").Text);
                Assert.Contains("Device Name|MARWIS", Click(panel, "btn_send"));

                // a typed raw frame is parsed back into the fields
                Ui.Find<TextBox>(f, "tb_rawframe").Text = Utilities.Utils.ByteArrayToString(BRITERIX.BRITERIX_Request.Gen_ResetRequest(new BRITERIX.BRITERIX_Address(0xA001), new BRITERIX.BRITERIX_Address(0xF001)).RawFrame);
                Assert.Equal("25", Ui.Find<TextBox>(panel, "tb_command").Text);
                f.Close();
            }
        }

        [Fact]
        public void B3_NoReplyWithinTheTimeoutLeavesNoResponse()
        {
            using (StandIn dev = StandIn.Briterix("--addr A002"))
            {
                Form1 f = Connected(dev);
                Assert.Null(f.SendRawFrameBRITERIX(BRITERIX.BRITERIX_Request.Gen_StatusRequest(f.ToAddress(), f.FromAddress())));
                f.Close();
            }
            // nor does a reply that breaks off after its header
            using (StandIn dev = StandIn.Briterix("--header-only"))
            {
                Form1 f = Connected(dev);
                BRITERIX.BRITERIX_Request status = BRITERIX.BRITERIX_Request.Gen_StatusRequest(f.ToAddress(), f.FromAddress());
                // The send runs on a pool thread, so a hang fails the 5 s wait instead of freezing
                // the test.
                var send = System.Threading.Tasks.Task.Run(() => f.BRITERIX_devctrl.FrameControl.SendRawFrame(status, false));
                Assert.True(send.Wait(5000));
                Assert.Null(send.Result);
                f.Close();
            }
        }

        [Fact]
        public void B4_PollWindowShowsValuesAndDashesWithoutReply()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = Connected(dev);
                Ui.Find<Button>(f, "btn_polldata").PerformClick();
                Form_PollChannels poll = Application.OpenForms.OfType<Form_PollChannels>().Single();
                Button add = Ui.Find<Button>(poll, "btn_add");
                for (int i = 0; i < 12; i++)
                    add.PerformClick();
                // Twelve clicks give ten rows because adding stops at ten.
                Assert.Equal(10, poll.Controls.OfType<UserControl_PollChannel>().Count());
                Ui.Find<Button>(poll, "btn_remove").PerformClick();
                UserControl_PollChannel row = poll.Controls.OfType<UserControl_PollChannel>().First();
                TextBox channel = row.Controls.OfType<TextBox>().First();
                channel.Focus();
                // An out-of-range channel comes first, so the row has to recover when a valid one
                // follows.
                channel.Text = "70000";
                channel.Text = "110";
                // The name comes padded with NUL characters.
                Assert.Equal("Water Film", row.Controls.OfType<Label>().ElementAt(1).Text.TrimEnd('\0'));
                // the decoded reply leaves the focus in the box the user types in
                Ui.Pump(200);
                Assert.True(channel.Focused);
                Ui.Find<ComboBox>(poll, "cb_interval").SelectedIndex = 1;
                TextBox[] boxes = row.Controls.OfType<TextBox>().ToArray();
                // Interval index 1 starts polling, and the last box ends in "ms" once a reply has
                // been timed.
                Ui.WaitFor(() => boxes[4].Text.EndsWith("ms") ? "" : null);
                Assert.Equal("OK", boxes[3].Text);
                Assert.StartsWith("0x", boxes[2].Text);
                dev.Pause();
                Ui.WaitFor(() => boxes[1].Text == "---" ? "" : null);
                poll.Close();
                f.Close();
            }
        }

        [Fact]
        public void B5_MonitorSendsVAndTypedLines()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = Connected(dev);
                Ui.Find<Button>(f, "btn_monitor").PerformClick();
                CommandMonitor mon = Application.OpenForms.OfType<CommandMonitor>().Single();
                RichTextBox rtb = Ui.Find<RichTextBox>(mon, "rtb_monitor");
                Assert.StartsWith("MARWIS stand-in, SW 2.1", rtb.Text);
                // T and Enter as the keyboard gives them: key down, its character, key up
                System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                foreach (var key in new[] { Tuple.Create(Keys.T, 'T'), Tuple.Create(Keys.Enter, '\r') })
                    foreach (int msg in new[] { 0x100, 0x102, 0x101 })
                        wndProc.Invoke(rtb, new object[] { Message.Create(rtb.Handle, msg, (IntPtr)(msg == 0x102 ? key.Item2 : (int)key.Item1), IntPtr.Zero) });
                Assert.Equal("T", rtb.Lines[1]);
                Assert.StartsWith("uptime", rtb.Lines[2]);
                mon.Close();
                f.Close();
            }
        }

        [Fact]
        public void B7_FirmwareUpdateWithRebootAndForce()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                Form1 f = Connected(dev);
                Control dlg = Dialog(f);
                Ui.Find<CheckBox>(dlg, "cb_fwupdate_reboot").Checked = true;
                Ui.Find<CheckBox>(dlg, "cb_fwupdate_force").Checked = true;
                byte[] image = TestImage.Data(1000);
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.img"), image, 0x22);
                var msgs = Ui.Answering(() =>
                {
                    Ui.Find<Button>(dlg, "btn_fwupdate").PerformClick();
                    // The button is enabled again when the update ends, and 30 s bounds the wait.
                    Ui.WaitFor(() => Ui.Find<Button>(dlg, "btn_fwupdate").Enabled ? "" : null, 30000);
                }, DialogResult.Yes, Ui.Field<FileDialog>(dlg, "openFileDialog1"), file);
                Assert.StartsWith("ProjectNumber\t= 660", msgs[0]);
                Assert.StartsWith("Firmware updated sucessfully", msgs[1]);
                Assert.Equal(image, File.ReadAllBytes(dev.FwOut));
                // The progress bar goes back to zero after a finished update.
                Assert.Equal(0, Ui.Find<ProgressBar>(dlg, "pb_fwupdate").Value);

                // an empty file is reported as invalid and the dialog comes back
                File.WriteAllBytes(file, new byte[0]);
                msgs = Ui.Answering(() =>
                {
                    Ui.Find<Button>(dlg, "btn_fwupdate").PerformClick();
                    Ui.WaitFor(() => Ui.Find<Button>(dlg, "btn_fwupdate").Enabled ? "" : null, 10000);
                }, DialogResult.OK, Ui.Field<FileDialog>(dlg, "openFileDialog1"), file);
                Assert.Equal(new[] { "Invalid FW-File!" }, msgs);
                f.Close();
            }
        }
    }
}
