// Replacement of the MailChat API server: its routes. Each answer is computed from the request and MCApiState, in the
// shape MCServer reads: {"status":{"code","text","message"},"result","data","attach"} (code 0 = succeeded), plus the
// top-level fields some callers read (request_id, authid, contacts.requestId, timestamp, check_id). The partner routes
// (/api/GetMail answers {"code","f":{"IsExist"}}) and the config file (GET /ric.json) are answered too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using User = MailChatServer.MCApiState.User;
using Group = MailChatServer.MCApiState.Group;
using Entry = MailChatServer.MCApiState.Entry;

namespace MailChatServer
{
    /// <summary>
    /// 路由：路径 → 处理方法
    /// </summary>
    public class MCApiRouter
    {
        /// <summary>
        /// get_group_list接口版本（/chat_group/gets）
        /// </summary>
        private const int GROUP_LIST_VERSION = 2;

        private readonly MCApiState mState;
        private readonly Dictionary<string, Func<MCApiRequest, object>> mRoutes;

        public MCApiRouter(MCApiState state)
        {
            mState = state;
            mRoutes = new Dictionary<string, Func<MCApiRequest, object>>(StringComparer.OrdinalIgnoreCase)
            {
                // 用户
                ["/user/verify/eis"] = UserVerify,
                ["/user/verify/eis_async"] = UserVerifyAsync,
                ["/user/async/result"] = AsyncResult,
                ["/user/office/beian"] = OfficeBeian,
                ["/user/authentication"] = UserAuthentication,
                ["/user/new_device"] = UserNewDevice,
                ["/user/resend_auth"] = UserResendAuth,
                ["/user/emails"] = r => Ok(new JArray(Caller(r).Mails.Select(MailJson))),
                ["/user/topic"] = UserTopic,
                ["/user/pc_login"] = UserPCLogin,
                ["/user/okr_login"] = UserOKRLogin,
                ["/user/add_mail"] = UserAddMail,
                ["/user/delmail"] = UserDeleteMail,
                ["/user/getmailstatus"] = UserGetMailStatus,
                ["/user/getemailpermissions"] = UserEmailPermissions,
                ["/user/setavatar"] = UserSetAvatar,
                ["/user/eis"] = ContactEIS,
                ["/user/async_eis"] = ContactAsyncEIS,
                ["/user/pc_async_eis"] = PersonalContactAsync,
                ["/user/im"] = r => { Caller(r); return Ok(GROUP_LIST_VERSION); },
                // 邮箱
                ["/mail/authentication"] = MailAuthentication,
                ["/mail/check"] = r => Ok(MailJson(BoundMail(r, Field(r, "email") ?? Need(r, "mail")))),
                ["/mail/validate"] = MailValidate,
                ["/mail/setting"] = MailSetting,
                // 文件
                ["/chat/upload"] = r => Upload(r, "file"),
                ["/chat/upload/image"] = r => Upload(r, "image"),
                ["/chat/upload/avatar"] = r => Upload(r, "avatar"),
                ["/chat/download/url"] = Download,
                // OSS 服务的连接检查（MCOSSManaage.CheckOSS；OSS 本身是客户端设置的 stubs/Aliyun.OSS 文件夹）
                ["/oss/connection"] = r => Ok(true),
                // 群
                ["/chat_group/create"] = GroupCreate,
                ["/chat_group/member_add"] = GroupAddMember,
                ["/chat_group/member_remove"] = GroupRemoveMember,
                ["/chat_group/rename"] = GroupRename,
                ["/chat_group/notice"] = GroupNotice,
                ["/chat_group/join"] = GroupJoin,
                ["/chat_group/leaves"] = GroupLeave,
                ["/chat_group/delete"] = GroupDelete,
                ["/chat_group/gets"] = GroupGets,
                ["/chat_group/invitations"] = GroupInvitations,
                ["/chat_group/get"] = GroupGet,
                ["/chat_group/check_async"] = GroupCheckAsync,
                ["/chat_group/transfer"] = GroupTransfer,
                ["/chat_group/banned"] = GroupBanned,
                ["/chat_group/getbaninfo"] = GroupBanInfo,
                ["/chat_group/setting"] = GroupSetting,
                ["/chat_group/admin"] = GroupAdmin,
                ["/chat_group/update_admin"] = GroupUpdateAdmin,
                // 系统通知
                ["/notice/send"] = NoticeSend,
                ["/notice/get"] = NoticeGet,
                // 网盘
                ["/netdisk/get_all"] = NetDiskGetAll,
                ["/netdisk/file_info"] = NetDiskFileInfo,
                ["/netdisk/file/upload_info"] = NetDiskUploadInfo,
                ["/netdisk/upload"] = NetDiskUpload,
                ["/netdisk/download"] = r => mState.Contents[NetDiskEntry(Need(r, "path"), false).Md5],
                ["/netdisk/get_upload_chunks"] = NetDiskUploadChunks,
                ["/netdisk/create_path"] = NetDiskCreatePath,
                ["/netdisk/rename"] = NetDiskRename,
                ["/netdisk/delete"] = NetDiskDelete,
                ["/netdisk/autologin"] = NetDiskAutoLogin,
                ["/netdisk/isuser"] = r => Ok(mState.NetDiskEnabled),
                // 会话与消息
                ["/chat/chats"] = ChatChats,
                ["/chat/set_top"] = ChatSetTop,
                ["/chat/reset"] = ChatReset,
                ["/chat/delete"] = ChatDelete,
                ["/chat/log"] = ChatLog,
                ["/chat/log/stats"] = ChatLogStats,
                ["/chat/recall"] = ChatRecall,
                ["/chat/delete_message"] = ChatDeleteMessage,
                ["/chat/get_single_message"] = ChatGetSingleMessage,
                ["/chat/create_chat_history"] = ChatCreateHistory,
                ["/chat/get_chat_history"] = r => Ok(Found(mState.Histories, Need(r, "history_id"))),
                // 应用
                ["/app/update"] = AppUpdate,
                ["/app/report"] = AppReport,
                ["/app/system_time"] = r => Answer(0, "成功", null, new JObject { ["timestamp"] = MCApiState.NowSeconds }),
                ["/app/config"] = AppConfig,
                ["/app/log"] = AppLog,
                // 合作方与配置
                ["/api/GetMail"] = PartnerGetMail,
                ["/api/OAgetbinding"] = r => Ok(new JObject { ["binding"] = mState.Users.Values.Any(u => u.OA) }),
                ["/api/OAcheck"] = r => mState.Users.Count > 0 ? Ok(null) : throw new MCApiError(MCApiState.NOT_FOUND, "OA参数错误：没有OA用户"),
                ["/ric.json"] = ServerConfig,
                // 网页邮箱（EIS）：未读数与读信、域名信息
                ["/eis/native"] = WebMailNative,
                ["/eis/domain"] = WebMailDomain,
            };
        }

