namespace MailChat
{
    /// <summary>
    /// 界面文字
    /// </summary>
    public static class ResMailChat
    {
        public const string Contact_Selector_Remove = "移除";
        public const string UC_ContactSelector_RemoveCommand = "RemoveCommand";
    }
}
