/*
 * Holds BaseBlock controls on a panel, up to MAX_BLOCK_CNT, and tracks them in ListBlocks in the
 * order they were added. Adding a block wires its clicks to the main form, places it on a
 * seven-column grid if it is still at (0,0), and selects it. WriteToStream writes the blocks in
 * list order between a named header and a "***" footer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DownloadTool
{
	public partial class SchemePanel : UserControl
	{
		public static int MAX_BLOCK_CNT = 50;

		//---------------------------------------------------------------------
		public SchemePanel()
		{
			InitializeComponent();
		}

		//---------------------------------------------------------------------
		public List<BaseBlock> ListBlocks = new List<BaseBlock>();

		//---------------------------------------------------------------------
		public bool AddElement(Control block, bool isNew)
		{
			try
			{
				if (block is BaseBlock)
				{
					if (ListBlocks.Count >= MAX_BLOCK_CNT)
					{
						MsgBox.Show(this, string.Format(DownloadTool.Properties.Resources.msgIconMax, MAX_BLOCK_CNT), DownloadTool.Properties.Resources.wWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}
					if (isNew)
						block.Name = "Unit_" + (ListBlocks.Count + 1).ToString();
					block.Click += new EventHandler(MainForm.MainF.viewElement_Click);
					block.DoubleClick += new EventHandler(MainForm.MainF.viewElement_DoubleClicked);
					(block as BaseBlock).ElementClicked += new EventHandler(MainForm.MainF.viewElement_ElementClicked);
					if ((block.Location.X == 0) && (block.Location.Y == 0))
					{
						int cnt = ListBlocks.Count;
						// The grid has 7 blocks per row with 10-pixel gaps; e.g. the tenth block
						// (cnt 9) goes to column 2, row 1.
						block.Location = new System.Drawing.Point(10 + (cnt % 7)*(block.Width + 10), 10 + (cnt / 7)*(block.Height + 10));
					}
					ListBlocks.Add(block as BaseBlock);
				}
				// Controls that are not BaseBlock skip the limit, naming and wiring and are only
				// added to Controls.
				Controls.Add(block);
				block.BringToFront();
				if (block is BaseBlock) (block as BaseBlock).Selected = true;
				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------
		public bool RemoveElement(BaseBlock block)
		{
			try
			{
				// A block not in the list is left in place and false is returned.
				if (!ListBlocks.Remove(block)) return false;
				this.Controls.Remove(block);
				return true;
			}
			catch
			{
				return false;
			}
		}

		//---------------------------------------------------------------------
		public void Clear()
		{
			foreach (BaseBlock block in ListBlocks)
				block.Dispose();
			ListBlocks.Clear();
			Controls.Clear();
		}

		//---------------------------------------------------------------------
		public bool WriteToStream(StreamWriter f, string sname)
		{
			try
			{
				f.WriteLine("***** {0} *****", sname);
				f.WriteLine("${0}", sname);
				for (int i = 0; i < ListBlocks.Count; i++)
				{
					// Stops at the first block that fails, leaving the lines already written in
					// the stream.
					if (!ListBlocks[i].WriteToStream(f)) return false;
				}
				f.WriteLine("***");
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
