/*
 * Renders a contact avatar as a bordered tile that shows either a picture loaded from a file path
 * or the first character of a name on a coloured background. The data-context hook sorts the bound
 * object into a mail contact, an icon with or without sub-icons, or a member list, and stores that
 * code in mMyDataContextType. The load and refresh hooks then dispatch on that code to the
 * matching Refresh method. The border, image and label children are created lazily and each is
 * added to gdMain once. For list contexts, a weak listener on the icon property feeds the nested
 * corner controls through ReceiveWeakEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MailChat.Properties;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// ContactIconControl.xaml 的交互逻辑
    /// </summary>
    public partial class ContactIconControl : UserControlMC, System.Windows.IWeakEventListener
    {
        /// <summary>
        /// Has no change callback, so setting it only affects the next refresh; RefreshMail reads
        /// it to choose between the first-character form and the file image.
        /// </summary>
        public static readonly DependencyProperty ShowDefaultProperty = DependencyProperty.Register("ShowDefault", typeof(bool), typeof(ContactIconControl), new PropertyMetadata(false));//属性依赖项
        public bool ShowDefault { get { return (bool)GetValue(ShowDefaultProperty); } set { SetValue(ShowDefaultProperty, value); } }//是否显示默认头像

        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(Thickness), typeof(ContactIconControl), new PropertyMetadata(new Thickness(), OnPropertyChanged));
        public Thickness Thickness { get { return (Thickness)GetValue(ThicknessProperty); } set { SetValue(ThicknessProperty, value); } }//边框厚度

        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(ContactIconControl), new PropertyMetadata(null, OnPropertyChanged));
        public Brush Brush { get { return (Brush)GetValue(BrushProperty); } set { SetValue(BrushProperty, value); } }//边框颜色

        private static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Created on demand by the mciIcon getter, so mciIcon never returns null;
        /// RefreshDataContext reads this field directly and so sees null until something reads
        /// mciIcon or assigns it.
        /// </summary>
        private MailChatControl.MCIcon mIcon;
        /// <summary>
        /// File path handed to RefreshImage when ShowDefault is false; ReceiveWeakEvent writes it
        /// on the nested corner controls.
        /// </summary>
        private string mIconImage;//联系人头像的地址
        private System.Windows.Controls.Border mBorderIcon;//头像的边框
        private ImageMC mImageIcon;//头像的图片
        private Label mLabelChar;//头像的文字
        /// <summary>
        /// When true, OnLoaded and RefreshDataContext return at once, so the avatar keeps whatever
        /// it last showed.
        /// </summary>
        public bool IsEmployeeQuitted;//是否是已离职的员工
        /// <summary>
        /// The four corner fields hold nested instances of this control; InitMember picks one by
        /// the data-context type and RefreshMemberWidthHeight binds data to it.
        /// </summary>
        private ContactIconControl mIconLeftBotton;//左下角的小图标
        private ContactIconControl mIconRightBotton;//右下角的小图标
        private ContactIconControl mIconRightTop;//右上角的小图标
        private ContactIconControl mIconLeftTop;//左上角的小图标

        /// <summary>
        /// 头像控件的头像（编辑头像时是被编辑的头像）
        /// </summary>
        public MailChatControl.MCIcon mciIcon
        {
            // Creates and stores an MCIcon on first read, even if nothing was ever assigned.
            get { return mIcon ?? (mIcon = new MailChatControl.MCIcon()); }
            set { mIcon = value; }
        }

        /// <summary>
        /// 头像的原图：显示在控件上
        /// </summary>
        public ImageSource SourceImage
        {
            get { return mciIcon.SourceImage; }
            set
            {
                // Keeps the source on the backing MCIcon and also pushes it to the image child,
                // creating that child first if needed; a null source collapses the image child.
                mciIcon.SourceImage = value;
                InitImageIcon();
                mImageIcon.ImageSource = value;
                mImageIcon.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string SourceImagePath
        {
            get { return mciIcon.SourceImagePath; }
            set { mciIcon.SourceImagePath = value; }
        }

        private string mShowName;
        /// <summary>
        /// 显示的名称：头像上显示其首字
        /// </summary>
        public string ShowName
        {
            get { return mShowName; }
            set
            {
                mShowName = value;
                // The label colour comes from MCIcon.BackGroundOf for the same text; a blank name
                // leaves the label as it was.
                RefreshFirstChar(value, MailChatControl.MCIcon.BackGroundOf(value));
            }
        }

        /// <summary>
        /// 初始化联系人头像控件
        /// </summary>
        public ContactIconControl()
        {
            InitializeComponent();
            // The border is added to gdMain before any other child, so the image and label, which
            // are created later, are drawn on top of it.
            InitBorderIcon();
        }

        /// <summary>
        /// 控件被加载时
        /// </summary>
        protected override void OnLoaded()
        {
            this.SizeChanged += UserControl_SizeChanged;

            if (this.IsEmployeeQuitted)
                return;
            if (this.IsLoaded == false)//当控件已经被隐藏的时候
                return;
            // Dispatches on the code set by SetNewDataContext: 1 for a mail contact, TYPE_GROUP
            // for an icon with sub-icons, 4 for one without, and 8 (the value of TYPE_GROUP_WIDTH)
            // for a member list.
            switch (mMyDataContextType)
            {
                case 1:
                    // Mail contacts are forced to the first-character form here, so on load
                    // RefreshMail does not take the file-image branch.
                    this.ShowDefault = true;
                    RefreshMail();
                    break;
                case 2:
                    break;
                case ContactSelector.TYPE_GROUP:
                    RefreshGroup();
                    break;
                case 4:
                    RefreshDepartment();
                    break;
                case 8:
                    RefreshMember();
                    break;
                // Corner types route the member list into the matching nested control instead of
                // drawing on this one.
                case ContactSelector.TYPE_GROUP_RIGHT:
                    RefreshMemberWidthHeight(this.mIconRightBotton);
                    break;
                case ContactSelector.TYPE_GROUP_BOTTON:
                    RefreshMemberWidthHeight(this.mIconLeftBotton);
                    break;
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                    RefreshMemberWidthHeight(this.mIconRightTop);
                    break;
                case ContactSelector.TYPE_GROUP_TOP:
                    RefreshMemberWidthHeight(this.mIconLeftTop);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same dispatch as OnLoaded but without the corner types. For mail contacts it switches to
        /// the first-character form only when the icon field already holds a non-blank MIcon;
        /// otherwise ShowDefault keeps its current value.
        /// </summary>
        protected override void RefreshDataContext()
        {
            if (this.IsEmployeeQuitted)
                return;
            if (this.IsLoaded == false)//当控件已经被隐藏的时候
                return;
            switch (mMyDataContextType)
            {
                case 1:
                    if (this.mIcon != null && string.IsNullOrWhiteSpace(this.mIcon.MIcon) == false)
                        this.ShowDefault = true;
                    RefreshMail();
                    break;
                case 2:
                    break;
                case ContactSelector.TYPE_GROUP:
                    RefreshGroup();
                    break;
                case 4:
                    RefreshDepartment();
                    break;
                case 8:
                    RefreshMember();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用来把头像控件隐藏掉，只有边框存在
        /// </summary>
        private void HideIcon()
        {
        }
        /// <summary>
        /// 清理头像控件，去掉里面的文字和图片
        /// </summary>
        private void ClearIcon()
        {
            // Only makes sure the children exist; it does not hide or empty them.
            InitImageIcon();
            InitLabelChar();
        }
        /// <summary>
        /// 设置默认的头像类型
        /// </summary>
        /// <param name="s">可选只有arrow</param>
        public void SetEmployeeQuittedIcon(string s)
        {
            // Acts only when the control is already marked as quitted and the name equals
            // NAME_ARROW; any other call leaves the border alone.
            if(this.IsEmployeeQuitted)
            {
                if (s == EmployeeQuittedIcon.NAME_ARROW)
                {
                    this.IsEmployeeQuitted = true;
                    if (mBorderIcon != null)
                        this.mBorderIcon.BorderBrush = MCTools.GetSolidColorBrushByString(ContactSelector.SCI_BORDER_BRUSH);
                }
            }
        }

        /// <summary>
        /// 刷新头像表现
        /// </summary>
        /// <param name="strSource"></param>
        private void RefreshImage(string strSource)
        {
            // The order of InitImageIcon and InitLabelChar decides how the two children stack in
            // gdMain, since later grid children draw on top; here the image is created first, so
            // the label sits above it.
            InitImageIcon();
            InitLabelChar();
            // File.Exists returns false for a null or empty path as well as a missing file.
            // ShowDefault is only flagged here; because it has no change callback, the first
            // character appears on the next refresh, not now.
            if (File.Exists(strSource) == false)
            {
                this.ShowDefault = true;
                return;
            }
            mImageIcon.Visibility = Visibility.Visible;
            BitmapImage bitmap = new BitmapImage(new Uri(strSource, UriKind.RelativeOrAbsolute));
            // CacheIfAvailable lets the bitmap be taken from the request cache when present
            // instead of being read again.
            bitmap.UriCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.CacheIfAvailable);
            this.mImageIcon.ImageSource = bitmap;
        }
        /// <summary>
        /// 刷新文字表现
        /// </summary>
        /// <param name="strIconString"></param>
        /// <param name="colIconBackground"></param>
        private void RefreshFirstChar(string strIconString, System.Windows.Media.Color colIconBackground)
        {
            InitLabelChar();
            InitImageIcon();
            // A null or whitespace-only text leaves the label's content, colour and visibility
            // unchanged.
            if (String.IsNullOrWhiteSpace(strIconString) == false)
            {
                // Only the first char of the string is shown; for example, "Alice" gives "A".
                this.mLabelChar.Content = strIconString.Substring(0, 1);
                this.mLabelChar.AsMatchNameByReferResourceWhenForeground();
                // The foreground is taken from the focused-label colour resource, with IsSelected
                // passed along with the key.
                MCTools.SetResource(mLabelChar, ForegroundProperty, new MailChatResourceKey(MailChatResourceKey.CONTACTICONCONTROL_LABELCHAR_FOCUSED, MCResourceType.Colors, this.IsSelected));
                mLabelChar.Background = new SolidColorBrush(colIconBackground);
                mLabelChar.Visibility = Visibility.Visible;
                // The font file is looked up under the application's config folder. The backup
                // name is used when the default file is missing, and the backup is not checked
                // before loading.
                string strConfigPath = System.AppDomain.CurrentDomain.BaseDirectory + @"config\" + Settings.Default.FontDefaultPath;
                if (File.Exists(strConfigPath) == false)
                    strConfigPath = System.AppDomain.CurrentDomain.BaseDirectory + @"config\" + Settings.Default.FontDefaultPathBackup;
                mLabelChar.FontFamily = MCTools.FontFamilyFromString(strConfigPath);
            }
        }
        /// <summary>
        /// 初始化文字表现
        /// </summary>
        private void InitLabelChar()
        {
            if (this.mLabelChar == null)
            {
                this.mLabelChar = new Label();
                // Turning off hit testing on gdMain also turns it off for every child, so none of
                // the avatar's parts receives mouse input.
                mLabelChar.IsHitTestVisible = false;
                mLabelChar.FontWeight = FontWeights.Light;
                // Starts collapsed; only RefreshFirstChar makes it visible.
                mLabelChar.Visibility = Visibility.Collapsed;
                mLabelChar.SizeChanged += UserControl_SizeChanged;
                this.gdMain.Children.Add(mLabelChar);
                gdMain.IsHitTestVisible = false;
            }
        }
        /// <summary>
        /// 初始化边框
        /// </summary>
        private void InitBorderIcon()
        {
            if (this.mBorderIcon == null)
            {
                this.mBorderIcon = new System.Windows.Controls.Border();
                this.mBorderIcon.IsHitTestVisible = false;
                this.gdMain.Children.Add(mBorderIcon);
                this.mBorderIcon.SizeChanged += UserControl_SizeChanged;
            }
        }
        /// <summary>
        /// 初始化图片
        /// </summary>
        private void InitImageIcon()
        {
            if (this.mImageIcon == null)
            {
                this.mImageIcon = new ImageMC();
                mImageIcon.IsHitTestVisible = false;
                this.mImageIcon.Stretch = Stretch.Uniform;
                // The 2-unit margin insets the picture so the border's background shows around it.
                this.mImageIcon.Margin = new Thickness(2);
                // Starts collapsed; RefreshImage and a non-null SourceImage make it visible.
                this.mImageIcon.Visibility = Visibility.Collapsed;
                this.mImageIcon.SizeChanged += UserControl_SizeChanged;
                this.gdMain.Children.Add(mImageIcon);
            }
        }
        /// <summary>
        /// 获取半径
        /// </summary>
        /// <returns></returns>
        private double GetRadius()
        {
            // Always zero, so every refresh that sets the corner radius leaves square corners.
            return 0;
        }
        /// <summary>
        /// 刷新邮件的联系人表现
        /// </summary>
        private void RefreshMail()
        {
            // Throws InvalidCastException if the context is not an MCMail; SetNewDataContext
            // assigns code 1 only to MCMail contexts.
            MailChatControl.MCMail mcm = (MailChatControl.MCMail)mMyDataContext;
            if (ShowDefault == false)
                RefreshImage(mIconImage);
            else
                RefreshFirstChar(mcm.MNameOrMailad, mcm.MBackGround);
            // The border is filled with the contact's colour whichever branch ran above.
            mBorderIcon.Background = new SolidColorBrush(mcm.MBackGround);
            mBorderIcon.CornerRadius = new CornerRadius(GetRadius());
            ManageCursor();
        }
        /// <summary>
        /// 刷新组织机构的联系人表现
        /// </summary>
        private void RefreshDepartment()
        {
            MailChatControl.MCIcon mci = (MailChatControl.MCIcon)mMyDataContext;
            string s = (ShowDefault == false) ? mIconImage : mci.MIcon;
            // Departments and groups always get the first-character form, using MCNameOrMailad and
            // the icon's colour.
            RefreshFirstChar(mci.MCNameOrMailad, mci.MBackGround);
            mBorderIcon.Background = new SolidColorBrush(mci.MBackGround);
            mBorderIcon.CornerRadius = new CornerRadius(GetRadius());
            ManageCursor();
        }
        /// <summary>
        /// 刷新群的联系人表现
        /// </summary>
        private void RefreshGroup()
        {
            MailChatControl.MCIcon mci = (MailChatControl.MCIcon)mMyDataContext;
            string s = (ShowDefault == false) ? mIconImage : mci.MIcon;
            // Draws the same way as RefreshDepartment.
            RefreshFirstChar(mci.MCNameOrMailad, mci.MBackGround);
            mBorderIcon.Background = new SolidColorBrush(mci.MBackGround);
            mBorderIcon.CornerRadius = new CornerRadius(GetRadius());
            ManageCursor();
        }
        /// <summary>
        /// 刷新小图标
        /// </summary>
        private void RefreshMemberWidthHeight(ContactIconControl cicControl)
        {
            // The list must hold at least one item, and that first item must be an MCMail, or the
            // index or the cast throws.
            IList ilMembers = (IList)mMyDataContext;
            MailChatControl.MCMail mcm = (MailChatControl.MCMail)ilMembers[0];
            // The switch uses this control's type, not the child's. Right-side corners get the
            // whole list and are made visible; left-side corners get a new one-item list with the
            // first member and keep their current visibility.
            cicControl.ShowDefault = true;
            switch (mMyDataContextType)
            {
                case ContactSelector.TYPE_GROUP_RIGHT:
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                    cicControl.DataContext = ilMembers;
                    cicControl.Visibility = Visibility.Visible;
                    break;
                case ContactSelector.TYPE_GROUP_BOTTON:
                case ContactSelector.TYPE_GROUP_TOP:
                    cicControl.DataContext = new List<MailChatControl.MCMail> { mcm };
                    break;
                default:
                    throw new Exception("设置小图标出错！");
            }
        }
        /// <summary>
        /// 初始化控件并获取对应位置的小图标
        /// </summary>
        private ContactIconControl InitMember()
        {
            // Makes sure this control's own children exist before returning the corner field
            // chosen by type.
            InitLabelChar();
            InitImageIcon();
            InitBorderIcon();
            ContactIconControl cicControl;
            switch (mMyDataContextType)
            {
                case ContactSelector.TYPE_GROUP_BOTTON:
                    cicControl = this.mIconLeftBotton;
                    break;
                case ContactSelector.TYPE_GROUP_RIGHT:
                    cicControl = this.mIconRightBotton;
                    break;
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                    cicControl = this.mIconRightTop;
                    break;
                case ContactSelector.TYPE_GROUP_TOP:
                    cicControl = this.mIconLeftTop;
                    break;
                default:
                    throw new Exception("设置小图标出错！");
            }
            return cicControl;
        }
        /// <summary>
        /// 刷新联系人的联系人表现
        /// </summary>
        private void RefreshMember()
        {
            IList ilMembers = (IList)mMyDataContext;
            // Builds a VisualBrush from the member list, sized 2 units smaller than the border in
            // each direction and using the border's current top-left radius, then paints it as the
            // border background instead of a colour.
            VisualBrush v = XamlTools.GetIconFromUserControl(ilMembers, this.mBorderIcon.ActualWidth - 2, this.mBorderIcon.ActualHeight - 2, mBorderIcon.CornerRadius.TopLeft, ContactSelector.TYPE_GROUP);
            this.mBorderIcon.Background = v;
            this.ManageCursor();
        }

        void UserControlMC_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


        /// <summary>
        /// Reacts only to MIcon changes, by rerunning the type dispatch; other property names are
        /// ignored.
        /// </summary>
        private void MciOldIcon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MIcon":
                    RefreshDataContext();
                    break;
            }
        }

        #region IWeakEventListener 成员

        /// <summary>
        /// 处理MCIcon的MIcon消息
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The icon string is read from the first item: as MIcon of a List<MCMail> for the
            // bottom-left corner, or through ToString for the other corners. An empty list or a
            // different collection type throws.
            string s;
            switch (mMyDataContextType)
            {
                case ContactSelector.TYPE_GROUP_BOTTON:
                    s = ((List<MailChatControl.MCMail>)sender)[0].MIcon;
                    break;
                case ContactSelector.TYPE_GROUP_RIGHT:
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                case ContactSelector.TYPE_GROUP_TOP:
                    s = ((IList)sender)[0].ToString();
                    break;
                default:
                    throw new Exception("设置小图标出错！");
            }
            // The string becomes the chosen corner control's mIconImage; this instance may write
            // that private field because both objects are ContactIconControl.
            ContactIconControl cic = InitMember();
            cic.mIconImage = s;
            RefreshMemberWidthHeight(cic);
            // Returning true tells the weak event manager that the event was handled.
            return true;
        }
        private void MciIcon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 移除上一个数据
        /// </summary>
        /// <param name="objOld"></param>
        protected override void RemoveOldDataContext(object objOld)
        {
            // Nothing is registered for a null context, so there is nothing to remove.
            if (objOld == null)
                return;
            switch (this.mMyDataContextType)
            {
                // Mirrors SetNewDataContext: the whole list is unregistered for member lists and
                // the first item for corner types, matching what was registered.
                case ContactSelector.TYPE_GROUP_WIDTH:
                    MailChatControl.MCIcon.RemoveListener((IList)objOld, this);
                    break;
                case ContactSelector.TYPE_GROUP_RIGHT:
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                case ContactSelector.TYPE_GROUP_TOP:
                    MailChatControl.MCIcon.RemoveListener(((IList)objOld)[0], this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据DataContext设置监听
        /// </summary>
        protected override void SetNewDataContext()
        {
            // 数据类型：邮箱 1，群头像 TYPE_GROUP，其他图标（部门）4，成员列表 TYPE_GROUP_WIDTH
            MailChatControl.MCIcon mciIcon = mMyDataContext as MailChatControl.MCIcon;
            // Example: an MCMail gives 1; an MCIcon with non-null Icons gives TYPE_GROUP (3) and
            // one with null Icons gives 4; any other IList gives TYPE_GROUP_WIDTH (8); anything
            // else, including null, gives 0. The MCMail test comes first, so it wins when an
            // object matches more than one test.
            this.mMyDataContextType = mMyDataContext is MailChatControl.MCMail ? 1 : mciIcon != null ? (mciIcon.Icons != null ? ContactSelector.TYPE_GROUP : 4) : mMyDataContext is IList ? ContactSelector.TYPE_GROUP_WIDTH : 0;
            switch (this.mMyDataContextType)
            {
                case ContactSelector.TYPE_GROUP_WIDTH:
                    // Listens on the whole list for MICON changes, which arrive in
                    // ReceiveWeakEvent.
                    MailChatControl.MCIcon.AddListener((IList)mMyDataContext, this, MailChatControl.MCIcon.MICON);
                    break;
                case ContactSelector.TYPE_GROUP_RIGHT:
                case ContactSelector.TYPE_GROUP_RIGHTTOP:
                case ContactSelector.TYPE_GROUP_TOP:
                    // Corner types listen on the first element only, so an empty list throws here.
                    MailChatControl.MCIcon.AddListener(((IList)mMyDataContext)[0], this, MailChatControl.MCIcon.MICON);
                    return;
                default:
                    break;
            }
        }
    }
}
