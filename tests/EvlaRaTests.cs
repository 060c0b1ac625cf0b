using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    // The updater run as its user runs it: a process with arguments and an exit code
    public class EvlaRaTests
    {
        static Process Start(string Args, bool Errors = false)
        {
            // Standard error is redirected only when the caller reads it, because an unread
            // redirected pipe can fill up and stall the process.
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(StandIn.Root, "bin", "EvlaRa.exe") + " " + Args) { UseShellExecute = false, RedirectStandardError = Errors };
            return Process.Start(psi);
        }

        static int Run(string Args)
        {
            Process p = Start(Args);
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }

        [Fact]
        public void E1_UpdatesTheDeviceAndExitsWithZero()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                byte[] image = TestImage.Data(1000);
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.hex.bin"), image, 0x22);
                // The arguments are port, baud rate, hex address and image file, then flags such
                // as -r and -f.
                Assert.Equal(0, Run(dev.Port + " 19200 A001 " + file + " -r"));
                Assert.Equal(image, File.ReadAllBytes(dev.FwOut));
            }
        }

        [Fact]
        public void E1_ErrorCodes()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.bin.img"), TestImage.Data(100), 0x21);
                // Exit code 2 means the file is missing or empty, and 4 means the port cannot be
                // opened.
                Assert.Equal(2, Run(dev.Port + " 19200 A001 " + Path.Combine(dev.Dir, "missing.bin")));
                File.WriteAllBytes(Path.Combine(dev.Dir, "empty.bin"), new byte[0]);
                Assert.Equal(2, Run(dev.Port + " 19200 A001 " + Path.Combine(dev.Dir, "empty.bin")));
                Assert.Equal(4, Run(Path.Combine(dev.Dir, "noport") + " 19200 A001 " + file));
                // the device refuses an image whose CRC field is wrong
                byte[] refused = File.ReadAllBytes(file);
                // Flipping byte 28 spoils the CRC field; the device refuses the image and the exit
                // code is 6.
                refused[28] ^= 0xFF;
                File.WriteAllBytes(file + ".crc", refused);
                Assert.Equal(6, Run(dev.Port + " 19200 A001 " + file + ".crc"));
                // While paused the device does not answer the init; -f does not skip the init, so
                // the exit code is 5.
                dev.Pause();
                Assert.Equal(5, Run(dev.Port + " 19200 A001 " + file + " -f"));
            }
            // a reply that breaks off after its header fails the init too
            using (StandIn dev = StandIn.Briterix("--header-only"))
            {
                string file = TestImage.Write(Path.Combine(dev.Dir, "fw.bin.img"), TestImage.Data(100), 0x21);
                Assert.Equal(5, Run(dev.Port + " 19200 A001 " + file));
            }
        }

        [Fact]
        public void E2_WrongArgumentsGiveOne()
        {
            Assert.Equal(1, Run(""));
            // an address that is no hex number, without an exception
            Process p = Start("/dev/null 19200 XYZ fw.bin", true);
            // All of standard error is read before waiting, or a full pipe could block the exit.
            string err = p.StandardError.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(1, p.ExitCode);
            Assert.DoesNotContain("Exception", err);
        }

        [Fact]
        public void E3_ClosingTheWindowAbortsWithSeven()
        {
            using (StandIn dev = StandIn.Briterix())
            {
                // Two million bytes keep the transfer running past the three-second sleep, so the
                // close lands mid-update.
                string file = TestImage.Write(Path.Combine(dev.Dir, "big.img"), TestImage.Data(2000000), 0x22);
                Process p = Start(dev.Port + " 19200 A001 " + file);
                Thread.Sleep(3000);
                Process.Start("python3", Path.Combine(StandIn.Root, "tests", "closewindow.py") + " EvlaRa").WaitForExit();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(7, p.ExitCode);
            }
        }
    }
}
