/*
 * Provides one static context menu shared by all message rows. ShowMenu clears the menu, stores
 * the message, adds items based on the message's state and the current RichTextBox selection, and
 * then opens it. Callers set RichTextBox before calling ShowMenu, and the click handlers read the
 * stored Message and RichTextBox, so both belong to the last menu shown. Items and their handlers
 * are recreated on each call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MailChatControl;

namespace MailChat
{
    class MessageMenu
    {
        /// <summary>
        /// The text box whose selection drives Copy, Search and the text item. It may be null, in
        /// which case no selection items are added.
        /// </summary>
        private static RichTextBox mRichTextBox = null;

        public static RichTextBox RichTextBox
        {
            get { return MessageMenu.mRichTextBox; }
            set { MessageMenu.mRichTextBox = value; }
        }

        private static MCMessage mMessage = null;

        public static MCMessage Message
        {
            get { return MessageMenu.mMessage; }
            set { MessageMenu.mMessage = value; }
        }

        /// <summary>
        /// The single menu instance, reused every time; its items are cleared at the start of
        /// ShowMenu.
        /// </summary>
        private static ContextMenu cmMessage = new ContextMenu();
        private static MenuItem miTransmit;
        private static MenuItem miCopy;
        private static MenuItem miDelete;
        private static MenuItem miDiscernToText;
        private static MenuItem miSearch;
        private static MenuItem miImageSaveAs;
        private static MenuItem miImageToQRCode;
        private static MenuItem miRepeal;
        private static MenuItem miQuote;
        private static MenuItem miMultiSelect;

        public static void ShowMenu(MCMessage mcmMessage)
        {
            cmMessage.Items.Clear();
            Message = mcmMessage;

            // For messages with IsRepealMessage set, the multi-select, quote, recall and delete
            // items are skipped entirely.
            if (!Message.IsRepealMessage)
            {
                if (MessageSwitch.Ex.sfMessageSwitch.MultiSelect)
                {
                    miMultiSelect = new MenuItem();
                    miMultiSelect.Header = "取消多选(_M)";
                    cmMessage.Items.Add(miMultiSelect);
                    miMultiSelect.Click += MiMultiSelect_Click;
                }

                // This separator is added even when no item comes before it.
                cmMessage.Items.Add(new Separator());

                if (mcmMessage.MessageStatus != MCMessage.MessageStatusEnum.Delete)
                {
                    miQuote = new MenuItem();
                    miQuote.Header = "引用(_Q)";
                    cmMessage.Items.Add(miQuote);
                    miQuote.Click += btnQuote_Click;
                    // The quote item appears for any non-recalled message but is enabled only when
                    // the editor's IsReferSet is true. OwnerEditor must be non-null here.
                    miQuote.IsEnabled = mcmMessage.OwnerEditor.IsReferSet;
                }

                if (mcmMessage.CanRepeal)
                {
                    miRepeal = new MenuItem();
                    miRepeal.Header = "撤回(_R)";
                    cmMessage.Items.Add(miRepeal);
                    miRepeal.Click += btnRepeal_Click;
                }

                if (mcmMessage.CanDelete)
                {
                    miDelete = new MenuItem();
                    miDelete.Header = "删除(_D)";
                    cmMessage.Items.Add(miDelete);
                    miDelete.Click += btnDelete_Click;
                }
            }

            if (mRichTextBox != null && mRichTextBox.Selection != null)
            {
                // File messages use empty text, so they never get Copy. Whitespace-only selections
                // are skipped as well.
                string strSelectionText = mcmMessage.IsFileMessage ? string.Empty : mRichTextBox.Selection.Text;

                if (!string.IsNullOrWhiteSpace(strSelectionText))
                {
                    cmMessage.Items.Add(new Separator());

                    miCopy = new MenuItem();
                    miCopy.Header = "复制(_C)";
                    cmMessage.Items.Add(miCopy);
                    miCopy.Click += btnCopy_Click;

                    // Picture messages get only Copy. Other types also get Search, plus the text
                    // item when the box is read-only.
                    if (mcmMessage.MessageType != MCMessage.MessageTypeEnum.Picture)
                    {
                        if (mRichTextBox.IsReadOnly)
                        {
                            miDiscernToText = new MenuItem();
                            miDiscernToText.Header = "识别为文字(_T)";
                            cmMessage.Items.Add(miDiscernToText);
                            miDiscernToText.Click += btnText_Click;
                        }

                        miSearch = new MenuItem();
                        miSearch.Header = "搜索(_A)";
                        cmMessage.Items.Add(miSearch);
                        miSearch.Click += btnSearch_Click;
                    }
                }
            }

            // Save and QR items appear only for real picture messages.
            if (!mcmMessage.IsFakeMessage)
            {
                if (mcmMessage.MessageType == MCMessage.MessageTypeEnum.Picture)
                {
                    cmMessage.Items.Add(new Separator());

                    miImageSaveAs = new MenuItem();
                    miImageSaveAs.Header = "图片另存为...(_S)";
                    cmMessage.Items.Add(miImageSaveAs);
                    miImageSaveAs.Click += btnSaveAs_Click;

                    miImageToQRCode = new MenuItem();
                    miImageToQRCode.Header = "转为二维码(_B)";
                    cmMessage.Items.Add(miImageToQRCode);
                    miImageToQRCode.Click += btnQRCode_Click;
                }
            }

            cmMessage.IsOpen = true;
        }

        private static void MiMultiSelect_Click(object sender, RoutedEventArgs e)
        {
            // Chooses the action from the current MultiSelect state: cancel editing when it is on,
            // otherwise EditingDelete.
            if (MessageSwitch.Ex.sfMessageSwitch.MultiSelect)
            {
                MessageSwitch.Ex.sfMessageSwitch.EditingCancel();
            }
            else
            {
                MessageSwitch.Ex.sfMessageSwitch.EditingDelete();
            }
        }

        private static void btnQuote_Click(object sender, RoutedEventArgs e)
        {
            Ex.SetQuoteMessage(Message);
        }

        private static void btnRepeal_Click(object sender, RoutedEventArgs e)
        {
            Message.OwnerSession.RepealMessage(Message);
        }

        private static void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Message.OwnerSession.DeleteMessage(Message);
        }

        private static void btnTransmit_Click(object sender, RoutedEventArgs e)
        {
        }

        private static void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies only for text messages. The true argument asks the clipboard to keep the data
            // after the application exits.
            if (mMessage.IsTextMessage)
            {
                System.Windows.Forms.Clipboard.SetDataObject(RichTextBox.Selection.Text, true);
            }
        }

        private static void btnText_Click(object sender, RoutedEventArgs e)
        {
            // Passes the raw selected text to Ex.SetClipboard.
            Ex.SetClipboard(mRichTextBox.Selection.Text);
        }

        private static void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Leading and trailing whitespace is trimmed before searching.
            Ex.Search(mRichTextBox.Selection.Text.Trim());
        }

        private static void btnQRCode_Click(object sender, RoutedEventArgs e)
        {
            // FromDock must be an MCImage, or the cast throws. Its local path goes to QRCode, and
            // the resulting text is sent in the current session window.
            MCImage mci = (MCImage)mMessage.FromDock;
            QRCode qrc = new QRCode(mci.PathLocal.Get());
            Ex.SessionWindow.ShowControl.SendText(qrc.Result);
        }

        private static void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
