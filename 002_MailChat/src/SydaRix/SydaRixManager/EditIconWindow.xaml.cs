/*
 * Lets the user pick, zoom, rotate and drag a picture for an MCIcon inside a square frame 333
 * units wide, then commit the result to the icon. Both constructors set the zoom limits and the
 * starting image path and call InitTrackMatte, which loads the bitmap through InitImage, pushes
 * the pending path and crop into the icon with RefreshOK, and records the starting state with
 * SetInit. Zoom and rotation go through the RatioCount and Rotate setters into
 * RefreshImageRectangle, which rescales around a pivot and animates the result with
 * SetImageRectangle, while the mouse handlers drag the image on cvMain. OK writes the picture or a
 * built-in default to the icon; Cancel and Close restore the starting zoom and rotation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using Microsoft.WindowsAPICodePack;
using Microsoft.WindowsAPICodePack.Dialogs;
using Tools;
using MailChatControl;
using MailChat;

namespace SydaRix
{
    /// <summary>
    /// EditIconWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditIconWindow : WindowMC
    {
        private String mNewImagePath;
        /// <summary>
        /// The image path recorded by SetInit. RefreshOK and btnOk_Click compare ImagePath against
        /// it to tell whether the picture changed.
        /// </summary>
        private String mInitImagePath;

        /// <summary>
        /// Zoom step and rotation recorded at the last SetInit; Cancel and Close put these values
        /// back.
        /// </summary>
        private int mInitRatioCount;
        private int mInitRotate;

        /// <summary>
        /// The picture file being edited; null means no picture is shown.
        /// </summary>
        private String mImagePath;

        /// <summary>
        /// Public copy of the current path; it is "" when no picture is chosen or loading failed.
        /// </summary>
        public String ImagePath{
            get; private set;
        }
        /// <summary>
        /// Pixel size of the loaded bitmap. GetImageRectangle multiplies it by mRatio to get the
        /// on-screen size.
        /// </summary>
        public double mImageWidth;
        public double mImageHeight;
        private int mRotate;
        /// <summary>
        /// The zoom step; the scale is 1.25 raised to this count, clamped to the range -24 to 16 in
        /// RefreshImageRectangle.
        /// </summary>
        private int mRatioCount;
        private int mMaxRatioCount;
        private int mMinRatioCount;
        /// <summary>
        /// The current scale, always equal to 1.25 to the power mRatioCount after each refresh.
        /// </summary>
        private double mRatio;
        private double mMaxRatio;
        private double mMinRatio;

        /// <summary>
        /// Last pointer position on cvMain during a drag; mMouseMoveImage is true from a press on
        /// the image until the button is released.
        /// </summary>
        private Point mMouseImagePoint;
        private bool mMouseMoveImage;

        /// <summary>
        /// The setter does not store the value itself. RefreshImageRectangle clamps it and zooms
        /// around (imImage.Width/2, imImage.Height/2), and if the current rectangle cannot be read,
        /// the new value is dropped.
        /// </summary>
        public int RatioCount
        {
            get
            {
                return mRatioCount;
            }
            set
            {
                RefreshImageRectangle(new Point(imImage.Width / 2, imImage.Height / 2), value, mRotate);
            }
        }

        public int Rotate
        {
            get
            {
                return mRotate;
            }
            set
            {
                RefreshImageRectangle(new Point(imImage.Width / 2, imImage.Height / 2), mRatioCount, value);
            }
        }

        public String NewImagePath { get; private set; }

        /// <summary>
        /// Opens with no track picture: mImagePath stays null, so InitTrackMatte hides imImage. The
        /// icon's source image is saved as temp.png under adata\conpics and shown from that
        /// absolute path.
        /// </summary>
        public EditIconWindow(MCIcon mciIcon)
            : base()
        {
            InitializeComponent();

            mMaxRatioCount = 16;
            mMinRatioCount = -24;

            // The limits are about 35.5 times for 16 steps and about 0.0047 times for -24 steps.
            mMaxRatio = Math.Pow(1.25, mMaxRatioCount);
            mMinRatio = Math.Pow(1.25, mMinRatioCount);
            mRatio = 1;

            mInitRatioCount = 0;
            mInitRotate = 0;

            mImagePath = null;

            InitTrackMatte();

            Uri uriImage;
            ImageSource imsImage;

            uriImage = new Uri(mciIcon.SourceImagePath, UriKind.Relative);
            imsImage = new BitmapImage(uriImage);

            if (imsImage != null)
            {
                String strImagePath;

                strImagePath = SydaRixManager.mChatPath + @"\adata\conpics" + @"\" + "temp" + ".png";

                (imsImage as BitmapImage).SaveAs(strImagePath);
                imsImage = new BitmapImage(new Uri(strImagePath, UriKind.Absolute));

                cicIcon.SourceImage = imsImage;
                cicIcon.SourceImagePath = strImagePath;
            }
            else
            {
                cicIcon.SourceImage = null;
                cicIcon.SourceImagePath = null;
            }

            this.SetSize(WindowSizeMode.ImageMin, 38, 0, 488, 367, 384, 0);
            this.SetSize(WindowSizeMode.ImageNormal, 30, 0, 510, 367, 384, 0);
            this.SetSize(WindowSizeMode.ImageMax, 22, 0, 534, 367, 384, 0);

        }

        /// <summary>
        /// Picks the first non-null of the icon's TrackImagePath, its DestinationImagePath and the
        /// strImagePath argument. The icon's own source path is kept instead of a temp copy.
        /// </summary>
        public EditIconWindow(MCIcon mciIcon, String strImagePath)
            : base()
        {
            InitializeComponent();

            mMaxRatioCount = 16;
            mMinRatioCount = -24;

            mMaxRatio = Math.Pow(1.25, mMaxRatioCount);
            mMinRatio = Math.Pow(1.25, mMinRatioCount);
            mRatio = 1;

            mInitRatioCount = 0;
            mInitRotate = 0;

            mImagePath = mciIcon.TrackImagePath;
            if (mImagePath == null) mImagePath = mciIcon.DestinationImagePath;

            if (mImagePath == null) mImagePath = strImagePath;

            InitTrackMatte();

            Uri uriImage;
            ImageSource imsImage;

            uriImage = new Uri(mciIcon.SourceImagePath, UriKind.Relative);
            imsImage = new BitmapImage(uriImage);

            if (imsImage != null)
            {
                cicIcon.SourceImage = imsImage;
                cicIcon.SourceImagePath = mciIcon.SourceImagePath;
            }
            else
            {
                cicIcon.SourceImage = null;
                cicIcon.SourceImagePath = null;
            }

            this.SetSize(WindowSizeMode.ImageMin, 38, 0, 488, 367, 384, 0);
            this.SetSize(WindowSizeMode.ImageNormal, 30, 0, 510, 367, 384, 0);
            this.SetSize(WindowSizeMode.ImageMax, 22, 0, 534, 367, 384, 0);

        }

        /// <summary>
        /// Order matters here. A load failure hides the image and returns before RefreshOK and
        /// SetInit, so the starting state is not recorded. On success, RefreshOK runs before
        /// SetInit and so compares the new ImagePath with the previously recorded start path, which
        /// is null the first time.
        /// </summary>
        private void InitTrackMatte()
        {
            if (mImagePath == null)
            {
                ImagePath = "";
                imImage.Visibility = Visibility.Collapsed;
            }
            else
            {
                imImage.Visibility = Visibility.Visible;
                try
                {
                    InitImage();
                }
                catch (Exception ex)
                {
                    ImagePath = "";
                    imImage.Visibility = Visibility.Collapsed;

                    mLog.Debug(ex.Message);
                    return;
                }
            }

            RefreshOK();
            SetInit();
        }

        /// <summary>
        /// The path must be absolute, otherwise the Uri constructor throws and InitTrackMatte
        /// catches it. The pixel size is stored before RefreshImageRectangle, because
        /// GetImageRectangle reads it. The reset to step 0 and rotation 0 divides by the old
        /// mRatio, so a picture loaded while zoomed to step 2 gets dRatio = 1/1.5625 = 0.64.
        /// </summary>
        private void InitImage()
        {
            ImagePath = mImagePath;

            BitmapImage biImage;
            Rect rcImage;
            Uri uriImage;

            uriImage = new Uri(mImagePath, UriKind.Absolute);
            biImage = new BitmapImage(uriImage);

            if (biImage != null)
            {
                mImageWidth = biImage.PixelWidth;
                mImageHeight = biImage.PixelHeight;

                RefreshImageRectangle(new Point(imImage.Width / 2, imImage.Height / 2), 0, 0);

                imImage.Source = biImage;
            }
            else
            {
                ImagePath = "";

                imImage.Visibility = Visibility.Collapsed;

            }
        }

        /// <summary>
        /// Records the current zoom, rotation and path as the state that Cancel and Close restore
        /// and that RefreshOK and btnOk_Click compare against.
        /// </summary>
        private void SetInit()
        {
            mInitRatioCount = RatioCount;
            mInitRotate = Rotate;
            mInitImagePath = mImagePath;
        }

        /// <summary>
        /// The dialog opens in the current picture's folder and accepts png, jpg, jpeg, gif and bmp
        /// files. On OK the icon's DataExtra is replaced by a new dictionary holding the chosen
        /// path and rotation 0. InitTrackMatte then reloads the picture and calls SetInit again, so
        /// a later Cancel returns to the new picture at step 0 rather than to the picture shown
        /// when the window opened.
        /// </summary>
        private void btnLocal_Click(object sender, RoutedEventArgs e)
        {
            MCIcon mciIcon;
            Dictionary<Object, Object> dicExtra;
            Object objNewImagePath;

            mciIcon = cicIcon.mciIcon;

            dicExtra = mciIcon.DataExtra as Dictionary<Object, Object>;
            objNewImagePath = null;
            if (dicExtra != null) dicExtra.TryGetValue(Tag.ConversationIcon_NewImagePath, out objNewImagePath);
            mNewImagePath = objNewImagePath as String;
            if (mNewImagePath == null) mNewImagePath = "";

            CommonOpenFileDialog cofdLocal;

            cofdLocal = new CommonOpenFileDialog();
            cofdLocal.RestoreDirectory = true;

            cofdLocal.DefaultDirectory = ((mImagePath == null) ? "" : System.IO.Path.GetDirectoryName(mImagePath));
            cofdLocal.Filters.Add(new CommonFileDialogFilter("图像文件", "png;jpg;jpeg;gif;bmp"));
            CommonFileDialogResult res = cofdLocal.ShowDialog(this);
            if (res == CommonFileDialogResult.Ok) 
            {
                mImagePath = cofdLocal.FileName;
                Dictionary<Object, Object> dicData = new Dictionary<Object, Object>();
                dicData.Add(Tag.ConversationIcon_NewImagePath, mImagePath);
                dicData.Add(Tag.ConversationIcon_Rotate, 0);
                mciIcon.DataExtra = dicData;

                InitTrackMatte();
            }
        }

        /// <summary>
        /// Clears both the preview and the chosen picture, so ImagePath becomes "". Unless the
        /// start path was also "", OK will then assign the built-in default image.
        /// </summary>
        private void btnClear_Click(object sender, MouseButtonEventArgs e)
        {
            cicIcon.SourceImage = null;
            cicIcon.SourceImagePath = null;

            mImagePath = null;
            ImagePath = "";
            imImage.Visibility = Visibility.Collapsed;

            RefreshOK();

        }

        /// <summary>
        /// Does nothing while the path equals the starting one. Otherwise it stores the path and
        /// the crop in ImageExtend as four space-separated fractions of 333, with X and Y shifted
        /// by 18. For example, a rectangle at (-18,-18) sized 333x333 is stored as "0 0 1 1".
        /// </summary>
        private void RefreshOK()
        {
            if (ImagePath == mInitImagePath)
            {
                MCIcon mciIcon;

                mciIcon = cicIcon.mciIcon;
            }
            else
            {
                MCIcon mciIcon;
                Rect rcDestination;

                mciIcon = cicIcon.mciIcon;
                mciIcon.ImageExtend.SetData(Tag.ConversationIcon_NewImagePath, mImagePath);

                rcDestination = GetImageRectangle();

                mciIcon.ImageExtend.SetData(Tag.ConversationCommunity_TrackRectangle,
                    "" + ((rcDestination.X + 18) / 333) +
                    " " + ((rcDestination.Y + 18) / 333) +
                    " " + ((rcDestination.Width) / 333) +
                    " " + ((rcDestination.Height) / 333));

            }
        }
        /// <summary>
        /// Writes nothing when the path is unchanged, so a zoom or rotation on the starting picture
        /// is not saved here. A cleared picture restores the built-in resource with a clip of
        /// (18,18,333,333); any other picture is saved from the preview bitmap.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ImagePath != mInitImagePath)
            {
                if (ImagePath == "")
                {
                    MCIcon mciIcon;

                    mciIcon = cicIcon.mciIcon;

                    mciIcon.SourceImage = new BitmapImage(new Uri("Resources/icon27080.png", UriKind.Relative));
                    mciIcon.SourceImagePath = "Resources/icon27080.png";

                    mciIcon.ClipRectangle = new Rect(18, 18, 333, 333);
                    mciIcon.Rotate = mInitRotate;

                    mciIcon.DestinationImage = null;
                    mciIcon.DestinationImagePath = null;

                    mciIcon.TrackImagePath = ImagePath;

                    // TrackImagePath was just set to "", which is not null, so the grid branch is
                    // used. For example, GridColumn 1, GridRow 0 and a 1x1 size give
                    // Rect(333,0,333,333).
                    mciIcon.TrackRectangle = (mciIcon.TrackImagePath == null) ? new Rect(0, 0, 0, 0) :
                        new Rect(mciIcon.GridColumn * 333, mciIcon.GridRow * 333,
                            mciIcon.GridWidth * 333, mciIcon.GridHeight * 333);

                    
                }
                else
                {
                    MCIcon mciIcon;

                    mciIcon = cicIcon.mciIcon;

                    mciIcon.Width = 1;
                    mciIcon.Height = 1;

                    if (mImagePath != null)
                    {
                        String strImagePath;

                        // When mChatPath is null or empty, the save target falls back to the
                        // icon's own TrackImagePath.
                        strImagePath = SydaRixManager.mChatPath + @"\adata\conpics" + @"\" + "temp" + ".png";
                        if (SydaRixManager.mChatPath == null || SydaRixManager.mChatPath.Length < 1) strImagePath = mciIcon.TrackImagePath;
  
                        // The copy without overwrite is reached only when the temp file does not
                        // exist yet; it seeds that file from the existing track picture.
                        if (System.IO.File.Exists(strImagePath) == false && mciIcon.TrackImagePath != null)
                        {
                            System.IO.File.Copy(mciIcon.TrackImagePath, strImagePath);
                        }

                        (imImage.Source as BitmapImage).SaveAs(strImagePath);

                        // After saving the preview into temp.png, the file is copied over the
                        // track picture with overwrite, unless both paths are the same.
                        if (mciIcon.TrackImagePath != null && strImagePath != mciIcon.TrackImagePath)
                        {
                            System.IO.File.Copy(strImagePath, mciIcon.TrackImagePath, true);
                        }

                    }
                }
            }

            this.Close();
        }
        /// <summary>
        /// Restoring through the setters re-runs RefreshImageRectangle, so the preview animates
        /// back. Data that RefreshOK already wrote into the icon's ImageExtend is not reverted.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            RatioCount = mInitRatioCount;
            Rotate = mInitRotate;

            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            RatioCount = mInitRatioCount;
            Rotate = mInitRotate;

            this.Close();
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mTitle.DragMove();
        }

        /// <summary>
        /// Each click turns the image 90 degrees, and the value is not wrapped: four left clicks
        /// give -360.
        /// </summary>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            Rotate -= 90;
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            Rotate += 90;
        }

        /// <summary>
        /// One zoom step per click; at the limits the clamp in RefreshImageRectangle keeps the
        /// count unchanged.
        /// </summary>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            RatioCount += 1;
        }

        private void btnShrinkDown_Click(object sender, RoutedEventArgs e)
        {
            RatioCount -= 1;

        }

        /// <summary>
        /// Zooms only when Control is the only modifier held, because the check uses equality. Each
        /// wheel event moves exactly one step, whatever the size of the delta.
        /// </summary>
        private void cvMain_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                RatioCount += ((e.Delta > 0) ? 1 : -1);
            }
        }

        /// <summary>
        /// Scales the current rectangle about the pivot by the ratio between the new scale and the
        /// old one. For example, going from step 0 to step 1 gives dRatio 1.25, so X = -50 with
        /// pivot X 166.5 becomes (-50-166.5)*1.25+166.5 = -104.125, and a width of 333 becomes
        /// 416.25. Rotation is applied separately as a render transform about the centre and does
        /// not change the rectangle.
        /// </summary>
        private void RefreshImageRectangle(Point pnMouse, int inNewRatioCount, int inNewRotate)
        {
            Rect rcImage;
            double dNewRatio;
            double dRatio;

            try
            {
                rcImage = GetImageRectangle();
            }
            catch (Exception ex)
            {
                return;
            }

            if (inNewRatioCount >= mMaxRatioCount) inNewRatioCount = mMaxRatioCount;
            if (inNewRatioCount <= mMinRatioCount) inNewRatioCount = mMinRatioCount;

            dNewRatio = Math.Pow(1.25, inNewRatioCount);
            // mRatio is still the old scale here, which GetImageRectangle also used, so the
            // division yields the step between the two scales.
            dRatio = dNewRatio / mRatio;

            rcImage.X = (rcImage.X - pnMouse.X) * dRatio + pnMouse.X;
            rcImage.Y = (rcImage.Y - pnMouse.Y) * dRatio + pnMouse.Y;
            rcImage.Width = rcImage.Width * dRatio;
            rcImage.Height = rcImage.Height * dRatio;

            mRatioCount = inNewRatioCount;
            mRotate = inNewRotate;
            mRatio = dNewRatio;

            imImage.RenderTransformOrigin = new Point(0.5, 0.5);
            imImage.RenderTransform = new RotateTransform(mRotate);

            SetImageRectangle(rcImage);
        }

        /// <summary>
        /// Animates imImage's Canvas.Left, Canvas.Top, Width and Height to the target rectangle
        /// over 200 ms.
        /// </summary>
        private void SetImageRectangle(Rect drImage)
        {
            double x;
            double y;
            double w;
            double h;

            x = drImage.X;
            y = drImage.Y;
            w = drImage.Width;
            h = drImage.Height;

            // Width and Height are set to 333 first, so the size animations always start from 333
            // and GetImageRectangle centres the bitmap on that box.
            imImage.Width = imImage.Height = 333;

            /// 动画开始
            Storyboard stbOpacity;
            stbOpacity = new Storyboard();

            DoubleAnimation dblXAnimation = new DoubleAnimation(Canvas.GetLeft(imImage), x, TimeSpan.FromMilliseconds(200));
            Storyboard.SetTarget(dblXAnimation, imImage);
            Storyboard.SetTargetProperty(dblXAnimation, new PropertyPath("(Canvas.Left)"));
            stbOpacity.Children.Add(dblXAnimation);

            DoubleAnimation dblYAnimation = new DoubleAnimation(Canvas.GetTop(imImage), y, TimeSpan.FromMilliseconds(200));
            Storyboard.SetTarget(dblYAnimation, imImage);
            Storyboard.SetTargetProperty(dblYAnimation, new PropertyPath("(Canvas.Top)"));
            stbOpacity.Children.Add(dblYAnimation);

            DoubleAnimation dblWAnimation = new DoubleAnimation(imImage.Width, w, TimeSpan.FromMilliseconds(200));
            Storyboard.SetTarget(dblWAnimation, imImage);
            Storyboard.SetTargetProperty(dblWAnimation, new PropertyPath("(FrameworkElement.Width)"));
            stbOpacity.Children.Add(dblWAnimation);

            DoubleAnimation dblHAnimation = new DoubleAnimation(imImage.Height, h, TimeSpan.FromMilliseconds(200));
            Storyboard.SetTarget(dblHAnimation, imImage);
            Storyboard.SetTargetProperty(dblHAnimation, new PropertyPath("(FrameworkElement.Height)"));
            stbOpacity.Children.Add(dblHAnimation);

            stbOpacity.Begin();
        }

        /// <summary>
        /// Turns the canvas position of imImage into the rectangle of the scaled bitmap centred on
        /// it. For example, with a 666-pixel-wide bitmap at ratio 1 in a 333-wide box, w is 666 and
        /// X moves left by 166.5. It returns an empty rectangle when the box is narrower than 1.
        /// </summary>
        private Rect GetImageRectangle()
        {
            double x;
            double y;
            double w;
            double h;

            if (imImage.Width < 1) return new Rect(0, 0, 0, 0);

            x = Canvas.GetLeft(imImage);
            y = Canvas.GetTop(imImage);

            w = mImageWidth * mRatio;
            h = mImageHeight * mRatio;

            x -= (w - imImage.Width) / 2;
            y -= (h - imImage.Height) / 2;

            return new Rect(x, y, w, h);
        }

        /// <summary>
        /// Raw Canvas.Left and Canvas.Top of imImage, with no centring or scaling applied.
        /// </summary>
        private Point GetImagePosition()
        {
            double x;
            double y;

            x = Canvas.GetLeft(imImage);
            y = Canvas.GetTop(imImage);

            return new Point(x, y);
        }

        /// <summary>
        /// Uses strict comparisons, so a press exactly on the edge does not count as inside. It
        /// returns false if the rectangle cannot be computed.
        /// </summary>
        private bool MouseContainImage()
        {
            Point pnDown;
            Rect rcImage;

            pnDown = Mouse.GetPosition(cvMain);
            rcImage = new Rect(Double.NaN, Double.NaN, Double.NaN, Double.NaN);

            try
            {
                rcImage = GetImageRectangle();
            }
            catch (Exception ex)
            {
                return false;
            }

            if (pnDown.X > rcImage.X && pnDown.X < rcImage.X + rcImage.Width &&
                pnDown.Y > rcImage.Y && pnDown.Y < rcImage.Y + rcImage.Height)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events coming to cvMain while the pointer leaves
        /// it during a drag.
        /// </summary>
        private void cvMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!MouseContainImage()) return;

            mMouseImagePoint = Mouse.GetPosition(cvMain);
            mMouseMoveImage = true;

            cvMain.CaptureMouse();
        }

        /// <summary>
        /// Moves the image by the delta since the last event and then updates the stored point, so
        /// each step adds only the new movement.
        /// </summary>
        private void cvMain_MouseMove(object sender, MouseEventArgs e)
        {
            if (!mMouseMoveImage) return;

            Point pnUp;
            Point pnPosition;
            double dx;
            double dy;

            pnUp = Mouse.GetPosition(cvMain);
            pnPosition = GetImagePosition();

            dx = pnUp.X - mMouseImagePoint.X;
            dy = pnUp.Y - mMouseImagePoint.Y;
            mMouseImagePoint = pnUp;

            Canvas.SetLeft(imImage, pnPosition.X + dx);
            Canvas.SetTop(imImage, pnPosition.Y + dy);
        }

        /// <summary>
        /// Ends the drag even if it never started, and releases the capture taken on button down.
        /// </summary>
        private void cvMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mMouseMoveImage = false;
            cvMain.ReleaseMouseCapture();
        }
    }
}
