/*
 * Holds shared static state and helpers for the tool: a mutable device-type flag that switches
 * register start addresses and counts, 16-bit and 7-bit colour packing, mapping of indexes to
 * serial-port settings, and description lookup through reflection. It also sets the UI language
 * and decimal separator, keeps a table of user suffixes, provides bit helpers and loads a font
 * from a user-chosen file. The register getters read DevType on every call, so assigning DevType
 * switches every range at once.
 */
using System;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DownloadTool
{
    public static class MainVar
    {
        public const string cCategory = @"Element";
        public const string cUserVar = @"UserVar";
        public const string cVolatile = @"volatile";
        public const string cPermanent = @"permanent";

        public const string Eeprom_Clear_Cmd = "RESET_CONFIGS_CMD";
        public const string Read_Conf_Cmd = "BOOT_READ_DATA_CMD";
        public const string NoNeedWriteFS_Cmd = "NO_NEED_WRITE_FS";
        /// <summary>
        /// Each range getter returns the Leonis value or the other set, and the ranges chain: the
        /// Leonis device block 300 plus 19 registers ends at 318, so keys start at 319; for the
        /// other type 494 plus 28 gives 522.
        /// </summary>
        public static ushort DeviceRegStart
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)300 : (ushort)494; }
        }

        public static ushort DeviceRegsCnt
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)19 : (ushort)28; }
        }

        public static ushort KeysStartReg
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)319 : (ushort)522; }
        }

        public static ushort KeyRegsCnt
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)5 : (ushort)9; }
        }

        public static ushort IconsStartReg
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)374 : (ushort)621; }
        }

        public static ushort IconRegsCnt
        {
            get { return (DevType == eDevType.Leonis) ? (ushort)14 : (ushort)18; }
        }

        public static ushort TextsStartReg
        {
            get { return (DevType == eDevType.Leonis) ? (ushort)598 : (ushort)909; }
        }

        public static ushort TextRegsCnt
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)19 : (ushort)25; }
        }

        public static ushort HR_Text1Reg
        {
            get { return (DevType == eDevType.Leonis ) ? (ushort)902 : (ushort)1309; }
        }

        public static ushort HR_TextRegsCnt
        {
            // Both branches give 12, so this count does not depend on DevType.
            get { return (DevType == eDevType.Leonis) ? (ushort)12 : (ushort)12; }
        }

        public static ushort ScreenRegsCnt
        {
            // For Leonis the count runs from the key start up to 1142, for example 1142 - 319 =
            // 823; the other type uses a fixed 1037.
            get { return (DevType == eDevType.Leonis) ? (ushort)(1142 - KeysStartReg) : (ushort)1037; }
        }

        public static string[] UnitList = new string[] { "", "°C", "A", "mA", "V", "mV", "Ω", "kΩ", "mΩ", "%" };
        /// <summary>
        /// Index 0 and any index outside 0..9 both give an empty string, because the out-of-range
        /// exception is swallowed.
        /// </summary>
        public static string UnitText(int unitCode)
        {
            try
            {
                return UnitList[unitCode];
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Defaults to Leonis until reassigned, and every register and screen-count getter reads it
        /// at call time.
        /// </summary>
        public static eDevType DevType = eDevType.Leonis;
        public static ushort _hardwareIdLeonis = 2621;
        public static ushort _hardwareIdLeonisTouchScreen = 2623;

        public static ushort _neededSoftwareIdLeonis = 47;
        public static ushort _neededSoftwareIdLeonisTouchScreen = 47;

        public static int Leonis_UserVarCnt = 40;
        /// <summary>
        /// Returns the Leonis count whatever DevType holds.
        /// </summary>
        public static int UserVarCnt
        {
            get
            {
                return Leonis_UserVarCnt;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so Leonis_UserVarCnt is already 40 here;
        /// changing that count later does not resize either array.
        /// </summary>
        public static short[] USER_VAR = new short[Leonis_UserVarCnt];
        public static string[] UVNotesDisplayOnly = new string[UserVarCnt];

        public static int MAX_SCREEN_CNT
        {
            get
            {
                return DevType == eDevType.Leonis ? 5 : 10;
            }
        }

        /// <summary>
        /// Indexes 0..4 follow the order None, Odd, Even, Mark, Space; any other index falls back
        /// to None.
        /// </summary>
        public static Parity int2Parity(int idx)
        {
            switch (idx)
            {
                case 0: return Parity.None;
                case 1: return Parity.Odd;
                case 2: return Parity.Even;
                case 3: return Parity.Mark;
                case 4: return Parity.Space;
                default: return Parity.None;
            }
        }

        /// <summary>
        /// Indexes 0..2 map to One, OnePointFive and Two; any other index yields StopBits.None.
        /// </summary>
        public static StopBits int2StopBits(int idx)
        {
            switch (idx)
            {
                case 0: return StopBits.One;
                case 1: return StopBits.OnePointFive;
                case 2: return StopBits.Two;
                default: return StopBits.None;
            }
        }


        public static IconList IconList = null;
        /// <summary>
        /// Returns null until an IconList has been assigned.
        /// </summary>
        public static Image GetIconImage(int idx)
        {
            if (IconList != null)
                return IconList.GetImage(idx);
            else
                return null;
        }
        public static ushort Color_to_RGB565(Color color)
        {
            return RGB888_to_RGB565(color.ToArgb());
        }

        /// <summary>
        /// Keeps the top 5 bits of red (bits 19-23), the top 6 of green (bits 10-15) and the top 5
        /// of blue (bits 3-7); the masks drop the alpha byte from ToArgb. Example: 0xFF8040 gives
        /// 31&lt;&lt;11 | 32&lt;&lt;5 | 8 = 0xFC08.
        /// </summary>
        public static ushort RGB888_to_RGB565(int rgb888)
        {
            return (ushort)(
                ((rgb888 >> 19 & 0x1f) << 11) |
                ((rgb888 >> 10 & 0x3f) << 5) |
                (rgb888 >> 3 & 0x1f));
        }


        public static byte  Color_to_RGB232(Color color)
        {
            return RGB888_to_RGB232(color.ToArgb());
        }

        /// <summary>
        /// Keeps the top 2 bits of red, the top 3 of green and the top 2 of blue, so white 0xFFFFFF
        /// packs to 96 | 28 | 3 = 0x7F.
        /// </summary>
        public static byte RGB888_to_RGB232(int rgb888)
        {
            // 24bit rgb888 convert to 7bit RGB232
            return (byte)(
                ((rgb888 >> 22 & 0x03) << 5) |
                ((rgb888 >> 13 & 0x07) << 2) |
                (rgb888 >> 6 & 0x03)
                );
        }

        /// <summary>
        /// Expanding by shifts alone maps full scale 31 to 248, not 255, so pure white 0xFFFF is
        /// special-cased; 0xF800 still gives red 248.
        /// </summary>
        public static Color RGB565_to_Color(ushort rgb565)
        {
            if (rgb565 == 0xffff)
                return Color.FromArgb(255, 255, 255);

            int r = ((rgb565 >> 11) & 0x1F) << 3;
            int g = ((rgb565 >> 5) & 0x3F) << 2;
            int b = (rgb565 & 0x1F) << 3;

            return Color.FromArgb(255, r, g, b);
        }

        /// <summary>
        /// Without the special case, 0x7F would expand to (192, 224, 192) instead of white.
        /// </summary>
        public static Color RGB232_to_Color(byte rgb232)
        {
            if (rgb232 == 0x7F)
                return Color.FromArgb(255, 255, 255);

            int r = rgb232 >> 5 << 6;
            int g = (rgb232 & 0x1c) >> 2 << 5;
            int b = (rgb232 & 0x03) << 6;
            return Color.FromArgb(255, r, g, b);
        }

        /// <summary>
        /// Finds the enum member's field by its name and returns its first Description attribute,
        /// or the plain name when there is none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null &&
                attributes.Length != 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Sets only the UI culture, which drives resource lookup; number formatting is left alone,
        /// and a null language changes nothing.
        /// </summary>
        public static void SetLanguage(ILanguageTemplate language)
        {
            if (language != null)
            {
                CultureInfo culture = new CultureInfo(language.Culture);
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// An unknown ISO code resets the saved active language to "en" and retries with it; if
        /// "en" is also absent, the overload receives null and does nothing.
        /// </summary>
        public static void SetLanguage(string lang)
        {
            ILanguageTemplate lt = Languages.List.Find(element => element.ISOCode == lang);

            if (lt == null)
            {
                Config.Instance.ActiveLanguage = "en";
                lt = Languages.List.Find(element => element.ISOCode == "en");
            }
            SetLanguage(lt);
        }

        /// <summary>
        /// The clone is writable, so only the decimal separator changes while the rest of the
        /// current number format is kept.
        /// </summary>
        public static void SetDecSeparator(string separator)
        {
            CultureInfo ci = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            ci.NumberFormat.NumberDecimalSeparator = separator;
            Thread.CurrentThread.CurrentCulture = ci;
        }

        #region User suffix
        /// <summary>
        /// A missing key, or a null key whose exception is swallowed, both yield an empty string.
        /// </summary>
        public static string GetUserSuffix(string propetyName)
        {
            try
            {
                if (UserSuffixs.ContainsKey(propetyName))
                    return UserSuffixs[propetyName].ToString();
            }
               
            catch
            { }
            return string.Empty;
        }

        /// <summary>
        /// Inserts or overwrites the suffix; the return value is always an empty string.
        /// </summary>
        public static string SetUserSuffix(string propetyName,string suffix)
        {
            try
            {
                if (UserSuffixs.ContainsKey(propetyName))
                    UserSuffixs[propetyName] = suffix;
                else
                    UserSuffixs.Add(propetyName, suffix);
            }

            catch
            { }
            return string.Empty;
        }

        /// <summary>
        /// Keyed by property name and shared across the whole application.
        /// </summary>
        public static Hashtable UserSuffixs = new Hashtable();
        #endregion

        #region Bit
        public static byte GetBit(ushort i, int bitNumber)
        {
            // Bits are indexed over BitConverter's bytes, so on a little-endian machine bit 0 is
            // the least significant; GetBit(0x0005, 2) is 1, and a bit number of 16 or more
            // throws.
            BitArray bits = new BitArray(BitConverter.GetBytes(i));
            return bits.Get(bitNumber) ? (byte)1 : (byte)0;
        }

        public static ushort SetBit(ushort i, int bitNumber)
        {
            // SetBit(0x0001, 3) gives 0x0009; bits at 16 or above are lost in the ushort cast.
            int iBits = 1 << (bitNumber);
            int result = i | iBits;
            return (ushort)result;
        }

        public static ushort UnSetBit(ushort i, int bitNumber)
        {
            // UnSetBit(0x000F, 1) gives 0x000D.
            int iBits = 1 << (bitNumber);
            int result = i & ~iBits;
            return (ushort)result;
        }
        #endregion

        /// <summary>Makes a grid row read-only or editable; the attribute field has another name under Mono</summary>
        public static void SetReadOnly(PropertyDescriptor propDescr, bool ro)
        {
            ReadOnlyAttribute attrib = propDescr.Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute;
            if (attrib != null)
            {
                // The first name is tried, then the auto-property backing field; if neither
                // exists, the call changes nothing and raises no error.
                FieldInfo isReadOnly = attrib.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? attrib.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
                if (isReadOnly != null)
                    isReadOnly.SetValue(attrib, ro);
            }
        }

        /// <summary> 自動抓取Device2屬性說明
        /// Device2類別裡要有Description標籤
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        public static string GetDescription(Device2 dev, string propName)
        {
            try
            {
                // An unknown property name gives null here, so IsDefined throws and the catch
                // returns an empty string.
                PropertyInfo propertyInfo = dev.GetType().GetProperty(propName);
                if (Attribute.IsDefined(propertyInfo, typeof(DescriptionAttribute)))
                {
                    DescriptionAttribute attr = Attribute.GetCustomAttribute(propertyInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    return attr == null ? string.Empty : attr.Description;
                }
                else
                    return string.Empty;

            }
            catch
            {
 
            }
            return string.Empty;
        }

        public static void LoadCustomFont()
        {
            try
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// On OK, the font collection is replaced by one holding only the chosen file, and its
        /// first family becomes the text font; on failure the message is shown and txtFontFamily
        /// keeps its previous value.
        /// </summary>
        public static void LoadFontFromFile()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = @"TTF Font file (*.ttf)|*.ttf|" + Properties.Resources.cAllFiles + @" (*.*)|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The previous collection is disposed before it is replaced, and a file
                        // with no families makes Families[0] throw into the catch below.
                        CustomFonts.Dispose();
                        CustomFonts = new PrivateFontCollection();
                        CustomFonts.AddFontFile(ofd.FileName);
                        txtFontFamily = CustomFonts.Families[0];
                    }
                    catch (Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(null, e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        public static PrivateFontCollection CustomFonts = new PrivateFontCollection();
        /// <summary>
        /// Stays null until LoadFontFromFile succeeds and is always taken from the current
        /// CustomFonts collection.
        /// </summary>
        public static FontFamily txtFontFamily = null;
        public static Device2 CopyDevice = null;
    }
}
