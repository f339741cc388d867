/*
 * Drives the chart's blocks and channels without showing a form. Sweeps are added to channels, a
 * block is laid out and drawn, and then the markers, the points inside the block's area and the
 * exported image are checked. Layout and drawing come before the marker and area calls, which work
 * on the drawn block. The pixel test compares two charts that reach the same final size by
 * different routes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace Tests
{
    public class XYChartTests
    {
        /// <summary>
        /// A fixed 800 by 600 size gives the blocks room to lay out without a window.
        /// </summary>
        private readonly XYChart.XYChart chart = new XYChart.XYChart { Size = new Size(800, 600) };

        private static List<PointF> Sweep(params float[] ys)
        {
            // The i-th value gets x = 10*(i+1), so three values sit at 10, 20 and 30 and each y
            // can be matched to a known x.
            return ys.Select((y, i) => new PointF(10 * (i + 1), y)).ToList();
        }

        [Fact]
        public void Channels_Keep_History_And_Max_Min_Avg()
        {
            // This channel keeps earlier sweeps as history; with two sweeps added, HisPoints(3)
            // comes back null.
            var ch = chart.NewBlock(1, 1, 1, 1).NewChnl(3);
            ch.IsMaxs = ch.IsMins = ch.IsAvgs = true;
            ch.Add(Sweep(-120, -100));
            ch.Add(Sweep(-110, -130));
            Assert.Equal(new[] { -110f, -130f }, ch.Points.Select(p => p.Y));
            // HisPoints(0) is the sweep before the current one.
            Assert.Equal(new[] { -120f, -100f }, ch.HisPoints(0).Select(p => p.Y));
            Assert.Equal(new[] { -110f, -100f }, ch.MaxPoints.Select(p => p.Y));
            Assert.Equal(new[] { -120f, -130f }, ch.MinPoints.Select(p => p.Y));
            // Averages are taken per point: (-120-110)/2 and (-100-130)/2 both give -115.
            Assert.Equal(new[] { -115f, -115f }, ch.AvgPoints.Select(p => p.Y));
            Assert.Null(ch.HisPoints(3));
        }

        [Fact]
        public void Marker_Sits_On_The_Nearest_Point_And_Moves_To_Max_And_Min()
        {
            var bloc = chart.NewBlock("b", 1, 1, 1, 1);
            chart.NewBlock("c", 1, 2, 1, 1);
            chart.LayoutBlocks();
            bloc.NewChnl().Add(Sweep(-120, -90, -110, -125));
            bloc.ResetArea1(0, 50, -130, 50);
            chart.UpdateBlocks();

            // The marker asked for at x 31 snaps to the nearest point, x 30.
            bloc.Mark(31f, 0, 0);
            Assert.Equal(30f, bloc.ActiveMarkerXValue);
            // The highest value, -90, sits at x 20, and the lowest, -125, at x 40.
            Assert.True(bloc.MaxActiveMarker());
            Assert.Equal(20f, bloc.ActiveMarkerXValue);
            Assert.True(bloc.MinActiveMarker());
            Assert.Equal(40f, bloc.ActiveMarkerXValue);
            bloc.DelActiveMarker();
            // With the active marker deleted there is none to move, so the call returns false.
            Assert.False(bloc.MaxActiveMarker());
            bloc.Mark(31f, 0, 0);
            bloc.Clear(); // the channels go, and the markers set on them with them
            Assert.False(bloc.MaxActiveMarker());
        }

        [Fact]
        public void Points_In_Area_Are_Those_Of_The_Newest_Sweep_Within_It()
        {
            var bloc = chart.NewBlock(1, 1, 1, 1);
            chart.LayoutBlocks();
            var ch = bloc.NewChnl();
            ch.Add(Sweep(-120, -110, -100, -90, -80, -70));
            // Read as a start of 35 and a span of 30, the area takes the points at x 40, 50 and
            // 60.
            bloc.ResetArea1(35, 30, -130, 80);
            chart.UpdateBlocks();
            Assert.Equal(new[] { -90f, -80f, -70f }, chart.PointInArea(0, "dBm").Select(p => p.Y));
            ch.Add(Sweep(-125, -115, -105, -95)); // shorter than the one drawn: the area is taken again at the next draw
            Assert.Empty(chart.PointInArea(0, "dBm"));
        }

        [Fact]
        public void Marker_Set_From_Code_After_A_Draw_Lays_The_Block_Out_As_A_Fresh_Layout()
        {
            // The fresh layout comes from a resize to the same final size after the marker.
            Bitmap Draw(int width)
            {
                var xy = new XYChart.XYChart { Size = new Size(width, 600) };
                var bloc = xy.NewBlock("b", 1, 1, 1, 1);
                xy.LayoutBlocks();
                bloc.NewChnl().Add(Sweep(-120, -105, -118, -124));
                bloc.ResetArea1(0, 50, -130, 30);
                xy.UpdateBlocks();
                bloc.Mark(20f, 0, 0);
                // Both charts are 800 by 600 at the last draw: one keeps its size, the other is
                // resized after the marker was set.
                xy.Size = new Size(800, 600);
                xy.UpdateBlocks();
                var bmp = new Bitmap(xy.Width, xy.Height);
                xy.Save2Image(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                return bmp;
            }
            // The 700-wide chart gets a fresh layout from the resize; the 800-wide one has the
            // marker set at its final size.
            Bitmap marked = Draw(800), fresh = Draw(700);
            int differing = Enumerable.Range(0, fresh.Height).Sum(y => Enumerable.Range(0, fresh.Width)
                .Count(x => marked.GetPixel(x, y) != fresh.GetPixel(x, y)));
            // Every pixel of the two images must match.
            Assert.Equal(0, differing);
        }

        [Fact]
        public void Chart_Is_Exported_To_An_Image_With_Its_Trace()
        {
            var bloc = chart.NewBlock(1, 1, 1, 1);
            chart.LayoutBlocks();
            var ch = bloc.NewChnl();
            // A flat line at -100 across the whole x range, 0 to 100, so the middle column of the
            // block crosses it.
            ch.Add(new List<PointF> { new PointF(0, -100), new PointF(100, -100) });
            bloc.ResetArea1(0, 100, -150, 100);
            chart.SetChnlColor(0, Color.Red);
            chart.UpdateBlocks();

            var bmp = new Bitmap(chart.Width, chart.Height);
            Assert.True(chart.Save2Image(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height)));
            // Counts the red pixels down the middle column of the image.
            int red = Enumerable.Range(0, bmp.Height).Count(y => bmp.GetPixel(bmp.Width / 2, y).ToArgb() == Color.Red.ToArgb());
            Assert.True(red > 0);
            // A null bitmap makes the export return false.
            Assert.False(chart.Save2Image(null, Rectangle.Empty));
        }
    }
}
