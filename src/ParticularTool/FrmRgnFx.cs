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
            AddGroup("预处理", "IsUseEntireImage", "IsInvert", "IsProcessEnable", "IsScaleImage", "fMult2D", "iAdd2D", "IsGrayOpening", "OpeningSize", "OpeningSizeY",
                "IsGrayClosing", "ClosingSize", "ClosingSizeY", "IsUseMedian", "MedianSize", "MedianSizeY", "IsErosionRect", "ErosionSize", "ErosionSizeY",
                "IsDilationRect", "DilationSize", "DilationSizeY");
            AddGroup("区域", "IsLight", "ThresholdValue", "AreaLmtDn1", "AreaLmtUp1", "OpenningCircle", "AreaLmtDn2", "AreaLmtUp2", "DetectionNumber");
        }
    }
}
