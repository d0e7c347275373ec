namespace SydaRix
{
    public class WindowMC : MailChat.WindowMC { }
}
