/*
 * Screen element base that starts as a 36x36 control. It paints its border in OnPaint: solid red
 * when selected, dashed gray otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------------ Base of the screen elements (icon, text) ------------------
    public class ViewElement : SelectableControl
    {
        public ViewElement()
        {
            Name = "ViewElement";
            Size = new Size(36, 36);
        }

        public ElemenType Type { get; set; }

        [Category("Element")]
        [Editor(typeof(UserVarIDEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UserVarIDConverter))]
        public virtual eUserVarId UserVariableID { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Selected ? Color.Red : Color.Gray))
            {
                if (!Selected)
                    pen.DashStyle = DashStyle.Dash;
                // Width - 1 and Height - 1 keep the right and bottom edges inside the control. For
                // example, a 36x36 element draws from 0,0 to 35,35.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
