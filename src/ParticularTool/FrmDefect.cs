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
            AddGroup("区域", "IsUseEntireImage");
            AddGroup("频域滤波", "SigmaH", "SigmaL", "IsMdnRect", "iMdnRect", "dbAlpha");
            AddGroup("阈值", "ThresholdValue", "ThresholdRate", "hvCutEdge", "IsFilterEdge", "EdgeValue");
            AddGroup("筛选", "MinArea", "MaxArea", "DetectionNumber");
        }
    }
}
