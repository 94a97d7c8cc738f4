/*
 * Checks the battery-care wrapper against a simulated notebook. Each test writes a state file
 * through Notebook.Set, calls the wrapper and asserts what it reports or what it wrote back, read
 * through Notebook.Get. The class is in the "Notebook" collection, so xUnit never runs it
 * alongside the other classes that rewrite the same file.
 */
using System;
using Xunit;
using CallResult = BatteryCalibrationTool.BravafenUtilsBatteryCareWrapper.enCallBatteryCare;
using CareResult = BatteryCalibrationTool.BravafenUtilsBatteryCareWrapper.enBatteryCareResult;

namespace BatteryCalibrationTool.Tests
{
    [Collection("Notebook")]
    public class BravafenUtilsBatteryCareWrapperTests
    {
        /// <summary>
        /// Instance is a shared singleton, so tests reset the state through Notebook.Set rather
        /// than by making a fresh wrapper.
        /// </summary>
        private readonly BravafenUtilsBatteryCareWrapper batteryCare = BravafenUtilsBatteryCareWrapper.Instance;

        [Fact]
        public void IsACConnectAndIsBatteryExistFollowTheNotebook()
        {
            Notebook.Set("ac=1", "battery=0");
            Assert.True(batteryCare.IsACConnect());
            Assert.False(batteryCare.IsBatteryExist());

            Notebook.Set("ac=0", "battery=1");
            Assert.False(batteryCare.IsACConnect());
            Assert.True(batteryCare.IsBatteryExist());
        }

        [Fact]
        public void CallBatteryCareGivesTheDriversAnswer()
        {
            // The cases set the precedence the test expects: with both timeshift and
            // chargingcontrol on, the time-shift failure is reported, and with only
            // chargingcontrol on, the forcible-device failure.
            Notebook.Set("ac=1", "battery=1", "timeshift=1", "chargingcontrol=1");
            Assert.Equal(CallResult.TimeShiftChargingFail, batteryCare.CallBatteryCare());

            Notebook.Set("ac=1", "battery=1", "chargingcontrol=1");
            Assert.Equal(CallResult.ForcibleBatteryDeivceFail, batteryCare.CallBatteryCare());

            // After a call refused for AC or battery, the test expects the stored care result to
            // read NotExcute.
            Notebook.Set("ac=1", "battery=0");
            Assert.Equal(CallResult.ACorBatteryFail, batteryCare.CallBatteryCare());
            Assert.Equal(CareResult.NotExcute, batteryCare.GetBatteryCareResult());

            Notebook.Set("ac=1", "battery=1");
            Assert.Equal(CallResult.Success, batteryCare.CallBatteryCare());
            Assert.Equal(CareResult.Success, batteryCare.GetBatteryCareResult());

            // The care result is read from the state file: writing batterycare=2 alone turns it
            // into Fail.
            Notebook.Set("batterycare=2");
            Assert.Equal(CareResult.Fail, batteryCare.GetBatteryCareResult());
        }

        [Fact]
        public void StopTimerShiftOrChargingControlSwitchesBothOff()
        {
            Notebook.Set("timeshift=1", "chargingcontrol=1");
            Assert.True(batteryCare.StopTimerShiftOrChargingControl());
            Assert.Equal(0, Notebook.Get("timeshift"));
            Assert.Equal(0, Notebook.Get("chargingcontrol"));

            // With both already off, the test expects a second call to return false.
            Assert.False(batteryCare.StopTimerShiftOrChargingControl());
        }

        [Fact]
        public void GetTempratureAndGetRSOCConvertTheDriversValues()
        {
            // Starting at -1 shows whether a getter wrote its ref argument.
            double dTempratureVlu = -1;
            int iRSOCValue = -1;
            // The test expects a raw temperature of 2982 to come back as 25.05, to two decimals,
            // and rsoc 300 to pass through unchanged rather than being clamped.
            Notebook.Set("battery=1", "temperature=2982", "rsoc=300");
            Assert.True(batteryCare.GetTemprature(ref dTempratureVlu));
            Assert.True(batteryCare.GetRSOC(ref iRSOCValue));
            Assert.Equal(25.05, dTempratureVlu, 2);
            Assert.Equal(300, iRSOCValue);

            // With no battery, both getters return false and leave the earlier 25.05 and 300 in
            // place.
            Notebook.Set("battery=0", "temperature=3000", "rsoc=80");
            Assert.False(batteryCare.GetTemprature(ref dTempratureVlu));
            Assert.False(batteryCare.GetRSOC(ref iRSOCValue));
            Assert.Equal(25.05, dTempratureVlu, 2);
            Assert.Equal(300, iRSOCValue);

            // indexbusy=1 does not stop GetRSOC from reading the new 80.
            Notebook.Set("battery=1", "rsoc=80", "indexbusy=1");
            Assert.True(batteryCare.GetRSOC(ref iRSOCValue));
            Assert.Equal(80, iRSOCValue);
        }

        [Fact]
        public void RegWndAndUnRegWndReachTheDriver()
        {
            // regwnd=0 clears any handle an earlier test left registered.
            Notebook.Set("regwnd=0");
            Assert.True(batteryCare.EnableSNCXEvents());
            Assert.True(batteryCare.RegWnd(new IntPtr(4242), 1));
            Assert.Equal(4242, Notebook.Get("regwnd"));

            // UnRegWnd with the same handle is expected to set regwnd back to 0.
            batteryCare.UnRegWnd(new IntPtr(4242));
            Assert.Equal(0, Notebook.Get("regwnd"));
        }
    }
}
