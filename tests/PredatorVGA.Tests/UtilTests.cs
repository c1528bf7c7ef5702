/*
 * Tests two helpers in PredatorVGAUtil.Util: numeric comparison of dotted versions, and reading
 * the SkipDisplayCardChecking flag from the HKCU ZentaTia key.
 */
using Microsoft.Win32;
using PredatorVGAUtil;
using Xunit;

namespace PredatorVGA.Tests
{
    public class UtilTests
    {
        [Theory]
        [InlineData("1.0.0.0", "1.0.0.1", -1)]
        [InlineData("1.10", "1.9", 1)]
        [InlineData("1.2", "1.2.0.0", 0)]
        [InlineData("1.2", "1.2.0.1", -1)]
        [InlineData("1.2.1", "1.2", 1)]
        [InlineData("", "0.0.0.1", -1)]
        [InlineData("0.0.0.1", "", 1)]
        [InlineData("", "", 0)]
        public void CompareVersionsOrdersDottedNumericVersions(string a, string b, int expected)
        {
            Assert.Equal(expected, System.Math.Sign(Util.CompareVersions(a, b)));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("0", false)]
        [InlineData("1", true)]
        public void SkipDisplayCardCheckingIsOnOnlyForOne(string value, bool expected)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Alririo\ZentaTia"))
            {
                // Saves any existing value and puts it back in finally, so a real setting on the
                // machine survives the test.
                object before = key.GetValue("SkipDisplayCardChecking");
                try
                {
                    if (value == null)
                        key.DeleteValue("SkipDisplayCardChecking", false);
                    else
                        key.SetValue("SkipDisplayCardChecking", value);

                    // The flag is on only for "1"; a missing value and "0" both read as off.
                    Assert.Equal(expected, Util.GetSkipDisplayCardChecking());
                }
                finally
                {
                    if (before == null)
                        key.DeleteValue("SkipDisplayCardChecking", false);
                    else
                        key.SetValue("SkipDisplayCardChecking", before);
                }
            }
        }
    }
}