        /// <summary>
        /// 回答一个请求；byte[]为文件内容，其他为JSON
        /// </summary>
        public object Answer(MCApiRequest request, out int status)
        {
            status = 200;
            if (!mRoutes.TryGetValue(request.Path.TrimEnd('/'), out Func<MCApiRequest, object> route))
            {
                status = 404;
                return Answer(404, "没有此接口：" + request.Path, null);
            }
            lock (mState)
            {
                try
                {
                    return route(request);
                }
                catch (MCApiError error)
                {
                    status = error.Code == MCApiState.NOT_FOUND && request.Path.Contains("download") ? 404 : 200;
                    return Answer(error.Code, error.Message, null, new JObject { ["result"] = "failed" });
                }
                catch (Exception exception) when (exception is JsonException || exception is FormatException)
                {
                    return Answer(MCApiState.PARAMETER, "参数错误：" + exception.Message, null, new JObject { ["result"] = "failed" });
                }
            }
        }

        #region 应答与参数

        private static JObject Answer(int code, string text, JToken data, JObject extra = null)
        {
            JObject answer = new JObject { ["status"] = new JObject { ["code"] = code, ["text"] = text, ["message"] = text } };
            if (extra != null)
                answer.Merge(extra);
            if (data != null)
                answer["data"] = data;
            return answer;
        }

        private static JObject Ok(JToken data, string result = null, JToken attach = null)
        {
            JObject answer = Answer(0, "成功", data);
            if (result != null)
                answer["result"] = result;
            if (attach != null)
                answer["attach"] = attach;
            return answer;
        }

        private static string Field(MCApiRequest r, string key)
        {
            return r.Fields.TryGetValue(key, out string value) && value.Length > 0 ? value : null;
        }

        private static string Need(MCApiRequest r, string key)
        {
            return Field(r, key) ?? throw new MCApiError(MCApiState.PARAMETER, "缺少参数：" + key);
        }

