using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxHSDISPLAYLib;
using BelnoTor.ToolBase;
using HalconDotNet;
using HSCLASSLIBRARYLib;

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
            Label msg = AddButton(Settings, "训练", tool.TrainBarcode);
            EventHandler<TrainCodeProcessChangedArgs> show = (s, e) => ShowMessage(msg, e);
            tool.TrainCodeChangedNotify += show;
            FormClosed += (s, e) => tool.TrainCodeChangedNotify -= show;
            AddGroup("预处理", "IsInvert", "IsMirror", "IsProcessEnable", "MultImage", "AddImage", "IsFlowIterations", "FlowIterations",
                "IsErosion", "ErosionXY", "IsDilation", "DilationXY");
            AddButton(Settings, "预览", () => { tool.ShowProcessImage(); ShowPreview(Display, tool.hoRstImg, tool.Name); });
            AddGroup("识别选项", "IsAutoSet", "IsElementSizeMin", "ElementSize", "IsScanLineNum", "ScanLines", "IsMeansThresh", "MeansThresh",
                "IsMeanThreshAbs", "MeanThreshAbs", "IsBarcodeWidthMin", "BarcodeWidthMin", "IsBarcodeHeightMin", "BarcodeheightMin");
            AddGroup("再次识别", "IsDefectAgain", "ThreshIni", "ThreshStep", "ThreshCount");
            AddGroup("判断", "IsJudgeLen", "JudgeLen", "IsJudgeTxt", "JudgeContext", "DefaultTxt", "IsSort", "ePosSort");
        }

        /// <summary>A button running act in the settings, with a label for its messages.</summary>
        internal static Label AddButton(FlowLayoutPanel settings, string text, Action act)
        {
            Button btn = new Button { Text = text, AutoSize = true };
            Label lbl = new Label { AutoSize = true, MaximumSize = new System.Drawing.Size(300, 0) };
            btn.Click += (s, e) => { lbl.Text = string.Empty; act(); };
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true };
            row.Controls.AddRange(new Control[] { btn, lbl });
            settings.Controls.Add(row);
            return lbl;
        }

        internal static void ShowMessage(Label lbl, TrainCodeProcessChangedArgs e)
        {
            lbl.Text += (e.IsSuccess ? "OK: " : "NG: ") + e.CodeString + "\n";
        }

        /// <summary>Shows an image on the display through a HexSight image of its own in the view "Preview".</summary>
        internal static void ShowPreview(AxHSDisplay display, HImage img, string name)
        {
            string type;
            int w, h;
            IntPtr p = img.GetImagePointer1(out type, out w, out h);
            byte[] px = new byte[w * h];
            Marshal.Copy(p, px, 0, px.Length);
            HSImage hs = HSDISPLAYLib.HSDisplay.Database.AddImage("Preview", name);
            hs.Create(0, w, h);
            hs.CopyFromSafeArray(px);
            display.set_ImageViewName(0, "Preview");
            display.set_ImageName(0, name);
            display.RefreshDisplay();
        }
    }
}
