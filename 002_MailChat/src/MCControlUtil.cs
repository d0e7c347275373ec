namespace MailChatControl
{
    public static class MCControlUtil
    {
        /// <summary>
        /// 会话（对方或群id）的名字
        /// </summary>
        public static string GetChatName(string strId)
        {
            return MCChatLocalMgr.Instance.SelectById(strId).Name;
        }
    }
}
