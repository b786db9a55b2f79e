/*
 * Declares four enums whose members all carry explicit integer values starting at 0: quality items
 * for barcode and 2D code grading, kinds of image operation, and the axis used to sort positions.
 * The fixed numbers keep each member's stored or cast value stable if members are reordered.
 */
namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 条码质量项
    /// </summary>
    public enum BarCodeQuality
    {
        综合质量 = 0,
        解码 = 1,
        码对比度 = 2,
        最小反射率 = 3,
        最小边缘反差 = 4,
        调制等级 = 5,
        缺陷 = 6,
        可译性 = 7,
        附加值 = 8,
    }

    /// <summary>
    /// 二维码质量项
    /// </summary>
    public enum DataCodeQuality
    {
        综合质量 = 0,
        对比度 = 1,
        调制 = 2,
        固定模式损坏 = 3,
        解码 = 4,
        轴向不均匀性 = 5,
        网格不均匀性 = 6,
        未使用的错误校正 = 7,
        /// <summary>
        /// The only member here with an English name; Enum.GetNames and ToString return it as
        /// written.
        /// </summary>
        ReflectanceMargin = 8,
        打印增长 = 9,
        对比一致性 = 10,
    }

    /// <summary>
    /// 图像操作类型
    /// </summary>
    public enum ImageOperate
    {
        开操作 = 0,
        闭操作 = 1,
        膨胀 = 2,
        腐蚀 = 3,
        图像增强 = 4,
        高斯滤波 = 5,
        均值滤波 = 6,
        提取黑斑 = 7,
        提取白斑 = 8,
        二值化 = 9,
        填充孔洞 = 10,
        轮廓圆化 = 11,
        灰度拉伸 = 12,
    }

    /// <summary>
    /// 位置排序方向
    /// </summary>
    public enum PosSortType
    {
        X方向 = 0,
        Y方向 = 1,
    }
}
