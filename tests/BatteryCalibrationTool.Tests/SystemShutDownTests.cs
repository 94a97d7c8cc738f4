/*
 * Checks that each exit method of SystemShutDown returns true and records its own flags as the
 * exitwindows value in the state file, with tokens at 0 afterwards. It also checks that a refused
 * exit returns false and leaves exitwindows at 0.
 */
using System;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    [Collection("Notebook")]
    public class SystemShutDownTests
    {
        [Fact]
        public void EachExitEndsInExitWindowsExWithItsFlags()
        {
            var cases = new Tuple<Func<bool>, int>[]
            {
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Reboot(), 0x12),
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Reboot(true), 0x06),
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Shutdown(), 0x11),
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Shutdown(true), 0x05),
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Logoff(), 0x10),
                Tuple.Create<Func<bool>, int>(() => SystemShutDown.Logoff(true), 0x04),
            };
            foreach (var item in cases)
            {
                // Resetting to -1 before each case keeps a value left by the previous case from
                // passing the check.
                Notebook.Set("exitwindows=-1");

                Assert.True(item.Item1());

                Assert.Equal(item.Item2, Notebook.Get("exitwindows"));
                // The test also expects the tokens value to be 0 once each call returns.
                Assert.Equal(0, Notebook.Get("tokens"));
            }
        }

        [Fact]
        public void ARefusedExitIsReported()
        {
            Notebook.Set("exitrefused=1");

            Assert.False(SystemShutDown.Reboot());

            Assert.Equal(0, Notebook.Get("exitwindows"));
            Assert.Equal(0, Notebook.Get("tokens"));
        }
    }
}
