/*
 * Checks how LocalizationSupport picks a culture and a region folder from two registry values, and
 * whether a matching folder exists under langregion beside the assembly. Each case writes the
 * values and creates the folder only when asked. It then removes both in finally, so later tests
 * see neither.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    [Collection("Notebook")]
    public class LocalizationSupportTests
    {
        /// <summary>
        /// The first two rows share the registry values and differ only in the folder. Without the
        /// folder, the culture falls back to en-US under Default, while the language region stays
        /// en.
        /// </summary>
        [Theory]
        [InlineData(0x10D5, 0, @"EU\en-GB", true, "en-GB", @"EU\en-GB", "en")]
        [InlineData(0x10D5, 0, @"EU\en-GB", false, "en-US", @"Default\en-US", "en")]
        [InlineData(0, 0x7F0, @"CN\zh-CN", true, "zh-CN", @"CN\zh-CN", "zh-CN")]
        public void PicksTheRegionsDefaultLanguageOrFallsBackToEnglish(int location, int subLocation,
            string regionFolder, bool folderPresent, string culture, string expectedFolder, string languageRegion)
        {
            // the code joins folder names with backslashes: on Linux the whole name is one folder
            string folder = AppDomain.CurrentDomain.BaseDirectory + @"langregion\" + regionFolder;
            // CreateSubKey also opens an existing key, so the same writable handle serves both the
            // setup and the cleanup.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(@"software\Sony Corporation\Shared Info");
            try
            {
                regKey.SetValue("dwLocation", location);
                regKey.SetValue("subdwLocation", subLocation);
                if (folderPresent)
                {
                    Directory.CreateDirectory(folder);
                }

                LocalizationSupport localizationSupport = new LocalizationSupport();

                Assert.Equal(culture, localizationSupport.GetCurrentCultureName());
                Assert.Equal(expectedFolder, localizationSupport.GetRegionFolder());
                Assert.Equal(languageRegion, localizationSupport.GetLanguageRegion());
            }
            finally
            {
                // Passing false keeps DeleteValue from throwing when a value is missing.
                regKey.DeleteValue("dwLocation", false);
                regKey.DeleteValue("subdwLocation", false);
                regKey.Close();
                if (Directory.Exists(folder))
                {
                    // Without recursion, Directory.Delete only removes a folder that is still
                    // empty.
                    Directory.Delete(folder);
                }
            }
        }
    }
}
