using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>Property dialog of dvLineII: input, ROI, preprocessing, metrology settings and display.</summary>
    public class FrmLineII : FrmToolDlg
    {
        public FrmLineII(dvLineII tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("预处理", "IsUseEntireImage", "IsInvert", "eGrayType", "IsProcessEnable", "IsScaleImage", "fMult2D", "iAdd2D", "IsGrayOpening", "OpeningSize",
                "IsGrayClosing", "ClosingSize", "IsUseMedian", "MedianSize", "IsErosionRect", "ErosionSize", "IsDilationRect", "DilationSize", "IsFastThre", "FastThresh");
            AddGroup("测量", "ThresholdValue", "SampWidth", "MgyScore", "SampleNum", "IsByDistance", "SampleDist", "DistThreshold", "eMTransition", "IsExtendLine");
            AddGroup("显示", "eColor");
        }
    }
}
