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
    }
}
