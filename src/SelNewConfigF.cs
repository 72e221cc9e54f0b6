/*
 * Asks the user to confirm creating a new configuration and choose a device type. The Load handler
 * swaps the designer's placeholder texts for localized resources, and two CheckedChanged handlers
 * keep the radio buttons in opposite states. OK and Cancel close the dialog through their
 * DialogResult. DevType is fixed to Leonis.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DownloadTool {
    /// <summary>
    /// Форма выбора типа устройства при создании нового конфигуратора
    /// </summary>
    public class SelNewConfigF : System.Windows.Forms.Form {
        /// <summary>
        /// выбранный тип устройства
        /// </summary>
        public eDevType DevType { get { return eDevType.Leonis; } }

        private System.Windows.Forms.Label lMsg;
        private System.Windows.Forms.PictureBox pic;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.RadioButton rbLeonis;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SelNewConfigF() {
            InitializeComponent();
        }
        /// <summary>
        /// Runs after InitializeComponent, so it overwrites the "-" and "ok" placeholders set
        /// there.
        /// </summary>
        private void SelNewConfigF_Load(object sender, EventArgs e) {
            Text = Properties.Resources.btNewTt;
            lMsg.Text = Properties.Resources.qCreateConfig;
            btOk.Text = Properties.Resources.btNewTt;
            btCancel.Text = Properties.Resources.btCancel;
        }
        /// <summary>
        /// Resources cleanup
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on explicit disposal; the base form then
            // releases its controls.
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
        private System.Windows.Forms.RadioButton rbLeonisMaster;
        private void InitializeComponent() {
            this.lMsg = new System.Windows.Forms.Label();
            this.pic = new System.Windows.Forms.PictureBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.rbLeonis = new System.Windows.Forms.RadioButton();
            this.rbLeonisMaster = new System.Windows.Forms.RadioButton();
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
            this.btOk.Location = new System.Drawing.Point(40, 158);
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
            this.btCancel.Location = new System.Drawing.Point(247, 158);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(135, 25);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "-";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // rbLeonis
            // 
            this.rbLeonis.AutoSize = true;
            this.rbLeonis.Checked = true;
            this.rbLeonis.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rbLeonis.Location = new System.Drawing.Point(127, 90);
            this.rbLeonis.Name = "rbLeonis";
            this.rbLeonis.Size = new System.Drawing.Size(66, 20);
            this.rbLeonis.TabIndex = 4;
            this.rbLeonis.TabStop = true;
            this.rbLeonis.Text = "Leonis";
            this.rbLeonis.UseVisualStyleBackColor = true;
            this.rbLeonis.CheckedChanged += new System.EventHandler(this.rbLeonis_CheckedChanged);
            // 
            // rbLeonisMaster
            // 
            this.rbLeonisMaster.AutoSize = true;
            this.rbLeonisMaster.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rbLeonisMaster.Location = new System.Drawing.Point(127, 113);
            this.rbLeonisMaster.Name = "rbLeonisMaster";
            this.rbLeonisMaster.Size = new System.Drawing.Size(110, 20);
            this.rbLeonisMaster.TabIndex = 5;
            this.rbLeonisMaster.TabStop = true;
            this.rbLeonisMaster.Text = "Leonis Master";
            this.rbLeonisMaster.UseVisualStyleBackColor = true;
            this.rbLeonisMaster.CheckedChanged += new System.EventHandler(this.rbLeonisMaster_CheckedChanged);
            // 
            // SelNewConfigF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 205);
            this.Controls.Add(this.rbLeonisMaster);
            this.Controls.Add(this.rbLeonis);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.pic);
            this.Controls.Add(this.lMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelNewConfigF";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelNewConfigF";
            this.Load += new System.EventHandler(this.SelNewConfigF_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Mirrors rbLeonisMaster_CheckedChanged; the ping-pong stops because the second assignment
        /// sets the value the other button already has, which raises no further event.
        /// </summary>
        private void rbLeonis_CheckedChanged(object sender, EventArgs e) {
            rbLeonisMaster.Checked = !rbLeonis.Checked;
        }

        private void rbLeonisMaster_CheckedChanged(object sender, EventArgs e) {
            rbLeonis.Checked = !rbLeonisMaster.Checked;
        }
    }
}
