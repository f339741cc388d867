/*
 * Tests of MChart set up in the constructor, which xUnit runs again for each test, so every test
 * gets a fresh 640 by 400 chart. The chart uses channels 0 to 3, x from 0 to 100 and y from -150
 * to -50, with only channel 0 visible. The chart calls Label whenever it needs a mark's text, and
 * Label records each MarkInfo, so tests read mark positions back from that list. Sweep builds
 * evenly spaced points. The tests cover the computed traces, pixel colours in a saved bitmap,
 * markers, the limit verdict and history cycling.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MChart;
using Xunit;

namespace Tests
{
    /// <summary>The sweep chart as FormMain drives it: four channels (UP/DOWN for dBm and dBc) out of MChannels(8, 5).</summary>
    public class MChartTests
    {
        private readonly MChart.MChart chart = new MChart.MChart { Size = new Size(640, 400) };
        private readonly Dictionary<int, MChannel> dataset = new Dictionary<int, MChannel>();
        private readonly List<MarkInfo> labels = new List<MarkInfo>();

        public MChartTests()
        {
            // The tests use keys 0 to 3 of this subset as their four channels.
            var chnls = new MChannels(8, 5);
            foreach (var item in chnls.subDataset(0, 3))
                dataset.Add(item.Key, item.Value);
            chart.setDataset(dataset, true);
            chart.setGenMarkLabel(Label);
            chart.setXAxes(0, 100);
            chart.setYAxes(-150, -50);
            // Only channel 0 starts visible; the icon test turns channel 1 on itself.
            dataset[1].visible = dataset[2].visible = dataset[3].visible = false;
            chart.resumeDraw(true);
        }

        // the label layout of FormMain.genml: "up max: y, x" for the peak marks, "M1: y, x@D1: dy, x" for a user mark
        private string Label(MarkInfo mi)
        {
            labels.Add(mi);
            // Indexes from UpMax upward get the peak text; lower indexes get the user-mark text,
            // with the delta part only when deltaVisible. The tests check the recorded MarkInfo,
            // not this text.
            if (mi.markIdx >= MarkInfo.UpMax)
                return "up max: -90.0 dBm, 30.0 MHz";
            return "M1: -110.0 dBm, 50.0 MHz" + (mi.deltaVisible ? "@D1: -5.0 dB, 70.0 MHz" : "");
        }

        private static List<PointF> Sweep(params float[] ys)
        {
            // The value at index i goes to x = 10 + 20i, so Sweep(-120, -90, -110, -115) puts
            // points at 10, 30, 50 and 70, with the peak -90 at x = 30.
            return ys.Select((y, i) => new PointF(10 + 20 * i, y)).ToList();
        }

        [Fact]
        public void History_And_Hold_Max_Min_Avg_Traces_Follow_The_Sweeps()
        {
            chart.setActiveChnl(0);
            chart.traceHistory(-1);
            chart.traceHold(0);
            chart.traceMax(0);
            chart.traceMin(0);
            chart.traceAvg(0);
            chart.add(0, Sweep(-120, -100, -110));
            chart.add(0, Sweep(-100, -120, -130));

            var ch = dataset[0];
            // Point by point over the two sweeps: the first point gives max(-120, -100) = -100,
            // min -120 and mean -110; the third gives -110, -130 and -120.
            Assert.Equal(new[] { -100f, -100f, -110f }, ch.maxPoints.Select(p => p.Y));
            Assert.Equal(new[] { -120f, -120f, -130f }, ch.minPoints.Select(p => p.Y));
            Assert.Equal(new[] { -110f, -110f, -120f }, ch.avgPoints.Select(p => p.Y));
            Assert.Equal(new[] { -120f, -100f, -110f }, ch.historyPoints(0).Select(p => p.Y));
            var traces = ch.visiblePointSet.Keys.ToList();
            Assert.Contains(TraceCHMMA.CH1_MIN_MAX_AVERAGE, traces);
            Assert.Contains(TraceCHMMA.hold, traces);
        }

        [Fact]
        public void Triangle_Icons_Are_Drawn_In_The_Channel_Colour()
        {
            chart.setChnlStyle(0, Color.Red, new Size(12, 12), 1, true, false, CurveIconStyle.FILLEDTRIANGLE);
            chart.setChnlStyle(1, Color.Blue, new Size(12, 12), 1, true, false, CurveIconStyle.FILLEDTRIANGLE_INVERTED);
            dataset[1].visible = true;
            // Two points 0.001 apart at the same level place the channel's icon at about x = 30;
            // channel 1 does the same at 70.
            chart.add(0, new List<PointF> { new PointF(30, -100), new PointF(30.001f, -100) });
            chart.add(1, new List<PointF> { new PointF(70, -100), new PointF(70.001f, -100) });

            var bmp = new Bitmap(chart.Width, chart.Height);
            Assert.True(chart.save2Image(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height)));
            // The upright triangle's colour is expected 3 pixels below the point's row, and the
            // inverted one's 3 pixels above, since screen y grows downward.
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(PixelOf(chart, 30), PixelY(chart, -100) + 3).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(PixelOf(chart, 70), PixelY(chart, -100) - 3).ToArgb());
        }

        private static int PixelOf(MChart.MChart c, float x)
        {
            var g = c.gridRect;
            // Maps x linearly into gridRect; for example, with a start of 0 and span of 100, x =
            // 30 gives Left + 0.3 × Width.
            return (int)(g.Left + (x - c.xStart()) / c.xSpan() * g.Width);
        }

        private static int PixelY(MChart.MChart c, float y)
        {
            var g = c.gridRect;
            // Measures up from Bottom because screen y grows downward; for example, y = -100 on a
            // -150 to -50 axis gives Bottom - 0.5 × Height.
            return (int)(g.Bottom - (y - c.yStart()) / c.ySpan() * g.Height);
        }

        [Fact]
        public void Marker_To_Peak_And_Delta_Marker()
        {
            chart.setActiveChnl(0);
            chart.add(0, Sweep(-120, -90, -110, -115));
            chart.setMark(MarkInfo.UpMax, 0, 0f, true);
            chart.setMarkShape(MarkInfo.UpMax, false);
            // Moves the UpMax mark onto the highest point, which is (30, -90) for this sweep.
            chart.markToPeak();
            var peak = labels.Last(l => l.markIdx == MarkInfo.UpMax);
            Assert.Equal(new PointF(30, -90), peak.MarkValues[0]);

            chart.setMark(0, 0, 50f, true);
            // Mark 0 sits at x = 50, reading -110; the delta 20 further on, at x = 70, reads -115,
            // so delta Y is -115 - (-110) = -5.
            chart.setDeltaMark(0, true, 20f);
            var m1 = labels.Last(l => l.markIdx == 0);
            Assert.Equal(new PointF(50, -110), m1.MarkValues[0]);
            Assert.True(m1.deltaVisible);
            Assert.Equal(20f, m1.delta.X);
            Assert.Equal(-5f, m1.delta.Y);
        }

        [Fact]
        public void Limit_Line_Gives_Pass_Until_A_Point_Reaches_It()
        {
            chart.setLimit(-100f);
            chart.setPassFail(true);
            // The highest point, -105, stays under the limit of -100, so the verdict is pass; the
            // next sweep's -95 crosses it and gives fail.
            chart.add(0, Sweep(-120, -110, -105));
            Assert.True(chart.getPassed());
            chart.add(0, Sweep(-120, -95, -105));
            Assert.False(chart.getPassed());
        }

        [Fact]
        public void Sweep_After_An_Earlier_One_Was_Brought_Forward_Takes_The_Place_Of_The_Oldest()
        {
            chart.isCycleNewer = true;
            chart.setActiveChnl(0);
            chart.traceHistory(-1);
            for (int i = 0; i < 5; i++)
                chart.add(0, Sweep(-100 - i));
            chart.StopCycling();
            // The sweeps so far are -100 to -104, oldest first.
            chart.Cycling(0, 0); // a click on the oldest history entry of the legend
            chart.add(0, Sweep(-90));

            var traces = dataset[0].visiblePointSet;
            Assert.Equal(5, traces.Count);
            Assert.Equal(new[] { -90f }, traces[TraceCHMMA.chl].Select(p => p.Y));
            // After the new sweep, five traces remain: -90 as the current trace, and -100, -102,
            // -103, -104. So the entry brought forward (-100) stays, and -101 drops out.
            Assert.Equal(new[] { -90f, -100f, -102f, -103f, -104f }, traces.Values.Select(t => t[0].Y).OrderByDescending(y => y));
        }

        [Fact]
        public void History_Position_Past_The_Sweeps_Of_A_Channel_Leaves_It_As_It_Is()
        {
            chart.isCycleNewer = true;
            chart.traceHistory(-1);
            for (int i = 0; i < 3; i++)
                chart.add(0, Sweep(-100 - i));
            chart.StopCycling();
            // Three sweeps fill history positions 0 to 2, so position 3 is past them, and the
            // channel keeps its latest sweep, -102.
            chart.Cycling(0, 3); // FormMain cycles each channel to the position clicked on the active one
            Assert.Equal(new[] { -102f }, dataset[0].points.Select(p => p.Y));
        }

        [Fact]
        public void Channel_Shows_Each_Of_Up_To_Twelve_Sweeps_Of_History()
        {
            var ch = new MChannel(12) { isHistory = true };
            for (int i = 0; i < 12; i++)
                ch.add(Sweep(-100 - i));
            var traces = ch.visiblePointSet;
            Assert.Equal(12, traces.Count);
            // All twelve sweeps stay visible, with the last one, -111, as the current trace.
            Assert.Equal(new[] { -111f }, traces[TraceCHMMA.chl].Select(p => p.Y));
        }

        [Fact]
        public void Several_Channels_Given_At_Once_Each_Get_Their_Points_Though_One_Gets_None()
        {
            chart.adds(new Dictionary<int, List<PointF>> { { 0, new List<PointF>() }, { 1, Sweep(-110, -100) } });
            chart.appends(new Dictionary<int, List<PointF>> { { 0, new List<PointF>() }, { 1, Sweep(-105) } });
            // Channel 0's empty list does not stop channel 1, which gets its two points from adds
            // and then -105 from appends.
            Assert.Equal(new[] { -110f, -100f, -105f }, dataset[1].points.Select(p => p.Y));
        }
    }
}
