/*
 * Serves as a XAML markup extension that swaps a resource key for its localized text. The culture
 * is taken from the ILocalize dependency service when each instance is created. Because Text is
 * the content property, the key can be written directly inside the markup braces.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Utils
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly CultureInfo _ci;
        private const string ResourceId = "JobseekerApp.Resources.Resx.AppResources";

        public TranslateExtension()
        {
            _ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }


        public string Text { get; set; }

        public bool ToUpper { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing key yields empty text instead of a lookup.
            if (Text == null)
            {
                return string.Empty;
            }

            var asm = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resources = new ResourceManager(ResourceId, asm);

            var translation = resources.GetString(Text, _ci);

            // When the resource set has no entry for the key, the key itself is shown, so a
            // missing translation stays visible rather than blank.
            if (translation == null)
            {
                translation = Text;
            }

            // ToUpper uppercases the result using the current thread culture, not the captured
            // one.
            return ToUpper ? translation.ToUpper() : translation;
        }
    }
}
