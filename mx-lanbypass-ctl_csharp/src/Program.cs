/*
 * Reads or changes one setting of a LAN bypass controller from the command line and prints the
 * state the device reports back. Main parses the -c, -m and -t options into Options and checks
 * that the command index is 0 to 8. It then calls DoAction, which only reads when the mode is -1,
 * or writes a checked mode and reads it back. DoAction passes the read value to ShowLBPMessage,
 * which prints it. Every action goes through the single static _mxLBPLib instance. A library call
 * that returns the failure code, or a mode outside the command's range, ends the process through
 * ExitProcess with exit status 1.
 */
using System;
using System.Collections.Generic;
using CommandLine;
using CommandLine.Text;
using MxLBPLibrary;

namespace mx_lanbypass_ctl_csharp
{
    class Program
    {
        /// <summary>
        /// The values are the -c command indexes. Main's range check assumes RELAYMODE is the
        /// lowest value and CHECKMCUFIRMWAREVERSION the highest, so a command added past 8 also
        /// needs that check widened.
        /// </summary>
        enum Uart_Command
        {
            RELAYMODE = 0,
            WDTRESETMODE = 1,
            WDTRELAYMODE = 2,
            APPWDTMODE = 3,
            APPWDTKICK = 4,
            APPWDTRESETMODE = 5,
            APPWDTRELAYMODE = 6,
            POWEROFFRELAYMODE = 7,
            CHECKMCUFIRMWAREVERSION = 8
        };

        /// <summary>
        /// DoAction counts a library call as failed only when it returns exactly this value; any
        /// other return value counts as success.
        /// </summary>
        const int MX_LBP_FAIL = 1;

