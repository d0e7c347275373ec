/*
 * Carries a net-disk upload reply: modification time, cookies, file name and upload URL, all
 * filled from the reply JSON by parseResult.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        /// <summary>
        /// 读取服务器的应答（其 data 或对象本身）
        /// </summary>
        public void parseResult(JObject joResult)
        {
            // This follows the same rule as MCNetDiskResult.parseResult: an object-valued 'data'
            // member is read if present, otherwise the reply itself. Only the properties found
            // there are overwritten.
            JsonSerializer.CreateDefault().Populate((joResult["data"] as JObject ?? joResult).CreateReader(), this);
        }
    }
    
}
