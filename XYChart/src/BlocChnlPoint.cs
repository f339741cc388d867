using System.Drawing;

namespace XYChart
{
    /// <summary>
    /// 图表块的通道点信息封装。
    /// <para>注意：该类是一个向外展示的简单数据类，业务中可以按需求直接改动实际值和修改文字。</para>
    /// </summary>
    public class BlocChnlPoint
    {
        /// <summary>
        /// 点的曲线所在的图表块下标。
        /// </summary>
        public int BlocIdx;
        /// <summary>
        /// 点的曲线所在的图表块的通道下标。
        /// </summary>
        public int ChnlIdx;
        /// <summary>
        /// 点的通道名称。
        /// </summary>
        public string ChnlName;
        /// <summary>
        /// 点的原始值。
        /// </summary>
        public PointF Value;
        /// <summary>
        /// 点的显示文本值。
        /// 格式："(x,y)"。
        /// </summary>
        public string Text;
        /// <summary>
        /// 点的文本显示的布局偏移量。
        /// </summary>
        public Point LayoutOffset;

        /// <summary>
        /// Text starts empty and the layout offset starts at zero. Callers are expected to fill in
        /// the display text.
        /// </summary>
        public BlocChnlPoint(int bIdx, int cIdx, PointF v, string cName)
        {
            BlocIdx = bIdx;
            ChnlIdx = cIdx;
            Value = v;
            ChnlName = cName;
            Text = "";
            LayoutOffset = new Point(0, 0);
        }
    }
}
