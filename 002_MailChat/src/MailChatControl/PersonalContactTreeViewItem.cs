/*
 * Adapts the contact tree to the personal address book, where the leaves are MCContact nodes
 * rather than staff. The check and uncheck methods find a contact by mail with GetStaff2, then
 * recompute its ancestors through the inherited SetChecked. Refreshing and sorting are left to the
 * base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MailChatControl
{
    public class PersonalContactTreeViewItem : EISContactTreeViewItem
    {
        public override void SetDefaultChecked(List<MCMail> listDefaultChecked)
        {
            SetClearChecked();
            CheckedMail(listDefaultChecked);
        }

        private void RefreshChecked()
        {}

        #region 相关方法

        public override void CheckedMail(List<MCMail> listMail)
        {
            listMail.ForEach(CheckedMail);
        }

        public override void CheckedMail(MCMail mcmMail)
        {
            SetContactChecked(mcmMail, MCCheckedState.Checked);
        }

        public override void UncheckedMail(List<MCMail> listMail)
        {
            listMail.ForEach(UncheckedMail);
        }

        public override void UncheckedMail(MCMail mcmMail)
        {
            SetContactChecked(mcmMail, MCCheckedState.UnChecked);
        }

        private void SetContactChecked(MCMail mcmMail, MCCheckedState csState)
        {
            MCContact mccContact = GetStaff2(mcmMail);
            if (mccContact != null)
            {
                mccContact.CheckedState = csState;
                // Only the contact's own parent chain is recomputed, starting at its group.
                if (mccContact.Parent != null) mccContact.Parent.SetChecked();
            }
        }

        /// <summary>
        /// 该邮箱在本项之下的联系人
        /// </summary>
        public MCContact GetStaff2(MCMail mcmMail)
        {
            // Depth-first from this node; only children that are personal-contact nodes are
            // searched, and the first match in child order is returned.
            MCContact mccContact = this as MCContact;
            if (mccContact != null && mccContact.Mail == mcmMail) return mccContact;
            if (Childs == null) return null;
            return Childs.OfType<PersonalContactTreeViewItem>().Select(c => c.GetStaff2(mcmMail)).FirstOrDefault(c => c != null);
        }

        #endregion

        public override void EndRefresh()
        {
            base.EndRefresh();
        }

        public override void HandleFrame()
        {
            base.HandleFrame();
        }
    }
}
