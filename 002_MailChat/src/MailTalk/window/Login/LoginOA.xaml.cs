using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MailChatControl;
using MailTalk.Login;
using MailTalk.Tools;
namespace MailChat
{
    /// <summary>
    /// LoginOA.xaml 的交互逻辑
    /// </summary>
    public partial class LoginOA
    {
        MCMessageOA mOA = null;
        public MCMessageOA OA
        {
            get { return mOA; }
            set { mOA = value; }
        }
        static LoginOA mShowWindow;
        FrameworkElement mPasswordHint;
        private LoginOA()
        {
            InitializeComponent();            
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            mShowWindow = null;
        }
        public static void ShowLogin(MCMessageOA mcmoaOA)
        {
            if (mShowWindow == null)
            {
                mShowWindow = new LoginOA();
                mShowWindow.Owner = Application.Current.MainWindow;
                mShowWindow.InitPosition(160); //因为左右拖动窗口要放到最左边高度设置的，所以这边初始化一下位置
                mShowWindow.Show();
            }
            mShowWindow.OA = mcmoaOA;
            double dpix = System.Windows.SystemParameters.PrimaryScreenWidth;
            double dpiy = System.Windows.SystemParameters.PrimaryScreenHeight;

            mShowWindow.Left = (dpix - mShowWindow.Width) / 2;
            mShowWindow.Top = (dpiy - mShowWindow.Height) / 2;
        }
        private void PasswordFocus()
        {
            txtPassword.Focus();
            txtPasswordTextBox.Focus();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
       
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            StartLogin();
        }

        private void StartLogin()
        {
            if (String.IsNullOrEmpty(txtAcount.Text))
            {
                lblErrorMessage.Text = "请输入用户名";
                gdErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            if (String.IsNullOrEmpty(txtPassword.Password))
            {
                lblErrorMessage.Text = "请输入密码";
                gdErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            gdErrorMessage.Visibility = System.Windows.Visibility.Hidden;
            SetEnabled(false);

#if DEBUG
            MailTalk.GlobalVariables.GetIsDebug();
#endif
            LoginOAInstance inst = new LoginOAInstance();
            inst.LgoinEnd += Instance_LgoinEnd;
            inst.OA = OA;
            inst.Password = txtPassword.Password;
            inst.UserName = txtAcount.Text;
            inst.Login();
        }
       
        void Instance_LgoinEnd(object sender, EventArgs e)
        {
            LoginOAInstance inst = (LoginOAInstance)sender;
            inst.LgoinEnd -= Instance_LgoinEnd;
            bool blnResult = inst.Success;
            if (blnResult == false && inst.Account != null)
            {
                if (inst.ErrorCode == -7000)
                {
                    Alert.ShowAlertAsync(inst.ErrorMessage);
                }
                else
                {
                    Alert.ShowAlertAsync("登录失败！");
                }
                SetEnabled(true);
                PasswordFocus();
                return;
            }
            if (inst.Account == null || inst.Token == null)
            {
                Alert.ShowAlertAsync("登录失败！连接超时！");
                lblErrorMessage.Text = "";
                SetEnabled(true);
                PasswordFocus();
                return;
            }
            if (inst.Account.MailCount == "0")
            {
                lblErrorMessage.Text = "您的帐号未绑定企业邮箱，请登录企业微信";
                gdErrorMessage.Visibility = System.Windows.Visibility.Visible;
                SetEnabled(true);
                PasswordFocus();
                return;
            }
            Application app = App.Current;
            if (app != null)
            {
                var main = app.MainWindow as MainWindow;
                if (main != null)
                {
                    main.AddAccountOA(inst.Account);//此处防止先调用，致使startServiceGetToken无执行（停留在sleep）
                    //调用者线程是当前线程时，setstatus后再getmsgs会导致线程竞争处理阻塞
                    //调用 SetXMEnabled(true); 调 ClickQDAccount 端 调顺序调整
                    ThreadHelper.ExcuteByNoNewThread(() =>
                    {
                        main.SetXMEnabled(true);
                        main.ClickQDAccount(inst.Account);//给主页面传入一个要选中的联系人的userid
                    });
                }
            }
            Close();
        }

       private void SetEnabled(bool blnEnabled)//控制控件可不可用
        {
            //控制密码输入框和帐号输入框的可用性
            txtPasswordTextBox.IsEnabled = blnEnabled;
            txtPassword.IsEnabled = blnEnabled;
            txtAcount.IsEnabled = blnEnabled;
            //控制登录按钮
            btnLogin.IsEnabled = blnEnabled;
           
            if (blnEnabled)
            {
                lblErrorMessage.FontSize = 11;
                lblErrorMessage.Foreground = Brushes.DimGray;
            }
        }
        private void txtAcount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                StartLogin();
                return;
            }
            if (e.SystemKey != Key.Tab)
            {
                return;
            }
            PasswordFocus();

        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                StartLogin();
                return;
            }
            if (e.SystemKey != Key.Tab)
            {
                return;
            }
            txtAcount.Focus();

        }

        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            RefreshPasswordHint();
        }

        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            RefreshPasswordHint();
        }

        private void RefreshPasswordHint()//给密码输入框赋值并控制其可见性
        {
            if (mPasswordHint == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(txtPassword.Password))
            {
                mPasswordHint.Visibility = Visibility.Visible;
            }
            else
            {
                mPasswordHint.Visibility = Visibility.Hidden;
            }
        }
        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RefreshPasswordHint();
        }
        private void txtPasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtPassword.Password=txtPasswordTextBox.Text;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            txtPasswordTextBox.Text = txtPassword.Password;
            txtPassword.Visibility = System.Windows.Visibility.Hidden;
            txtPasswordTextBox.Visibility = System.Windows.Visibility.Visible;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            txtPassword.Password = txtPasswordTextBox.Text;
            txtPassword.Visibility = System.Windows.Visibility.Visible;
            txtPasswordTextBox.Visibility = System.Windows.Visibility.Hidden;
        }

       
    }
}
