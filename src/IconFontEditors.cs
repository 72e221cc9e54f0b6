/*
 * Two drop-down editors for a PropertyGrid. IconComboEditor fills an owner-drawn ListBox with the
 * entries of MainForm.IList.Items and preselects the current value as a list index. It shows the
 * list through the editor service and returns the picked index boxed as UInt16. FontEditor offers
 * seven fixed size strings and returns the chosen text. In both editors, EditValue stores the
 * service in edSvc, and the SelectedIndexChanged handler uses it to close the drop-down, so that
 * handler depends on EditValue having run. UInt16TypeConvertor only passes conversion through to
 * StringConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing;

namespace DownloadTool {
    /// <summary>
    /// стиль редактирования иконки для PropertyGrid
    /// </summary>
    public class IconComboEditor : UITypeEditor {
        /// <summary>
        /// Set by EditValue and read by bx_SelectedIndexChanged to close the list, so the handler
        /// only works after EditValue has stored it.
        /// </summary>
        IWindowsFormsEditorService edSvc;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            try {
                // A null provider throws here and ends in the catch, which hands back the original
                // value.
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null) {
                    using (ListBox lb = new ListBox()) {
                        lb.SelectedIndexChanged += new EventHandler(bx_SelectedIndexChanged);
                        lb.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                        lb.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_DrawItem);
                        lb.ItemHeight = 30;
                        // 30 * 7 + 4 = 214 px, so seven icon rows are visible before the list
                        // scrolls.
                        lb.Height = lb.ItemHeight * 7 + 4;
                        // The current value is read as an index into the icon list, e.g. 3
                        // preselects the fourth item; a null or non-numeric value, or an index
                        // past the list end at the SelectedIndex assignment, throws and the catch
                        // returns the value unchanged.
                        int v = int.Parse(value.ToString());
                        foreach (IconListItem itm in MainForm.IList.Items) {
                            lb.Items.Add(itm);
                        }
                        lb.SelectedIndex = v;
                        // DropDownControl does not return until the drop-down is closed, either by
                        // the selection handler or by the user dismissing it.
                        edSvc.DropDownControl(lb);
                        // return the selected value
                        return lb.SelectedItem == null ? value : (object)(UInt16)lb.SelectedIndex;
                    }
                }
                return value;

            }
            catch {
                return value;
            }
        }

        /// <summary>
        /// Any selection change closes the drop-down, so one click both picks and commits the item.
        /// </summary>
        private void bx_SelectedIndexChanged(object sender, EventArgs e) {
            edSvc.CloseDropDown();
        }
        /// <summary>
        /// Процедура отображения элемента списка иконок
        /// </summary>
        private void ListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e) {
            // Draw the background of the ListBox control for each item.
            e.DrawBackground();
            // DrawItem can arrive with index -1, e.g. for an empty list; then only background and
            // focus are drawn.
            if (e.Index >= 0) {
                Graphics g = e.Graphics;
                // Both brushes are created per item and disposed at the end of this block.
                Brush myBrush = ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ? new SolidBrush(Color.LightBlue) : new SolidBrush(e.BackColor);
                Brush myTextBrush = new SolidBrush(e.ForeColor);
                // Draw the current item text based on the current Font 
                // and the custom brush settings.
                g.FillRectangle(myBrush, e.Bounds);
                ListBox lb = sender as ListBox;
                IconListItem itm = lb.Items[e.Index] as IconListItem;
                if (itm != null) {
                    // Keeps the aspect ratio with a fixed 24 px width: a 48x32 image gives k = 1.5
                    // and is drawn 24x16.
                    double k = (double)itm.Image.Width / (double)itm.Image.Height;
                    e.Graphics.DrawImage(itm.Image, e.Bounds.Location.X + 2, e.Bounds.Location.Y + 2, 24, (int)(24/k));
                    // Text starts 48 px from the item edge, past the thumbnail, reading e.g. "Icon
                    // 3 16x16 " followed by the file name.
                    e.Graphics.DrawString("Icon " + e.Index + " " + itm.IconWidth + "x" + itm.IconHeight + " " + itm.IconFileName, e.Font, myTextBrush, new PointF(e.Bounds.Location.X + 48, e.Bounds.Location.Y + 6), StringFormat.GenericDefault);
                }
                myBrush.Dispose();
                myTextBrush.Dispose();
            }
            // If the ListBox has focus, draw a focus rectangle around the selected item.
            e.DrawFocusRectangle();
        }
    }


    /// <summary>
    /// Adds no behaviour; ConvertTo passes straight through to StringConverter.
    /// </summary>
    public class UInt16TypeConvertor : StringConverter {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// стиль редактирования шрифта для PropertyGrid
    /// </summary>
    public class FontEditor : UITypeEditor {
        IWindowsFormsEditorService edSvc;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Unlike the icon editor there is no try/catch, so a null provider throws to the caller.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null) {
                using (ListBox lb = new ListBox()) {
                    lb.SelectedIndexChanged += new EventHandler(bx_SelectedIndexChanged);
                    lb.ItemHeight = 14;
                    // 14 * 7 + 2 = 100 px, tall enough to show all seven sizes at once.
                    lb.Height = lb.ItemHeight * 7 + 2;
                    lb.Items.Add("8");
                    lb.Items.Add("10");
                    lb.Items.Add("13");
                    lb.Items.Add("16");
                    lb.Items.Add("20");
                    lb.Items.Add("24");
                    lb.Items.Add("32");
                    edSvc.DropDownControl(lb);
                    // A ListBox's Text is the selected item's string, so the result is a string
                    // such as "13", not a number.
                    return lb.SelectedItem == null ? value : lb.Text;
                }
            }
            return value;
        }

        private void bx_SelectedIndexChanged(object sender, EventArgs e) {
            edSvc.CloseDropDown();
        }
    }
}
