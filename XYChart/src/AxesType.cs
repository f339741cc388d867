namespace XYChart
{
    /// <summary>
    /// 坐标轴类型。
    /// </summary>
    internal enum AxesType
    {
        /// <summary>
        /// These values are 0 and 1 and may be used as array indices.
        /// </summary>
        X = 0,
        Y = 1
    }
}
