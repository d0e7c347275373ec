using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MailChat
{
    /// <summary>
    /// 由控件生成的画刷
    /// </summary>
    public static class XamlTools
    {
        /// <summary>
        /// 群头像：最多四个成员的头像排成方格
        /// </summary>
        public static VisualBrush GetIconFromUserControl(IList ilMembers, double dbWidth, double dbHeight, double dbRadius, int inType)
        {
            UniformGrid ugIcons = new UniformGrid { Width = System.Math.Max(dbWidth, 1), Height = System.Math.Max(dbHeight, 1) };
            foreach (object objMember in ilMembers.Cast<object>().Take(4))
            {
                ugIcons.Children.Add(new ContactIconControl { DataContext = objMember, ShowDefault = true });
            }
            ugIcons.Measure(new Size(ugIcons.Width, ugIcons.Height));
            ugIcons.Arrange(new Rect(0, 0, ugIcons.Width, ugIcons.Height));
            return new VisualBrush(ugIcons);
        }
    }
}
