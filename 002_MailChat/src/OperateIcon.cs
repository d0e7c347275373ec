using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MailChat
{
    /// <summary>
    /// 消息旁的提示图标：待确认时闪烁（BeginOperate），已读时常亮（StopOperate），无需操作时隐藏（EndOperate）
    /// </summary>
    public class OperateIcon : Border
    {
        private DoubleAnimation mBlink = new DoubleAnimation(1, 0.2, TimeSpan.FromMilliseconds(600)) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever };

        public OperateIcon()
        {
            CornerRadius = new CornerRadius(6);
            Background = new SolidColorBrush(Color.FromRgb(0xF5, 0x8A, 0x1F));
            Visibility = Visibility.Collapsed;
        }

        public void BeginOperate()
        {
            Visibility = Visibility.Visible;
            BeginAnimation(OpacityProperty, mBlink);
        }

        public void StopOperate()
        {
            BeginAnimation(OpacityProperty, null);
            Opacity = 1;
        }

        public void EndOperate()
        {
            StopOperate();
            Visibility = Visibility.Collapsed;
        }
    }
}
