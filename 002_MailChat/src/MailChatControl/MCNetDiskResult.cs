/*
 * Carries one net-disk listing reply: the server result, a time value, the listed path, and its
 * folder and file lists. parseResult fills the object from the reply JSON. GetCloudDiskFile then
 * reads dirs, files and ServerResult.msg from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tools;
using System.Xml.Serialization;

namespace MailChatControl
{
    public class MCNetDiskResult
    {
        private MCServerResult m_serverResult;
        private long m_fsTime;

        private string m_path;
        private List<MCNetDiskFile> m_dirs;
        private List<MCNetDiskFile> m_files;

        public MCServerResult ServerResult
        {
            get
            {
                return this.m_serverResult;
            }
            set
            {
                this.m_serverResult = value;
            }
        }

        public long fsTime
        {
            get
            {
                return this.m_fsTime;
            }
            set
            {
                this.m_fsTime = value;
            }
        }

        public string path
        {
            get
            {
                return this.m_path;
            }
            set
            {
                this.m_path = value;
            }
        }

        public List<MCNetDiskFile> dirs
        {
            get
            {
                return this.m_dirs;
            }
            set
            {
                this.m_dirs = value;
            }
        }

        public List<MCNetDiskFile> files
        {
            get
            {
                return this.m_files;
            }
            set
            {
                this.m_files = value;
            }
        }

        /// <summary>
        /// 读取服务器的应答（其 data 或对象本身）
        /// </summary>
        public void parseResult(JObject joResult)
        {
            // The 'data' member is used when it is a JSON object; otherwise the whole reply is
            // used, for example when 'data' is missing or is an array. Populate sets only the
            // properties that appear in that JSON and leaves the rest unchanged.
            JsonSerializer.CreateDefault().Populate((joResult["data"] as JObject ?? joResult).CreateReader(), this);
        }
    }

  
}
