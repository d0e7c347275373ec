using System;
using System.Linq;
using MailKit.Net.Smtp;
using MimeKit;
using PelteRo;

namespace MailChat
{
    /// <summary>
    /// 界面文字与意见反馈邮件（窗口中经 WindowMC.Language 使用）
    /// </summary>
    public class Language
    {
        /// <summary>
        /// 反馈邮件的标题
        /// </summary>
        public static string MailFeedback
        {
            get { return "MailChat 意见反馈"; }
        }

        /// <summary>
        /// 选中数的按钮文字（{0} 为数目）
        /// </summary>
        public static string IDSpecified_
        {
            get { return "确定({0})"; }
        }

        /// <summary>
        /// 界面文字的格式
        /// </summary>
        public static string Format(string strText)
        {
            return strText;
        }

        /// <summary>
        /// 文字是否含有过滤的关键字（不分大小写，关键字为空时含有）
        /// </summary>
        public static bool CheckKey(string strKey, string strText)
        {
            return string.IsNullOrEmpty(strKey) || (strText != null && strText.IndexOf(strKey, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// 反馈的内容（反馈窗口中填写）
        /// </summary>
        public static string MailFeedbackPost { get; set; } = "";

        /// <summary>
        /// 图片查看窗口的右键菜单
        /// </summary>
        public static string CopyImage
        {
            get { return "复制图片"; }
        }

        public static string TransmitImage
        {
            get { return "转发图片"; }
        }

        /// <summary>
        /// 反馈已发送的提示
        /// </summary>
        public static string MailFeedbackAlready
        {
            get { return "反馈已发送，谢谢！"; }
        }

        /// <summary>
        /// 用发件人的邮箱账号（SMTP 设置）发送邮件；strCc、strAttachment 为空时不抄送、不带附件
        /// </summary>
        public static bool SendMail(string strFrom, string strTo, string strSubject, string strBody, string strCc, string strAttachment)
        {
            try
            {
                MCMailboxAccount mcmaAccount = MCMailbox.Instance.AllAccounts.Values.First(a => a.Email == strFrom);
                MimeMessage mmMessage = new MimeMessage();
                mmMessage.From.Add(MailboxAddress.Parse(strFrom));
                mmMessage.To.Add(MailboxAddress.Parse(strTo));
                if (string.IsNullOrEmpty(strCc) == false)
                {
                    mmMessage.Cc.Add(MailboxAddress.Parse(strCc));
                }
                mmMessage.Subject = strSubject;
                BodyBuilder bbBody = new BodyBuilder { TextBody = strBody };
                if (string.IsNullOrEmpty(strAttachment) == false)
                {
                    bbBody.Attachments.Add(strAttachment);
                }
                mmMessage.Body = bbBody.ToMessageBody();
                using (SmtpClient scClient = new SmtpClient())
                {
                    scClient.Connect(mcmaAccount.SmtpHost, mcmaAccount.SmtpPort, mcmaAccount.SmtpSecureOption);
                    if (scClient.Capabilities.HasFlag(SmtpCapabilities.Authentication))
                    {
                        scClient.Authenticate(mcmaAccount.SmtpAccount, mcmaAccount.SmtpPassword);
                    }
                    scClient.Send(mmMessage);
                    scClient.Disconnect(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Tools.Log.Error(ex.ToString());
                return false;
            }
        }
    }
}
