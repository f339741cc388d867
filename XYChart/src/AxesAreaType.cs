namespace XYChart
{
    /// <summary>
    /// 主区域类型。
    /// <para>提示：要让主区域显示效果，必须设置单坐标的主区域高度(即autosize=false）。</para>
    /// </summary>
    public enum AxesAreaType
    {
        /// <summary>
        /// 一级主区域。
        /// </summary>
        Area1 = 1,
        /// <summary>
        /// 二级主区域(该区域叠加在纵坐标体系的底坐标上)。
        /// </summary>
        Area2 = 2
    }
}
