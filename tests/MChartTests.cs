using System.Collections.Generic;
using System.Drawing;
using MChart;
using Xunit;

namespace Tests
{
    public class MChartTests
    {
        [Fact]
        public void Smoke()
        {
            var chart = new MChart.MChart();
            Assert.NotNull(chart);
        }
    }
}
