using System;
using System.Collections.Generic;
using System.Threading;
using MailChatControl;
using Newtonsoft.Json.Linq;

namespace MailTalk.Login
{
    /// <summary>
    /// 一次登录：异步验证用户名与密码并取结果，PC 登录，取绑定的邮箱；
    /// 成功后 uid 保存在 MCDataSave，账号保存到本地登录列表。结束时在调用 Login 的线程上引发 LgoinEnd
    /// </summary>
    public class LoginOAInstance
    {
        public event EventHandler LgoinEnd;

        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// 要求登录的OA消息，有时只用OA验证
        /// </summary>
        public MCMessageOA OA { get; set; }

        public bool Success { get; private set; }
        /// <summary>
        /// 服务器有应答后的账号，没有应答时为 null
        /// </summary>
        public Account Account { get; private set; }
        /// <summary>
        /// 登录成功后的令牌（uid）
        /// </summary>
        public string Token { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }

        public void Login()
        {
            SynchronizationContext scCaller = SynchronizationContext.Current;
            Thread thread = new Thread(() =>
            {
                RunLogin();
                if (scCaller != null)
                    scCaller.Post(state => OnLgoinEnd(), null);
                else
                    OnLgoinEnd();
            });
            thread.Name = "LoginOAInstance.Login";
            thread.IsBackground = true;
            thread.Start();
        }

        private void OnLgoinEnd()
        {
            LgoinEnd?.Invoke(this, EventArgs.Empty);
        }

        private void RunLogin()
        {
            try
            {
                MCServerResult mcsrVerify = MCServer.Instance.AsyncUserVerifyOffice(UserName, Password, OA != null);
                if (!SetError(mcsrVerify))
                {
                    return;
                }
                Account = new Account();
                Account.UserName = UserName;
                Account.AppPassword = Password;
                MCServerResult<JObject> mcsrCheck = MCServer.Instance.CheckAsyncResult(mcsrVerify.attach.ToString());
                if (!SetError(mcsrCheck) || (string)mcsrCheck.attach != "succeed")
                {
                    return;
                }
                Account.Uid = (string)mcsrCheck.obj["uid"];
                global::Tools.MCDataSave.Instance._Uid = Account.Uid;
                ElectronicID.EID = UserName;
                if (!SetError(MCServer.Instance.UserPCLogin(UserName)))
                {
                    return;
                }
                MCServerResult<List<MCMail>> mcsrMails = MCServer.Instance.UserEmail();
                if (!SetError(mcsrMails))
                {
                    return;
                }
                Account.Mails = mcsrMails.obj;
                DataManager.Instance.MMail = MCMail.CreatMCMail(UserName);
                MCLogin mclLogin = new MCLogin();
                mclLogin.Mail = DataManager.Instance.MMail;
                mclLogin.LastTime = DateTimeHelper.Instance.getCurrentTimestampSceond();
                mclLogin.RunRefreshDatabase();
                Token = Account.Uid;
                PelteRo.RIMLogic.Instance.Login(UserName, UserName, Password, Token, ulong.Parse((string)mcsrCheck.obj["rights"] ?? "0"));
                Success = true;
                MCGroupManage.Instance.RefreshAllGroups();
                MCMqttManage.Instance.Start();
                MCOSSManaage.Instance.RefreshOSSClient();
            }
            catch (Exception exception)
            {
                ErrorCode = -1;
                ErrorMessage = exception.Message;
                global::Tools.Log.Error("LoginOAInstance.Login: " + exception);
            }
        }

        /// <summary>
        /// 记下失败的结果；成功时返回 true
        /// </summary>
        private bool SetError(MCServerResult mcsrResult)
        {
            ErrorCode = mcsrResult.code;
            ErrorMessage = mcsrResult.msg;
            return mcsrResult.isSucceed;
        }
    }
}
