namespace MailChat
{
    /// <summary>
    /// ImageMC 的图片类型
    /// </summary>
    public class IMEnum
    {
        private string mName;
        public string Name
        {
            get { return mName; }
        }

        public IMEnum(string strName)
        {
            mName = strName;
        }

        public override string ToString()
        {
            return mName;
        }
    }
}
