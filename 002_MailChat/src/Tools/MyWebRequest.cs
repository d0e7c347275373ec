namespace Tools
{
    /// <summary>
    /// 简单的 GET 请求
    /// </summary>
    public static class MyWebRequest
    {
        /// <summary>
        /// GET 地址，返回服务器的文本，失败时为 null
        /// </summary>
        public static string GetResult(string strUrl)
        {
            return HttpHandle.GetString(strUrl);
        }
    }
}
