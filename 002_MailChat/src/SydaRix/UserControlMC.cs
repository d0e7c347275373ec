namespace SydaRix
{
    public class UserControlMC : MailChat.UserControlMC { }
}
