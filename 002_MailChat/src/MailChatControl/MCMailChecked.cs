/*
 * Tracks, in one shared instance, which mailboxes are ticked during a start-chat selection, up to
 * MaxCount entries. StartChecked seeds the selection with default mailboxes, which UncheckedMail
 * will not remove until StopChecked clears everything. CheckedMail adds entries and raises
 * CheckedMailToMax when the limit blocks an add. SwitchMail records the checked instance that
 * matches an address, so unchecking a different object with the same address removes the stored
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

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
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MCMailChecked();
                        }
                    }
                }
                return mInstance;
            }
        }
        private MCMailChecked()
        {
            mAllCheckedMail = new BindingList<MCMail>();
            mDefaultCheckedMail = new List<MCMail>();
        }
        #endregion

        #region 属性
        private bool mIsChecked;
        public bool IsChecked
        {
            get
            {
                return mIsChecked;
            }
            private set
            {
                this.RefreshProperty("IsChecked", ref mIsChecked, value);
            }
        }

        /// <summary>
        /// A public field; lowering it does not untick existing entries, it only blocks later adds.
        /// </summary>
        public  int MaxCount = 20;
        /// <summary>
        /// 存储当前所有勾选的邮件
        /// </summary>
        private BindingList<MCMail> mAllCheckedMail;
        public BindingList<MCMail> AllCheckedMail
        {
            get
            {
                return mAllCheckedMail;
            }
            set
            {
                mAllCheckedMail = value;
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
                return mDefaultCheckedMail;
            }
            set
            {
                mDefaultCheckedMail = value;
            }
        }
       
        #endregion

        #region 方法
        public event EventHandler CheckedMailToMax;

        public void OnCheckedMailToMax()
        {
            if (CheckedMailToMax != null)
            {
                CheckedMailToMax(this, EventArgs.Empty);
            }
        }
        public string GetCheckedMailName()
        {
            // Display names in check order, joined by "、".
            return string.Join("、", mAllCheckedMail.Select(m => MCMailParse.GetMailName(m)));
        }
        /// <summary>
        /// 启动开启聊天
        /// </summary>
        public void StartChecked(List<MCMail> listDefaultChecked)
        {
            // The caller's list is copied, and null becomes an empty list.
            mDefaultCheckedMail = new List<MCMail>(listDefaultChecked ?? new List<MCMail>());
            mAllCheckedMail.Clear();
            // Stops at the first refusal: with 25 defaults, 20 are checked, the event fires once,
            // and the other 5 stay in the default list without being ticked.
            CheckedMail(mDefaultCheckedMail);
            IsChecked = true;
        }
        /// <summary>
        /// 结束开启聊天
        /// </summary>
        public void StopChecked()
        {
            foreach (MCMail mcmMail in mAllCheckedMail)
            {
                // IsCheck is reset before clearing, so bound items do not stay ticked.
                mcmMail.IsCheck = false;
            }
            mAllCheckedMail.Clear();
            mDefaultCheckedMail.Clear();
            IsChecked = false;
        }

        /// <summary>
        /// 转换当前编辑邮箱，保证当前勾选和取消勾选是同一邮箱
        /// </summary>
        public void SwitchMail(MCMail mcmMail)
        {
            // Prefers the instance already checked with the same Mail address, and falls back to
            // the one passed in.
            mSwitchMail = mAllCheckedMail.FirstOrDefault(m => m.Mail == mcmMail.Mail) ?? mcmMail;
        }
        private MCMail mSwitchMail;

        public void CheckedMail(List<MCMail> listMail)
        {
            foreach (MCMail mcmMail in listMail)
            {
                if (!CheckedMail(mcmMail)) break;
            }
        }
        /// <summary>
        /// 勾选邮箱；已到最多人数时不勾选并触发 CheckedMailToMax
        /// </summary>
        public bool CheckedMail(MCMail mcmMail)
        {
            // An entry already present counts as success, so it is not added twice and does not
            // trigger the limit.
            if (mAllCheckedMail.Contains(mcmMail)) return true;
            if (mAllCheckedMail.Count >= MaxCount)
            {
                OnCheckedMailToMax();
                return false;
            }
            mcmMail.IsCheck = true;
            mAllCheckedMail.Add(mcmMail);
            return true;
        }
        /// <summary>
        /// 取消勾选；开始时已勾选的邮箱不能取消
        /// </summary>
        public void UncheckedMail(MCMail mcmMail)
        {
            // Swaps in the stored switch instance when the address matches, so Remove targets the
            // object that is actually in the list.
            if (mSwitchMail != null && mSwitchMail.Mail == mcmMail.Mail) mcmMail = mSwitchMail;
            // Defaults stay checked until StopChecked.
            if (mDefaultCheckedMail.Contains(mcmMail)) return;
            mcmMail.IsCheck = false;
            mAllCheckedMail.Remove(mcmMail);
        }
        public void UncheckedMail(List<MCMail> listMail)
        {
            listMail.ForEach(UncheckedMail);
        }
        #endregion
    }
}
