using System;
using System.IO;
using System.IO.Ports;

namespace MxLBPLibrary
{
    /// <summary>
    /// Talks to the LAN bypass board's MCU on a serial line: 115200 baud, 8 data bits, no parity,
    /// 1 stop bit. The port is named by the environment variable MXLBP_PORT, COM1 when unset.
    /// Each call opens the port, writes one request, reads one reply and closes the port.
    /// Request: [command, operation, value, timeout]. command is the -c number, operation 0 reads
    /// and 1 writes, value is the mode written and timeout the app WDT timeout (else 0).
    /// Reply: [status, count, count data bytes]. status 0 is success, 2 a command error.
    /// </summary>
    public class RealMCU : IMCU
    {
        const int READ = 0;
        const int WRITE = 1;
        const int STATUS_TIMEOUT = 3;
        const int STATUS_FAIL = 7;

        private readonly string _portName;

        public RealMCU()
        {
            _portName = Environment.GetEnvironmentVariable("MXLBP_PORT") ?? "COM1";
        }

        /// <summary>
        /// Sends one request and returns the reply's data with its status. The data are null when
        /// the port cannot be opened (status 7) or no whole reply comes in time (status 3).
        /// </summary>
        private byte[] Request(int command, int operation, int value, int timeout, out int status)
        {
            using (SerialPort port = new SerialPort(_portName, 115200, Parity.None, 8, StopBits.One))
            {
                port.ReadTimeout = 1000;
                try
                {
                    port.Open();
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
                {
                    status = STATUS_FAIL;
                    return null;
                }
                try
                {
                    // A reply left over from an earlier request that timed out would be read as
                    // this one's.
                    port.DiscardInBuffer();
                    port.Write(new byte[] { (byte)command, (byte)operation, (byte)value, (byte)timeout }, 0, 4);
                    byte[] head = ReadBytes(port, 2);
                    status = head[0];
                    return ReadBytes(port, head[1]);
                }
                catch (TimeoutException)
                {
                    status = STATUS_TIMEOUT;
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads exactly count bytes; a read that waits past the read timeout throws.
        /// </summary>
        private static byte[] ReadBytes(SerialPort port, int count)
        {
            byte[] data = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                offset += port.Read(data, offset, count - offset);
            }
            return data;
        }

        /// <summary>
        /// A getter returns the reply's data when the status is 0, else null.
        /// </summary>
        private byte[] Get(int command)
        {
            byte[] data = Request(command, READ, 0, 0, out int status);
            return (status == 0) ? data : null;
        }

        /// <summary>
        /// A setter returns the reply's status.
        /// </summary>
        private int Set(int command, int value, int timeout)
        {
            Request(command, WRITE, value, timeout, out int status);
            return status;
        }

        public byte[] GetRelayMode()
        {
            return Get(0);
        }

        public int SetRelayMode(int relayMode)
        {
            return Set(0, relayMode, 0);
        }

        public byte[] GetWDTResetMode()
        {
            return Get(1);
        }

        public int SetWDTResetMode(int WDTResetMode)
        {
            return Set(1, WDTResetMode, 0);
        }

        public byte[] GetWDTRelayMode()
        {
            return Get(2);
        }

        public int SetWDTRelayMode(int WDTRelayMode)
        {
            return Set(2, WDTRelayMode, 0);
        }

        public byte[] GetAppWDTMode()
        {
            return Get(3);
        }

        public int SetAppWDTMode(int appWDTMode, int timeout)
        {
            return Set(3, appWDTMode, timeout);
        }

        public int SendAppWDTKick()
        {
            return Set(4, 0, 0);
        }

        public byte[] GetAppWDTResetMode()
        {
            return Get(5);
        }

        public int SetAppWDTResetMode(int appWDTResetMode)
        {
            return Set(5, appWDTResetMode, 0);
        }

        public byte[] GetAppWDTRelayMode()
        {
            return Get(6);
        }

        public int SetAppWDTRelayMode(int appWDTRelayMode)
        {
            return Set(6, appWDTRelayMode, 0);
        }

        public byte[] GetPowerOffRelayMode()
        {
            return Get(7);
        }

        public int SetPowerOffRelayMode(int powerOffRelayMode)
        {
            return Set(7, powerOffRelayMode, 0);
        }

        public byte[] GetMCUFirmwareVersion()
        {
            return Get(8);
        }
    }
}
