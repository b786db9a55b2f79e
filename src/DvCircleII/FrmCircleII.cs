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
            AddGroup("预处理", "IsUseEntireImage", "使用整个图像", "IsInvert", "图像需反相", "eGrayType", "颜色图像提取方式", "IsProcessEnable", "启用预处理",
                "IsScaleImage", "图像定标", "fMult2D", "定标图像系数", "iAdd2D", "添加的2D图像实数", "IsGrayOpening", "使用灰度开操作", "OpeningSize", "灰色开运算蒙板大小",
                "IsGrayClosing", "使用灰度关操作", "ClosingSize", "灰色闭运算蒙板大小", "IsUseMedian", "使用中值操作", "MedianSize", "中值滤波器大小", "IsErosionRect", "使用腐蚀操作",
                "ErosionSize", "腐蚀矩形滤波器的尺寸", "IsDilationRect", "使用膨胀操作", "DilationSize", "膨胀的矩形过滤器的大小");
            AddGroup("测量", "ThresholdValue", "灰度阈值", "NumMeasure", "测量数量", "SampLen1", "测量矩形的半长", "SampWidth", "测量矩形的半宽", "eMTransition", "测量边缘的类型",
                "MgyScore", "最小得分", "DistThreshold", "距离阈值", "ExpectRadius", "限制检测的半径", "DetectionNumber", "检测个数");
            AddGroup("显示", "eColor", "显示颜色", "IsShowTxt", "显示文本");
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
