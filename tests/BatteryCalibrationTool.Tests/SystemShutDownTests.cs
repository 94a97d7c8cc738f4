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
            var cases = new Tuple<Action, int>[]
            {
                Tuple.Create<Action, int>(() => SystemShutDown.Reboot(), 0x12),
                Tuple.Create<Action, int>(() => SystemShutDown.Reboot(true), 0x06),
                Tuple.Create<Action, int>(() => SystemShutDown.Shutdown(), 0x11),
                Tuple.Create<Action, int>(() => SystemShutDown.Shutdown(true), 0x05),
                Tuple.Create<Action, int>(() => SystemShutDown.Logoff(), 0x10),
                Tuple.Create<Action, int>(() => SystemShutDown.Logoff(true), 0x04),
            };
            foreach (var item in cases)
            {
                Notebook.Set("exitwindows=-1");

                item.Item1();

                Assert.Equal(item.Item2, Notebook.Get("exitwindows"));
            }
        }
    }
}
