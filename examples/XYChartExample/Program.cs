using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace XYChartExample
{
    /// <summary>
    /// Example of the XYChart library: two blocks, one above the other, each with a channel of data,
    /// a marker moved to the peak of the upper one, and the chart saved to a PNG file.
    /// Usage: XYChartExample.exe [out.png]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : "xychart.png";
            var chart = new XYChart.XYChart { Size = new Size(800, 600) };

            var upper = chart.NewBlock("PIM vs frequency", 1, 1, 1, 1);
            var lower = chart.NewBlock("PIM vs time", 1, 2, 1, 1);
            chart.LayoutBlocks();

            var freqSweep = upper.NewChnl();
            var points = new List<PointF>();
            for (int i = 0; i <= 40; i++)
                points.Add(new PointF(925f + i, (float)(-120 + 15 * Math.Exp(-Math.Pow(i - 22, 2) / 30.0))));
            freqSweep.Add(points);
            upper.ResetArea1(920, 50, -130, 30);

            var timeSweep = lower.NewChnl();
            points = new List<PointF>();
            for (int s = 0; s <= 60; s++)
                points.Add(new PointF(s, (float)(-115 + 3 * Math.Sin(s / 6.0))));
            timeSweep.Add(points);
            lower.ResetArea1(0, 60, -130, 30);

            chart.UpdateBlocks();
            upper.Mark(930f, 0, 0);
            upper.MaxActiveMarker();
            chart.UpdateBlocks();

            using (var bmp = new Bitmap(chart.Width, chart.Height))
            {
                chart.Save2Image(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(path, ImageFormat.Png);
            }
            Console.WriteLine("marker at {0} MHz, {1} dBm; chart saved to {2}",
                upper.ActiveMarkerXValue, freqSweep.getYMaxPointOfArea().Y, path);
        }
    }
}
