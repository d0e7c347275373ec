/*
 * Sizes the image area of a link message. SetNewDataContext caps the grid at fractions of the work
 * area width. When those caps differ from the cached ones, it runs RefreshDataContext, which
 * applies the link image's size to the grid if that size exceeds a cap. The cached caps let a
 * rebind with an unchanged work area skip the refresh.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// LinkMessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class LinkMessageControl : UserControlMC
    {
        private MCMessageLink mMessage;

        /// <summary>
        /// Starts at 0, so the first SetNewDataContext always sees a change and runs the refresh
        /// whenever the work area width is positive.
        /// </summary>
        private double mMaxWidth = 0d;

        private double mMaxHeight = 0d;

        public LinkMessageControl()
        {
            InitializeComponent();
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        protected override void RemoveOldDataContext(object objOld)
        {
        }

        protected override void SetNewDataContext()
        {
            mMessage = (MCMessageLink)this.DataContext;
            // Both caps come from the work area width. For example, a width of 1920 gives MaxWidth
            // 384 and MaxHeight 96.
            gdImage.MaxWidth = SystemParameters.WorkArea.Width / 5;
            gdImage.MaxHeight = SystemParameters.WorkArea.Width / 20;

            if (mMaxWidth != gdImage.MaxWidth || mMaxHeight != gdImage.MaxHeight)
            {
                mMaxWidth = gdImage.MaxWidth;
                mMaxHeight = gdImage.MaxHeight;
                RefreshDataContext();
            }
        }
        protected override void RefreshDataContext()
        {
            if (mMaxWidth != gdImage.MaxWidth && mMaxHeight != gdImage.MaxHeight)
            {
                if (gdImage.MaxWidth > SystemParameters.WorkArea.Width / 5)
                {
                    gdImage.MaxWidth = SystemParameters.WorkArea.Width / 5;
                }

                if (gdImage.MaxHeight > SystemParameters.WorkArea.Height / 20)
                {
                    gdImage.MaxHeight = SystemParameters.WorkArea.Width / 20;
                }
            }

            // Both start at 0, so when LinkImage is null the size check below fails and the grid
            // size is left alone.
            double dWidth = 0;
            double dHeight = 0;

            if (mMessage.LinkImage != null)
            {
                if (dWidth < mMessage.LinkImage.Width)
                {
                    dWidth = mMessage.LinkImage.Width;
                }

                if (dHeight < mMessage.LinkImage.Height)
                {
                    dHeight = mMessage.LinkImage.Height;
                }
            }

            // Only an image larger than a cap in either dimension sets an explicit size. In WPF
            // layout MaxWidth and MaxHeight still win, so the rendered size stays clamped.
            if (dWidth > gdImage.MaxWidth || dHeight > gdImage.MaxHeight)
            {
                gdImage.Width = dWidth;
                gdImage.Height = dHeight;
            }
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Routes a click on the text block to the same handler as a click on the control
            // itself.
            UserControl_MouseLeftButtonDown(sender, e);
        }
    }
}
