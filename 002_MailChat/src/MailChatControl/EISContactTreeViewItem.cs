/*
 * Models a node of a checkable contact tree. Each node owns a BindingList of children, keeps a
 * link to its parent and a depth one more than the parent's, and sorts its children with pinned
 * items first, then by sort code. A refresh runs between StartRefresh and EndRefresh: children
 * added in between are recorded in mNewChilds, and EndRefresh drops any child that was not
 * re-added. Check state moves both ways: clearing or checking pushes a state down the subtree,
 * while SetChecked recomputes a node from its children and then walks up to the root.
 */
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// Non-null only between StartRefresh and EndRefresh. It collects the children added or
        /// re-confirmed during a refresh, and EndRefresh keeps only those; subclasses append to it
        /// directly to keep an existing child.
        /// </summary>
        public List<EISContactTreeViewItem> mNewChilds;

        private bool mShowChecked;
        private MCCheckedState mCheckedState;

        public bool IsRefresh
        {
            get { return mIsRefresh; }
            set { mIsRefresh = value; }
        }

        /// <summary>
        /// 级别
        /// </summary>
        public int Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }

        /// <summary>
        /// 排序编码
        /// </summary>
        public int SortId
        {
            get { return mSortId; }
            set { mSortId = value; }
        }

        /// <summary>
        /// 顶级
        /// </summary>
        public int IsTop
        {
            get { return mIsTop; }
            set { mIsTop = value; }
        }

        public bool IsLeader
        {
            get { return mIsLeader; }
            set { mIsLeader = value; }
        }

        /// <summary>
        /// 所属领导部门
        /// </summary>
        public string SuperiorDepartment
        {
            get { return mSuperiorDepartment; }
            set { mSuperiorDepartment = value; }
        }

        /// <summary>
        /// 父级
        /// </summary>
        public EISContactTreeViewItem Parent
        {
            get { return mParent; }
            set { mParent = value; }
        }

        /// <summary>
        /// 子项
        /// </summary>
        public BindingList<EISContactTreeViewItem> Childs
        {
            get { return mChilds; }
            set { mChilds = value; }
        }

        /// <summary>
        /// 子级数量
        /// </summary>
        public int ChildCount
        {
            get { return mChilds == null ? 0 : mChilds.Count; }
        }

        public void StartRefresh()
        {
            mIsRefresh = true;
            // A fresh list for each refresh, so children confirmed in an earlier refresh do not
            // count for this one.
            mNewChilds = new List<EISContactTreeViewItem>();
        }

        /// <summary>
        /// 加上子项
        /// </summary>
        /// <param name="ctviChild"></param>
        public void AddChild(EISContactTreeViewItem ctviChild)
        {
            if (mChilds == null)
            {
                mChilds = new BindingList<EISContactTreeViewItem>();
            }
            // A node has one parent at a time. It is first detached from its old list, so
            // re-adding it under the same parent moves it to the end rather than listing it twice.
            if (ctviChild.Parent != null)
            {
                ctviChild.Parent.RemoveChild(ctviChild);
            }
            ctviChild.Parent = this;
            // Depth and checkbox visibility are copied once, when the child is attached. Later
            // changes to this node's Level or ShowChecked do not reach children that are already
            // attached.
            ctviChild.Level = mLevel + 1;
            ctviChild.ShowChecked = mShowChecked;
            mChilds.Add(ctviChild);
            // During a refresh this marks the child as still present, so EndRefresh keeps it.
            if (mNewChilds != null)
            {
                mNewChilds.Add(ctviChild);
            }
        }

        /// <summary>
        /// 移出子级
        /// </summary>
        /// <param name="ctviChild"></param>
        public void RemoveChild(EISContactTreeViewItem ctviChild)
        {
            // Parent is cleared only when the child really was in this list, so removing a node
            // that belongs elsewhere leaves its own parent link intact.
            if (mChilds != null && mChilds.Remove(ctviChild))
            {
                ctviChild.Parent = null;
            }
        }

        /// <summary>
        /// 按排序编码（置顶在前）整理子项
        /// </summary>
        public virtual void HandleFrame()
        {
            if (mChilds == null) return;
            // Pinned items come first, then ascending sort code; OrderBy is stable, so equal keys
            // keep their order. Example: (IsTop 0, SortId 2), (1, 5), (0, 1) becomes (1, 5), (0,
            // 1), (0, 2).
            List<EISContactTreeViewItem> listChild = mChilds.OrderByDescending(c => c.IsTop).ThenBy(c => c.SortId).ToList();
            // Change events are muted while the list is cleared and refilled. Bound views then see
            // a single reset from ResetBindings instead of one event per item.
            mChilds.RaiseListChangedEvents = false;
            mChilds.Clear();
            listChild.ForEach(mChilds.Add);
            mChilds.RaiseListChangedEvents = true;
            mChilds.ResetBindings();
        }

        /// <summary>
        /// 结束刷新：去掉本次刷新没有再加入的子项
        /// </summary>
        public virtual void EndRefresh()
        {
            if (mNewChilds != null && mChilds != null)
            {
                // ToList takes a snapshot because RemoveChild changes mChilds inside the loop. If
                // StartRefresh was not called, mNewChilds is null and nothing is removed, but the
                // children are still sorted.
                foreach (EISContactTreeViewItem ctviOld in mChilds.Where(c => !mNewChilds.Contains(c)).ToList())
                {
                    RemoveChild(ctviOld);
                }
            }
            mNewChilds = null;
            mIsRefresh = false;
            HandleFrame();
        }

        public bool ShowChecked
        {
            get { return mShowChecked; }
            set { mShowChecked = value; }
        }

        public void SetShowChecked()
        {
            ShowChecked = true;
            ForChilds(c => c.SetShowChecked());
        }

        public void SetUnshowChecked()
        {
            ShowChecked = false;
            ForChilds(c => c.SetUnshowChecked());
        }

        private void ForChilds(System.Action<EISContactTreeViewItem> actChild)
        {
            if (mChilds != null)
            {
                foreach (EISContactTreeViewItem ctviChild in mChilds)
                {
                    actChild(ctviChild);
                }
            }
        }

        public MCCheckedState CheckedState
        {
            get { return mCheckedState; }
            // IsChecked is derived from this state, so when RefreshProperty reports a change, a
            // change of IsChecked is announced as well.
            set { if (RefreshProperty("CheckedState", ref mCheckedState, value)) OnPropertyChanged("IsChecked"); }
        }

        /// <summary>
        /// 已选中
        /// </summary>
        public bool IsChecked
        {
            get { return mCheckedState == MCCheckedState.Checked; }
        }

        public bool IsAllchecked
        {
            // False for a node without children, so an empty group never counts as fully checked.
            get { return ChildCount > 0 && mChilds.All(c => c.IsChecked); }
        }

        /// <summary>
        /// Clears the whole subtree first, so only the listed mails end up checked. Each of them is
        /// then checked and its ancestors are recomputed.
        /// </summary>
        public virtual void SetDefaultChecked(List<MCMail> listDefaultChecked)
        {
            SetClearChecked();
            CheckedMail(listDefaultChecked);
        }

        public void SetClearChecked()
        {
            CheckedState = MCCheckedState.UnChecked;
            ForChilds(c => c.SetClearChecked());
        }

        /// <summary>
        /// 按子项刷新勾选状态，并通知上级
        /// </summary>
        public void SetChecked()
        {
            // Recomputes this node from its children, then repeats at each ancestor up to the
            // root, so one leaf change reaches the whole chain.
            RefreshChecked();
            if (mParent != null)
            {
                mParent.SetChecked();
            }
        }

        private void RefreshChecked()
        {
            // Leaves keep the state set on them directly; only nodes with children derive theirs.
            if (ChildCount == 0) return;
            // Example: children Checked, Partly and UnChecked give Partly. All Checked gives
            // Checked, and all UnChecked gives UnChecked. A single Partly child is enough to make
            // this node Partly.
            if (IsAllchecked)
                CheckedState = MCCheckedState.Checked;
            else if (mChilds.Any(c => c.CheckedState != MCCheckedState.UnChecked))
                CheckedState = MCCheckedState.Partly;
            else
                CheckedState = MCCheckedState.UnChecked;
        }

        #region 相关方法

        public virtual void CheckedMail(List<MCMail> listMail)
        {
            listMail.ForEach(CheckedMail);
        }

        public virtual void CheckedMail(MCMail mcmMail)
        {
            SetStaffChecked(mcmMail, MCCheckedState.Checked);
        }

        public virtual void UncheckedMail(List<MCMail> listMail)
        {
            listMail.ForEach(UncheckedMail);
        }

        public virtual void UncheckedMail(MCMail mcmMail)
        {
            SetStaffChecked(mcmMail, MCCheckedState.UnChecked);
        }

        private void SetStaffChecked(MCMail mcmMail, MCCheckedState csState)
        {
            // The search starts at this node, so only mails in this subtree are affected; a mail
            // that is not found is ignored.
            EISContactTreeViewItem ctviStaff = GetStaff(mcmMail);
            if (ctviStaff != null)
            {
                ctviStaff.CheckedState = csState;
                if (ctviStaff.Parent != null) ctviStaff.Parent.SetChecked();
            }
        }

        /// <summary>
        /// 树中该邮箱的职员
        /// </summary>
        public virtual MCStaff GetStaff(MCMail mcmMail)
        {
            MCStaff mcsStaff = this as MCStaff;
            // Mail objects are compared with ==. Select is lazy, so the search stops at the first
            // child subtree that yields a match, in child order.
            if (mcsStaff != null && mcsStaff.Mail == mcmMail) return mcsStaff;
            if (mChilds == null) return null;
            return mChilds.Select(c => c.GetStaff(mcmMail)).FirstOrDefault(c => c != null);
        }

        #endregion

        public void UnCheckAll()
        {
            // Clears the subtree, then recomputes the ancestors so their Partly or Checked state
            // reflects the change.
            SetClearChecked();
            if (mParent != null) mParent.SetChecked();
        }

        /// <summary>
        /// 全部选中
        /// </summary>
        public void CheckAll()
        {
            CheckedState = MCCheckedState.Checked;
            // Each child's CheckAll also recomputes this node through its parent link. Ancestors
            // are therefore recalculated once per child as well as once here.
            ForChilds(c => c.CheckAll());
            if (mParent != null) mParent.SetChecked();
        }

        #region 界面使用的成员

        /// <summary>
        /// 子项（同 Childs）
        /// </summary>
        public BindingList<EISContactTreeViewItem> Items
        {
            // When there are no children, a new empty list is returned and not stored, so it is
            // not connected to this node.
            get { return mChilds ?? new BindingList<EISContactTreeViewItem>(); }
        }

        public BindingList<EISContactTreeViewItem> children
        {
            // Unlike Items, returns null when the node has no children.
            get { return mChilds; }
        }

        /// <summary>
        /// 树节点类型
        /// </summary>
        public EISTVIType EISTVIType { get; set; }

        /// <summary>
        /// A–Z 索引字母
        /// </summary>
        public string TreeItemAZ { get; set; }

        /// <summary>
        /// 勾选状态（同 CheckedState）
        /// </summary>
        public MCCheckedState CheckType
        {
            get { return CheckedState; }
        }

        /// <summary>
        /// 附加数据（群的成员数等）
        /// </summary>
        public object TempCustomProperty { get; set; }

        public const string IsSelectedProperty = "IsSelected";

        private bool mIsSelected;

        public bool IsSelected
        {
            get { return mIsSelected; }
            set { RefreshProperty(IsSelectedProperty, ref mIsSelected, value); }
        }

        /// <summary>
        /// 按属性名设置值
        /// </summary>
        public void SetValue(string strProperty, object objValue)
        {
            // Only IsSelected is handled, and any other name is ignored. The value is cast to
            // bool, so it must be a boolean.
            if (strProperty == IsSelectedProperty)
            {
                IsSelected = (bool)objValue;
            }
        }

        #endregion
    }

    /// <summary>
    /// EIS树节点类型
    /// </summary>
    public enum EISTVIType
    {
        Contact,
        Newbody,
        Favourate,
    }
}
