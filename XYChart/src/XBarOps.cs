namespace XYChart
{
    /// <summary>
    /// 横向滚动条操作。
    /// </summary>
    internal enum XBarOps
    {
        /// <summary>
        /// 闲置状态。
        /// </summary>
        None = 0,
        /// <summary>
        /// 移动到滚动条的最左端。
        /// </summary>
        Begin = 1,
        /// <summary>
        /// 向左步进一步。
        /// </summary>
        Prev = 2,
        /// <summary>
        /// 向右步进一步。
        /// </summary>
        Next = 3,
        /// <summary>
        /// 移动到滚动条的最右端。
        /// </summary>
        End = 4
    }
}
