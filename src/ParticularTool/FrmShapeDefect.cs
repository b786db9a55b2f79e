/*
 * Lays out a shape-defect tool's property dialog: input image, ROI, then a short preprocessing
 * group and a defect group.
 */
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>Property dialog of dvShapeDefect.</summary>
    public class FrmShapeDefect : FrmToolDlg
    {
        public FrmShapeDefect(dvShapeDefect tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("预处理", "IsUseEntireImage", "采用全部图像", "IsInvert", "采用反向", "IsUseScale", "灰度缩放", "fMult2D", "灰度乘数", "iAdd2D", "灰度加数");
            // Changing DetectionNumber rebuilds the tool's result slots on the next test run or on
            // closing.
            AddGroup("缺陷", "eThreshType", "阈值方式", "IsLight", "提取白色区域", "ThresholdIn", "阈值", "ClosingSize", "闭运算半径", "GaussSize", "高斯尺寸",
                "OpenningWidth", "开运算宽度", "OpenningHeight", "开运算高度", "AreaLmtDn", "面积下限", "AreaLmtUp", "面积上限", "DetectionNumber", "检测个数");
        }
    }
}
