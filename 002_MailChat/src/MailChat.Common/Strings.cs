namespace MailChat
{
    /// <summary>
    /// 发送框的界面文字
    /// </summary>
    public static class Strings
    {
        public const string MCEmojiWindow_EmojiNoFind = "表情不存在";
        public const string Tip = "提示";
        public const string GroupId = "群号";
        public const string Message = "消息";
        public const string SendingTo = "正在发送到";
        public const string BriPhoneOpen = "已打开电话盒消息同步";
        public const string Group = "群：";
        public const string Popover = "弹窗：";
        public const string Popoverc = "关闭弹窗：";
        public const string InstantT = "即时消息";
        public const string NetworkConnection = "网络连接";
        public const string FailedMqtt = "消息服务连接失败";
        public const string ShortcutsToFolder = "不能发送文件夹或多个文件";
        public const string ShortcutsToFile = "不能发送快捷方式";
        public const string SendImage = "图片";
    }
}
