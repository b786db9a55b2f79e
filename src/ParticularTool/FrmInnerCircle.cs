/*
 * Builds the settings column of a property dialog: input-image choice, ROI, then three groups,
 * stacked top to bottom in the order they are added. Each setting row reads and writes the tool's
 * member of the listed name.
 */
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>Property dialog of dvInnerCircle.</summary>
    public class FrmInnerCircle : FrmToolDlg
    {
        public FrmInnerCircle(dvInnerCircle tool) : base(tool)
        {
            AddInput();
            // AddRoi casts the tool to DvHsBase, so dvInnerCircle has to derive from it.
            AddRoi();
            AddGroup("预处理", "IsUseEntireImage", "全图搜索", "IsInvert", "图像灰度翻转", "IsProcessEnable", "启用预处理", "IsScaleImage", "灰度缩放", "fMult2D", "灰度乘数",
                "iAdd2D", "灰度加数", "IsGrayOpening", "灰度开运算", "OpeningSize", "开运算尺寸", "IsGrayClosing", "灰度闭运算", "ClosingSize", "闭运算尺寸",
                "IsUseMedian", "中值滤波", "MedianSize", "中值滤波尺寸", "IsErosionRect", "矩形腐蚀", "ErosionSize", "腐蚀尺寸", "IsDilationRect", "矩形膨胀",
                "DilationSize", "膨胀尺寸");
            // Changing DetectionNumber here makes the base dialog rebuild the tool's result slots
            // before the next test run or when the dialog closes.
            AddGroup("内接圆", "IsLight", "提取白色区域", "ThresholdValue", "阈值", "OpenningCircle", "区域圆化", "RadiusLmtDn", "半径下限", "RadiusLmtUp", "半径上限",
                "AreaLmtDn", "面积下限", "AreaLmtUp", "面积上限", "eSort", "排序方式", "DetectionNumber", "检测个数");
            AddGroup("显示", "eColor", "颜色", "IsShowTxt", "显示标记");
        }
    }
}
