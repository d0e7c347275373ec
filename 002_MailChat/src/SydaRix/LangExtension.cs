/*
 * XAML markup extension that turns a Key into a localized string. ProvideValue looks Key up in
 * Lang.Strings' resource manager for Lang.Strings.Culture, and Key can also be set through the
 * constructor argument named key.
 */
using SydaRix.Lang;
using System;
using System.Text;
using System.Windows.Markup;

namespace SydaRix
{
    /// <summary>

    /// 标记扩展，实现Lang.resx 文件的多语言支持
    /// use:  {local:Lang Key= }

    /// </summary>

    [MarkupExtensionReturnType(typeof(string))]
    public class LangExtension : MarkupExtension
    {
        private string mKey;

        [ConstructorArgumentAttribute("key")]
        public string Key
        {
            get { return this.mKey; }
            set { this.mKey = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {



            return Lang.Strings.ResourceManager.GetString(Key, Lang.Strings.Culture);

        }



    }

}