        private static bool Flag(MCApiRequest r, string key)
        {
            string value = Field(r, key);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static long Number(MCApiRequest r, string key)
        {
            string value = Field(r, key);
            return value == null ? 0 : (long)double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 邮箱列表：JSON数组，或以逗号、分号、空白分隔
        /// </summary>
        private static List<string> MailList(string value)
        {
            if (value == null)
                return new List<string>();
            IEnumerable<string> items = value.TrimStart().StartsWith("[") ? JArray.Parse(value).Select(t => (string)t) : Regex.Split(value, @"[,;\s]+");
            return items.Where(s => !string.IsNullOrWhiteSpace(s)).Select(MCApiState.MailOf).Distinct().ToList();
        }

        private static T Found<T>(Dictionary<string, T> dictionary, string key)
        {
            return key != null && dictionary.TryGetValue(key, out T value) ? value : throw new MCApiError(MCApiState.NOT_FOUND, "不存在：" + key);
        }

        private User Caller(MCApiRequest r)
        {
            string uid = Field(r, "uid");
            return uid != null && mState.Users.TryGetValue(uid, out User user) ? user : throw new MCApiError(MCApiState.NO_USER, "用户不存在或未登录");
        }

        #endregion

        #region 用户

        private static JObject UserJson(User user)
        {
            return new JObject { ["uid"] = user.Uid, ["email"] = user.Mail, ["name"] = user.Name, ["avatar"] = user.Avatar, ["is_oa"] = user.OA, ["rights"] = user.Rights.ToString() };
        }

        private static JObject ContactJson(User user)
        {
            return new JObject { ["Mail"] = user.Mail, ["Name"] = user.Name, ["GroupID"] = user.Domain, ["Uid"] = user.Uid, ["Avatar"] = user.Avatar, ["CreateTime"] = user.Updated, ["DepartmentId"] = user.DepartmentId, ["Title"] = user.Title };
        }

        /// <summary>
        /// 验证用户名与密码；失败抛出错误
        /// </summary>
        private User Verify(MCApiRequest r)
        {
            User user = mState.UserByMail(Need(r, "act_user_name"));
            string password = Need(r, "act_user_password");
            if (user == null || (user.Password != null && user.Password != password))
                throw new MCApiError(MCApiState.WRONG_PASSWORD, "用户名或密码错误");
            if (Flag(r, "is_oa"))
                user.OA = true;
            return user;
        }

        private object UserVerify(MCApiRequest r)
        {
            return Ok(UserJson(Verify(r)), "succeed");
        }

        private object UserVerifyAsync(MCApiRequest r)
        {
            MCApiState.Pending pending = new MCApiState.Pending { Ready = DateTime.UtcNow.AddMilliseconds(mState.VerifyDelay), Result = "succeed", Text = "成功" };
            try
            {
                pending.Data = UserJson(Verify(r));
            }
            catch (MCApiError error)
            {
                pending.Code = error.Code;
                pending.Text = error.Message;
                pending.Result = "failed";
            }
            string id = mState.NextId();
            mState.Requests[id] = pending;
            return Answer(0, "请求已提交", null, new JObject { ["request_id"] = id });
        }

        private object AsyncResult(MCApiRequest r)
        {
            MCApiState.Pending pending = Found(mState.Requests, Need(r, "request_id"));
            if (DateTime.UtcNow < pending.Ready)
                return Ok(null, "undo");
            return Answer(pending.Code, pending.Text, pending.Data, new JObject { ["result"] = pending.Result });
        }

        private object OfficeBeian(MCApiRequest r)
        {
            JObject domains = new JObject();
            foreach (string domain in JArray.Parse(Need(r, "domains")).Select(t => MCApiState.MailOf((string)t)))
                domains[domain] = mState.Users.Values.Any(u => u.Domain == domain);
            return Ok(domains);
        }

        /// <summary>
        /// 设备鉴权：用户的第一台设备直接认证，其后的新设备待认证（发送认证邮件后认证）
        /// </summary>
        private object UserAuthentication(MCApiRequest r)
        {
            User user = Caller(r);
            string deviceId = Need(r, "device_id");
            if (!user.Devices.TryGetValue(deviceId, out JObject device))
            {
                device = new JObject { ["device_id"] = deviceId, ["authorised"] = user.Devices.Count == 0, ["time"] = MCApiState.NowSeconds };
                foreach (string key in new[] { "device_name", "platform", "abi", "version_code", "product_model" })
                    device[key] = Field(r, key);
                user.Devices[deviceId] = device;
            }
            if (!(bool)device["authorised"])
                throw new MCApiError(MCApiState.NEW_DEVICE, "新设备需要认证，请查收认证邮件");
            return Ok(device);
        }

        private object UserNewDevice(MCApiRequest r)
        {
            JArray pending = new JArray(Caller(r).Devices.Values.Where(d => !(bool)d["authorised"]));
            return Ok(pending, pending.Count > 0 ? "1" : "0");
        }

        /// <summary>
        /// 发送设备认证邮件：此替代不发邮件，直接完成邮件中链接的认证
        /// </summary>
        private object UserResendAuth(MCApiRequest r)
        {
            User user = mState.UserByMail(Need(r, "act_mail")) ?? throw new MCApiError(MCApiState.NO_USER, "用户不存在");
            JArray devices = new JArray();
            foreach (JObject device in user.Devices.Values.Where(d => !(bool)d["authorised"]))
            {
                device["authorised"] = true;
                devices.Add(device["device_id"]);
            }
            return Ok(new JObject { ["mail"] = user.Mail, ["devices"] = devices });
        }

        private object UserTopic(MCApiRequest r)
        {
            User user = Caller(r);
            JArray topics = new JArray("eip/email/client/" + user.Uid);
            foreach (Group group in mState.Groups.Values.Where(g => g.Members.Contains(user.Mail)))
            {
                topics.Add("eip/email/client/group/" + group.Id + "/chat");
                topics.Add("eip/email/client/group/" + group.Id + "/member");
            }
            return Ok(topics);
        }

        private object UserPCLogin(MCApiRequest r)
        {
            User user = Caller(r);
            user.LoggedIn = true;
            JObject data = UserJson(user);
            data["login_time"] = MCApiState.NowSeconds;
            return Ok(data);
        }

        private object UserOKRLogin(MCApiRequest r)
        {
            User user = Caller(r);
            return user.LoggedIn ? Ok(new JObject { ["uid"] = user.Uid }) : throw new MCApiError(MCApiState.FORBIDDEN, "未登录");
        }

        private object UserAddMail(MCApiRequest r)
        {
            User user = Caller(r);
            string mail = MCApiState.MailOf(Need(r, "email"));
            User owner = mState.OwnerOf(mail);
            if (owner != null)
                throw new MCApiError(MCApiState.EXISTS, owner == user ? "邮箱已绑定" : "邮箱已被其他账号绑定");
            user.Mails.Add(mail);
            return Ok(true);
        }

        private object UserDeleteMail(MCApiRequest r)
        {
            User user = Caller(r);
            string mail = BoundMail(r, Need(r, "email"));
            if (mail == user.Mail)
                throw new MCApiError(MCApiState.FORBIDDEN, "不能删除账号邮箱");
            user.Mails.Remove(mail);
            return Ok(true);
        }

        /// <summary>
        /// 离职绑定状态：邮箱设置中的status
        /// </summary>
        private object UserGetMailStatus(MCApiRequest r)
        {
            JObject mail = MailJson(BoundMail(r, Need(r, "email")));
            return Ok(mail["status"] != null && (mail["status"].ToString() == "1" || mail["status"].ToString().ToLower() == "true"));
        }

        private object UserEmailPermissions(MCApiRequest r)
        {
            User user = mState.UserByMail(Need(r, "act_user_name")) ?? throw new MCApiError(MCApiState.NO_USER, "用户不存在");
            return Ok(new JObject { ["mail"] = user.Mail, ["permissions"] = new JArray(user.Mails) });
        }

        private object UserSetAvatar(MCApiRequest r)
        {
            User user = Caller(r);
            user.Avatar = Need(r, "avatar_path");
            user.Updated = MCApiState.NowSeconds;
            return Ok(user.Avatar);
        }

        private object ContactEIS(MCApiRequest r)
        {
            User user = Caller(r);
            long timestamp = Number(r, "timestamp");
            JArray contacts = new JArray(mState.Users.Values.Where(u => u.Domain == user.Domain && u.Updated >= timestamp).Select(ContactJson));
            List<JObject> domainDepartments = mState.Departments.Values.Where(d => (string)d["Domain"] == user.Domain).ToList();
            JArray departments = new JArray(domainDepartments.Select(d => new JObject { ["Id"] = d["Id"], ["Name"] = d["Name"], ["SuperiorId"] = d["SuperiorId"],
                ["StaffCount"] = mState.Users.Values.Count(u => u.DepartmentId == (string)d["Id"]), ["ChildDepartmentCount"] = domainDepartments.Count(c => (string)c["SuperiorId"] == (string)d["Id"]) }));
            return Ok(new JObject { ["company"] = user.Domain, ["contacts"] = contacts, ["departments"] = departments, ["timestamp"] = MCApiState.NowSeconds });
        }

        private object ContactAsyncEIS(MCApiRequest r)
        {
            JObject contacts = (JObject)((JObject)ContactEIS(r))["data"];
            string id = mState.NextId();
            mState.Requests[id] = new MCApiState.Pending { Ready = DateTime.UtcNow, Text = "成功", Result = "succeed", Data = contacts };
            return Answer(0, "成功", new JObject { ["requestId"] = id }, new JObject { ["contacts"] = new JObject { ["requestId"] = id } });
        }

        /// <summary>
        /// 个人通讯录：与用户私聊过的人
        /// </summary>
        private object PersonalContactAsync(MCApiRequest r)
        {
            User user = Caller(r);
            JArray contacts = new JArray();
            foreach (JObject session in user.Sessions.Values.Where(s => (int)s["type"] == 0))
            {
                User peer = mState.UserByMail((string)session["id"]);
                contacts.Add(peer != null ? ContactJson(peer) : new JObject { ["Mail"] = session["id"], ["Name"] = ((string)session["id"]).Split('@')[0] });
            }
            string id = mState.NextId();
            mState.Requests[id] = new MCApiState.Pending { Ready = DateTime.UtcNow, Text = "成功", Result = "succeed", Data = new JObject { ["contacts"] = contacts } };
            return Answer(0, "成功", new JObject { ["requestId"] = id }, new JObject { ["contacts"] = new JObject { ["requestId"] = id } });
        }

        #endregion

        #region 邮箱

        /// <summary>
        /// 邮箱信息：地址、所属用户、所有邮箱共用的设置与此邮箱保存的设置
        /// </summary>
        private JObject MailJson(string mail)
        {
            User owner = mState.OwnerOf(mail);
            User user = mState.UserByMail(mail);
            JObject json = new JObject { ["Mail"] = mail, ["Name"] = user != null ? user.Name : mail.Split('@')[0], ["IsOneself"] = owner != null && owner.Mail == mail };
            json.Merge(mState.MailDefaults);
            if (mState.MailSettings.TryGetValue(mail, out JObject settings))
                json.Merge(settings);
            return json;
        }

        /// <summary>
        /// 调用者绑定的邮箱，否则出错
        /// </summary>
        private string BoundMail(MCApiRequest r, string mail)
        {
            mail = MCApiState.MailOf(mail);
            return Caller(r).Mails.Contains(mail) ? mail : throw new MCApiError(MCApiState.NOT_FOUND, "未绑定的邮箱：" + mail);
        }

        private object MailAuthentication(MCApiRequest r)
        {
            User user = Caller(r);
            string gid = Field(r, "gid");
            if (gid != null)
                user = Found(mState.Users, gid);
            return Ok(new JObject { ["uid"] = user.Uid, ["type"] = Number(r, "_type"), ["mails"] = new JArray(user.Mails.Select(MailJson)) });
        }

        private object MailValidate(MCApiRequest r)
        {
            string mail = MCApiState.MailOf(Need(r, "email"));
            User user = mState.UserByMail(mail);
            if (user == null || (user.Password != null && user.Password != Need(r, "password")))
                throw new MCApiError(MCApiState.WRONG_PASSWORD, "邮箱或密码错误");
            if (!mState.MailSettings.TryGetValue(mail, out JObject settings))
                mState.MailSettings[mail] = settings = new JObject();
            if (settings["authid"] == null)
                settings["authid"] = Guid.NewGuid().ToString("N");
            return Answer(0, "成功", null, new JObject { ["authid"] = settings["authid"] });
        }

        /// <summary>
        /// 保存邮箱设置：MCMail.toDictionary的字段（邮箱地址在email、mail、Mail或Address中）
        /// </summary>
        private object MailSetting(MCApiRequest r)
        {
            string key = new[] { "email", "mail", "Mail", "Email", "Address", "address" }.FirstOrDefault(k => Field(r, k) != null);
            string mail = BoundMail(r, key != null ? Field(r, key) : Need(r, "email"));
            if (!mState.MailSettings.TryGetValue(mail, out JObject settings))
                mState.MailSettings[mail] = settings = new JObject();
            foreach (KeyValuePair<string, string> field in r.Fields.Where(f => f.Key != "uid" && f.Key != "language" && f.Key != "password" && f.Key != key))
                settings[field.Key] = field.Value;
            return Ok(MailJson(mail));
        }

        #endregion

        #region 文件

        private static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        private object Upload(MCApiRequest r, string kind)
        {
            User user = Caller(r);
            if (r.File == null)
                throw new MCApiError(MCApiState.PARAMETER, "缺少文件");
            string md5 = Md5(r.File);
            mState.Contents[md5] = r.File;
            string key = kind + "/" + mState.NextId() + "/" + md5;
            JObject upload = new JObject { ["key"] = key, ["name"] = r.FileName, ["size"] = r.File.Length, ["md5"] = md5, ["owner"] = user.Mail, ["url"] = r.BaseUrl + "/chat/download/url?remote_key=" + Uri.EscapeDataString(key) };
            mState.Uploads[key] = upload;
            if (kind == "avatar")
            {
                user.Avatar = key;
                user.Updated = MCApiState.NowSeconds;
            }
            return Ok(upload);
        }

        private object Download(MCApiRequest r)
        {
            return mState.Contents[(string)Found(mState.Uploads, Need(r, "remote_key"))["md5"]];
        }

        #endregion

        #region 群

        private JObject GroupJson(Group group, string mail)
        {
            bool isAdmin = group.Admins.Contains(mail);
            return new JObject
            {
                ["id"] = group.Id, ["name"] = group.Name, ["notice"] = group.Notice, ["creator"] = group.Creator,
                ["createtime"] = group.CreateTime, ["updatetime"] = group.UpdateTime, ["rename"] = group.Rename,
                ["members"] = new JArray(group.Members), ["admins"] = new JArray(group.Admins), ["invites"] = new JArray(group.Invites),
                ["banned"] = new JArray(group.Banned), ["banall"] = group.BanAll,
                ["isadmin"] = isAdmin, ["iscreater"] = group.Creator == mail, ["isbanned"] = group.BanAll,
                ["onlyinternal"] = group.OnlyInternal, ["onlyadmincanadd"] = group.OnlyAdminCanAdd, ["settings"] = group.Settings
            };
        }

        /// <summary>
        /// 调用者与其群；role 0 成员 1 管理员 2 群主
        /// </summary>
        private Group CallerGroup(MCApiRequest r, out User user, int role = 0, bool touch = true)
        {
            user = Caller(r);
            Group group = Found(mState.Groups, Need(r, "group_id"));
            if (!group.Members.Contains(user.Mail) || (role >= 1 && !group.Admins.Contains(user.Mail)) || (role >= 2 && group.Creator != user.Mail))
                throw new MCApiError(MCApiState.FORBIDDEN, role == 0 ? "不是群成员" : role == 1 ? "需要管理员权限" : "需要群主权限");
            if (touch)
                group.UpdateTime = MCApiState.NowSeconds;
            return group;
        }

        private void AddMembers(Group group, IEnumerable<string> mails)
        {
            foreach (string mail in mails.Where(m => !group.Members.Contains(m)))
            {
                if (group.OnlyInternal && mail.Split('@').Last() != group.Creator.Split('@').Last())
                    throw new MCApiError(MCApiState.FORBIDDEN, "仅限内部成员：" + mail);
                group.Members.Add(mail);
                group.Invites.Remove(mail);
            }
        }

        /// <summary>
        /// 建群（group_id为空）或升级群（group_id已给出：加入成员，可改名）
        /// </summary>
        private object GroupCreate(MCApiRequest r)
        {
            User user = Caller(r);
            string id = Field(r, "group_id");
            if (id == null || !mState.Groups.TryGetValue(id, out Group group))
            {
                group = new Group { Id = id ?? mState.NextId(), Creator = user.Mail, CreateTime = MCApiState.NowSeconds };
                group.Members.Add(user.Mail);
                group.Admins.Add(user.Mail);
                mState.Groups[group.Id] = group;
            }
            else if (!group.Members.Contains(user.Mail))
            {
                throw new MCApiError(MCApiState.FORBIDDEN, "不是群成员");
            }
            AddMembers(group, MailList(Field(r, "member")));
            if (Field(r, "name") != null && (group.Name == null || Flag(r, "isRename")))
                group.Name = Field(r, "name");
            group.Name = group.Name ?? string.Join("、", group.Members.Select(m => m.Split('@')[0]));
            group.Rename |= Flag(r, "isRename");
            group.UpdateTime = MCApiState.NowSeconds;
            JObject data = GroupJson(group, user.Mail);
            string checkId = mState.NextId();
            mState.Requests[checkId] = new MCApiState.Pending { Ready = DateTime.UtcNow, Text = "成功", Result = "succeed", Data = data };
            return Answer(0, "成功", data, new JObject { ["check_id"] = checkId });
        }

        private object GroupCheckAsync(MCApiRequest r)
        {
            Caller(r);
            MCApiState.Pending pending = Found(mState.Requests, Need(r, "check_id"));
            return Answer(pending.Code, pending.Text, pending.Data, new JObject { ["result"] = pending.Result });
        }

        /// <summary>
        /// 加成员：仅管理员可加人时，普通成员加的人成为邀请
        /// </summary>
        private object GroupAddMember(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user);
            List<string> mails = MailList(Need(r, "member")).Where(m => !group.Members.Contains(m)).ToList();
            if (group.OnlyAdminCanAdd && !group.Admins.Contains(user.Mail))
            {
                group.Invites.AddRange(mails.Where(m => !group.Invites.Contains(m)));
                return Ok(new JObject { ["added"] = new JArray(), ["invited"] = new JArray(mails) });
            }
            AddMembers(group, mails);
            return Ok(new JObject { ["added"] = new JArray(mails), ["invited"] = new JArray() });
        }

        private object GroupRemoveMember(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 1);
            List<string> mails = MailList(Need(r, "member"));
            if (mails.Contains(group.Creator) || (group.Creator != user.Mail && mails.Any(group.Admins.Contains)))
                throw new MCApiError(MCApiState.FORBIDDEN, "不能移除群主或管理员");
            foreach (string mail in mails)
            {
                group.Members.Remove(mail);
                group.Admins.Remove(mail);
                group.Banned.Remove(mail);
            }
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupRename(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user);
            group.Name = Need(r, "name");
            group.Rename = true;
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupNotice(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 1);
            group.Notice = Field(r, "notice") ?? "";
            return Ok(GroupJson(group, user.Mail));
        }

