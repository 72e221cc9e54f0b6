/*
 * Defines one text element of a display-panel editor: its properties, edited in a property grid,
 * decide what string is shown and how it is sized, coloured, aligned and saved. Each read of Text
 * recomputes the string in getText from the current TextType, using a MainVar.USER_VAR value
 * scaled by Units, one of up to twenty panel texts chosen through the Predefined slots, the clock
 * or a constant. Setters record in newSize that a resize is due unless LoadMode is on, and the
 * next OnPaint measures the string and applies the size. UpdateReadOnly rewrites property-grid
 * attributes so that only the properties relevant to the chosen type can be edited. WriteToStream
 * writes the settings out as key=value lines and CopyFrom clones them from another element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.IO;

namespace DownloadTool
{
    /// <summary>
    /// A display element that shows one line of text chosen by its TextType; its state lives in the
    /// private fields at the end of the class, and each public setter stores a value and then
    /// triggers a repaint, a resize or both.
    /// </summary>
    public class ViewText : ViewElement
    {
        #region PropertyProc
        /// <summary>
        /// The getter returns the computed string from getText rather than the stored base text, so
        /// for most types the grid shows a derived value. The property is read-only by default;
        /// UpdateReadOnly unlocks it only for HR_Text and Color_HR_Text, the two types whose
        /// getText branch uses the stored text.
        /// </summary>
        [Category("Element")]
        [LDisplayName("pText")]
        [RefreshProperties(RefreshProperties.All)]
        [ReadOnly(true)]
        [Browsable(true)]      
        public string Text
        {
            get
            {
                return getText();
            }
            set
            {
                // Store the raw string on the base control; getText returns it only for the HR
                // types and shows an empty one as "Text".
                base.Text = value;
                // Font and height are rebuilt at once, and newSize asks the next OnPaint to refit
                // the width to the new string.
                UpdateSize();
            }
        }

        /// <summary>
        /// Recomputes which grid properties are editable or visible for the current _textType; the
        /// TextType setter calls it after every change outside design mode. Each call overwrites
        /// the attribute state left by earlier calls, so the order matters where one property is
        /// set twice.
        /// </summary>
        protected override void UpdateReadOnly()
        {
            // Array overload: the property stays editable only while _textType is one of the
            // listed types.
            SetReadOnly("Text", new eTextType[] { 
                eTextType.HR_Text, 
                eTextType.Color_HR_Text 
            });
            // Units is editable only for type names starting with "Number" or "Color_Number", so
            // Number_Percent qualifies and Text_AH does not.
            SetReadOnly("Units", (!_textType.ToString().StartsWith("Number") && !_textType.ToString().StartsWith("Color_Number")));
            // The text colour is editable only for the coloured types; for the others the getter
            // returns the device's day colour instead of the stored one.
            SetReadOnly("TextColor", new eTextType[] {
                eTextType.Color_HR_Text,
                eTextType.Color_Number,
                eTextType.Color_Number_C_Tist,
                eTextType.Color_Number_C_Tsoll,
                eTextType.Color_Number_F_Tist,
                eTextType.Color_Number_RH,
                eTextType.Color_Number_F_Tsoll,
                eTextType.Color_Text_AH,
                eTextType.Color_Text_Dewpoint_C,
                eTextType.Color_Text_Tist_C_Number,
                eTextType.Color_Text_RH_Number,
                eTextType.Color_Text_AH_Number,
                eTextType.Color_Text_Dewpoint_C_Number,
                eTextType.Color_Number_F_Tist,
                eTextType.Color_Text_Dewpoint_F_Number,
                eTextType.Color_Indexed_Text,
                eTextType.Fixed_Text_With_Color,
                eTextType.Color_Number_Text_C,
                eTextType.Color_Text_CO2,
                eTextType.Color_Text_Tist_C,
                eTextType.Color_Time,
                eTextType.Color_Date,
                eTextType.Color_Text_Tist_F_Number,
                eTextType.Color_Number_Percent
            });
            // Same list as for TextColor, so foreground and background colours become editable
            // together.
            SetReadOnly("BackTextColor", new eTextType[] {
                eTextType.Color_HR_Text,
                eTextType.Color_Number,
                eTextType.Color_Number_C_Tist,
                eTextType.Color_Number_C_Tsoll,
                eTextType.Color_Number_F_Tist,
                eTextType.Color_Number_RH,
                eTextType.Color_Number_F_Tsoll,
                eTextType.Color_Text_AH,
                eTextType.Color_Text_Dewpoint_C,
                eTextType.Color_Text_Tist_C_Number,
                eTextType.Color_Text_RH_Number,
                eTextType.Color_Text_AH_Number,
                eTextType.Color_Text_Dewpoint_C_Number,
                eTextType.Color_Number_F_Tist,
                eTextType.Color_Text_Dewpoint_F_Number,
                eTextType.Color_Indexed_Text,
                eTextType.Fixed_Text_With_Color,
                eTextType.Color_Number_Text_C,
                eTextType.Color_Text_CO2,
                eTextType.Color_Text_Tist_C,
                eTextType.Color_Time,
                eTextType.Color_Date,
                eTextType.Color_Text_Tist_F_Number,
                eTextType.Color_Number_Percent
            });
            // First lock all ten slots; the next loop then unlocks them for the two indexed types,
            // so every other type ends with them locked.
            for (int i = 1; i <= 10; i++) SetReadOnly("Predefined_" + i.ToString(), true);
            for (int i = 1; i <= 10; i++) SetReadOnly("Predefined_" + i.ToString(), new eTextType[] {
                eTextType.Indexed_Text, 
                eTextType.Color_Indexed_Text
            });
            // Fixed_Text_With_Color reads only slot 1, so that one slot is unlocked again after
            // both loops have run.
            if(_textType == eTextType.Fixed_Text_With_Color) SetReadOnly("Predefined_1", false);
            // A disabled element cannot have its Active value edited.
            SetReadOnly("Active", _textType == eTextType.Disabled);

            // Locked for Disabled and for every type whose getText branch never reads USER_VAR,
            // such as the constant temperature, humidity and CO2 strings. The last test sits
            // outside the parentheses but is joined by the same OR, so it counts like the others.
            SetReadOnly("UserVariableID", (_textType == eTextType.Disabled ||
                                            _textType == eTextType.Number_C_Tist ||
                                            _textType == eTextType.Color_Number_C_Tist ||
                                            _textType == eTextType.Number_F_Tist ||
                                            _textType == eTextType.Color_Number_F_Tist||
                                            _textType == eTextType.Number_RH ||
                                            _textType == eTextType.Color_Number_RH ||
                                            _textType == eTextType.Text_AH ||
                                            _textType == eTextType.Color_Text_AH ||
                                            _textType == eTextType.Text_Dewpoint_C ||
                                            _textType == eTextType.Color_Text_Dewpoint_C ||
                                            _textType == eTextType.Color_Text_Tist_C_Number ||
                                            _textType == eTextType.Color_Text_RH_Number ||
                                            _textType == eTextType.Color_Text_AH_Number ||
                                            _textType == eTextType.Color_Text_Dewpoint_C_Number ||
                                            _textType == eTextType.Color_Text_Tist_F_Number ||
                                            _textType == eTextType.Color_Text_Dewpoint_F_Number ||
                                            _textType == eTextType.Fixed_Text_With_Color ||
                                            _textType == eTextType.Color_Text_CO2
                                            ) || _textType == eTextType.Color_Text_Tist_C);
            // Passing true hides the property, because SetBrowsable writes the negation, so
            // UserVariableID disappears from the grid for exactly the types locked just above.
            SetBrowsable("UserVariableID", (_textType == eTextType.Disabled ||
                                            _textType == eTextType.Number_C_Tist ||
                                            _textType == eTextType.Color_Number_C_Tist ||
                                            _textType == eTextType.Number_F_Tist ||
                                            _textType == eTextType.Color_Number_F_Tist ||
                                            _textType == eTextType.Number_RH ||
                                            _textType == eTextType.Color_Number_RH ||
                                            _textType == eTextType.Text_AH ||
                                            _textType == eTextType.Color_Text_AH ||
                                            _textType == eTextType.Text_Dewpoint_C ||
                                            _textType == eTextType.Color_Text_Dewpoint_C ||
                                            _textType == eTextType.Color_Text_Tist_C_Number ||
                                            _textType == eTextType.Color_Text_RH_Number ||
                                            _textType == eTextType.Color_Text_AH_Number ||
                                            _textType == eTextType.Color_Text_Dewpoint_C_Number ||
                                            _textType == eTextType.Color_Text_Tist_F_Number ||
                                            _textType == eTextType.Color_Text_Dewpoint_F_Number ||
                                            _textType == eTextType.Fixed_Text_With_Color ||
                                            _textType == eTextType.Color_Text_CO2
                                            ) || _textType == eTextType.Color_Text_Tist_C);

            // Types whose string comes from variables, slots or the clock get Text forced
            // read-only here, after the array call at the top.
            if ((_textType == eTextType.Indexed_Text ||
                  _textType == eTextType.Color_Indexed_Text ||
                  _textType == eTextType.Number ||
                  _textType == eTextType.Color_Number ||
                  _textType == eTextType.Color_Number_Text_C ||
                  _textType == eTextType.Number_C_Tsoll ||
                  _textType == eTextType.Number_F_Tsoll ||
                  _textType == eTextType.Color_Number_C_Tsoll ||
                  _textType == eTextType.Color_Number_F_Tsoll ||
                  _textType == eTextType.Time ||
                  _textType == eTextType.Date ||
                  _textType == eTextType.Color_Time
                 )
                 || _textType == eTextType.Color_Date) SetReadOnly("Text", true);
            
        }

        /// <summary>
        /// Locks propName unless the current type appears in textType; e.g. with _textType =
        /// HR_Text and a list holding HR_Text, Array.Exists returns true and the property becomes
        /// editable. Does nothing in design mode.
        /// </summary>
        void SetReadOnly(string propName, eTextType[] textType)
        {
            if (MainForm.IsDesignMode) return;
            PropertyDescriptor descriptor =
            TypeDescriptor.GetProperties(GetType())[propName];
            // The negation turns "type is listed" into "not read-only".
            MainVar.SetReadOnly(descriptor, !Array.Exists<eTextType>(textType, delegate(eTextType x) { return (x == _textType); }));
        }

        /// <summary>
        /// Sets the read-only state of propName directly to value; skipped in design mode.
        /// </summary>
        void SetReadOnly(string propName, bool value)
        {
            if (MainForm.IsDesignMode) return;
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(GetType())[propName];
            MainVar.SetReadOnly(descriptor, value);
        }

        /// <summary>
        /// Hides the property when value is true by writing the negation into the private field of
        /// its BrowsableAttribute through reflection. Two private field names are tried in turn; if
        /// the attribute or both fields are missing, nothing changes.
        /// </summary>
        void SetBrowsable(string propName, bool value)
        {
            if (MainForm.IsDesignMode) return;
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(GetType())[propName];
            BrowsableAttribute a = (BrowsableAttribute)descriptor.Attributes[typeof(BrowsableAttribute)];
            if (a != null)
            {
                FieldInfo fld = a.GetType().GetField("browsable", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? a.GetType().GetField("<Browsable>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fld != null) fld.SetValue(a, !value);
            }
        }

        /// <summary>
        /// The chosen type decides which getText branch, which editable grid properties and which
        /// colour source apply.
        /// </summary>
        [Category("Element")]
        [LDisplayName("pTextType")]
        [LDescription("pDescrTextType")]
        [RefreshProperties(RefreshProperties.All)]
        [ReadOnly(false)]
        public eTextType TextType
        {
            get
            {
                return _textType;
            }
            set
            {
                // Only a change into Disabled resets the element; assigning Disabled while already
                // disabled keeps the current values.
                if (value == eTextType.Disabled)
                {
                    if (_textType != value)
                    {
                        // Reset to the field-initialiser defaults: Units 1, Active 0, black on
                        // white, all slots 0 and the first user variable. Alignment and font size
                        // are kept.
                        _units = 1;
                    
                        _active = 0;
                        _textColor = Color.FromArgb(0, 0, 0);
                        _backColor = Color.FromArgb(255, 255, 255);

                        Predefined_1 = 0;
                        Predefined_2 = 0;
                        Predefined_3 = 0;
                        Predefined_4 = 0;
                        Predefined_5 = 0;
                        Predefined_6 = 0;
                        Predefined_7 = 0;
                        Predefined_8 = 0;
                        Predefined_9 = 0;
                        Predefined_10 = 0;
                        UserVariableID = eUserVarId.User_Var_1_HR4;
                    }
                }
                // Assigned after the reset, so the UserVariableID setter above still tests the
                // previous type and may run UpdateSize.
                _textType = value;
                // LoadMode suppresses the resize request while settings are being copied or
                // loaded.
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode)
                {
                    // Refresh the grid's editable set for the new type, then repaint.
                    UpdateReadOnly();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Replaces the description shown for TextType with MainVar.GetEnumDescription of the
        /// current type by writing the DescriptionAttribute's private field through reflection. Any
        /// exception is ignored and leaves the old description in place.
        /// </summary>
        public void SetTypeDescription()
        {
            try
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)["TextType"];
                DescriptionAttribute attrib = (DescriptionAttribute)descriptor.Attributes[typeof(DescriptionAttribute)];
                if (attrib != null)
                {
                    // Two private field names are tried in turn; if neither is found, the
                    // description stays as it was.
                    FieldInfo fld = attrib.GetType().GetField("description", BindingFlags.NonPublic | BindingFlags.Instance)
                        ?? attrib.GetType().GetField("<DescriptionValue>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (fld != null)
                    {
                        string s = MainVar.GetEnumDescription(_textType);
                        fld.SetValue(attrib, s);
                    }
                } 
            }
            catch { }
        }

        /// <summary>
        /// Divisor for the numeric and percent types; getText also derives the number of decimals
        /// from it.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pUnits")]
        [LDescription("pDescrUnits")]
        public ushort Units
        {
            get
            {
                return _units;
            }
            set
            {
                ushort oldUnits = _units;
                // A ushort cannot be negative, so only 0 is raised to 1, which keeps the division
                // in getText away from zero.
                if (value < 1) _units = 1; else _units = value;
                // The flag is assigned, not set, so a value equal to the old one clears a pending
                // resize; e.g. typing 0 while Units is 1 clamps to 1 and leaves newSize false.
                if (!LoadMode) newSize = (_units != oldUnits);
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        /// <summary>
        /// Coloured types use the stored colour; for the others the getter returns the enclosing
        /// device's DayTextColor.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrTextColor")]
        [LDisplayName("pTextColor")]
        [Editor(typeof(MyColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color TextColor
        {
            get
            {
                // A case-insensitive substring test on the enum name, so any type whose name
                // contains "Color" counts as coloured.
                if (_textType.ToString().ToLower().Contains("color")) return _textColor;
                else
                {
                    try
                    {
                        // Expects Parent to be a DisplayPanel whose own Parent is a Device2. A
                        // failed cast, a null parent or a grandparent of another type throws, and
                        // the catch returns _textColor.
                        Device2 dev = ((DisplayPanel)this.Parent).Parent as Device2;
                        return dev.DayTextColor;
                    }
                    catch
                    {
                       return _textColor;
                    }
                }
            }
            set
            {
                // Pure white is stored as given; any other colour keeps only the top two bits of
                // red, three of green and two of blue. E.g. (200,100,50) becomes (192,96,0), since
                // 200&0xC0=192, 100&0xE0=96 and 50&0xC0=0.
                if ((value.R == 255) && (value.G == 255) && (value.B == 255)) _textColor = value; else
                    _textColor = Color.FromArgb((byte)(value.R & 0xC0), (byte)(value.G & 0xE0), (byte)(value.B & 0xC0));
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        /// <summary>
        /// Background counterpart of TextColor: same coloured-type test, DayBackColor fallback and
        /// bit masking.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrBgColor")]
        [LDisplayName("pBgColor")]
        [Editor(typeof(MyColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color BackTextColor
        {
            get
            {
                // For non-coloured types the device's day background is returned, although OnPaint
                // fills a background only for coloured types.
                if (_textType.ToString().ToLower().Contains("color")) return _backColor;
                else
                {
                    try
                    {
                        Device2 dev = ((DisplayPanel)this.Parent).Parent as Device2;
                        return dev.DayBackColor;
                    }
                    catch
                    {
                        return _backColor;
                    }
                }
            }
            set
            {
                // Same quantising as TextColor, so the colour read back can differ from the one
                // chosen; e.g. (255,255,254) becomes (192,224,192).
                if ((value.R == 255) && (value.G == 255) && (value.B == 255)) _backColor = value; else
                    _backColor = Color.FromArgb((byte)(value.R & 0xC0), (byte)(value.G & 0xE0), (byte)(value.B & 0xC0));
                if (!MainForm.IsDesignMode) Invalidate();
            }
        }

        /// <summary>
        /// Horizontal placement inside the client rectangle; OnPaint maps Left, Center and Right to
        /// Near, Center and Far.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDescription("pDescrTextAl")]
        [LDisplayName("pAlignment")]
        public eAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                // Invalidate runs even in design mode, unlike most other setters here.
                Invalidate();
            }
        }

        /// <summary>
        /// Stored and written out as is; UpdateReadOnly locks it only while the type is Disabled.
        /// </summary>
        [Category("Element"), ReadOnly(false)]
        [LDescription("pDescrActive")]
        [LDisplayName("pActive")]
        public ushort Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Maps an eFontSize to the em size passed to the Font constructor. Only values without a
        /// case use Config.Instance.FontCoeff; e.g. a coefficient of 1.5 gives 12.
        /// </summary>
        private float FontSize2Pxl(eFontSize fs)
        {
            float coeff = Config.Instance.FontCoeff;

            switch (fs)
            {
                case eFontSize.F8: return 5.8f;
                case eFontSize.F10: return 7.25f;
                case eFontSize.F13: return 7.8f;
                case eFontSize.F16: return 10.0f;
                case eFontSize.F20: return 13.3f;
                case eFontSize.F24: return 15.48f;
                case eFontSize.F32: return 20.32f;

                default: return (float)(8f * coeff);
            }
        }

        /// <summary>
        /// Changing the size rebuilds _font and sets Height at once from the measured height of the
        /// string "1".
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [LDisplayName("pFontSize")]
        [LDescription("pDescrFontSize")]
        public eFontSize FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                eFontSize oldFontSize = _fontSize;

                _fontSize = value;
                // Assigned, not set, so choosing the current size again clears a pending resize.
                if (!LoadMode) newSize = (_fontSize != oldFontSize);
                Graphics gr = this.CreateGraphics();
                // The previous Font is disposed before it is replaced, because each Font holds a
                // GDI handle.
                if (_font != null) _font.Dispose();
                // Falls back to Arial when MainVar.txtFontFamily is null.
                if (MainVar.txtFontFamily != null) _font = new Font(MainVar.txtFontFamily, FontSize2Pxl(_fontSize)); else _font = new Font("Arial", FontSize2Pxl(_fontSize));
                SizeF s = gr.MeasureString("1", _font);
                gr.Dispose();

                // Height is the measured line height, rounded, plus one pixel; e.g. a measured
                // 15.48 becomes 16.
                this.Height = (int)(Math.Round(s.Height, 0) + 1);
                if (!MainForm.IsDesignMode) Refresh();

            }
        }

        /// <summary>
        /// Slot 1 of ten; each slot holds an index into the parent panel's twenty texts, resolved
        /// by getPredefinedText. For the indexed types getText picks the slot by the user
        /// variable's value (0 selects this one), and Fixed_Text_With_Color always uses this slot.
        /// Any slot change requests a resize because the widest entry may change.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 1")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText1")]
        public ushort Predefined_1
        {
            get
            {
                return _predefined_1;
            }
            set
            {
                _predefined_1 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 2, chosen by getText when the user variable holds 1.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 2")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText2")]
        public ushort Predefined_2
        {
            get
            {
                return _predefined_2;
            }
            set
            {
                _predefined_2 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 3, chosen when the user variable holds 2.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 3")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText3")]
        public ushort Predefined_3
        {
            get
            {
                return _predefined_3;
            }
            set
            {
                _predefined_3 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 4, chosen when the user variable holds 3.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 4")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText4")]
        public ushort Predefined_4
        {
            get
            {
                return _predefined_4;
            }
            set
            {
                _predefined_4 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 5, chosen when the user variable holds 4.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 5")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText5")]
        public ushort Predefined_5
        {
            get
            {
                return _predefined_5;
            }
            set
            {
                _predefined_5 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 6, chosen when the user variable holds 5.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 6")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText6")]
        public ushort Predefined_6
        {
            get
            {
                return _predefined_6;
            }
            set
            {
                _predefined_6 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 7, chosen when the user variable holds 6.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 7")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText7")]
        public ushort Predefined_7
        {
            get
            {
                return _predefined_7;
            }
            set
            {
                _predefined_7 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 8, chosen when the user variable holds 7.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 8")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText8")]
        public ushort Predefined_8
        {
            get
            {
                return _predefined_8;
            }
            set
            {
                _predefined_8 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 9, chosen when the user variable holds 8.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 9")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText9")]
        public ushort Predefined_9
        {
            get
            {
                return _predefined_9;
            }
            set
            {
                _predefined_9 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Slot 10, chosen when the user variable holds 9.
        /// </summary>
        [Category("Element")]
        [ReadOnly(true)]
        [Editor(typeof(FixedTextComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LDisplayName("pIndexedText", " 10")]
        [RefreshProperties(RefreshProperties.All)]
        [LDescription("pIndexedText10")]
        public ushort Predefined_10
        {
            get
            {
                return _predefined_10;
            }
            set
            {
                _predefined_10 = value;
                if (!LoadMode) newSize = true;
                if (!MainForm.IsDesignMode) Refresh();
            }
        }

        /// <summary>
        /// Returns panel text idx+1 for idx 0 to 19, so idx 3 yields Text_4. An index outside that
        /// range, a parent that is not a DisplayPanel, or any exception gives the empty string.
        /// </summary>
        string getPredefinedText(int idx)
        {
            string s = "";
            try
            {
                DisplayPanel panel = this.Parent as DisplayPanel;
                if (panel == null) return s;
                switch (idx)
                {
                    case 0: return panel.Text_1;
                    case 1: return panel.Text_2;
                    case 2: return panel.Text_3;
                    case 3: return panel.Text_4;
                    case 4: return panel.Text_5;
                    case 5: return panel.Text_6;
                    case 6: return panel.Text_7;
                    case 7: return panel.Text_8;
                    case 8: return panel.Text_9;
                    case 9: return panel.Text_10;
                    case 10: return panel.Text_11;
                    case 11: return panel.Text_12;
                    case 12: return panel.Text_13;
                    case 13: return panel.Text_14;
                    case 14: return panel.Text_15;
                    case 15: return panel.Text_16;
                    case 16: return panel.Text_17;
                    case 17: return panel.Text_18;
                    case 18: return panel.Text_19;
                    case 19: return panel.Text_20;
                    default: return s;
                }
            }
            catch { }
            return s;
        }

        /// <summary>
        /// Builds the string shown for the current type. Numeric types divide the raw USER_VAR
        /// value by Units, indexed types pick a slot by that value, several sensor types return
        /// constant strings, and the date and time types read the clock. Any exception yields the
        /// empty string.
        /// </summary>
        string getText()
        {
            string res = "";

            // Decimal places follow Units only for powers of ten up to 10000; e.g. Units 100 gives
            // z=2, while Units 50 falls to the default and gives 0.
            int z = 0;
            switch (Units)
            {
                case 1: z = 0; break;
                case 10: z = 1; break;
                case 100: z = 2; break;
                case 1000: z = 3; break;
                case 10000: z = 4; break;
                default: z = 0; break;
            }

            try
            {
                switch (_textType)
            {
                case eTextType.Disabled:
                    {
                        break;
                    }
                case eTextType.HR_Text:
                case eTextType.Color_HR_Text:
                    {   
                        // An empty stored text is shown as "Text", so there is still something to
                        // measure and draw.
                        if (base.Text == "") res = "Text";
                        else res = base.Text;
                        
                        break;
                    }

                case eTextType.Indexed_Text:
                case eTextType.Color_Indexed_Text:
                    {
                        // The variable's value selects the slot: 0 picks Predefined_1 and so on up
                        // to 9 for Predefined_10. Any other value leaves p at 0, which resolves to
                        // the panel's first text.
                        int idx = MainVar.USER_VAR[(int)UserVariableID];
                        int p = 0;
                        if (idx == 0) p = Predefined_1;
                        else
                            if (idx == 1) p = Predefined_2;
                            else
                                if (idx == 2) p = Predefined_3;
                                else
                                    if (idx == 3) p = Predefined_4;
                                    else
                                        if (idx == 4) p = Predefined_5;
                                        else
                                            if (idx == 5) p = Predefined_6;
                                            else
                                                if (idx == 6) p = Predefined_7;
                                                else
                                                    if (idx == 7) p = Predefined_8;
                                                    else
                                                        if (idx == 8) p = Predefined_9;
                                                        else
                                                            if (idx == 9) p = Predefined_10;
                        res = string.Format("{0}", getPredefinedText(p));
                        
                        break;
                    }

                case eTextType.Number:
                case eTextType.Color_Number:
                    {
                        // Raw value scaled by Units and printed with z decimals; e.g. 2345 with
                        // Units 100 prints "23.45", and with Units 50 prints "47", since 46.9 is
                        // rounded at zero decimals.
                        res = string.Format("{0}", ((float)MainVar.USER_VAR[(int)UserVariableID] / (float)Units).ToString("F" + z.ToString()));
                    
                        break;
                    }
                case eTextType.Number_C_Tsoll:
                case eTextType.Color_Number_C_Tsoll:
                    // In emulation the setpoint comes from the variable in tenths of a degree,
                    // e.g. 227 gives "22.7°C Tsoll"; otherwise a constant string is shown.
                    if (MainForm.MainF.emulateMode) res = string.Format("{0}°C Tsoll", (MainVar.USER_VAR[(int)UserVariableID] / 10.0).ToString("F1"));
                    else res = "22.7°C Tsoll";
                    break;

                case eTextType.Number_C_Tist:
                case eTextType.Color_Number_C_Tist:
                    // A constant string: the variable is not read, which is why UpdateReadOnly
                    // locks and hides UserVariableID for this type.
                    res = "21.5°C Tist";
                    break;

                case eTextType.Number_F_Tist:
                case eTextType.Color_Number_F_Tist:
                    res = "48.2°F Tist";
                    break;

                case eTextType.Number_RH:
                case eTextType.Color_Number_RH:
                    res = "57% RH";
                    break;

                case eTextType.Date:
                case eTextType.Color_Date:
                    // The invariant culture keeps the slashes exactly as written, whatever the
                    // system culture.
                    res = DateTime.Today.ToString("dd/MM/yyyy",CultureInfo.InvariantCulture);
                    break;

                case eTextType.Time:
                case eTextType.Color_Time:
                    // No culture is passed, so the current culture supplies the time separator.
                    res = DateTime.Now.ToString("HH:mm");
                    break;

                case eTextType.Number_F_Tsoll:
                case eTextType.Color_Number_F_Tsoll:
                    // Converts tenths of a degree Celsius to Fahrenheit; e.g. 227 gives 32 +
                    // 22.7*9/5 = 72.86, printed as "72.9°F Tsoll".
                    if (MainForm.MainF.emulateMode) res = string.Format("{0}°F Tsoll", (32.0 + MainVar.USER_VAR[(int)UserVariableID] / 10.0 * 9.0 / 5.0).ToString("F1"));
                    else res = "54.9°F Tsoll";
                    break;
                case eTextType.Text_AH:
                case eTextType.Color_Text_AH:
                    res = "18.5g/m³ AH";
                    break;

                case eTextType.Color_Text_RH_Number:
                    res = "57";
                    break;

                case eTextType.Color_Text_AH_Number:
                    res = "8.5";
                    break;

                case eTextType.Text_Dewpoint_C:
                case eTextType.Color_Text_Dewpoint_C:
                    res = "15.1°C TP";
                    break;

                case eTextType.Color_Text_Dewpoint_C_Number:
                    res = "15.1";
                    break;

                case eTextType.Color_Text_Dewpoint_F_Number:
                    res = "75.2";
                    break;
                case eTextType.Fixed_Text_With_Color:
                    {
                        // Only slot 1 matters for this type; an empty panel text falls back to
                        // "Text".
                        res = string.Format("{0}", getPredefinedText(Predefined_1));
                        if (res == "") res="Text";
                        break;
                    }

                case eTextType.Color_Number_Text_C:
                    // Same tenths-of-a-degree scaling as the Celsius setpoint, without the suffix;
                    // e.g. 218 gives "21.8°C".
                    if (MainForm.MainF.emulateMode) res = string.Format("{0}°C", (MainVar.USER_VAR[(int)UserVariableID] / 10.0).ToString("F1"));
                    else res = "21.8°C";
                    break;
                case eTextType.Color_Text_CO2:
                    res = "10500 ppm";
                    break;
                case eTextType.Color_Text_Tist_C:
                    res = "21.8°C";
                    break;
                case eTextType.Color_Text_Tist_C_Number:
                    res = "21.8";
                    break;
                case eTextType.Color_Text_Tist_F_Number:
                    res = "54.9";
                    break;
                case eTextType.Number_Percent:
                case eTextType.Color_Number_Percent:
                    // Like Number with a percent sign appended; e.g. 575 with Units 10 gives
                    // "57.5%".
                    res = string.Format("{0}%", ((float)MainVar.USER_VAR[(int)UserVariableID] / (float)Units).ToString("F" + z.ToString()));
                    break;
            }
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Hides the base Width so the property grid can edit it and trigger a repaint; code
        /// holding a reference typed as the base class bypasses this setter.
        /// </summary>
        [Category("Element")]
        [ReadOnly(false)]
        [Browsable(true)]
        [LDisplayName("pWidth")]
        [LDescription("pDescrWidth")]
        public new int Width
        {
            get
            {
                return (base.Width);
            }
            set
            {
                base.Width = value;
                if (!MainForm.IsDesignMode) Invalidate();
            }

        }

        /// <summary>
        /// Rebuilds _font for the current size, sets Height from the measured "1" plus one pixel,
        /// and requests a width refit at the next paint unless LoadMode is set. The Text and
        /// UserVariableID setters call it; the font work matches the FontSize setter.
        /// </summary>
        public void UpdateSize()
        {
            if (!LoadMode) newSize = true;
            Graphics gr = this.CreateGraphics();
            if (_font != null) _font.Dispose();
            if (MainVar.txtFontFamily != null) _font = new Font(MainVar.txtFontFamily, FontSize2Pxl(_fontSize)); else _font = new Font("Arial", FontSize2Pxl(_fontSize));
            SizeF s = gr.MeasureString("1", _font);
            gr.Dispose();

            this.Height = (int)(Math.Round(s.Height, 0) + 1);
            if (!MainForm.IsDesignMode) Refresh();
        }

        /// <summary>
        /// Paints in three steps. First it copies the images of sibling controls that lie behind
        /// this one and overlap it, so they show through. Then it applies a pending size from
        /// newSize. Finally it fills the background for coloured types and draws the text. Nothing
        /// is drawn in design mode, and a Disabled type stops after the sibling copy.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g;
            Rectangle r;
            StringAlignment sa;
            StringFormat sf;

            base.OnPaint(pe);

            if (MainForm.IsDesignMode) return;

            if (this.Parent != null)
            {
                float _tx = -this.Left;
                float _ty = -this.Top;
                // In WinForms, child index 0 is the front of the z-order, so siblings with a
                // higher index lie behind this control. The loop walks from the backmost sibling
                // toward this one, so nearer siblings are drawn last.
                int ic = this.Parent.Controls.GetChildIndex(this);
                Rectangle r1 = new Rectangle(this.Left, this.Top, Width, this.Height);
                for (int i = this.Parent.Controls.Count - 1; i > ic; i--)
                {
                    Control c = this.Parent.Controls[i];

                    // Hidden or zero-sized siblings are skipped; a zero dimension cannot make a
                    // Bitmap.
                    if (!c.Visible || c.Width == 0 || c.Height == 0) continue;
                    Rectangle r2 = new Rectangle(c.Left, c.Top, c.Width, c.Height);
                    if (!r1.IntersectsWith(r2)) continue;                
                    // Each overlapping sibling is rendered into a bitmap and drawn at its offset
                    // from this control. The transform is undone after each draw so offsets do not
                    // add up; e.g. a sibling at (40,30) behind this control at (50,20) is drawn at
                    // (-10,10).
                    using (Bitmap bmp = new Bitmap(c.Width, c.Height, pe.Graphics))
                    {
                        c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                        _tx = c.Left - this.Left;
                        _ty = c.Top - this.Top;
                        pe.Graphics.TranslateTransform(_tx, _ty);
                        pe.Graphics.DrawImageUnscaled(bmp, new Point(0,0));
                        pe.Graphics.TranslateTransform(-_tx, -_ty);
                        
                    }
                }
                // Raises Paint a second time, now over the copied siblings.
                base.OnPaint(pe);
            }
          


            // Only Disabled changes the flow: it returns before any sizing or drawing, so a
            // disabled element shows only what was copied from behind.
            switch (_textType)
            {
                case eTextType.Disabled:
                    {
                        return;
                    }
                case eTextType.HR_Text:
                    break;
                case eTextType.Indexed_Text:
                    break;
                default:
                    break;
            }

            g = pe.Graphics;
            // The flag is cleared first; then Height and, unless WidthWasChangedManually, Width
            // are set from the measured text plus two pixels.
            if (newSize)
            {
                newSize = false;
                // An empty string skips sizing, so the request is dropped and the current size
                // stays.
                if (Text.Length > 0)
                {
                    // Indexed types size to the widest of the ten slot texts, so the box fits
                    // every value the variable can select; Height comes from that widest entry.
                    if (_textType == eTextType.Indexed_Text || _textType == eTextType.Color_Indexed_Text)
                    {
                        SizeF max = new SizeF(0.0f, 0.0f);
                        SizeF current = g.MeasureString(getPredefinedText(_predefined_1), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_2), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_3), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_4), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_5), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_6), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_7), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_8), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_9), _font);
                        if (current.Width > max.Width) max = current;
                        current = g.MeasureString(getPredefinedText(_predefined_10), _font);
                        if (current.Width > max.Width) max = current;

                        this.Height = (int)max.Height + 2;
                        if(!WidthWasChangedManually) Width = (int)max.Width + 2;
                        
                    }
                    else   //e.g. Text
                    {
                        SizeF s = g.MeasureString(this.Text, _font);
                        this.Height = (int)s.Height + 2;
                        if (!WidthWasChangedManually) Width = (int)s.Width + 2;
                    }
                }
            }       //new size

            r = this.ClientRectangle;
            sa = StringAlignment.Near;

            // An alignment value outside the three handled ones keeps Near.
            if (_alignment == eAlignment.Left) sa = StringAlignment.Near;
            else
                if (_alignment == eAlignment.Center) sa = StringAlignment.Center;
                else
                    if (_alignment == eAlignment.Right) sa = StringAlignment.Far;

            // GenericTypographic drops the default format's extra padding, and LineAlignment
            // centres the text vertically in the client rectangle.
            sf = new StringFormat(StringFormat.GenericTypographic);
            sf.Alignment = sa;
            sf.LineAlignment = StringAlignment.Center;
            // Only coloured types paint a background, inset by one pixel on each side; others keep
            // whatever was copied from the siblings behind.
            if (_textType.ToString().ToLower().Contains("color"))
            {
                using (SolidBrush backBrush = new SolidBrush(this.BackTextColor))
                    g.FillRectangle(backBrush, 1, 1, r.Width - 2, r.Height - 2);
            }

            // For non-coloured types TextColor resolves to the device's day colour.
            using (SolidBrush textBrush = new SolidBrush(this.TextColor))
                g.DrawString(this.Text, _font, textBrush, r, sf);
            sf.Dispose();
        }

        /// <summary>
        /// Writes a header line, a "$" line with the control name, then one key=value line per
        /// setting in a fixed order, with enums as their numeric values. Returns false on any
        /// exception; lines already written stay in the stream.
        /// </summary>
        public bool WriteToStream(StreamWriter f)
        {

            try
            {
                f.WriteLine("***** {0} *****", this.Name);
                f.WriteLine("${0}", this.Name);
                f.WriteLine("TextType=" + ((ushort)TextType).ToString());
                f.WriteLine("Units=" + Units.ToString());
                f.WriteLine("FontSize=" + ((int)FontSize).ToString());
                f.WriteLine("PositionX=" + PositionX.ToString());
                f.WriteLine("PositionY=" + PositionY.ToString());
                f.WriteLine("Width=" + Width.ToString());
                f.WriteLine("Alignment=" + ((ushort)Alignment).ToString());
                // A transparent colour is written as the literal 4 instead of going through
                // MainVar.Color_to_RGB232.
                if (this.TextColor == Color.Transparent) f.WriteLine("TextColor=4");
                else
                     f.WriteLine("TextColor=" + (MainVar.Color_to_RGB232(TextColor).ToString()));
                if (this.BackTextColor == Color.Transparent) f.WriteLine("BackTextColor=4");
                else
                    f.WriteLine("BackTextColor=" + (MainVar.Color_to_RGB232(BackTextColor).ToString()));
                f.WriteLine("Active=" + Active.ToString());
                f.WriteLine("UserVariableID=" + ((ushort)UserVariableID).ToString());
                f.WriteLine("Predefined_1=" + Predefined_1.ToString());
                f.WriteLine("Predefined_2=" + Predefined_2.ToString());
                f.WriteLine("Predefined_3=" + Predefined_3.ToString());
                f.WriteLine("Predefined_4=" + Predefined_4.ToString());
                f.WriteLine("Predefined_5=" + Predefined_5.ToString());
                f.WriteLine("Predefined_6=" + Predefined_6.ToString());
                f.WriteLine("Predefined_7=" + Predefined_7.ToString());
                f.WriteLine("Predefined_8=" + Predefined_8.ToString());
                f.WriteLine("Predefined_9=" + Predefined_9.ToString());
                f.WriteLine("Predefined_10=" + Predefined_10.ToString());

                return true;
            }

            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies every setting from fromTxt with LoadMode set, so the setters do not request a
        /// resize. TextType goes first because switching to Disabled resets the other fields, and
        /// the following assignments then overwrite them. Width and Height come after FontSize,
        /// whose setter recomputes Height. UserVariableID comes last; for the numeric, percent and
        /// indexed types its setter runs UpdateSize, which sets Height from the font again.
        /// </summary>
        public void CopyFrom(ViewText fromTxt)
        {
            LoadMode = true;
            this.TextType = fromTxt.TextType;
            this.Text = fromTxt.Text;
            this.Units = fromTxt.Units;
            this.FontSize = fromTxt.FontSize;
            this.PositionX = fromTxt.PositionX;
            this.PositionY = fromTxt.PositionY;
            this.TextColor = fromTxt.TextColor;
            this.BackTextColor = fromTxt.BackTextColor;
            this.Alignment = fromTxt.Alignment;
            this.Active = fromTxt.Active;
            this.Predefined_1 = fromTxt.Predefined_1;
            this.Predefined_2 = fromTxt.Predefined_2;
            this.Predefined_3 = fromTxt.Predefined_3;
            this.Predefined_4 = fromTxt.Predefined_4;
            this.Predefined_5 = fromTxt.Predefined_5;
            this.Predefined_6 = fromTxt.Predefined_6;
            this.Predefined_7 = fromTxt.Predefined_7;
            this.Predefined_8 = fromTxt.Predefined_8;
            this.Predefined_9 = fromTxt.Predefined_9;
            this.Predefined_10 = fromTxt.Predefined_10;
            this.Width = fromTxt.Width;
            this.Height = fromTxt.Height;
            this.UserVariableID = fromTxt.UserVariableID;
            // Later setter calls outside a copy request resizes again.
            LoadMode = false;
        }

        /// <summary>
        /// Selects which MainVar.USER_VAR entry the numeric, percent, indexed and emulated setpoint
        /// types read.
        /// </summary>
        [Category("Element"), ReadOnly(false)]
        [Browsable(true)]
        [LDisplayName("pUserVarID")]
        [LDescription("pUserVarID2")]
        public override eUserVarId UserVariableID
        {
            get { return _eUserVarId; }
            set
            {
                _eUserVarId = value;
                // Only the numeric, percent and indexed types rebuild the font and height when the
                // variable changes.
                if (_textType == eTextType.Number ||
                    _textType == eTextType.Color_Number ||
                    _textType == eTextType.Number_Percent ||
                    _textType == eTextType.Color_Number_Percent ||
                    _textType == eTextType.Indexed_Text ||
                    _textType == eTextType.Color_Indexed_Text)
                    UpdateSize();
            }
        }
        #endregion

        /// <summary>
        /// When true, automatic sizing in OnPaint changes only Height and keeps the current Width.
        /// </summary>
        public bool WidthWasChangedManually = false;
        /// <summary>
        /// Set by the setters to request automatic sizing; OnPaint consumes and clears it on the
        /// next paint.
        /// </summary>
        protected internal bool newSize = false;

        /// <summary>
        /// Copied from MainVar once, when the class is initialised.
        /// </summary>
        public static ushort WR_StartReg = MainVar.TextsStartReg;
        public static ushort WR_RegsCnt = MainVar.TextRegsCnt;

        /// <summary>
        /// Disabled by default, so a new element draws nothing of its own until a type is chosen.
        /// </summary>
        private eTextType _textType = eTextType.Disabled;
        private ushort _units = 1;
        private Color _textColor = Color.FromArgb(0, 0, 0);
        private Color _backColor = Color.FromArgb(255, 255, 255);

        private eAlignment _alignment = eAlignment.Left;

        private ushort _active = 0;

        private eFontSize _fontSize = eFontSize.F8;
        /// <summary>
        /// Null until FontSize or UpdateSize creates it; each replacement disposes the previous
        /// instance.
        /// </summary>
        private Font _font = null;
        /// <summary>
        /// Each slot holds a panel text index; 0 to 19 resolve to Text_1 to Text_20, anything else
        /// to the empty string.
        /// </summary>
        private ushort _predefined_1 = 0;
        private ushort _predefined_2 = 0;
        private ushort _predefined_3 = 0;
        private ushort _predefined_4 = 0;
        private ushort _predefined_5 = 0;
        private ushort _predefined_6 = 0;
        private ushort _predefined_7 = 0;
        private ushort _predefined_8 = 0;
        private ushort _predefined_9 = 0;
        private ushort _predefined_10 = 0;

        private eUserVarId _eUserVarId = eUserVarId.User_Var_1_HR4;

        /// <summary>
        /// Empty constructor: all state comes from the field initialisers, and _font stays null
        /// until a size is applied.
        /// </summary>
        public ViewText()
        {
        }
    }
}
