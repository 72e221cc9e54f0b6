using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DownloadTool
{
	public partial class IconListItem : UserControl
	{
		private bool _selected = false;
		private int _id = 0;
		public int IconHeight;
		public int IconWidth;
		public string IconFileName = "";
		/// <summary>
		/// Shared by all rows: it is true while one Selected setter walks its siblings, so their
		/// own setters skip the walk.
		/// </summary>
		private static bool listUpdated = false;

		//---------------------------------------------------------------------
		public IconListItem()
		{
			InitializeComponent();
		}

		//---------------------------------------------------------------------
		public IconListItem(string fName, int id)
		{
			InitializeComponent();
			try
			{
				pic.Load(fName);
				Image loaded = pic.Image;
				// Copying into a new 24bppRgb bitmap and then disposing the loaded image leaves
				// the row holding only the converted copy.
				Bitmap newbmp = new Bitmap(pic.Image.Width, pic.Image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				using (Bitmap src = new Bitmap(pic.Image))
				using (Graphics g = Graphics.FromImage(newbmp))
				{
					g.DrawImage(src, new Rectangle(0, 0, newbmp.Width, newbmp.Height));
				}
				pic.Image = newbmp;
				loaded.Dispose();
				IconFileName = Path.GetFileName(fName);
				IconHeight = pic.Image.Height;
				IconWidth = pic.Image.Width;
				// Set last because the Id setter builds the label from the name and size; a
				// failure before this line is swallowed and leaves the label as "-".
				this.Id = id;
			}
			catch { }
		}

		public IconListItem(Bitmap bmp, string fName)
		{
			InitializeComponent();
			try
			{
				pic.Image = bmp;
				IconFileName = fName;
				IconHeight = pic.Image.Height;
				IconWidth = pic.Image.Width;
			}
			catch { }
		}
		//---------------------------------------------------------------------
		public Image Image { get { return pic.Image; } }

		//---------------------------------------------------------------------
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
				if (_selected)
					this.BackColor = Color.LightBlue;
				else
					this.BackColor = Color.Transparent;
				this.Invalidate();
				if (!listUpdated)
				{
					listUpdated = true;
					// Each control in Parent is cast to IconListItem, so Parent must be set and
					// hold only rows; the walk runs for false as well as true.
					foreach (IconListItem it in Parent.Controls)
					{
						if (it != this)
							it.Selected = false;
						else
							it.Focus();
					}
					listUpdated = false;
				}
			}
		}

		//---------------------------------------------------------------------
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				// E.g. Id 3 on a 32x32 image from a.png reads "Icon_3 32x32 a.png".
				txt.Text = "Icon_" + _id.ToString() + " " + IconWidth.ToString() + "x" + IconHeight.ToString() + " " + IconFileName;
			}
		}

		//---------------------------------------------------------------------
		private void txt_Enter(object sender, EventArgs e)
		{
			Selected = true;
		}
	}
}
