/*
 * Displays a read-only, vertically scrolling rich text box that fills a form whose title and RTF
 * content come from the application resources.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DownloadTool
{
    public class FunctionHelpF : System.Windows.Forms.Form
    {
        private System.Windows.Forms.RichTextBox richTxtBoxFunctionsHelp;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Konstruktoren

        /// <summary>
        /// InitializeComponent must run before SetLang because it creates the rich text box that
        /// SetLang fills.
        /// </summary>
        public FunctionHelpF()
        {
            InitializeComponent();
            SetLang();
        }
        #endregion

        #region Globale Funktionen

        /// <summary>
        /// Assigns the resource text through Rtf, so it is parsed as RTF markup; the designer's
        /// title and empty text are overwritten here.
        /// </summary>
        private void SetLang()
        {
            this.Text = Properties.Resources.btFunctionsHelp;
            this.richTxtBoxFunctionsHelp.Rtf = Properties.Resources.FunctionsHelp;
        }

        #endregion

        #region Bereinigung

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

        #endregion

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionHelpF));
            this.richTxtBoxFunctionsHelp = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTxtBoxFunctionsHelp
            // 
            this.richTxtBoxFunctionsHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTxtBoxFunctionsHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTxtBoxFunctionsHelp.Location = new System.Drawing.Point(0, 0);
            this.richTxtBoxFunctionsHelp.Name = "richTxtBoxFunctionsHelp";
            this.richTxtBoxFunctionsHelp.ReadOnly = true;
            this.richTxtBoxFunctionsHelp.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.richTxtBoxFunctionsHelp.Size = new System.Drawing.Size(603, 456);
            this.richTxtBoxFunctionsHelp.TabIndex = 0;
            this.richTxtBoxFunctionsHelp.Text = "";
            // 
            // FunctionHelpF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 456);
            this.Controls.Add(this.richTxtBoxFunctionsHelp);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "FunctionHelpF";
            this.ShowInTaskbar = false;
            this.Text = "FunctionHelp";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