        /// <summary>
        /// 入群：受邀，或群不限仅管理员加人
        /// </summary>
        private object GroupJoin(MCApiRequest r)
        {
            User user = Caller(r);
            Group group = Found(mState.Groups, Need(r, "group_id"));
            if (!group.Members.Contains(user.Mail))
            {
                if (group.OnlyAdminCanAdd && !group.Invites.Contains(user.Mail))
                    throw new MCApiError(MCApiState.FORBIDDEN, "需要邀请才能入群");
                AddMembers(group, new[] { user.Mail });
                group.UpdateTime = MCApiState.NowSeconds;
            }
            return Ok(GroupJson(group, user.Mail));
        }

        /// <summary>
        /// 退群：群主退出时由下一位管理员或成员接任，无人时群解散
        /// </summary>
        private object GroupLeave(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user);
            group.Members.Remove(user.Mail);
            group.Admins.Remove(user.Mail);
            group.Banned.Remove(user.Mail);
            user.Sessions.Remove(group.Id);
            if (group.Members.Count == 0)
            {
                mState.Groups.Remove(group.Id);
            }
            else if (group.Creator == user.Mail)
            {
                group.Creator = group.Admins.FirstOrDefault() ?? group.Members[0];
                if (!group.Admins.Contains(group.Creator))
                    group.Admins.Add(group.Creator);
            }
            return Ok(new JObject { ["group_id"] = group.Id, ["creator"] = group.Creator, ["members"] = group.Members.Count });
        }

