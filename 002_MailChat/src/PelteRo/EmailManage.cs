/*
 * Keeps the signed-in user's web-mail host settings and exchanges them with the mail server.
 * ReadEmailIndex, EmailUserCheck and RefreshEmailManage build request URLs from a NativeModeConfig
 * base plus version, language, a v value and a per-call timer. They attach an AccessToken looked
 * up in SydaRix_Nativeinfo by DomainCn4e, and apply each asynchronous reply to the
 * SydaRix_ServerHost table, the EmailManage list and the cached host fields. CheckIndexDomain
 * resolves MX and CNAME records for the index and mail domains, picks a host through
 * CheckTypeDomain and passes it to RefreshEmailManage. EmailUserCheck runs CheckIndexDomain first
 * and afterwards clears both domains, so the next check derives them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using MailChatControl;
using Newtonsoft.Json.Linq;
using System.Data;
using Newtonsoft.Json;
using System.Threading;
using System.Security.Cryptography;

namespace PelteRo
{
    /// <summary>
    /// Reached through the static Instance. The constructor is public, so the response handlers
    /// below write to MCEmailManage.Instance by name, and that matches this object only when it is
    /// that instance.
    /// </summary>
    public class MCEmailManage: NotifyPropertyClass
    {
        #region 属性

        private string mRSAPublicKey;

        private string mIndexDomain, mIndexUrl, mEmailUrl;
        /// <summary>
        /// Sent as the v query value: mIndexP by the index and domain requests, mEmailP by
        /// GetEmail.
        /// </summary>
        private string mIndexP, mEmailP;
        
        /// <summary>
        /// When true, adds reload=user to the index and email URLs; ReadEmail sets it from the
        /// server's loggedin status.
        /// </summary>
        private bool mIsUser;
        private bool mHasMail;
        private string mDomainCn4e;
        private string mEisHost;
        private bool mIsBeiAn;
        private string mRealDomain;
        /// <summary>
        /// Key used to look up the AccessToken row in SydaRix_Nativeinfo before each request.
        /// Unlike HasMail and IsUser, this property and the next three raise no change
        /// notification.
        /// </summary>
        public string DomainCn4e
        {
            get
            {
                return mDomainCn4e;
            }
            set
            {
                mDomainCn4e = value;
            }
        }
        /// <summary>
        /// 域名
        /// </summary>
        public string EisHost
        {
            get
            {
                return mEisHost;
            }
            set
            {
                mEisHost = value;
            }
        }
        /// <summary>
        /// 是否备案
        /// </summary>
        public bool IsBeiAn
        {
            get
            {
                return mIsBeiAn;
            }
            set
            {
                mIsBeiAn = value;
            }
        }
        /// <summary>
        /// 真实的域名
        /// </summary>
        public string RealDomain
        {
            get
            {
                return mRealDomain;
            }
            set
            {
                mRealDomain = value;
            }
        }

        /// <summary>
        /// 自定义事件菜单打开url事件
        /// </summary>
        public event EventHandler<EventArgs<string>> OpenUrlEvent;


        /// <summary>
        /// 域名
        /// </summary>
        public string ServerConfigIndexDomain
        {
            get
            {
                return mServerConfigIndexDomain;
            }
            set
            {
                mServerConfigIndexDomain = value;
            }
        }

        /// <summary>
        /// 网页邮箱首页地址
        /// </summary>
        public string IndexDomain
        {
            get
            {
                return mIndexDomain;
            }
            set
            {
                mIndexDomain = value;
            }
        }

        public bool HasMail
        {
            get
            {
                return mHasMail;
            }
            set
            {
                // The value is compared before it is assigned, so PropertyChanged fires only on a
                // real change; setting true twice raises one notification.
                bool bLoad = mHasMail != value;
                mHasMail = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("HasMail");
                }
            }
        }

        public bool IsUser
        {
            get
            {
                return mIsUser;
            }
            set
            {
                bool bLoad = mIsUser != value;
                mIsUser = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("IsUser");
                }
            }
        }


        
        #endregion

        
        #region 单例
        /// <summary>
        /// Backing store of ServerConfigIndexDomain; it is public, so it can be changed without
        /// going through the property.
        /// </summary>
        public string mServerConfigIndexDomain;
        /// <summary>
        /// Mail domain checked after IndexDomain. It stays null until CheckIndexDomain derives it
        /// from configuration, and EmailUserCheck resets it to null so the next check derives it
        /// again.
        /// </summary>
        private string mIndexDomain2;
        private static MCEmailManage mInstance = null;
        private static object mInstanceLockObject = new object();
        
        /// <summary>
        /// 网页邮箱管理
        /// </summary>
        public static MCEmailManage Instance
        {
            get
            {
                // Creates the shared object on the first read that finds none; reads after that
                // return the stored one.
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        mInstance = new MCEmailManage();
                    }
                }

                return mInstance;
            }
        }
        public MCEmailManage()
        {

        }
        #endregion

        #region 网页邮箱语言
        /// <summary>
        /// 获取邮件服务语言
        /// </summary>
        /// <returns></returns>
        public string GetWebMailLanguage()
        {
            // Uses the first SiteSetting of the ServerHost list, so that list needs at least one
            // entry. The mapped native language is written into that setting's Language before it
            // is returned, so the cached setting changes on every call.
            SiteSetting objSiteSetting = ServerContent.Instance.ServerHost.GetList()[0];
            objSiteSetting.Language = PageCulture.StrGetEmailLanguage(NativeInfo.Instance.Language);
            return objSiteSetting.Language;
        }
        #endregion

        #region index域名下的ApiMail
        /// <summary>
        /// 获取邮件首页内容
        /// </summary>
        /// <returns></returns>
        public string GetEmailIndex()
        {
            // The NativeModeConfig base is followed directly by m=web, so it must already end with
            // a query separator. timer is DateTime.Now.ToBinary(), which differs between calls,
            // and reload is "user" or empty depending on mIsUser.
            string strUrl = string.Format("{0}m=web&a=native&lang={1}&v={2}&timer={3}&reload={4}",
                NativeModeConfig.Modeconfig.nativeInfo,
                GetWebMailLanguage(), mIndexP, DateTime.Now.ToBinary(), mIsUser ? "user" : "");
            return HttpHelper.HttpPost(strUrl);
        }
        /// <summary>
        /// 读取邮件首页内容
        /// </summary>
        /// <returns></returns>
        public void ReadEmailIndex()
        {
            // Does nothing unless RightLogic accepts this flag value.
            if (RIMLogic.Instance.RightLogic(0xff00000000000002))
            {
                Log.Instance.Info("****ReadEmailIndex****");
                JObject objData = new JObject();
                // Here the language travels in the JSON body rather than in the URL.
                objData["language"] = GetWebMailLanguage();

                // AccessToken and domain come from the Nativeinfo row whose DomainCn4e matches.
                // With no such row, the body carries only the language and the URL carries an
                // empty AccessToken.
                DataRow drRow = ServerContent.Instance.Nativeinfo.GetFromSql(string.Format(@"Select * From SydaRix_Nativeinfo Where DomainCn4e = '{0}'", DataBase.StrTqSql(DomainCn4e)));
                if (drRow != null)
                {
                    // An empty token is left out of the body, but domain is added whenever the row
                    // exists.
                    if (drRow["AccessToken"].ToString() != "")
                        objData["accesstoken"] = drRow["AccessToken"].ToString();

                    objData["domain"] = drRow["DomainCn4e"].ToString();
                }

                string strReqUrl = string.Format("{0}AccessToken={1}&v={2}&timer={3}&reload={4}", NativeModeConfig.Modeconfig.nativeInfo,
                    drRow != null ? drRow["AccessToken"].ToString() : "", mIndexP, DateTime.Now.ToBinary(), mIsUser ? "user" : "");

                Log.Instance.Info("Post -> " + NativeModeConfig.Modeconfig.nativeInfo);

                HttpClientHelper httpClient2 = new HttpClientHelper();
                // Runs when the reply arrives; nothing changes unless the reply code is 400000.
                httpClient2.OnData += new EventHandler<Tools.EventArgs<JObject>>((sdr2, e2) =>
                {
                    if (JsonParser.GetResponseCode(e2.Value) == "400000")
                    {
                        // The host is taken from the entry keyed "2" in the eishost object; when
                        // that entry is empty, eishost itself is read instead.
                        JObject objEisHost = e2.Value["eishost"].ToObject<JObject>();
                        string strEisHost = JsonHelper.GetValue<string>("2", objEisHost);
                        if (string.IsNullOrEmpty(strEisHost))
                        {
                            strEisHost = JsonHelper.GetValue<string>("eishost", e2.Value);
                        }

                        // SydaRix_ServerHost is written only when the host differs from the cached
                        // one. The update touches only rows whose EisHost is still null, so a row
                        // that was filled once is not rewritten; ServerHostAddress receives the
                        // shortversion value.
                        if (MCEmailManage.Instance.EisHost != strEisHost)
                        {
                            string strSql = string.Format(@"Update SydaRix_ServerHost Set EisHost = '{0}',DomainCn4e = '{1}',IsBeiAn = '{2}',RealDomain = '{3}', ServerHostAddress = '{4}' Where EisHost is null",
                                DataBase.StrTqSql(strEisHost), DataBase.StrTqSql(JsonHelper.GetValue<string>("domaincn4e", e2.Value)), JsonHelper.GetValue<bool>("isbeian", e2.Value),
                                DataBase.StrTqSql(JsonHelper.GetValue<string>("realdomain", e2.Value)), DataBase.StrTqSql(JsonHelper.GetValue<string>("shortversion", e2.Value)));
                            DataBase.ExecuteSql(ServerContent.Instance.ServerHost, strSql);
                            MCEmailManage.Instance.EisHost = JsonHelper.GetValue<string>("eishost", e2.Value);
                            MCEmailManage.Instance.DomainCn4e = JsonHelper.GetValue<string>("domaincn4e", e2.Value);
                            MCEmailManage.Instance.IsBeiAn = JsonHelper.GetValue<bool>("isbeian", e2.Value);
                            MCEmailManage.Instance.RealDomain = JsonHelper.GetValue<string>("realdomain", e2.Value);
                        }

                        // HasMail follows unreadcount: 3 sets it, and 0 or a negative count clears
                        // it. The setter notifies only on a change.
                        if (JsonHelper.GetValue<int>("unreadcount", e2.Value) > 0)
                        {
                            HasMail = true;
                        }
                        else
                        {
                            HasMail = false;
                        }
                    }
                });
                httpClient2.PostData(strReqUrl, objData, 15000);
            }
        }
        #endregion

        #region email域名下的ApiMail
        /// <summary>
        /// 获取Email操作页面
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public string GetEmail(string strId)
        {
            // Same URL shape as GetEmailIndex, but with a=initread, the mEmailP version value, and
            // the message id appended last.
            string strUrl = string.Format("{0}a=initread&v={1}&timer={2}&reload={3}&id={4}",
                NativeModeConfig.Modeconfig.nativeInfo, mEmailP, DateTime.Now.ToBinary(), mIsUser ? "user" : "",strId);
            return HttpHelper.HttpPost(strUrl);
        }
        /// <summary>
        /// 读取Email操作页面
        /// </summary>
        /// <returns></returns>
        public void ReadEmail(string strId)
        {
            string strEmailIndex = GetEmail(strId);
            // Success is tested with a plain substring match on "code":400000 with no space, so
            // JSON spaced differently counts as failure. On failure the method calls
            // SetRequestOffline(0) and stops before any parsing.
            if (!strEmailIndex.Contains("\"code\":400000"))
            {
                HttpHelper.SetRequestOffline(0);
                return;
            }
            JObject objResult = JObject.Parse(strEmailIndex);
            JObject objStatus = objResult["status"].ToObject<JObject>();
            // loggedin is compared as text, so only a value whose string form is exactly "true"
            // sets IsUser; anything else clears it.
            if (objStatus["loggedin"].ToString() == "true")
            {
                IsUser = true;
            }
            else
            {
                IsUser = false;
            }
            JObject objAvNotification = objResult["avNotification"].ToObject<JObject>();
            // After trimming, a count of "0" or an empty value clears HasMail; any other text,
            // such as "2", sets it.
            if (objAvNotification["unreadMessageCount"].ToString().Trim() != "0" &&
                objAvNotification["unreadMessageCount"].ToString().Trim() != "")
            {
                HasMail = true;
            }
            else
            {
                HasMail = false;
            }

            // The page is cut into a sender fragment and a body fragment only when the sender,
            // subject and arrow markers all appear.
            if (strEmailIndex.Contains("<td class=\"mail_from_name\"") && strEmailIndex.Contains("<td class=\"maildetail_tc mail_subject_cont\"") && strEmailIndex.Contains("<span class=\"mail_arrow_down_container\""))
            {
                int intLength4 = 0;
                int intIndex4 = 0;

                // Start positions are taken just past each marker. Example: the sender marker (26
                // chars) at position 100 gives intIndex3 = 126, and the subject marker (43 chars)
                // at 200 gives intIndex1 = 243.
                int intLength3 = "<td class=\"mail_from_name\"".Length;
                int intIndex3 = strEmailIndex.IndexOf("<td class=\"mail_from_name\"") + intLength3;

                int intLength1 = "<td class=\"maildetail_tc mail_subject_cont\"".Length;
                int intIndex1 = strEmailIndex.IndexOf("<td class=\"maildetail_tc mail_subject_cont\"") + intLength1;

                // The end of the body slice comes from the showPage script marker when present,
                // otherwise from the arrow span. In both cases intIndex4 is where that marker
                // starts, not where it ends.
                if (strEmailIndex.Contains("<script>window.showPage = function"))
                {
                    intLength4 = "<script>window.showPage = function".Length;
                    intIndex4 = strEmailIndex.IndexOf("<script>window.showPage = function");

                    if (intIndex4 < intIndex1)
                        intIndex4 = strEmailIndex.LastIndexOf("}", intIndex4);
                }
                else
                {
                    intLength4 = "<span class=\"mail_arrow_down_container\"".Length;
                    intIndex4 = strEmailIndex.IndexOf("<span class=\"mail_arrow_down_container\"");
                }

                // Continuing the example, the length is 243 - 43 - 126 = 74, so the sender
                // fragment covers positions 126 to 199 and stops where the subject marker begins.
                string strHtmlName = strEmailIndex.Substring(intIndex3, intIndex1 - intLength1 - intIndex3);

                // The body slice begins right after the subject marker, and its end is intLength4
                // characters before intIndex4.
                string strHtml = strEmailIndex.Substring(intIndex1, intIndex4 - intLength4 - intIndex1);

                // Both fragments start with the rest of a td tag, so prefixing "<div " turns each
                // one into an opening div tag.
                strEmailIndex = "<div " + strHtmlName + "<div " + strHtml;
            }

            // The rewritten text is only logged; ReadEmail returns nothing and stores no part of
            // it.
            Log.Instance.Info("****Read****::" + strEmailIndex);
        }
        private void OpenUrl(string strUrl)
        {
            EventArgs<string> e = new EventArgs<string>(strUrl);
            // The delegate is copied to a local before the null test, so a handler removed between
            // the test and the call cannot cause a null invocation.
            EventHandler<EventArgs<string>> h = OpenUrlEvent;
            if (h != null)
            {
                h(this, e);
            }
        }
        #endregion

        #region 校验域名

        /// <summary>
        /// Asks the eisIpAddress endpoint, through the configured module and action, about
        /// strDomain, then applies the reply to the first EmailManage entry and to
        /// SydaRix_Nativeinfo. The token is sent only when the Nativeinfo row for DomainCn4e has a
        /// non-empty AccessToken.
        /// </summary>
        private void RefreshEmailManage(string strDomain)
        {
            JObject objData = new JObject();
            objData["domain"] = strDomain;

            string strReqUrl = string.Format("{0}m={1}&a={2}&vv={3}&lang={4}&v={5}&timer={6}", NativeModeConfig.Modeconfig.eisIpAddress,
                NativeModeConfig.Modeconfig.mEisIpAddrModule, NativeModeConfig.Modeconfig.mEisIpAddrAction, AboutInfo.SOFTWARE_VERSION,
                PageCulture.StrGetEmailLanguage(NativeInfo.Instance.Language), mIndexP, DateTime.Now.ToBinary());

            DataRow drRow = ServerContent.Instance.Nativeinfo.GetFromSql(string.Format(@"Select * From SydaRix_Nativeinfo Where DomainCn4e = '{0}'", DataBase.StrTqSql(DomainCn4e)));
            if (drRow != null && drRow["AccessToken"].ToString() != "")
            {
                // If building the token URL throws, the token-less URL stays in use while the body
                // may already carry accesstoken.
                try
                {
                    objData["accesstoken"] = drRow["AccessToken"].ToString();

                    strReqUrl = string.Format("{0}m={1}&a={2}&AccessToken={3}&vv={4}&lang={5}&v={6}&timer={7}",
                        NativeModeConfig.Modeconfig.eisIpAddress, NativeModeConfig.Modeconfig.mEisIpAddrModule,
                        NativeModeConfig.Modeconfig.mEisIpAddrAction, drRow["AccessToken"].ToString(), AboutInfo.SOFTWARE_VERSION, 
                        PageCulture.StrGetEmailLanguage(NativeInfo.Instance.Language), mIndexP, DateTime.Now.ToBinary());
                }
                catch { }
            }

            HttpClientHelper httpClient = new HttpClientHelper();
            httpClient.OnStringData += new EventHandler<Tools.EventArgs<string>>((sdr, e) =>
            {
                string strResult = e.Value;

                JObject objResult = JObject.Parse(strResult);
                string strCode = objResult["code"].ToString();
                // The reply is parsed as JSON first; only code 400000 together with a non-empty
                // EmailManage list changes anything.
                if (strCode == "400000")
                {
                    JObject objResultData = objResult["data"].ToObject<JObject>();
                    string strDoamin = JsonHelper.GetValue<string>("webmail_host", objResultData);
                    if (ServerContent.Instance.EmailManage.GetList().Count > 0)
                    {
                        // Domain takes the old EisHost before EisHost is overwritten with
                        // webmail_host; swapping these two lines would lose the previous host.
                        // Example: with old EisHost A and webmail_host B, Domain becomes A and
                        // EisHost becomes B.
                        ServerContent.Instance.EmailManage.GetList()[0].Domain = ServerContent.Instance.EmailManage.GetList()[0].EisHost;
                        ServerContent.Instance.EmailManage.GetList()[0].EisHost = strDoamin;
                        ServerContent.Instance.EmailManage.GetList()[0].DomainCn4e = JsonHelper.GetValue<string>("domaincn4e", objResultData);
                        ServerContent.Instance.EmailManage.GetList()[0].IsBeiAn = JsonHelper.GetValue<bool>("isbeian", objResultData);
                        ServerContent.Instance.EmailManage.GetList()[0].RealDomain = JsonHelper.GetValue<string>("realdomain", objResultData);
                        // Written back at index 0 so the stored list keeps the updated entry.
                        ServerContent.Instance.EmailManage.InsertOrReplace(0, ServerContent.Instance.EmailManage.GetList()[0]);
                        // EisHost and ServerConfigIndexDomain both receive webmail_host here.
                        EisHost = MCEmailManage.Instance.ServerConfigIndexDomain = strDoamin;

                        // When no Nativeinfo row has the saved Domain, the first Nativeinfo entry
                        // is relabelled with the new DomainCn4e and Domain and written back at
                        // index 0, so that list must not be empty.
                        DataRow drNativeRow = ServerContent.Instance.Nativeinfo.GetFromSql(string.Format(@"Select * from SydaRix_Nativeinfo where Domain = '{0}'", DataBase.StrTqSql(ServerContent.Instance.EmailManage.GetList()[0].Domain)));
                        if (drNativeRow == null)
                        {
                            Nativeinfo item = ServerContent.Instance.Nativeinfo.GetList()[0];
                            item.DomainCn4e = ServerContent.Instance.EmailManage.GetList()[0].DomainCn4e;
                            item.Domain = ServerContent.Instance.EmailManage.GetList()[0].Domain;
                            ServerContent.Instance.Nativeinfo.InsertOrReplace(0, item);
                        }
                        // EisHost and DomainCn4e both end up with the saved Domain, the host from
                        // before this reply, replacing the webmail_host value that EisHost
                        // received above; ServerConfigIndexDomain keeps webmail_host. In the
                        // example, EisHost ends as A.
                        EisHost = DomainCn4e = ServerContent.Instance.EmailManage.GetList()[0].Domain;
                        // Adds or replaces a Nativeinfo row that pairs domaincn4e with the
                        // trimmed, lower-cased entry "2" of the reply's eishost object, so the
                        // reply must carry eishost as an object.
                        string strSql = string.Format(@"Insert or replace Into SydaRix_Nativeinfo(DomainCn4e,Domain) Values('{0}','{1}')",
                            DataBase.StrTqSql(JsonHelper.GetValue<string>("domaincn4e", objResultData)), DataBase.StrTqSql(objResultData["eishost"].ToObject<JObject>()["2"].ToString().Trim().ToLower()));
                        DataBase.ExecuteSql(ServerContent.Instance.Nativeinfo, strSql);
                    }
                }
            });
            httpClient.PostData(strReqUrl, objData, 20000);
        }

        /// <summary>
        /// Null until CheckIndexDomain fills it; CheckTypeDomain walks it by position.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> DefaultIndexDomain
        {
            get
            {
                return mDefaultIndexDomain;
            }
        }

        private System.Collections.Generic.Dictionary<string, string> mDefaultIndexDomain;

        /// <summary>
        /// Returns true when an MX or CNAME answer for IndexDomain, mIndexDomain2 or a default
        /// gateway host maps through MCPublic.GetevMail to Install.OEMEmail, and passes out the
        /// matching raw DNS answer. In test mode it returns true at once with an empty result.
        /// </summary>
        private bool CheckTypeDomain(out string strIndexDomain)
        {
            strIndexDomain = "";
            if (NativeModeConfig.Modeconfig.IsTestMode)
                return true;
            bool bHasType = false;
            string strIndexMx = MailAuxiliary.DNSDomainMx(IndexDomain);
            if (!string.IsNullOrEmpty(strIndexMx))
            {
                // Keeps the text after the first "Email="; if the marker is missing, IndexOf gives
                // -1 and the slice starts at index 5.
                strIndexMx = strIndexMx.Substring(strIndexMx.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
            }
            string strIndexCName = MailAuxiliary.DNSDomainCName(IndexDomain);
            if (!string.IsNullOrEmpty(strIndexCName))
            {
                strIndexCName = strIndexCName.Substring(strIndexCName.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
            }
            string strEmailMx = MailAuxiliary.DNSDomainMx(mIndexDomain2);
            if (!string.IsNullOrEmpty(strEmailMx))
            {
                strEmailMx = strEmailMx.Substring(strEmailMx.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
            }
            string strEmailCName = MailAuxiliary.DNSDomainCName(mIndexDomain2);
            if (!string.IsNullOrEmpty(strEmailCName))
            {
                strEmailCName = strEmailCName.Substring(strEmailCName.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
            }
            // Tried in a fixed order: index MX, index CNAME, mail MX, mail CNAME. The first match
            // wins, and strIndexDomain receives the full DNS answer rather than the trimmed part
            // that was compared.
            if (MCPublic.GetevMail(strIndexMx) == Install.OEMEmail)
            {
                strIndexDomain = MailAuxiliary.DNSDomainMx(IndexDomain);
                bHasType = true;
            }
            else if ((MCPublic.GetevMail(strIndexCName) == Install.OEMEmail))
            {
                strIndexDomain = MailAuxiliary.DNSDomainCName(IndexDomain);
                bHasType = true;
            }
            else if (MCPublic.GetevMail(strEmailMx) == Install.OEMEmail)
            {
                strIndexDomain = MailAuxiliary.DNSDomainMx(mIndexDomain2);
                bHasType = true;
            }
            else if ((MCPublic.GetevMail(strEmailCName) == Install.OEMEmail))
            {
                strIndexDomain = MailAuxiliary.DNSDomainCName(mIndexDomain2);
                bHasType = true;
            }
            else
            {
                // Records which of the four lookups returned anything; the default hosts below are
                // tried only in place of lookups that came back empty.
                bool bHasIndexMx = !string.IsNullOrEmpty(strIndexMx);
                bool bHasIndexCName = !string.IsNullOrEmpty(strIndexCName);
                bool bHasEmailMx = !string.IsNullOrEmpty(strEmailMx);
                bool bHasEmailCName = !string.IsNullOrEmpty(strEmailCName);
                // The raw answers of all four lookups are stored as semicolon-separated name=value
                // pairs.
                OemConfig.StrConfigMailDnsInfo = "IndexDomain=" + IndexDomain + ";" +
                    "indexMxInfo=" + MailAuxiliary.DNSDomainMx(IndexDomain) + ";" +
                    "indexCNameInfo=" + MailAuxiliary.DNSDomainCName(IndexDomain) + ";" +
                    "Email=" + mIndexDomain2 + ";" +
                    "EmailMxInfo=" + MailAuxiliary.DNSDomainMx(mIndexDomain2) + ";" +
                    "EmailCNameInfo=" + MailAuxiliary.DNSDomainCName(mIndexDomain2);
                // DefaultIndexDomain must already be built, which CheckIndexDomain does before
                // calling here, and keys are read by position on each pass. The loop does not stop
                // on a match, so a later matching default replaces strIndexDomain and the EisHost
                // of the first EmailManage entry. If all four lookups returned something, no
                // branch inside can run and bHasType stays false.
                for (int i = 0; i < DefaultIndexDomain.Count; i++)
                {
                    #region 检查是否存在默认的域名
                    string strDefaultDomainMx = MailAuxiliary.DNSDomainMx(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                    // Unlike the four lookups above, the slice is taken only when "Email=" is
                    // present; otherwise the whole answer is compared.
                    if (!string.IsNullOrEmpty(strDefaultDomainMx) && strDefaultDomainMx.Contains("Email="))
                    {
                        strDefaultDomainMx = strDefaultDomainMx.Substring(strDefaultDomainMx.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
                    }
                    string strDefaultDomainCName = MailAuxiliary.DNSDomainCName(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                    if (!string.IsNullOrEmpty(strDefaultDomainCName) && strDefaultDomainCName.Contains("Email="))
                    {
                        strDefaultDomainCName = strDefaultDomainCName.Substring(strDefaultDomainCName.IndexOf("Email=", StringComparison.Ordinal) + "Email=".Length);
                    }
                    if (!bHasIndexMx)
                    {
                        if (MCPublic.GetevMail(strDefaultDomainMx) == Install.OEMEmail)
                        {
                            strIndexDomain = MailAuxiliary.DNSDomainMx(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                            // Besides setting the answer, a match stores the default host as the
                            // EisHost of the first EmailManage entry, which must exist.
                            ServerContent.Instance.EmailManage.GetList()[0].EisHost = DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]];
                            bHasType = true;
                        }
                    }
                    if (!bHasIndexCName)
                    {
                        if ((MCPublic.GetevMail(strDefaultDomainCName) == Install.OEMEmail))
                        {
                            strIndexDomain = MailAuxiliary.DNSDomainCName(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                            ServerContent.Instance.EmailManage.GetList()[0].EisHost = DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]];
                            bHasType = true;
                        }
                    }
                    if (!bHasEmailMx)
                    {
                        if (MCPublic.GetevMail(strDefaultDomainMx) == Install.OEMEmail)
                        {
                            strIndexDomain = MailAuxiliary.DNSDomainMx(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                            ServerContent.Instance.EmailManage.GetList()[0].EisHost = DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]];
                            bHasType = true;
                        }
                    }
                    if (!bHasEmailCName)
                    {
                        if ((MCPublic.GetevMail(strDefaultDomainCName) == Install.OEMEmail))
                        {
                            strIndexDomain = MailAuxiliary.DNSDomainCName(DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]]);
                            ServerContent.Instance.EmailManage.GetList()[0].EisHost = DefaultIndexDomain[DefaultIndexDomain.Keys.ToList()[i]];
                            bHasType = true;
                        }
                    }
                    #endregion
                }
                // When nothing matched, a notice window is shown over the active window and false
                // is returned.
                if (!bHasType)
                {
                    if (OemConfig.BoolIsReferences)
                    {
                        NotifyTipsWindow tipForm = new NotifyTipsWindow(PageCulture.GetValueByFilter("Basic.RegisterPopupWindow.AttentionReadyServiceIsOpen"));
                        tipForm.Show(NativeModeConfig.Modeconfig.GetActiveWindow(), false);
                    }
                    else
                    {
                        NotifyTipsWindow tipForm = new NotifyTipsWindow(PageCulture.GetValueByFilter("Basic.RegisterPopupWindow.AttentionReadyServiceIsOpen"));
                        tipForm.Show(NativeModeConfig.Modeconfig.GetActiveWindow(), false);
                    }
                }
            }
            return bHasType;
        }

        /// <summary>
        /// 检查域名
        /// </summary>
        public void CheckIndexDomain()
        {
            // The table is rebuilt on every call: Eis and Eiscn read the CN gateway address and
            // Einl reads the IN one. A successful check below writes the found host into the CN
            // address, so on the next call the Eis and Eiscn entries carry it.
            mDefaultIndexDomain = new System.Collections.Generic.Dictionary<string, string>();
            mDefaultIndexDomain["Eis"] = AboutInfo.BOA_LOGIN_GATEWAY_ADDR_CN4e;
            mDefaultIndexDomain["Eiscn"] = AboutInfo.BOA_LOGIN_GATEWAY_ADDR_CN4e;
            mDefaultIndexDomain["Einl"] = AboutInfo.BOA_LOGIN_GATEWAY_ADDR_IN4e;

            // Derived only while null: the configured login prefix plus ".com". An empty prefix
            // gives ".com", which is replaced by Install.OEMEmail, and an address is cut to its
            // domain, so user@host becomes host.
            mIndexDomain2 = mIndexDomain2 ?? (OemConfig.StrConfigSafeMailboxLogin + ".com");
            if (mIndexDomain2 == ".com")
                mIndexDomain2 = Install.OEMEmail;
            if (mIndexDomain2.Contains("@"))
                mIndexDomain2 = mIndexDomain2.Split('@')[1].ToString().Trim();
            // Locks on this object, so concurrent checks on the same instance run one at a time.
            lock (this)
            {
                // The diagnostic lines are logged only by the first check that finds mUploadLog
                // false, because the flag is set here and not cleared.
                if (!NativeModeConfig.Modeconfig.mUploadLog)
                {
                    NativeModeConfig.Modeconfig.mUploadLog = true;
                    Log.Instance.Info("Version:" + AboutInfo.SOFTWARE_VERSION);
                    Log.Instance.Info("User:" + RIMLogic.Instance.GetLoginName());
                    Log.Instance.Info("CheckIndexDomain:[IndexDomain]" + IndexDomain + " [Email]" + mIndexDomain2);
                    Log.Instance.Info("IndexMX:" + MailAuxiliary.DNSDomainMx(IndexDomain));
                    Log.Instance.Info("IndexCName:" + MailAuxiliary.DNSDomainCName(IndexDomain));
                    Log.Instance.Info("MailMX:" + MailAuxiliary.DNSDomainMx(mIndexDomain2));
                    Log.Instance.Info("MailCName:" + MailAuxiliary.DNSDomainCName(mIndexDomain2));
                }
                string strIndexDomain;
                // On failure, mIndexDomain2 is rebuilt from Install.OEMEmail and the lookup runs
                // once more; the retry's answer is used without testing its result.
                if (!CheckTypeDomain(out strIndexDomain))
                {
                    // ".com" is kept as is, an address is cut to the part after '@', and anything
                    // else is used whole.
                    mIndexDomain2 = (Install.OEMEmail == ".com") ? Install.OEMEmail : (Install.OEMEmail.Contains("@") ? Install.OEMEmail.Split('@')[1].ToString().Trim(): Install.OEMEmail);
                    // Records a fixed entry, IndexDomain and mIndexDomain2 in the log database on
                    // a background thread, which runs alongside the retry and does not keep the
                    // process alive.
                    new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                    {
                        string strSql0 = string.Format(@"Insert into SydaRix_dw_ip_all(ip, tag) Values('{0}','{1}')",
                            "http://127.0.0.1", "首页域名(邮箱域名备用)");
                        DataBase.ExecuteSql(Log.Instance.LogData, strSql0);
                        strSql0 = string.Format(@"Insert into SydaRix_dw_ip_all(ip, tag) Values('{0}','{1}')",
                            DataBase.StrTqSql(IndexDomain), "首页域名");
                        DataBase.ExecuteSql(Log.Instance.LogData, strSql0);
                        strSql0 = string.Format(@"Insert into SydaRix_dw_ip_all(ip, tag) Values('{0}','{1}')",
                            DataBase.StrTqSql(mIndexDomain2), "邮箱域名");
                        DataBase.ExecuteSql(Log.Instance.LogData, strSql0);
                        Log.Instance.SaveLog(false);
                    })) { IsBackground = true }.Start();
                    CheckTypeDomain(out strIndexDomain);
                }
                
                Log.Instance.Info("CheckIndexDomain:" + strIndexDomain);
                // Only a non-empty answer is published: it becomes the CN gateway address and is
                // passed to RefreshEmailManage, whose reply arrives later.
                if (!string.IsNullOrEmpty(strIndexDomain))
                {
                    AboutInfo.BOA_LOGIN_GATEWAY_ADDR_CN4e = strIndexDomain;
                    RefreshEmailManage(strIndexDomain);
                }
            }
            return;
        }

        /// <summary>
        /// 邮件发送将校验该参数 isUser和userId必传其中一个
        /// </summary>
        /// <param name="strDomain"></param>
        /// <returns></returns>
        public bool EmailUserCheck(string strDomain)
        {
            // In test mode, LoginMethod is set to 2 and the check succeeds without any network or
            // DNS work.
            if (NativeModeConfig.Modeconfig.IsTestMode)
            {
                NativeInfo.Instance.LoginMethod = 2;
                return true;
            }
            // Without an app user token, nothing is checked and the result is false.
            if (string.IsNullOrEmpty(RIMLogic.Instance.GetAppUserToken()))
            {
                return false;
            }

            // Runs the DNS check synchronously before the request, so DefaultIndexDomain,
            // mIndexDomain2 and the gateway address are current when the URL is built.
            CheckIndexDomain();
            try
            {
                JObject objData = new JObject();
                objData["domain"] = strDomain;
                HttpClientHelper httpClient = new HttpClientHelper();
                // Handles the reply when it arrives; a reply without the exact "code":400000 text
                // is ignored.
                httpClient.OnStringData += new EventHandler<EventArgs<string>>((sdr, e) =>
                {
                    string strEmailIndex = e.Value;
                    if (!strEmailIndex.Contains("\"code\":400000"))
                    {
                        return;
                    }
                    JObject objResult = JObject.Parse(strEmailIndex);
                    JObject objResultData = objResult["data"].ToObject<JObject>();

                    string strEisHost = JsonHelper.GetValue<string>("eishost", objResultData);
                    // With ServerApiType set, the configured server API URL is used as the host
                    // instead of eishost.
                    if (NativeInfo.Instance.ServerApiType)
                    {
                        strEisHost = NativeModeConfig.Modeconfig.strServerApiUrl;
                        objResultData["eishost"] = JsonHelper.GetValue<string>("apihost", objResultData);
                    }

                    // As in ReadEmailIndex, only a changed host updates the cached fields and the
                    // SydaRix_ServerHost rows whose EisHost is null; this version also fills
                    // ServerApiHost and ServerApiFrontHost.
                    if (MCEmailManage.Instance.EisHost != strEisHost)
                    {
                        string strSql = string.Format(@"Update SydaRix_ServerHost Set EisHost = '{0}',DomainCn4e = '{1}',IsBeiAn = '{2}',RealDomain='{3}',ServerHostAddress='{4}',ServerApiHost='{5}',ServerApiFrontHost='{6}' Where EisHost is null",
                                        DataBase.StrTqSql(strEisHost), DataBase.StrTqSql(JsonHelper.GetValue<string>("domaincn4e", objResultData)), JsonHelper.GetValue<bool>("isbeian", objResultData),
                                        DataBase.StrTqSql(JsonHelper.GetValue<string>("realdomain", objResultData)), DataBase.StrTqSql(JsonHelper.GetValue<string>("shortversion", objResultData)),
                                        DataBase.StrTqSql(JsonHelper.GetValue<string>("apihost", objResultData)), DataBase.StrTqSql(JsonHelper.GetValue<string>("apifronthost", objResultData)));
                        DataBase.ExecuteSql(ServerContent.Instance.ServerHost, strSql);
                        MCEmailManage.Instance.EisHost = strEisHost;
                        MCEmailManage.Instance.DomainCn4e = JsonHelper.GetValue<string>("domaincn4e", objResultData);
                        MCEmailManage.Instance.IsBeiAn = JsonHelper.GetValue<bool>("isbeian", objResultData);
                        MCEmailManage.Instance.RealDomain = JsonHelper.GetValue<string>("realdomain", objResultData);
                    }

                    Log.Instance.Info("****CheckIndexDomain****:" + strEisHost);
                });
                DataRow drRow = ServerContent.Instance.Nativeinfo.GetFromSql(string.Format(@"Select * From SydaRix_Nativeinfo Where DomainCn4e = '{0}'", DataBase.StrTqSql(DomainCn4e)));
                // The base URL is followed by "&vv", so it must already carry a query string.
                // AccessToken is added only when the Nativeinfo row has a non-empty one.
                string strReqUrl = string.Format("{0}&vv={1}&lang={2}&v={3}&timer={4}", NativeModeConfig.Modeconfig.eisIpAddress,
                    AboutInfo.SOFTWARE_VERSION, PageCulture.StrGetEmailLanguage(NativeInfo.Instance.Language),
                    mIndexP, DateTime.Now.ToBinary());
                if (drRow != null && drRow["AccessToken"].ToString() != "")
                {
                    objData["accesstoken"] = drRow["AccessToken"].ToString();

                    strReqUrl = string.Format("{0}&AccessToken={1}&vv={2}&lang={3}&v={4}&timer={5}",
                        NativeModeConfig.Modeconfig.eisIpAddress, drRow["AccessToken"].ToString(), 
                        AboutInfo.SOFTWARE_VERSION, PageCulture.StrGetEmailLanguage(NativeInfo.Instance.Language),
                        mIndexP, DateTime.Now.ToBinary());
                }

                // Sends a GET with 20000 as the helper's timeout value.
                httpClient.GetData(strReqUrl, 20000);
                // Both domains are cleared, so the next CheckIndexDomain derives mIndexDomain2
                // afresh and IndexDomain stays null until it is set again.
                IndexDomain = mIndexDomain2 = null;
                // True means the request was started, not that the server accepted the user; false
                // comes only from an exception while setting the request up.
                return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion
    }
}
