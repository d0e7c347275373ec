/*
 * Vertical A–Z index strip. Clicking a letter's TextBlock stores it as the selection, recolours
 * every letter in the control's logical tree and raises SelectedAZChanged to a single subscriber.
 * Hovering a letter animates its font up toward 10, and leaving animates it back down to 8.
 * Write-only flags show or collapse the top and important rows. TreeViewScrollViewer is only
 * stored here.
 */
using MailChatControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MailChat
{
    /// <summary>
    /// AZScrollView.xaml 的交互逻辑
    /// </summary>
    public partial class AZScrollView : UserControlMC
    {
        /// <summary>
        /// 随 A–Z 选择滚动的联系人树的滚动条
        /// </summary>
        public ScrollViewer TreeViewScrollViewer { get; set; }

        public AZScrollView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setter only. True gives the top row a fixed height of 26 pixels, and false collapses the
        /// row to zero height.
        /// </summary>
        public bool TopVisibility
        {
            set
            {
                rdTop.Height = value ? new GridLength(26) : new GridLength(0);
            }
        }
        /// <summary>
        /// Same behaviour as TopVisibility, but for the important row.
        /// </summary>
        public bool ImportantVisibility
        {
            set
            {
                rdImportant.Height = value ? new GridLength(26) : new GridLength(0);
            }
        }
        /// <summary>
        /// Backing field that the getter returns. The dependency property is written alongside it
        /// so that bindings and styles also see the value.
        /// </summary>
        String mSelectedAZ;
        public String SelectedAZ
        {
            get
            {
                return mSelectedAZ;
            }
            set
            {
                mSelectedAZ = value;
                SetValue(SelectedAZProperty, value);
                // Depth-first walk of the logical tree using an explicit stack, starting at this
                // control and visiting every nested element.
                Stack<DependencyObject> children = new Stack<DependencyObject>();
                children.Push(this);
                while (children.Count > 0)
                {
                    DependencyObject child = children.Pop();
                    TextBlock letter = child as TextBlock;
                    if (letter != null)
                    {
                        // A letter turns black only when its text equals a non-empty selection;
                        // all others turn gray. Setting "" (see DefaultSelectedNull) therefore
                        // grays every letter.
                        letter.Foreground = !String.IsNullOrEmpty(mSelectedAZ) && letter.Text == mSelectedAZ
                            ? new SolidColorBrush(Color.FromRgb(0, 0, 0))
                            : new SolidColorBrush(Color.FromRgb(0x5A, 0x5A, 0x5A));
                    }
                    foreach (object item in LogicalTreeHelper.GetChildren(child))
                    {
                        DependencyObject dependencyObject = item as DependencyObject;
                        if (dependencyObject != null)
                        {
                            children.Push(dependencyObject);
                        }
                    }
                }
            }
        }
        public static readonly DependencyProperty SelectedAZProperty = DependencyProperty.Register("SelectedAZ", typeof(String), typeof(AZScrollView), new PropertyMetadata(""));

        /// <summary>
        /// 取消选中的字母
        /// </summary>
        public void DefaultSelectedNull()
        {
            SelectedAZ = "";
        }
        #region event
        EventHandler mSelectedAZChanged;
        public event EventHandler SelectedAZChanged
        {
            // Adding a handler that is not already in the list clears the list first, so at most
            // one handler is ever kept. Adding the same handler again is ignored.
            add
            {
                if (this.mSelectedAZChanged == null || !this.mSelectedAZChanged.GetInvocationList().Contains(value))
                {
                    this.mSelectedAZChanged = null;
                    this.mSelectedAZChanged += value;
                }
            }
            remove
            {
                if (this.mSelectedAZChanged != null)
                {
                    this.mSelectedAZChanged -= value;
                }
            }
        }
        #endregion

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The star glyph is stored as "*", and every other letter is stored as its text. The
            // event's sender is the clicked TextBlock and its args are null.
            SelectedAZ = ((TextBlock)sender).Text == "☆" ? "*" : ((TextBlock)sender).Text;
            if (this.mSelectedAZChanged != null)
            {
                mSelectedAZChanged(sender, null);
            }

        }
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            DoubleAnimation db1 = new DoubleAnimation(10, TimeSpan.FromMilliseconds(200));
            // The animation starts from the current, possibly mid-animation, size, so moving
            // quickly in and out reverses smoothly without a jump.
            db1.From = ((TextBlock)sender).FontSize;
            ((TextBlock)sender).BeginAnimation(TextBlock.FontSizeProperty, db1);
        }
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            DoubleAnimation db1 = new DoubleAnimation(8, TimeSpan.FromMilliseconds(200));
            db1.From = ((TextBlock)sender).FontSize;
            ((TextBlock)sender).BeginAnimation(TextBlock.FontSizeProperty, db1);
        }
    }
}
