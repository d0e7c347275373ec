namespace Tools
{
    /// <summary>
    /// 运行中保存的数据：登录用户的 uid、是否使用测试服务器
    /// </summary>
    public class MCDataSave
    {
        private static MCDataSave mInstance;
        private static object mInstanceLockObject = new object();
        public static MCDataSave Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCDataSave();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 登录用户的 uid（登录验证成功后设置）
        /// </summary>
        public string _Uid;

        /// <summary>
        /// 是否使用测试服务器
        /// </summary>
        public bool _IsDebug;
    }
}
