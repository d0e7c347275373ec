using System;
using System.Collections.Generic;
using System.Windows;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 转发：选择联系人（EmailAddressWindows）后把图片发到与各人的聊天
    /// </summary>
    public static class TransmitWindow
    {
        /// <summary>
        /// 转发本地的图片文件
        /// </summary>
        public static void ShowTransmit(string strImagePath)
        {
            SelectChats(mccChat => MCMessageImage.CreatePublish(mccChat, strImagePath));
        }

        /// <summary>
        /// 转发图片消息的图片（OSS 上已有，不再上传）
        /// </summary>
        public static void ShowTransmit(MCMessageImage mcmiImage)
        {
            MCImage mciImage = mcmiImage.Image;
            SelectChats(mccChat => MCMessageImage.CreatePublish(mccChat, mciImage.Key, mciImage.MD5, mciImage.Name, mciImage.Length, mciImage.Width, mciImage.Height));
        }

        private static void SelectChats(Action<MCChat> actSend)
        {
            SydaRix.EmailAddressWindows.ShowSelectorWindow(Application.Current.MainWindow,
                (sender, e) => e.Mails.ForEach(mcmMail => actSend(MCChatsMgr.Instance.GetChat(mcmMail.Mail))), new List<MCMail>());
        }
    }
}
