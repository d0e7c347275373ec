/*
 * Shows a chat image in a viewer window where the user can drag the picture, zoom with the wheel
 * or buttons, rotate it, step to neighbouring image messages, and copy, forward or save it. The
 * static ShowImage overloads keep one window per image in a shared dictionary keyed by the
 * displayed MCImage. SwitchImage and SetImage re-key that entry when a window changes image, and
 * Window_Closed removes it. Setting Message or Image runs InitSize, which fits the picture to the
 * canvas and stores the result as an integer zoom count; GetRatio and GetCount map between that
 * count and a scale of 0.9 per step down or 1.06 per step up. Layout goes through
 * SetImageRectangle, and wheel or button zooms go through RefreshSize, which shows a percentage
 * badge and lays the image out again after a short animation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Resources;
using System.IO;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// ImageReadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImageReadWindow : WindowMC, IDisposable
    {
        //最小width
        private int mMinWidth = 350;
        //最小height
        private int mMinHeight = 240;
        //window边距
        private int mWindowBorder = 5;
        //MouseIsUp事件是否是关闭窗体
        private bool mMouseUpClose;
        //MouseDown图片的坐标
        private Point mMouseImagePoint;
        //MouseMove当前窗体是否拖动图片
        private bool mMouseMoveImage;
        //窗体是否活动
        private bool mIsActive;
        //Ratio动画次数
        private int mRatioCount;
        //动画初始ratio记数
        private double mInitRatioCount;
        //动画初始ratio
        private double mInitRatio;
        //最大放大次数
        private int mMaxRatioCount = 40;
        //最大缩小次数
        private int mMinRatioCount = -40;
        //mRatioTimer
        private DispatcherTimer mRatioTimer;
        //窗体是否开启全屏模式
        private bool mIsFull;
        //旋转角度
        private int mRotate;
        //readimage集合
        private static Dictionary<MCImage, ImageReadWindow> mAllImageRead = new Dictionary<MCImage, ImageReadWindow>();
        //image对应的消息
        private MCMessageImage mMessage;
        //MCImage对象
        private MCImage mImage;
        /// <summary>
        /// Canvas宽度
        /// </summary>
        private double CanvasWidth
        {
            // Before the first layout pass ActualWidth is 0, so the width declared on the canvas
            // is used instead; InitSize runs from the Image setter before ShowImage calls Show, so
            // this fallback is what it sees then.
            get
            {
                if (cvMain.ActualWidth > 0)
                    return cvMain.ActualWidth;
                return cvMain.Width;
            }
        }
        /// <summary>
        /// Canvas高度
        /// </summary>
        private double CanvasHeight
        {
            // Same fallback as CanvasWidth, applied to the height.
            get
            {
                if (cvMain.ActualHeight > 0)
                    return cvMain.ActualHeight;
                return cvMain.Height;
            }
        }
        //ContextMenu
        ContextMenu cmMessage;
        /// <summary>
        /// 图片消息
        /// </summary>
        public MCMessageImage Message
        {
            get { return mMessage; }
            // The previous/next borders are hidden first when the old message had several images,
            // and shown again only if the new one has more than one; the first image of the
            // message then becomes Image, which refits the view.
            set
            {
                if (mMessage != null && mMessage.Images.Count > 1)
                {
                    bdLeft.Visibility = Visibility.Hidden;
                    bdRight.Visibility = Visibility.Hidden;
                }
                mMessage = value;
                if (mMessage != null)
                {
                    if (mMessage.Images.Count > 1)
                    {
                        bdLeft.Visibility = Visibility.Visible;
                        bdRight.Visibility = Visibility.Visible;
                    }
                    // Only the first image of a multi-image message is displayed, and the window
                    // registry and navigation also key on Images[0].
                    Image = mMessage.Images[0];
                }
                else
                    Image = null;
            }
        }
        /// <summary>
        /// 文件图片
        /// </summary>
        public MCImage Image
        {
            get 
            {
                return mImage;
            }

            set
            {
                mImage = value;
                // Saving is enabled only when the image file exists on disk at the moment of
                // assignment; a null image disables it.
                btnSave.IsEnabled = mImage != null && File.Exists(mImage.ImagePath);
                imImage.Image = mImage;
                // Every assignment refits the picture, so switching images resets zoom and
                // position.
                InitSize();
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ImageReadWindow()
        {
            InitializeComponent();
            // Unregisters the window when it closes, so a later ShowImage for the same image opens
            // a new window instead of focusing a closed one.
            this.Closed += new EventHandler(Window_Closed);
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Removes the entry by the image currently shown, which is the key that SwitchImage
            // and SetImage keep in step with this window.
            mAllImageRead.Remove(Image);
            // Detaches the change handler that SetImage attaches.
            Image.PropertyChanged -= Image_PropertyChanged;
        }

        /// <summary>
        /// 可预览的图片消息：有图片且图片已在本地，否则为 null
        /// </summary>
        private static MCMessageImage ValidateImage(MCMessageImage mcmiImage)
        {
            // Returns the message only when it is non-null, its Image is set and its first image
            // file exists, so callers treat null as nothing to show.
            return mcmiImage != null && mcmiImage.Image != null && File.Exists(mcmiImage.Images[0].ImagePath) ? mcmiImage : null;
        }

        /// <summary>
        /// 打开图片预览
        /// </summary>
        /// <param name="mcmiImage"></param>
        public static void ShowImage(MCMessageImage mcmiImage)
        {
            mcmiImage = ValidateImage(mcmiImage);
            if (mcmiImage == null)
                return;
            // An existing window for the same first image is focused rather than duplicated;
            // otherwise a new window is filled with the message before it is registered and shown.
            if (mAllImageRead.ContainsKey(mcmiImage.Images[0]))
                mAllImageRead[mcmiImage.Images[0]].Focus();
            else
            {
                ImageReadWindow irwWindow = new ImageReadWindow();
                irwWindow.Message = mcmiImage;
                mAllImageRead.Add(mcmiImage.Images[0], irwWindow);
                irwWindow.Show();
            }
        }
        /// <summary>
        /// 打开图片预览
        /// </summary>
        /// <param name="mciImage"></param>
        public static void ShowImage(MCImage mciImage)
        {
            // A standalone image opens without previous/next buttons, since there is no message
            // list to step through.
            if (!File.Exists(mciImage.ImagePath))
                return;
            if (mAllImageRead.ContainsKey(mciImage))
                mAllImageRead[mciImage].Focus();
            else
            {
                ImageReadWindow irwWindow = new ImageReadWindow();
                irwWindow.Image = mciImage;
                irwWindow.btnLeft.Visibility = Visibility.Hidden;
                irwWindow.btnRight.Visibility = Visibility.Hidden;
                mAllImageRead.Add(mciImage, irwWindow);
                irwWindow.Show();
            }
        }
        /// <summary>
        /// 切换展示的图片
        /// </summary>
        /// <param name="mcmiImage"></param>
        public void SwitchImage(MCMessageImage mcmiImage)
        {
            // Unlike ShowImage this reuses the current window: its old key is dropped, the new
            // message is shown, and the window is registered under the new first image. If any
            // window already shows that image, it is focused and this window is left unchanged.
            mcmiImage = ValidateImage(mcmiImage);
            if (mcmiImage == null)
                return;
            if (mAllImageRead.ContainsKey(mcmiImage.Images[0]))
                mAllImageRead[mcmiImage.Images[0]].Focus();
            else
            {
                if (mMessage != null)
                    mAllImageRead.Remove(mMessage.Images[0]);
                Message = mcmiImage;
                mAllImageRead.Add(mcmiImage.Images[0], this);
            }
        }
        /// <summary>
        /// 切换展示的图片
        /// </summary>
        public void SetImage(MCImage mciImage)
        {
            // If the image file is not on disk the call does nothing.
            if (!File.Exists(mciImage.ImagePath))
                return;
            if (mAllImageRead.ContainsKey(mciImage))
            {
                mAllImageRead[mciImage].Focus();
                return;
            }
            // The old image's change handler and registry entry are removed before the switch, so
            // that image no longer redraws this window or routes ShowImage to it.
            if (mImage != null)
            {
                mImage.PropertyChanged -= Image_PropertyChanged;
                mAllImageRead.Remove(Image);
            }
            // Clearing Message hides the navigation borders when the previous message had several
            // images; the standalone image is then shown and registered under itself.
            Message = null;
            Image = mciImage;
            mAllImageRead.Add(mciImage, this);
            // Later property changes on this image reload it and refit the view through
            // Image_PropertyChanged.
            mImage.PropertyChanged += Image_PropertyChanged;
        }
        /// <summary>
        /// 初始化展示的大小
        /// </summary>
        private void InitSize()
        {
            //获取图片实际的宽度
            int inWidth = imImage.PixelWidth;
            //获取图片实际的高度
            int inHeight = imImage.PixelHeight;
            //获取Border的宽度为Canvas的宽度
            int inBorderWidth = (int)CanvasWidth;
            //获取Border的高度为Canvas的高度
            int inBorderHeight = (int)CanvasHeight;
            //比较图片实际宽高比
            //如果图片宽高比大于Border宽高比，缩放的时候则使图片宽度为Border宽度
            double imgcp = ((double)inWidth) / ((double)inHeight);
            double bdrcp = ((double)inBorderWidth) / ((double)inBorderHeight);
            //计算初始缩放比例
            double dbInitRatio = 0;
            // Example: a 2000x1000 image on an 800x600 canvas gives 2.0 against 1.33, so the width
            // limits and the fit ratio is 800/2000 = 0.4; a 300x200 image on the same canvas would
            // get 800/300, which the cap below reduces to 1.
            if (imgcp > bdrcp)
                dbInitRatio = ((double)inBorderWidth) / ((double)inWidth);
            //如果图片宽高比小于Border宽高比，缩放的时候则使图片高度为Border高度
            else
                dbInitRatio = ((double)inBorderHeight) / ((double)inHeight);
            //初始缩放比例不超过100%
            if (dbInitRatio > 1)
                dbInitRatio = 1;
            //计算动画初始缩放比例
            mInitRatio = dbInitRatio;
            // The fit ratio becomes a zoom count so later wheel steps continue from it. For 0.4,
            // GetCount gives about -8.70, the cast truncates toward zero to -8, and MaximizeImage
            // then draws at 0.9^8 ≈ 0.43, slightly larger than the exact fit; a ratio of 1 gives
            // count 0.
            mInitRatioCount = GetCount(mInitRatio);
            mRatioCount = (int)mInitRatioCount;
            //符合Border的大小
            MaximizeImage();
        }
        /// <summary>
        /// 按当前的缩放比显示整张图片，居中
        /// </summary>
        private void MaximizeImage()
        {
            // Uses the stored count rather than mInitRatio, so the size always matches a whole
            // zoom step. Example: 2000x1000 at 0.43 is about 861x430 on an 800x600 canvas, placed
            // at X ≈ -30.5 and Y ≈ 84.8, so offsets go negative when the picture is larger than
            // the canvas.
            double dbRatio = GetRatio(mRatioCount);
            double dbWidth = imImage.PixelWidth * dbRatio;
            double dbHeight = imImage.PixelHeight * dbRatio;
            SetImageRectangle(new Rect((CanvasWidth - dbWidth) / 2, (CanvasHeight - dbHeight) / 2, dbWidth, dbHeight));
        }
        /// <summary>
        /// Image属性变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs when the displayed MCImage raises PropertyChanged (subscribed in SetImage); the
            // control is given the image again and the view refitted.
            imImage.Image = ((MCImage)sender);
            InitSize();
        }
        
        /// <summary>
        /// 左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //图片不超出窗体范围，直接移动窗体
            if (!MouseContainImage())
            {
                // Pressing outside the picture drags the whole window instead of the image.
                this.DragMove();
                return;
            }
            //设置鼠标按下
            mMouseUpClose = true;
            //设置拖动标志
            mMouseMoveImage = true;
            //初始鼠标点为相对图片的点
            mMouseImagePoint = e.GetPosition(cvMain);
            //按下时捕获鼠标
            cvMain.CaptureMouse();
            // A press on the picture arms close-on-release and starts an image drag; capturing the
            // mouse keeps move and up events coming to the canvas while the button is held.
            cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            //窗体没有激活状态，直接返回
            if (!mIsActive)
                return;
            //图片没有被拖动，直接返回
            if (!mMouseMoveImage)
            {
                // When no drag is in progress only the cursor changes, showing whether a press
                // here would drag the picture.
                if (MouseContainImage())
                    cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
                else
                    cvMain.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }
            //关闭鼠标按下状态
            mMouseUpClose = false;
            //获取当前鼠标位置
            Point pnMouse = e.GetPosition(cvMain);
            //计算图片X偏移
            double dbXDistance = pnMouse.X - mMouseImagePoint.X;
            //计算图片Y偏移
            double dbYDistance = pnMouse.Y - mMouseImagePoint.Y;
            //获取当前图片位置
            Rect drImage = GetImageRectangle();
            // The picture moves by the pointer delta since the last event; mMouseImagePoint is
            // advanced at the end so deltas don't accumulate. Any movement during a drag has
            // already cancelled close-on-release.
            drImage.X += dbXDistance;
            drImage.Y += dbYDistance;
            // The clamps below keep a margin of mWindowBorder pixels against the canvas edges on
            // each axis.
            double dbWidth = cvMain.ActualWidth;
            double dbHeight = cvMain.ActualHeight;
            //图片左边界大于Window左边界
            if (drImage.X > mWindowBorder)
            {
                // Example on an 800-wide canvas with a margin of 5: a 1000-wide picture dragged to
                // X=20 is pulled back to 5; dragged to X=-300 its right edge 700 is under 795, so
                // X becomes 800-5-1000 = -205.
                drImage.X = mWindowBorder;
            }
            //窗体右边界大于图片右边界
            else if (drImage.X + drImage.Width < dbWidth - mWindowBorder)
            {
                //图片宽度小于Window的宽度，强制显示图片在窗体中心
                if (drImage.Width < dbWidth - mWindowBorder * 2)
                {
                    // A picture narrower than the canvas minus both margins is centred instead:
                    // width 400 gives X = (800-400)/2 = 200.
                    drImage.X = (dbWidth - drImage.Width) / 2;
                }
                //图片宽度大于Window的宽度，使图片右对齐
                else
                {
                    drImage.X = dbWidth - mWindowBorder - drImage.Width;
                }
            }
            //图片上边界大于Window上边界
            if (drImage.Y > mWindowBorder)
            {
                // The vertical clamp follows the same rules as the horizontal one, using the
                // canvas height.
                drImage.Y = mWindowBorder;
            }
            //窗体下边界大于于图片下边界
            else if (drImage.Y + drImage.Height < dbHeight - mWindowBorder)
            {
                //图片高度小于Window的高度，强制显示图片在窗体中心
                if (drImage.Height < dbHeight - mWindowBorder * 2)
                {
                    drImage.Y = (dbHeight - drImage.Height) / 2;
                }
                //图片高度大于Window的高度，使图片下对齐
                else
                {
                    drImage.Y = dbHeight - mWindowBorder - drImage.Height;
                }
            }
            //设置图片位置
            SetImageRectangle(drImage);
            //保存当前Window坐标
            mMouseImagePoint = pnMouse;
            cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
        }
        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The capture taken on press is released first so the canvas stops receiving pointer
            // events meant for other elements.
            cvMain.ReleaseMouseCapture();
            //设置拖动状态为false
            mMouseMoveImage = false;
            if (MouseContainImage())
                cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
            else
                cvMain.Cursor = System.Windows.Input.Cursors.Arrow;
            // Clearing cmMessage lets the next right-click build a new context menu.
            cmMessage = null;
            //是否关闭窗体
            if (mMouseUpClose)
            {
                // A press and release on the picture with no movement in between closes the
                // viewer; dragging, or btnOne_MouseDown, clears the flag first.
                this.Close();
                mMouseUpClose = false;
            }
        }
        /// <summary>
        /// 鼠标移入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse move handling is skipped until the pointer has entered the window.
            mIsActive = true;
        }
        /// <summary>
        /// 鼠标移出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            //移出判断左键状态
            if (e.LeftButton == MouseButtonState.Pressed)
                cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
            else
                cvMain.Cursor = System.Windows.Input.Cursors.Arrow;
            // Leaving the window ends any drag, so later moves only update the cursor.
            mIsActive = false;
            mMouseMoveImage = false;
        }
        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //根据滚轮记数刷新大小
            mRatioCount += e.Delta / 120;
            // One standard wheel notch reports Delta 120, so each notch is one zoom step; integer
            // division means a delta of 60 adds nothing.
            RefreshSize(mRatioCount, e.GetPosition(this));
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 刷新图片大小
        /// </summary>
        /// <param name="inWheelCount"></param>
        /// <param name="pnMouse"></param>
        private void RefreshSize(int inWheelCount, Point pnMouse)
        {
            //刷新记数后计算缩放比
            double dbRatio = GetRatio(inWheelCount);
            // Example: count -3 gives 0.9^3 = 0.729, which ShowRatio shows as 72% because the
            // percentage is truncated; count 5 gives 1.06^5 ≈ 1.3382, shown as 133.82%.
            ShowRatio(dbRatio);
            //刷新图片大小
            RefreshOne(dbRatio);
            // This must come after RefreshOne, which sets mRatioCount to 0; the delayed layout in
            // RefreshOne then reads this value through MaximizeImage.
            mRatioCount = inWheelCount;
        }
        /// <summary>
        /// 展现当前缩放比
        /// </summary>
        /// <param name="dbRatio"></param>
        private void ShowRatio(double dbRatio)
        {
            //缩放比小于1，展示整数的百分比
            if (dbRatio < 1)
                tbRatio.Text = ((int)(dbRatio * 100)).ToString() + "%";
            //缩放比大于1，展示两位小数的百分比
            else
                tbRatio.Text = ((int)(dbRatio * 10000) / 100.0).ToString() + "%";
            //设置文字按钮
            bdRatio.Visibility = Visibility.Visible;
            //文字按钮投影缩小
            System.Windows.Media.Effects.BlurEffect beEffect = new System.Windows.Media.Effects.BlurEffect();
            beEffect.Radius = 10;
            // The badge appears blurred while it is visible; MRatioTimer_Tick removes the blur
            // when the fade starts.
            bdRatio.Effect = beEffect;
            //动画全局变量
            mRatioTimer = new DispatcherTimer();
            mRatioTimer.Tick += MRatioTimer_Tick;
            mRatioTimer.Interval = TimeSpan.FromMilliseconds(750);
            // A new timer is created on every call; after 750 ms its tick starts the badge fade,
            // and the fade's completion stops whichever timer mRatioTimer holds at that time.
            mRatioTimer.Start();
            // Zooming also clears cmMessage so a later right-click can open the menu again.
            cmMessage = null;
        }
        /// <summary>
        /// 文字按钮隐藏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MRatioTimer_Tick(object sender, EventArgs e)
        {
            //动画开始
            AnimationTimeline aneDismiss = null;
            //关闭动画
            DoubleAnimation dbADismiss = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(1000));
            //文字按钮投影扩大
            System.Windows.Media.Effects.BlurEffect beEffect = new System.Windows.Media.Effects.BlurEffect();
            // The blur is removed and a one-second opacity fade from 1 to 0 is started on the
            // badge.
            beEffect.Radius = 0;
            //使用文字按钮淡出
            bdRatio.Effect = beEffect;
            aneDismiss = dbADismiss;
            //动画结束时设置文字按钮隐藏，并停止动画
            aneDismiss.Completed += delegate(object sender1, EventArgs e1)
            {
                // The badge is hidden only after the fade finishes, and the timer stored in
                // mRatioTimer is stopped there.
                bdRatio.Visibility = Visibility.Hidden;
                mRatioTimer.Stop();
            };
            //文字按钮开始播放动画
            aneDismiss.AutoReverse = false;
            bdRatio.BeginAnimation(UIElement.OpacityProperty, aneDismiss);
        }
        /// <summary>
        /// 100%按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOne_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the 100% step (count 0) and shows a fixed 100% badge rather than
            // one computed by ShowRatio.
            mInitRatioCount = 0;
            mRatioCount = (int)mInitRatioCount;
            tbRatio.Text = "100%";
            bdRatio.Visibility = Visibility.Visible;
            AnimationTimeline aneChangeIn = null;
            AnimationTimeline aneDismiss = null;
            // The badge opacity first animates from mInitRatio up to 1 in 500 ms; the chained
            // handler then fades it from 1 to 0 over one second.
            DoubleAnimation dbAChangeIn = new DoubleAnimation(mInitRatio, 1, TimeSpan.FromMilliseconds(500));
            DoubleAnimation dbADismiss = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(1000));
            System.Windows.Media.Effects.BlurEffect beEffect = new System.Windows.Media.Effects.BlurEffect();
            beEffect.Radius = 5;
            bdRatio.Effect = beEffect;
            aneChangeIn = dbAChangeIn;
            aneDismiss = dbADismiss;
            EventHandler aniHandler = delegate(object sender1, EventArgs e1)
            {
                bdRatio.BeginAnimation(UIElement.OpacityProperty, aneDismiss);
                beEffect.Radius = 0;
                bdRatio.Effect = beEffect;
                aneDismiss.AutoReverse = false;
            };
            // Both Completed handlers run on the same completion in subscription order: the first
            // starts the fade and removes the blur, the second detaches the first.
            aneChangeIn.Completed += aniHandler;
            aneChangeIn.AutoReverse = false;
            aneChangeIn.Completed += delegate(object sender1, EventArgs e1)
            {
                aneChangeIn.Completed -= aniHandler;
            };
            bdRatio.BeginAnimation(UIElement.OpacityProperty, aneChangeIn);
            // RefreshOne sets the count to 0 itself, so its delayed layout draws the picture at
            // its pixel size.
            RefreshOne(1);
        }
        /// <summary>
        /// 刷新图片为100%大小
        /// </summary>
        /// <param name="dbRatio"></param>
        private void RefreshOne(double dbRatio)
        {
            // Pixel sizes are read now and captured by the handlers, which run later.
            double dbImageWidth = imImage.PixelWidth;
            double dbImageHeight = imImage.PixelHeight;
            AnimationTimeline aneChangeIn = null;
            // The layout is done in the Completed handlers of these 500 ms opacity animations on
            // the image, so the picture is resized after the animation rather than at the call.
            DoubleAnimation dbAChangeIn = new DoubleAnimation(0, 500, TimeSpan.FromMilliseconds(500));
            aneChangeIn = dbAChangeIn;
            AnimationTimeline aneChangeOut = null;
            DoubleAnimation dbAChangeOut = new DoubleAnimation(0, 500, TimeSpan.FromMilliseconds(500));
            aneChangeOut = dbAChangeOut;
            cvMain.Cursor = System.Windows.Input.Cursors.ScrollAll;
            //计算图片位置
            aneChangeIn.Completed += delegate(object sender1, EventArgs e1)
            {
                // The first handler places the picture at its natural pixel size, centred, or at
                // the margin on an axis where it is larger than the canvas. Example: 1000 wide on
                // an 800 canvas gives -100, replaced by 5.
                double dbXFull = (CanvasWidth - dbImageWidth) / 2;
                if (dbXFull < 0)
                    dbXFull = mWindowBorder;
                double dbYFull = (CanvasHeight - dbImageHeight) / 2;
                if (dbYFull < 0)
                    dbYFull = mWindowBorder;
                SetImageRectangle(new Rect(dbXFull, dbYFull, dbImageWidth, dbImageHeight));
            };
            //图片淡出动画
            imImage.BeginAnimation(UIElement.OpacityProperty, aneChangeIn);
            //结束设置图片位置
            aneChangeOut.Completed += delegate(object sender1, EventArgs e1)
            {
                // The second handler places the picture at dbRatio scale in the same way, then
                // MaximizeImage recentres it at the size given by mRatioCount at that moment.
                double dbXFullOut = (CanvasWidth - dbImageWidth * dbRatio) / 2;
                if (dbXFullOut < 0)
                    dbXFullOut = mWindowBorder;
                double dbYFullOut = (CanvasHeight - dbImageHeight * dbRatio) / 2;
                if (dbYFullOut < 0)
                    dbYFullOut = mWindowBorder;
                SetImageRectangle(new Rect(dbXFullOut, dbYFullOut, dbImageWidth * dbRatio, dbImageHeight * dbRatio));
                MaximizeImage();
            };
            //图片淡入动画
            imImage.BeginAnimation(UIElement.OpacityProperty, aneChangeOut);
            // This reset happens before either handler runs; RefreshSize overwrites it afterwards
            // with the requested step.
            mRatioCount = 0;
        }

        /// <summary>
        /// 全屏按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFull_Click(object sender, RoutedEventArgs e)
        {
            //设置无标题栏
            this.WindowStyle = WindowStyle.None;
            //设置为全屏模式
            this.WindowState = WindowState.Maximized;
            // Full screen removes the title bar and maximizes the window; btnNormal_Click restores
            // a three-D border and the normal state.
            mIsFull = true;
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            this.WindowStyle = WindowStyle.ThreeDBorderWindow;
            this.WindowState = WindowState.Normal;
            mIsFull = false;
        }
        /// <summary>
        /// 自动缩放点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMagnify_Click(object sender, RoutedEventArgs e)
        {
            // The zoom buttons step the count by one from its current value, passing (0,0) as the
            // point.
            RefreshSize(mRatioCount + 1, new Point());
            cmMessage = null;
        }
        /// <summary>
        /// 自动缩小点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShrink_Click(object sender, RoutedEventArgs e)
        {
            RefreshSize(mRatioCount - 1, new Point());
            cmMessage = null;
        }
        /// <summary>
        /// 旋转按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            // Rotation cycles through 0, 90, 180 and 270 degrees and back to 0; InitSize then
            // refits the picture, which discards the current zoom.
            mRotate += 90;
            if (mRotate == 360)
                mRotate = 0;
            imImage.Rotate = mRotate;
            InitSize();
            cmMessage = null;
        }
        /// <summary>
        /// 右键抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // While cmMessage is set a right-click does nothing; it is cleared by left-button
            // release, zooming and rotating.
            if (cmMessage != null)
                return;
            // The menu is built on each allowed right-click with two items, copy and forward,
            // whose headers come from Language.
            cmMessage = new ContextMenu();
            MenuItem miTag = new MenuItem();
            miTag.Click += McmwWindow_Copy;
            miTag.Header = Language.CopyImage;
            cmMessage.Items.Add(miTag);
            miTag = new MenuItem();
            miTag.Click += McmwWindow_Transmit;
            miTag.Header = Language.TransmitImage;
            cmMessage.Items.Add(miTag);
            cmMessage.IsOpen = true;
        }
        /// <summary>
        /// 复制图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void McmwWindow_Copy(object sender, EventArgs e)
        {
            // The image goes to the clipboard as a file drop list holding its path, so pasting
            // yields the file rather than bitmap data.
            Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection { Image.ImagePath });
        }
        /// <summary>
        /// 转发图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void McmwWindow_Transmit(object sender, EventArgs e)
        {
            // A standalone image is forwarded by its path; an image shown from a message forwards
            // the whole message.
            if (Message == null)
                TransmitWindow.ShowTransmit(Image.ImagePath);
            else
                TransmitWindow.ShowTransmit(Message);
        }
        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Passes the source path and its extension to MCMethod.SaveFileAs.
            MCMethod.SaveFileAs(Image.ImagePath, MCMethod.GetFileExtension(Image.ImagePath));
        }
        /// <summary>
        /// 获取image大小和坐标
        /// </summary>
        /// <returns></returns>
        private Rect GetImageRectangle()
        {
            Point pn = GetImagePosition();
            // Position comes from the image control's origin translated into canvas coordinates,
            // and size from its rendered ActualWidth and ActualHeight.
            return new Rect(pn.X, pn.Y, imImage.ActualWidth, imImage.ActualHeight);
        }
        /// <summary>
        /// 设置image大小和坐标
        /// </summary>
        /// <param name="drImage"></param>
        private void SetImageRectangle(Rect drImage)
        {
            // Position goes through the Canvas attached properties; size goes to RcWidth and
            // RcHeight truncated to whole pixels, so 861.4 becomes 861.
            Canvas.SetLeft(imImage, drImage.X);
            Canvas.SetTop(imImage, drImage.Y);
            imImage.RcWidth = (int)drImage.Width;
            imImage.RcHeight = (int)drImage.Height;
        }

        /// <summary>
        /// 获取图片坐标
        /// </summary>
        /// <returns></returns>
        private Point GetImagePosition()
        {
            //获取当前Canvas位置
            Point pn = imImage.TranslatePoint(new Point(), cvMain);
            //计算当前图片坐标
            return new Point(pn.X, pn.Y);
        }
        /// <summary>
        /// MouseDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOne_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The event is left unhandled so it keeps routing, and close-on-release is cancelled
            // so that pressing this button does not close the viewer.
            e.Handled = false;
            mMouseUpClose = false;
        }
        /// <summary>
        /// 鼠标是否在图片范围内
        /// </summary>
        /// <returns></returns>
        private bool MouseContainImage()
        {
            // Relies on the image control's IsMouseOver, which also counts the pointer being over
            // its child elements.
            return (imImage.IsMouseOver);
        }

        /// <summary>
        /// The previous/next buttons appear only while the pointer is over their border strip.
        /// </summary>
        private void bdLeft_MouseEnter(object sender, MouseEventArgs e)
        {
            btnLeft.Visibility = Visibility.Visible;
        }

        private void bdLeft_MouseLeave(object sender, MouseEventArgs e)
        {
            btnLeft.Visibility = Visibility.Hidden;
        }

        private void bdRight_MouseEnter(object sender, MouseEventArgs e)
        {
            btnRight.Visibility = Visibility.Visible;
        }

        private void bdRight_MouseLeave(object sender, MouseEventArgs e)
        {
            btnRight.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 左侧图片点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Moves to the neighbouring image message and refits; the Image setter reached through
            // SwitchImage has already run InitSize once.
            MCMessageImage mcmImage = LeftImage();
            if (mcmImage == null)
                return;
            SwitchImage(mcmImage);
            InitSize();
        }
        /// <summary>
        /// 右侧图片点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            MCMessageImage mcmImage = RightImage();
            if (mcmImage == null)
                return;
            SwitchImage(mcmImage);
            InitSize();
        }
        /// <summary>
        /// 获取相对于消息的左侧图片
        /// </summary>
        /// <returns></returns>
        private MCMessageImage LeftImage()
        {
            // Navigation needs the message's owner and a known position in it; a MessageIndex of
            // -1 stops it.
            if (Message == null)
                return null;
            if (Message.FirstOwner == null)
                return null;
            MCMessage mcmFirst = Message.FirstOwner;
            if (Message.MessageIndex == -1)
                return null;
            // Searches backwards for the nearest image message whose first image file exists, then
            // wraps from the end down to just after the current one. Example: five messages,
            // current index 1, only index 3 qualifies: index 0 fails, the wrap checks 4 then 3 and
            // returns 3. The result is null when no other message qualifies.
            int iTag = Message.MessageIndex - 1;
            while (iTag >= 0)
            {
                if (mcmFirst.Messages[iTag] is MCMessageImage
                        && ((MCMessageImage)mcmFirst.Messages[iTag]).Images.Count > 0
                        && File.Exists(((MCMessageImage)mcmFirst.Messages[iTag]).Images[0].ImagePath))
                {
                    return (MCMessageImage)mcmFirst.Messages[iTag];
                }
                iTag--;
            }
            iTag = mcmFirst.Messages.Count - 1;
            while (iTag > Message.MessageIndex)
            {
                if (mcmFirst.Messages[iTag] is MCMessageImage
                        && ((MCMessageImage)mcmFirst.Messages[iTag]).Images.Count > 0
                        && File.Exists(((MCMessageImage)mcmFirst.Messages[iTag]).Images[0].ImagePath))
                {
                    return (MCMessageImage)mcmFirst.Messages[iTag];
                }
                iTag--;
            }
            return null;
        }
        /// <summary>
        /// KeyDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Home)
            {
                // Home and End jump to the owner's first or last message only if it is an image
                // message; SwitchImage then returns early when its file is not on disk.
                if (Message != null && Message.FirstOwner != null
                        && Message.FirstOwner.Messages[0] is MCMessageImage)
                    SwitchImage((MCMessageImage)Message.FirstOwner.Messages[0]);
                // All four keys are marked handled even when nothing switches, so they don't reach
                // other controls.
                e.Handled = true;
            }
            else if (e.Key == Key.End)
            {
                if (Message != null && Message.FirstOwner != null
                        && Message.FirstOwner.Messages[Message.FirstOwner.Messages.Count - 1] is MCMessageImage)
                    SwitchImage((MCMessageImage)Message.FirstOwner.Messages[Message.FirstOwner.Messages.Count - 1]);
                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                // The arrow keys use the same wrap-around search as the side buttons.
                MCMessageImage mcmImage = LeftImage();
                if (mcmImage != null)
                {
                    SwitchImage(mcmImage);
                    InitSize();
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                MCMessageImage mcmImage = RightImage();
                if (mcmImage != null)
                {
                    SwitchImage(mcmImage);
                    InitSize();
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// 获取相对于消息的右侧图片
        /// </summary>
        /// <returns></returns>
        private MCMessageImage RightImage()
        {
            if (Message == null)
                return null;
            if (Message.FirstOwner == null)
                return null;
            MCMessage mcmFirst = Message.FirstOwner;
            if (Message.MessageIndex == -1)
                return null;
            // Mirror of LeftImage: searches forward, then wraps from index 0 up to just before the
            // current message. Example: current index 3 of five, only index 1 qualifies: index 4
            // fails, the wrap checks 0 then 1 and returns 1.
            int iTag = Message.MessageIndex + 1;
            while (iTag < mcmFirst.Messages.Count)
            {
                if (mcmFirst.Messages[iTag] is MCMessageImage
                        && ((MCMessageImage)mcmFirst.Messages[iTag]).Images.Count > 0
                        && File.Exists(((MCMessageImage)mcmFirst.Messages[iTag]).Images[0].ImagePath))
                {
                    return (MCMessageImage)mcmFirst.Messages[iTag];
                }
                iTag++;
            }
            iTag = 0;
            while (iTag < Message.MessageIndex)
            {
                if (mcmFirst.Messages[iTag] is MCMessageImage
                        && ((MCMessageImage)mcmFirst.Messages[iTag]).Images.Count > 0
                        && File.Exists(((MCMessageImage)mcmFirst.Messages[iTag]).Images[0].ImagePath))
                {
                    return (MCMessageImage)mcmFirst.Messages[iTag];
                }
                iTag++;
            }
            return null;
        }
        #region Ratio函数
        /// <summary>
        /// 根据记数获取比例
        /// </summary>
        /// <param name="inCount"></param>
        /// <returns></returns>
        private double GetRatio(int inCount)
        {
            // Maps a zoom count to a scale: each step down multiplies by 0.9 and each step up by
            // 1.06, so -1 is 90% and +1 is 106%. Because the factors differ, one step down then
            // one up gives count 0 again but never the scale 0.954 in between as a resting value.
            if (inCount == 0)
                return 1;
            if (inCount < 0)
                return Math.Pow(0.9, -inCount);
            return Math.Pow(1.06, inCount);
        }
        /// <summary>
        /// 根据比例计算记数
        /// </summary>
        /// <param name="dbRatio"></param>
        /// <returns></returns>
        private double GetCount(double dbRatio)
        {
            // Inverse of GetRatio: for ratios below 1, Math.Log(1/r, 0.9) is negative. Example:
            // 0.729 gives 1/0.729 ≈ 1.372, whose log base 0.9 is -3, matching GetRatio(-3); ratios
            // above 1 use log base 1.06. The result is not rounded, and InitSize truncates it.
            if (dbRatio == 1)
                return 0;
            if (dbRatio < 1)
                return Math.Log(1 / dbRatio, 0.9);
            return Math.Log(dbRatio, 1.06);
        }
        #endregion
        /// <summary>
        /// 释放锁定
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once per window: the canvas is emptied, the image control disposed and the
            // named controls released, then the flag is set so repeat calls do nothing.
            if (!disposedValue)
            {
                cvMain.Children.Clear();
                imImage.Dispose();
                bdLeft = null;
                btnLeft = null;
                bdRight = null;
                btnRight = null;
                btnClose = null;
                bdRatio = null;
                tbRatio = null;
                btnOne = null;
                btnFull = null;
                btnNormal = null;
                btnMagnify = null;
                btnShrink = null;
                btnRotate = null;
                btnSave = null;
                disposedValue = true;
            }
        }
        bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// 释放锁定
        /// </summary>
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入以上 Dispose(bool disposing)中。
            Dispose(true);
        }
    }

    /// <summary>
    /// Plain value type holding left, top, width and height as doubles, set through the constructor
    /// or the four properties.
    /// </summary>
    public struct DoubleRectangle
    {
        private double mLeft;
        private double mTop;
        private double mWidth;
        private double mHeight;

        public double Left
        {
            get { return mLeft; }
            set { mLeft = value; }
        }
        public double Top
        {
            get { return mTop; }
            set { mTop = value; }
        }
        public double Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }
        public double Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }
        public DoubleRectangle(double dbLeft, double dbTop, double dbWidth, double dbHeight)
        {
            mLeft = dbLeft;
            mTop = dbTop;
            mWidth = dbWidth;
            mHeight = dbHeight;
        }
    }
}
