using System.Collections.Generic;
using System.Web;

namespace MailChatControl
{
    public class PersonalContactTreeViewItem : EISContactTreeViewItem
    {
        public override void SetDefaultChecked(List<MCMail> listDefaultChecked)
        {}

        private void RefreshChecked()
        {}

        #region 相关方法

        public override void CheckedMail(List<MCMail> listMail)
        {
        }

        public override void CheckedMail(MCMail mcmMail)
        {
        }

        public override void UncheckedMail(List<MCMail> listMail)
        {
        }

        public override void UncheckedMail(MCMail mcmMail)
        {
        }

        public MCContact GetStaff2(MCMail mcmMail)
        {
            return null;
        }

        #endregion

        public override void EndRefresh()
        {
        }

        public override void HandleFrame()
        {
        }
    }
}
