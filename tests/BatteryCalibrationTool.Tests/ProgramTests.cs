/*
 * Runs the built program as a separate process under mono against the simulated notebook. It
 * checks the exit code, the printed lines and what the program leaves in the state file. The cases
 * cover a full calibration ending in a restart, a refused restart, and a stop before the driver is
 * called when AC is missing.
 */
using System.Diagnostics;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    /// <summary>
    /// The start, run under mono as a user does
    /// </summary>
    [Collection("Notebook")]
    public class ProgramTests
    {
        /// <summary>
        /// Runs BatteryCalibrationTool.exe with the arguments and gives its exit code
        /// </summary>
        private static int Run(string arguments, out string output)
        {
            // The assembly that holds LocalizationService is the program itself, so its location
            // is the executable. The quotes keep a path with spaces as one argument.
            ProcessStartInfo startInfo = new ProcessStartInfo("mono",
                "\"" + typeof(LocalizationService).Assembly.Location + "\" " + arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            // Output is read to the end before WaitForExit, since waiting first can block once the
            // pipe buffer fills.
            using (Process process = Process.Start(startInfo))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void CalibrateStopsTimeShiftChargingAndReboots()
        {
            // timeshift=1 lets the test see that calibration switches time shift off.
            Notebook.Set("ac=1", "battery=1", "temperature=2982", "rsoc=57", "timeshift=1");
            string output;

            Assert.Equal(0, Run("calibrate", out output));
            Assert.Contains("Battery temperature: 25.05", output);
            Assert.Contains("Remaining charge: 57 %", output);
            Assert.EndsWith("The computer restarts now to calibrate the battery.", output.TrimEnd());
            Assert.Equal(0, Notebook.Get("timeshift"));
            Assert.Equal(1, Notebook.Get("batterycare"));
            Assert.Equal(0x12, Notebook.Get("exitwindows"));

            // With the restart refused, calibration has already succeeded, yet the exit code
            // becomes 1.
            Notebook.Set("ac=1", "battery=1", "exitrefused=1");
            Assert.Equal(1, Run("calibrate", out output));
        }

        [Fact]
        public void CalibrateWithoutACStopsBeforeTheDriver()
        {
            Notebook.Set("ac=0", "battery=1", "timeshift=1");
            string output;

            Assert.Equal(1, Run("calibrate", out output));
            Assert.EndsWith("the AC adapter is not connected.", output.TrimEnd());
            // timeshift still at 1 and exitwindows at 0 show that nothing was switched off and no
            // restart was asked for.
            Assert.Equal(1, Notebook.Get("timeshift"));
            Assert.Equal(0, Notebook.Get("exitwindows"));
        }
    }
}
