namespace SydaRix
{
    public class WindowMC : MailChat.WindowMC
    {
        /// <summary>
        /// 联系人树项与头像数据的标记（在窗口中代替 FrameworkElement.Tag）
        /// </summary>
        public new enum Tag
        {
            Unknown,
            Contact,
            ConversationIcon_NewImagePath,
            ConversationIcon_Rotate,
            ConversationCommunity_TrackRectangle
        }

        /// <summary>
        /// 窗口的提示信息（鼠标停在窗口上时显示）
        /// </summary>
        protected void SetMessage(string strMessage)
        {
            this.ToolTip = strMessage;
        }
    }
}
