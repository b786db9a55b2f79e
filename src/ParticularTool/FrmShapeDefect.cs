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
            AddGroup("预处理", "IsUseEntireImage", "IsInvert", "IsUseScale", "fMult2D", "iAdd2D");
            AddGroup("缺陷", "eThreshType", "IsLight", "ThresholdIn", "ClosingSize", "GaussSize", "OpenningWidth", "OpenningHeight", "AreaLmtDn", "AreaLmtUp", "DetectionNumber");
        }
    }
}
