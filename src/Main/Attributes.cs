using System;
using System.ComponentModel;

namespace DownloadTool
{
    /// <summary>
    /// Display name of a property, taken from Properties.Resources by key
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _key;
        private readonly string _suffix;
        private readonly string _propertyName;

        public LDisplayNameAttribute(string key) : this(key, "", null)
        {
        }

        public LDisplayNameAttribute(string key, string suffix) : this(key, suffix, null)
        {
        }

        public LDisplayNameAttribute(string key, string suffix, string propertyName)
        {
            _key = key;
            _suffix = suffix;
            _propertyName = propertyName;
        }

        public override string DisplayName
        {
            get
            {
                string name = (Properties.Resources.ResourceManager.GetString(_key) ?? _key) + _suffix;
                string userSuffix = _propertyName == null ? "" : MainVar.GetUserSuffix(_propertyName);
                return userSuffix == "" ? name : name + " " + userSuffix;
            }
        }
    }

    /// <summary>
    /// Description of a property or an enum field, taken from Properties.Resources by key
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LDescriptionAttribute : DescriptionAttribute
    {
        public LDescriptionAttribute(string key) : this(key, "")
        {
        }

        public LDescriptionAttribute(string key, string suffix)
            : base((Properties.Resources.ResourceManager.GetString(key) ?? key) + suffix)
        {
        }
    }

    /// <summary>
    /// Name of an enum field as the user sees it
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayNameAttribute : DisplayNameAttribute
    {
        public EnumDisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }
}
