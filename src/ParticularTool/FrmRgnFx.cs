/*
 * Lays out a region tool's property dialog: input image, ROI, a preprocessing group with separate
 * window widths and heights, and a region group.
 */
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>Property dialog of dvRgnFx.</summary>
    public class FrmRgnFx : FrmToolDlg
    {
        public FrmRgnFx(dvRgnFx tool) : base(tool)
        {
            AddInput();
            AddRoi();
            // Every control writes its member on each change, so edits reach the tool at once, and
            // closing the dialog does not undo them.
            AddGroup("预处理", "IsUseEntireImage", "使用整幅图像", "IsInvert", "图像取反", "IsProcessEnable", "使能处理", "IsScaleImage", "缩放", "fMult2D", "缩放参数1",
                "iAdd2D", "缩放参数2", "IsGrayOpening", "开运算", "OpeningSize", "开运算窗口宽度", "OpeningSizeY", "开运算窗口高度", "IsGrayClosing", "闭运算",
                "ClosingSize", "闭运算窗口宽度", "ClosingSizeY", "闭运算窗口高度", "IsUseMedian", "使用中值滤波", "MedianSize", "滤波窗口宽度", "MedianSizeY", "滤波窗口高度",
                "IsErosionRect", "使用系统缩小", "ErosionSize", "缩小窗口宽度", "ErosionSizeY", "缩小窗口高度", "IsDilationRect", "使用系统扩大", "DilationSize", "扩大窗口宽度",
                "DilationSizeY", "扩大窗口高度");
            // A new DetectionNumber resizes the tool's result slots on the next test run or on
            // closing.
            AddGroup("区域", "IsLight", "亮暗区域", "ThresholdValue", "阈值", "AreaLmtDn1", "面积下限1", "AreaLmtUp1", "面积上限1", "OpenningCircle", "半径",
                "AreaLmtDn2", "面积下限2", "AreaLmtUp2", "面积上限2", "DetectionNumber", "检测个数");
        }
    }
}
