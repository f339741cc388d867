using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using MChart;

namespace MChartExample
{
    /// <summary>
    /// Example of the MChart library: one channel with its history and the four derived traces
    /// (max, min, hold, average) turned on, fed with three frequency sweeps, a marker moved to the
    /// peak of the newest sweep, and the chart saved to a PNG file.
    /// Usage: MChartExample.exe [out.png]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : "mchart.png";
            var chart = new MChart.MChart { Size = new Size(800, 600) };
            chart.title = "PIM vs frequency";
            chart.xaxisTitle = "MHz";
            chart.yaxisTitle = "dBm";
            var channel = new MChannel(5) { chnlName = "UP" };
            chart.setDataset(new Dictionary<int, MChannel> { { 0, channel } });
            chart.setXAxes(1800, 1880);
            chart.setYAxes(-130, -90);
            var size = new Size(6, 6);
            chart.setChnlStyle(0, Color.Red, size, 2, true, true, CurveIconStyle.FILLEDTRIANGLE);
            for (var his = TraceCHMMA.his0; his <= TraceCHMMA.his4; his++)
                chart.setChnlStyle(0, Color.Gray, size, 1, false, true, CurveIconStyle.SPOT, his);
            chart.setChnlStyle(0, Color.Orange, size, 1, false, true, CurveIconStyle.SPOT, TraceCHMMA.max);
            chart.setChnlStyle(0, Color.DeepSkyBlue, size, 1, false, true, CurveIconStyle.SPOT, TraceCHMMA.min);
            chart.setChnlStyle(0, Color.Magenta, size, 1, false, true, CurveIconStyle.SPOT, TraceCHMMA.hold);
            chart.setChnlStyle(0, Color.Green, size, 1, false, true, CurveIconStyle.SPOT, TraceCHMMA.avg);
            chart.setGenMarkLabel(mi => string.Format("M{0}: {1:0.0} MHz, {2:0.0} dBm",
                mi.markIdx + 1, mi.MarkValues[mi.chIdx].X, mi.MarkValues[mi.chIdx].Y));
            chart.resumeDraw(true);

            // The derived traces are worked out as the sweeps come in, so they are turned on first.
            chart.traceHistory(0);
            chart.traceMax(0);
            chart.traceMin(0);
            chart.traceHold(0);
            chart.traceAvg(0);
            var random = new Random(18);
            for (int sweep = 0; sweep < 3; sweep++)
            {
                var points = new List<PointF>();
                for (int f = 1805; f <= 1875; f += 2)
                    points.Add(new PointF(f, (float)(-120 + (6 + 3 * sweep) * Math.Exp(-Math.Pow(f - 1840, 2) / 80.0)
                        + 4 * random.NextDouble())));
                chart.add(0, points);
            }
            chart.setMark(0, 0, 1805f, true);
            chart.markToPeak();

            using (var bmp = new Bitmap(chart.Width, chart.Height))
            {
                chart.save2Image(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(path, ImageFormat.Png);
            }
            Console.WriteLine("{0} sweeps in history; marker at {1} MHz, {2} dBm; chart saved to {3}",
                channel.hisCount, chart.getMarkSetupInfos(0).value, channel.getYMaxPointOfArea().Y, path);
        }
    }
}
