using Tools;
using System.Xml.Serialization;

namespace MailChatControl
{
    public class MCNetDiskUploadResult
    {
        private long m_modifyTime;
        private string m_cookies;
        private string m_fileName;
        private string m_uploadUrl;

        public long modifyTime
        {
            get
            {
                return this.m_modifyTime;
            }
            set
            {
                this.m_modifyTime = value;
            }
        }

        public string cookies
        {
            get
            {
                return this.m_cookies;
            }
            set
            {
                this.m_cookies = value;
            }
        }

        public string fileName
        {
            get
            {
                return this.m_fileName;
            }
            set
            {
                this.m_fileName = value;
            }
        }

        public string uploadUrl
        {
            get
            {
                return this.m_uploadUrl;
            }
            set
            {
                this.m_uploadUrl = value;
            }
        }
    }
    
}
