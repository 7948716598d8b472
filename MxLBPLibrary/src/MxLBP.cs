namespace MxLBPLibrary
{
    /// <summary>
    /// The library the command line calls. Each member calls the IMCU method of the same name and
    /// returns MX_LBP_SUCCESS or MX_LBP_FAIL. Values pass through unchanged.
    /// </summary>
    public class MxLBP
    {
        const int MX_LBP_SUCCESS = 0;
        const int MX_LBP_FAIL = 1;

        private readonly IMCU _mcu;

        public MxLBP(IMCU mcu)
        {
            _mcu = mcu;
        }

        /// <summary>
        /// A getter fails when the MCU gave no reply or fewer bytes than the getter needs.
        /// </summary>
        static bool HasBytes(byte[] data, int count)
        {
            return (data != null) && (data.Length >= count);
        }

        /// <summary>
        /// Reads the single mode byte [0] of a getter's reply.
        /// </summary>
        static int GetMode(byte[] data, out int mode)
        {
            mode = 0;
            if (!HasBytes(data, 1))
            {
                return MX_LBP_FAIL;
            }
            mode = data[0];
            return MX_LBP_SUCCESS;
        }

        /// <summary>
        /// A setter or the kick fails on any status other than 0.
        /// </summary>
        static int CheckStatus(int status)
        {
            return (status == 0) ? MX_LBP_SUCCESS : MX_LBP_FAIL;
        }

        public int GetRelayMode(out int relayMode)
        {
            return GetMode(_mcu.GetRelayMode(), out relayMode);
        }

        public int SetRelayMode(int relayMode)
        {
            return CheckStatus(_mcu.SetRelayMode(relayMode));
        }

        public int GetWDTResetMode(out int WDTResetMode)
        {
            return GetMode(_mcu.GetWDTResetMode(), out WDTResetMode);
        }

        public int SetWDTResetMode(int WDTResetMode)
        {
            return CheckStatus(_mcu.SetWDTResetMode(WDTResetMode));
        }

        public int GetWDTRelayMode(out int WDTRelayMode)
        {
            return GetMode(_mcu.GetWDTRelayMode(), out WDTRelayMode);
        }

        public int SetWDTRelayMode(int WDTRelayMode)
        {
            return CheckStatus(_mcu.SetWDTRelayMode(WDTRelayMode));
        }

        /// <summary>
        /// [0] is the mode and [1] the timeout, as the MCU reports it.
        /// </summary>
        public int GetAppWDTMode(out int appWDTMode, out int timeout)
        {
            byte[] data = _mcu.GetAppWDTMode();
            appWDTMode = 0;
            timeout = 0;
            if (!HasBytes(data, 2))
            {
                return MX_LBP_FAIL;
            }
            appWDTMode = data[0];
            timeout = data[1];
            return MX_LBP_SUCCESS;
        }

        public int SetAppWDTMode(int appWDTMode, int timeout)
        {
            return CheckStatus(_mcu.SetAppWDTMode(appWDTMode, timeout));
        }

        public int SendAppWDTKick()
        {
            return CheckStatus(_mcu.SendAppWDTKick());
        }

        public int GetAppWDTResetMode(out int appWDTResetMode)
        {
            return GetMode(_mcu.GetAppWDTResetMode(), out appWDTResetMode);
        }

        public int SetAppWDTResetMode(int appWDTResetMode)
        {
            return CheckStatus(_mcu.SetAppWDTResetMode(appWDTResetMode));
        }

        public int GetAppWDTRelayMode(out int appWDTRelayMode)
        {
            return GetMode(_mcu.GetAppWDTRelayMode(), out appWDTRelayMode);
        }

        public int SetAppWDTRelayMode(int appWDTRelayMode)
        {
            return CheckStatus(_mcu.SetAppWDTRelayMode(appWDTRelayMode));
        }

        public int GetPowerOffRelayMode(out int powerOffRelayMode)
        {
            return GetMode(_mcu.GetPowerOffRelayMode(), out powerOffRelayMode);
        }

        public int SetPowerOffRelayMode(int powerOffRelayMode)
        {
            return CheckStatus(_mcu.SetPowerOffRelayMode(powerOffRelayMode));
        }

        /// <summary>
        /// The version is "major.minor.build" from [0], [1] and [2].
        /// </summary>
        public int GetMCUFirmwareVersion(out string version)
        {
            byte[] data = _mcu.GetMCUFirmwareVersion();
            version = null;
            if (!HasBytes(data, 3))
            {
                return MX_LBP_FAIL;
            }
            version = data[0] + "." + data[1] + "." + data[2];
            return MX_LBP_SUCCESS;
        }
    }
}
