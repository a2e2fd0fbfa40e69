using System;
using System.Windows.Markup;


namespace Veltabex.Wpf.MarkupExtensions
{
    /// <summary>
    /// Localization markup extension allowing to hook a callback to customize the localized string extraction.
    /// Use for instance to bind to multilingual dictionary and change at the fly the views language.
    /// </summary>
    public class LangExtension : MarkupExtension
    {
        protected string _str;

        /// <summary>
        /// Static, so one callback serves every instance; it must be set before views load, as the
        /// value is read only then.
        /// </summary>
        public static Func<string, string> GetString;

        public LangExtension(string str)
        {
            _str = str;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (GetString != null)
            {
                return GetString(_str);
            }

            // Without a callback the key itself is used as the text.
            return _str;
        }
    }
}
