/*
 * Picks server addresses for a mail account from a remote JSON list and writes them into that
 * account's MCMail object. RefreshServerConfig wraps the account in a new instance and runs
 * GetServerConfig on a separate thread. The caller therefore returns at once, and the MCMail is
 * changed later from that thread. GetServerConfig downloads a JSON array, tests each entry in
 * order with CheckConditionAppConfig, and hands the first entry that passes to AnalysisAppConfig,
 * which copies its Pop3Server and Smtp values. Any exception ends the refresh and is only printed
 * to the debug output.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Diagnostics;

namespace MailChatControl
{
    /// <summary>
    /// 服务器配置
    /// </summary>
    public class MCServerConfig
    {
        #region 邮箱
        /// <summary>
        /// 邮箱
        /// </summary>
        private MCMail mMail;
        /// <summary>
        /// 邮箱
        /// </summary>
        public MCMail Mail
        {
            get
            {
                return this.mMail;
            }
            set
            {
                this.mMail = value;
            }
        }
        #endregion

        #region 刷新服务器配置
        /// <summary>
        /// 刷新服务器配置
        /// </summary>
        /// <param name="mcmMail">邮箱</param>
        public static void RefreshServerConfig(MCMail mcmMail)
        {
            // Each call builds its own instance, so concurrent refreshes do not share an mMail
            // field; nothing is returned, and results appear only as changes to mcmMail.
            MCServerConfig mscAobject = new MCServerConfig();
            mscAobject.Mail = mcmMail;

            // A Thread created this way is a foreground thread, so an unfinished request keeps the
            // process from exiting until it completes or fails.
            new Thread
            (
                delegate ()
                {
                    try
                    {
                        mscAobject.GetServerConfig();
                    }
                    catch (Exception ex)
                    {
                        // Any failure, whether from the network, the JSON or a missing member, is
                        // swallowed here; values AnalysisAppConfig wrote before the failure stay
                        // in the MCMail.
                        Debug.Print("获取服务器配置失败：" + ex.Message);
                    }
                }
            ).Start();
        }
        #endregion

        #region 获取服务器配置
        /// <summary>
        /// 获取服务器配置
        /// </summary>
        private void GetServerConfig()
        {
            string strUrl = "https://config.example/ric.json";
            WebRequest objWebRequest;
            WebResponse objWebResponse;

            objWebRequest = WebRequest.Create(strUrl);
            objWebRequest.Method = "GET";

            // GetResponse blocks this worker thread until the server answers and throws a
            // WebException for an HTTP error status, which ends up in the catch of
            // RefreshServerConfig.
            objWebResponse = objWebRequest.GetResponse();

            using (System.IO.StreamReader sr = new System.IO.StreamReader(objWebResponse.GetResponseStream()))
            {
                string strTmp = sr.ReadToEnd();
                // The body must be a JSON array at top level; for an object or a scalar the
                // as-cast yields null, and the Count access below throws, ending the refresh.
                JArray joaConfigs = JsonConvert.DeserializeObject(strTmp) as JArray;

                Debug.Print("剩余串：" + joaConfigs.Count);
                for (int i = 0; i < joaConfigs.Count; i++)
                {
                    Debug.Print("当前索引号：" + i);
                    // Each element must be a JSON object, otherwise the cast throws
                    // InvalidCastException.
                    JObject joConfig = (JObject)joaConfigs[i];

                    if (this.CheckConditionAppConfig(joConfig) == true)
                    {
                        this.AnalysisAppConfig(joConfig);
                        break;
                    }
                }
                
                sr.Close();
                sr.Dispose();
            }

            objWebResponse.Close();
        }

        /// <summary>
        /// 分析应用程序配置
        /// </summary>
        /// <param name="joConfig">应用程序配置</param>
        private void AnalysisAppConfig(JObject joConfig)
        {
            // Only keys present in the entry are copied, so an entry may set just the POP3 server
            // and leave the SMTP server as it was; mMail and its Smtp must not be null here.
            if (joConfig.ContainsKey("Pop3Server") == true)
            {
                this.mMail.Pop3Server = joConfig["Pop3Server"].ToString();
            }

            if (joConfig.ContainsKey("Smtp") == true)
            {
                this.mMail.Smtp.Server = joConfig["Smtp"].ToString();
            }
        }

        /// <summary>
        /// 检查应用程序配置条件
        /// </summary>
        /// <param name="joCondition">应用程序条件</param>
        private bool CheckConditionAppConfig(JObject joCondition)
        {
            // Every condition present must pass, and an absent key places no limit, so an entry
            // with none of these keys matches every account. A value that is not a JSON object
            // arrives as null through the as-cast, and the domain and mail checks then throw when
            // they read it.
            if (joCondition.ContainsKey("Domain") == true)
            {
                if (this.CheckConditionDomain(joCondition["Domain"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("Mail") == true)
            {
                if (this.CheckConditionMail(joCondition["Mail"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("AppVersions") == true)
            {
                if (this.CheckConditionAppVersions(joCondition["AppVersions"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("NETVersions") == true)
            {
                if (this.CheckConditionNetVersions(joCondition["NETVersions"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("OSVersions") == true)
            {
                if (this.CheckConditionOSVersions(joCondition["OSVersions"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("Channels") == true)
            {
                if (this.CheckConditionChannel(joCondition["Channels"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("Languages") == true)
            {
                if (this.CheckConditionLanguage(joCondition["Languages"] as JObject) == false)
                {
                    return false;
                }
            }

            if (joCondition.ContainsKey("Time") == true)
            {
                if (this.CheckConditionTime(joCondition["Time"] as JObject) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 检查域条件
        /// </summary>
        /// <param name="joCondition">域条件</param>
        private bool CheckConditionDomain(JObject joCondition)
        {
            if (joCondition.ContainsKey("Include") == true)
            {
                JArray joaTmp = joCondition["Include"] as JArray;

                // With no mail account set, neither list is checked and the condition passes; with
                // an account set, an empty Include list rejects, since nothing can match.
                if (this.mMail != null)
                {
                    bool blnIncluded = false;

                    for(int i = 0; i < joaTmp.Count; i++)
                    {
                        if(this.mMail.Address.EndsWith(joaTmp[i].ToString(), StringComparison.OrdinalIgnoreCase) == true)
                        {
                            blnIncluded = true;
                            break;
                        }
                    }

                    if (blnIncluded == false)
                    {
                        return false;
                    }
                }
            }

            if (joCondition.ContainsKey("Exclude") == true)
            {
                JArray joaTmp = joCondition["Exclude"] as JArray;

                if (this.mMail != null)
                {
                    for (int i = 0; i < joaTmp.Count; i++)
                    {
                        if (this.mMail.Address.EndsWith(joaTmp[i].ToString(), StringComparison.OrdinalIgnoreCase) == true)
                        {
                            return false;                        
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检查邮箱条件
        /// </summary>
        /// <param name="joCondition">邮箱条件</param>
        private bool CheckConditionMail(JObject joCondition)
        {
            if (joCondition.ContainsKey("Include") == true)
            {
                JArray joaTmp = joCondition["Include"] as JArray;

                if (this.mMail != null)
                {
                    bool blnIncluded = false;

                    for (int i = 0; i < joaTmp.Count; i++)
                    {
                        if (this.mMail.Address.Equals(joaTmp[i].ToString(), StringComparison.OrdinalIgnoreCase) == true)
                        {
                            blnIncluded = true;
                            break;
                        }
                    }

                    if (blnIncluded == false)
                    {
                        return false;
                    }
                }
            }

            if (joCondition.ContainsKey("Exclude") == true)
            {
                JArray joaTmp = joCondition["Exclude"] as JArray;

                if (this.mMail != null)
                {
                    for (int i = 0; i < joaTmp.Count; i++)
                    {
                        if (this.mMail.Address.Equals(joaTmp[i].ToString(), StringComparison.OrdinalIgnoreCase) == true)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检查应用程序版本条件
        /// </summary>
        /// <param name="joCondition">应用程序版本条件</param>
        private bool CheckConditionAppVersions(JObject joCondition)
        {
            // The argument is not read and the result is always true, so an AppVersions key never
            // rejects an entry; the NETVersions, OSVersions, Channels, Languages and Time checks
            // below do the same.
            return true;
        }

        /// <summary>
        /// 检查NET版本条件
        /// </summary>
        /// <param name="joCondition">NET版本条件</param>
        private bool CheckConditionNetVersions(JObject joCondition)
        {
            return true;
        }

        /// <summary>
        /// 检查操作系统版本条件
        /// </summary>
        /// <param name="joCondition">操作系统版本条件</param>
        private bool CheckConditionOSVersions(JObject joCondition)
        {
            return true;
        }

        /// <summary>
        /// 检查渠道条件
        /// </summary>
        /// <param name="joCondition">渠道条件</param>
        private bool CheckConditionChannel(JObject joCondition)
        {
            return true;
        }

        /// <summary>
        /// 检查语言条件
        /// </summary>
        /// <param name="joCondition">语言条件</param>
        private bool CheckConditionLanguage(JObject joCondition)
        {
            return true;
        }

        /// <summary>
        /// 检查时间条件
        /// </summary>
        /// <param name="joCondition">时间条件</param>
        private bool CheckConditionTime(JObject joCondition)
        {
            return true;
        }
        #endregion
    }
}
