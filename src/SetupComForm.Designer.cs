namespace DownloadTool
{
    partial class SetupComForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.commBaudRate = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.commDataBits = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.commParity = new System.Windows.Forms.TextBox();
            this.commStopBits = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.commBaudRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commDataBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commStopBits)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Communication speed:";
            // 
            // commBaudRate
            // 
            this.commBaudRate.Location = new System.Drawing.Point(172, 53);
            this.commBaudRate.Minimum = new decimal(new int[] {
            1200,
            0,
            0,
            0});
            this.commBaudRate.Name = "commBaudRate";
            this.commBaudRate.Size = new System.Drawing.Size(58, 20);
            this.commBaudRate.TabIndex = 3;
            this.commBaudRate.Value = new decimal(new int[] {
            9600,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(233, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "bps";
            // 
            // commDataBits
            // 
            this.commDataBits.Location = new System.Drawing.Point(172, 107);
            this.commDataBits.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.commDataBits.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.commDataBits.Name = "commDataBits";
            this.commDataBits.Size = new System.Drawing.Size(39, 20);
            this.commDataBits.TabIndex = 6;
            this.commDataBits.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(109, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Num. of data bitss, 1:";
            // 
            // commParity
            // 
            this.commParity.Enabled = false;
            this.commParity.Location = new System.Drawing.Point(172, 133);
            this.commParity.MaxLength = 10;
            this.commParity.Name = "commParity";
            this.commParity.Size = new System.Drawing.Size(85, 20);
            this.commParity.TabIndex = 9;
            this.commParity.Text = "Even";
            // 
            // commStopBits
            // 
            this.commStopBits.Location = new System.Drawing.Point(172, 160);
            this.commStopBits.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.commStopBits.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.commStopBits.Name = "commStopBits";
            this.commStopBits.Size = new System.Drawing.Size(36, 20);
            this.commStopBits.TabIndex = 10;
            this.commStopBits.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 162);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(165, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Num. of 1-level at the message end:";
            // 
            // SetupComForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 242);
            this.Controls.Add(this.commBaudRate);
            this.Controls.Add(this.commStopBits);
            this.Controls.Add(this.commDataBits);
            this.Controls.Add(this.commParity);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Icon = global::DownloadTool.Properties.Resources.gateway_icon_default_16x16;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupComForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Communication attributes";
            this.Load += new System.EventHandler(this.SetupComForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.commBaudRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commDataBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commStopBits)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown commBaudRate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown commDataBits;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox commParity;
        private System.Windows.Forms.NumericUpDown commStopBits;
        private System.Windows.Forms.Label label4;
    }
}
