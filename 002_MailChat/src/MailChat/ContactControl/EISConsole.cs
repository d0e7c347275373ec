using System.Collections.Generic;
using System.ComponentModel;
using MailChat;

namespace MailChatControl
{
    /// <summary>
    /// 全局：当前登录的用户（主窗口选中的账号）
    /// </summary>
    public static class UGlobalVariable
    {
        public static event PropertyChangedEventHandler PropertyChanged;

        public static void OnPropertyChanged(string strPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(null, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        public static MailTalk.Login.Account CurrentUser
        {
            get { return MainWindow.Instance.CurrentAccount; }
        }

        /// <summary>
        /// 缓存的当前用户（同 CurrentUser）
        /// </summary>
        public static MailTalk.Login.Account CurrentCatchUser
        {
            get { return CurrentUser; }
        }
    }

    /// <summary>
    /// 通讯录（EIS）控制台
    /// </summary>
    public static class MCConsole
    {
        /// <summary>
        /// 以该用户登录通讯录：通讯录按其用户名（EID）取
        /// </summary>
        public static void RegisteAndLoginToEIS(List<MCMail> listCompanyMail, MailTalk.Login.Account account)
        {
            ElectronicID.EID = account.UserName;
        }
    }

    /// <summary>
    /// 通讯录的读取
    /// </summary>
    public class EISContactManager
    {
        /// <summary>
        /// 从服务器读取该用户的通讯录
        /// </summary>
        public void GetEisContacts(string strEISCode)
        {
            MCCompany.Instance.GetContact();
        }
    }

    /// <summary>
    /// 通讯录的整理
    /// </summary>
    public class EISAdapter
    {
        /// <summary>
        /// 按排序编码整理通讯录
        /// </summary>
        public void ResetContactInEis()
        {
            MCCompany.Instance.HandleFrame();
        }

        /// <summary>
        /// 联系人按时间排列
        /// </summary>
        public void ResetContactByTime()
        {
            MCCompany.Instance.ShowContactsType = ShowContactsType.TimeSorted;
        }
    }

    /// <summary>
    /// 当前通讯录
    /// </summary>
    public class MCEIS
    {
        public static readonly MCEIS UCurrentEIS = new MCEIS();

        /// <summary>
        /// 通讯录的账号项：公司
        /// </summary>
        public List<EISContactTreeViewItem> EISAccountItems
        {
            get { return new List<EISContactTreeViewItem> { MCCompany.Instance }; }
        }

        /// <summary>
        /// 取服务器上更新的通讯录
        /// </summary>
        public void RefreshLocalEIS()
        {
            MCCompany.Instance.GetServerContact();
        }
    }
}
