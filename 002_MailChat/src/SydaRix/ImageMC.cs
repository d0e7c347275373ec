namespace SydaRix
{
    public class ImageMC : MailChat.ImageMC { }
}
