namespace MailChatControl
{
    /// <summary>
    /// 账号的缓存块：按类型与键取缓存的对象
    /// </summary>
    public class Database
    {
        /// <summary>
        /// 缓存的对象，没有时为 null；Mail 类型的键为邮箱（MCMail）
        /// </summary>
        public object BlockGet(int inType, string strKey)
        {
            return inType == (int)e_BlockCacheType.Mail ? MCMail.AllMail.GetValueOrDefault(strKey) : null;
        }
    }
}
