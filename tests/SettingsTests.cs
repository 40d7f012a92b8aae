/*
 * Checks the Utils settings helpers against the application's config file, and checks its display
 * helpers. Saved values must be readable from the file on disk and through the typed getters.
 * Missing or unparsable values must fall back to the given default. Frequencies, paths and signal
 * levels must format as shown.
 */
using System;
using System.Configuration;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ASavedSettingIsReadBackFromTheConfigFile()
        {
            // A fresh key built from a GUID keeps values left in the shared config file by earlier
            // runs from affecting these asserts.
            var key = "test." + Guid.NewGuid().ToString("N");
            Utils.SaveSetting(key, 12.5);
            Utils.SaveSetting(key + ".array", Utils.IntArrayToString(new[] { 3, -1, 7 }));

            // Reopening the file from disk shows the value was written through, not only held in
            // memory.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            var fresh = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            Assert.Equal("12.5", fresh.AppSettings.Settings[key].Value);
            Assert.Equal(12.5, Utils.GetDoubleSetting(key, 0));
            Assert.Equal(new[] { 3, -1, 7 }, Utils.GetIntArraySetting(key + ".array", null));

            Utils.SaveSetting(key, true);
            Assert.True(Utils.GetBooleanSetting(key));
        }

        [Fact]
        public void AMissingOrMalformedSettingGivesTheDefault()
        {
            var key = "test." + Guid.NewGuid().ToString("N");
            Assert.Equal(7, Utils.GetIntSetting(key, 7));
            Assert.False(Utils.GetBooleanSetting(key));
            Utils.SaveSetting(key, "not a number");
            Assert.Equal(7, Utils.GetIntSetting(key, 7));
            Assert.Equal(9L, Utils.GetLongSetting(key, 9L));
            var fallback = new[] { 1 };
            // Assert.Same: on unparsable text the very fallback array instance comes back, not a
            // copy.
            Assert.Same(fallback, Utils.GetIntArraySetting(key, fallback));
            Assert.Equal("not a number", Utils.GetStringSetting(key, null));
        }

        [Fact]
        public void FormattingHelpers()
        {
            Assert.Equal("DC", Utils.GetFrequencyDisplay(0));
            // The comma is replaced so the check holds whatever decimal separator the current
            // culture uses.
            Assert.Equal("145.500 MHz", Utils.GetFrequencyDisplay(145500000).Replace(',', '.'));
            Assert.Equal(@"...\music", Utils.EllipsisString(@"C:\Users\someone\music", 12, '\\'));
            Assert.Equal(@"C:\music", Utils.EllipsisString(@"C:\music", 12, '\\'));
            Assert.Equal("S9", Utils.Signal(-73, -120, 2, true));
            Assert.Equal("S9+20 dB", Utils.Signal(-53, -120, 2, true));
            // Worked: -97 lies 24 dB below the S9 level of -73, four units of 6 dB, so S5; in the
            // next line -80 is 40 dB above -120.
            Assert.Equal("S5", Utils.Signal(-97, -120, 2, false));
            Assert.Equal("40 dB", Utils.Signal(-80, -120, 4, true));
        }
    }
}
