/*
 * Holds one shared SolidColorBrush for each named UI color. The static field initializers build
 * them once, when the class is first used, and each read-only static property returns that same
 * instance on every call. Nothing in the class assigns a field again, so the colors stay fixed for
 * the life of the process. Several properties carry identical RGB values but own separate brush
 * objects, so editing one leaves its twins unchanged. The brushes are not frozen, so changing the
 * Color of a returned brush changes every element painted with it.
 */
using System.Windows.Media;

namespace MailChat
{
    /// <summary>
    /// Unfrozen brushes are WPF Freezables tied to the thread that first touches this class, and
    /// using one from any other thread throws.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Hex 0xE3,0x58,0x50 is decimal 227,88,80; the first few fields are written in hex and the
        /// rest in decimal.
        /// </summary>
        private static SolidColorBrush mImageToQRCodeFailure = new SolidColorBrush(Color.FromRgb(0xE3, 0x58, 0x50));
        private static SolidColorBrush mWhite = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 0xEB,0x87,0x87 is 235,135,135.
        /// </summary>
        private static SolidColorBrush mServerDisconnect = new SolidColorBrush(Color.FromRgb(0xEB, 0x87, 0x87));
        /// <summary>
        /// 0xC1,0xD2,0xEE is 193,210,238, paler than mUnread's 0xFF,0x3B,0x30, which is 255,59,48.
        /// </summary>
        private static SolidColorBrush mUnreadNoDisturb = new SolidColorBrush(Color.FromRgb(0xC1, 0xD2, 0xEE));
        private static SolidColorBrush mUnread = new SolidColorBrush(Color.FromRgb(0xFF, 0x3B, 0x30));
        /// <summary>
        /// 0x42,0x84,0xD9 is 66,132,217, the same color as mLink, mBlueButton1 and mDownArrow, yet
        /// each is its own instance.
        /// </summary>
        private static SolidColorBrush mModule = new SolidColorBrush(Color.FromRgb(0x42, 0x84, 0xD9));
        /// <summary>
        /// FromArgb takes alpha first: 100 out of 255 is about 39% opacity over RGB 242,248,255, so
        /// what lies behind shows through; every other brush here is fully opaque.
        /// </summary>
        private static SolidColorBrush mTransparencyChat = new SolidColorBrush(Color.FromArgb(100, 242, 248, 255));
        private static SolidColorBrush mChat = new SolidColorBrush(Color.FromRgb(247, 247, 247));
        /// <summary>
        /// Same 247,247,247 as mChat, held in a separate object.
        /// </summary>
        private static SolidColorBrush mTopChat = new SolidColorBrush(Color.FromRgb(247, 247, 247));
        private static SolidColorBrush mMessageHint = new SolidColorBrush(Color.FromRgb(204, 204, 204));
        private static SolidColorBrush mMessageBackground = new SolidColorBrush(Color.FromRgb(235, 235, 235));
        private static SolidColorBrush mMessageBackgroundFromOneself = new SolidColorBrush(Color.FromRgb(161, 224, 255));
        private static SolidColorBrush mMessageSplitLine = new SolidColorBrush(Color.FromRgb(228, 236, 245));
        /// <summary>
        /// Message, MessageOver and MessageSelected darken in turn, from 249,249,250 to 240 and
        /// then 225 on each channel.
        /// </summary>
        private static SolidColorBrush mMessage = new SolidColorBrush(Color.FromRgb(249, 249, 250));
        private static SolidColorBrush mMessageOver = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        private static SolidColorBrush mMessageSelected = new SolidColorBrush(Color.FromRgb(225, 225, 225));
        private static SolidColorBrush mSplitLine = new SolidColorBrush(Color.FromRgb(233, 233, 233));
        /// <summary>
        /// The back button brushes step down by 10 on each channel: 232, then 222, then 212.
        /// </summary>
        private static SolidColorBrush mBackButton = new SolidColorBrush(Color.FromRgb(232, 232, 232));
        private static SolidColorBrush mBackButtonOver = new SolidColorBrush(Color.FromRgb(222, 222, 222));
        private static SolidColorBrush mBackButtonSelected = new SolidColorBrush(Color.FromRgb(212, 212, 212));
        private static SolidColorBrush mLinkFromOneself = new SolidColorBrush(Color.FromRgb(236, 243, 255));
        private static SolidColorBrush mLink = new SolidColorBrush(Color.FromRgb(66, 132, 217));
        private static SolidColorBrush mSearch = new SolidColorBrush(Color.FromRgb(225, 225, 225));
        private static SolidColorBrush mMainFore = new SolidColorBrush(Color.FromRgb(51, 51, 51));
        private static SolidColorBrush mMainForeFromoneself = new SolidColorBrush(Color.FromRgb(226, 233, 245));
        /// <summary>
        /// Same 51,51,51 as mMainFore, but a separate instance.
        /// </summary>
        private static SolidColorBrush mAssistantFore = new SolidColorBrush(Color.FromRgb(51, 51, 51));
        private static SolidColorBrush mHintHintFore = new SolidColorBrush(Color.FromRgb(178, 178, 178));
        private static SolidColorBrush mHintFore = new SolidColorBrush(Color.FromRgb(119, 119, 119));
        /// <summary>
        /// Pure white, like mWhite and mGrayButton1, each built on its own.
        /// </summary>
        private static SolidColorBrush mHintForeSelf = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private static SolidColorBrush mGroupBackground = new SolidColorBrush(Color.FromRgb(217, 226, 235));
        /// <summary>
        /// BlueButton1 to 3 darken step by step: red goes 66, 61, 56; green 132, 122, 112; blue
        /// 217, 203, 187. BlueButton4 breaks the run with a greyer 176,186,198.
        /// </summary>
        private static SolidColorBrush mBlueButton1 = new SolidColorBrush(Color.FromRgb(66, 132, 217));
        private static SolidColorBrush mBlueButton2 = new SolidColorBrush(Color.FromRgb(61, 122, 203));
        private static SolidColorBrush mBlueButton3 = new SolidColorBrush(Color.FromRgb(56, 112, 187));
        private static SolidColorBrush mBlueButton4 = new SolidColorBrush(Color.FromRgb(176, 186, 198));
        /// <summary>
        /// GrayButton1 to 4 drop by 15 on each channel from white: 255, 240, 225, 210. GrayButton3
        /// has the same value as mMessageSelected and mSearch.
        /// </summary>
        private static SolidColorBrush mGrayButton1 = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private static SolidColorBrush mGrayButton2 = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        private static SolidColorBrush mGrayButton3 = new SolidColorBrush(Color.FromRgb(225, 225, 225));
        private static SolidColorBrush mGrayButton4 = new SolidColorBrush(Color.FromRgb(210, 210, 210));
        private static SolidColorBrush mNetWorkError = new SolidColorBrush(Color.FromRgb(255, 255, 229));
        private static SolidColorBrush mMessageLogOtherName = new SolidColorBrush(Color.FromRgb(0, 110, 254));
        private static SolidColorBrush mMessageLogName = new SolidColorBrush(Color.FromRgb(72, 182, 121));
        /// <summary>
        /// 255,255,0 at full opacity.
        /// </summary>
        private static SolidColorBrush mMessageLogHighlight = new SolidColorBrush(Color.FromRgb(255, 255, 0));
        private static SolidColorBrush mAtLineForeground = new SolidColorBrush(Color.FromRgb(4, 9, 29));
        private static SolidColorBrush mAtLineBackground = new SolidColorBrush(Color.FromRgb(186, 219, 247));
        private static SolidColorBrush mDownArrow = new SolidColorBrush(Color.FromRgb(66, 132, 217));
        /// <summary>
        /// 图片转换二维码失败颜色
        /// </summary>
        public static SolidColorBrush ImageToQRCodeFailure => mImageToQRCodeFailure;
        /// <summary>
        /// 白色
        /// </summary>
        public static SolidColorBrush White => mWhite;
        /// <summary>
        /// 服务器断开颜色
        /// </summary>
        public static SolidColorBrush ServerDisconnect => mServerDisconnect;
        /// <summary>
        /// 未读消息提醒消除
        /// </summary>
        public static SolidColorBrush UnreadNoDisturb => mUnreadNoDisturb;
        /// <summary>
        /// 未读消息提醒
        /// </summary>
        public static SolidColorBrush Unread => mUnread;
        /// <summary>
        /// 模块
        /// </summary>
        public static SolidColorBrush Module => mModule;
        /// <summary>
        /// 半透明白色
        /// </summary>
        public static SolidColorBrush TransparencyChat => mTransparencyChat;
        public static SolidColorBrush Chat => mChat;
        /// <summary>
        /// Chat and TopChat return different objects with the same 247 grey, so editing one leaves
        /// the other as it was.
        /// </summary>
        public static SolidColorBrush TopChat => mTopChat;
        public static SolidColorBrush MessageHint => mMessageHint;
        /// <summary>
        /// 消息背景
        /// </summary>
        public static SolidColorBrush MessageBackground => mMessageBackground;
        /// <summary>
        /// 自己发送的消息背景色
        /// </summary>
        public static SolidColorBrush MessageBackgroundFromOneself => mMessageBackgroundFromOneself;
        /// <summary>
        /// 消息分割线
        /// </summary>
        public static SolidColorBrush MessageSplitLine => mMessageSplitLine;
        /// <summary>
        /// 消息颜色
        /// </summary>
        public static SolidColorBrush Message => mMessage;
        /// <summary>
        /// 消息移过颜色
        /// </summary>
        public static SolidColorBrush MessageOver => mMessageOver;
        /// <summary>
        /// 消息选中颜色
        /// </summary>
        public static SolidColorBrush MessageSelected => mMessageSelected;
        /// <summary>
        /// SplitLine is a neutral 233 grey, while MessageSplitLine is 228,236,245.
        /// </summary>
        public static SolidColorBrush SplitLine => mSplitLine;
        public static SolidColorBrush BackButton => mBackButton;
        public static SolidColorBrush BackButtonOver => mBackButtonOver;
        public static SolidColorBrush BackButtonSelected => mBackButtonSelected;
        /// <summary>
        /// 自己发送消息里的链接
        /// </summary>
        public static SolidColorBrush LinkFromOneself => mLinkFromOneself;
        /// <summary>
        /// 链接
        /// </summary>
        public static SolidColorBrush Link => mLink;
        /// <summary>
        /// 搜索框背景色
        /// </summary>
        public static SolidColorBrush Search => mSearch;
        /// <summary>
        /// 主要字体
        /// </summary>
        public static SolidColorBrush MainFore => mMainFore;
        /// <summary>
        /// 自己发送消息内
        /// </summary>
        public static SolidColorBrush MainForeFromoneself => mMainForeFromoneself;
        /// <summary>
        /// 辅助字体
        /// </summary>
        public static SolidColorBrush AssistantFore => mAssistantFore;
        public static SolidColorBrush HintHintFore => mHintHintFore;
        /// <summary>
        /// 提示字体
        /// </summary>
        public static SolidColorBrush HintFore => mHintFore;
        /// <summary>
        /// 自己发送消息内
        /// </summary>
        public static SolidColorBrush HintForeSelf => mHintForeSelf;
        public static SolidColorBrush GroupBackground => mGroupBackground;
        public static SolidColorBrush BlueButton1 => mBlueButton1;
        public static SolidColorBrush BlueButton2 => mBlueButton2;
        public static SolidColorBrush BlueButton3 => mBlueButton3;
        public static SolidColorBrush BlueButton4 => mBlueButton4;
        public static SolidColorBrush GrayButton1 => mGrayButton1;
        public static SolidColorBrush GrayButton2 => mGrayButton2;
        public static SolidColorBrush GrayButton3 => mGrayButton3;
        public static SolidColorBrush GrayButton4 => mGrayButton4;
        /// <summary>
        /// 网络故障提醒颜色
        /// </summary>
        public static SolidColorBrush NetWorkError => mNetWorkError;
        /// <summary>
        /// MessageLogOtherName, 0,110,254, and MessageLogName, 72,182,121, are two distinct colors
        /// kept in separate brushes.
        /// </summary>
        public static SolidColorBrush MessageLogOtherName => mMessageLogOtherName;

        public static SolidColorBrush MessageLogName => mMessageLogName;

        public static SolidColorBrush MessageLogHighlight => mMessageLogHighlight;
        public static SolidColorBrush AtLineForeground => mAtLineForeground;
        public static SolidColorBrush AtLineBackground => mAtLineBackground;
        /// <summary>
        /// DownArrow repeats Link's 66,132,217 as its own instance.
        /// </summary>
        public static SolidColorBrush DownArrow => mDownArrow;
    }
}
