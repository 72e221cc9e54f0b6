namespace DownloadTool
{
	partial class IconList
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
			this.iconTools = new System.Windows.Forms.ToolStrip();
			this.btAddIcon = new System.Windows.Forms.ToolStripButton();
			this.btDelIcon = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btMoveUpIcon = new System.Windows.Forms.ToolStripButton();
			this.btMoveDownIcon = new System.Windows.Forms.ToolStripButton();
			this.sep9 = new System.Windows.Forms.ToolStripSeparator();
			this.btSaveFS = new System.Windows.Forms.ToolStripButton();
			this.btLoadFS = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btSaveIcon = new System.Windows.Forms.ToolStripButton();
			this.panItems = new System.Windows.Forms.Panel();
			this.iconTools.SuspendLayout();
			this.SuspendLayout();
			// 
			// iconTools
			// 
			this.iconTools.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.iconTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btAddIcon,
			this.btDelIcon,
			this.toolStripSeparator2,
			this.btMoveUpIcon,
			this.btMoveDownIcon,
			this.sep9,
			this.btSaveFS,
			this.btLoadFS,
			this.toolStripSeparator1,
			this.btSaveIcon});
			this.iconTools.Location = new System.Drawing.Point(0, 0);
			this.iconTools.Name = "iconTools";
			this.iconTools.Size = new System.Drawing.Size(252, 25);
			this.iconTools.TabIndex = 2;
			this.iconTools.Text = "toolStrip1";
			// 
			// btAddIcon
			// 
			this.btAddIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btAddIcon.Image = DownloadTool.Properties.Resources.add16;
			this.btAddIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btAddIcon.Name = "btAddIcon";
			this.btAddIcon.Size = new System.Drawing.Size(23, 22);
			this.btAddIcon.Text = "Add Icon";
			this.btAddIcon.Click += new System.EventHandler(this.btAddIcon_Click);
			// 
			// btDelIcon
			// 
			this.btDelIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btDelIcon.Image = DownloadTool.Properties.Resources.delete16;
			this.btDelIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btDelIcon.Name = "btDelIcon";
			this.btDelIcon.Size = new System.Drawing.Size(23, 22);
			this.btDelIcon.Text = "Delete Icon";
			this.btDelIcon.Click += new System.EventHandler(this.btDelIcon_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.AutoSize = false;
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(12, 25);
			// 
			// btMoveUpIcon
			// 
			this.btMoveUpIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btMoveUpIcon.Image = DownloadTool.Properties.Resources.up16;
			this.btMoveUpIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btMoveUpIcon.Name = "btMoveUpIcon";
			this.btMoveUpIcon.Size = new System.Drawing.Size(23, 22);
			this.btMoveUpIcon.Text = "Move Up";
			this.btMoveUpIcon.Click += new System.EventHandler(this.btMoveUpIcon_Click);
			// 
			// btMoveDownIcon
			// 
			this.btMoveDownIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btMoveDownIcon.Image = DownloadTool.Properties.Resources.down16;
			this.btMoveDownIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btMoveDownIcon.Name = "btMoveDownIcon";
			this.btMoveDownIcon.Size = new System.Drawing.Size(23, 22);
			this.btMoveDownIcon.Text = "Move Down";
			this.btMoveDownIcon.Click += new System.EventHandler(this.btMoveDownIcon_Click);
			// 
			// sep9
			// 
			this.sep9.AutoSize = false;
			this.sep9.Name = "sep9";
			this.sep9.Size = new System.Drawing.Size(12, 25);
			// 
			// btSaveFS
			// 
			this.btSaveFS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btSaveFS.Image = DownloadTool.Properties.Resources.export16;
			this.btSaveFS.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btSaveFS.Name = "btSaveFS";
			this.btSaveFS.Size = new System.Drawing.Size(23, 22);
			this.btSaveFS.Text = "Save to File";
			this.btSaveFS.Click += new System.EventHandler(this.btSaveFS_Click);
			// 
			// btLoadFS
			// 
			this.btLoadFS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btLoadFS.Image = DownloadTool.Properties.Resources.import16;
			this.btLoadFS.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btLoadFS.Name = "btLoadFS";
			this.btLoadFS.Size = new System.Drawing.Size(23, 22);
			this.btLoadFS.Text = "Load from File";
			this.btLoadFS.Click += new System.EventHandler(this.btLoadFS_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.AutoSize = false;
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(12, 25);
			// 
			// btSaveIcon
			// 
			this.btSaveIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btSaveIcon.Image = DownloadTool.Properties.Resources.export16;
			this.btSaveIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btSaveIcon.Name = "btSaveIcon";
			this.btSaveIcon.Size = new System.Drawing.Size(23, 22);
			this.btSaveIcon.Text = "Save icon to file";
			this.btSaveIcon.Click += new System.EventHandler(this.btSaveIcon_Click);
			// 
			// panItems
			// 
			this.panItems.AutoScroll = true;
			this.panItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panItems.Location = new System.Drawing.Point(0, 25);
			this.panItems.Name = "panItems";
			this.panItems.Size = new System.Drawing.Size(252, 325);
			this.panItems.TabIndex = 3;
			this.panItems.SizeChanged += new System.EventHandler(this.panItems_SizeChanged);
			// 
			// IconList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panItems);
			this.Controls.Add(this.iconTools);
			this.Name = "IconList";
			this.Size = new System.Drawing.Size(252, 350);
			this.Load += new System.EventHandler(this.IconList_Load);
			this.iconTools.ResumeLayout(false);
			this.iconTools.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip iconTools;
		private System.Windows.Forms.ToolStripButton btAddIcon;
		private System.Windows.Forms.ToolStripButton btDelIcon;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btMoveUpIcon;
		private System.Windows.Forms.ToolStripButton btMoveDownIcon;
		private System.Windows.Forms.ToolStripSeparator sep9;
		private System.Windows.Forms.ToolStripButton btSaveFS;
		private System.Windows.Forms.ToolStripButton btLoadFS;
		private System.Windows.Forms.Panel panItems;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btSaveIcon;
	}
}
