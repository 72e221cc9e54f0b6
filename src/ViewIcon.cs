/*
 * Shows one picture from a shared image list as a designer element, either as a fixed picture, a
 * picture with a vertical or horizontal progress bar, or a picture picked at paint time by the
 * value of a user variable. The icon type decides which of the ten picture slots and the
 * user-variable selector are editable in the property grid, through UpdateReadOnly and the two
 * SetReadOnly helpers. Setters store values and invalidate; OnPaint resolves the image, resizes
 * the control to it once after a change flagged by newSize, then draws the bar and the frame.
 * WriteToStream saves the settings as key=value lines, and CopyFrom copies them with LoadMode on,
 * so range checks and resize requests are skipped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DownloadTool
{
    // ------------------------ Визуализация элемента Icon -------------------
    public class ViewIcon : ViewElement
    {
        #region -------------- Жестко определенные переменные -----------------
        /// <summary>
        /// Starts as Disabled; UpdateReadOnly and OnPaint branch on it to choose the editable
        /// slots, the shown picture and the bar.
        /// </summary>
        private eIconType _iconType = eIconType.Disabled;            // Тип иконки
        /// <summary>
        /// Set by the IconType and Picture_Id_1 setters outside LoadMode; OnPaint clears it and
        /// fits Width and Height to the image once.
        /// </summary>
        private bool newSize = false;                   // Нужно ли запомнить размеры иконки
        /// <summary>
        /// Bar thickness in pixels, added to Width for a vertical bar or to Height for a horizontal
        /// one.
        /// </summary>
        private const int _barWith = 4;                 // Ширина полосы прогресса
        /// <summary>
        /// Image last resolved by OnPaint; null for Disabled, and if the lookup throws, the
        /// previous image stays.
        /// </summary>
        private Image _image;                           // Изображение иконки
        /// <summary>
        /// Backing store for Picture_Id_1 to Picture_Id_10; the Fixed types read only index 0.
        /// </summary>
        private readonly UInt16[] _pictureId = new UInt16[10];    // Индексы картинок
        /// <summary>
        /// Static, so shared by every icon; the values are taken from MainVar when the type is
        /// initialized.
        /// </summary>
        public static ushort WR_StartReg = MainVar.IconsStartReg;           // Начальный регистр для передачи в МК
        public static ushort WR_RegsCnt = MainVar.IconRegsCnt;              // Кол-во регистров
        #endregion
        // -------------------------------------------------------------------
        protected override void UpdateReadOnly()
        {
            //User variable
            SetReadOnly("UserVariableID", new[] { eIconType.Fixed_With_HBar, eIconType.Fixed_With_VBar, eIconType.Indexed });
            //Image
            for (var i = 1; i <= 10; i++)
            {
                // Each slot is locked first and then unlocked again: all ten for Indexed, only
                // slot 1 for the three Fixed types, none for Disabled.
                SetReadOnly("Picture_Id_" + i, true);

                if (_iconType == eIconType.Indexed)
                    SetReadOnly("Picture_Id_" + i, false);
                else
                {
                    // For example, with Fixed_With_HBar slot 1 becomes editable and slots 2 to 10
                    // stay locked.
                    if (i == 1 && (_iconType == eIconType.Fixed || _iconType == eIconType.Fixed_With_HBar
                                     || _iconType == eIconType.Fixed_With_VBar))
                    {
                        SetReadOnly("Picture_Id_" + i, false);
                    }
                }
            }
        }

        #region ----------- Доступные для редактирования свойства -----------
        [Category("Element")]
        [LDisplayName("pIconType")]
        [LDescription("pDescrIconType")]
        [RefreshProperties(RefreshProperties.All)]
        [ReadOnly(false)]
        public eIconType IconType
        {
            get { return _iconType; }
            set
            {
                // The reset runs only on a change into Disabled; choosing Disabled while already
                // Disabled keeps the current size and slots.
                if (value == eIconType.Disabled && !_iconType.Equals(value))
                {
                    Width = 36;
                    Height = 36;
                    // Outside LoadMode these setters ignore an index not below the image-list
                    // count, so with an empty list even 0 is not stored.
                    Picture_Id_1 = 0;
                    Picture_Id_2 = 0;
                    Picture_Id_3 = 0;
                    Picture_Id_4 = 0;
                    Picture_Id_5 = 0;
                    Picture_Id_6 = 0;
                    Picture_Id_7 = 0;
                    Picture_Id_8 = 0;
                    Picture_Id_9 = 0;
                    Picture_Id_10 = 0;
                    UserVariableID = eUserVarId.User_Var_1_HR4;
                }

                // Under LoadMode no resize is requested, so Width and Height read from a file or
                // copied are kept on the next paint.
                if (!LoadMode) newSize = true;
                _iconType = value;
                // In design mode the property descriptors are left alone and no redraw is
                // requested.
                if (!MainForm.IsDesignMode)
                {
                    UpdateReadOnly();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Locks propName unless the current icon type is in the list; for example, with Fixed the
        /// UserVariableID is locked, because Fixed is not among the three types passed.
        /// </summary>
        private void SetReadOnly(string propName, eIconType[] iconType)
        {
            if (MainForm.IsDesignMode) return;

            var tpList = TypeDescriptor.GetProperties(GetType());
            var pdIconType = tpList[propName];
            MainVar.SetReadOnly(pdIconType, !Array.Exists(iconType, x => x == _iconType));
        }
        /// <summary>
        /// Sets the flag directly; used for the picture slots, whose rule depends on the slot
        /// number as well as the type.
        /// </summary>
        private void SetReadOnly(string propName, bool value)
        {
            if (MainForm.IsDesignMode) return;

            var tpList = TypeDescriptor.GetProperties(GetType());
            var pdIconType = tpList[propName];
            MainVar.SetReadOnly(pdIconType, value);
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 1")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_1
        {
            get { return _pictureId[0]; }
            set
            {
                // Outside LoadMode an index out of range is dropped without notice: with 5 images,
                // 4 is stored and 5 is ignored; under LoadMode any value is stored unchecked.
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[0] = value;
                // Only slot 1 requests a resize, because it is the picture that the Fixed types
                // show.
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 2")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_2
        {
            get { return _pictureId[1]; }
            set
            {
                // Same range check as slot 1, but no resize is requested.
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[1] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 3")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_3
        {
            get { return _pictureId[2]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[2] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 4")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_4
        {
            get { return _pictureId[3]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[3] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 5")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_5
        {
            get { return _pictureId[4]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[4] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 6")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_6
        {
            get { return _pictureId[5]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[5] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 7")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_7
        {
            get { return _pictureId[6]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[6] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 8")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_8
        {
            get { return _pictureId[7]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[7] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 9")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_9
        {
            get { return _pictureId[8]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[8] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element")]
        [ReadOnly(false)]
        [Editor(typeof(IconComboEditor), typeof(UITypeEditor))]
        [LDisplayName("pPictureID", " 10")]
        [LDescription("pPictureIDDescr")]
        public UInt16 Picture_Id_10
        {
            get { return _pictureId[9]; }
            set
            {
                if (!LoadMode && !(value < MainForm.IList.Items.Count)) return;
                _pictureId[9] = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        /// <summary>Ширина</summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Browsable(true)]
        [LDisplayName("pWidth")]
        [LDescription("pDescrWidth")]
        public new int Width
        {
            get { return base.Width; }
            set
            {
                // Hides the base Width with new so the grid shows it read-only; OnPaint and
                // CopyFrom set it through here.
                base.Width = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        /// <summary>Высота</summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Browsable(true)]
        [LDisplayName("pHeight")]
        [LDescription("pDescrHeight")]
        public new int Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        [Category("Element"), ReadOnly(false)]
        [LDisplayName("pUserVarID")]
        [LDescription("pUserVarID2")]
        public override eUserVarId UserVariableID
        {
            get { return _eUserVarId; }
            set
            {
                _eUserVarId = value;
                // The value is always stored, but an immediate synchronous repaint is done only
                // for Indexed, where the variable picks the picture.
                if (_iconType != eIconType.Indexed) return;
                if (!MainForm.IsDesignMode)
                    Refresh();
            }
        }
        /// <summary>
        /// Default matches the value IconType restores when switching to Disabled.
        /// </summary>
        private eUserVarId _eUserVarId = eUserVarId.User_Var_1_HR4;
        #endregion
        // -------------------------------------------------------------------
        #region ------ Методы, переопределенные у класса-родителя ViewElement
        // ------------------------- Отрисовка иконки --------------------------
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // In design mode only the base painting runs, with no image, bar or frame.
            if (MainForm.IsDesignMode) return;
            // The try covers only the image lookup, and every exception is swallowed, so a failed
            // lookup leaves the previous _image in place.
            try
            {
                switch (_iconType)
                {
                    case eIconType.Disabled:
                        _image = null;
                        // Returning here also skips the frame drawing below, so a Disabled icon
                        // paints no selection frame.
                        return;
                    case eIconType.Fixed:
                        _image = MainVar.GetIconImage(Picture_Id_1);
                        break;
                    case eIconType.Fixed_With_VBar:
                    case eIconType.Fixed_With_HBar:
                        _image = MainVar.GetIconImage(Picture_Id_1);
                        break;
                    case eIconType.Indexed:
                        // Values 0 to 9 pick slots 1 to 10, and any other value falls back to slot
                        // 1; for example, 3 gives Picture_Id_4 and 12 gives Picture_Id_1.
                        var valUserVar1 = MainVar.USER_VAR[(int)UserVariableID];
                        int pictureId;
                        if (valUserVar1 == 0) pictureId = Picture_Id_1;
                        else if (valUserVar1 == 1) pictureId = Picture_Id_2;
                        else if (valUserVar1 == 2) pictureId = Picture_Id_3;
                        else if (valUserVar1 == 3) pictureId = Picture_Id_4;
                        else if (valUserVar1 == 4) pictureId = Picture_Id_5;
                        else if (valUserVar1 == 5) pictureId = Picture_Id_6;
                        else if (valUserVar1 == 6) pictureId = Picture_Id_7;
                        else if (valUserVar1 == 7) pictureId = Picture_Id_8;
                        else if (valUserVar1 == 8) pictureId = Picture_Id_9;
                        else if (valUserVar1 == 9) pictureId = Picture_Id_10;
                        else pictureId = Picture_Id_1;
                        _image = MainVar.GetIconImage(pictureId);
                        break;
                }
            }
            catch { }
            //----------------------------------------------------------------
            var gr = pe.Graphics;
            if (_image != null)
            {
                // The resize happens inside painting; the Width and Height setters call
                // Invalidate, so another paint follows with the new size.
                if (newSize)
                {
                    newSize = false;
                    // For example, a 32×32 image gives 36×32 with a vertical bar, 32×36 with a
                    // horizontal bar and 32×32 otherwise.
                    if (_iconType == eIconType.Fixed_With_VBar) Width = _image.Width + _barWith;
                    else Width = _image.Width;

                    if (_iconType == eIconType.Fixed_With_HBar) Height = _image.Height + _barWith;
                    else Height = _image.Height;
                }

                var rect = new Rectangle(0, 0, Width, Height);
                // Draws the part of the image given by rect at the stated origin; with a vertical
                // bar the picture shifts right by the bar width, leaving the left strip for the
                // bar.
                gr.DrawImage(_image, (_iconType == eIconType.Fixed_With_VBar ? _barWith : 0), 0, rect, GraphicsUnit.Pixel);

                // прогрессбар
                int percent;
                // The variable drives the bar only in emulation mode; otherwise a fixed 50 is
                // shown, and neither value is clamped to 0–100.
                if (MainForm.MainF.emulateMode)
                {
                    percent = MainVar.USER_VAR[(int)UserVariableID];
                }
                else
                {
                    percent = 50;
                }
                if (IconType == eIconType.Fixed_With_VBar)
                {
                    using (var blackPen = new Pen(Color.Black, 1))
                        gr.DrawRectangle(blackPen, 1, 1, _barWith, rect.Height - 2);

                    // Bar height scales with the image height; for example, with height 40 and 25
                    // percent pbH is 10 and the fill starts at y 32, so a larger percent moves the
                    // top upward.
                    var pbH = (int)(((double)_image.Height / 100) * percent);
                    using (var greenBrush = new SolidBrush(Color.Green))
                        gr.FillRectangle(greenBrush, 2, _image.Height + 2 - pbH, _barWith - 1, rect.Height - 2);
                }
                else if (IconType == eIconType.Fixed_With_HBar)
                {
                    using (var blackPen = new Pen(Color.Black, 1))
                        gr.DrawRectangle(blackPen, 1, rect.Height - 6, rect.Width - 2, _barWith);

                    // Bar length scales with the image width; for example, with width 32 and 50
                    // percent the fill is 16 pixels long.
                    var pbH = (int)(((double)_image.Width / 100) * percent);
                    using (var greenBrush = new SolidBrush(Color.Green))
                        gr.FillRectangle(greenBrush, 2, rect.Height - 5, pbH, _barWith - 1);
                }
            }

            var r = ClientRectangle;
            // Red frame when selected, dashed gray otherwise; width and height minus 1 keep the
            // right and bottom edges inside the client area.
            if (Selected)
            {
                using (var pen = new Pen(Color.Red))
                    gr.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
            else
            {
                using (var pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                    gr.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        // ---------------- Сохранение элемента в файл .inf ------------------
        public bool WriteToStream(StreamWriter f)
        {
            try
            {
                // Record layout: a banner line, the name prefixed with $, then key=value lines
                // with the enums written as their UInt16 numbers.
                f.WriteLine("***** {0} *****", Name);
                f.WriteLine("${0}", Name);
                f.WriteLine("IconType=" + ((UInt16)IconType));
                f.WriteLine("PositionX=" + PositionX);
                f.WriteLine("PositionY=" + PositionY);

                f.WriteLine("Width=" + Width);
                f.WriteLine("Height=" + Height);

                f.WriteLine("UserVariableID=" + ((UInt16)UserVariableID));
                f.WriteLine("Picture_Id_1=" + Picture_Id_1);
                f.WriteLine("Picture_Id_2=" + Picture_Id_2);
                f.WriteLine("Picture_Id_3=" + Picture_Id_3);
                f.WriteLine("Picture_Id_4=" + Picture_Id_4);
                f.WriteLine("Picture_Id_5=" + Picture_Id_5);
                f.WriteLine("Picture_Id_6=" + Picture_Id_6);
                f.WriteLine("Picture_Id_7=" + Picture_Id_7);
                f.WriteLine("Picture_Id_8=" + Picture_Id_8);
                f.WriteLine("Picture_Id_9=" + Picture_Id_9);
                f.WriteLine("Picture_Id_10=" + Picture_Id_10);
                return true;
            }
            catch (Exception)
            {
                // Any exception during writing is reported as false rather than thrown.
                return false;
            }
        }
        #endregion

        /// <summary>Скопировать данные из другой иконки</summary>
        public void CopyFrom(ViewIcon fromIc)
        {
            // With LoadMode on, the picture setters skip their range check and the IconType and
            // Picture_Id_1 setters do not request a resize, so the copied size survives the next
            // paint.
            LoadMode = true;
            // IconType is set first: if it switches to Disabled, its reset of size, slots and
            // variable is overwritten by the copies that follow.
            IconType = fromIc.IconType;
            PositionX = fromIc.PositionX;
            PositionY = fromIc.PositionY;
            Picture_Id_1 = fromIc.Picture_Id_1;
            Picture_Id_2 = fromIc.Picture_Id_2;
            Picture_Id_3 = fromIc.Picture_Id_3;
            Picture_Id_4 = fromIc.Picture_Id_4;
            Picture_Id_5 = fromIc.Picture_Id_5;
            Picture_Id_6 = fromIc.Picture_Id_6;
            Picture_Id_7 = fromIc.Picture_Id_7;
            Picture_Id_8 = fromIc.Picture_Id_8;
            Picture_Id_9 = fromIc.Picture_Id_9;
            Picture_Id_10 = fromIc.Picture_Id_10;
            // Size is copied after the pictures, so the final Width and Height come from the
            // source icon.
            Width = fromIc.Width;
            Height = fromIc.Height;
            UserVariableID = fromIc.UserVariableID;
            LoadMode = false;
        }
    }
}
