namespace BelnoTor.ParticularTool
{
    partial class FrmLnUser
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLnUser));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.uCbxInImageSelection = new System.Windows.Forms.ComboBox();
            this.btnColorOK = new System.Windows.Forms.Button();
            this.gbxAngle = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbxOffset = new System.Windows.Forms.TextBox();
            this.tbxAngle = new System.Windows.Forms.TextBox();
            this.uQuoteAngle = new BelnoTor.ToolBase.uQuoteOne();
            this.radByQValue = new System.Windows.Forms.RadioButton();
            this.rdoByLine = new System.Windows.Forms.RadioButton();
            this.uQuoteLine = new BelnoTor.ToolAuxiliary.uQuoteMs();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbxDevia = new System.Windows.Forms.TextBox();
            this.uQuoteDevia = new BelnoTor.ToolBase.uQuoteOne();
            this.gbxPoint1 = new System.Windows.Forms.GroupBox();
            this.uQuotePnt1 = new BelnoTor.ToolBase.uQuoteOne();
            this.tbxPnt1 = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cbxLineType = new System.Windows.Forms.ComboBox();
            this.gbxPoint2 = new System.Windows.Forms.GroupBox();
            this.uQuotePnt2 = new BelnoTor.ToolBase.uQuoteOne();
            this.tbxPnt2 = new System.Windows.Forms.TextBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radToEdge = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbxLenRate = new System.Windows.Forms.TextBox();
            this.lblRst = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dlgColor = new System.Windows.Forms.ColorDialog();
            this.axHSDisplay1 = new AxHSDISPLAYLib.AxHSDisplay();
            this.groupBox10.SuspendLayout();
            this.gbxAngle.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbxPoint1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.gbxPoint2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axHSDisplay1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(357, 468);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 32);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "关闭";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(197, 468);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 32);
            this.btnTest.TabIndex = 10;
            this.btnTest.Text = "测试";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.uCbxInImageSelection);
            this.groupBox10.Location = new System.Drawing.Point(3, 3);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(336, 56);
            this.groupBox10.TabIndex = 30;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "输入图像";
            // 
            // uCbxInImageSelection
            // 
            this.uCbxInImageSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uCbxInImageSelection.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uCbxInImageSelection.FormattingEnabled = true;
            this.uCbxInImageSelection.Location = new System.Drawing.Point(104, 20);
            this.uCbxInImageSelection.Name = "uCbxInImageSelection";
            this.uCbxInImageSelection.Size = new System.Drawing.Size(163, 25);
            this.uCbxInImageSelection.TabIndex = 3;
            this.uCbxInImageSelection.SelectedIndexChanged += new System.EventHandler(this.uCbxInImageSelection_SelectedIndexChanged);
            // 
            // btnColorOK
            // 
            this.btnColorOK.BackColor = System.Drawing.Color.LimeGreen;
            this.btnColorOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColorOK.Location = new System.Drawing.Point(191, 422);
            this.btnColorOK.Name = "btnColorOK";
            this.btnColorOK.Size = new System.Drawing.Size(80, 23);
            this.btnColorOK.TabIndex = 32;
            this.btnColorOK.Text = "显示颜色";
            this.btnColorOK.UseVisualStyleBackColor = false;
            this.btnColorOK.Click += new System.EventHandler(this.btnColorOK_Click);
            // 
            // gbxAngle
            // 
            this.gbxAngle.Controls.Add(this.label4);
            this.gbxAngle.Controls.Add(this.tbxOffset);
            this.gbxAngle.Controls.Add(this.tbxAngle);
            this.gbxAngle.Controls.Add(this.uQuoteAngle);
            this.gbxAngle.Controls.Add(this.radByQValue);
            this.gbxAngle.Controls.Add(this.rdoByLine);
            this.gbxAngle.Controls.Add(this.uQuoteLine);
            this.gbxAngle.Location = new System.Drawing.Point(3, 191);
            this.gbxAngle.Name = "gbxAngle";
            this.gbxAngle.Size = new System.Drawing.Size(336, 107);
            this.gbxAngle.TabIndex = 42;
            this.gbxAngle.TabStop = false;
            this.gbxAngle.Text = "角度";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(28, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 44;
            this.label4.Text = "角度补偿";
            // 
            // tbxOffset
            // 
            this.tbxOffset.Location = new System.Drawing.Point(104, 81);
            this.tbxOffset.Name = "tbxOffset";
            this.tbxOffset.Size = new System.Drawing.Size(86, 21);
            this.tbxOffset.TabIndex = 43;
            this.tbxOffset.TextChanged += new System.EventHandler(this.tbxOffset_TextChanged);
            // 
            // tbxAngle
            // 
            this.tbxAngle.Location = new System.Drawing.Point(273, 51);
            this.tbxAngle.Name = "tbxAngle";
            this.tbxAngle.ReadOnly = true;
            this.tbxAngle.Size = new System.Drawing.Size(51, 21);
            this.tbxAngle.TabIndex = 41;
            // 
            // uQuoteAngle
            // 
            this.uQuoteAngle.Enabled = false;
            this.uQuoteAngle.Location = new System.Drawing.Point(104, 47);
            this.uQuoteAngle.Name = "uQuoteAngle";
            this.uQuoteAngle.Size = new System.Drawing.Size(163, 28);
            this.uQuoteAngle.TabIndex = 42;
            this.uQuoteAngle.toolInst = null;
            this.uQuoteAngle.yQuote =  BelnoTor.ToolBase.QuoteType.Result;
            // 
            // radByQValue
            // 
            this.radByQValue.AutoSize = true;
            this.radByQValue.Location = new System.Drawing.Point(11, 53);
            this.radByQValue.Name = "radByQValue";
            this.radByQValue.Size = new System.Drawing.Size(89, 16);
            this.radByQValue.TabIndex = 1;
            this.radByQValue.TabStop = true;
            this.radByQValue.Text = "依据 引用值";
            this.radByQValue.UseVisualStyleBackColor = true;
            this.radByQValue.CheckedChanged += new System.EventHandler(this.radByQValue_CheckedChanged);
            // 
            // rdoByLine
            // 
            this.rdoByLine.AutoSize = true;
            this.rdoByLine.Location = new System.Drawing.Point(12, 20);
            this.rdoByLine.Name = "rdoByLine";
            this.rdoByLine.Size = new System.Drawing.Size(77, 16);
            this.rdoByLine.TabIndex = 0;
            this.rdoByLine.TabStop = true;
            this.rdoByLine.Text = "依据 直线";
            this.rdoByLine.UseVisualStyleBackColor = true;
            this.rdoByLine.CheckedChanged += new System.EventHandler(this.rdoByLine_CheckedChanged);
            // 
            // uQuoteLine
            // 
            this.uQuoteLine.Enabled = false;
            this.uQuoteLine.Location = new System.Drawing.Point(104, 14);
            this.uQuoteLine.Name = "uQuoteLine";
            this.uQuoteLine.SelectedText = "";
            this.uQuoteLine.Size = new System.Drawing.Size(163, 31);
            this.uQuoteLine.TabIndex = 35;
            this.uQuoteLine.toolInst = null;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbxDevia);
            this.groupBox2.Controls.Add(this.uQuoteDevia);
            this.groupBox2.Location = new System.Drawing.Point(3, 304);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(336, 56);
            this.groupBox2.TabIndex = 43;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "偏移";
            // 
            // tbxDevia
            // 
            this.tbxDevia.Location = new System.Drawing.Point(207, 23);
            this.tbxDevia.Name = "tbxDevia";
            this.tbxDevia.ReadOnly = true;
            this.tbxDevia.Size = new System.Drawing.Size(117, 21);
            this.tbxDevia.TabIndex = 41;
            // 
            // uQuoteDevia
            // 
            this.uQuoteDevia.Location = new System.Drawing.Point(15, 19);
            this.uQuoteDevia.Name = "uQuoteDevia";
            this.uQuoteDevia.Size = new System.Drawing.Size(187, 28);
            this.uQuoteDevia.TabIndex = 42;
            this.uQuoteDevia.toolInst = null;
            this.uQuoteDevia.yQuote =  BelnoTor.ToolBase.QuoteType.Result;
            // 
            // gbxPoint1
            // 
            this.gbxPoint1.Controls.Add(this.uQuotePnt1);
            this.gbxPoint1.Controls.Add(this.tbxPnt1);
            this.gbxPoint1.Location = new System.Drawing.Point(3, 127);
            this.gbxPoint1.Name = "gbxPoint1";
            this.gbxPoint1.Size = new System.Drawing.Size(336, 56);
            this.gbxPoint1.TabIndex = 44;
            this.gbxPoint1.TabStop = false;
            this.gbxPoint1.Text = "起点";
            // 
            // uQuotePnt1
            // 
            this.uQuotePnt1.Location = new System.Drawing.Point(13, 20);
            this.uQuotePnt1.Name = "uQuotePnt1";
            this.uQuotePnt1.Size = new System.Drawing.Size(187, 28);
            this.uQuotePnt1.TabIndex = 40;
            this.uQuotePnt1.toolInst = null;
            this.uQuotePnt1.yQuote =  BelnoTor.ToolBase.QuoteType.Result;
            // 
            // tbxPnt1
            // 
            this.tbxPnt1.Location = new System.Drawing.Point(205, 24);
            this.tbxPnt1.Name = "tbxPnt1";
            this.tbxPnt1.ReadOnly = true;
            this.tbxPnt1.Size = new System.Drawing.Size(119, 21);
            this.tbxPnt1.TabIndex = 39;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cbxLineType);
            this.groupBox4.Location = new System.Drawing.Point(3, 65);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(336, 56);
            this.groupBox4.TabIndex = 45;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "基线类型";
            // 
            // cbxLineType
            // 
            this.cbxLineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLineType.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbxLineType.FormattingEnabled = true;
            this.cbxLineType.Items.AddRange(new object[] {
            "过点 + 角度",
            "起点 + 末点"});
            this.cbxLineType.Location = new System.Drawing.Point(104, 20);
            this.cbxLineType.Name = "cbxLineType";
            this.cbxLineType.Size = new System.Drawing.Size(163, 25);
            this.cbxLineType.TabIndex = 36;
            this.cbxLineType.SelectedIndexChanged += new System.EventHandler(this.cbxLineType_SelectedIndexChanged);
            // 
            // gbxPoint2
            // 
            this.gbxPoint2.Controls.Add(this.uQuotePnt2);
            this.gbxPoint2.Controls.Add(this.tbxPnt2);
            this.gbxPoint2.Location = new System.Drawing.Point(3, 190);
            this.gbxPoint2.Name = "gbxPoint2";
            this.gbxPoint2.Size = new System.Drawing.Size(336, 56);
            this.gbxPoint2.TabIndex = 46;
            this.gbxPoint2.TabStop = false;
            this.gbxPoint2.Text = "末点";
            // 
            // uQuotePnt2
            // 
            this.uQuotePnt2.Location = new System.Drawing.Point(13, 20);
            this.uQuotePnt2.Name = "uQuotePnt2";
            this.uQuotePnt2.Size = new System.Drawing.Size(187, 28);
            this.uQuotePnt2.TabIndex = 40;
            this.uQuotePnt2.toolInst = null;
            this.uQuotePnt2.yQuote =  BelnoTor.ToolBase.QuoteType.Result;
            // 
            // tbxPnt2
            // 
            this.tbxPnt2.Location = new System.Drawing.Point(205, 24);
            this.tbxPnt2.Name = "tbxPnt2";
            this.tbxPnt2.ReadOnly = true;
            this.tbxPnt2.Size = new System.Drawing.Size(107, 21);
            this.tbxPnt2.TabIndex = 39;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(132, 24);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(47, 16);
            this.radioButton1.TabIndex = 47;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "比例";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radToEdge
            // 
            this.radToEdge.AutoSize = true;
            this.radToEdge.Location = new System.Drawing.Point(15, 24);
            this.radToEdge.Name = "radToEdge";
            this.radToEdge.Size = new System.Drawing.Size(59, 16);
            this.radToEdge.TabIndex = 48;
            this.radToEdge.TabStop = true;
            this.radToEdge.Text = "至边界";
            this.radToEdge.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbxLenRate);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(this.radToEdge);
            this.groupBox1.Location = new System.Drawing.Point(3, 366);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 52);
            this.groupBox1.TabIndex = 49;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "长度";
            // 
            // tbxLenRate
            // 
            this.tbxLenRate.Location = new System.Drawing.Point(188, 22);
            this.tbxLenRate.Name = "tbxLenRate";
            this.tbxLenRate.Size = new System.Drawing.Size(80, 21);
            this.tbxLenRate.TabIndex = 49;
            this.tbxLenRate.TextChanged += new System.EventHandler(this.tbxLenRate_TextChanged);
            // 
            // lblRst
            // 
            this.lblRst.AutoSize = true;
            this.lblRst.Location = new System.Drawing.Point(462, 478);
            this.lblRst.Name = "lblRst";
            this.lblRst.Size = new System.Drawing.Size(17, 12);
            this.lblRst.TabIndex = 50;
            this.lblRst.Text = "：";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.groupBox10);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.gbxAngle);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.btnColorOK);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.gbxPoint1);
            this.panel1.Controls.Add(this.gbxPoint2);
            this.panel1.Location = new System.Drawing.Point(5, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(346, 450);
            this.panel1.TabIndex = 51;
            // 
            // axHSDisplay1
            // 
            this.axHSDisplay1.Enabled = true;
            this.axHSDisplay1.Location = new System.Drawing.Point(357, 9);
            this.axHSDisplay1.Name = "axHSDisplay1";
            this.axHSDisplay1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axHSDisplay1.OcxState")));
            this.axHSDisplay1.Size = new System.Drawing.Size(523, 449);
            this.axHSDisplay1.TabIndex = 52;
            // 
            // FrmLnUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 512);
            this.ControlBox = false;
            this.Controls.Add(this.axHSDisplay1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblRst);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnTest);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmLnUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "基准线";
            this.Load += new System.EventHandler(this.FrmFigure_Load);
            this.groupBox10.ResumeLayout(false);
            this.gbxAngle.ResumeLayout(false);
            this.gbxAngle.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbxPoint1.ResumeLayout(false);
            this.gbxPoint1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.gbxPoint2.ResumeLayout(false);
            this.gbxPoint2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axHSDisplay1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.GroupBox gbxPoint2;
        private ToolBase.uQuoteOne uQuotePnt2;
        private System.Windows.Forms.TextBox tbxPnt2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox cbxLineType;
        private System.Windows.Forms.GroupBox gbxPoint1;
        private ToolBase.uQuoteOne uQuotePnt1;
        private System.Windows.Forms.TextBox tbxPnt1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox tbxDevia;
        private ToolBase.uQuoteOne uQuoteDevia;
        private System.Windows.Forms.GroupBox gbxAngle;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxOffset;
        private System.Windows.Forms.TextBox tbxAngle;
        private ToolBase.uQuoteOne uQuoteAngle;
        private System.Windows.Forms.RadioButton radByQValue;
        private System.Windows.Forms.RadioButton rdoByLine;
        private ToolAuxiliary.uQuoteMs uQuoteLine;
        private System.Windows.Forms.Button btnColorOK;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.ComboBox uCbxInImageSelection;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radToEdge;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbxLenRate;
        private System.Windows.Forms.Label lblRst;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ColorDialog dlgColor;
        private AxHSDISPLAYLib.AxHSDisplay axHSDisplay1;
    }
}
