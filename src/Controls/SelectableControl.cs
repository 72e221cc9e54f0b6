/*
 * Keeps one selected element per parent panel. Selecting a control clears Selected on every
 * sibling SelectableControl, lets subclasses refresh their read-only state, and repaints. A click
 * selects the control before Click and then ElementClicked are raised. PositionX and PositionY
 * edit the two coordinates of Location separately.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------- What screen elements and scheme blocks share: selection, click, position -------------
    [TypeConverter(typeof(PropNameTypeConverter))]
    public class SelectableControl : UserControl
    {
        private bool _selected = false;

        public event EventHandler ElementClicked;

        public bool LoadMode { get; set; }

        /// <summary>Only one element of a panel is selected at a time</summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Siblings are cleared only when selecting. Each sibling's setter then runs with
                // false, so the clearing goes no further.
                if (value && Parent != null)
                {
                    foreach (Control c in Parent.Controls)
                    {
                        if (c != this && c is SelectableControl)
                            (c as SelectableControl).Selected = false;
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

        protected virtual void UpdateReadOnly()
        {
        }

        protected override void OnClick(EventArgs e)
        {
            // Selection is set before the handlers run, so ElementClicked listeners already see
            // this control as the selected one.
            Selected = true;
            base.OnClick(e);
            if (ElementClicked != null)
                ElementClicked(this, e);
        }
    }
}
