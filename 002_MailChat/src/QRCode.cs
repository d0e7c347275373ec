using System.Drawing;

namespace MailChat
{
    /// <summary>
    /// 识别图片中的二维码（ZXing.Net），Result 为其文字，没有二维码时为 null
    /// </summary>
    public class QRCode
    {
        public string Result { get; private set; }

        public QRCode(string strImagePath)
        {
            using (Bitmap bmp = new Bitmap(strImagePath))
            {
                Result = new ZXing.BarcodeReader().Decode(bmp)?.Text;
            }
        }
    }
}
