/*
 * Lays out the defect tool's dialog from FrmToolDlg: the input and ROI controls first. Groups
 * follow that bind each setting name to its label: region, band-pass filtering, thresholds and
 * area limits.
 */
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>缺损检测属性窗口: input, ROI, band-pass sigmas, thresholds, border handling, median, area limits.</summary>
    public class FrmDefect : FrmToolDlg
    {
        public FrmDefect(dvDefect tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("区域", "IsUseEntireImage", "使用整幅图像进行检测");
            AddGroup("频域滤波", "SigmaH", "带通滤波上限", "SigmaL", "带通滤波下限", "IsMdnRect", "进行中值滤波", "iMdnRect", "中值滤波的核大小", "dbAlpha", "滤波系数");
            AddGroup("阈值", "ThresholdValue", "阈值", "ThresholdRate", "阈值比例", "hvCutEdge", "边界裁剪宽度", "IsFilterEdge", "过滤外边缘", "EdgeValue", "去留白区域系数");
            AddGroup("筛选", "MinArea", "面积下限", "MaxArea", "面积上限", "DetectionNumber", "检测个数");
        }
    }
}
