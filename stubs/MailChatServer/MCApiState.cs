// Replacement of the MailChat API server: its state, in memory. Users (by uid) with their devices, bound mails and chat
// sessions; mail settings; async requests (verification, contacts, group creation); groups; chat logs and shared
// histories; notices; uploaded contents (by md5) and their keys; the net disk tree; app version, config, logs, reports.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MailChatServer
{
    /// <summary>
    /// 接口调用错误：状态码与说明
    /// </summary>
    public class MCApiError : Exception
    {
        public int Code;

        public MCApiError(int code, string text) : base(text)
        {
            Code = code;
        }
    }

    /// <summary>
    /// 服务器状态
    /// </summary>
    public class MCApiState
    {
        public const int PARAMETER = 1001, NO_USER = 1002, WRONG_PASSWORD = 1003, NEW_DEVICE = 1004, NOT_FOUND = 1005, FORBIDDEN = 1006, EXISTS = 1007;

        public class User
        {
            public string Uid, Mail, Name, Password, Avatar, DepartmentId, Title;
            public bool LoggedIn, OA;
            public long Updated;
            /// <summary>
            /// 功能权限位（登录时交给客户端），默认全部服务
            /// </summary>
            public ulong Rights = ulong.MaxValue;
            public List<string> Mails = new List<string>();
            public Dictionary<string, JObject> Devices = new Dictionary<string, JObject>();
            public Dictionary<string, JObject> Sessions = new Dictionary<string, JObject>();
            public string Domain => Mail.Substring(Mail.IndexOf('@') + 1);
        }

        public class Group
        {
            public string Id, Name, Notice = "", Creator;
            public long CreateTime, UpdateTime;
            public bool Rename, BanAll, OnlyAdminCanAdd, OnlyInternal;
            public List<string> Members = new List<string>(), Admins = new List<string>(), Invites = new List<string>(), Banned = new List<string>();
            public JObject Settings = new JObject();
        }

        /// <summary>
        /// 异步请求：到Ready之前结果为undo
        /// </summary>
        public class Pending
        {
            public DateTime Ready;
            public int Code;
            public string Text, Result;
            public JToken Data;
        }

        public class Entry
        {
            public string Path, Md5, Owner;
            public bool IsDir;
            public long Size, CreateTime, ModifyTime;
        }

        private long mNextId = 10000;

        public Dictionary<string, User> Users = new Dictionary<string, User>();
        /// <summary>
        /// 邮箱设置：所有邮箱共用的（如收发服务器）与按邮箱保存的（/mail/setting）
        /// </summary>
        public JObject MailDefaults = new JObject();
        public Dictionary<string, JObject> MailSettings = new Dictionary<string, JObject>();
        public Dictionary<string, Pending> Requests = new Dictionary<string, Pending>();
        /// <summary>
        /// 网页邮箱（EIS）的邮件：按邮箱地址，{id, from, subject, unread}
        /// </summary>
        public Dictionary<string, List<JObject>> WebMails = new Dictionary<string, List<JObject>>();
        public Dictionary<string, Group> Groups = new Dictionary<string, Group>();
        /// <summary>
        /// 通讯录的部门：{Id, Name, SuperiorId, Domain}
        /// </summary>
        public Dictionary<string, JObject> Departments = new Dictionary<string, JObject>();
        public Dictionary<string, List<JObject>> Logs = new Dictionary<string, List<JObject>>();
        public Dictionary<string, JObject> Histories = new Dictionary<string, JObject>();
        public List<JObject> Notices = new List<JObject>(), AppLogs = new List<JObject>(), Reports = new List<JObject>();
        public Dictionary<string, byte[]> Contents = new Dictionary<string, byte[]>();
        public Dictionary<string, JObject> Uploads = new Dictionary<string, JObject>();
        public SortedDictionary<string, Entry> NetDisk = new SortedDictionary<string, Entry>(StringComparer.Ordinal);
        public Dictionary<string, JObject> NetDiskUploads = new Dictionary<string, JObject>();
        public HashSet<string> NetDiskTokens = new HashSet<string>();
        public bool NetDiskEnabled = true;
        /// <summary>
        /// 最新版本、下载地址、安装程序的MD5、说明、低于此版本须强制更新（有版本和下载地址时才提供更新）
        /// </summary>
        public string AppVersion = "", UpdateUrl = "", UpdateMd5 = "", UpdateDescription = "", MinVersion = "0";
        public JObject AppConfig = new JObject();
        /// <summary>
        /// 异步验证的处理时间（毫秒）
        /// </summary>
        public int VerifyDelay = 100;

        public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static long NowSeconds => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public string NextId()
        {
            return (++mNextId).ToString();
        }

        public static string MailOf(string strMail)
        {
            return strMail == null ? null : strMail.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// 添加用户；password为null时接受任何密码，否则与客户端发送的（已加密的）密码比较
        /// </summary>
        public User AddUser(string strMail, string strPassword = null, string strName = null)
        {
            lock (this)
            {
                User user = UserByMail(strMail);
                if (user != null)
                    return user;
                user = new User { Uid = NextId(), Mail = MailOf(strMail), Password = strPassword, Updated = NowSeconds };
                user.Name = strName ?? user.Mail.Split('@')[0];
                user.Mails.Add(user.Mail);
                Users[user.Uid] = user;
                return user;
            }
        }

        /// <summary>
        /// 在域名的通讯录中添加部门，返回其id
        /// </summary>
        public string AddDepartment(string strDomain, string strName, string strSuperiorId = "")
        {
            lock (this)
            {
                string id = NextId();
                Departments[id] = new JObject { ["Id"] = id, ["Name"] = strName, ["SuperiorId"] = strSuperiorId, ["Domain"] = MailOf(strDomain) };
                return id;
            }
        }

        /// <summary>
        /// 网页邮箱收到一封未读邮件，返回其id
        /// </summary>
        public string AddWebMail(string strMail, string strFrom, string strSubject)
        {
            lock (this)
            {
                strMail = MailOf(strMail);
                if (!WebMails.TryGetValue(strMail, out List<JObject> mails))
                    WebMails[strMail] = mails = new List<JObject>();
                string id = NextId();
                mails.Add(new JObject { ["id"] = id, ["from"] = strFrom, ["subject"] = strSubject, ["unread"] = true });
                return id;
            }
        }

        public User UserByMail(string strMail)
        {
            strMail = MailOf(strMail);
            return Users.Values.FirstOrDefault(u => u.Mail == strMail);
        }

        public User OwnerOf(string strMail)
        {
            strMail = MailOf(strMail);
            return Users.Values.FirstOrDefault(u => u.Mails.Contains(strMail));
        }

        /// <summary>
        /// 会话记录的键：群为群id，私聊为双方邮箱
        /// </summary>
        public string ChatKey(string strMail, string strId)
        {
            if (Groups.ContainsKey(strId))
                return strId;
            return string.Join("|", new[] { MailOf(strMail), MailOf(strId) }.OrderBy(s => s, StringComparer.Ordinal));
        }

        public List<JObject> Log(string strKey)
        {
            if (!Logs.TryGetValue(strKey, out List<JObject> log))
                Logs[strKey] = log = new List<JObject>();
            return log;
        }

        public JObject Session(User user, string strId)
        {
            if (!user.Sessions.TryGetValue(strId, out JObject session))
                user.Sessions[strId] = session = new JObject { ["type"] = Groups.ContainsKey(strId) ? 1 : 0, ["id"] = strId, ["top"] = false, ["unread"] = 0, ["time"] = NowMs };
            return session;
        }

        /// <summary>
        /// 服务器收到的一条沟通消息（MQTT发来的消息交给这里）：写入记录，更新双方或群成员的会话
        /// </summary>
        public JObject AddMessage(string strFrom, string strTo, int inMessageType, JToken content, string strMessageId = null)
        {
            lock (this)
            {
                strFrom = MailOf(strFrom);
                Groups.TryGetValue(strTo, out Group group);
                if (group != null && (!group.Members.Contains(strFrom) || (group.BanAll && !group.Admins.Contains(strFrom)) || group.Banned.Contains(strFrom)))
                    throw new MCApiError(FORBIDDEN, "不是群成员或已被禁言");
                if (group == null)
                    strTo = MailOf(strTo);
                JObject message = new JObject
                {
                    ["id"] = strMessageId ?? NextId(), ["from"] = strFrom, ["to"] = strTo, ["chat_type"] = group == null ? 0 : 1,
                    ["msg_type"] = inMessageType, ["content"] = content, ["time"] = NowMs, ["recall"] = false, ["hidden"] = new JArray()
                };
                Log(ChatKey(strFrom, strTo)).Add(message);
                foreach (string strMail in group != null ? group.Members : new List<string> { strFrom, strTo })
                {
                    User user = UserByMail(strMail);
                    if (user == null)
                        continue;
                    JObject session = Session(user, group != null ? strTo : (strMail == strFrom ? strTo : strFrom));
                    session["time"] = message["time"];
                    if (strMail != strFrom)
                        session["unread"] = (int)session["unread"] + 1;
                }
                return message;
            }
        }

        /// <summary>
        /// 版本比较：按点分隔的数字逐段比较
        /// </summary>
        public static int CompareVersion(string strA, string strB)
        {
            long[] a = (strA ?? "0").Split('.').Select(s => long.TryParse(s, out long n) ? n : 0).ToArray();
            long[] b = (strB ?? "0").Split('.').Select(s => long.TryParse(s, out long n) ? n : 0).ToArray();
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                long x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }
    }
}
