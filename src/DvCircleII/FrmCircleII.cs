using HSDISPLAYLib;
using BelnoTor.ToolBase;

namespace BelnoTor.DvCircleII
{
    /// <summary>Property dialog of dvCircleII: input, ROI, preprocessing, metrology settings and display.</summary>
    public class FrmCircleII : FrmToolDlg
    {
        public FrmCircleII(dvCircleII tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("预处理", "IsUseEntireImage", "IsInvert", "eGrayType", "IsProcessEnable", "IsScaleImage", "fMult2D", "iAdd2D", "IsGrayOpening", "OpeningSize",
                "IsGrayClosing", "ClosingSize", "IsUseMedian", "MedianSize", "IsErosionRect", "ErosionSize", "IsDilationRect", "DilationSize");
            AddGroup("测量", "ThresholdValue", "NumMeasure", "SampLen1", "SampWidth", "eMTransition", "MgyScore", "DistThreshold", "ExpectRadius", "DetectionNumber");
            AddGroup("显示", "eColor", "IsShowTxt");
        }

        /// <summary>The ROI is a circle or arc (centre, rotation, radius, sweep), drawn as a ring as wide as the calipers.</summary>
        protected override void ShowRoi()
        {
            dvCircleII t = (dvCircleII)Tool;
            t.GetToolRoiBase();
            Display.AddCircularArcMarker("CircleRoi", t.RoiTool[0], t.RoiTool[1], t.RoiTool[3], 2 * t.SampLen1, t.RoiTool[2], t.RoiTool[4]);
            Display.set_MarkerColor("CircleRoi", hsColor.hsColorMagenta);
        }
    }
}
