using System.Globalization;
using System.Threading;
using ELDENIA.Arena.UI.Visualization;
using Xunit;

namespace Visualization.Tests
{
    public class FormattingRulesTests
    {
        [Fact]
        public void Percentage_ParsesPercentTextAsFraction()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                double value;
                Assert.True(Percentage.TryParse("12.5 %", out value));
                Assert.Equal(0.125, value, 10);
                Assert.False(Percentage.TryParse("abc", out value));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
