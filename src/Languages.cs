/*
 * Registry of the interface languages: a shared list of templates, here English only, each giving
 * a display name, native name, ISO code and culture string.
 */
using System.Collections.Generic;

namespace DownloadTool
{
    /// <summary>
    /// Languages the program has resources for
    /// </summary>
    public static class Languages
    {
        public static List<ILanguageTemplate> List = new List<ILanguageTemplate>
        {
            new LanguageTemplate { Name = "English", NativeName = "English", ISOCode = "en", Culture = "en" },
        };
    }

    public class LanguageTemplate : ILanguageTemplate
    {
        public string Name { get; set; }
        public string NativeName { get; set; }
        public string ISOCode { get; set; }
        public string Culture { get; set; }
    }
}
