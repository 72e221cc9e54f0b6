/*
 * Keeps an ordered, scrollable list of icon rows. The user can add rows from image files, delete
 * them, reorder them, save one to an image file, or pack all of them into a .bfs file through
 * Img2Bin. Items holds the order. Each add, delete, clear and move changes Items or its rows' Id
 * values and then calls UpdateList. UpdateList sorts by Id, renumbers the Ids from zero and
 * rebuilds the panel, so afterwards Items[i].Id equals i. The delete, move and single-icon save
 * handlers find their row through the Selected flag that each row keeps. SaveFS turns every image
 * into a temporary 24-bit BMP, hands the files to Img2Bin and then deletes them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace DownloadTool
{
	public partial class IconList : UserControl
	{
		/// <summary>
		/// Rows in display order; after each UpdateList a row's index here equals its Id, which
		/// GetImage and the move handlers rely on.
		/// </summary>
		readonly public System.Collections.Generic.List<IconListItem> Items = new System.Collections.Generic.List<IconListItem>();
		/// <summary>
		/// Holds the version returned by the last successful load started from the Load button.
		/// </summary>
		public ushort Version;

		//---------------------------------------------------------------------
		public IconList()
		{
			InitializeComponent();
			// Running it on the empty list leaves the delete, move and save buttons disabled from
			// the start.
			UpdateList();
		}

		//---------------------------------------------------------------------
		public int AddItem(IconListItem it)
		{
			// The row's final place comes from the sort on Id inside UpdateList. So Count - 1 is
			// its index only when its Id is above every existing one, as with the Count + 1 Ids
			// the add handler gives.
			Items.Add(it);
			UpdateList();
			return Items.Count - 1;
		}

		//---------------------------------------------------------------------
		public int AddItem(Bitmap bmp, string original_icon_file_name)
		{
			IconListItem it = new IconListItem(bmp, original_icon_file_name);
			// Count + 1 is above the Ids 0..Count-1 left by the last renumbering, so the row sorts
			// last. E.g. with three rows it gets Id 4, is renumbered to 3, and 3 is returned.
			it.Id = Items.Count + 1;
			Items.Add(it);
			UpdateList();
			return Items.Count - 1;
		}

		//---------------------------------------------------------------------
		public void RemoveItem(IconListItem it)
		{
			// Both the list and the panel must lose the row; UpdateList then renumbers the rest,
			// so every later row's Id drops by one.
			Items.Remove(it);
			this.panItems.Controls.Remove(it);
			UpdateList();
		}

		//---------------------------------------------------------------------
		public void Clear()
		{
			Items.Clear();
			this.panItems.Controls.Clear();
			UpdateList();
		}

		//---------------------------------------------------------------------
		public Image GetImage(int idx)
		{
			// Indexes by list position, which equals Id after UpdateList; negative or too-large
			// indexes give null instead of throwing.
			if ((idx >= 0) && ((Items.Count) > idx))
				return Items[idx].Image;
			else
				return null;
		}

		//---------------------------------------------------------------------
		private IconListItem GetSelected()
		{
			// Returns the first selected row or null. The Selected setter clears the flag on the
			// other rows in the panel, so at most one is expected.
			foreach (IconListItem it in Items)
			{
				if (it.Selected) return it;
			}
			return null;
		}

		//---------------------------------------------------------------------
		private void UpdateList()
		{
			// Sorting on the current Ids first lets callers reorder rows just by editing Ids, as
			// the move handlers do by swapping two. The loop then overwrites every Id with the
			// row's new index.
			Items.Sort(new Comparison<IconListItem>((x,y)=> {return x.Id.CompareTo(y.Id); }));
			int i = 0;
			// The panel is emptied and refilled in list order, so removed rows disappear and the
			// rest are stacked anew.
			this.panItems.Controls.Clear();
			int top = 0;
			foreach (IconListItem it in Items)
			{
				it.Id = i++;
				// Rows stack from 0 downward by each row's height, e.g. three 32-pixel rows sit at
				// 0, 32 and 64.
				it.Location = new Point(0, top);
                // The width leaves room for the vertical scroll bar that AutoScroll shows once
                // rows overflow the panel.
                it.Size = new Size(this.panItems.Width - SystemInformation.VerticalScrollBarWidth, it.Height);
				this.panItems.Controls.Add(it);
				top += it.Height;
            }
			UpdateButtons();
		}

		//---------------------------------------------------------------------
		private void UpdateButtons()
		{
			// Delete and both saves need one row and moving needs two; Add and Load are never
			// disabled here.
			btDelIcon.Enabled = (Items.Count > 0);
			btSaveFS.Enabled = (Items.Count > 0);
			btMoveUpIcon.Enabled = (Items.Count > 1);
			btMoveDownIcon.Enabled = (Items.Count > 1);
			btSaveIcon.Enabled = (Items.Count > 0);
		}

		//---------------------------------------------------------------------
		private void btAddIcon_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog od = new OpenFileDialog())
			{
				od.Filter = DownloadTool.Properties.Resources.cImageFiles + "|*.bmp;*.jpg;*.jpeg;*.png;*.gif|" + DownloadTool.Properties.Resources.cAllFiles + " (*.*)|*.*";
				od.Multiselect = true;
				// An empty ImgDir falls back to the executable's folder. The chosen folder is
				// stored back, so the next dialog opens there.
				if (Config.Instance.ImgDir == "")
					od.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
				else
					od.InitialDirectory = Config.Instance.ImgDir;
				if (od.ShowDialog() == DialogResult.OK)
				{
					Config.Instance.ImgDir = Path.GetDirectoryName(od.FileName);
					foreach (string filename in od.FileNames)
					{
						try
						{
							bool tooBig;
							// The bitmap is opened only to read its size and is disposed before
							// the row loads the file again. An unreadable file throws here and is
							// reported by the catch below.
							using (Bitmap bm = new Bitmap(filename))
								tooBig = (bm.Width > 240) || (bm.Height > 320);
							// Images wider than 240 or taller than 320 are refused; exactly
							// 240x320 passes.
							if (tooBig)
							{
								MsgBox.Show(this, String.Format(DownloadTool.Properties.Resources.msgErrPictureLoadSize, filename), DownloadTool.Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
							else
							{
								// Caps the list at 255 rows; once it is reached, each further file
								// gets the error box while the loop goes on.
								if (Items.Count < 255)
								{
									int lngth = Items.Count + 1;
									IconListItem it = new IconListItem(filename, lngth);
									this.AddItem(it);
								}
								else
								{
									MsgBox.Show(this, DownloadTool.Properties.Resources.msgErrPictureLoadTooMany, DownloadTool.Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
							}
						}
						catch (Exception ex)
						{
							// A failure on one file is shown with its name, and the loop moves on
							// to the next file.
							MsgBox.Show(this, filename + ": " + ex.Message, DownloadTool.Properties.Resources.msgOpenError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}

		//---------------------------------------------------------------------
		private void btDelIcon_Click(object sender, EventArgs e)
		{
			IconListItem it = GetSelected();
			if (it != null)
			{
				// Asks first, with No as the default button.
				if (MsgBox.Show(this, DownloadTool.Properties.Resources.msgDelIcon, DownloadTool.Properties.Resources.msgDeleteIcon, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					RemoveItem(it);
				}
			}
		}

		//---------------------------------------------------------------------
		private void btMoveUpIcon_Click(object sender, EventArgs e)
		{
			IconListItem it = GetSelected();
			if (it != null)
			{
				// Relies on Items[i].Id == i. Swapping the two Ids and resorting trades their
				// places: e.g. the selected Id 2 becomes 1 and the row above becomes 2.
				int i = it.Id;
				if (i > 0)
				{
					Items[i].Id = i - 1; Items[i - 1].Id = i;
					UpdateList();
				}
			}
		}

		//---------------------------------------------------------------------
		private void btMoveDownIcon_Click(object sender, EventArgs e)
		{
			IconListItem it = GetSelected();
			if (it != null)
			{
				// Mirrors the move up; the last row, with Id Count - 1, stays where it is.
				int i = it.Id;
				if (i < (Items.Count-1))
				{
					Items[i].Id = i + 1; Items[i + 1].Id = i;
					UpdateList();
				}
			}
		}

		//---------------------------------------------------------------------
		private string[] CreateImageFileNames(bool GenerateIconsFileNames)
		{
			// Returns one stored file name per row, in list order, matching the temp files made by
			// CreateTmpImageFiles. Returns null when names are not wanted or collecting them
			// throws.
			if (GenerateIconsFileNames)
			{
				try
				{
					System.Collections.Generic.List<string> fNames = new System.Collections.Generic.List<string>();
					for (int i = 0; i < Items.Count; i++)
					{
						IconListItem it = Items[i];
						fNames.Add(it.IconFileName);
					}
					return fNames.ToArray();
				}
				catch
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		//---------------------------------------------------------------------
		private string[] CreateTmpImageFiles(out string err)
		{
			System.Collections.Generic.List<string> fNames = new System.Collections.Generic.List<string>();
			err = "";
			try
			{
				int totalsize = 0;
				for (int i = 0; i < Items.Count; i++)
				{
					IconListItem it = Items[i];

					// GetTempFileName creates the file, so it is recorded at once and every
					// cleanup path deletes it.
					string ftmp = Path.GetTempFileName();
					fNames.Add(ftmp);

					// fix PixelFormat - ensure that we have .bmp in 24bppRgb format
					using (Bitmap src = new Bitmap(it.Image))
					using (Bitmap newbmp = new Bitmap(src.Width, src.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
					{
						using (Graphics g = Graphics.FromImage(newbmp))
						{
							// The target has the same size as the source, so only the pixel format
							// changes.
							g.DrawImage(src, new Rectangle(0, 0, newbmp.Width, newbmp.Height));
						}

						// The budget counts raw pixel bytes, width x height x 3, summed over rows
						// and kept under 2097152. E.g. nine 240x320 icons use 2073600 bytes, and a
						// tenth would reach 2304000 and be refused.
						if ((totalsize + src.Height * src.Width * 3) < 2097152)
						{
							totalsize += src.Height * src.Width * 3;
							newbmp.Save(ftmp, System.Drawing.Imaging.ImageFormat.Bmp);
						}
						else
						{
							// In this case err stays empty, so the caller's message gets no
							// detail; every temp file made so far is deleted.
							MsgBox.Show(this, DownloadTool.Properties.Resources.msgErrLoadConfigPicturesTooBig, DownloadTool.Properties.Resources.msgLoadErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
							DeleteTmpFiles(fNames);
							return null;
						}
					}
				}
				return fNames.ToArray();
			}
			catch (Exception ex)
			{
				// Any exception deletes the files made so far and passes its message back through
				// err.
				err = ex.Message;
				DeleteTmpFiles(fNames);
				return null;
			}
		}

		//---------------------------------------------------------------------
		private static void DeleteTmpFiles(System.Collections.Generic.IEnumerable<string> fNames)
		{
			foreach (string f in fNames)
				File.Delete(f);
		}

		//---------------------------------------------------------------------
		public bool SaveFS(string fName, bool WriteIconsFileNamesToFS)
		{
			// This exact name makes the call report success without writing anything.
			if (fName == "NO_NEED_WRITE_FS") return true;
			string erm;
			// A null result means the size budget was exceeded or an exception occurred; either
			// way nothing is converted.
			string[] fNames = CreateTmpImageFiles(out erm);
			if (fNames == null)
			{
				MsgBox.Show(this, string.Format(DownloadTool.Properties.Resources.msgErrCreateImg, erm), DownloadTool.Properties.Resources.msgConvertErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			string[] imgNames = CreateImageFileNames(WriteIconsFileNamesToFS);
			// The same variable carries the target path into the converter and holds the text
			// shown if conversion fails.
			erm = fName;
			bool converted = Img2Bin.Img2BinConvert(fNames, imgNames, Config.Instance.FileSystemVers, ref erm);
			// Temp files are deleted whether the conversion succeeded or not.
			DeleteTmpFiles(fNames);
			if (!converted)
			{
				MsgBox.Show(this, string.Format(DownloadTool.Properties.Resources.msgErrConvert, erm), DownloadTool.Properties.Resources.msgConvertErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		private void btSaveFS_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog sd = new SaveFileDialog())
			{
				sd.Filter = DownloadTool.Properties.Resources.cBinFiles + "|*.bfs";
				if (Config.Instance.BinDir == "")
					sd.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
				else
					sd.InitialDirectory = Config.Instance.BinDir;
				if (sd.ShowDialog() == DialogResult.OK)
				{
					Config.Instance.BinDir = Path.GetDirectoryName(sd.FileName);
					// The result is ignored because SaveFS shows its own errors; this button
					// always asks for the row names to be written.
					SaveFS(sd.FileName, true);
				}
			}
		}

		//---------------------------------------------------------------------
		public bool LoadFS(string fName, out ushort version)
		{
			string erm;
			if (!Img2Bin.Bin2IconList(fName, this, out erm, out version))
			{
				MsgBox.Show(this, string.Format(DownloadTool.Properties.Resources.msgFSLoadErr, erm), DownloadTool.Properties.Resources.msgLoadErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		private void btLoadFS_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog od = new OpenFileDialog())
			{
				od.Filter = DownloadTool.Properties.Resources.cBinFiles + "|*.bfs";
				if (Config.Instance.BinDir == "")
					od.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
				else
					od.InitialDirectory = Config.Instance.BinDir;
				if (od.ShowDialog() == DialogResult.OK)
				{
					Config.Instance.BinDir = Path.GetDirectoryName(od.FileName);
					ushort vers;
					// Version is stored and sent to the main window only after a successful load;
					// on failure LoadFS has already shown the error.
					if (LoadFS(od.FileName, out vers))
					{
						Version = vers;
						Logger.SendMessage(MainForm.MainHandle, Logger.WM_CH_VERS, vers, 0);
					}
				}
			}
		}

		//---------------------------------------------------------------------
		private void panItems_SizeChanged(object sender, EventArgs e)
		{
		}

		private void IconList_Load(object sender, EventArgs e)
        {
			// Tooltips are set from resources when the control loads, replacing the designer
			// texts.
			btAddIcon.ToolTipText = DownloadTool.Properties.Resources.ttAddIcon;
			btDelIcon.ToolTipText = DownloadTool.Properties.Resources.ttDeleteIcon;
			btMoveUpIcon.ToolTipText = DownloadTool.Properties.Resources.ttMoveUp;
			btMoveDownIcon.ToolTipText = DownloadTool.Properties.Resources.ttMoveDown;
			btSaveFS.ToolTipText = DownloadTool.Properties.Resources.ttSaveToFile;
			btLoadFS.ToolTipText = DownloadTool.Properties.Resources.ttLoadFromFile;
			btSaveIcon.ToolTipText = DownloadTool.Properties.Resources.ttSaveIcon;
		}

		private void btSaveIcon_Click(object sender, EventArgs e)
		{
			try
			{
				// Nothing happens when no row is selected.
				IconListItem it = GetSelected();
				if (it != null)
				{
					using (SaveFileDialog od = new SaveFileDialog())
					{
						od.Filter = DownloadTool.Properties.Resources.mPngFile + "|*.png|"+ DownloadTool.Properties.Resources.mJpegFile + "|*.jpg|"+ DownloadTool.Properties.Resources.mBitmapFile + "|*.bmp";
						// Uses the same BinDir setting as the .bfs dialogs, so saving an icon also
						// changes where those open.
						if (Config.Instance.BinDir == "")
							od.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
						else
							od.InitialDirectory = Config.Instance.BinDir;
						if (od.ShowDialog() == DialogResult.OK)
						{
							Config.Instance.BinDir = Path.GetDirectoryName(od.FileName);
							System.Drawing.Imaging.ImageFormat frmt;
							// The match ignores case through ToUpper; any other extension, e.g.
							// .jpeg or .gif, is written as BMP.
							switch (Path.GetExtension(od.FileName).ToUpper())
							{
								case ".BMP": frmt = System.Drawing.Imaging.ImageFormat.Bmp; break;
								case ".JPG": frmt = System.Drawing.Imaging.ImageFormat.Jpeg; break;
								case ".PNG": frmt = System.Drawing.Imaging.ImageFormat.Png; break;
								default: frmt = System.Drawing.Imaging.ImageFormat.Bmp; break;
							}
							// A temporary copy of the image is encoded into memory and written to
							// the file in one block; FileMode.Create replaces an existing file.
							using (MemoryStream ms = new MemoryStream())
							{
								using (FileStream fs = new FileStream( od.FileName, FileMode.Create, FileAccess.ReadWrite ))
								{
									byte[] bArr;
									using (Bitmap bmp = new Bitmap(it.Image))
									{
										bmp.Save(ms, frmt);
									}
									bArr = ms.ToArray();
									fs.Write(bArr, 0, bArr.Length);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, from the dialog to the write, ends in this one error box.
				MsgBox.Show(this, ex.Message, DownloadTool.Properties.Resources.eSaveIcon, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
