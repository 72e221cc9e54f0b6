using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------------ Base of the regulator scheme blocks ------------------
    [TypeConverter(typeof(PropNameTypeConverter))]
    public class BaseBlock : UserControl
    {
        private bool _selected = false;

        public event EventHandler ElementClicked;

        public BaseBlock()
        {
            Size = new Size(120, 50);
            BorderStyle = BorderStyle.FixedSingle;
            RemoteControl = eUserVarId.User_Var_Not_Used;
        }

        [Category("Element")]
        [ReadOnly(true)]
        [Description("Kind of the regulator block")]
        public eBlockType Type { get; set; }

        [Category("Element")]
        [ReadOnly(false)]
        [Description("Number of UserVarID that switches the block on (not used - always on)")]
        public eUserVarId RemoteControl { get; set; }

        public bool LoadMode { get; set; }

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
                        if (c != this && c is BaseBlock)
                            (c as BaseBlock).Selected = false;
                    }
                }
                Invalidate();
            }
        }

        public virtual bool WriteToStream(StreamWriter f)
        {
            return false;
        }

        public virtual UInt16[] MakeWriteData()
        {
            return new UInt16[0];
        }

        public virtual bool LoadFromData(UInt16[] data)
        {
            return false;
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
            e.Graphics.DrawString(Name + "\n" + Type, Font, Brushes.Black, 4, 4);
            if (Selected)
                e.Graphics.DrawRectangle(Pens.Red, 0, 0, Width - 1, Height - 1);
        }
    }
}
