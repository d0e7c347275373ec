namespace MailChatControl
{
    /// <summary>
    /// 文件夹变化的处理：sender 为变化类型的标识（FileWatcherItem.ID）
    /// </summary>
    public delegate void MCHandler(object sender, FileWatcherArgs e);
}
