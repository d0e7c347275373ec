namespace MailChatControl
{
    /// <summary>
    /// 程序的公共对象：会话列表、账号、订阅、日志与界面通知
    /// </summary>
    public static class StaticConfig
    {
        private static MCBoostProperty mBoostProperty = new MCBoostProperty();
        private static MCWindows mWindows = new MCWindows();
        private static MCTaskSystem mTaskSystem = new MCTaskSystem();

        public static MCChatsMgr Chats
        {
            get { return MCChatsMgr.Instance; }
        }

        public static MCLoginManager Accounts
        {
            get { return MCLoginManager.Instance; }
        }

        public static MCMqttManage Subscribe
        {
            get { return MCMqttManage.Instance; }
        }

        public static WriteLog LogHelper
        {
            get { return WriteLog.Instance; }
        }

        public static MCBoostProperty BoostProperty
        {
            get { return mBoostProperty; }
        }

        public static MCWindows Windows
        {
            get { return mWindows; }
        }

        public static MCTaskSystem TaskSystem
        {
            get { return mTaskSystem; }
        }
    }
}
