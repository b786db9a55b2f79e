namespace BelnoTor.ParticularTool
{
    partial class FrmImgProcess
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmImgProcess));
            this.label1 = new System.Windows.Forms.Label();
            this.tbxEspTime = new System.Windows.Forms.TextBox();
            this.btnReadCode = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpgInput = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ucRectRoi1 = new BelnoTor.ToolBase.ucRectRoi();
            this.btnRoiDefault = new System.Windows.Forms.Button();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.uCbxInImageSelection = new System.Windows.Forms.ComboBox();
            this.chkUseEntireImage = new System.Windows.Forms.CheckBox();
            this.tpgResultAnalyze = new System.Windows.Forms.TabPage();
            this.lvwContext = new BelnoTor.ParticularTool.uListViewProc();
            this.chkIsEnable = new System.Windows.Forms.CheckBox();
            this.cbxOperateType = new System.Windows.Forms.ComboBox();
            this.btnDn = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.tbxDesc = new System.Windows.Forms.TextBox();
            this.hDisplay1 = new BelnoTor.HDisplayROI.HDisplay();
            this.label2 = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.tbxVal1 = new System.Windows.Forms.TextBox();
            this.tbxVal2 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.axHSDisplay1 = new AxHSDISPLAYLib.AxHSDisplay();
            this.tabControl1.SuspendLayout();
            this.tpgInput.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.tpgResultAnalyze.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axHSDisplay1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 532);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "执行时间";
            // 
            // tbxEspTime
            // 
            this.tbxEspTime.Location = new System.Drawing.Point(66, 528);
            this.tbxEspTime.Name = "tbxEspTime";
            this.tbxEspTime.ReadOnly = true;
            this.tbxEspTime.Size = new System.Drawing.Size(109, 21);
            this.tbxEspTime.TabIndex = 3;
            // 
            // btnReadCode
            // 
            this.btnReadCode.Location = new System.Drawing.Point(265, 522);
            this.btnReadCode.Name = "btnReadCode";
            this.btnReadCode.Size = new System.Drawing.Size(75, 32);
            this.btnReadCode.TabIndex = 0;
            this.btnReadCode.Text = "执行";
            this.btnReadCode.UseVisualStyleBackColor = true;
            this.btnReadCode.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(361, 522);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 32);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tpgInput);
            this.tabControl1.Controls.Add(this.tpgResultAnalyze);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(352, 519);
            this.tabControl1.TabIndex = 37;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tpgInput
            // 
            this.tpgInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tpgInput.Controls.Add(this.groupBox1);
            this.tpgInput.Controls.Add(this.groupBox10);
            this.tpgInput.Controls.Add(this.chkUseEntireImage);
            this.tpgInput.Location = new System.Drawing.Point(4, 25);
            this.tpgInput.Name = "tpgInput";
            this.tpgInput.Padding = new System.Windows.Forms.Padding(3);
            this.tpgInput.Size = new System.Drawing.Size(344, 482);
            this.tpgInput.TabIndex = 2;
            this.tpgInput.Text = "输入";
            this.tpgInput.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ucRectRoi1);
            this.groupBox1.Controls.Add(this.btnRoiDefault);
            this.groupBox1.Location = new System.Drawing.Point(2, 252);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 222);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "检测区域";
            // 
            // ucRectRoi1
            // 
            this.ucRectRoi1.IsUseCalib = false;
            this.ucRectRoi1.Location = new System.Drawing.Point(9, 23);
            this.ucRectRoi1.Margin = new System.Windows.Forms.Padding(6);
            this.ucRectRoi1.Name = "ucRectRoi1";
            this.ucRectRoi1.Size = new System.Drawing.Size(325, 145);
            this.ucRectRoi1.SltIdx = 0;
            this.ucRectRoi1.TabIndex = 33;
            this.ucRectRoi1.toolInst = null;
            this.ucRectRoi1.RefreshRoiValueChangedNotify += new System.EventHandler<BelnoTor.ToolBase.RefreshRoiValueChangedArgs>(this.OnNumericValueChange);
            // 
            // btnRoiDefault
            // 
            this.btnRoiDefault.Location = new System.Drawing.Point(255, 177);
            this.btnRoiDefault.Name = "btnRoiDefault";
            this.btnRoiDefault.Size = new System.Drawing.Size(75, 32);
            this.btnRoiDefault.TabIndex = 32;
            this.btnRoiDefault.Text = "默认";
            this.btnRoiDefault.UseVisualStyleBackColor = true;
            this.btnRoiDefault.Click += new System.EventHandler(this.btnRoiDefault_Click);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.uCbxInImageSelection);
            this.groupBox10.Location = new System.Drawing.Point(2, 6);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(336, 73);
            this.groupBox10.TabIndex = 30;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "图像设置";
            // 
            // uCbxInImageSelection
            // 
            this.uCbxInImageSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uCbxInImageSelection.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uCbxInImageSelection.FormattingEnabled = true;
            this.uCbxInImageSelection.Location = new System.Drawing.Point(69, 23);
            this.uCbxInImageSelection.Name = "uCbxInImageSelection";
            this.uCbxInImageSelection.Size = new System.Drawing.Size(177, 25);
            this.uCbxInImageSelection.TabIndex = 3;
            this.uCbxInImageSelection.SelectedIndexChanged += new System.EventHandler(this.uCbxInImageSelection_SelectedIndexChanged);
            // 
            // chkUseEntireImage
            // 
            this.chkUseEntireImage.AutoSize = true;
            this.chkUseEntireImage.Location = new System.Drawing.Point(58, 209);
            this.chkUseEntireImage.Name = "chkUseEntireImage";
            this.chkUseEntireImage.Size = new System.Drawing.Size(72, 16);
            this.chkUseEntireImage.TabIndex = 0;
            this.chkUseEntireImage.Text = "全图搜索";
            this.chkUseEntireImage.UseVisualStyleBackColor = true;
            this.chkUseEntireImage.CheckedChanged += new System.EventHandler(this.ChkUseEntireImage_CheckedChanged);
            // 
            // tpgResultAnalyze
            // 
            this.tpgResultAnalyze.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tpgResultAnalyze.Controls.Add(this.lvwContext);
            this.tpgResultAnalyze.Controls.Add(this.chkIsEnable);
            this.tpgResultAnalyze.Controls.Add(this.cbxOperateType);
            this.tpgResultAnalyze.Controls.Add(this.btnDn);
            this.tpgResultAnalyze.Controls.Add(this.btnUp);
            this.tpgResultAnalyze.Controls.Add(this.tbxDesc);
            this.tpgResultAnalyze.Controls.Add(this.hDisplay1);
            this.tpgResultAnalyze.Controls.Add(this.label2);
            this.tpgResultAnalyze.Controls.Add(this.btnRemove);
            this.tpgResultAnalyze.Controls.Add(this.btnAdd);
            this.tpgResultAnalyze.Controls.Add(this.btnModify);
            this.tpgResultAnalyze.Controls.Add(this.tbxVal1);
            this.tpgResultAnalyze.Controls.Add(this.tbxVal2);
            this.tpgResultAnalyze.Controls.Add(this.label12);
            this.tpgResultAnalyze.Controls.Add(this.label14);
            this.tpgResultAnalyze.Location = new System.Drawing.Point(4, 25);
            this.tpgResultAnalyze.Name = "tpgResultAnalyze";
            this.tpgResultAnalyze.Padding = new System.Windows.Forms.Padding(3);
            this.tpgResultAnalyze.Size = new System.Drawing.Size(344, 490);
            this.tpgResultAnalyze.TabIndex = 3;
            this.tpgResultAnalyze.Text = "计算结果";
            this.tpgResultAnalyze.UseVisualStyleBackColor = true;
            // 
            // lvwContext
            // 
            this.lvwContext.IsSelected = false;
            this.lvwContext.Location = new System.Drawing.Point(-1, 263);
            this.lvwContext.Name = "lvwContext";
            this.lvwContext.Size = new System.Drawing.Size(344, 132);
            this.lvwContext.TabIndex = 45;
            this.lvwContext.UseCompatibleStateImageBehavior = false;
            // 
            // chkIsEnable
            // 
            this.chkIsEnable.AutoSize = true;
            this.chkIsEnable.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkIsEnable.Location = new System.Drawing.Point(19, 437);
            this.chkIsEnable.Name = "chkIsEnable";
            this.chkIsEnable.Size = new System.Drawing.Size(48, 16);
            this.chkIsEnable.TabIndex = 43;
            this.chkIsEnable.Text = "启用";
            this.chkIsEnable.UseVisualStyleBackColor = true;
            // 
            // cbxOperateType
            // 
            this.cbxOperateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxOperateType.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbxOperateType.FormattingEnabled = true;
            this.cbxOperateType.Location = new System.Drawing.Point(21, 401);
            this.cbxOperateType.Name = "cbxOperateType";
            this.cbxOperateType.Size = new System.Drawing.Size(83, 25);
            this.cbxOperateType.TabIndex = 42;
            this.cbxOperateType.SelectedIndexChanged += new System.EventHandler(this.cbxOperateType_SelectedIndexChanged);
            // 
            // btnDn
            // 
            this.btnDn.Location = new System.Drawing.Point(232, 397);
            this.btnDn.Name = "btnDn";
            this.btnDn.Size = new System.Drawing.Size(32, 32);
            this.btnDn.TabIndex = 41;
            this.btnDn.Text = "↓";
            this.btnDn.UseVisualStyleBackColor = true;
            this.btnDn.Click += new System.EventHandler(this.btnDn_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(198, 397);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(32, 32);
            this.btnUp.TabIndex = 41;
            this.btnUp.Text = "↑";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // tbxDesc
            // 
            this.tbxDesc.Location = new System.Drawing.Point(58, 462);
            this.tbxDesc.Name = "tbxDesc";
            this.tbxDesc.Size = new System.Drawing.Size(274, 21);
            this.tbxDesc.TabIndex = 40;
            // 
            // hDisplay1
            // 
            this.hDisplay1.BackColor = System.Drawing.Color.Silver;
            this.hDisplay1.Index = 0;
            this.hDisplay1.IsCreated = false;
            this.hDisplay1.IsCrossLine = false;
            this.hDisplay1.IsMoveEnable = false;
            this.hDisplay1.IsShowRoi = false;
            this.hDisplay1.IsShowStatus = false;
            this.hDisplay1.IsShowTitle = false;
            this.hDisplay1.IsZoomEnable = false;
            this.hDisplay1.Location = new System.Drawing.Point(-1, -1);
            this.hDisplay1.Name = "hDisplay1";
            this.hDisplay1.Size = new System.Drawing.Size(344, 265);
            this.hDisplay1.TabIndex = 36;
            this.hDisplay1.Title = "相机";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 465);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 39;
            this.label2.Text = "注释";
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(160, 397);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(32, 32);
            this.btnRemove.TabIndex = 36;
            this.btnRemove.Text = "-";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(121, 397);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(32, 32);
            this.btnAdd.TabIndex = 37;
            this.btnAdd.Text = "+";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnModify
            // 
            this.btnModify.Location = new System.Drawing.Point(292, 397);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(40, 32);
            this.btnModify.TabIndex = 38;
            this.btnModify.Text = "设置";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // tbxVal1
            // 
            this.tbxVal1.Location = new System.Drawing.Point(126, 435);
            this.tbxVal1.Name = "tbxVal1";
            this.tbxVal1.Size = new System.Drawing.Size(71, 21);
            this.tbxVal1.TabIndex = 35;
            // 
            // tbxVal2
            // 
            this.tbxVal2.Location = new System.Drawing.Point(256, 435);
            this.tbxVal2.Name = "tbxVal2";
            this.tbxVal2.Size = new System.Drawing.Size(75, 21);
            this.tbxVal2.TabIndex = 33;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(209, 439);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(35, 12);
            this.label12.TabIndex = 32;
            this.label12.Text = "参数2";
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(79, 439);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(35, 12);
            this.label14.TabIndex = 28;
            this.label14.Text = "参数1";
            // 
            // axHSDisplay1
            // 
            this.axHSDisplay1.Enabled = true;
            this.axHSDisplay1.Location = new System.Drawing.Point(361, 28);
            this.axHSDisplay1.Name = "axHSDisplay1";
            this.axHSDisplay1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axHSDisplay1.OcxState")));
            this.axHSDisplay1.Size = new System.Drawing.Size(511, 490);
            this.axHSDisplay1.TabIndex = 44;
            this.axHSDisplay1.DblClick += new System.EventHandler(this.axHSDisplay1_DblClick);
            this.axHSDisplay1.RectangleMarkerChange += new AxHSDISPLAYLib._DHSDisplayEvents_RectangleMarkerChangeEventHandler(this.axHSDisplay1_RectangleMarkerChange);
            this.axHSDisplay1.AxesMarkerChange += new AxHSDISPLAYLib._DHSDisplayEvents_AxesMarkerChangeEventHandler(this.axHSDisplay1_AxesMarkerChange);
            // 
            // FrmImgProcess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 562);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.axHSDisplay1);
            this.Controls.Add(this.tbxEspTime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnReadCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmImgProcess";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmReadCode_FormClosing);
            this.Load += new System.EventHandler(this.FrmReadCode_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpgInput.ResumeLayout(false);
            this.tpgInput.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.tpgResultAnalyze.ResumeLayout(false);
            this.tpgResultAnalyze.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axHSDisplay1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxEspTime;
        private System.Windows.Forms.Button btnReadCode;
        private System.Windows.Forms.Button btnOK;
        private BelnoTor.HDisplayROI.HDisplay hDisplay1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpgInput;
        private System.Windows.Forms.GroupBox groupBox1;
        private ToolBase.ucRectRoi ucRectRoi1;
        private System.Windows.Forms.Button btnRoiDefault;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.ComboBox uCbxInImageSelection;
        private System.Windows.Forms.CheckBox chkUseEntireImage;
        private System.Windows.Forms.TabPage tpgResultAnalyze;
        private AxHSDISPLAYLib.AxHSDisplay axHSDisplay1;
        private System.Windows.Forms.CheckBox chkIsEnable;
        private System.Windows.Forms.ComboBox cbxOperateType;
        private System.Windows.Forms.Button btnDn;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.TextBox tbxDesc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnModify;
        private System.Windows.Forms.TextBox tbxVal1;
        private System.Windows.Forms.TextBox tbxVal2;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private uListViewProc lvwContext;
    }
}
