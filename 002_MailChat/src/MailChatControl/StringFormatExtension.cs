/*
 * XAML markup extension declared to yield a string, taking up to three keys and a format pattern
 * that are set as attributes in markup.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
namespace MailChat
{
    [MarkupExtensionReturnType(typeof(string))]
    public class StringFormatExtension : MarkupExtension
    {
        private string mKey = null;
        [ConstructorArgument("key")]
        public string Key
        {
            get { return mKey; }
            set { mKey = value; }
        }
        private string mKey2 = null;
        [ConstructorArgument("Key2")]
        public string Key2
        {
            get { return mKey2; }
            set { mKey2 = value; }
        }
        private string mKey3 = null;
        [ConstructorArgument("Key3")]
        public string Key3
        {
            get { return mKey3; }
            set { mKey3 = value; }
        }
        /// <summary>
        /// Format defaults to "{0}", a pattern with a single placeholder.
        /// </summary>
        private string mFormat = "{0}";
        [ConstructorArgument("Format")]
        public string Format
        {
            get { return mFormat; }
            set { mFormat = value; }
        }

        public StringFormatExtension() { }

        /// <summary>
        /// Ignores the service provider and the key and format properties, and returns an empty
        /// string for every use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return string.Empty;
        }
    }
}
