using System;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using HalconDotNet;

namespace BelnoTor.ParticularTool.ToolForm
{
    /// <summary>二维码识别属性窗口: one control per setting, the recognition level, training on loaded images with its messages
    /// and a preview of the processed image.</summary>
    public class Frm2DCode : FrmToolDlg
    {
        public Frm2DCode(dv2DCode tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("二维码", "CodeType", "DetectionNumber", "IsUseEntireImage", "iTimeOut", "IsPersistence", "IsShowText");
            ComboBox level = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
            level.Items.AddRange(new object[] { "standard_recognition", "enhanced_recognition", "maximum_recognition" });
            level.SelectedIndex = tool.GenDefaultIndex();
            Label err = new Label { AutoSize = true };
            level.SelectedIndexChanged += (s, e) =>
            {
                err.Text = string.Empty;
                try { tool.GenCodeHandle(level.SelectedIndex); }
                catch (HalconException ex) { err.Text = ex.Message; }
            };
            Settings.Controls.Add(Row(new Label { Text = "识别等级", AutoSize = true }, level, err));
            AddGroup("训练", "IsTrainEnable");
            AddButton("加载训练图像", tool.LoadTrainImage);
            Label msg = AddButton("训练", tool.TrainDataCode);
            EventHandler<TrainCodeProcessChangedArgs> show = (s, e) => FrmBarCode.ShowMessage(msg, e);
            tool.TrainCodeChangedNotify += show;
            FormClosed += (s, e) => tool.TrainCodeChangedNotify -= show;
            AddGroup("预处理", "IsProcessEnable", "IsInvert", "IsScaleImage", "fMult2D", "iAdd2D", "IsGrayOpening", "OpeningSize",
                "IsUseMedian", "MedianSize", "IsErosionRect", "ErosionSize", "IsDilationRect", "DilationSize");
            AddButton("预览", () => { tool.ShowProcessImage(); ShowImage(tool.hoRstImg); });
            AddGroup("判断", "IsJudgeLen", "JudgeLen", "IsJudgeTxt", "JudgeContext", "DefaultTxt", "IsSort", "ePosSort");
        }
    }
}
