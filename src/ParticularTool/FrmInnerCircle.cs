using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>Property dialog of dvInnerCircle.</summary>
    public class FrmInnerCircle : FrmToolDlg
    {
        public FrmInnerCircle(dvInnerCircle tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("预处理", "IsUseEntireImage", "IsInvert", "IsProcessEnable", "IsScaleImage", "fMult2D", "iAdd2D", "IsGrayOpening", "OpeningSize",
                "IsGrayClosing", "ClosingSize", "IsUseMedian", "MedianSize", "IsErosionRect", "ErosionSize", "IsDilationRect", "DilationSize");
            AddGroup("内接圆", "IsLight", "ThresholdValue", "OpenningCircle", "RadiusLmtDn", "RadiusLmtUp", "AreaLmtDn", "AreaLmtUp", "eSort", "DetectionNumber");
            AddGroup("显示", "eColor", "IsShowTxt");
        }
    }
}
