namespace XYChart
{
    /// <summary>
    /// 曲线类型。
    /// </summary>
    public enum ChnlType
    {
        none = 0,       //非生效，配合转入用。
        chnl = 1,       //实时数据。
        hold = 2,       //持续态。
        max = 3,        //极大态。
        min = 4,        //极小态。
        avg = 5,        //平均态。
        /// <summary>
        /// The his0..his9 names are built at runtime from a slot number, so renaming them or
        /// changing their order breaks that parse.
        /// </summary>
        his0 = 6,       //队头历史.
        his1 = 7,       //次队头历史。
        his2 = 8,       //次次队头历史。
        his3 = 9,       //最大历史缓存数量的记录队尾。
        his4 = 10,      //最大历史缓存数量的记录队尾。
        his5 = 11,      //最大历史缓存数量的记录队尾。
        his6 = 12,      //最大历史缓存数量的记录队尾。
        his7 = 13,      //最大历史缓存数量的记录队尾。
        his8 = 14,      //最大历史缓存数量的记录队尾。
        his9 = 15       //最大历史缓存数量的记录队尾。
    }

}
