namespace XYChart
{
    /// <summary>
    /// 文本标识类型。
    /// <para>采用BIT位可控制。</para>
    /// </summary>
    internal enum AxesLabelType
    {
        /// <summary>
        /// 不显示。
        /// </summary>
        None = 0,
        /// <summary>
        /// 显示的是数字。
        /// </summary>
        Minor = 1,
        /// <summary>
        /// 显示的是字母。
        /// </summary>
        Major = 2
    }
}
