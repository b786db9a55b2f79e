/*
 * Lays out the barcode tool's settings through FrmToolDlg groups. The training button's label
 * collects one OK or NG line for each training message the tool raises. A preview button shows the
 * processed image. Frm2DCode reuses ShowMessage for its own training messages.
 */
using System;
using System.Windows.Forms;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>条码识别属性窗口: one control per setting, training with its messages and a preview of the processed image.</summary>
    public class FrmBarCode : FrmToolDlg
    {
        public FrmBarCode(dvBarCode tool) : base(tool)
        {
            AddInput();
            AddRoi();
            AddGroup("条码", "CodeType", "条码类型", "DetectionNumber", "检测个数", "IsUseEntireImage", "使用全图", "IsShowMark", "显示识别信息");
            AddGroup("训练", "IsTrainEnable", "选择训练使能");
            // Training messages are appended to the Label that AddButton returns.
            Label msg = AddButton("训练", tool.TrainBarcode);
            EventHandler<TrainCodeProcessChangedArgs> show = (s, e) => ShowMessage(msg, e);
            tool.TrainCodeChangedNotify += show;
            // The handler is removed on close, so the tool stops writing into this form's label.
            FormClosed += (s, e) => tool.TrainCodeChangedNotify -= show;
            AddGroup("预处理", "IsInvert", "处理图像黑白翻转", "IsMirror", "镜像处理", "IsProcessEnable", "处理图像使能", "MultImage", "增益", "AddImage", "偏移",
                "IsFlowIterations", "处理图像中值流", "FlowIterations", "中值流", "IsErosion", "腐蚀使能", "ErosionXY", "腐蚀尺寸", "IsDilation", "膨胀使能",
                "DilationXY", "膨胀尺寸");
            // Runs the tool's preprocessing, then shows hoRstImg in the dialog's display.
            AddButton("预览", () => { tool.ShowProcessImage(); ShowImage(tool.hoRstImg); });
            AddGroup("识别选项", "IsAutoSet", "自动设置", "IsElementSizeMin", "条码模块百分比", "ElementSize", "条码模块百分比", "IsScanLineNum", "有效扫瞄线数",
                "ScanLines", "有效扫瞄线数", "IsMeansThresh", "均值阈值", "MeansThresh", "均值阈值", "IsMeanThreshAbs", "灰度位差", "MeanThreshAbs", "灰度位差",
                "IsBarcodeWidthMin", "条码宽", "BarcodeWidthMin", "条码宽", "IsBarcodeHeightMin", "条码高", "BarcodeheightMin", "条码高");
            AddGroup("再次识别", "IsDefectAgain", "再次判定", "ThreshIni", "起始判定值", "ThreshStep", "判定步进值", "ThreshCount", "判定次数");
            AddGroup("判断", "IsJudgeLen", "使能判断长度", "JudgeLen", "判断长度", "IsJudgeTxt", "使能判断信息", "JudgeContext", "判断信息", "DefaultTxt", "默认文本",
                "IsSort", "排序", "ePosSort", "排序方向");
        }

        internal static void ShowMessage(Label lbl, TrainCodeProcessChangedArgs e)
        {
            // Appends instead of replacing. For example, a success with the code "A1" adds the
            // line "OK: A1".
            lbl.Text += (e.IsSuccess ? "OK: " : "NG: ") + e.CodeString + "\n";
        }
    }
}
