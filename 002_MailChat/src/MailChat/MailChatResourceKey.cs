namespace MailChat
{
    public enum MCResourceType
    {
        Colors,
        Brushes
    }

    /// <summary>
    /// 界面资源的键：名称、类型、是否选中状态（选中时名称加 _Focused）
    /// </summary>
    public class MailChatResourceKey
    {
        public const string CONTACTICONCONTROL_LABELCHAR_FOCUSED = "ContactIconControl.LabelChar";

        public MailChatResourceKey(string strName, MCResourceType rtType, bool blnFocused)
        {
            Name = strName;
            Type = rtType;
            Focused = blnFocused;
        }

        public string Name { get; private set; }
        public MCResourceType Type { get; private set; }
        public bool Focused { get; private set; }

        public override string ToString()
        {
            return Type + "." + Name + (Focused ? "_Focused" : "");
        }
    }
}
