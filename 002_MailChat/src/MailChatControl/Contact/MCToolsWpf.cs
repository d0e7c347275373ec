using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MailChatControl
{
    /// <summary>
    /// 界面用的颜色、字体、资源
    /// </summary>
    public static partial class MCTools
    {
        public static SolidColorBrush GetSolidColorBrushByString(string strColor)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(strColor));
        }

        /// <summary>
        /// 字体文件（不存在时用系统默认字体）
        /// </summary>
        public static FontFamily FontFamilyFromString(string strFontPath)
        {
            if (!File.Exists(strFontPath))
            {
                return SystemFonts.MessageFontFamily;
            }
            return new FontFamily(new System.Uri(Path.GetDirectoryName(strFontPath) + Path.DirectorySeparatorChar), "./#" + Path.GetFileNameWithoutExtension(strFontPath));
        }

        /// <summary>
        /// 属性引用资源（资源里有该键时）
        /// </summary>
        public static void SetResource(FrameworkElement feElement, DependencyProperty dpProperty, object objKey)
        {
            if (feElement.TryFindResource(objKey.ToString()) != null)
            {
                feElement.SetResourceReference(dpProperty, objKey.ToString());
            }
        }

        /// <summary>
        /// 前景色是默认值时用主题的前景色
        /// </summary>
        public static void UseTwoColorThemeWhenForegroundDefault(TextBlock tbText)
        {
            if (tbText.ReadLocalValue(TextBlock.ForegroundProperty) == DependencyProperty.UnsetValue)
            {
                SetResource(tbText, TextBlock.ForegroundProperty, "Foreground");
            }
        }

        /// <summary>
        /// 前景色引用以控件名称命名的资源
        /// </summary>
        public static void AsMatchNameByReferResourceWhenForeground(this Control ctlControl)
        {
            SetResource(ctlControl, Control.ForegroundProperty, ctlControl.GetType().Name + ".Foreground");
        }
    }
}
