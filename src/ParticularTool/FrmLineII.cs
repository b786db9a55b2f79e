/*
 * Lays out a line tool's property dialog: input image, ROI, then preprocessing, measurement and
 * display groups in that order. Each row is bound by reflection to the tool member it names.
 */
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
            // Names and captions alternate, so the list must have an even length. Each name must
            // be a public field or property of dvLineII, and that member's type picks the control:
            // check box, drop-down list, text box, colour button or number box.
            AddGroup("预处理", "IsUseEntireImage", "全图搜索", "IsInvert", "图像灰度翻转", "eGrayType", "灰度化方式", "IsProcessEnable", "启用预处理", "IsScaleImage", "灰度缩放",
                "fMult2D", "灰度乘数", "iAdd2D", "灰度加数", "IsGrayOpening", "灰度开运算", "OpeningSize", "开运算尺寸", "IsGrayClosing", "灰度闭运算",
                "ClosingSize", "闭运算尺寸", "IsUseMedian", "中值滤波", "MedianSize", "中值滤波尺寸", "IsErosionRect", "矩形腐蚀", "ErosionSize", "腐蚀尺寸",
                "IsDilationRect", "矩形膨胀", "DilationSize", "膨胀尺寸", "IsFastThre", "快速二值化", "FastThresh", "二值化阈值");
            AddGroup("测量", "ThresholdValue", "阈值", "SampWidth", "测量矩形半宽", "MgyScore", "最小得分", "SampleNum", "测量数量", "IsByDistance", "按间距测量",
                "SampleDist", "测量间距", "DistThreshold", "距离阈值", "eMTransition", "边缘类型", "IsExtendLine", "延长至区域边界");
            AddGroup("显示", "eColor", "颜色");
        }
    }
}
