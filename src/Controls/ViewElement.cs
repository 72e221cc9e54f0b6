using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------------ Base of the screen elements (icon, text) ------------------
    [TypeConverter(typeof(PropNameTypeConverter))]
    public class ViewElement : UserControl
    {
        private bool _selected = false;

        public event EventHandler ElementClicked;

        public ViewElement()
        {
            Name = "ViewElement";
            Size = new Size(36, 36);
        }

        public bool LoadMode { get; set; }

        public ElemenType Type { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                if (value && Parent != null)
                {
                    foreach (Control c in Parent.Controls)
                    {
                        if (c != this && c is ViewElement)
                            (c as ViewElement).Selected = false;
                    }
                }
                if (value && !MainForm.IsDesignMode)
                    UpdateReadOnly();
                Invalidate();
            }
        }

        [Category("Element")]
        [LDisplayName("pPositionX")]
        [LDescription("pPositionXDescr")]
        public int PositionX
        {
            get { return Location.X; }
            set { Location = new Point(value, Location.Y); }
        }

        [Category("Element")]
        [LDisplayName("pPositionY")]
        [LDescription("pPositionYDescr")]
        public int PositionY
        {
            get { return Location.Y; }
            set { Location = new Point(Location.X, value); }
        }

        [Category("Element")]
        [Editor(typeof(UserVarIDEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UserVarIDConverter))]
        public virtual eUserVarId UserVariableID { get; set; }

        protected virtual void UpdateReadOnly()
        {
        }

        protected override void OnClick(EventArgs e)
        {
            Selected = true;
            base.OnClick(e);
            if (ElementClicked != null)
                ElementClicked(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Selected ? Color.Red : Color.Gray))
            {
                if (!Selected)
                    pen.DashStyle = DashStyle.Dash;
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
