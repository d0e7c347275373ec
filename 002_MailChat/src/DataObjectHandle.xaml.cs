/*
 * Builds WPF data objects from MailChat image, file and voice items. Each method takes the
 * instance returned by GetNewInstance, adjusts it, then stores its JSON under the MailChat format
 * key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MailChatControl;
using System.Windows.Interop;
using System.Windows.Forms;
using Tools;
using Path = MailChatControl.MCPath;

namespace MailChat
{
    public class DataObjectHandle
    {
        /// <summary>
        /// 剪贴板中 MailChat 数据（图片、文件、语音的 Json）的格式
        /// </summary>
        public const string DataFormatMailChat = "MailChat";

        public static System.Windows.IDataObject GetImageDataObject(MCImage mciImage)
        {
            MCImage mci = (MCImage.GetNewInstance(mciImage));

            // Loads the image from its local path before the item is serialized.
            mci.Image.Source = Ex.GetImageSource(mci.PathLocal);

            System.Windows.IDataObject dro = new System.Windows.DataObject();
            // Alongside the JSON, images carry a serializable PicFilenames holding their single
            // local path.
            dro.SetData(System.Windows.DataFormats.Serializable, new Tools.PicFilenames(new string[] { mci.PathLocal.Get() }));
            dro.SetData(DragDropUpload.DataObjectHandle.DataFormatMailChat, mci.ToJsonString());

            return dro;
        }

        public static System.Windows.IDataObject GetFileDataObject(MCFile mcfFile)
        {
            MCFile mcf = MCFile.GetNewInstance(mcfFile);

            // An uploaded file has its Upload cleared, so its JSON carries no Upload data.
            if (mcf.IsUploaded)
            {
                mcf.Upload = null;
            }

            System.Windows.IDataObject ido = new System.Windows.DataObject();
            ido.SetData(DragDropUpload.DataObjectHandle.DataFormatMailChat, mcf.ToJsonString());
            return ido;
        }

        public  static System.Windows.IDataObject GetVoiceDataObject(MCVoice mcvVoice)
        {
            MCVoice mcv = MCVoice.GetNewInstance(mcvVoice);

            // For voice, Upload is cleared only when the cloud path reports Invalid.
            if (mcv.PathCloud.IfDone() == Path.Done.Invalid)
            {
                mcv.Upload = null;
            }

            System.Windows.IDataObject ido = new System.Windows.DataObject();
            ido.SetData(DragDropUpload.DataObjectHandle.DataFormatMailChat, mcv.ToJsonString());
            return ido;
        }
    }
}
