using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MailChatControl
{
    public class MCMailChecked : NotifyPropertyClass 
    {
        #region 单例

        private static MCMailChecked mInstance;
        private static object mInstanceLockObject;
        static MCMailChecked()
        {
            mInstanceLockObject = new object();
        }
        public static MCMailChecked Instance
        {
            get
            {
                return null;
            }
        }
        private MCMailChecked()
        {
        }
        #endregion

        #region 属性
        private bool mIsChecked;
        public bool IsChecked
        {
            get
            {
                return true;
            }
            private set
            {
            }
        }

        public  int MaxCount = 20;
        /// <summary>
        /// 存储当前所有勾选的邮件
        /// </summary>
        private BindingList<MCMail> mAllCheckedMail;
        public BindingList<MCMail> AllCheckedMail
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        /// <summary>
        /// 存储初始之前已经勾选上的邮件，一旦勾选，就会出现在其中
        /// 并且不会自动删除，直到取消开启聊天状态
        /// </summary>
        private List<MCMail> mDefaultCheckedMail;
        public List<MCMail> DefaultCheckedMail
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
       
        #endregion

        #region 方法
        public event EventHandler CheckedMailToMax;

        public void OnCheckedMailToMax()
        {
        }
        public string GetCheckedMailName()
        {
            return null;
        }
        /// <summary>
        /// 启动开启聊天
        /// </summary>
        public void StartChecked(List<MCMail> listDefaultChecked)
        {
        }
        /// <summary>
        /// 结束开启聊天
        /// </summary>
        public void StopChecked()
        {
        }

        /// <summary>
        /// 转换当前编辑邮箱，保证当前勾选和取消勾选是同一邮箱
        /// </summary>
        public void SwitchMail(MCMail mcmMail)
        {
        }

        public void CheckedMail(List<MCMail> listMail)
        {
        }
        public bool CheckedMail(MCMail mcmMail)
        {
            return true;
        }
        public void UncheckedMail(MCMail mcmMail)
        {
        }
        public void UncheckedMail(List<MCMail> listMail)
        {
        }
        #endregion
    }
}
