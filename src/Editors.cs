/*
 * Property grid editors for device settings. ListComboEditor opens a drop-down list box and
 * preselects the line at the current value's index. The list closes as soon as the selection
 * changes, and FromIndex turns the chosen index back into a value. Its subclasses supply only the
 * lines and that conversion: user variables with their notes, and the panel's twenty fixed texts.
 * The StdWinColorDlg editor picks colours in the standard colour dialog and paints a swatch of the
 * value in the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DownloadTool
{
    /// <summary>
    /// Drop down list editor: the value is the index of the chosen line
    /// </summary>
    public abstract class ListComboEditor : UITypeEditor
    {
        /// <summary>
        /// Kept in a field so the selection handler can close the drop-down that EditValue opened.
        /// </summary>
        IWindowsFormsEditorService edSvc;

        protected abstract string[] GetLines(ITypeDescriptorContext context);

        protected abstract object FromIndex(int index);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            using (ListBox lb = new ListBox())
            {
                lb.Items.AddRange(GetLines(context));
                // At most 12 lines are shown at once; longer lists scroll.
                lb.Height = lb.ItemHeight * Math.Min(lb.Items.Count, 12) + 4;
                // A value outside the list leaves no line selected.
                int v = Convert.ToInt32(value);
                if (v >= 0 && v < lb.Items.Count)
                    lb.SelectedIndex = v;
                // Hooked after preselecting, so setting the initial index does not fire the close
                // handler.
                lb.SelectedIndexChanged += new EventHandler(bx_SelectedIndexChanged);
                edSvc.DropDownControl(lb);
                // DropDownControl returns when the drop-down closes; with no line chosen the old
                // value comes back unchanged.
                return lb.SelectedIndex < 0 ? value : FromIndex(lb.SelectedIndex);
            }
        }

        private void bx_SelectedIndexChanged(object sender, EventArgs e)
        {
            edSvc.CloseDropDown();
        }
    }

    /// <summary>
    /// User variable of the device, with its note from the user variables grid
    /// </summary>
    public class UserVarIDEditor : ListComboEditor
    {
        protected override string[] GetLines(ITypeDescriptorContext context)
        {
            UserVarIDConverter conv = new UserVarIDConverter();
            string[] lines = new string[MainVar.UserVarCnt];
            for (int i = 0; i < lines.Length; i++)
            {
                // Notes come from the first screen only; with no screens each line shows just the
                // variable name.
                string note = Device2.Screens.Count > 0 ? Device2.Screens[0].UVNotes[i] : null;
                // Variable 3 with the note "Pump" becomes its converted name followed by " -
                // Pump".
                lines[i] = conv.ConvertToString((eUserVarId)i) + (string.IsNullOrEmpty(note) ? "" : " - " + note);
            }
            return lines;
        }

        protected override object FromIndex(int index)
        {
            return (eUserVarId)index;
        }
    }

    /// <summary>
    /// Predefined text of the screen (Text_1..Text_20) shown by an indexed text
    /// </summary>
    public class FixedTextComboEditor : ListComboEditor
    {
        protected override string[] GetLines(ITypeDescriptorContext context)
        {
            Control element = context == null ? null : context.Instance as Control;
            DisplayPanel panel = element == null ? null : element.Parent as DisplayPanel;
            string[] lines = new string[20];
            for (int i = 0; i < lines.Length; i++)
            {
                object text = panel == null ? null : typeof(DisplayPanel).GetProperty("Text_" + (i + 1)).GetValue(panel, null);
                lines[i] = i.ToString() + ": " + text;
            }
            return lines;
        }

        protected override object FromIndex(int index)
        {
            // Stored as a ushort, where 0 stands for Text_1.
            return (ushort)index;
        }
    }

    /// <summary>
    /// Colour of a text element
    /// </summary>
    public class MyColorEditor : ColorEditor
    {
    }
}

namespace StdWinColorDlg
{
    /// <summary>
    /// Device colours chosen in the standard colour dialog
    /// </summary>
    public class MyColorEditorStdWinColorDlg : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.FullOpen = true;
                // A value that is not a colour leaves the dialog at its default; cancelling
                // returns the value unchanged.
                if (value is Color)
                    dlg.Color = (Color)value;
                return dlg.ShowDialog() == DialogResult.OK ? dlg.Color : value;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            using (SolidBrush b = new SolidBrush((Color)e.Value))
                e.Graphics.FillRectangle(b, e.Bounds);
        }
    }

    /// <summary>
    /// Device colours as text; the colour itself comes from MyColorEditorStdWinColorDlg
    /// </summary>
    public class MyTypeConverterStdWinColorDlg : ColorConverter
    {
        /// <summary>
        /// Turns off the list of named colours that ColorConverter would otherwise offer in the
        /// grid.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
