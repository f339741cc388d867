using System.Drawing;

namespace XYChart
{
    /// <summary>
    /// 区域分块接口。
    /// </summary>
    internal interface IChartDiv
    {
        /// <summary>
        /// 区域布局。
        /// </summary>
        /// <param name="g">画布资源。</param>
        /// <param name="clientRect">区域客户布局区。</param>
        /// <returns>返回区域已有的布局区内部内容布局区。</returns>
        RectangleF Layout(Graphics g, RectangleF clientRect);
        /// <summary>
        /// 区域客户区内容绘制。
        /// </summary>
        /// <param name="g">区域布局画布。</param>
        void Draw(Graphics g);
    }
}
