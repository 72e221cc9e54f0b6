/*
 * Shows a Device2 control in a fixed-size, half-transparent form, and can load a file into it and
 * start its emulation while the form is being built.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DownloadTool
{
    public class EmulateF : System.Windows.Forms.Form
    {
        private Device2 emDevice;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EmulateF()
        {
            InitializeComponent();
            SetLang();
        }
        /// <summary>
        /// Builds the form like the parameterless constructor, then passes fName with a null second
        /// argument to emDevice.LoadFromFile and calls Emulate. This order is required because
        /// emDevice exists only after InitializeComponent has run.
        /// </summary>
        public EmulateF(string fName)
        {
            InitializeComponent();
            SetLang();
            emDevice.LoadFromFile(fName,null);
            emDevice.Emulate();
        }

        /// <summary>
        /// Replaces the designer title with the localized resource string.
        /// </summary>
        private void SetLang()
        {
            this.Text = Properties.Resources.wEmulateF;
        }


        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmulateF));
            this.emDevice = new Device2();
            this.SuspendLayout();
            // 
            // emDevice
            // 
            this.emDevice.AutoIncrementSpeed = 0;
            this.emDevice.AutoIncrementStage2Time = 0;
            this.emDevice.AutoIncrementTime = 0;
            this.emDevice.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("emDevice.BackgroundImage")));
            this.emDevice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.emDevice.CurrentScreenIdx = 0;
            this.emDevice.DayActiveBrightness = 80;
            this.emDevice.DayBackColor = System.Drawing.Color.White;
            this.emDevice.DayOrNigth = true;
            this.emDevice.DayStandbyBrightness = 20;
            this.emDevice.DayTextColor = System.Drawing.Color.Black;
            this.emDevice.EmptyBarGraphColor = System.Drawing.Color.White;
            this.emDevice.EngineeringMenuPassword = 0;
            this.emDevice.FilledBarGraphColor = System.Drawing.Color.Black;
            this.emDevice.KeysMonoflopTime = 0;
            this.emDevice.Location = new System.Drawing.Point(0, 0);
            this.emDevice.MinimumSize = new System.Drawing.Size(525, 655);
            this.emDevice.Name = "emDevice";
            this.emDevice.NightActiveBrightness = 0;
            this.emDevice.NightStandbyBrightness = 0;
            this.emDevice.OffsetTemperature = 0;
            this.emDevice.SelectedElement = null;
            this.emDevice.Size = new System.Drawing.Size(525, 655);
            this.emDevice.StandbyPictureID = 0;
            this.emDevice.StandbyPictureTime = 0;
            this.emDevice.StandbyTime = 0;
            this.emDevice.StartupPictureID = 0;
            this.emDevice.StartupPictureTime = 0;
            this.emDevice.TabIndex = 0;
            // 
            // EmulateF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(526, 656);
            this.Controls.Add(this.emDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "EmulateF";
            this.Opacity = 0.5;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Emulate Form";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
