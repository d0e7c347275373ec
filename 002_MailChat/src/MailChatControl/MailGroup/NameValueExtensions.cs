namespace MailChatControl
{
    public static class NameValueExtensions
    {
        extension(string strName)
        {
            /// <summary>
            /// 名字的值（MCGroup.Name.Value）：名字本身
            /// </summary>
            public string Value
            {
                get { return strName; }
            }
        }
    }
}
