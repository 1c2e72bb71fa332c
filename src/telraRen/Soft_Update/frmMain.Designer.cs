namespace telraRen.Soft_Update
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.txtBody = new System.Windows.Forms.TextBox();
            this.pbDef = new System.Windows.Forms.ProgressBar();
            this.gbDown = new System.Windows.Forms.GroupBox();
            this.cboDown = new System.Windows.Forms.ComboBox();
            this.lTitle = new System.Windows.Forms.Label();
            this.btnDown = new System.Windows.Forms.Button();
            this.pic = new System.Windows.Forms.PictureBox();
            this.lNoRun = new System.Windows.Forms.Label();
            this.gbDown.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
            this.SuspendLayout();
            // 
            // txtBody
            // 
            this.txtBody.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.txtBody.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.txtBody.Location = new System.Drawing.Point(183, 23);
            this.txtBody.Multiline = true;
            this.txtBody.Name = "txtBody";
            this.txtBody.ReadOnly = true;
            this.txtBody.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBody.Size = new System.Drawing.Size(408, 144);
            this.txtBody.TabIndex = 0;
            this.txtBody.TabStop = false;
            // 
            // pbDef
            // 
            this.pbDef.Location = new System.Drawing.Point(34, 177);
            this.pbDef.Name = "pbDef";
            this.pbDef.Size = new System.Drawing.Size(564, 11);
            this.pbDef.TabIndex = 1;
            // 
            // gbDown
            // 
            this.gbDown.Controls.Add(this.cboDown);
            this.gbDown.Controls.Add(this.lTitle);
            this.gbDown.Controls.Add(this.btnDown);
            this.gbDown.Enabled = false;
            this.gbDown.Location = new System.Drawing.Point(34, 194);
            this.gbDown.Name = "gbDown";
            this.gbDown.Size = new System.Drawing.Size(564, 56);
            this.gbDown.TabIndex = 6;
            this.gbDown.TabStop = false;
            // 
            // cboDown
            // 
            this.cboDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDown.FormattingEnabled = true;
            this.cboDown.Location = new System.Drawing.Point(237, 20);
            this.cboDown.Name = "cboDown";
            this.cboDown.Size = new System.Drawing.Size(167, 20);
            this.cboDown.TabIndex = 2;
            // 
            // lTitle
            // 
            this.lTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(1)))), ((int)(((byte)(1)))));
            this.lTitle.Location = new System.Drawing.Point(13, 20);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(218, 21);
            this.lTitle.TabIndex = 6;
            this.lTitle.Text = ".........................";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(414, 16);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(136, 29);
            this.btnDown.TabIndex = 1;
            this.btnDown.Text = "开始升级";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // pic
            // 
            this.pic.Image = ((System.Drawing.Image)(resources.GetObject("pic.Image")));
            this.pic.Location = new System.Drawing.Point(40, 32);
            this.pic.Name = "pic";
            this.pic.Size = new System.Drawing.Size(129, 129);
            this.pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pic.TabIndex = 7;
            this.pic.TabStop = false;
            // 
            // lNoRun
            // 
            this.lNoRun.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lNoRun.Location = new System.Drawing.Point(175, 23);
            this.lNoRun.Name = "lNoRun";
            this.lNoRun.Size = new System.Drawing.Size(423, 145);
            this.lNoRun.TabIndex = 8;
            this.lNoRun.Text = "请不要手动执行此更新程序.\r\n\r\n此升级程序只能由软件自动调用执行.";
            this.lNoRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(631, 276);
            this.Controls.Add(this.lNoRun);
            this.Controls.Add(this.pic);
            this.Controls.Add(this.gbDown);
            this.Controls.Add(this.pbDef);
            this.Controls.Add(this.txtBody);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "软件在线更新";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.gbDown.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
        #endregion

        private System.Windows.Forms.TextBox txtBody;
        private System.Windows.Forms.ProgressBar pbDef;
        private System.Windows.Forms.GroupBox gbDown;
        private System.Windows.Forms.ComboBox cboDown;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Label lTitle;
        private System.Windows.Forms.PictureBox pic;
        private System.Windows.Forms.Label lNoRun;
    }
}
