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
            AddGroup("条码", "CodeType", "DetectionNumber", "IsUseEntireImage", "IsShowMark");
            AddGroup("训练", "IsTrainEnable");
            Label msg = AddButton("训练", tool.TrainBarcode);
            EventHandler<TrainCodeProcessChangedArgs> show = (s, e) => ShowMessage(msg, e);
            tool.TrainCodeChangedNotify += show;
            FormClosed += (s, e) => tool.TrainCodeChangedNotify -= show;
            AddGroup("预处理", "IsInvert", "IsMirror", "IsProcessEnable", "MultImage", "AddImage", "IsFlowIterations", "FlowIterations",
                "IsErosion", "ErosionXY", "IsDilation", "DilationXY");
            AddButton("预览", () => { tool.ShowProcessImage(); ShowImage(tool.hoRstImg); });
            AddGroup("识别选项", "IsAutoSet", "IsElementSizeMin", "ElementSize", "IsScanLineNum", "ScanLines", "IsMeansThresh", "MeansThresh",
                "IsMeanThreshAbs", "MeanThreshAbs", "IsBarcodeWidthMin", "BarcodeWidthMin", "IsBarcodeHeightMin", "BarcodeheightMin");
            AddGroup("再次识别", "IsDefectAgain", "ThreshIni", "ThreshStep", "ThreshCount");
            AddGroup("判断", "IsJudgeLen", "JudgeLen", "IsJudgeTxt", "JudgeContext", "DefaultTxt", "IsSort", "ePosSort");
        }

        internal static void ShowMessage(Label lbl, TrainCodeProcessChangedArgs e)
        {
            lbl.Text += (e.IsSuccess ? "OK: " : "NG: ") + e.CodeString + "\n";
        }
    }
}