        private object GroupDelete(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 2);
            mState.Groups.Remove(group.Id);
            foreach (User member in group.Members.Select(mState.UserByMail).Where(u => u != null))
                member.Sessions.Remove(group.Id);
            return Ok(new JObject { ["group_id"] = group.Id });
        }

        private object GroupGets(MCApiRequest r)
        {
            User user = Caller(r);
            long time = Number(r, "time");
            JArray groups = new JArray(mState.Groups.Values.Where(g => g.Members.Contains(user.Mail) && g.UpdateTime >= time).Select(g => GroupJson(g, user.Mail)));
            return Ok(new JObject { ["groups"] = groups, ["time"] = MCApiState.NowSeconds });
        }

        private object GroupInvitations(MCApiRequest r)
        {
            User user = Caller(r);
            return Ok(new JArray(mState.Groups.Values.Where(g => g.Invites.Contains(user.Mail))
                .Select(g => new JObject { ["group_id"] = g.Id, ["name"] = g.Name, ["creator"] = g.Creator, ["members"] = g.Members.Count })));
        }

        private object GroupGet(MCApiRequest r)
        {
            User user = Caller(r);
            Group group = Found(mState.Groups, Need(r, "group_id"));
            if (!group.Members.Contains(user.Mail) && !group.Invites.Contains(user.Mail))
                throw new MCApiError(MCApiState.FORBIDDEN, "不是群成员");
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupTransfer(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 2);
            string to = MCApiState.MailOf(Need(r, "to"));
            if (!group.Members.Contains(to))
                throw new MCApiError(MCApiState.FORBIDDEN, "只能转让给群成员");
            group.Creator = to;
            if (!group.Admins.Contains(to))
                group.Admins.Add(to);
            return Ok(GroupJson(group, user.Mail));
        }

        /// <summary>
        /// 禁言：opt 0 全员禁言（val 1 禁 0 解），opt 1 按成员禁言/解禁
        /// </summary>
        private object GroupBanned(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 1);
            if (Number(r, "opt") == 0)
            {
                group.BanAll = Number(r, "val") == 1;
            }
            else
            {
                List<string> banned = MailList(Field(r, "banned_member"));
                if (banned.Any(m => !group.Members.Contains(m) || group.Admins.Contains(m)))
                    throw new MCApiError(MCApiState.FORBIDDEN, "只能禁言普通成员");
                group.Banned.AddRange(banned.Where(m => !group.Banned.Contains(m)));
                group.Banned.RemoveAll(MailList(Field(r, "unbanned_member")).Contains);
            }
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupBanInfo(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 0, false);
            return Ok(new JArray(group.Banned), null, group.BanAll ? 1 : 0);
        }

        private object GroupSetting(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 1);
            string key = Need(r, "setting_key");
            bool value = Flag(r, "setting_value");
            if (key.Equals("onlyadmincanadd", StringComparison.OrdinalIgnoreCase))
                group.OnlyAdminCanAdd = value;
            else if (key.Equals("onlyinternal", StringComparison.OrdinalIgnoreCase))
                group.OnlyInternal = value;
            else
                group.Settings[key] = Field(r, "setting_value");
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupAdmin(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 2);
            string member = MCApiState.MailOf(Need(r, "member"));
            if (!group.Members.Contains(member) || member == group.Creator)
                throw new MCApiError(MCApiState.FORBIDDEN, "只能设置普通成员为管理员");
            group.Admins.Remove(member);
            if (!Flag(r, "isremove"))
                group.Admins.Add(member);
            group.Banned.Remove(member);
            return Ok(GroupJson(group, user.Mail));
        }

        private object GroupUpdateAdmin(MCApiRequest r)
        {
            Group group = CallerGroup(r, out User user, 2);
            List<string> admins = MailList(Need(r, "admins"));
            if (admins.Any(m => !group.Members.Contains(m)))
                throw new MCApiError(MCApiState.FORBIDDEN, "管理员须是群成员");
            group.Admins = new[] { group.Creator }.Concat(admins.Where(m => m != group.Creator)).ToList();
            group.Banned.RemoveAll(group.Admins.Contains);
            return Ok(GroupJson(group, user.Mail));
        }

        #endregion

        #region 系统通知

        /// <summary>
        /// 发送通知：type 0 发给域名（receiver）下的所有用户，1 发给receiver所列邮箱；is_test只发给自己
        /// </summary>
        private object NoticeSend(MCApiRequest r)
        {
            User user = Caller(r);
            List<string> receivers;
            if (Flag(r, "is_test"))
                receivers = new List<string> { user.Mail };
            else if (Field(r, "type") == "0")
                receivers = mState.Users.Values.Where(u => u.Domain == MCApiState.MailOf(Field(r, "receiver") ?? user.Domain).TrimStart('@')).Select(u => u.Mail).ToList();
            else
                receivers = MailList(Need(r, "receiver"));
            string content = Need(r, "content");
            JObject notice = new JObject
            {
                ["id"] = mState.NextId(), ["subject"] = Need(r, "subject"), ["content"] = content, ["datatype"] = 0,
                ["type"] = Number(r, "type"), ["sender"] = user.Mail, ["time"] = MCApiState.NowSeconds, ["receivers"] = new JArray(receivers)
            };
            mState.Notices.Add(notice);
            return Ok(new JObject { ["id"] = notice["id"], ["count"] = receivers.Count });
        }

        private object NoticeGet(MCApiRequest r)
        {
            User user = Caller(r);
            List<JObject> notices = mState.Notices.Where(n => n["receivers"].Any(t => (string)t == user.Mail)).Reverse().ToList();
            int count = (int)Number(r, "count");
            IEnumerable<JObject> page = notices.Skip((int)Number(r, "skip"));
            if (count > 0)
                page = page.Take(count);
            JArray items = new JArray(page.Select(n => new JObject(n.Properties().Where(p => p.Name != "receivers"))));
            return Ok(new JObject { ["notices"] = items, ["total"] = notices.Count });
        }

        #endregion

        #region 网盘（一个共用的网盘：网盘接口不带用户）

        private static string DiskPath(string path)
        {
            path = "/" + (path ?? "").Replace('\\', '/').Trim('/');
            return Regex.Replace(path, "/+", "/");
        }

        private static string Parent(string path)
        {
            int index = path.LastIndexOf('/');
            return index <= 0 ? "/" : path.Substring(0, index);
        }

        private Entry NetDiskEntry(string path, bool? isDir)
        {
            path = DiskPath(path);
            if (!mState.NetDisk.TryGetValue(path, out Entry entry) || (isDir.HasValue && entry.IsDir != isDir.Value))
                throw new MCApiError(MCApiState.NOT_FOUND, "网盘中没有：" + path);
            return entry;
        }

        private IEnumerable<Entry> Children(string path)
        {
            return mState.NetDisk.Values.Where(e => e.Path != "/" && Parent(e.Path) == path);
        }

        private JObject EntryJson(Entry entry, string baseUrl, bool tree)
        {
            JObject json = new JObject
            {
                ["virtualPath"] = entry.Path, ["fileName"] = entry.Path.Substring(entry.Path.LastIndexOf('/') + 1), ["fileMd5"] = entry.Md5,
                ["fileSize"] = entry.Size, ["fileType"] = entry.IsDir ? 0 : 1, ["createTime"] = entry.CreateTime, ["modifyTime"] = entry.ModifyTime,
                ["subFileCount"] = Children(entry.Path).Count(e => !e.IsDir), ["subDirCount"] = Children(entry.Path).Count(e => e.IsDir),
                ["downloadPath"] = entry.IsDir ? "" : baseUrl + "/netdisk/download?path=" + Uri.EscapeDataString(entry.Path)
            };
            if (tree)
                json["dirs"] = new JArray(Children(entry.Path).Where(e => e.IsDir).Select(e => EntryJson(e, baseUrl, true)));
            return json;
        }

        private Entry AddEntry(string path, bool isDir, string md5, long size, string owner)
        {
            if (path != "/" && !mState.NetDisk.ContainsKey(Parent(path)))
                AddEntry(Parent(path), true, null, 0, owner);
            Entry entry = new Entry { Path = path, IsDir = isDir, Md5 = md5, Size = size, Owner = owner, CreateTime = MCApiState.NowMs, ModifyTime = MCApiState.NowMs };
            mState.NetDisk[path] = entry;
            return entry;
        }

        /// <summary>
        /// path下的文件夹与文件；is_dir_only时为整个文件夹树
        /// </summary>
        private object NetDiskGetAll(MCApiRequest r)
        {
            string path = DiskPath(Field(r, "path"));
            if (path != "/")
                NetDiskEntry(path, true);
            bool dirOnly = Flag(r, "is_dir_only");
            return Ok(new JObject
            {
                ["fsTime"] = MCApiState.NowMs, ["path"] = path,
                ["dirs"] = new JArray(Children(path).Where(e => e.IsDir).Select(e => EntryJson(e, r.BaseUrl, dirOnly))),
                ["files"] = new JArray(dirOnly ? new JObject[0] : Children(path).Where(e => !e.IsDir).Select(e => EntryJson(e, r.BaseUrl, false)).ToArray())
            });
        }

        private object NetDiskFileInfo(MCApiRequest r)
        {
            return Ok(EntryJson(NetDiskEntry(Need(r, "file_path"), false), r.BaseUrl, false));
        }

        /// <summary>
        /// 上传前：同md5的内容已在服务器上则直接建文件（秒传），否则给出上传地址；不覆盖时同名文件改名为 名称(n).扩展名
        /// </summary>
        private object NetDiskUploadInfo(MCApiRequest r)
        {
            string path = DiskPath(Need(r, "file_path"));
            string md5 = Need(r, "file_md5");
            mState.NetDisk.TryGetValue(path, out Entry existing);
            if (existing != null && existing.Md5 == md5)
            {
                existing.ModifyTime = MCApiState.NowMs;
            }
            else
            {
                for (int i = 1; existing != null && !Flag(r, "replace"); i++)
                {
                    string name = path.Substring(path.LastIndexOf('/') + 1);
                    int dot = name.LastIndexOf('.');
                    string candidate = DiskPath(Parent(path) + "/" + (dot > 0 ? name.Substring(0, dot) + "(" + i + ")" + name.Substring(dot) : name + "(" + i + ")"));
                    if (!mState.NetDisk.TryGetValue(candidate, out existing))
                        path = candidate;
                }
                if (mState.Contents.TryGetValue(md5, out byte[] content))
                    existing = AddEntry(path, false, md5, content.Length, Field(r, "fm"));
            }
            JObject data = new JObject { ["fileName"] = path.Substring(path.LastIndexOf('/') + 1), ["modifyTime"] = existing != null ? existing.ModifyTime : 0, ["cookies"] = "", ["uploadUrl"] = "" };
            if (existing == null)
            {
                string token = Guid.NewGuid().ToString("N");
                mState.NetDiskUploads[token] = new JObject { ["path"] = path, ["md5"] = md5, ["fm"] = Field(r, "fm") };
                data["cookies"] = "token=" + token;
                data["uploadUrl"] = r.BaseUrl + "/netdisk/upload?token=" + token;
            }
            return Ok(data);
        }

        /// <summary>
        /// upload_info给出的上传地址：token在地址、表单或Cookie中
        /// </summary>
        private object NetDiskUpload(MCApiRequest r)
        {
            string token = Field(r, "token") ?? Regex.Match(Field(r, "cookies") ?? "", "token=(\\w+)").Groups[1].Value;
            JObject upload = Found(mState.NetDiskUploads, token);
            if (r.File == null)
                throw new MCApiError(MCApiState.PARAMETER, "缺少文件");
            string md5 = Md5(r.File);
            mState.Contents[md5] = r.File;
            mState.NetDiskUploads.Remove(token);
            return Ok(EntryJson(AddEntry((string)upload["path"], false, md5, r.File.Length, (string)upload["fm"]), r.BaseUrl, false));
        }

        private object NetDiskUploadChunks(MCApiRequest r)
        {
            bool exists = mState.Contents.ContainsKey(Need(r, "file_md5"));
            int chunks = Math.Max(1, (int)Number(r, "chunks"));
            return Ok(new JObject { ["exists"] = exists, ["chunks"] = new JArray(exists ? Enumerable.Range(0, chunks) : Enumerable.Empty<int>()) }, exists ? "1" : "0");
        }

        private object NetDiskCreatePath(MCApiRequest r)
        {
            string path = DiskPath(Need(r, "file_path"));
            if (mState.NetDisk.ContainsKey(path))
                throw new MCApiError(MCApiState.EXISTS, "已存在：" + path);
            return Ok(EntryJson(AddEntry(path, true, null, 0, null), r.BaseUrl, false));
        }

        private object NetDiskRename(MCApiRequest r)
        {
            Entry entry = NetDiskEntry(Need(r, "file_path"), Flag(r, "is_dir"));
            string newPath = DiskPath(Parent(entry.Path) + "/" + Need(r, "new_name"));
            if (mState.NetDisk.ContainsKey(newPath))
                throw new MCApiError(MCApiState.EXISTS, "已存在：" + newPath);
            string oldPath = entry.Path;
            foreach (Entry moved in mState.NetDisk.Values.Where(e => e.Path == oldPath || e.Path.StartsWith(oldPath + "/")).ToList())
            {
                mState.NetDisk.Remove(moved.Path);
                moved.Path = newPath + moved.Path.Substring(oldPath.Length);
                moved.ModifyTime = MCApiState.NowMs;
                mState.NetDisk[moved.Path] = moved;
            }
            return Ok(EntryJson(entry, r.BaseUrl, false));
        }

        private object NetDiskDelete(MCApiRequest r)
        {
            Entry entry = NetDiskEntry(Need(r, "file_path"), Flag(r, "is_dir"));
            List<Entry> removed = mState.NetDisk.Values.Where(e => e.Path == entry.Path || e.Path.StartsWith(entry.Path + "/")).ToList();
            removed.ForEach(e => mState.NetDisk.Remove(e.Path));
            return Ok(new JObject { ["deleted"] = removed.Count });
        }

        private object NetDiskAutoLogin(MCApiRequest r)
        {
            string token = Guid.NewGuid().ToString("N");
            mState.NetDiskTokens.Add(token);
            return Ok(r.BaseUrl + "/netdisk/get_all?token=" + token);
        }

        #endregion

        #region 会话与消息

        /// <summary>
        /// 调用者看得到的一个会话的记录（群须是成员；个人删除的不在内）
        /// </summary>
        private List<JObject> ChatMessages(User user, string id)
        {
            if (mState.Groups.TryGetValue(id, out Group group) && !group.Members.Contains(user.Mail))
                throw new MCApiError(MCApiState.FORBIDDEN, "不是群成员");
            return mState.Log(mState.ChatKey(user.Mail, id)).Where(m => !m["hidden"].Any(t => (string)t == user.Mail)).ToList();
        }

        private JObject ChatMessage(User user, string id, string messageId)
        {
            return ChatMessages(user, id).FirstOrDefault(m => (string)m["id"] == messageId) ?? throw new MCApiError(MCApiState.NOT_FOUND, "消息不存在：" + messageId);
        }

        private object ChatChats(MCApiRequest r)
        {
            User user = Caller(r);
            long time = Number(r, "time");
            JArray chats = new JArray();
            foreach (JObject session in user.Sessions.Values.Where(s => (long)s["time"] >= time).OrderByDescending(s => (bool)s["top"]).ThenByDescending(s => (long)s["time"]))
            {
                JObject chat = (JObject)session.DeepClone();
                chat["last"] = ChatMessages(user, (string)session["id"]).LastOrDefault();
                chats.Add(chat);
            }
            return Ok(new JObject { ["chats"] = chats, ["time"] = MCApiState.NowMs });
        }

        private object ChatSetTop(MCApiRequest r)
        {
            JObject session = mState.Session(Caller(r), Need(r, "id"));
            session["top"] = Flag(r, "top");
            return Ok(session);
        }

        private object ChatReset(MCApiRequest r)
        {
            User user = Caller(r);
            string id = Field(r, "id");
            foreach (JObject session in id == null ? user.Sessions.Values.ToList() : new List<JObject> { Found(user.Sessions, id) })
                session["unread"] = 0;
            return Ok(new JObject { ["id"] = id });
        }

        private object ChatDelete(MCApiRequest r)
        {
            User user = Caller(r);
            string id = Need(r, "id");
            Found(user.Sessions, id);
            user.Sessions.Remove(id);
            return Ok(new JObject { ["id"] = id });
        }

        /// <summary>
        /// 聊天记录：min、max之间（不含，0为不限），按时间排序，取count条；还有更多时attach为1
        /// </summary>
        private object ChatLog(MCApiRequest r)
        {
            User user = Caller(r);
            long min = Number(r, "min"), max = Number(r, "max"), type = Number(r, "type_value_object_type");
            int count = (int)Number(r, "count");
            string keyword = Field(r, "keyword");
            IEnumerable<JObject> messages = ChatMessages(user, Need(r, "id")).Where(m => (min <= 0 || (long)m["time"] > min) && (max <= 0 || (long)m["time"] < max)
                && (type == 0 || (long)m["msg_type"] == type) && (keyword == null || m["content"].ToString().Contains(keyword)));
            List<JObject> sorted = (Flag(r, "asc") ? messages.OrderBy(m => (long)m["time"]) : messages.OrderByDescending(m => (long)m["time"])).ToList();
            List<JObject> page = count > 0 ? sorted.Take(count).ToList() : sorted;
            return Ok(new JObject { ["chats"] = new JArray(page) }, null, sorted.Count > page.Count ? 1 : 0);
        }

        private object ChatLogStats(MCApiRequest r)
        {
            long type = Number(r, "type_value_object_type");
            return Ok(new JArray(ChatMessages(Caller(r), Need(r, "id")).Where(m => type == 0 || (long)m["msg_type"] == type)
                .GroupBy(m => (long)m["msg_type"]).Select(g => new JObject { ["type"] = g.Key, ["count"] = g.Count() })));
        }

        /// <summary>
        /// 撤回：只能撤回自己3分钟内的消息
        /// </summary>
        private object ChatRecall(MCApiRequest r)
        {
            User user = Caller(r);
            JObject message = ChatMessage(user, Need(r, "id"), Need(r, "messageId"));
            if ((string)message["from"] != user.Mail || MCApiState.NowMs - (long)message["time"] > 180000)
                throw new MCApiError(MCApiState.FORBIDDEN, "只能撤回自己3分钟内的消息");
            message["recall"] = true;
            return Ok(message);
        }

        /// <summary>
        /// 删除消息：group_id时由管理员或发送者从群记录删除；否则只对自己隐藏（isPrivate、peer_email）
        /// </summary>
        private object ChatDeleteMessage(MCApiRequest r)
        {
            User user = Caller(r);
            string messageId = Need(r, "message_id");
            string groupId = Field(r, "group_id");
            if (groupId != null && !mState.Groups.ContainsKey(groupId))
                throw new MCApiError(MCApiState.NOT_FOUND, "群不存在：" + groupId);
            JObject message = ChatMessage(user, groupId ?? Need(r, "peer_email"), messageId);
            if (groupId == null)
            {
                ((JArray)message["hidden"]).Add(user.Mail);
            }
            else if ((string)message["from"] == user.Mail || mState.Groups[groupId].Admins.Contains(user.Mail))
            {
                mState.Log(groupId).Remove(message);
            }
            else
            {
                throw new MCApiError(MCApiState.FORBIDDEN, "需要管理员权限");
            }
            return Ok(new JObject { ["message_id"] = messageId });
        }

        private object ChatGetSingleMessage(MCApiRequest r)
        {
            return Ok(ChatMessage(Caller(r), Need(r, "pid"), Need(r, "message_id")));
        }

        private object ChatCreateHistory(MCApiRequest r)
        {
            User user = Caller(r);
            string pid = Need(r, "pid");
            List<JObject> messages = ChatMessages(user, pid);
            JArray selected = new JArray(MailList(Need(r, "message_list")).Select(id => messages.FirstOrDefault(m => (string)m["id"] == id)).Where(m => m != null));
            if (selected.Count == 0)
                throw new MCApiError(MCApiState.NOT_FOUND, "没有可生成记录的消息");
            string historyId = mState.NextId();
            mState.Histories[historyId] = new JObject { ["history_id"] = historyId, ["pid"] = pid, ["summary"] = Field(r, "summary"), ["creator"] = user.Mail, ["time"] = MCApiState.NowMs, ["messages"] = selected };
            return Ok(new JObject { ["history_id"] = historyId }, historyId);
        }

        #endregion

        #region 网页邮箱

        /// <summary>
        /// 域名（domain）的网页邮件；没有域名时为在PC上登录的用户的邮箱的（网页邮箱的请求不带用户）
        /// </summary>
        private IEnumerable<JObject> WebMails(string domain)
        {
            return mState.WebMails.Where(m => domain != null ? m.Key.EndsWith("@" + MCApiState.MailOf(domain)) : mState.Users.Values.Any(u => u.LoggedIn && u.Mails.Contains(m.Key))).SelectMany(m => m.Value);
        }

        /// <summary>
        /// 网页邮箱首页：未读数与地址；a=initread时读一封邮件（id），标为已读，返回登录状态与剩余未读数
        /// </summary>
        private object WebMailNative(MCApiRequest r)
        {
            string domain = Field(r, "domain");
            if (Field(r, "a") == "initread")
            {
                JObject mail = WebMails(null).FirstOrDefault(m => (string)m["id"] == Need(r, "id")) ?? throw new MCApiError(MCApiState.NOT_FOUND, "没有此邮件");
                mail["unread"] = false;
                return new JObject
                {
                    ["code"] = 400000, ["mail"] = mail, ["status"] = new JObject { ["loggedin"] = Field(r, "reload") == "user" },
                    ["avNotification"] = new JObject { ["unreadMessageCount"] = WebMails(null).Count(m => (bool)m["unread"]) }
                };
            }
            return new JObject
            {
                ["code"] = 400000, ["eishost"] = new JObject { ["2"] = new Uri(r.BaseUrl).Host }, ["domaincn4e"] = domain ?? "", ["isbeian"] = false,
                ["realdomain"] = domain ?? "", ["shortversion"] = "1", ["unreadcount"] = WebMails(domain).Count(m => (bool)m["unread"])
            };
        }

        /// <summary>
        /// 域名的网页邮箱信息（domain，空时为第一个用户的域名）；有此域名的用户时为已备案
        /// </summary>
        private object WebMailDomain(MCApiRequest r)
        {
            string domain = MCApiState.MailOf(Field(r, "domain")) ?? mState.Users.Values.Select(u => u.Domain).FirstOrDefault() ?? "";
            string host = new Uri(r.BaseUrl).Host;
            return new JObject
            {
                ["code"] = 400000,
                ["data"] = new JObject
                {
                    ["webmail_host"] = host, ["eishost"] = new JObject { ["2"] = host }, ["apihost"] = r.BaseUrl, ["apifronthost"] = r.BaseUrl, ["domaincn4e"] = domain,
                    ["isbeian"] = mState.Users.Values.Any(u => u.Domain == domain), ["realdomain"] = domain, ["shortversion"] = "1"
                }
            };
        }

        #endregion

        #region 应用

        private object AppUpdate(MCApiRequest r)
        {
            string version = Need(r, "version_code");
            bool update = mState.AppVersion != "" && mState.UpdateUrl != "" && MCApiState.CompareVersion(version, mState.AppVersion) < 0;
            return Ok(new JObject
            {
                ["update"] = update, ["force"] = update && MCApiState.CompareVersion(version, mState.MinVersion) < 0, ["version_code"] = update ? mState.AppVersion : version,
                ["url"] = update ? mState.UpdateUrl : "", ["md5"] = update ? mState.UpdateMd5 : "", ["description"] = update ? mState.UpdateDescription : "", ["platform"] = Field(r, "platform"), ["abi"] = Field(r, "abi")
            });
        }

        private object AppReport(MCApiRequest r)
        {
            JObject report = new JObject { ["time"] = MCApiState.NowSeconds };
            foreach (string key in new[] { "mail", "platform", "abi", "version_code", "state", "reason" })
                report[key] = Field(r, key);
            mState.Reports.Add(report);
            return Ok(new JObject { ["count"] = mState.Reports.Count(x => (string)x["mail"] == Field(r, "mail")) });
        }

        private object AppConfig(MCApiRequest r)
        {
            JObject config = (JObject)mState.AppConfig.DeepClone();
            config["version_code"] = mState.AppVersion;
            config["timestamp"] = MCApiState.NowSeconds;
            return Ok(config);
        }

        private object AppLog(MCApiRequest r)
        {
            JObject log = new JObject { ["uid"] = Field(r, "uid"), ["user_id"] = Field(r, "user_id"), ["code"] = Need(r, "code"), ["message"] = Field(r, "message"), ["time"] = MCApiState.NowSeconds };
            mState.AppLogs.Add(log);
            return Ok(new JObject { ["id"] = mState.AppLogs.Count });
        }

        #endregion

        #region 合作方与配置

        private object PartnerGetMail(MCApiRequest r)
        {
            string mail = Field(r, "email");
            if (mail == null)
                return new JObject { ["code"] = MCApiState.PARAMETER, ["msg"] = "缺少参数：email" };
            return new JObject { ["code"] = 0, ["msg"] = "", ["f"] = new JObject { ["IsExist"] = mState.OwnerOf(mail) != null } };
        }

        /// <summary>
        /// ric.json：每个有Pop3Server或Smtp设置的邮箱一条配置
        /// </summary>
        private object ServerConfig(MCApiRequest r)
        {
            JArray configs = new JArray();
            foreach (KeyValuePair<string, JObject> mail in mState.MailSettings.Where(m => m.Value["Pop3Server"] != null || m.Value["Smtp"] != null))
            {
                JObject config = new JObject { ["Mail"] = new JObject { ["Include"] = new JArray(mail.Key) } };
                foreach (string key in new[] { "Pop3Server", "Smtp" }.Where(k => mail.Value[k] != null))
                    config[key] = mail.Value[key];
                configs.Add(config);
            }
            return configs;
        }

        #endregion
    }
}
