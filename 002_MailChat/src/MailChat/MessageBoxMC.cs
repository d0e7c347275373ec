using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 消息框：通过 MessageBoxWindow 显示
    /// </summary>
    public static class MessageBoxMC
    {
        /// <summary>
        /// 显示只有【确定】的消息框
        /// </summary>
        public static MCMessageBoxButton ShowMessage(string strMessage, Window wdOwner)
        {
            if (wdOwner != null && wdOwner.IsLoaded)
            {
                return MessageBoxWindow.ShowMessage(wdOwner, MCMessageBoxButtonManage.OK, strMessage, MCMessageBoxButton.OK);
            }
            return MessageBoxWindow.ShowMessage(MCMessageBoxButtonManage.OK, strMessage, MCMessageBoxButton.OK);
        }

        /// <summary>
        /// 显示只有【确定】的消息框，所在窗口最小化时不显示
        /// </summary>
        public static MCMessageBoxButton ShowDialog(string strMessage, WindowState wsState)
        {
            if (wsState == WindowState.Minimized)
            {
                return MCMessageBoxButton.Cancel;
            }
            return MessageBoxWindow.ShowMessage(MCMessageBoxButtonManage.OK, strMessage, MCMessageBoxButton.OK);
        }

        /// <summary>
        /// 显示带标题、只有【确定】的消息框
        /// </summary>
        public static MCMessageBoxButton ShowDialog(Window wdOwner, string strMessage, string strTitle)
        {
            MessageBoxWindow mbwWindow = new MessageBoxWindow();
            mbwWindow.Owner = wdOwner;
            mbwWindow.Title = strTitle;
            mbwWindow.lblTitle.Text = strTitle;
            mbwWindow.lblMessage.Text = strMessage;
            mbwWindow.spButton.Children.Add(new MessageBoxWindowItem(null, "确定", (sender, e) =>
            {
                mbwWindow.Result = MCMessageBoxButton.OK;
                mbwWindow.Close();
            }));
            mbwWindow.Result = MCMessageBoxButton.Cancel;
            mbwWindow.ShowDialog();
            return mbwWindow.Result;
        }
    }
}
