namespace XYChart
{
    /// <summary>
    /// 布局排列方式。
    /// </summary>
    internal enum LayoutOpts
    {
        /// <summary>
        /// R2L is a horizontal layout running from right to left.
        /// </summary>
        T2B = 0,//纵向排列-顺序（从上到下）。
        B2T = 1,//纵向排列-逆序（从下到上）。
        L2R = 2,//横向排列-顺序（从左到右）。
        R2L = 3,//横向排列-顺序（从右到左）。
        TL2BR = 4//横纵混合排列。
    }
}
