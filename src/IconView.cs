/*
 * Shows one image from an assignable ImageList in a docked, centered picture box and reports
 * clicks and double-clicks on it as IconClicked and IconDoubleClicked. Setting either ImList or
 * ImageIndex redraws through SetPicture, so the two can be set in any order. Until they form a
 * valid pair, the picture stays empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;

namespace DownloadTool
{
    public class IconView : UserControl
    {
        private System.Windows.Forms.PictureBox pic;
        private ImageList _imList = null;
        public ImageList ImList
        {
            get { return _imList; }
            set
            {
                _imList = value;
                SetPicture();
            }
        }
        /// <summary>
        /// -1 means no image, and it is the start value, so a new control shows nothing.
        /// </summary>
        private int imageIndex = -1;
        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                imageIndex = value;
                SetPicture();
            }
        }

        /// <summary>
        /// Index -1 clears the picture. Otherwise the image is read from the list, and any failure,
        /// such as a null list or an index outside the list, also leaves the picture empty instead
        /// of throwing.
        /// </summary>
        private void SetPicture()
        {
            try
            {
                if (imageIndex == -1)
                    pic.Image = null;
                else
                    pic.Image = _imList.Images[imageIndex];
                pic.Invalidate();
            }
            catch
            {
                pic.Image = null;
            }
        }
        
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public event EventHandler IconClicked;
        /// <summary>
        /// Löst das Ereignis IconClicked aus
        /// </summary>
        /// <param name="e">Ereignisargumente</param>
        protected virtual void OnIconClicked(EventArgs e)
        {
            // Raised with this control as sender, so handlers see the IconView rather than the
            // inner picture box; with no subscriber nothing happens.
            if (IconClicked != null)
                IconClicked(this, e);
        }

        public event EventHandler IconDoubleClicked;
        /// <summary>
        /// Löst das Ereignis IconDoubleClicked aus
        /// </summary>
        /// <param name="e">Ereignisargumente</param>
        protected virtual void OnIconDoubleClicked(EventArgs e)
        {
            if (IconDoubleClicked != null)
                IconDoubleClicked(this, e);
        }


        #region Konstruktoren

        public IconView()
        {
            InitializeComponent();
        }

        #endregion

        #region Ereignisfunktionen

        /// <summary>
        /// The inner picture box fills the control and receives the mouse, so its click is
        /// forwarded here as the control's own event.
        /// </summary>
        private void pic_Click(object sender, EventArgs e)
        {
            OnIconClicked(e);
        }

        private void pic_DoubleClick(object sender, EventArgs e)
        {
            OnIconDoubleClicked(e);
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

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pic = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
            this.SuspendLayout();
            // 
            // pic
            // 
            this.pic.BackColor = System.Drawing.Color.Transparent;
            this.pic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pic.Location = new System.Drawing.Point(0, 0);
            this.pic.Name = "pic";
            this.pic.Size = new System.Drawing.Size(37, 37);
            this.pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic.TabIndex = 0;
            this.pic.TabStop = false;
            this.pic.DoubleClick += new System.EventHandler(this.pic_DoubleClick);
            this.pic.Click += new System.EventHandler(this.pic_Click);
            // 
            // IconView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pic);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IconView";
            this.Size = new System.Drawing.Size(37, 37);
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


    }
}
