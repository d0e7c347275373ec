using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// EIS联系人TreeViewItem
    /// </summary>
    public class EISContactTreeViewItem : NotifyPropertyClass
    {
        private bool mIsRefresh;
        private int mLevel;
        private int mSortId;
        private int mIsTop;
        private bool mIsLeader;
        private string mSuperiorDepartment;
        private EISContactTreeViewItem mParent;
        private BindingList<EISContactTreeViewItem> mChilds;
        public List<EISContactTreeViewItem> mNewChilds;

        private bool mShowChecked;
        private MCCheckedState mCheckedState;

        public bool IsRefresh
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// 级别
        /// </summary>
        public int Level
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 排序编码
        /// </summary>
        public int SortId
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 顶级
        /// </summary>
        public int IsTop
        {
            get { return 0; }
            set { }
        }

        public bool IsLeader
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// 所属领导部门
        /// </summary>
        public string SuperiorDepartment
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 父级
        /// </summary>
        public EISContactTreeViewItem Parent
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 子项
        /// </summary>
        public BindingList<EISContactTreeViewItem> Childs
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 子级数量
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public void StartRefresh()
        { }

        /// <summary>
        /// 加上子项
        /// </summary>
        /// <param name="ctviChild"></param>
        public void AddChild(EISContactTreeViewItem ctviChild)
        { }

        /// <summary>
        /// 移出子级
        /// </summary>
        /// <param name="ctviChild"></param>
        public void RemoveChild(EISContactTreeViewItem ctviChild)
        { }

        public virtual void HandleFrame()
        { }

        public virtual void EndRefresh()
        { }

        public bool ShowChecked
        {
            get { return false; }
            set { }
        }

        public void SetShowChecked()
        { }

        public void SetUnshowChecked()
        { }

        public MCCheckedState CheckedState
        {
            get { return MCCheckedState.UnChecked; }
            set { }
        }

        /// <summary>
        /// 已选中
        /// </summary>
        public bool IsChecked
        {
            get { return false; }
        }

        public bool IsAllchecked
        {
            get { return false; }
        }

        public virtual void SetDefaultChecked(List<MCMail> listDefaultChecked)
        { }

        public void SetClearChecked()
        { }

        public void SetChecked()
        { }

        private void RefreshChecked()
        { }

        #region 相关方法

        public virtual void CheckedMail(List<MCMail> listMail)
        { }

        public virtual void CheckedMail(MCMail mcmMail)
        { }

        public virtual void UncheckedMail(List<MCMail> listMail)
        { }

        public virtual void UncheckedMail(MCMail mcmMail)
        { }

        public virtual MCStaff GetStaff(MCMail mcmMail)
        {
            return null;
        }

        #endregion

        public void UnCheckAll()
        { }

        /// <summary>
        /// 全部选中
        /// </summary>
        public void CheckAll()
        {}
    }
}
