using System;

namespace XYChart
{
    /// <summary>
    /// 点标记枚举。
    /// </summary>
    [Flags]
    public enum MarkerType
    {
        /// <summary>
        /// 标记自定义布局数据点坐标值。
        /// </summary>
        Point = 1,       //标记-自定义点（注意设置成<<1则无法实现自定义竖直线）。
        /// <summary>
        /// 标记当前数据点坐标值。
        /// </summary>
        Value = 2,       //标记-当前点（注意设置成<<1则无法实现自定义竖直线）。
        /// <summary>
        /// 标记最大1级轮询峰值点坐标值。
        /// </summary>
        Peak0 = 4,       //标记-峰值点0。
        /// <summary>
        /// 标记最大2级轮询峰值点坐标值。
        /// </summary>
        Peak1 = 8,       //标记-峰值点1。
        /// <summary>
        /// 标记最大3级轮询峰值点坐标值。
        /// </summary>
        Peak2 = 16,      //标记-峰值点2。
        /// <summary>
        /// 标记最大4级轮询峰值点坐标值。
        /// </summary>
        Peak3 = 32,      //标记-峰值点3。
        /// <summary>
        /// 标记最大5级轮询峰值点坐标值。
        /// </summary>
        Peak4 = 64,      //标记-峰值点4。
        /// <summary>
        /// 标记最大6级轮询峰值点坐标值。
        /// </summary>
        Peak5 = 128,      //标记-峰值点5。
        /// <summary>
        /// 标记最大7级轮询峰值点坐标值。
        /// </summary>
        Peak6 = 256,      //标记-峰值点6。
        /// <summary>
        /// 标记最大8级轮询峰值点坐标值。
        /// </summary>
        Peak7 = 512,      //标记-峰值点7。
        /// <summary>
        /// 标记最大9级轮询峰值点坐标值。
        /// </summary>
        Peak8 = 1024,     //标记-峰值点8。
        /// <summary>
        /// 标记最大10级轮询峰值点坐标值。
        /// </summary>
        Peak9 = 2048      //标记-峰值点9。
    }
}
