/*
 * Wraps the chat service's HTTP API. Each public method fills a dictionary of string form fields,
 * posts it to one route and turns the JSON reply into an MCServerResult carrying a code, texts
 * and, for the generic forms, a typed obj or an attach value. The routes are assembled once, when
 * the type's static fields initialise, from the Server.txt settings or the built-in domains. Most
 * calls pass through ForRunReturnCheck, which repeats a request until a check delegate accepts the
 * reply, and then through ParseResult, which reads the status block and the data. Calls made for
 * the signed-in user start from GetUserInfoParameter, so the saved uid has to be set before them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tools;
using static Tools.HttpHelper;

namespace MailChatControl
{
    /// <summary>
    /// 服务器接口
    /// </summary>
    public class MCServer
    {
        // 服务器设置：程序旁的 Server.txt（<api地址>[split]<推送地址>，由服务器设置窗口写入），没有时用内置域名
        private static string[] SERVER_SETTING = File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Server.txt")
            ? File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "Server.txt").Trim().Split(new string[] { "[split]" }, StringSplitOptions.None) : new string[0];
        // 域名 ***修改域名时需注意路由是否存在***
        private static string TEST_DOMAIN = "https://testapi.service.example";
        /// <summary>
        /// Worked example: if Server.txt holds "X/[split]Y", the file is trimmed and split on the
        /// literal "[split]" into ["X/", "Y"]. DOMAIN then becomes "X", with the trailing slash
        /// removed, and PUSH_DOMAIN becomes "Y". An empty file trims to "" and splits into [""],
        /// one element. That element is blank, so DOMAIN falls back to the built-in domain, and
        /// PUSH_DOMAIN stays null because there is no second part. The file is read only once, so
        /// editing it needs a restart to take effect.
        /// </summary>
        public static string DOMAIN = SERVER_SETTING.Length > 0 && SERVER_SETTING[0].Trim() != "" ? SERVER_SETTING[0].Trim().TrimEnd('/') : "https://api.service.example";
        /// <summary>
        /// 推送（MQTT）地址：Server.txt 的推送部分，没有时为 null
        /// </summary>
        public static string PUSH_DOMAIN = SERVER_SETTING.Length > 1 && SERVER_SETTING[1].Trim() != "" ? SERVER_SETTING[1].Trim() : null;
        // 用户注册/修改 路由
        private static string USER_VERIFY_EIS        = CURRENT_DOMAIN + "/user/verify/eis";
        /// <summary>
        /// Every route string is fixed while MCServer's static fields initialise. CURRENT_DOMAIN
        /// reads _IsDebug at that moment, so turning debug on or off later does not move any route.
        /// Initialisers run in declaration order, which is why SERVER_SETTING, TEST_DOMAIN and
        /// DOMAIN sit above this block. Moved below it, they would still be null here, and each
        /// route would then be only its path, because concatenating null with a string gives the
        /// string.
        /// </summary>
        private static string ASYNC_USER_VERIFY_EIS  = CURRENT_DOMAIN + "/user/verify/eis_async";
        /// <summary>
        /// Polled by CheckAsyncResult, using the request_id that AsyncUserVerifyOffice puts in
        /// attach.
        /// </summary>
        private static string ASYNC_RESULT           = CURRENT_DOMAIN + "/user/async/result";
        /// <summary>
        /// Posted by UserOfficeBeian with the domain list serialised as a single JSON array string.
        /// </summary>
        private static string USER_OFFICE_BEIAN      = CURRENT_DOMAIN + "/user/office/beian";
        /// <summary>
        /// The only route in this class that receives the device fields, through
        /// GetUserInfoParameter(true) in UserAuthentication.
        /// </summary>
        private static string USER_AUTH              = CURRENT_DOMAIN + "/user/authentication";
        private static string USER_EMAILS            = CURRENT_DOMAIN + "/user/emails";
        private static string USER_TOPICS            = CURRENT_DOMAIN + "/user/topic";
        private static string USER_LOGOUT            = CURRENT_DOMAIN + "/user/logout";
        private static string USER_REGISTER          = CURRENT_DOMAIN + "/user/register";
        private static string USER_VALID_USERNAME    = CURRENT_DOMAIN + "/user/register/validusername";
        private static string USER_NEW_DEVICE        = CURRENT_DOMAIN + "/user/new_device";
        private static string USER_ADD_MAIL          = CURRENT_DOMAIN + "/user/add_mail";
        private static string USER_PC_LOGIN          = CURRENT_DOMAIN + "/user/pc_login";
        /// <summary>
        /// UserGetMailStatus posts here. USER_MAIL_STATUS below holds the same path.
        /// </summary>
        private static string USER_GET_MAIL_STATUS   = CURRENT_DOMAIN + "/user/getmailstatus";
        private static string USER_OKR_LOGIN         = CURRENT_DOMAIN + "/user/okr_login";
        private static string GET_USERS_STATE        = CURRENT_DOMAIN + "/user/getemailstatus";
        private static string GET_EMAIL_PERMISSIONS  = CURRENT_DOMAIN + "/user/getemailpermissions";
        private static string USER_DEL_MAIL          = CURRENT_DOMAIN + "/user/delmail";
        private static string USER_EIS               = CURRENT_DOMAIN + "/user/eis";
        private static string USER_ASYNC_EIS         = CURRENT_DOMAIN + "/user/async_eis";
        private static string USER_ASYNC_PERSONAL_CONTACT = CURRENT_DOMAIN + "/user/pc_async_eis";
        private static string USER_RESEND_AUTH       = CURRENT_DOMAIN + "/user/resend_auth";
        /// <summary>
        /// Same path as USER_GET_MAIL_STATUS, so both names reach one endpoint.
        /// </summary>
        private static string USER_MAIL_STATUS       = CURRENT_DOMAIN + "/user/getmailstatus";
        private static string USER_SET_AVATAR        = CURRENT_DOMAIN + "/user/setavatar";
        private static string USER_GET_USER          = CURRENT_DOMAIN + "/user/getuser";
        private static string USER_SET_USER          = CURRENT_DOMAIN + "/user/setuser";
        // 邮箱相关交互路由
        private static string MAIL_AUTHENTICATION    = CURRENT_DOMAIN + "/mail/authentication";
        private static string MAIL_AUTHENTICATION_JSON = CURRENT_DOMAIN + "/mail/authentication/0/1";
        /// <summary>
        /// Shared by MailGetInfo, which sends the address under "email", and MailSetting, which
        /// sends it under "mail".
        /// </summary>
        private static string MAIL_CHECK            = CURRENT_DOMAIN + "/mail/check";
        private static string MAIL_CHECK35          = CURRENT_DOMAIN + "/mail/check35";
        private static string MAIL_VALIDATE         = CURRENT_DOMAIN + "/mail/validate";
        private static string MAIL_SETTING          = CURRENT_DOMAIN + "/mail/setting";
        // 聊天相关交互路由
        private static string CHAT_UPLOAD            = CURRENT_DOMAIN + "/chat/upload";
        private static string CHAT_UPLOAD_IMAGE      = CURRENT_DOMAIN + "/chat/upload/image";
        private static string CHAT_UPLOAD_AVATAR     = CURRENT_DOMAIN + "/chat/upload/avatar";
        /// <summary>
        /// Used by ChatDownloadAvatar, ChatDownloadImage and ChatDownloadFile, each of which
        /// identifies the file by remote_key.
        /// </summary>
        private static string CHAT_FILE_DOWNLOAD_URL = CURRENT_DOMAIN + "/chat/download/url";
        private static string CHAT_CREATE_GROUP      = CURRENT_DOMAIN + "/chat_group/create";
        private static string CHAT_ADD_MEMBER        = CURRENT_DOMAIN + "/chat_group/member_add";
        private static string CHAT_REMOVE_MEMBER     = CURRENT_DOMAIN + "/chat_group/member_remove";
        private static string CHAT_RENAME_GROUP      = CURRENT_DOMAIN + "/chat_group/rename";
        private static string CHAT_NOTICE_GROUP      = CURRENT_DOMAIN + "/chat_group/notice";
        private static string CHAT_JOIN_GROUP        = CURRENT_DOMAIN + "/chat_group/join";
        private static string CHAT_LEAVE_GROUPS      = CURRENT_DOMAIN + "/chat_group/leaves";
        private static string CHAT_DELETE_GROUPS     = CURRENT_DOMAIN + "/chat_group/delete";
        /// <summary>
        /// ChatGetGroups and ChatGetAllGroups both post here. Only ChatGetGroups adds a "time"
        /// field.
        /// </summary>
        private static string CHAT_GROUPS            = CURRENT_DOMAIN + "/chat_group/gets";
        private static string CHAT_INVITATIONS       = CURRENT_DOMAIN + "/chat_group/invitations";
        private static string CHAT_GROUP             = CURRENT_DOMAIN + "/chat_group/get";
        private static string CHAT_USER_IM           = CURRENT_DOMAIN + "/user/im";
        private static string CHAT_CHECK_ASYNC       = CURRENT_DOMAIN + "/chat_group/check_async";
        private static string CHAT_TRANSFER_GROUP    = CURRENT_DOMAIN + "/chat_group/transfer";
        private static string CHAT_BANNED_GROUP      = CURRENT_DOMAIN + "/chat_group/banned";
        private static string CHAT_BANNED_INFO       = CURRENT_DOMAIN + "/chat_group/getbaninfo";
        private static string CHAT_GROUP_SETTING     = CURRENT_DOMAIN + "/chat_group/setting";
        private static string CHAT_GROUP_ADMIN       = CURRENT_DOMAIN + "/chat_group/admin";
        private static string CHAT_GROUP_UPDATE_ADMIN = CURRENT_DOMAIN + "/chat_group/update_admin";
        private static string CHAT_SEND_NOTICE       = CURRENT_DOMAIN + "/notice/send";
        private static string CHAT_GET_NOTICES       = CURRENT_DOMAIN + "/notice/get";
        private static string CHAT_GET_UNREAD_NOTICES_COUNT = CURRENT_DOMAIN + "/notice/read_count";
        private static string CHAT_READ_NOTICE       = CURRENT_DOMAIN + "/notice/read";
        private static string NETDISK_GET_ALL        = CURRENT_DOMAIN + "/netdisk/get_all";
        private static string NETDISK_GET_FILE_INFO  = CURRENT_DOMAIN + "/netdisk/file_info";
        private static string NETDISK_GET_UPLOAD_INFO = CURRENT_DOMAIN + "/netdisk/file/upload_info";
        private static string NETDISK_CREATE_PATH    = CURRENT_DOMAIN + "/netdisk/create_path";
        private static string NETDISK_RENAME         = CURRENT_DOMAIN + "/netdisk/rename";
        private static string NETDISK_DELETE         = CURRENT_DOMAIN + "/netdisk/delete";
        private static string NETDISK_AUTO_LOGIN     = CURRENT_DOMAIN + "/netdisk/autologin";
        private static string NETDISK_IS_USER        = CURRENT_DOMAIN + "/netdisk/isuser";
        private static string NETDISK_GET_UPLOAD_CHUNKS = CURRENT_DOMAIN + "/netdisk/get_upload_chunks";
        private static string CHAT_DELETE            = CURRENT_DOMAIN + "/chat/delete";
        private static string CHAT_LOG               = CURRENT_DOMAIN + "/chat/log";
        private static string CHAT_LOG_STATS         = CURRENT_DOMAIN + "/chat/log/stats";
        private static string CHAT_CHATS             = CURRENT_DOMAIN + "/chat/chats";
        private static string CHAT_SET_TOP           = CURRENT_DOMAIN + "/chat/set_top";
        /// <summary>
        /// ChatResetAll posts here with only the user fields. ChatReset adds type and id to pick
        /// one conversation.
        /// </summary>
        private static string CHAT_RESET             = CURRENT_DOMAIN + "/chat/reset";
        private static string CHAT_RECALL            = CURRENT_DOMAIN + "/chat/recall";
        /// <summary>
        /// ChatDeleteMessage sends group_id, while UserChatDeleteMessage sends isPrivate and
        /// peer_email. The two share this one route.
        /// </summary>
        private static string CHAT_DELETE_MESSAGE    = CURRENT_DOMAIN + "/chat/delete_message";
        private static string CHAT_CREATE_CHAT_HISTORY = CURRENT_DOMAIN + "/chat/create_chat_history";
        private static string CHAT_GET_CHAT_HISTORY  = CURRENT_DOMAIN + "/chat/get_chat_history";
        private static string CHAT_GET_SINGLE_MESSAGE = CURRENT_DOMAIN + "/chat/get_single_message";
        // 应用相关交互路由
        private static string APP_UPDATE             = CURRENT_DOMAIN + "/app/update";
        private static string APP_REPORT             = CURRENT_DOMAIN + "/app/report";
        private static string APP_SYSTEM_TIME        = CURRENT_DOMAIN + "/app/system_time";
        private static string APP_CONFIG             = CURRENT_DOMAIN + "/app/config";
        /// <summary>
        /// Target of WriteAppLog, which posts code, message and user_id.
        /// </summary>
        private static string APP_LOG                = CURRENT_DOMAIN + "/app/log";
        // 判断邮箱是否已存在路由
        private static string MAIL_HAS               = "https://www.partner.example/api/GetMail";
        // OA相关交互路由
        // OA检测用户密码是否正确
        private static string OA_USER_CHECK          = "https://www.partner.example/api/OAuserCheck";
        // 检测用户是否已绑定OA
        private static string OA_HAS_BINDING         = "https://www.partner.example/api/OAgetbinding";
        // 检测OA参数是否正确
        private static string OA_CHECK_PARAMETER     = "https://www.partner.example/api/OAcheck";

        /// <summary>
        /// 当前域名，如果当前域名为www.baidu.com 则当前域名请求地址为https://www.baidu.com
        /// </summary>
        private static string CURRENT_DOMAIN => Tools.MCDataSave.Instance._IsDebug ? TEST_DOMAIN : DOMAIN;

        /// <summary>
        /// Created lazily by Instance and kept for the life of the process.
        /// </summary>
        private static MCServer mInstance;
        /// <summary>
        /// Every caller shares this one instance. The class itself holds no per-instance state, so
        /// all requests read the same static routes.
        /// </summary>
        public static MCServer Instance
        {
            get
            {
                // The first test skips the lock once the instance exists, so later reads cost
                // nothing.
                if (MCServer.mInstance == null)
                {
                    // Several threads can pass the first test together. The lock lets only one of
                    // them construct the instance.
                    lock (MCServer.mInstanceLockObject)
                    {
                        // A thread that was waiting on the lock sees the instance its predecessor
                        // built, and so does not create a second one.
                        if (MCServer.mInstance == null)
                        {
                            MCServer.mInstance = new MCServer();
                        }
                    }
                }
                return MCServer.mInstance;
            }
        }
        /// <summary>
        /// Static initialisers finish before any code runs Instance, so this lock object already
        /// exists when the getter first needs it.
        /// </summary>
        private static object mInstanceLockObject = new object();
        
        /// <summary>
        /// 获取网盘文件夹
        /// </summary>
        /// <returns></returns>
        public MCNetDiskResult GetNetDiskDirs(string strMail)
        {
            // Lists the folders at the root: bitDirOnly is true and the path is "/".
            return GetNetDiskFiles(strMail, true, "/");
        }
        /// <summary>
        /// 获取网盘某个文件夹下所有文件，不会再查询下层文件夹
        /// </summary>
        /// <param name="strPath">网盘文件夹路径，根目录为/，文件夹用/＋文件夹名</param>
        /// <returns></returns>
        public MCNetDiskResult GetNetDiskFiles(string strMail, bool bitDirOnly)
        {
            // Sends a null path, and leaves it to the server how it treats a missing folder.
            return GetNetDiskFiles(strMail, bitDirOnly, null);
        }
        /// <summary>
        /// 获取网盘某个文件夹下所有文件，不会再查询下层文件夹
        /// </summary>
        /// <param name="strPath">网盘文件夹路径，根目录为/，文件夹用/＋文件夹名</param>
        /// <returns></returns>
        public MCNetDiskResult GetNetDiskFiles(string strMail, bool bitDirOnly, string strPath)
        {
            // A new dictionary for each call, so parallel calls do not share fields.
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["act_mail"] = strMail;
            // Boolean flags go over the wire as "1" or "0". The same convention appears in every
            // method below.
            dicParameter["is_dir_only"] = (bitDirOnly ? "1" : "0");
            dicParameter["path"] = strPath;
            // The delegate captures dicParameter, so any retry by ForRunReturnCheck posts exactly
            // the same fields.
            FuncDelegate<JObject> funGetNetDiskFiles = delegate {
                return HttpRequestPost(NETDISK_GET_ALL, dicParameter);
            };
            // This check accepts every reply, null included. ForRunReturnCheck therefore returns
            // after one request, and the 600000 ms (ten minute) pause would only come into play if
            // the check began to reject replies.
            FuncDelegate<bool, JObject> funCheckNetDiskFiles = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetNetDiskFiles, funCheckNetDiskFiles, 600000);
            ParseResult(joResult);
            // MCNetDiskResult reads joResult itself through parseResult. Nothing here checks
            // isSucceed first, so it parses failed replies as well.
            MCNetDiskResult mcnResult = new MCNetDiskResult();
            mcnResult.parseResult(joResult);
            return mcnResult;
        }
        
        /// <summary>
        /// is_dir tells the server whether strFilePath names a folder ("1") or a file ("0").
        /// </summary>
        public MCServerResult RenameNetDisk(string strMail, string strFilePath, string strNewName, bool isDir)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["file_path"] = strFilePath;
            dicParameter["is_dir"] = isDir ? "1" : "0";
            dicParameter["new_name"] = strNewName;
            FuncDelegate<JObject> funRenameNetDiskFile = delegate {
                return HttpRequestPost(NETDISK_RENAME, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckRenameNetDiskFile = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            // A single request. The status code becomes visible only through the MCServerResult
            // returned on the next line.
            JObject joResult = ForRunReturnCheck(funRenameNetDiskFile, funCheckRenameNetDiskFile, 600000);
            return ParseResult(joResult);
        }

        /// <summary>
        /// Posts file_path and is_dir. As with renaming, the result is the plain status parse.
        /// </summary>
        public MCServerResult DeleteNetDisk(string strMail, string strFilePath, bool isDir)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["file_path"] = strFilePath;
            dicParameter["is_dir"] = isDir ? "1" : "0";
            FuncDelegate<JObject> funDeleteNetDictFile = delegate {
                return HttpRequestPost(NETDISK_DELETE, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckDeleteNetDictFile = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funDeleteNetDictFile, funCheckDeleteNetDictFile, 600000);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取网盘文件信息，目前只返回文件大小和修改时间
        /// </summary>
        /// <param name="strFilePath">网盘文件路径，如文件夹/ccplayerdebug.log</param>
        /// <returns></returns>
        public MCServerResult<MCNetDiskFile> GetNetDiskFileInfo(string strMail, string strFilePath)
        {
            // Only file_path goes out; nothing identifies the user in this request.
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["file_path"] = strFilePath;
            FuncDelegate<JObject> funGetNetDiskFileInfo = delegate {
                return HttpRequestPost(NETDISK_GET_FILE_INFO, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckNetDiskFileInfo = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetNetDiskFileInfo, funCheckNetDiskFileInfo, 600000);
            MCServerResult<MCNetDiskFile> mcsrResult = ParseResult<MCNetDiskFile>(joResult);
            // Fill the file object only on code 0. On failure obj stays whatever ParseResult<T>
            // left, and the caller should read the code instead.
            if (mcsrResult.isSucceed)
            {
                // Hands the whole response, not just data, to parseResult, so the file fields are
                // read from the top level of joResult.
                mcsrResult.obj.parseResult(joResult);
            }
            return mcsrResult;
        }

        /// <summary>
        /// 获取网盘上传文件分片信息，上传文件前调用此接口，如分片信息存在就不用上传了
        /// </summary>
        /// <param name="strFilePath">文件在网盘保存路径</param>
        /// <param name="chunks">文件分片数,计算方法为filsize/16,取整，为0时取1</param>
        /// <returns></returns>
        public MCServerResult GetNetDiskUploadChunks(string strMail, string strFilePath, string strFileMd5, long fileSize, int chunks)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["file_path"] = strFilePath;
            dicParameter["file_md5"] = strFileMd5;
            // The same fixed non-overwrite value is sent by GetNetDiskUploadInfo, so both upload
            // steps agree.
            dicParameter["replace"] = "0";//覆盖同名文件 0 不覆盖 1 覆盖
            dicParameter["fm"] = strMail;
            // fileSize and chunks are sent as their ToString text. The caller works out chunks;
            // nothing here checks it against fileSize.
            dicParameter["filesize"] = fileSize.ToString();
            dicParameter["chunks"] = chunks.ToString();
            FuncDelegate<JObject> funGetNetDiskUploadChunks = delegate {
                return HttpRequestPost(NETDISK_GET_UPLOAD_CHUNKS, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckNetDiskUploadChunks = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            // The check takes the first reply, so this makes one request per call.
            JObject joResult = ForRunReturnCheck(funGetNetDiskUploadChunks, funCheckNetDiskUploadChunks, 600000);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取网盘上传文件信息，上传文件前调用此接口，如文件已存在直接更新信息即可
        /// </summary>
        /// <param name="strFilePath">文件在网盘保存路径</param>
        /// <param name="strFileMd5">文件md5值</param>
        /// <returns></returns>
        public MCServerResult<MCNetDiskUploadResult> GetNetDiskUploadInfo(string strMail, string strPath, string strFileMd5)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // The mailbox travels as "fm" here and in GetNetDiskUploadChunks, but as "act_mail" in
            // GetNetDiskFiles.
            dicParameter["fm"] = strMail;
            dicParameter["file_path"] = strPath;
            dicParameter["file_md5"] = strFileMd5;
            dicParameter["replace"] = "0";//覆盖同名文件 0 不覆盖 1 覆盖
            FuncDelegate<JObject> funGetNetDiskUploadInfo = delegate {
                return HttpRequestPost(NETDISK_GET_UPLOAD_INFO, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckNetDiskUploadInfo = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetNetDiskUploadInfo, funCheckNetDiskUploadInfo, 600000);
            MCServerResult<MCNetDiskUploadResult> mcsrResult = ParseResult<MCNetDiskUploadResult>(joResult);
            // On success the upload result is parsed from the full reply. On failure obj is left
            // as ParseResult<T> set it.
            if (mcsrResult.isSucceed)
            {
                mcsrResult.obj.parseResult(joResult);
            }
            return mcsrResult;
        }
        /// <summary>
        /// 创建网盘文件夹
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public MCServerResult CreateNetDiskPath(string strMail, string strPath)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // The new folder's path is the only field posted.
            dicParameter["file_path"] = strPath;
            FuncDelegate<JObject> funCreateNetDiskPath = delegate {
                return HttpRequestPost(NETDISK_CREATE_PATH, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckCreateNetDiskPath = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funCreateNetDiskPath, funCheckCreateNetDiskPath, 600000);
            return ParseResult(joResult);
        }

        public MCServerResult GetAutoLoginUrl(string strMail)
        {
            // An empty field dictionary is posted. The server works out the user from the request
            // itself.
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            FuncDelegate<JObject> funGetAutoLoginUrl = delegate {
                return HttpRequestPost(NETDISK_AUTO_LOGIN, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckGetAutoLoginUrl = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetAutoLoginUrl, funCheckGetAutoLoginUrl, 600000);
            // The object returned is an MCServerResult<string> whose obj holds data as a string.
            // The declared return type hides it, so a caller has to cast to read the URL.
            return ParseResult<string>(joResult);
        }

        public MCServerResult CheckIsDesktopUser(string strMail)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            FuncDelegate<JObject> funCheckIsDesktopUser = delegate {
                return HttpRequestPost(NETDISK_IS_USER, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckCheckIsDesktopUser = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funCheckIsDesktopUser, funCheckCheckIsDesktopUser, 600000);
            // Returns an MCServerResult<bool> under the base type. obj holds data converted to
            // bool, and false when data is missing or null.
            return ParseResult<bool>(joResult);
        }

        /// <summary>
        /// 图片可上传到阿里云OSS（OSS 客户端已初始化：MCOSSManaage.CheckOSS）
        /// </summary>
        public static bool CanUploadAliyunOSSImage()
        {
            // True once the OSS upload client exists. Callers can check this before choosing an
            // upload path.
            return AliyunOSSHandle.UploadClient != null;
        }

        /// <summary>
        /// 略缩图可从阿里云OSS下载
        /// </summary>
        public static bool CanDownloadAliyunOSSBreviaryImage()
        {
            // True once the OSS download client exists.
            return AliyunOSSHandle.DownloadClient != null;
        }

        /// <summary>
        /// 没有自定义图片服务器：图片只经阿里云OSS
        /// </summary>
        public static bool CanUploadCustomeServerImage()
        {
            // Always false, so any caller that branches on this never takes the custom-server
            // upload path.
            return false;
        }

        public static bool CanDownloadCustomServerBreviaryImage()
        {
            // Always false, like the upload counterpart.
            return false;
        }

        public MCServerResult<Dictionary<string, bool>> UserOfficeBeian(List<string> domains)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // Domains go as a single JSON array string, for example ["a","b"].
            dicParameter["domains"] = JsonConvert.SerializeObject(domains);
            FuncDelegate<JObject> funOfficeBeianReq = delegate
            {
                return HttpRequestPost(USER_OFFICE_BEIAN, dicParameter);
            };
            FuncDelegate<bool, JObject> funOfficeBeianCheck = delegate(JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funOfficeBeianReq, funOfficeBeianCheck, 600000);
            // obj is data converted by ToObject into a dictionary of domain name to flag. With
            // data null it is the default, null.
            return ParseResult<Dictionary<string, bool>>(joResult);
        }
        /// <summary>
        /// EIS登录验证
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserValidateEIS(string strMail, string strPassword)
        {
            // Calls the three-argument form with boolOAOnly false.
            return UserValidateEIS(strMail, strPassword, false);
        }
        /// <summary>
        /// EIS登录验证
        /// </summary>
        /// <param name="boolOAOnly">是否仅OA登录 true 仅OA登录 false 兼容LDAP登录</param>
        /// <returns></returns>
        public MCServerResult UserValidateEIS(string strMail, string strPassword, bool boolOAOnly)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["act_user_name"] = strMail;
            // Only the DESEncrypt output goes into the form; the password as typed is not put in
            // the dictionary.
            dicParameter["act_user_password"] = Security.DESEncrypt(strPassword);
            dicParameter["is_oa"] = boolOAOnly ? "1" : "0";
            FuncDelegate<JObject> funUserVerifyEISReq = delegate
            {
                return HttpRequestPost(USER_VERIFY_EIS, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserVerifyEISCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            // One request, since the check accepts any reply. Failures show up only in the
            // returned code.
            JObject joResult = ForRunReturnCheck(funUserVerifyEISReq, funUserVerifyEISCheck, 600000);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 获取邮箱权限
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserEmailPermission(string strMail)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // The mailbox is sent under act_user_name, the same key the EIS checks use.
            dicParameter["act_user_name"] = strMail;
            FuncDelegate<JObject> funUserVerifyEISReq = delegate
            {
                return HttpRequestPost(GET_EMAIL_PERMISSIONS, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserVerifyEISCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUserVerifyEISReq, funUserVerifyEISCheck, 600000);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 异步EIS登录接口，请求结果需要轮询ASYNC_RESULT中获取，此接口仅外网可用，内网无效
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public MCServerResult AsyncUserVerifyOffice(string strMail, string strPassword)
        {
            // Calls the three-argument form with boolOAOnly false.
            return AsyncUserVerifyOffice(strMail, strPassword, false);
        }
        /// <summary>
        /// 异步EIS登录接口，请求结果需要轮询ASYNC_RESULT中获取，此接口仅外网可用，内网无效
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="strPassword"></param>
        /// <param name="boolOAOnly">是否仅OA登录 true 仅OA登录 false 兼容LDAP登录</param>
        /// <returns></returns>
        public MCServerResult AsyncUserVerifyOffice(string strMail, string strPassword, bool boolOAOnly)
        {
            MCServerResult mcsrResult = new MCServerResult();
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["act_user_name"] = strMail;
            dicParameter["act_user_password"] = Security.DESEncrypt(strPassword);
            dicParameter["is_oa"] = boolOAOnly ? "1" : "0";
            FuncDelegate<JObject> funUserVerifyEISReq = delegate
            {
                return HttpRequestPost(ASYNC_USER_VERIFY_EIS, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserVerifyEISCheck = delegate(JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            // Uses the 1000 ms overload. The check accepts the first reply, so that interval is
            // never waited.
            JObject joResult = ForRunReturnCheck(funUserVerifyEISReq, funUserVerifyEISCheck);
            mcsrResult = ParseResult(joResult);
            if (!mcsrResult.isSucceed)
            {
                return mcsrResult;
            }
            // On success msg is overwritten with status.text, or "" when the text is missing,
            // because the ?. operator turns a missing token into null.
            mcsrResult.msg = joResult["status"]["text"]?.ToString() ?? "";
            // The request id goes back through attach. The caller passes it to CheckAsyncResult to
            // learn the outcome, and it is null if the reply has no request_id.
            mcsrResult.attach = joResult["request_id"]?.ToString();
            return mcsrResult;
        }
        /// <summary>
        /// 异步请求结果
        /// </summary>
        /// <param name="strRequestId"></param>
        /// <returns> result 返回 undo 未完成 failed succeed</returns>
        public MCServerResult<JObject> CheckAsyncResult(string strRequestId)
        {
            // Polls once per second.
            return CheckAsyncResult(strRequestId, 1000);
        }

        public MCServerResult<JObject> CheckAsyncResult(string strRequestId, int interval)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // The request id from AsyncUserVerifyOffice's attach is the only field.
            dicParameter["request_id"] = strRequestId;
            FuncDelegate<JObject> funCheckAsyncResultReq = delegate
            {
                return HttpRequestPost(ASYNC_RESULT, dicParameter);
            };
            FuncDelegate<bool, JObject> funCheckAsyncResultCheck = delegate(JObject joResult)
            {
                ParseResult(joResult);
                // The only check in this class that can reject a reply. A null reply, a missing
                // "result" or "undo" makes ForRunReturnCheck sleep interval ms and ask again. Any
                // other value, such as "succeed" or "failed", ends the polling.
                return joResult != null && joResult["result"] != null && joResult["result"].ToString() != "undo";
            };
            // Worst case with 1000 ms: 15 requests and 15 seconds of sleeping. If every reply is
            // still "undo", joResult is null and ParseResult reports code -1 even though the
            // server did answer.
            JObject joResult = ForRunReturnCheck(funCheckAsyncResultReq, funCheckAsyncResultCheck, interval);
            MCServerResult<JObject> mcsrResult = ParseResult<JObject>(joResult);
            if (!mcsrResult.isSucceed)
            {
                return mcsrResult;
            }
            // attach carries the final state string. It is only reached when code is 0 and the
            // check saw a non-null result.
            mcsrResult.attach = joResult["result"].ToString();
            return mcsrResult;
        }
        /// <summary>
        /// 用户鉴权
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserAuthentication()
        {
            // Posted once with no retry wrapper. A null reply becomes code -1 through ParseResult.
            return ParseResult(HttpRequestPost(USER_AUTH, GetUserInfoParameter(true)));
        }
        /// <summary>
        /// 用户验证是否有新设备登录
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserNewDevice()
        {
            // A single request using the plain user fields: uid and language.
            return ParseResult(HttpRequestPost(USER_NEW_DEVICE, GetUserInfoParameter()));
        }
        /// <summary>
        /// 获取用户所属邮箱列表
        /// </summary>
        /// <returns></returns>
        public MCServerResult<List<MCMail>> UserEmail()
        {
            // If MCMail exposes parseResult(JObject), each object in the data array is parsed into
            // its own MCMail. Otherwise data is converted to the list directly.
            return ParseResult<List<MCMail>>(HttpRequestPost(USER_EMAILS, GetUserInfoParameter()));
        }
        /// <summary>
        /// 主要获取当前邮箱是否为离职绑定状态
        /// </summary>
        /// <returns></returns>
        public MCServerResult<bool> UserGetMailStatus(string strMail)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // The mailbox to ask about is added on top of the user fields.
            dicParameter["email"] = strMail;
            return ParseResult<bool>(HttpRequestPost(USER_GET_MAIL_STATUS, dicParameter));
        }
        /// <summary>
        /// OKR登录接口，判断OKR是否登录
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserOKRLogin(string strMail)
        {
            // Sends only the user fields; the mailbox argument does not reach the request.
            return ParseResult(HttpRequestPost(USER_OKR_LOGIN, GetUserInfoParameter()));
        }
        /// <summary>
        /// 用户PC登录
        /// </summary>
        /// <returns></returns>
        public MCServerResult UserPCLogin(string strMail)
        {
            return ParseResult(HttpRequestPost(USER_PC_LOGIN, GetUserInfoParameter()));
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="strPassword"></param>
        /// <param name="blnIsMail"></param>
        /// <returns></returns>
        public MCServerResult<bool> UserAddMail(string strMail, string strPassword, bool blnIsMail)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Posted under "email" with the DES-encrypted password.
            dicParameter["email"] = strMail;
            dicParameter["password"] = Security.DESEncrypt(strPassword);
            // "1" is sent when blnIsMail is true.
            dicParameter["is_first"] = blnIsMail ? "1" : "0";
            return ParseResult<bool>(HttpRequestPost(USER_ADD_MAIL, dicParameter));
        }
        /// <summary>
        /// 发送设备认证邮件
        /// </summary>
        /// <param name="strMail"></param>
        /// <returns></returns>
        public MCServerResult UserResendAuth(string strMail)
        {
            // Starts from the locale fields alone, so this request carries no uid, only language
            // and the mailbox.
            Dictionary<string, string> dicParameter = GetLocaleParameter();
            dicParameter["act_mail"] = strMail;
            return ParseResult(HttpRequestPost(USER_RESEND_AUTH, dicParameter));
        }
        /// <summary>
        /// 验证邮箱，返回authId 用来拼接userid和authid 配合邮箱类型_0获取邮箱userid
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public MCServerResult<string> UserValidateMail(string strMail, string strPassword)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["email"] = strMail;
            dicParameter["password"] = Security.DESEncrypt(strPassword);
            FuncDelegate<JObject> funUserValidateMailReq = delegate {
                return HttpRequestPost(MAIL_VALIDATE, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserValidateMailCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            // Uses the 1000 ms overload, and the first reply is accepted.
            JObject joResult = ForRunReturnCheck(funUserValidateMailReq, funUserValidateMailCheck);
            MCServerResult<string> MCServerResultString = ParseResult<string>(joResult);
            if (MCServerResultString.isSucceed)
            {
                // authid is read from the top level of the reply, not from data, and only when
                // code is 0.
                MCServerResultString.obj = joResult["authid"].ToString();
            }
            return MCServerResultString;
        }
        /// <summary>
        /// 删除邮箱
        /// </summary>
        /// <param name="strMail"></param>
        /// <returns></returns>
        public MCServerResult<bool> UserDeleteMail(string strMail)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // The mailbox to remove rides on top of uid and language.
            dicParameter["email"] = strMail;
            FuncDelegate<JObject> funUserDeleteMailReq = delegate {
                return HttpRequestPost(USER_DEL_MAIL, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserDeleteMailCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUserDeleteMailReq, funUserDeleteMailCheck);
            return ParseResult<bool>(joResult);
        }
        /// <summary>
        /// 设置当前用户头像文件，上传闪信沟通文件后服务器会自动更新头像
        /// </summary>
        /// <param name="strAvatarPath"></param>
        /// <returns></returns>
        public MCServerResult<string> MailSetAvatar(string strAvatarPath)
        {
            // avatar_path is a path the caller got from an earlier upload.
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["avatar_path"] = strAvatarPath;
            FuncDelegate<JObject> funSetAvatar = delegate {
                return HttpRequestPost(USER_SET_AVATAR, dicParameter);
            };
            FuncDelegate<bool, JObject> funSetAvatarCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            // The 120000 ms (two minute) interval applies only if the check rejects a reply, which
            // it never does.
            JObject joResult = ForRunReturnCheck(funSetAvatar, funSetAvatarCheck, 120000);
            return ParseResult<string>(joResult);
        }
        /// <summary>
        /// EIS列表获取，首次传时间戳传0
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="dbTimestamp"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ContactEIS(double dbTimestamp)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Sent as the text of a double. The first fetch passes 0, and later fetches pass the
            // previous timestamp.
            dicParameter["timestamp"] = dbTimestamp.ToString();
            FuncDelegate<JObject> funUserContactReq = delegate {
                return HttpRequestPost(USER_EIS, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserContactCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUserContactReq, funUserContactCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 异步EIS列表获取，首次传时间戳传0
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="dbTimestamp"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ContactAsyncEIS(double dbTimestamp, bool isNew)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["timestamp"] = dbTimestamp.ToString();
            // "1" asks for the new format, "0" for the old one.
            dicParameter["version"] = isNew ? "1" : "0";
            FuncDelegate<JObject> funUserContactReq = delegate {
                return HttpRequestPost(USER_ASYNC_EIS, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserContactCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUserContactReq, funUserContactCheck);
            MCServerResult<JObject> mcsrResult = ParseResult<JObject>(joResult);
            if (!mcsrResult.isSucceed)
            {
                return mcsrResult;
            }
            // The contact list reply nests its request id inside "contacts", unlike the login
            // flow, which has it at the top level.
            JObject joContact = joResult["contacts"].ToObject<JObject>();
            // attach receives contacts.requestId. The caller uses it to collect the asynchronous
            // result.
            mcsrResult.attach = joContact["requestId"].ToString();
            return mcsrResult;
        }
        /// <summary>
        /// 异步添加个人通讯录
        /// </summary>
        /// <returns></returns>
        public MCServerResult<JObject> PersonalContactAsync()
        {
            // No extra fields: the uid alone picks whose personal contacts are synced.
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            FuncDelegate<JObject> funUserContactReq = delegate
            {
                return HttpRequestPost(USER_ASYNC_PERSONAL_CONTACT, dicParameter);
            };
            FuncDelegate<bool, JObject> funUserContactCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUserContactReq, funUserContactCheck);
            return ParseResult<JObject>(joResult);
        }

        /// <summary>
        /// 生成聊天记录
        /// </summary>
        public MCServerResult ChatCreateHostory(string pid, string summary, List<string> message_list)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["pid"] = pid;
            dicParameter["summary"] = summary;
            // The message ids go as one JSON array string.
            dicParameter["message_list"] = JsonConvert.SerializeObject(message_list);
            FuncDelegate<JObject> funChatCreateHostory = delegate {
                return HttpRequestPost(CHAT_CREATE_CHAT_HISTORY, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatCreateHostoryCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatCreateHostory, funChatCreateHostoryCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 获取聊天记录
        /// </summary>
        public MCServerResult ChatGetHistory(string history_id)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // history_id picks which saved history to fetch. Unlike other fetches, the result is
            // the plain status parse with no obj.
            dicParameter["history_id"] = history_id;
            FuncDelegate<JObject> funChatCreateHostory = delegate {
                return HttpRequestPost(CHAT_GET_CHAT_HISTORY, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatCreateHostoryCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatCreateHostory, funChatCreateHostoryCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 删除会话，删除个人会话不会删除服务器沟通记录
        /// </summary>
        /// <param name="mcctType"></param>
        /// <param name="strId"></param>
        /// <returns></returns>
        public MCServerResult ChatDelete(MCContactType mcctType, string strId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // The enum is sent as its integer value, so renumbering MCContactType changes what the
            // server receives.
            dicParameter["type"] = ((int) mcctType).ToString();
            dicParameter["id"] = strId;
            FuncDelegate<JObject> funChatDeleteReq = delegate {
                return HttpRequestPost(CHAT_DELETE, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatDeleteCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatDeleteReq, funChatDeleteCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 撤回消息
        /// </summary>
        /// <param name="mcctType">会话类型</param>
        /// <param name="strId">会话id</param>
        /// <param name="strMessageId">消息id</param>
        /// <returns></returns>
        public MCServerResult ChatRecall(MCContactType mcctType, string strId, string strMessageId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["type"] = ((int) mcctType).ToString();
            dicParameter["id"] = strId;
            // The message id travels under the camel-case key "messageId", while ChatDeleteMessage
            // uses "message_id".
            dicParameter["messageId"] = strMessageId;
            FuncDelegate<JObject> funChatRecallReq = delegate {
                return HttpRequestPost(CHAT_RECALL, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatRecallCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatRecallReq, funChatRecallCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        public MCServerResult ChatDeleteMessage(string strGid, string strMessageId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Group deletion keys the message by group_id and message_id.
            dicParameter["group_id"] = strGid;
            dicParameter["message_id"] = strMessageId;
            FuncDelegate<JObject> funChatRecallReq = delegate {
                return HttpRequestPost(CHAT_DELETE_MESSAGE, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatRecallCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatRecallReq, funChatRecallCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 个人删除消息
        /// </summary>
        public MCServerResult UserChatDeleteMessage(bool isPrivate, string strPeer, string strMessageId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // This private-chat variant names the other party by peer_email instead of a group id.
            dicParameter["isPrivate"] = isPrivate ? "1" : "0";
            dicParameter["peer_email"] = strPeer;
            dicParameter["message_id"] = strMessageId;
            FuncDelegate<JObject> funChatRecallReq = delegate {
                return HttpRequestPost(CHAT_DELETE_MESSAGE, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatRecallCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatRecallReq, funChatRecallCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 获取历史消息中的单条消息
        /// </summary>
        /// <param name="chatType">消息类型 0 私聊 1 群聊</param>
        /// <param name="strPid">群聊返回群聊id 私聊返回对方邮箱</param>
        /// <param name="strMessageId">消息id</param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatGetSingleMessage(int chatType, string strPid, string strMessageId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // chatType goes as its number: 0 for a private chat and 1 for a group, as the
            // parameter notes describe.
            dicParameter["chat_type"] = chatType.ToString();
            dicParameter["pid"] = strPid;
            dicParameter["message_id"] = strMessageId;
            FuncDelegate<JObject> funChatReq = delegate {
                return HttpRequestPost(CHAT_GET_SINGLE_MESSAGE, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatReq, funChatCheck);
            return ParseResult<JObject>(joResult);
        }

        public MCServerResult ChatResetAll()
        {
            // No conversation fields, so the reset covers every conversation of the user.
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            FuncDelegate<JObject> funChatResetReq = delegate {
                return HttpRequestPost(CHAT_RESET, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatResetCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatResetReq, funChatResetCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 重置会话，会话未读数重置为0
        /// </summary>
        /// <param name="mcctType">会话类型</param>
        /// <param name="strId">会话id</param>
        /// <returns></returns>
        public MCServerResult ChatReset(MCContactType mcctType, string strId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Same type and id pair as ChatDelete, but sent to the reset route.
            dicParameter["type"] = ((int) mcctType).ToString();
            dicParameter["id"] = strId;
            FuncDelegate<JObject> funChatResetReq = delegate {
                return HttpRequestPost(CHAT_RESET, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatResetCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatResetReq, funChatResetCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取会话列表
        /// </summary>
        /// <param name="lonTime">时间，用户首次登录传0，非首次传上次获取列表时间</param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatGetChats(long lonTime)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Sent as decimal text. 0 means the first fetch, as the parameter notes say.
            dicParameter["time"] = lonTime.ToString();
            FuncDelegate<JObject> funChatGetChatsReq = delegate {
                return HttpRequestPost(CHAT_CHATS, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGetChatsCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGetChatsReq, funChatGetChatsCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 设置会话置顶
        /// </summary>
        /// <param name="mcctType">会话类型</param>
        /// <param name="strId">会话id</param>
        /// <param name="blnIsTop">是否置顶</param>
        /// <returns></returns>
        public MCServerResult ChatSetTop(MCContactType mcctType, string strId, bool blnIsTop)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["type"] = ((int) mcctType).ToString();
            dicParameter["id"] = strId;
            // "1" pins the conversation and "0" unpins it.
            dicParameter["top"] = blnIsTop ? "1" : "0";
            FuncDelegate<JObject> funChatSetTopReq = delegate {
                return HttpRequestPost(CHAT_SET_TOP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatSetTopCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatSetTopReq, funChatSetTopCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 聊天签书列表
        /// </summary>
        /// <returns></returns>
        public MCServerResult<List<string>> ChatTopic()
        {
            FuncDelegate<JObject> funtUserIMReq = delegate {
                // The user fields are built inside the delegate, so each attempt builds a new
                // dictionary.
                return HttpRequestPost(USER_TOPICS, GetUserInfoParameter());
            };
            FuncDelegate<bool, JObject> funtUserIMCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            // obj is data converted to a list of strings, or null when data is absent.
            JObject joResult = ForRunReturnCheck(funtUserIMReq, funtUserIMCheck, 600000);
            return ParseResult<List<string>>(joResult);
        }
        /// <summary>
        /// 获取get_group_list接口版本
        /// </summary>
        /// <param name="strMail"></param>
        /// <returns></returns>
        public MCServerResult<int> ChatUserIM(string strMail)
        {
            FuncDelegate<JObject> funtUserIMReq = delegate {
                // Only the user fields are posted; strMail is not among them.
                return HttpRequestPost(CHAT_USER_IM, GetUserInfoParameter());
            };
            FuncDelegate<bool, JObject> funtUserIMCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funtUserIMReq, funtUserIMCheck);
            // obj is data converted to int, and 0 when data is missing or null.
            return ParseResult<int>(joResult);
        }
        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <param name="mccChat">会话 私聊 Type为 PantheonMessageType.JID_PRIVATE_CHAT 群聊 PantheonMessageType.JID_GROUP_CHAT</param>
        /// <param name="mcmtType">消息类型</param>
        /// <param name="lonMin">区间</param>
        /// <param name="lonMax">区间</param>
        /// <param name="blnOrderAsc">排序</param>
        /// <param name="inCount">返回数量</param>
        /// <param name="strKeyword">搜索内容</param>
        /// <returns></returns>
        public MCServerResult<JObject> RunSucceedChatLog(MCChat mccChat, MCMessageType mcmtType, long lonMin, 
            long lonMax, bool blnOrderAsc, int inCount, string strKeyword)
        {
            // The first page is fetched with the caller's bounds and count.
            MCServerResult<JObject> MCServerResultJObject = ChatLog(mccChat, mcmtType, lonMin, lonMax, blnOrderAsc, inCount, strKeyword);
            if (!MCServerResultJObject.isSucceed)
            {
                return MCServerResultJObject;
            }
            // Keeps paging while the server marks a page with attach equal to 1.
            while (true)
            {
                // attach is the raw token from the reply, so it is cast to int here to compare
                // with 1.
                if ((int)MCServerResultJObject.attach != 1)
                {
                    break;
                }
                int index = 0;
                // Walks every entry. After the loop, lonMax holds the time of the last entry,
                // which becomes the upper bound of the next page.
                while (true)
                {
                    if (index >= (MCServerResultJObject.obj["chats"] as JArray).Count)
                    {
                        break;
                    }
                    // Example: a page whose last chat has time 1700 makes the next request use max
                    // 1700 while min stays the same.
                    lonMax = long.Parse(MCServerResultJObject.obj["chats"][index]["time"].ToString());
                    index++;
                }
                // Lowers the remaining count. Example: asking for 50 and getting 20 back leaves 30
                // for the next request.
                inCount -= MCServerResultJObject.obj["chats"].Count();
                // Replaces the previous result, so only the last page's chats come back to the
                // caller; earlier pages are not merged in.
                MCServerResultJObject = ChatLog(mccChat, mcmtType, lonMin, lonMax, blnOrderAsc, inCount, strKeyword);
                if (!MCServerResultJObject.isSucceed)
                {
                    return MCServerResultJObject;
                }
            }
            // Reached once a page no longer has attach equal to 1.
            return MCServerResultJObject;
        }

        /// <summary>
        /// 获取聊天记录
        /// </summary>
        public MCServerResult<JObject> ChatLog(MCChat mccChat, MCMessageType mcmtType,
            long lonMin, long lonMax, bool blnOrderAsc, int inCount, string strKeyword)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Conversation type and target come from mccChat. to is turned into text with
            // ToString.
            dicParameter["type"] = ((int)mccChat.Type).ToString();
            dicParameter["id"] = mccChat.to.ToString();
            dicParameter["min"] = lonMin.ToString();
            dicParameter["max"] = lonMax.ToString();
            // "1" sorts oldest first and "0" newest first.
            dicParameter["asc"] = (blnOrderAsc ? "1" : "0");
            dicParameter["count"] = inCount.ToString();
            // The message type filter goes as the integer value of MCMessageType.
            dicParameter["type_value_object_type"] = ((int)mcmtType).ToString();
            dicParameter["keyword"] = strKeyword;
            FuncDelegate<JObject> funChatLogReq = delegate
            {
                return HttpRequestPost(CHAT_LOG, dicParameter);
            };

            FuncDelegate<bool, JObject> funChatLogCheck = delegate(JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatLogReq, funChatLogCheck);
            // obj is the data object. The paging flag reaches RunSucceedChatLog through attach.
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 聊天附件统计
        /// </summary>
        /// <param name="mccChat">会话</param>
        /// <param name="mcmtType">类型</param>
        /// <returns></returns>
        public MCServerResult<JArray> ChatLogStats(MCChat mccChat, MCMessageType mcmtType)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["type"] = ((int) mccChat.Type).ToString();
            // Same conversation keys as ChatLog, without bounds, count or keyword.
            dicParameter["id"] = (mccChat.to.ToString());
            dicParameter["type_value_object_type"] = ((int) mcmtType).ToString();
            FuncDelegate<JObject> funChatLogStatsReq = delegate {
                return HttpRequestPost(CHAT_LOG_STATS, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatLogStatsCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatLogStatsReq, funChatLogStatsCheck);
            // obj is data converted to a JArray, or null when there is no data.
            return ParseResult<JArray>(joResult);
        }
        /// <summary>
        /// 上传验证头像
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="hroOut"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatUploadAvatar(string strFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            FuncDelegate<JObject> funChatUploadAvatarReq = delegate {
                // HttpRequest is the file-upload call; strFilePath is passed by ref and the out
                // value is written to this method's hroOut.
                return HttpRequest(CHAT_UPLOAD_AVATAR, ref strFilePath, dicParameter, out hroOut);
            };
            FuncDelegate<bool, JObject> funChatUploadAvatarCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatUploadAvatarReq, funChatUploadAvatarCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 下载头像
        /// </summary>
        /// <param name="strRemoteKey"></param>
        /// <param name="strSaveFilePath"></param>
        /// <param name="hroOut"></param>
        /// <returns></returns>
        public bool ChatDownloadAvatar(string strRemoteKey, string strSaveFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["remote_key"] = strRemoteKey;
            // The download runs on a new thread, so this method returns before any bytes arrive.
            new Thread(delegate () {
                MCChatManager.Instance.ProRecieveFile(CHAT_FILE_DOWNLOAD_URL, strSaveFilePath, -1, hroOut, dicParameter);
            }).Start();
            // Always true. It reports only that the thread was started, not whether the download
            // worked.
            return true;
        }
        /// <summary>
        /// 上传沟通图片
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="hroOut"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatUploadImage(string strFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            FuncDelegate<JObject> funChatUploadImageReq = delegate {
                // Same upload pattern as the avatar, sent to the image route.
                return HttpRequest(CHAT_UPLOAD_IMAGE, ref strFilePath, dicParameter, out hroOut);
            };
            FuncDelegate<bool, JObject> funChatUploadImageCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatUploadImageReq, funChatUploadImageCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="strRemoteKey"></param>
        /// <param name="strSaveFilePath"></param>
        /// <param name="hroOut"></param>
        /// <returns></returns>
        public bool ChatDownloadImage(string strRemoteKey, string strSaveFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["remote_key"] = strRemoteKey;
            // Runs on its own thread like the avatar download. Progress and the outcome come
            // through hroOut and ProRecieveFile.
            new Thread(delegate () {
                MCChatManager.Instance.ProRecieveFile(CHAT_FILE_DOWNLOAD_URL, strSaveFilePath, -1L, hroOut, dicParameter);
            }).Start();
            return true;
        }
        
        public MCServerResult<JObject> ChatUploadFile(string strFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Adds the current mailbox from DataManager, so DataManager.Instance.MMail must be set
            // before uploading.
            dicParameter["mail"] = DataManager.Instance.MMail.Mail;
            FuncDelegate<JObject> funChatUploadFileReq = delegate {
                // Upload through HttpRequest, with the same single-attempt check as elsewhere.
                return HttpRequest(CHAT_UPLOAD, ref strFilePath, dicParameter, out hroOut);
            };
            FuncDelegate<bool, JObject> funChatUploadFileCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatUploadFileReq, funChatUploadFileCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="strRemoteKey"></param>
        /// <param name="strSaveFilePath"></param>
        /// <param name="hroOut"></param>
        /// <returns></returns>
        public bool ChatDownloadFile(string strRemoteKey, string strSaveFilePath, HttpRequestOut hroOut)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["remote_key"] = strRemoteKey;
            // Also sends the current mailbox, which the image and avatar downloads leave out.
            dicParameter["mail"] = DataManager.Instance.MMail.Mail;
            new Thread(delegate () {
                MCChatManager.Instance.ProRecieveFile(CHAT_FILE_DOWNLOAD_URL, strSaveFilePath, -1L, hroOut, dicParameter);
            }).Start();
            return true;
        }
        /// <summary>
        /// 20190811版本后替代ChatGetAllGroups
        /// </summary>
        /// <param name="strMail"></param>
        /// <param name="dbTime"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatGetGroups(string strMail, double dbTime)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // The incremental group fetch sends a time, as the text of a double.
            dicParameter["time"] = dbTime.ToString();
            FuncDelegate<JObject> funChatGetAllGroupsReq = delegate {
                return HttpRequestPost(CHAT_GROUPS, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGetAllGroupsCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGetAllGroupsReq, funChatGetAllGroupsCheck);
            return ParseResult<JObject>(joResult);
        }

        /// <summary>
        /// 获取所有沟通群
        /// </summary>
        /// <param name="strMail"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatGetAllGroups(string strMail)
        {
            FuncDelegate<JObject> funChatGetAllGroupsReq = delegate {
                // The full fetch posts only the user fields.
                return HttpRequestPost(CHAT_GROUPS, GetUserInfoParameter());
            };
            FuncDelegate<bool, JObject> funChatGetAllGroupsCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGetAllGroupsReq, funChatGetAllGroupsCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 获取沟通群的邀请
        /// </summary>
        /// <returns></returns>
        public MCServerResult<JArray> ChatGetInvitations()
        {
            // No retry wrapper; a null reply becomes code -1.
            return ParseResult<JArray>(HttpRequestPost(CHAT_INVITATIONS, GetUserInfoParameter()));
        }

        public MCServerResult TransferGroup(string strGroupId, string transferTo)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // The new owner is given under "to".
            dicParameter["to"] = transferTo;
            FuncDelegate<JObject> funChatTransferGroupReq = delegate {
                return HttpRequestPost(CHAT_TRANSFER_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatTransferGroupCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatTransferGroupReq, funChatTransferGroupCheck);
            return ParseResult(joResult);
        }

        public MCServerResult SetGroupAdmin(string strGroupId, string strMail, bool isRemove = false)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            dicParameter["member"] = strMail;
            // The same route adds an admin ("0") or removes one ("1"), depending on isremove.
            dicParameter["isremove"] = isRemove ? "1" : "0";
            FuncDelegate<JObject> funGroupAdminReq = delegate
            {
                return HttpRequestPost(CHAT_GROUP_ADMIN, dicParameter);
            };
            FuncDelegate<bool, JObject> funGroupAdminCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGroupAdminReq, funGroupAdminCheck);
            return ParseResult(joResult);
        }

        public MCServerResult UpdateGroupAdmin(string strGroupId, List<string> admins)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Sends the whole admin list as one JSON array string.
            dicParameter["admins"] = JsonConvert.SerializeObject(admins);
            FuncDelegate<JObject> funUpdateAdminReq = delegate
            {
                return HttpRequestPost(CHAT_GROUP_UPDATE_ADMIN, dicParameter);
            };
            FuncDelegate<bool, JObject> funUpdateAdminCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funUpdateAdminReq, funUpdateAdminCheck);
            return ParseResult(joResult);
        }

        public MCServerResult GetSystemNotices(int skip)
        {
            return GetSystemNotices(0, skip); //最新流程是只获取部分消息，然后下拉获取剩余的，但旧版本无法获取所有数据所以count为0
        }
        public MCServerResult GetSystemNotices(int count, int skip)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Both values go as text. count 0 comes from the one-argument overload.
            dicParameter["count"] = count.ToString();
            dicParameter["skip"] = skip.ToString();
            FuncDelegate<JObject> funGetNoticesReq = delegate
            {
                return HttpRequestPost(CHAT_GET_NOTICES, dicParameter);
            };
            FuncDelegate<bool, JObject> funGetNoticesCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetNoticesReq, funGetNoticesCheck);
            // Returned under the base type; underneath it is an MCServerResult<JObject> whose obj
            // is the data object.
            return ParseResult<JObject>(joResult);
        }

        public MCServerResult SendSystemNotice(string strSubject, string strContent,string strReceiver,bool isDomain,bool isTest)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["subject"] = strSubject;
            dicParameter["content"] = strContent;
            dicParameter["receiver"] = strReceiver;
            // isDomain true sends type "0" and false sends "1".
            dicParameter["type"] = isDomain ? "0":"1";
            // "1" marks the notice as a test.
            dicParameter["is_test"] = isTest ? "1" : "0";
            FuncDelegate<JObject> funSendNoticeReq = delegate
            {
                return HttpRequestPost(CHAT_SEND_NOTICE, dicParameter);
            };
            FuncDelegate<bool, JObject> funSendNoticeCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funSendNoticeReq, funSendNoticeCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取未读系统消息
        /// </summary>
        /// <returns></returns>
        public int GetUnreadSystemNoticesCount()
        {
            // Makes no request and always returns 0.
            return 0;
        }

        public bool ReadNotice(string id)
        {
            // Makes no request and always returns true, whatever the id.
            return true;
        }

        public MCServerResult UpdateGroupSetting(string strGroupId, string strSettingKey, string strSettingValue)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Any single key and value pair the server accepts, passed through unchanged.
            dicParameter["setting_key"] = strSettingKey;
            dicParameter["setting_value"] = strSettingValue;
            FuncDelegate<JObject> funGroupSettingReq = delegate {
                return HttpRequestPost(CHAT_GROUP_SETTING, dicParameter);
            };
            FuncDelegate<bool, JObject> funGroupSettingCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGroupSettingReq, funGroupSettingCheck);
            return ParseResult(joResult);
        }

        public MCServerResult<List<string>> GetGroupBannedList(string strGroupId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            FuncDelegate<JObject> funGroupInfoReq = delegate
            {
                return HttpRequestPost(CHAT_BANNED_INFO, dicParameter);
            };
            FuncDelegate<bool, JObject> funGroupInfoCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGroupInfoReq, funGroupInfoCheck);
            // obj is data converted to a list of member strings.
            return ParseResult<List<string>>(joResult);
        }

        public MCServerResult GroupSetBanAll(string strGroupId, bool isBanned)
        {
            // opt 0 switches the ban for the whole group: val 1 bans, val 0 lifts it. No member
            // lists are sent.
            return GroupBanSetting(strGroupId, 0, isBanned ? 1 : 0, null, null);
        }

        public MCServerResult GroupSetBanMembers(string strGroupId,List<string> banList,List<string> unbanList)
        {
            // opt 1 with val 1 applies the two member lists together.
            return GroupBanSetting(strGroupId, 1,1 ,banList, unbanList);
        }

        private MCServerResult GroupBanSetting(string strGroupId, int opt, int val, List<string> banList, List<string> unbanList)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            dicParameter["opt"] = opt.ToString();
            dicParameter["val"] = val.ToString();
            // An empty or null list leaves the key out, so the server sees no field rather than
            // "[]".
            if (banList!=null && banList.Count>0) dicParameter["banned_member"] = JsonConvert.SerializeObject(banList);
            // Same rule for members being unbanned.
            if (unbanList!=null && unbanList.Count>0) dicParameter["unbanned_member"] = JsonConvert.SerializeObject(unbanList);

            FuncDelegate<JObject> funGroupBannedReq = delegate
            {
                return HttpRequestPost(CHAT_BANNED_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funGroupBannedCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGroupBannedReq, funGroupBannedCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 获取群聊信息
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public MCServerResult<MCGroup> ChatGetGroupInfo(string strId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strId;
            FuncDelegate<JObject> funGroupInfoReq = delegate
            {
                return HttpRequestPost(CHAT_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funGroupInfoCheck = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGroupInfoReq, funGroupInfoCheck);
            // If MCGroup exposes parseResult(JObject), ParseResult<T> hands it the whole response.
            // Otherwise data is converted with ToObject.
            return ParseResult<MCGroup>(joResult);
        }
        /// <summary>
        /// 获取异步创建群聊请求结果
        /// </summary>
        /// <param name="strCheckId"></param>
        /// <returns></returns>
        public MCServerResult<JObject> ChatCheckAsync(string strCheckId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // check_id comes from an earlier asynchronous group request.
            dicParameter["check_id"] = strCheckId;
            FuncDelegate<JObject> funChatCheckAsyncReq = delegate {
                return HttpRequestPost(CHAT_CHECK_ASYNC, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatCheckAsyncCkeck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatCheckAsyncReq, funChatCheckAsyncCkeck);
            return ParseResult<JObject>(joResult);
        }

        /// <summary>
        /// 循环执行方法，检查方法返回是否符合预期
        /// </summary>
        /// <param name="funFunction"></param>
        /// <param name="funCheck"></param>
        /// <returns></returns>
        private T ForRunReturnCheck<T>(FuncDelegate<T> funFunction, FuncDelegate<bool, T> funCheck)
        {
            // One-second interval for every caller that does not pass one.
            return ForRunReturnCheck(funFunction, funCheck, 1000);
        }

        private T ForRunReturnCheck<T>(FuncDelegate<T> funFunction, FuncDelegate<bool, T> funCheck, int timeout)
        {
            // Counts attempts, not time: at most 15 requests whatever the interval.
            int intMaxTimeout = 15;
            int inti = 0;
            while (true)
            {
                if (inti >= intMaxTimeout)
                {
                    break;
                }
                // A fresh request on each pass. The delegates here rebuild nothing except what
                // they capture.
                T result = funFunction();
                // The reply is returned as soon as the check accepts it. Most checks in this class
                // accept at once.
                if (funCheck(result))
                {
                    return result;
                }
                inti++;
                // The pause follows every rejected attempt, the 15th included, before the loop
                // exits.
                Thread.Sleep(timeout);
            }
            // Every attempt was rejected. default(T) is null for JObject, which ParseResult turns
            // into code -1.
            return default(T);
        }
        /// <summary>
        /// 创建群聊
        /// </summary>
        /// <param name="strGroupId">群id为空时新建群聊，不为空升级群聊</param>
        /// <param name="strName">群名称</param>
        /// <param name="listMember">成员列表，为空升级群必须包含自己</param>
        /// <returns></returns>
        public MCServerResult<MCGroup> ChatCreateGroup(string strGroupId, string strName, List<string> listMember, bool isRename=false)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // An empty group_id creates a new group and a filled one upgrades that group, as the
            // parameter notes describe.
            dicParameter["group_id"] = strGroupId;
            dicParameter["name"] = strName;
            dicParameter["isRename"] = isRename ? "1" : "0";
            // Members go as a JSON array string.
            dicParameter["member"] = JsonConvert.SerializeObject(listMember);
            FuncDelegate<JObject> funChatCreateGroupReq = delegate {
                return HttpRequestPost(CHAT_CREATE_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatCreateGroupCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatCreateGroupReq, funChatCreateGroupCheck);
            MCServerResult<MCGroup> mcsrResult = ParseResult<MCGroup>(joResult);
            // Code 5 is let through like success, so its data and admin list are still read below.
            if (!mcsrResult.isSucceed && mcsrResult.code != 5)
            {
                return mcsrResult;
            }
            // The group is parsed from the "data" object, not from the whole reply. This replaces
            // whatever ParseResult<MCGroup> stored in obj.
            JObject joData = joResult["data"].ToObject<JObject>();
            MCGroup mgGroup = new MCGroup();
            mgGroup.parseResult(joData);
            // Both update calls run after parseResult has filled the group.
            mgGroup.updateCreateTime();
            mgGroup.updateUpdateTime();
            // The same code 5 that passed the earlier test leads to reading status.admins.
            if (joResult["status"]["code"] == null || joResult["status"]["code"].ToObject<int>() == 5)
            {
                JObject joStatus = joResult["status"].ToObject<JObject>();
                // The first admin entry's member becomes transferTo; later entries are ignored.
                mgGroup.transferTo = joStatus["admins"][0]["member"].ToString();
            }
            mcsrResult.obj = mgGroup;
            return mcsrResult;
        }

        /// <summary>
        /// 添加群成员
        /// </summary>
        /// <param name="strGroupId">群id</param>
        /// <param name="listMember">成员列表</param>
        /// <returns></returns>
        public MCServerResult ChatGroupAddMember(string strGroupId, List<string> listMember)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Members to add go as one JSON array string.
            dicParameter["member"] = JsonConvert.SerializeObject(listMember);
            FuncDelegate<JObject> funChatGroupAddMemberReq = delegate {
                return HttpRequestPost(CHAT_ADD_MEMBER, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGroupAddMemberCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGroupAddMemberReq, funChatGroupAddMemberCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 删除群成员
        /// </summary>
        /// <param name="strGroupId">群id</param>
        /// <param name="listMember">成员列表</param>
        /// <returns></returns>
        public MCServerResult ChatGroupRemoveMember(string strGroupId, List<string> listMember)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Removal uses the same member array format as adding.
            dicParameter["member"] = JsonConvert.SerializeObject(listMember);
            FuncDelegate<JObject> funChatGroupRemoveMemberReq = delegate {
                return HttpRequestPost(CHAT_REMOVE_MEMBER, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGroupRemoveMemberCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGroupRemoveMemberReq, funChatGroupRemoveMemberCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 修改群名
        /// </summary>
        /// <param name="strGroupId">群id</param>
        /// <param name="strGroupName">群名</param>
        /// <returns></returns>
        public MCServerResult ChatGroupRename(string strGroupId, string strGroupName)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Only the new name is sent. ChatCreateGroup has its own isRename flag for the create
            // route.
            dicParameter["name"] = strGroupName;
            FuncDelegate<JObject> funChatGroupRenameReq = delegate {
                return HttpRequestPost(CHAT_RENAME_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGroupRenameCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGroupRenameReq, funChatGroupRenameCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 设置群公告
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strGroupNotice"></param>
        /// <returns></returns>
        public MCServerResult ChatGroupNotice(string strGroupId, string strGroupNotice)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            // Notice text is sent as given.
            dicParameter["notice"] = strGroupNotice;
            FuncDelegate<JObject> funChatGroupNoticeReq = delegate {
                return HttpRequestPost(CHAT_NOTICE_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatGroupNoticeCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatGroupNoticeReq, funChatGroupNoticeCheck);
            return ParseResult(joResult);
        }

        /// <summary>
        /// 加入群聊
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        public MCServerResult<MCGroup> ChatJoinGroup(string strGroupId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["group_id"] = strGroupId;
            FuncDelegate<JObject> funChatJoinGroupReq = delegate {
                return HttpRequestPost(CHAT_JOIN_GROUP, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatJoinGroupCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatJoinGroupReq, funChatJoinGroupCheck);
            MCServerResult<MCGroup> mCServerResult = ParseResult<MCGroup>(joResult);
            if (mCServerResult.isSucceed)
            {
                // On success obj is cleared, so a caller gets only the status and must fetch the
                // group separately.
                mCServerResult.obj = null;
            }
            return mCServerResult;
        }
        /// <summary>
        /// 退出群聊
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        public MCServerResult ChatLeaveGroup(string strGroupId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Leaving sends only the group id; the uid says who leaves.
            dicParameter["group_id"] = strGroupId;
            FuncDelegate<JObject> funChatLeaveGroupReq = delegate {
                return HttpRequestPost(CHAT_LEAVE_GROUPS, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatLeaveGroupCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatLeaveGroupReq, funChatLeaveGroupCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 解散群聊
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        public MCServerResult ChatDeleteGroup(string strGroupId)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Dissolving uses the same single group_id field.
            dicParameter["group_id"] = strGroupId;
            FuncDelegate<JObject> funChatDeleteGroupReq = delegate {
                return HttpRequestPost(CHAT_DELETE_GROUPS, dicParameter);
            };
            FuncDelegate<bool, JObject> funChatDeleteGroupCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funChatDeleteGroupReq, funChatDeleteGroupCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取符合条件邮箱信
        /// </summary>
        /// <param name="_type">邮箱类型 0 获取邮箱列表 1 搜索邮箱 获取到的为权限相关邮箱</param>
        /// <returns></returns>
        public MCServerResult<JObject> MailGetInfos(int _type)
        {
            // gid is sent as "".
            return MailGetInfos(_type, "");
        }
        /// <summary>
        /// 获取符合条件邮箱信
        /// </summary>
        /// <param name="_type">邮箱类型 0 获取邮箱列表 1 搜索邮箱 获取到的为权限相关邮箱</param>
        /// <param name="gid">同事的id 获取权限相关邮箱时使用 defaultType=1时gid为当前用户uid defaultType=0时gid为同时uid</param>
        /// <returns></returns>
        public MCServerResult<JObject> MailGetInfos(int _type, string gid)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // The field name has a leading underscore, matching the parameter name.
            dicParameter["_type"] = _type.ToString();
            // Passed through as given. Its meaning depends on _type, as the parameter notes
            // explain.
            dicParameter["gid"] = gid;
            FuncDelegate<JObject> funMailGetInfosReq = delegate {
                return HttpRequestPost(MAIL_AUTHENTICATION, dicParameter);
            };
            FuncDelegate<bool, JObject> funMailGetInfosCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funMailGetInfosReq, funMailGetInfosCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 获取邮箱信息
        /// </summary>
        /// <param name="strEmail"></param>
        /// <returns></returns>
        public MCServerResult<MCMail> MailGetInfo(string strEmail)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            dicParameter["email"] = strEmail;
            FuncDelegate<JObject> funMailGetInfoReq = delegate {
                return HttpRequestPost(MAIL_CHECK, dicParameter);
            };
            FuncDelegate<bool, JObject> funMailGetInfoCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funMailGetInfoReq, funMailGetInfoCheck);
            MCServerResult<MCMail> mcsrResult = ParseResult<MCMail>(joResult);
            // On success a new MCMail is parsed from the full reply and replaces obj.
            if (mcsrResult.isSucceed)
            {
                MCMail mcmMail = new MCMail();
                mcmMail.parseResult(joResult);
                mcsrResult.obj = mcmMail;
            }
            return mcsrResult;
        }
        /// <summary>
        /// 更新邮箱
        /// </summary>
        /// <param name="mcmMail"></param>
        /// <returns></returns>
        public MCServerResult MailSetInfo(MCMail mcmMail)
        {
            // Starts from the mail object's own fields.
            Dictionary<string, string> dicParameter = mcmMail.toDictionary();
            foreach (var strKey in GetUserInfoParameter().Keys)
            {
                // User fields overwrite any mail field with the same key, uid or language. Each
                // access builds a new parameter dictionary.
                dicParameter[strKey] = GetUserInfoParameter()[strKey];
            }
            FuncDelegate<JObject> funMailSetInfoReq = delegate {
                return HttpRequestPost(MAIL_SETTING, dicParameter);
            };
            FuncDelegate<bool, JObject> funMailSetInfoCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funMailSetInfoReq, funMailSetInfoCheck);
            return ParseResult(joResult);
        }
        /// <summary>
        /// 获取邮箱设置
        /// </summary>
        /// <param name="strMail"></param>
        /// <returns></returns>
        public MCServerResult<JObject> MailSetting(string strMail)
        {
            Dictionary<string, string> dicParameter = GetUserInfoParameter();
            // Sent under "mail" to the same route that MailGetInfo posts to with "email".
            dicParameter["mail"] = strMail;
            FuncDelegate<JObject> funMailSettingReq = delegate {
                return HttpRequestPost(MAIL_CHECK, dicParameter);
            };
            FuncDelegate<bool, JObject> funMailSettingCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funMailSettingReq, funMailSettingCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 验证密码是否正确
        /// </summary>
        /// <returns></returns>
        public bool OAUserCheck()
        {
            // Makes no request and always returns true.
            return true;
        }
        /// <summary>
        /// 用户是否已经自动登录
        /// </summary>
        /// <returns></returns>
        public MCServerResult<JObject> OAHasBinding()
        {
            // Posts to the fixed partner host. That host does not follow CURRENT_DOMAIN or the
            // debug flag.
            return ParseResult<JObject>(HttpRequestPost(OA_HAS_BINDING, new Dictionary<string, string>()));
        }
        /// <summary>
        /// 检测OA参数是否正确
        /// </summary>
        /// <returns></returns>
        public MCServerResult OACheckParameter()
        {
            // Fixed partner host, empty fields, one request.
            return ParseResult(HttpRequestPost(OA_CHECK_PARAMETER, new Dictionary<string, string>()));
        }
        /// <summary>
        /// 检测邮箱是否已存在
        /// </summary>
        /// <returns></returns>
        public bool EmailUserCheck(string strDomain)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // The address is built as the current uid followed by strDomain, so strDomain is
            // expected to begin with its separator.
            dicParameter["email"] = DataManager.Instance.MMail.Uid + strDomain;
            JObject joResult = HttpRequestPost(MAIL_HAS, dicParameter);
            // Reads this API's own "code" and "f" layout, not the status block used everywhere
            // else.
            if ((int)joResult["code"] == 0)
            {
                // The answer is the server's IsExist flag.
                return (bool)joResult["f"]["IsExist"];
            }
            // Any nonzero code is reported as "exists".
            return true;
        }
        /// <summary>
        /// APP日志
        /// </summary>
        /// <param name="code">请求码（常见请求类别）\r LOGIN,EIS,CONTACTS,CERTS,CHAT,FILE,SETTING,ERROR</param>
        /// <param name="message">服务器返回\r{\"binding\":false,\"nlanc\":true}</param>
        /// <returns></returns>
        public MCServerResult WriteAppLog(string code, string user_id, string message)
        {
            Dictionary<string, string> dicParameter;
            // An empty or null user_id falls back to the saved uid and language.
            if (user_id == "" || user_id == null)
                dicParameter = GetUserInfoParameter();
            else
            {
                dicParameter = new Dictionary<string, string>();
                // A given user_id is also used as uid, and no language is sent.
                dicParameter["uid"] = user_id;
            }
            // Sent in both branches, even when empty or null.
            dicParameter["user_id"] = user_id;
            dicParameter["code"] = code;
            dicParameter["message"] = message;
            FuncDelegate<JObject> funApplog = delegate
            {
                return HttpRequestPost(APP_LOG, dicParameter);
            };
            FuncDelegate<bool, JObject> funAppLog = delegate (JObject joResult)
            {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funApplog, funAppLog);
            return ParseResult(joResult);
        }

        public MCServerResult<JObject> AppUpdate()
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["platform"] = "Windows";
            // Picks x64 from the operating system's bitness, not from the process, so a 32-bit
            // process on 64-bit Windows still reports x64.
            dicParameter["abi"] = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            // The server compares this version to decide on an update.
            dicParameter["version_code"] = Tools.MCConstant.Instance._CurrentVersionNumber;
            FuncDelegate<JObject> funAppUpdateReq = delegate {
                return HttpRequestPost(APP_UPDATE, dicParameter);
            };
            FuncDelegate<bool, JObject> funAppUpdateCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funAppUpdateReq, funAppUpdateCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 发送登录情况到服务器
        /// </summary>
        /// <returns></returns>
        public bool AppReport(string strMail, bool blnIsSucceed, string strError)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["mail"] = strMail;
            dicParameter["platform"] = "Windows";
            dicParameter["abi"] = (Environment.Is64BitOperatingSystem ? "x64" : "x86");
            dicParameter["version_code"] = MCConstant.Instance._CurrentVersionNumber;
            dicParameter["state"] = (blnIsSucceed ? "1" : "0");
            dicParameter["reason"] = (strError);
            // One request without retry; the reply is not read.
            HttpRequestPost(APP_REPORT, dicParameter);
            // The monitor time is recorded after the post returns, whether or not the report
            // reached the server.
            MCLocalAccountManager.Instance.LatestMonitorDate = DateTimeHelper.Instance.getCurrentTimestampSceond();
            // Always true.
            return true;
        }

        public MCServerResult<long> AppSystemTime()
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            FuncDelegate<JObject> funAppSystemTimeReq = delegate {
                return HttpRequestPost(APP_SYSTEM_TIME, dicParameter);
            };
            FuncDelegate<bool, JObject> funAppSystemTimeCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funAppSystemTimeReq, funAppSystemTimeCheck);
            MCServerResult<long> mcsrResult = ParseResult<long>(joResult);
            if (!mcsrResult.isSucceed)
            {
                return mcsrResult;
            }
            // The server time is read from the top-level "timestamp" and parsed as a long. A
            // missing or non-numeric value makes the parse throw.
            mcsrResult.obj = long.Parse(joResult["timestamp"].ToString());
            return mcsrResult;
        }
        /// <summary>
        /// 获取应用配置信息
        /// </summary>
        /// <returns></returns>
        public MCServerResult<JObject> GetAppConfig()
        {
            // No user fields: configuration is fetched before or without a login.
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            FuncDelegate<JObject> funGetAppConfigReq = delegate {
                return HttpRequestPost(APP_CONFIG, dicParameter);
            };
            FuncDelegate<bool, JObject> funGetAppConfigCheck = delegate(JObject joResult) {
                ParseResult(joResult);
                return true;
            };
            JObject joResult = ForRunReturnCheck(funGetAppConfigReq, funGetAppConfigCheck);
            return ParseResult<JObject>(joResult);
        }
        /// <summary>
        /// 获取用户组建
        /// </summary>
        /// <param name="is_auth">是否包含认证相关组建</param>
        /// <returns></returns>
        private Dictionary<string, string> GetUserInfoParameter(bool is_auth = false)
        {
            // A new dictionary on every call, so a caller can add keys without touching other
            // requests.
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            dicParameter["uid"] = MCDataSave.Instance._Uid;
            // The language is always "cn".
            dicParameter["language"] = "cn";
            // Only UserAuthentication asks for the device fields.
            if (is_auth)
            {
                dicParameter["device_id"] = Tools.MCConstant.Instance._DeviceId;
                dicParameter["device_name"] = Tools.MCConstant.Instance._DeviceName;
                dicParameter["platform"] = Tools.MCConstant.Instance._PlatformVal;
                dicParameter["abi"] = Tools.MCConstant.Instance._Abi;
                dicParameter["version_code"] = Tools.MCConstant.Instance._CurrentVersionNumber;
                dicParameter["product_model"] = Tools.MCConstant.Instance._ProductModel;
            }
            return dicParameter;
        }
        /// <summary>
        /// 获取本地化参数
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetLocaleParameter()
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // Both branches set the same value, so the filter setting does not change the request.
            if (MCFilterManager.Instance.ChineseConvert.Equals(MCFilterManager.JianIndex))
            {
                dicParameter["language"] = "cn";
            }
            else
            {
                dicParameter["language"] = "cn";
            }
            return dicParameter;
        }
        /// <summary>
        /// 解析请求结果
        /// </summary>
        /// <param name="joResult"></param>
        /// <returns></returns>
        private MCServerResult ParseResult(JObject joResult)
        {
            // The non-generic result carries status fields only, with no obj.
            MCServerResult mcsrResult = new MCServerResult();
            ParseResult(joResult, mcsrResult);
            return mcsrResult;
        }
        
        private MCServerResult<T> ParseResult<T>(JObject joResult)
        {
            // Status parsing plus filling of obj through the data rules below.
            MCServerResult<T> mcsrResult = new MCServerResult<T>();
            ParseResult(joResult, mcsrResult);
            return mcsrResult;
        }

        private MCServerResult<T1,T2> ParseResult<T1,T2>(JObject joResult)
        {
            // The call below picks its overload from MCServerResult<T1,T2>'s type.
            MCServerResult<T1,T2> mcsrResult = new MCServerResult<T1,T2>();
            ParseResult(joResult, mcsrResult);
            return mcsrResult;
        }

        private void ParseResult(JObject joResult, MCServerResult mcsrResult)
        {
            // A null reply, or one with no "status" object, takes the failure branch.
            JObject joStatus = joResult == null ? null : joResult["status"] as JObject;
            if (joStatus == null)
            {
                // 请求失败或服务器没有应答
                mcsrResult.code = -1;
                // Both text fields get the same notice. isSucceed and attach are left as the new
                // result set them.
                mcsrResult.msg = mcsrResult.message = "服务器无应答";
                mcsrResult.result = "";
                return;
            }
            // The status code is cast straight to int.
            mcsrResult.code = (int)joStatus["code"];
            mcsrResult.msg = ((joStatus["text"] == null) ? "" : joStatus["text"].ToString());
            mcsrResult.message = ((joStatus["message"] == null) ? "" : joStatus["message"].ToString());
            // "result" is read from the top level, not from status.
            mcsrResult.result = ((joResult["result"] == null) ? "" : joResult["result"].ToString());
            // Only code 0 counts as success. Example: {"status":{"code":0,"text":"ok"}} gives code
            // 0, msg "ok", message "", result "" and isSucceed true.
            mcsrResult.isSucceed = mcsrResult.code == 0;
            // attach keeps the raw JSON token. Callers such as RunSucceedChatLog cast it
            // themselves.
            mcsrResult.attach = joResult["attach"];
        }

        /// <summary>
        /// 解析请求结果，data 放入 obj：有 parseResult 的类型由它解析（列表逐项），其他类型直接转换
        /// </summary>
        private void ParseResult<T>(JObject joResult, MCServerResult<T> mcsrResult)
        {
            // Status fields first, through the base result.
            ParseResult(joResult, (MCServerResult)mcsrResult);
            if (!mcsrResult.isSucceed)
            {
                // obj stays at its default on failure, so callers must check isSucceed before
                // reading it.
                return;
            }
            JToken jtData = joResult["data"];
            // Works out the type to parse: for List<MCMail> it is MCMail, and for MCGroup or
            // JObject it is the type itself.
            Type tpItem = typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(List<>) ? typeof(T).GetGenericArguments()[0] : typeof(T);
            // Looks for a parseResult method taking a JObject. Its presence decides which branch
            // fills obj.
            MethodInfo miParse = tpItem.GetMethod("parseResult", new Type[] { typeof(JObject) });
            if (miParse == null)
            {
                // No parser: data is converted directly. Example: T bool with data true gives
                // true, and missing or null data gives the default, false.
                mcsrResult.obj = (jtData == null || jtData.Type == JTokenType.Null) ? default(T) : jtData.ToObject<T>();
            }
            else if (tpItem == typeof(T))
            {
                // A parseable single type needs a public parameterless constructor for Activator.
                mcsrResult.obj = (T)Activator.CreateInstance(tpItem);
                // Hands it the whole reply, not just "data", so such types read from the top
                // level.
                miParse.Invoke(mcsrResult.obj, new object[] { joResult });
            }
            else
            {
                System.Collections.IList listObj = (System.Collections.IList)Activator.CreateInstance(typeof(T));
                // Only the JSON objects inside the data array are parsed. Other elements are
                // skipped, and missing or non-array data gives an empty list.
                foreach (JObject joItem in (jtData as JArray ?? new JArray()).OfType<JObject>())
                {
                    object objItem = Activator.CreateInstance(tpItem);
                    miParse.Invoke(objItem, new object[] { joItem });
                    listObj.Add(objItem);
                }
                // The filled list is cast back to T. Its length matches the number of object
                // entries in data.
                mcsrResult.obj = (T)listObj;
            }
        }
    }
}
