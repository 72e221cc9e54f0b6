/*
 * Holds the controls of one device screen (buttons, an optional slider, icons and text fields) and
 * lets the editor add, remove and save them. AddElement caps icons and texts at MAX_ICON_CNT and
 * MAX_TEXT_CNT and gives them unique Icon_N or Text_N names. It keeps ListIcon and ListText sorted
 * by N and then restacks the panel's child controls so icons and texts interleave at the back.
 * RemoveElement drops an icon or text from its list and from the panel, then points a Device2
 * parent's property grid back at the panel. WriteToStream writes a named section with each
 * element's own block followed by the twenty screen strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace DownloadTool
{
    [TypeConverter(typeof(PropNameTypeConverter))]
    public partial class DisplayPanel : UserControl
    {
        //Параметры задания регистров экрана
        public static ushort WR_RegsCnt = MainVar.ScreenRegsCnt; //Кол-во регистров для задания
        /// <summary>
        /// Static, so the limit is shared by every panel; AddElement refuses a new icon once
        /// ListIcon holds this many and puts the number into the warning text.
        /// </summary>
        public static int MAX_ICON_CNT = 16;
        /// <summary>
        /// Same rule as MAX_ICON_CNT, applied to ListText.
        /// </summary>
        public static int MAX_TEXT_CNT = 16;

        /// <summary>
        /// Default target size of 240 by 320 for the screen.
        /// </summary>
        public int NeedWidth = 240; //Нужная ширина экрана
        public int NeedHeight = 320; //Нужная высота экрана

        public ushort ScreenNumber = 0; //Номер экрана
        public List<ViewButton> ListKeys = new List<ViewButton>(); //Список клавишь
        public ViewSlider Slider = null; //Слайдер
        /// <summary>
        /// AddElement replaces this list with a new sorted instance on each successful icon add, so
        /// a reference taken before that add does not see the new icon.
        /// </summary>
        public List<ViewIcon> ListIcon = new List<ViewIcon>(); //Список иконок
        /// <summary>
        /// Replaced by a new sorted list on each text add, like ListIcon.
        /// </summary>
        public List<ViewText> ListText = new List<ViewText>(); //Список текстовых полей

        public DisplayPanel()
        {
            InitializeComponent();
        }

        //Описание свойств
        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 0")]
        [LDescription("pConfStr", " 1")]
        public string Text_1 { get; set; }

        /// <summary>
        /// Text_2 through Text_20 repeat the Text_1 pattern; WriteToStream saves each as a
        /// Text_N=value line.
        /// </summary>
        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 1")]
        [LDescription("pConfStr", " 2")]
        public string Text_2 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 2")]
        [LDescription("pConfStr", " 3")]
        public string Text_3 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 3")]
        [LDescription("pConfStr", " 4")]
        public string Text_4 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 4")]
        [LDescription("pConfStr", " 5")]
        public string Text_5 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 5")]
        [LDescription("pConfStr", " 6")]
        public string Text_6 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 6")]
        [LDescription("pConfStr", " 7")]
        public string Text_7 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 7")]
        [LDescription("pConfStr", " 8")]
        public string Text_8 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 8")]
        [LDescription("pConfStr", " 9")]
        public string Text_9 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 9")]
        [LDescription("pConfStr", " 10")]
        public string Text_10 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 10")]
        [LDescription("pConfStr", " 11")]
        public string Text_11 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 11")]
        [LDescription("pConfStr", " 12")]
        public string Text_12 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 12")]
        [LDescription("pConfStr", " 13")]
        public string Text_13 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 13")]
        [LDescription("pConfStr", " 14")]
        public string Text_14 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 14")]
        [LDescription("pConfStr", " 15")]
        public string Text_15 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 15")]
        [LDescription("pConfStr", " 16")]
        public string Text_16 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 16")]
        [LDescription("pConfStr", " 17")]
        public string Text_17 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 17")]
        [LDescription("pConfStr", " 18")]
        public string Text_18 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 18")]
        [LDescription("pConfStr", " 19")]
        public string Text_19 { get; set; }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pText", " 19")]
        [LDescription("pConfStr", " 20")]
        public string Text_20 { get; set; }

        /// <summary>
        /// Returns the smallest N not yet taken, assuming the list is sorted by N, which AddElement
        /// keeps true. For Icon_1, Icon_2, Icon_4 the counter goes 1, 2, 3 and stops at Icon_4,
        /// giving 3; an empty list gives 1, and a gap-free list of k names gives k+1.
        /// </summary>
        private int FindFirstFreeNameIndex(List<ViewIcon> l)
        {
            int resVal = 1;
            foreach(ViewIcon element in l){
                // Skips the five-character prefix; a name without a number after it makes
                // int.Parse throw, which AddElement catches and turns into false.
                int indexval = int.Parse(element.Name.Substring(5, element.Name.Length - 5));
                if (resVal < indexval)
                    break;
                resVal++;
            }

            return resVal;
        }

        private int FindFirstFreeNameIndex(List<ViewText> l)
        {
            int resVal = 1;
            foreach (ViewText element in l)
            {
                // Same search as the icon version, parsing what follows the five-character Text_
                // prefix.
                int indexval = int.Parse(element.Name.Substring(5));
                if (resVal < indexval)
                    break;
                resVal++;
            }

            return resVal;
        }

        //Добавляем элемент на панель
        public bool AddElement(Control element)
        {
            try
            {
                // Icons and texts are capped, renamed if needed and kept sorted; buttons are only
                // appended; any other control type is rejected with false.
                if (element is ViewIcon)
                {
                    // Check if max count of icons is reached
                    if (ListIcon.Count >= MAX_ICON_CNT)
                    {
                        MsgBox.Show(this, String.Format(Properties.Resources.msgIconMax, MAX_ICON_CNT), Properties.Resources.wWarning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }

                    // Change default element name to avoid error during saving xml
                    if (element.Name == "ViewElement")
                    {
                        // An element still carrying the default name gets the lowest free Icon_N,
                        // so names stay unique and numeric for the sort below and for saving.
                        element.Name = "Icon_" + FindFirstFreeNameIndex(ListIcon).ToString();
                    }
                    else
                    {
                        // Check the existence of the same name element and assign default name
                        if (ListIcon.Any(n => n.Name == element.Name))
                        {
                            // A clash with an existing icon name is resolved the same way, with
                            // the lowest free number rather than the clashing one.
                            element.Name = "Icon_" + FindFirstFreeNameIndex(ListIcon).ToString();
                        }
                    }
                    ListIcon.Add(element as ViewIcon);
                    // Keeping ListIcon ordered by N is what lets FindFirstFreeNameIndex find gaps
                    // on the next add.
                    ListIcon = ListIcon.OrderBy(Control => int.Parse(Control.Name.Substring(5))).ToList();
                }
                else 
                    if (element is ViewText)
                    {
                        // Check if max count of text fields is reached
                        if (ListText.Count >= MAX_TEXT_CNT)
                        {
                            MsgBox.Show(this, String.Format(Properties.Resources.msgTextMax, MAX_TEXT_CNT), Properties.Resources.wWarning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }

                        // Change default element name to avoid error during saving xml
                        if (element.Name == "ViewElement")
                        {
                            element.Name = "Text_" + FindFirstFreeNameIndex(ListText).ToString();
                        }
                        else
                        {
                            // Check the existence of the same name element and assign default name
                            if (ListText.Any(n => n.Name == element.Name))
                            {
                                element.Name = "Text_" + FindFirstFreeNameIndex(ListText).ToString();
                            }
                        }
                        ListText.Add(element as ViewText);
                        // Keeps ListText ordered by N, which the next FindFirstFreeNameIndex call
                        // depends on.
                        ListText = ListText.OrderBy(Control => int.Parse(Control.Name.Substring(5))).ToList();
                    }
                else
                    if (element is ViewButton)
                        ListKeys.Add(element as ViewButton);
                    else
                        return false;

                // The element becomes a child control only after it has passed the checks and been
                // named.
                this.Controls.Add(element);

                // Icons and texts are collected from the panel's Controls rather than from
                // ListIcon and ListText, so the restacking covers every icon and text actually
                // hosted.
                List<Control> listIcon = new List<Control>();
                List<Control> listText = new List<Control>();

                foreach (Control el in this.Controls)
                {
                    if (el is ViewText)
                        listText.Add(el);
                    else
                        if (el is ViewIcon)
                            listIcon.Add(el);
                }

                listText = listText.OrderBy(Control => int.Parse(Control.Name.Substring(5))).ToList();
                listIcon = listIcon.OrderBy(Control => int.Parse(Control.Name.Substring(5))).ToList();

                // Slots are handed out from the highest child index downward. In WinForms a higher
                // index sits further back, so icons and texts end up behind buttons and the
                // slider.
                int cnt = this.Controls.Count;
                int indTxt = 0;
                int indIco = 0;

                // Alternates icon, text, icon, text from the back. With two buttons, Icon_1,
                // Icon_2 and Text_1 (five children), Icon_1 gets index 4, Text_1 index 3 and
                // Icon_2 index 2, leaving the buttons at 0 and 1.
                while (cnt > 0 && (indIco < listIcon.Count || indTxt < listText.Count))
                {
                    if (indIco < listIcon.Count)
                    {
                        this.Controls.SetChildIndex(listIcon[indIco], (cnt - 1));
                        indIco++;
                        cnt--;
                    }

                    // The cnt check is repeated because the icon step may have used the last slot.
                    if (indTxt < listText.Count && cnt > 0)
                    {
                        this.Controls.SetChildIndex(listText[indTxt], (cnt - 1));
                        indTxt++;
                        cnt--;
                    }
                }

                // Marks the new element as selected after it has been placed.
                if (element is ViewElement)
                    (element as ViewElement).Selected = true;
                return true;
            }
            catch
            {
                // Any exception, including a failed int.Parse on a name, is reported only as
                // false.
                return false;
            }
        }

        //Удаляем элемент с панели
        public bool RemoveElement(ViewElement element)
        {
            try
            {
                // Only icons and texts are removed; for any other type the method returns false
                // and leaves the panel's controls untouched.
                if (element is ViewIcon)
                    ListIcon.Remove(element as ViewIcon);
                else
                    if (element is ViewText)
                        ListText.Remove(element as ViewText);
                    else
                        return false;

                this.Controls.Remove(element);

                // After removal the property grid of a Device2 parent shows the panel itself, so
                // it no longer shows the element that was removed.
                if (this.Parent is Device2)
                {
                    (this.Parent as Device2).propertyGrid.SelectedObject = this;
                }

                return true;
            }
            catch
            {
                // Exceptions are reported only as false.
                return false;
            }
        }

        //Сохраняем параметры панели в файл
        public bool WriteToStream(StreamWriter f, string sname)
        {
            try
            {
                // Section layout: a ***** name ***** comment line, then a $name header, then the
                // element blocks and the $ScreenParams block.
                f.WriteLine("***** {0} *****", sname); //Пишем в файл комменарий
                f.WriteLine("${0}", sname); //Пишем в файл имя панели
                // Buttons, slider, icons and texts are written in that order. The first element
                // whose own WriteToStream returns false stops the method, leaving the lines
                // already written in the stream.
                for (int d = 0; d < this.ListKeys.Count; d++) //Пишем в файл данных кнопки
                    if (!this.ListKeys[d].WriteToStream(f))
                        return false;
                // The slider is optional; a null slider writes nothing.
                if (this.Slider != null)
                    if (!this.Slider.WriteToStream(f))
                        return false;
                for (int d = 0; d < this.ListIcon.Count; d++) //Пишем в файл данных иконки
                    if (!this.ListIcon[d].WriteToStream(f))
                        return false;
                for (int d = 0; d < this.ListText.Count; d++) //Пишем в файл данных текста
                    if (!this.ListText[d].WriteToStream(f))
                        return false;
                // Each screen string goes on its own Text_N= line; string concatenation turns a
                // null property into an empty value.
                f.WriteLine("$ScreenParams");
                f.WriteLine("Text_1=" + this.Text_1);
                f.WriteLine("Text_2=" + this.Text_2);
                f.WriteLine("Text_3=" + this.Text_3);
                f.WriteLine("Text_4=" + this.Text_4);
                f.WriteLine("Text_5=" + this.Text_5);
                f.WriteLine("Text_6=" + this.Text_6);
                f.WriteLine("Text_7=" + this.Text_7);
                f.WriteLine("Text_8=" + this.Text_8);
                f.WriteLine("Text_9=" + this.Text_9);
                f.WriteLine("Text_10=" + this.Text_10);
                f.WriteLine("Text_11=" + this.Text_11);
                f.WriteLine("Text_12=" + this.Text_12);
                f.WriteLine("Text_13=" + this.Text_13);
                f.WriteLine("Text_14=" + this.Text_14);
                f.WriteLine("Text_15=" + this.Text_15);
                f.WriteLine("Text_16=" + this.Text_16);
                f.WriteLine("Text_17=" + this.Text_17);
                f.WriteLine("Text_18=" + this.Text_18);
                f.WriteLine("Text_19=" + this.Text_19);
                f.WriteLine("Text_20=" + this.Text_20); 
                return true;
            }
            catch (System.Exception)
            {
                // An I/O or other exception while writing gives false, with any lines already
                // written left in the stream.
                return false;
            }
        }
    }
}
