/*
 * Tests MxLBP's result codes without a serial line by giving it FakeMCU, whose getters all return
 * the same Data and whose setters all return the same Status. Each test sets those fields before a
 * call, so one fake covers every member. The checks show that missing or short replies and nonzero
 * statuses map to MX_LBP_FAIL, which is 1.
 */
using MxLBPLibrary;
using Xunit;

namespace MxLBPTests
{
    /// <summary>
    /// An MCU that answers every getter with Data and every setter and the kick with Status.
    /// </summary>
    class FakeMCU : IMCU
    {
        /// <summary>
        /// Every getter returns this unchanged; null stands for no reply.
        /// </summary>
        public byte[] Data;
        public int Status;

        public byte[] GetRelayMode() { return Data; }
        public int SetRelayMode(int relayMode) { return Status; }
        public byte[] GetWDTResetMode() { return Data; }
        public int SetWDTResetMode(int WDTResetMode) { return Status; }
        public byte[] GetWDTRelayMode() { return Data; }
        public int SetWDTRelayMode(int WDTRelayMode) { return Status; }
        public byte[] GetAppWDTMode() { return Data; }
        public int SetAppWDTMode(int appWDTMode, int timeout) { return Status; }
        public byte[] GetAppWDTResetMode() { return Data; }
        public int SetAppWDTResetMode(int appWDTResetMode) { return Status; }
        public byte[] GetAppWDTRelayMode() { return Data; }
        public int SetAppWDTRelayMode(int appWDTRelayMode) { return Status; }
        public byte[] GetMCUFirmwareVersion() { return Data; }
        public int SendAppWDTKick() { return Status; }
        public byte[] GetPowerOffRelayMode() { return Data; }
        public int SetPowerOffRelayMode(int powerOffRelayMode) { return Status; }
    }

    public class MxLBPTests
    {
        [Fact]
        public void GettersFailOnNoReplyOrTooFewBytes()
        {
            FakeMCU mcu = new FakeMCU();
            MxLBP lib = new MxLBP(mcu);

            // Each case is too short for its getter: null and an empty array fail the 1-byte mode
            // check, { 1 } fails the 2-byte app WDT check and { 1, 2 } fails the 3-byte version
            // check.
            mcu.Data = null;
            Assert.Equal(1, lib.GetRelayMode(out _));
            mcu.Data = new byte[0];
            Assert.Equal(1, lib.GetPowerOffRelayMode(out _));
            mcu.Data = new byte[] { 1 };
            Assert.Equal(1, lib.GetAppWDTMode(out _, out _));
            mcu.Data = new byte[] { 1, 2 };
            Assert.Equal(1, lib.GetMCUFirmwareVersion(out _));
        }

        [Fact]
        public void SettersAndKickFailOnNonzeroStatus()
        {
            FakeMCU mcu = new FakeMCU();
            MxLBP lib = new MxLBP(mcu);

            // 2, 3 and 7 are the statuses RealMCU reports for a command error, a timeout and a
            // port that won't open; each of them gives 1.
            mcu.Status = 2;
            Assert.Equal(1, lib.SetRelayMode(0));
            mcu.Status = 3;
            Assert.Equal(1, lib.SetAppWDTMode(1, 5));
            mcu.Status = 7;
            Assert.Equal(1, lib.SendAppWDTKick());
        }
    }
}
