namespace MailChatControl
{
    /// <summary>
    /// 登录用户的数据：uid（MCDataSave）与邮箱（DataManager）
    /// </summary>
    public class MCUserInstance
    {
        private static MCUserInstance mInstance;
        private static object mInstanceLockObject = new object();
        public static MCUserInstance UserInstance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCUserInstance();
                    }
                }
                return mInstance;
            }
        }

        public string GetString(MCUserInstanceTag muitTag)
        {
            switch (muitTag)
            {
                case MCUserInstanceTag.USER_ID:
                    return Tools.MCDataSave.Instance._Uid;
                case MCUserInstanceTag.USER_NAME:
                    return MCAccount.GetDefaultAccountId();
                default:
                    return null;
            }
        }
    }
}
