/*
 * Checks that LocalizationService finds strings for the static Culture, both by a key passed in
 * and through ProvideValue with its ResourceKey property, and that a missing key throws.
 */
using System;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    public class LocalizationServiceTests
    {
        [Fact]
        public void GivesTheResourceStringOfAKey()
        {
            // Culture is static, so it is set before each service is made.
            LocalizationService.Culture = "en-US";
            LocalizationService localizationService = new LocalizationService();
            localizationService.ResourceKey = "BatteryCareResult_Success";

            Assert.Equal("yes", localizationService.GetLocalizedResource<string>("Yes"));
            Assert.Equal("succeeded", localizationService.ProvideValue(null));
        }

        [Fact]
        public void AnEmptyKeyThrows()
        {
            LocalizationService.Culture = "en-US";
            LocalizationService localizationService = new LocalizationService();

            // Assert.Throws matches the exact type, so both calls must throw a plain Exception.
            Assert.Throws<Exception>(() => localizationService.GetLocalizedResource(string.Empty));
            Assert.Throws<Exception>(() => localizationService.ProvideValue(null));
        }
    }
}
