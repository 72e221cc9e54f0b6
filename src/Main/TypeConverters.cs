/*
 * Type converters for the PropertyGrid. EnumTypeConverter maps enum values to and from their
 * EnumDisplayName text. PropNameTypeConverter filters the shown properties by category.
 * HexNumberTypeConverter normalizes hex text. UserVarIDConverter lists user variable ids and adds
 * the user's name suffix. The text the enum converters produce can be parsed back by their
 * ConvertFrom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace DownloadTool
{
    /// <summary>
    /// Shows enum values by their EnumDisplayName
    /// </summary>
    public class EnumTypeConverter : EnumConverter
    {
        public EnumTypeConverter(Type type) : base(type)
        {
        }

        private string DisplayName(object value)
        {
            // Enum.GetName gives null for a value with no named member, such as an out-of-range
            // number. The ?? "" then makes GetField return null, and the plain ToString is used.
            FieldInfo fi = EnumType.GetField(Enum.GetName(EnumType, value) ?? "");
            EnumDisplayNameAttribute attr = fi == null ? null : (EnumDisplayNameAttribute)Attribute.GetCustomAttribute(fi, typeof(EnumDisplayNameAttribute));
            return attr == null ? value.ToString() : attr.DisplayName;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return DisplayName(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (object v in Enum.GetValues(EnumType))
            {
                // Values are checked in declaration order and the first display-name match wins.
                // Text matching none falls to EnumConverter, which parses member names.
                if (DisplayName(v).Equals(value))
                    return v;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Shows only the device's own properties (categories Element and UserVar) in a PropertyGrid
    /// </summary>
    public class PropNameTypeConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, attributes))
            {
                // Properties outside these two categories, including all inherited UserControl
                // properties, are hidden from the grid.
                if (pd.Category == MainVar.cCategory || pd.Category == MainVar.cUserVar)
                    props.Add(pd);
            }
            return new PropertyDescriptorCollection(props.ToArray());
        }
    }

    /// <summary>
    /// A 16 bit hexadecimal number kept as text "0x0000"
    /// </summary>
    public class HexNumberTypeConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = (value as string ?? "").Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(2);
            // Accepts up to four hex digits, with or without a 0x prefix; for example, " 0xab "
            // becomes "0x00AB". Larger values throw OverflowException and empty text throws
            // FormatException.
            return string.Format("0x{0:X4}", UInt16.Parse(s, NumberStyles.HexNumber));
        }
    }

    /// <summary>
    /// User variable ids of the device (1..UserVarCnt) with the user's name suffix
    /// </summary>
    public class UserVarIDConverter : EnumConverter
    {
        public UserVarIDConverter() : base(typeof(eUserVarId))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<eUserVarId> values = new List<eUserVarId>();
            // Values run from 0 to UserVarCnt - 1, while ConvertTo builds its suffix key from
            // value + 1, so id 0 looks up cUserVar + "1".
            for (int i = 0; i < MainVar.UserVarCnt; i++)
                values.Add((eUserVarId)i);
            return new StandardValuesCollection(values);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is eUserVarId)
            {
                string suffix = MainVar.GetUserSuffix(MainVar.cUserVar + ((int)value + 1).ToString());
                return suffix == "" ? value.ToString() : value.ToString() + " " + suffix;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return Enum.Parse(typeof(eUserVarId), ((string)value).Trim().Split(' ')[0]);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
