using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace MxLBPTests
{
    /// <summary>
    /// Links two pseudo-terminals with socat and starts the board's stand-in on one end; the tool
    /// runs on the other.
    /// </summary>
    public class BoardFixture : IDisposable
    {
        readonly string _folder = Directory.CreateTempSubdirectory("mxlbp").FullName;
        readonly Process _socat;
        readonly Process _stub;

        public string Port
        {
            get { return Path.Combine(_folder, "ttyLBP"); }
        }

        public BoardFixture()
        {
            string mcu = Path.Combine(_folder, "ttyMCU");
            // raw and echo=0 pass bytes unchanged and stop the pty from echoing the 4-byte request
            // back, which the tool would otherwise read as its reply.
            _socat = Process.Start("socat", "pty,raw,echo=0,link=" + mcu + " pty,raw,echo=0,link=" + Port);
            // The stub and the tool can only open the ports once socat has created both links;
            // this waits up to 10 seconds for them.
            SpinWait.SpinUntil(() => File.Exists(mcu) && File.Exists(Port), 10000);
            _stub = Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "McuStub.dll") + " " + mcu);
            SpinWait.SpinUntil(() => EndToEndTests.Run(Port, "-c 8", out _).Contains("1.2.3"), 30000);
        }

        public void Dispose()
        {
            // Kill(true) ends each whole process tree: the stub first, then socat, and the folder
            // with its links is removed last.
            _stub.Kill(true);
            _socat.Kill(true);
            Directory.Delete(_folder, true);
        }
    }

    public class EndToEndTests : IClassFixture<BoardFixture>
    {
        readonly BoardFixture _board;

        public EndToEndTests(BoardFixture board)
        {
            _board = board;
        }

        /// <summary>
        /// Runs the built tool as its own process, since it ends through Environment.Exit.
        /// </summary>
        public static string Run(string port, string args, out int exitCode)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "mx-lanbypass-ctl_csharp.dll") + " " + args);
            start.RedirectStandardOutput = true;
            start.Environment["MXLBP_PORT"] = port;
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full stdout pipe can't block
                // the child while the test waits on it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output.Trim();
            }
        }

        /// <summary>
        /// Every run prints exactly the expected text; a set is followed by a plain read. A printed
        /// error ends with exit status 1, anything else with 0.
        /// </summary>
        [Theory]
        [InlineData("Current Relay Mode is By Pass.", "-c 0 -m 2", "-c 0")]
        [InlineData("Current WDT Reset Mode is Reset.", "-c 1 -m 1")]
        [InlineData("Current WDT Relay Mode is Disconnect.", "-c 2 -m 1")]
        [InlineData("Current App WDT Mode is Enable.\nCurrent App WDT Timeout is 30 sec", "-c 3 -m 1 -t 30", "-c 3")]
        [InlineData("Current App WDT Mode is Disable.", "-c 3 -m 0")]
        [InlineData("Send App WDT Kick.", "-c 4")]
        [InlineData("Current App WDT Reset Mode is Reset.", "-c 5 -m 1")]
        [InlineData("Current App WDT Relay Mode is By Pass.", "-c 6 -m 2")]
        [InlineData("Current Power Off Relay Mode is Disconnect.", "-c 7 -m 0", "-c 7")]
        [InlineData("Current Power Off Relay Mode is By Pass.", "-c 7 -m 1")]
        [InlineData("[ERROR] Mode must be 0:Disconnect/ 1:ByPass", "-c 7 -m 2")]
        [InlineData("MCU Firmware Version is 1.2.3", "-c 8")]
        [InlineData("[ERROR] Wrong action!", "-c 9")]
        [InlineData("[ERROR] Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass", "-c 0 -m 5")]
        public void CommandPrints(string expected, params string[] runs)
        {
            foreach (string args in runs)
            {
                int exitCode;
                Assert.Equal(expected, Run(_board.Port, args, out exitCode));
                Assert.Equal(expected.StartsWith("[ERROR]") ? 1 : 0, exitCode);
            }
        }

        /// <summary>
        /// A parse error fails; a help or version request does not.
        /// </summary>
        [Theory]
        [InlineData(1, "-c x")]
        [InlineData(0, "--help")]
        [InlineData(0, "--version")]
        public void ParseErrorFails(int expected, string args)
        {
            int exitCode;
            Run(_board.Port, args, out exitCode);
            Assert.Equal(expected, exitCode);
        }

        [Fact]
        public void MissingPortFails()
        {
            int exitCode;
            // Opening a path that doesn't exist fails, so RealMCU returns no data, the relay-mode
            // getter fails and the tool prints the error and exits with status 1.
            Assert.Equal("[ERROR] Get Relay Mode fail", Run(Path.Combine(Path.GetTempPath(), "no-such-port"), "-c 0", out exitCode));
            Assert.Equal(1, exitCode);
        }
    }
}
