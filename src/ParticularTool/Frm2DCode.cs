/*
 * Lays out the 2D code tool's settings through FrmToolDlg groups. A recognition-level combo
 * rebuilds the tool's code handle each time the choice changes. Buttons load training images,
 * train and preview the processed image. Training messages are appended to a label as the tool
 * reports them.
 */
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
            AddGroup("二维码", "CodeType", "定位类型", "DetectionNumber", "检测个数", "IsUseEntireImage", "使用全图识别", "iTimeOut", "超时(毫秒)",
                "IsPersistence", "启用持续性", "IsShowText", "显示文本");
            ComboBox level = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
            level.Items.AddRange(new object[] { "standard_recognition", "enhanced_recognition", "maximum_recognition" });
            // The combo's indices follow the order of the three level names. The start value is
            // set before the handler is attached, so building the form does not rebuild the
            // handle.
            level.SelectedIndex = tool.GenDefaultIndex();
            Label err = new Label { AutoSize = true };
            level.SelectedIndexChanged += (s, e) =>
            {
                err.Text = string.Empty;
                // If the rebuild fails, Halcon's message is shown beside the combo instead of
                // propagating.
                try { tool.GenCodeHandle(level.SelectedIndex); }
                catch (HalconException ex) { err.Text = ex.Message; }
            };
            Settings.Controls.Add(Row(new Label { Text = "识别等级", AutoSize = true }, level, err));
            AddGroup("训练", "IsTrainEnable", "启用训练");
            AddButton("加载训练图像", tool.LoadTrainImage);
            Label msg = AddButton("训练", tool.TrainDataCode);
            EventHandler<TrainCodeProcessChangedArgs> show = (s, e) => FrmBarCode.ShowMessage(msg, e);
            tool.TrainCodeChangedNotify += show;
            // The handler is removed on close, so the tool stops writing into this form's label.
            FormClosed += (s, e) => tool.TrainCodeChangedNotify -= show;
            AddGroup("预处理", "IsProcessEnable", "处理图像使能", "IsInvert", "反色处理", "IsScaleImage", "乘数处理开", "fMult2D", "乘数修正系数", "iAdd2D", "加数修正系数",
                "IsGrayOpening", "灰度开运算", "OpeningSize", "开运算", "IsUseMedian", "使用中值滤波", "MedianSize", "中值滤波", "IsErosionRect", "使用腐蚀[矩形]",
                "ErosionSize", "腐蚀", "IsDilationRect", "使用膨胀[矩形]", "DilationSize", "膨胀");
            // Runs the tool's preprocessing, then shows hoRstImg in the dialog's display.
            AddButton("预览", () => { tool.ShowProcessImage(); ShowImage(tool.hoRstImg); });
            AddGroup("判断", "IsJudgeLen", "判断长度", "JudgeLen", "长度", "IsJudgeTxt", "判断文本", "JudgeContext", "文本", "DefaultTxt", "默认文本", "IsSort", "排序",
                "ePosSort", "排序方向");
        }
    }
}
