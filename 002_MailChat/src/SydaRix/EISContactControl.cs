namespace SydaRix
{
    public class EISContactControl : MailChat.EISContactControl { }
}
