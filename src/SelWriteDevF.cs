/*
 * Confirmation dialog shown before writing the configuration to the device. Load puts localized
 * texts on the title, message, buttons and checkbox, and OK and Cancel close it through their
 * DialogResult. The caller then reads NeedWiteFS to learn whether the checkbox was left ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DownloadTool {
    /// <summary>
    /// Форма подтверждения записи конфигурации в устройство
    /// </summary>
    public class SelWriteDevF : System.Windows.Forms.Form {

        private System.Windows.Forms.Label lMsg;
        private System.Windows.Forms.PictureBox pic;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Reads the checkbox live; it starts ticked, so a caller whose user leaves it alone gets
        /// true.
        /// </summary>
        public bool NeedWiteFS { get { return cbNeedWriteFS.Checked; } }
        public SelWriteDevF() {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces every designer placeholder, including the checkbox label, once
        /// InitializeComponent has built the controls.
        /// </summary>
        private void SelWriteDevF_Load(object sender, EventArgs e) {
            Text = Properties.Resources.msgWriteConf;
            lMsg.Text = Properties.Resources.msgWriteQ;
            btOk.Text = Properties.Resources.btOkSpecF;
            btCancel.Text = Properties.Resources.btCancel;
            cbNeedWriteFS.Text = Properties.Resources.cbNeedWFS;
        }
        /// <summary>
        /// Resources cleanup
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private System.Windows.Forms.CheckBox cbNeedWriteFS;
        private void InitializeComponent() {
            this.lMsg = new System.Windows.Forms.Label();
            this.pic = new System.Windows.Forms.PictureBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.cbNeedWriteFS = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
            this.SuspendLayout();
            // 
            // lMsg
            // 
            this.lMsg.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lMsg.ForeColor = System.Drawing.Color.Navy;
            this.lMsg.Location = new System.Drawing.Point(124, 23);
            this.lMsg.Name = "lMsg";
            this.lMsg.Size = new System.Drawing.Size(263, 55);
            this.lMsg.TabIndex = 0;
            this.lMsg.Text = "-";
            this.lMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pic
            // 
            this.pic.Image = global::DownloadTool.Properties.Resources.question24;
            this.pic.Location = new System.Drawing.Point(40, 23);
            this.pic.Name = "pic";
            this.pic.Size = new System.Drawing.Size(55, 50);
            this.pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic.TabIndex = 1;
            this.pic.TabStop = false;
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Image = global::DownloadTool.Properties.Resources.check16;
            this.btOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btOk.Location = new System.Drawing.Point(40, 137);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(135, 25);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "ok";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Image = global::DownloadTool.Properties.Resources.delete16;
            this.btCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btCancel.Location = new System.Drawing.Point(247, 137);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(135, 25);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "-";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // cbNeedWriteFS
            // 
            this.cbNeedWriteFS.AutoSize = true;
            this.cbNeedWriteFS.Checked = true;
            this.cbNeedWriteFS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbNeedWriteFS.Location = new System.Drawing.Point(40, 101);
            this.cbNeedWriteFS.Name = "cbNeedWriteFS";
            this.cbNeedWriteFS.Size = new System.Drawing.Size(127, 17);
            this.cbNeedWriteFS.TabIndex = 4;
            this.cbNeedWriteFS.Text = "Need write FS (icons)";
            this.cbNeedWriteFS.UseVisualStyleBackColor = true;
            // 
            // SelWriteDevF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 179);
            this.Controls.Add(this.cbNeedWriteFS);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.pic);
            this.Controls.Add(this.lMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelWriteDevF";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelWriteDevF";
            this.Load += new System.EventHandler(this.SelWriteDevF_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
