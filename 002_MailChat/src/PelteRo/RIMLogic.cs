using System;
using Tools;

namespace PelteRo
{
    /// <summary>
    /// 当前登录：用户、令牌与功能权限（登录成功后由登录设置）
    /// </summary>
    public class RIMLogic
    {
        public static RIMLogic Instance { get; } = new RIMLogic();

        private string mLoginName;
        private string mAppUserName;
        private string mAppUserPassword;
        private string mAppUserToken;
        private ulong mRights;

        public event EventHandler<EventArgs<LoginOutError>> OnLoginOut;

        /// <summary>
        /// 登录成功：登录名、邮箱、密码、令牌与服务器给出的功能权限位
        /// </summary>
        public void Login(string strLoginName, string strAppUserName, string strPassword, string strToken, ulong ulRights)
        {
            mLoginName = strLoginName;
            mAppUserName = strAppUserName;
            mAppUserPassword = strPassword;
            mAppUserToken = strToken;
            mRights = ulRights;
        }

        /// <summary>
        /// 退出登录：清除登录与权限
        /// </summary>
        public void LoginOut(LoginOutError error)
        {
            Login(null, null, null, null, 0);
            OnLoginOut?.Invoke(this, new EventArgs<LoginOutError>(error));
        }

        /// <summary>
        /// 是否拥有功能权限（权限位须全部拥有）
        /// </summary>
        public bool RightLogic(ulong ulRight)
        {
            return (mRights & ulRight) == ulRight;
        }

        public string GetLoginName()
        {
            return mLoginName;
        }

        public string GetAppUserName()
        {
            return mAppUserName;
        }

        public string GetAppUserPassword()
        {
            return mAppUserPassword;
        }

        public string GetAppUserToken()
        {
            return mAppUserToken;
        }
    }
}
