namespace MailChatControl
{
    /// <summary>
    /// 数据的一个位置（本地文件或云端的数据），没有时无效
    /// </summary>
    public class MCPath
    {
        public enum Done
        {
            Invalid,
            Valid,
        }

        private readonly string mPath;

        public MCPath(string strPath)
        {
            mPath = strPath;
        }

        public string Get()
        {
            return mPath;
        }

        public Done IfDone()
        {
            return string.IsNullOrEmpty(mPath) ? Done.Invalid : Done.Valid;
        }
    }
}
