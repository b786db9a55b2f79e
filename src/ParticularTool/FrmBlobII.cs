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
            cbxRoi.Items.AddRange(Enum.GetNames(typeof(RoiType)));
            cbxRoi.SelectedItem = tool.RoiEY.ToString();
            Settings.Controls.Add(Group("区域类型", cbxRoi));
            int roiIdx = Settings.Controls.Count;
            AddRoi();
            cbxRoi.SelectedIndexChanged += (s, e) =>
            {
                // The other kind has another number of ROI values: rebuild them and the ROI control.
                tool.RoiEY = (RoiType)Enum.Parse(typeof(RoiType), (string)cbxRoi.SelectedItem);
                tool.IniToolRoiData();
                Settings.Controls.RemoveAt(roiIdx);
                AddRoi();
                Settings.Controls.SetChildIndex(Settings.Controls[Settings.Controls.Count - 1], roiIdx);
                ShowInputImage();
            };
            AddGroup("区域", "IsUseEntireImage", "IsShowRoi");
            AddGroup("预处理", "IsInvert", "IsProcessEnable", "IsGrayOpening", "OpeningSize", "IsGrayClosing", "ClosingSize", "IsUseMedian", "MedianSize",
                "IsErosionRect", "ErosionSize", "IsDilationRect", "DilationSize", "IsScaleImage", "fMult2D", "iAdd2D", "IsFastThre", "FastThresh");
            AddGroup("阈值", "IsLightRst", "ThresholdRst", "IsFillup");
            AddGroup("筛选", "MinRound", "MaxRound", "AreaLmtDn", "AreaLmtUp", "OpenningCircle");
            AddGroup("判定", "DetectionNumber", "TolerCount", "IsStateInverse");
            AddGroup("显示", "eColor", "MarkSize", "IsShowTxt", "IsShowCircle");
        }
    }
}
