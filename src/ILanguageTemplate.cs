namespace DownloadTool
{
    /// <summary>
    /// ILanguageTemplate is an interface defining a tem-
    /// plate for language information. It's done this way
    /// so that the templates can also be used for Resource
    /// Files instead of XML.
    /// </summary>
    public interface ILanguageTemplate
    {
        #region Direct access methods and properties
        /// <summary>
        /// Language name in the native language for
        /// this culture
        /// </summary>
        string Name
        {
            get;
            set;
        }


        /// <summary>
        /// Native name of the language and culture
        /// </summary>
        string NativeName
        {
            get;
            set;
        }


        /// <summary>
        /// Windows language ID in hexadecimal
        /// </summary>
        string ISOCode
        {
            get;
            set;
        }
        /// <summary>
        /// Culture name
        /// </summary>
        string Culture
        {
            get;
            set;
        }
        /// <summary>
        /// Every class already gets Equals and GetHashCode from object, so listing them here does
        /// not force an implementation to override them.
        /// </summary>
        bool Equals(object obj);

        /// <summary>
        /// Templates that compare equal must return the same hash code, or they will not match as
        /// dictionary keys.
        /// </summary>
        int GetHashCode();
        #endregion
    }
}
