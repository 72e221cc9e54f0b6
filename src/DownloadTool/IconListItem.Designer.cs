namespace DownloadTool
{
	partial class IconListItem
	{
		private System.ComponentModel.IContainer components = null;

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
			this.txt = new System.Windows.Forms.Label();
			this.pic = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
			this.SuspendLayout();
			// 
			// txt
			// 
			this.txt.BackColor = System.Drawing.Color.Transparent;
			this.txt.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txt.ForeColor = System.Drawing.Color.Black;
			this.txt.Location = new System.Drawing.Point(32, 0);
			this.txt.Name = "txt";
			this.txt.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.txt.Size = new System.Drawing.Size(183, 32);
			this.txt.TabIndex = 1;
			this.txt.Text = "-";
			this.txt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txt.Click += new System.EventHandler(this.txt_Enter);
			this.txt.Enter += new System.EventHandler(this.txt_Enter);
			// 
			// pic
			// 
			this.pic.BackColor = System.Drawing.Color.Transparent;
			this.pic.Dock = System.Windows.Forms.DockStyle.Left;
			this.pic.Location = new System.Drawing.Point(0, 0);
			this.pic.Name = "pic";
			this.pic.Size = new System.Drawing.Size(32, 32);
			this.pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pic.TabIndex = 0;
			this.pic.TabStop = false;
			// 
			// IconListItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.txt);
			this.Controls.Add(this.pic);
			this.Name = "IconListItem";
			this.Size = new System.Drawing.Size(215, 32);
			((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.PictureBox pic;
		private System.Windows.Forms.Label txt;
	}
}
