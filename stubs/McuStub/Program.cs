// Stand-in for the LAN bypass board's MCU, which can't be had here. It opens the serial port named
// on its command line at 115200 8N1 and answers RealMCU's requests forever:
// request [command, operation, value, timeout], reply [status, count, count data bytes].
using System.IO.Ports;

namespace McuStub
{
    class Program
    {
        const int APPWDTMODE = 3;
        const int APPWDTKICK = 4;
        const int CHECKMCUFIRMWAREVERSION = 8;

        static void Main(string[] args)
        {
            // One value per setting, by command number; the power-off relay mode starts at 1
            // (Disconnect on the board).
            byte[] modes = new byte[8];
            modes[7] = 1;
            byte appWDTTimeout = 0;

            SerialPort port = new SerialPort(args[0], 115200, Parity.None, 8, StopBits.One);
            port.Open();
            byte[] request = new byte[4];
            while (true)
            {
                int offset = 0;
                while (offset < request.Length)
                {
                    offset += port.Read(request, offset, request.Length - offset);
                }
                int command = request[0];
                int operation = request[1];
                byte[] reply;
                if ((operation == 1) && (command < modes.Length))
                {
                    if (command != APPWDTKICK)
                    {
                        modes[command] = request[2];
                    }
                    if (command == APPWDTMODE)
                    {
                        // The timeout reads 0 while the watchdog is unused.
                        appWDTTimeout = (request[2] == 0) ? (byte)0 : request[3];
                    }
                    reply = new byte[] { 0, 0 };
                }
                else if ((operation == 0) && (command == APPWDTMODE))
                {
                    reply = new byte[] { 0, 2, modes[command], appWDTTimeout };
                }
                else if ((operation == 0) && (command == CHECKMCUFIRMWAREVERSION))
                {
                    reply = new byte[] { 0, 3, 1, 2, 3 };
                }
                else if ((operation == 0) && (command < modes.Length) && (command != APPWDTKICK))
                {
                    reply = new byte[] { 0, 1, modes[command] };
                }
                else
                {
                    reply = new byte[] { 2, 0 };
                }
                port.Write(reply, 0, reply.Length);
            }
        }
    }
}
