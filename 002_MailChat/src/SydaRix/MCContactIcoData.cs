using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// 联系人（邮箱、群）的头像
    /// </summary>
    public class MCContactIcoData
    {
        /// <summary>
        /// 第一个有头像的联系人的头像，都没有时为 null
        /// </summary>
        public ImageSource GetContactIcon(IEnumerable<object> listContact, bool blnFirst)
        {
            MCIcon mciIcon = listContact.Where(c => c != null)
                .Select(c => c is MCMailContact ? ((MCMailContact)c).Mail?.Icon : (c as MCGroup)?.Icon)
                .FirstOrDefault(i => i != null && i.HasIcon);
            return mciIcon == null ? null : new BitmapImage(new Uri(mciIcon.IconFullPath, UriKind.Absolute));
        }
    }
}