        /// <summary>
        /// Turns a command index and the status read back from the device into a console line. For
        /// most commands 0 and 1 have named meanings, and any other value falls to the default
        /// branch. For example, a relay status of 2 and one of 7 both print "By Pass". The timeout
        /// is printed only for an enabled App WDT, the version only for command 8, and an unknown
        /// command prints nothing.
        /// </summary>
        static void ShowLBPMessage(int command, int status, int timeout, string version)
        {
            switch (command)
            {
                case (int)Uart_Command.RELAYMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current Relay Mode is Connect.");
                            break;
                        case 1:
                            System.Console.WriteLine("Current Relay Mode is Disconnect.");
                            break;
                        default:
                            // Catches 2 and any unexpected status, so an out-of-range device value
                            // still prints as By Pass.
                            System.Console.WriteLine("Current Relay Mode is By Pass.");
                            break;
                    }
                    break;
                case (int)Uart_Command.WDTRESETMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current WDT Reset Mode is Not Reset.");
                            break;
                        default:
                            System.Console.WriteLine("Current WDT Reset Mode is Reset.");
                            break;
                    }
                    break;
                case (int)Uart_Command.WDTRELAYMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current WDT Relay Mode is Connect.");
                            break;
                        case 1:
                            System.Console.WriteLine("Current WDT Relay Mode is Disconnect.");
                            break;
                        default:
                            System.Console.WriteLine("Current WDT Relay Mode is By Pass.");
                            break;
                    }
                    break;
                case (int)Uart_Command.APPWDTMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current App WDT Mode is Disable.");
                            break;
                        default:
                            System.Console.WriteLine("Current App WDT Mode is Enable.");
                            // This is the timeout that GetAppWDTMode wrote back into DoAction's
                            // timeout variable, not necessarily the -t argument.
                            System.Console.WriteLine("Current App WDT Timeout is " + timeout + " sec");
                            break;
                    }
                    break;
                case (int)Uart_Command.APPWDTKICK:
                    // Printed with no status check, because the kick has no value to read back.
                    System.Console.WriteLine("Send App WDT Kick.\n");
                    break;
                case (int)Uart_Command.APPWDTRESETMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current App WDT Reset Mode is Not Reset.");
                            break;
                        default:
                            System.Console.WriteLine("Current App WDT Reset Mode is Reset.");
                            break;
                    }
                    break;
                case (int)Uart_Command.APPWDTRELAYMODE:
                    switch (status)
                    {
                        case 0:
                            System.Console.WriteLine("Current App WDT Relay Mode is Connect.");
                            break;
                        case 1:
                            System.Console.WriteLine("Current App WDT Relay Mode is Disconnect.");
                            break;
                        default:
                            System.Console.WriteLine("Current App WDT Relay Mode is By Pass.");
                            break;
                    }
                    break;
                case (int)Uart_Command.POWEROFFRELAYMODE:
                    switch (status)
                    {
                        case 0:
                            // The status here is already shifted down by one in DoAction, so 0 is
                            // the device's value 1.
                            System.Console.WriteLine("Current Power Off Relay Mode is Disconnect.");
                            break;
                        default:
                            System.Console.WriteLine("Current Power Off Relay Mode is By Pass.");
                            break;
                    }
                    break;
                case (int)Uart_Command.CHECKMCUFIRMWAREVERSION:
                    System.Console.WriteLine("MCU Firmware Version is " + version + "\n");
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Callers in DoAction and Main rely on this never returning: on failure nothing after the
        /// call runs, and ShowLBPMessage is not reached.
        /// </summary>
        static void ExitProcess(string item)
        {
            System.Console.WriteLine("[ERROR] " + item);
            // A nonzero exit status tells a calling script that the command failed.
            System.Environment.Exit(1);
        }

        /// <summary>
        /// Created once when the class is initialized and shared by every command, so all calls in
        /// one run go to the same controller connection object.
        /// </summary>
        public static MxLBP _mxLBPLib = new MxLBP(new RealMCU());
        /// <summary>
        /// A mode of -1, the -m default, means read only. Any other mode must be in the command's
        /// allowed range, is written, and is then read back, so the printed state is what the
        /// device reports rather than what was requested. Example: -c 0 -m 2 calls SetRelayMode(2),
        /// then GetRelayMode, and prints "By Pass" if the device returns 2.
        /// </summary>
        static void DoAction(int command, int mode, int timeout)
        {
            // Stays 0 for the kick and the firmware version commands, which read no mode;
            // ShowLBPMessage ignores it for those.
            int rsp_mode = 0;
            // Shown only if command 8 gets this far without a successful read, which ExitProcess
            // prevents, so in practice it is always replaced.
            string rsp_version = "N\\A";

            switch (command)
            {
                case (int)Uart_Command.RELAYMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get Relay Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1) || (mode == 2))
                    {
                        if (_mxLBPLib.SetRelayMode(mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set Relay Mode fail");
                        }
                        if (_mxLBPLib.GetRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get Relay Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass");
                    }
                    break;
                case (int)Uart_Command.WDTRESETMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetWDTResetMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get WDT Reset Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1))
                    {
                        if (_mxLBPLib.SetWDTResetMode(mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set WDT Reset Mode fail");
                        }
                        if (_mxLBPLib.GetWDTResetMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get WDT Reset Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Not Reset/ 1:Reset");
                    }
                    break;
                case (int)Uart_Command.WDTRELAYMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetWDTRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get WDT Relay Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1) || (mode == 2))
                    {
                        if (_mxLBPLib.SetWDTRelayMode(mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set WDT Relay Mode fail");
                        }
                        if (_mxLBPLib.GetWDTRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get WDT Relay Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass");
                    }
                    break;
                case (int)Uart_Command.APPWDTMODE:
                    if (mode == -1)
                    {
                        // The out parameter overwrites DoAction's timeout argument, so the timeout
                        // displayed afterwards comes from the device.
                        if (_mxLBPLib.GetAppWDTMode(out rsp_mode, out timeout) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1))
                    {
                        // The -t value, 5 by default, is sent with both enable and disable; the
                        // read-back afterwards replaces it with the device's timeout.
                        if (_mxLBPLib.SetAppWDTMode(mode, timeout) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set App WDT Mode fail");
                        }
                        if (_mxLBPLib.GetAppWDTMode(out rsp_mode, out timeout) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Disable/1:Enable");
                    }
                    break;
                case (int)Uart_Command.APPWDTKICK:
                    // The kick ignores -m and -t entirely and has no read-back step.
                    if (_mxLBPLib.SendAppWDTKick() == MX_LBP_FAIL)
                    {
                        ExitProcess("Send App WDT Kick fail");
                    }
                    break;
                case (int)Uart_Command.APPWDTRESETMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetAppWDTResetMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Reset Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1))
                    {
                        if (_mxLBPLib.SetAppWDTResetMode(mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set App WDT Reset Mode fail");
                        }
                        if (_mxLBPLib.GetAppWDTResetMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Reset Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Not Reset/ 1:Reset");
                    }
                    break;
                case (int)Uart_Command.APPWDTRELAYMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetAppWDTRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Relay Mode fail");
                        }
                    }
                    else if ((mode == 0) || (mode == 1) || (mode == 2))
                    {
                        if (_mxLBPLib.SetAppWDTRelayMode(mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set App WDT Relay Mode fail");
                        }
                        if (_mxLBPLib.GetAppWDTRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get App WDT Relay Mode fail");
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass");
                    }
                    break;
                case (int)Uart_Command.POWEROFFRELAYMODE:
                    if (mode == -1)
                    {
                        if (_mxLBPLib.GetPowerOffRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get Power Off Relay Mode fail");
                        }
                        else
                        {
                            // The library numbers the power-off relay modes one higher than this
                            // tool does: the device's 1 is the tool's 0 (Disconnect) and the
                            // device's 2 is the tool's 1 (ByPass). Decrementing converts a read
                            // value into tool numbering, so device 2 becomes 1 and prints "By
                            // Pass".
                            rsp_mode--;
                        }
                    }
                    else if ((mode == 0) || (mode == 1))
                    {
                        // Shifts the tool's numbering up for the library: -m 0 sends 1 and -m 1
                        // sends 2, and the read-back below is shifted down again.
                        if (_mxLBPLib.SetPowerOffRelayMode(mode + 1) == MX_LBP_FAIL)
                        {
                            ExitProcess("Set Power Off Relay Mode fail");
                        }
                        if (_mxLBPLib.GetPowerOffRelayMode(out rsp_mode) == MX_LBP_FAIL)
                        {
                            ExitProcess("Get Power Off Relay Mode fail");
                        }
                        else
                        {
                            rsp_mode--;
                        }
                    }
                    else
                    {
                        ExitProcess("Mode must be 0:Disconnect/ 1:ByPass");
                    }
                    break;
                case (int)Uart_Command.CHECKMCUFIRMWAREVERSION:
                    if (_mxLBPLib.GetMCUFirmwareVersion(out rsp_version) == MX_LBP_FAIL)
                    {
                        ExitProcess("Get MCU Firmware Version fail");
                    }
                    break;
                default:
                    // Main filters out-of-range commands before calling, so this branch is reached
                    // only if DoAction is called with some other index.
                    ExitProcess("Wrong Command index\n");
                    break;
            }
            // Reached only when every library call succeeded and the mode was valid, since each
            // failure path exits the process first.
            ShowLBPMessage(command, rsp_mode, timeout, rsp_version);
        }

        /// <summary>
        /// The command-line parser fills these properties from the arguments: -c is required, -m
        /// defaults to -1, which DoAction treats as a read request, and -t defaults to 5 seconds.
        /// </summary>
        class Options
        {
            /// <summary>
            /// The required flag makes parsing fail without -c, so Main's WithNotParsed branch runs
            /// instead of DoAction.
            /// </summary>
            [Option('c', Required = true, Default = null, HelpText =
              "-c <Uart Command>\n" + 
              "0 --> RelayMode\n" +
              "1 --> WDT Reset Mode\n" +
              "2 --> WDT Relay Mode\n" +
              "3 --> APP WDT Mode\n" +
              "4 --> APP WDT Kick (Send only once)\n" +
              "5 --> APP WDT Reset Mode\n" +
              "6 --> APP WDT Relay Mode\n" +
              "7 --> PowerOff Relay Mode\n" +
              "8 --> Check MCU FW Version")]
            public int Command { get; set; }

            /// <summary>
            /// What 0, 1 and 2 mean depends on the command. DoAction enforces the real range for
            /// each command, and the power-off relay maps 0 and 1 to Disconnect and ByPass.
            /// </summary>
            [Option('m', Default = -1, Required = false, HelpText =
              "-m <Mode>\n0 --> Connect / Not Reset / Disable\n" +
              "1 --> Disconnect / Reset / Enable\n" +
              "2 --> Bypass")]
            public int Mode { get; set; }

            /// <summary>
            /// Used only when setting the App WDT mode (command 3); every other command ignores it.
            /// </summary>
            [Option('t', Default = 5, Required = false, HelpText = "-t <Timeout>")]
            public int Timeout { get; set; }

            /// <summary>
            /// Usage
            /// </summary>
            [Usage(ApplicationAlias = "mx-lanbypass-ctl_csharp")]
            public static IEnumerable<Example> Examples
            {
                // The parser's Usage attribute turns each Example into a sample command line in
                // the help text, built from the property values that differ from their defaults.
                get
                {
                    yield return new Example("Get App WDT Relay Mode", new Options { Command = (int)Uart_Command.APPWDTRELAYMODE});
                    yield return new Example("Set WDT Reset Mode to Disconnect", new Options { Command = (int)Uart_Command.WDTRESETMODE, Mode = 1 });
                    yield return new Example("Set App WDT Mode to Enable and Timeout 5s", new Options { Command = (int)Uart_Command.APPWDTMODE, Mode = 1, Timeout = 5});
                    yield return new Example("Send App WDT Kick", new Options { Command = (int)Uart_Command.APPWDTKICK });
                    yield return new Example("Check MCU Firmware Version", new Options { Command = (int)Uart_Command.CHECKMCUFIRMWAREVERSION });
                }
            }
        }

        static void Main(string[] args)
        {
            // Parser.Default writes help and parse errors to the console itself, so neither
            // handler prints anything.
            Parser.Default.ParseArguments<Options>(args)
                .WithParsed(opts =>
                {
                    // Rejects indexes outside the enum's 0 to 8 span before any library call is
                    // made.
                    if ((opts.Command >= (int)Uart_Command.RELAYMODE) && (opts.Command <= (int)Uart_Command.CHECKMCUFIRMWAREVERSION))
                    {
                        DoAction(opts.Command, opts.Mode, opts.Timeout);
                    }
                    else
                    {
                        ExitProcess("Wrong action!\n");
                    }
                })
                .WithNotParsed(errors =>
                {
                    // A help or version request is no failure; any other parse error is.
                    if (!errors.IsHelp() && !errors.IsVersion())
                    {
                        // Sets the exit code instead of calling Environment.Exit, because Main
                        // returns normally straight after this handler, so scripts still see a
                        // failure status.
                        System.Environment.ExitCode = 1;
                    }
                });
        }
    }
}
