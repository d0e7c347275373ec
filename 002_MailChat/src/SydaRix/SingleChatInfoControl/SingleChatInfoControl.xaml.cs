/*
 * Shows one mail's items in the wpMaillInfo panel and closes itself when the left mouse button is
 * released on it. When the data context is replaced, the tracked mail's PropertyChanged handler is
 * detached and the panel emptied. Any change on that mail refreshes the panel, which clears it and
 * resets its size from the stored item and border dimensions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydaRix
{
    public partial class SingleChatInfoControl : UserControlMC
    {
        #region 字段

        /// <summary>
        /// Mail whose PropertyChanged this control listens to; ClearMail detaches the handler and
        /// resets it to null.
        /// </summary>
        private MailChatControl.MCMail mMail;

        /// <summary>  
        /// 最小间隔距离  
        /// </summary>  
        private double mMinInterval;
        /// <summary>  
        /// 左右邮件头像折叠间隔  
        /// </summary>  
        private double mWarpLeftRightInterval;
        /// <summary>  
        /// 上下邮件头像折叠间隔  
        /// </summary>  
        private double mWarpTopBottomInterval;
        /// <summary>  
        /// 行间距  
        /// </summary>  
        private double mRowInterval;
        /// <summary>  
        /// 附件面板单个条目的宽度  
        /// </summary>  
        private double mMailSimpleInfoWidth;
        /// <summary>  
        /// 附件面板单个条目的高度  
        /// </summary>  
        private double mMailSimpleInfoHeight;
        /// <summary>  
        /// 邮件附件窗口边框高度  
        /// </summary>  
        private double mBordreHeight;


        #endregion

        public SingleChatInfoControl()
        {
            Initializedt("SingleChatInfo/Assembly");

            this.InitializeComponent();
        }

        private void ClearMail()
        {
            // The null check lets ClearMail run safely before any mail is tracked or twice in a
            // row.
            if (this.mMail != null)
            {
                this.mMail.PropertyChanged -= Mail_PropertyChanged;
            }
            this.mMail = null;
            // Emptying the panel ensures no item from the previous mail stays visible under a new
            // data context.
            this.wpMaillInfo.Children.Clear();
        }

        protected override void RefreshDataContext()
        {
            this.wpMaillInfo.Children.Clear();

            // Width fits one item, and height is capped at one item plus the border; for example,
            // an item height of 60 and a border of 8 give a MaxHeight of 68.
            this.wpMaillInfo.Width = this.mMailSimpleInfoWidth;
            this.wpMaillInfo.MaxHeight = this.mMailSimpleInfoHeight + this.mBordreHeight;
        }

        /// <summary>
        /// 添加好友按钮
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
        }


        private void MsicCountrol_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Mail_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every property change, whatever its name, triggers a full refresh that clears the
            // panel.
            this.RefreshDataContext();
        }

        protected override void RemoveOldDataContext(object objOld)
        {
            // Runs when the data context is replaced, releasing the old mail before any new one is
            // set.
            this.ClearMail();
        }

        protected override void SetNewDataContext()
        {
        }
    }
}
