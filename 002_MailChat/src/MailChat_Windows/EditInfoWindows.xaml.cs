/*
 * Shows a modal dialog for editing one text value and reports whether the user confirmed it.
 * ShowEditInfoWindow sets up a new window's title, width and text box, blocks in ShowDialog, then
 * hands back the box's text and the success flag, which only the OK button sets.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;
namespace MailChat
{
    /// <summary>
    /// EditInfoWindows.xaml 的交互逻辑
    /// </summary>
    public partial class EditInfoWindows : WindowMC
    {
        /// <summary>
        /// Set true only by btnOk_Click; closing or cancelling leaves it false.
        /// </summary>
        private bool mSucceed = false;
        private string mOldText = null;
        public EditInfoWindows()
        {
            InitializeComponent();
        }
        //初始化
        public static bool ShowEditInfoWindow(string strTitle, string strValue, int intMaxLength, int inHeight, bool blnReturn, out string strText)
        {
            EditInfoWindows m_Edit = new EditInfoWindows();
            m_Edit.lblTitle.Text = strTitle;
            // Titles over four characters widen the window by 15 units per extra character, e.g. a
            // 6-character title gives 420+2*15=450.
            if(strTitle.Length>4)
                    m_Edit.Width = 420+(strTitle.Length-4)*15;
            m_Edit.tbGroupName.MaxLength = intMaxLength;
            m_Edit.tbGroupName.Height = inHeight;
            m_Edit.mOldText = "";
            m_Edit.tbGroupName.Text = strValue;
            m_Edit.tbGroupName.AcceptsReturn = blnReturn;
            // Places the caret after the last character with nothing selected.
            m_Edit.tbGroupName.Select(m_Edit.tbGroupName.Text.Length, 0);
            m_Edit.ShowDialog();
            // The text is returned even after cancel, so callers must check the result first.
            strText = m_Edit.tbGroupName.Text;
            return m_Edit.mSucceed;
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.WindowResult = false;
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
                mSucceed = true;
            this.WindowResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.WindowResult = false;
            this.Close();
        }

        private void tbGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            lblTextCount.Text = tbGroupName.Text.Length + "/" + tbGroupName.MaxLength;
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            tbGroupName.Focus();
            e.Handled = true;
        }
    }
}
