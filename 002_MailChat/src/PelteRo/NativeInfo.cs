namespace PelteRo
{
    /// <summary>
    /// 本机网页邮箱的状态
    /// </summary>
    public class NativeInfo
    {
        public static NativeInfo Instance { get; } = new NativeInfo();

        /// <summary>
        /// 界面语言
        /// </summary>
        public string Language = "zh-cn";
        /// <summary>
        /// 登录方式（2：加载各公司的邮箱）
        /// </summary>
        public int LoginMethod;
        /// <summary>
        /// 使用服务器接口地址作为网页邮箱地址
        /// </summary>
        public bool ServerApiType;
        /// <summary>
        /// 停止加载组织
        /// </summary>
        public bool bStopLoadOrg;
    }
}
