/*
 * Builds the blob tool's dialog. A region-kind combo switches the tool between the RoiType values
 * and swaps the ROI control in place. The remaining settings are laid out as FrmToolDlg groups.
 */
using System;
using System.Windows.Forms;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>斑点检测属性窗口: input, ROI kind (rectangle or ring) and values, preprocessing, threshold, selection, judgement, display.</summary>
    public class FrmBlobII : FrmToolDlg
    {
        public FrmBlobII(dvBlobII tool) : base(tool)
        {
            AddInput();
            ComboBox cbxRoi = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
            // The items are the RoiType names, so the text of the current RoiEY selects its entry.
            cbxRoi.Items.AddRange(Enum.GetNames(typeof(RoiType)));
            cbxRoi.SelectedItem = tool.RoiEY.ToString();
            Settings.Controls.Add(Group("区域类型", cbxRoi));
            // The position the next AddRoi control will take, kept so that control can be replaced
            // there later.
            int roiIdx = Settings.Controls.Count;
            AddRoi();
            cbxRoi.SelectedIndexChanged += (s, e) =>
            {
                // The other kind has another number of ROI values: rebuild them and the ROI control.
                tool.RoiEY = (RoiType)Enum.Parse(typeof(RoiType), (string)cbxRoi.SelectedItem);
                tool.IniToolRoiData();
                // The old ROI control is removed, a new one is appended and then moved to roiIdx.
                // This keeps the ROI control between the region-kind group and the groups below.
                Settings.Controls.RemoveAt(roiIdx);
                AddRoi();
                Settings.Controls.SetChildIndex(Settings.Controls[Settings.Controls.Count - 1], roiIdx);
                // The input image is shown again so the display matches the new ROI kind.
                ShowInputImage();
            };
            AddGroup("区域", "IsUseEntireImage", "全图搜索", "IsShowRoi", "判定值NG显示ROI");
            AddGroup("预处理", "IsInvert", "图像灰度翻转", "IsProcessEnable", "启用预处理", "IsGrayOpening", "灰度开运算", "OpeningSize", "开运算尺寸",
                "IsGrayClosing", "灰度闭运算", "ClosingSize", "闭运算尺寸", "IsUseMedian", "中值滤波", "MedianSize", "中值滤波尺寸", "IsErosionRect", "矩形腐蚀",
                "ErosionSize", "腐蚀尺寸", "IsDilationRect", "矩形膨胀", "DilationSize", "膨胀尺寸", "IsScaleImage", "灰度缩放", "fMult2D", "灰度乘数", "iAdd2D", "灰度加数",
                "IsFastThre", "快速二值化", "FastThresh", "二值化阈值");
            AddGroup("阈值", "IsLightRst", "提取亮斑", "ThresholdRst", "阈值", "IsFillup", "填充孔洞");
            AddGroup("筛选", "MinRound", "圆度下限", "MaxRound", "圆度上限", "AreaLmtDn", "面积下限", "AreaLmtUp", "面积上限", "OpenningCircle", "区域圆化");
            AddGroup("判定", "DetectionNumber", "检测个数", "TolerCount", "容许个数", "IsStateInverse", "判定值取反");
            AddGroup("显示", "eColor", "颜色", "MarkSize", "标记的尺寸", "IsShowTxt", "显示标记", "IsShowCircle", "显示矩形标记");
        }
    }
}
