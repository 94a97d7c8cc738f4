using System;

namespace BatteryCalibrationTool
{
    /// <summary>
    /// The start of the tool: prints the power and battery state, and with the argument
    /// "calibrate" asks the battery driver to calibrate the battery and restarts Windows.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// the localized texts that the program prints
        /// </summary>
        private static LocalizationService localizationService;

        /// <summary>
        /// Entry point
        /// </summary>
        /// <param name="args">"calibrate" to calibrate the battery, nothing for the state only</param>
        /// <returns>0 when done, 1 when the battery is not calibrated or Windows refuses to restart</returns>
        static int Main(string[] args)
        {
            LocalizationSupport localizationSupport = new LocalizationSupport();
            // The culture is assigned before the service is constructed, so it is in place before
            // any text is looked up below.
            LocalizationService.Culture = localizationSupport.GetCurrentCultureName();
            localizationService = new LocalizationService();

            BravafenUtilsBatteryCareWrapper batteryCare = BravafenUtilsBatteryCareWrapper.Instance;
            bool bACConnect = batteryCare.IsACConnect();
            bool bBatteryExist = batteryCare.IsBatteryExist();
            double dTempratureVlu = 0;
            int iRSOCValue = 0;
            batteryCare.GetTemprature(ref dTempratureVlu);
            batteryCare.GetRSOC(ref iRSOCValue);
            Print("ACConnected", GetText(bACConnect ? "Yes" : "No"));
            Print("BatteryPresent", GetText(bBatteryExist ? "Yes" : "No"));
            Print("Temperature", dTempratureVlu);
            Print("RemainingCharge", iRSOCValue);
            // The key is built from the result's text, so each result the wrapper can return needs
            // a matching "BatteryCareResult_" resource.
            Print("LastBatteryCareResult", GetText("BatteryCareResult_" + batteryCare.GetBatteryCareResult()));

            // Only an exact, case-sensitive first argument "calibrate" goes on; any other or no
            // argument only prints the state and returns 0, and extra arguments are ignored.
            if (args.Length == 0 || args[0] != "calibrate")
            {
                return 0;
            }
            if (!bACConnect || !bBatteryExist)
            {
                // With AC connected, the failing check must be the battery; when both are missing,
                // only the AC message is printed.
                Print(bACConnect ? "BatteryNotPresent" : "ACNotConnected");
                return 1;
            }

            batteryCare.StopTimerShiftOrChargingControl();
            BravafenUtilsBatteryCareWrapper.enCallBatteryCare result = batteryCare.CallBatteryCare();
            // The key is the enum name, for example "CallBatteryCare_Success", so every enum value
            // needs its own resource text.
            Print("CallBatteryCare_" + result);
            if (result != BravafenUtilsBatteryCareWrapper.enCallBatteryCare.Success)
            {
                return 1;
            }
            Print("Restart");
            // Reboot() is the non-forced variant, so only programs that stop responding are closed
            // without asking.
            return SystemShutDown.Reboot() ? 0 : 1;
        }

        /// <summary>
        /// Gets the localized text of a key
        /// </summary>
        private static string GetText(string resourceKey)
        {
            return localizationService.GetLocalizedResource<string>(resourceKey);
        }

        /// <summary>
        /// Prints the localized text of a key, filled with the values
        /// </summary>
        private static void Print(string resourceKey, params object[] values)
        {
            // The resource text is always used as a format string, even with no values, so a
            // literal brace in it must be written as "{{" or "}}" or WriteLine throws.
            Console.WriteLine(GetText(resourceKey), values);
        }
    }
}
