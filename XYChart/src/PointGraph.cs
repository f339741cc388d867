namespace XYChart
{
    /// <summary>
    /// 点样式。
    /// </summary>
    public enum PointGraph
    {
        /// <summary>
        /// 中心实心方块。
        /// </summary>
        SolidSquare = 0,
        /// <summary>
        /// 中心实心菱形块。
        /// </summary>
        SolidDiamond = 1,
        /// <summary>
        /// 中心实心圆块。
        /// </summary>
        SolidCircle = 2,
        /// <summary>
        /// 中心空心方块。
        /// </summary>
        HollowSquare = 3,
        /// <summary>
        /// 中心空心菱形块。
        /// </summary>
        HollowDiamond = 4,
        /// <summary>
        /// 中心空心圆块。
        /// </summary>
        HollowCircle = 5

    }
}
