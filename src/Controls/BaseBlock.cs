/*
 * Base control for the blocks of the regulator scheme. It is a fixed-size bordered box that paints
 * its name and kind and outlines itself in red while selected. Its virtual save and load hooks
 * write and load nothing, and report false until a derived block overrides them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------------ Base of the regulator scheme blocks ------------------
    public class BaseBlock : SelectableControl
    {
        public BaseBlock()
        {
            Size = new Size(120, 50);
            BorderStyle = BorderStyle.FixedSingle;
            // New blocks start with no switching variable until the user picks one in the property
            // grid.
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

        public virtual bool WriteToStream(StreamWriter f)
        {
            // False tells the caller nothing was written.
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

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(Name + "\n" + Type, Font, Brushes.Black, 4, 4);
            if (Selected)
                e.Graphics.DrawRectangle(Pens.Red, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
