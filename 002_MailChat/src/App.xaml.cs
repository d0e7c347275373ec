using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 程序入口
    /// </summary>
    public partial class App : Application
    {
    }
}
