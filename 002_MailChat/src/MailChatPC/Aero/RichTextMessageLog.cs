/*
 * Shows a chat message log as a read-only WPF rich text document and provides the context-menu
 * actions that act on its messages. Setting the MessageLog dependency property rebuilds the
 * FlowDocument through SetMessage. Each message becomes a one-row Table whose first cell holds a
 * Floater with the message control and, except for the first message laid out by a new instance, a
 * date badge. SetMessage subscribes to each message's PropertyChanged, so selection, removal and
 * importance changes flow back into the view, while mouse and menu handlers change the model or
 * hand message copies to Listener. Selection-based actions go through AnalysisSelectionMessage,
 * and the Copy command reaches RichTextBox_Copy once InitCopyingHandler has added its binding.
 */
using MailChatControl;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MailChat;
using MCCommon = PelteRo.MCCommon;

namespace MailChat
{
    /// <summary>
    /// Derives from RichTextBox so the rebuilt FlowDocument, text selection and the Copy command
    /// all work directly on the message layout.
    /// </summary>
    public class RichTextMessageLog : System.Windows.Controls.RichTextBox
    {
        /// <summary>
        /// Row that was last right-clicked; copy, delete and merge-forward return early while it is
        /// null.
        /// </summary>
        TableRow mSelectedTableRow;
        /// <summary>
        /// Brush drawn behind every date badge; AppendDate also reads its image height, so it is
        /// created in the constructor before any document is built.
        /// </summary>
        ImageBrush mDateBackgroup;
        static RichTextMessageLog()
        {
            // Every change of MessageLog, including a change to null, goes through
            // OnMessageLogChanged, which rebuilds the document.
            MessageLogProperty = DependencyProperty.Register("MessageLog", typeof(MCChatMessageLog), typeof(RichTextMessageLog), new PropertyMetadata(new PropertyChangedCallback(OnMessageLogChanged)));
        }
        /// <summary>
        /// Starts true in the constructor and is cleared after the first message is laid out; while
        /// it is true AppendDate is skipped, so only the first message built by a new instance
        /// lacks a date badge. It is never set back to true, so later rebuilds give every message a
        /// badge.
        /// </summary>
        private bool mFirstMessage;
        public static readonly DependencyProperty MessageLogProperty;

        public MCChatMessageLog MessageLog
        {
            get
            {
                return (MCChatMessageLog)base.GetValue(MessageLogProperty);
            }
            set
            {
                base.SetValue(MessageLogProperty, value);
            }
        }
        /// <summary>
        /// Detaches the handler from every message of the old log before SetMessage rebuilds and
        /// attaches it to the new log's messages, so a replaced log no longer drives this control.
        /// </summary>
        private static void OnMessageLogChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            RichTextMessageLog mr = obj as RichTextMessageLog;

            MCChatMessageLog oldLog = e.OldValue as MCChatMessageLog;
            if (oldLog != null)
            {
                foreach (MCMessage item in oldLog.MessageList)
                {
                    item.PropertyChanged -= mr.MccmlLog_PropertyChanged;
                }
            }
            mr.SetMessage((MCChatMessageLog)e.NewValue);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            HookMessageScrollViewer();
        }
        /// <summary>
        /// 找到模板中的滚动条并监听滚动（模板还没应用时没有）
        /// </summary>
        private void HookMessageScrollViewer()
        {
            mMessageScrollViewer = MCCommon.GetFirstVisualChild(this, "PART_ContentHost") as ScrollViewer;
            if (mMessageScrollViewer != null)
            {
                // Removing before adding keeps repeated calls, from OnApplyTemplate and from every
                // SetMessage, from stacking subscriptions.
                mMessageScrollViewer.ScrollChanged -= MessageScrollViewer_ScrollChanged;
                mMessageScrollViewer.ScrollChanged += MessageScrollViewer_ScrollChanged;
            }
        }
        ScrollViewer mMessageScrollViewer;
        /// <summary>
        /// Row of the message whose ID equals the log's LastMsg, recorded while SetMessage builds
        /// the rows.
        /// </summary>
        TableRow mMessageTableRow;
        List<MCMessage> mSelectedMessage;
        /// <summary>
        /// Context menu shared by all rows; the constructor builds it and assigns it as the
        /// control's ContextMenu.
        /// </summary>
        ContextMenu cmMessage;
        MenuItem miTransmit;
        MenuItem miMergeTransmit;
        MenuItem miCopy;
        MenuItem miSearch;
        MenuItem miCopyMid;
        MenuItem miDelete;

        /// <summary>
        /// Replaces the whole document with a fresh FlowDocument and appends one Table per message
        /// in MessageList order; a null log leaves an empty document with the default font
        /// settings.
        /// </summary>
        public void SetMessage(MCChatMessageLog mccmlLog)
        {
            this.Document = new System.Windows.Documents.FlowDocument();
            this.Document.TextAlignment = System.Windows.TextAlignment.Left;
            this.Document.FontFamily = new System.Windows.Media.FontFamily(MCCommon.FONT_DEFAULT);
            this.Document.FontSize = MCCommon.FONT_SIZE;
            // The scroll viewer exists only after the template is applied, so it is looked up
            // again on every rebuild.
            HookMessageScrollViewer();

            if (mccmlLog != null)
            {
                foreach (MCMessage item in mccmlLog.MessageList)
                {
                    Paragraph paragraph = new Paragraph();

                    Table tbTable = new Table();

                    TableRow trRow = new TableRow();
                    trRow.MouseLeftButtonDown += TrRow_MouseLeftButtonDown;
                    trRow.MouseDown += TrRow_MouseDown;
                    trRow.MouseRightButtonDown += TrRow_MouseRightButtonDown;
                    // tcLeft is created before the branches; either it or tcSep ends up as
                    // Cells[0], which is where the message content is placed at the end of the
                    // loop.
                    TableCell tcLeft = new TableCell();
                    // A MediaMessageControl is created for every message but inserted only for
                    // MCMessageMedia items; other messages get a MessageControl bound through its
                    // DataContext.
                    MediaMessageControl mc = new MediaMessageControl();
                    mc.Message = item as MCMessageMedia;
                    paragraph.Inlines.Add(new InlineUIContainer(item is MCMessageMedia ? mc : (UIElement)new MessageControl { DataContext = item }));

                    TableCell tcSep = new TableCell();
                    // Notifications get a white row and centred text, and their tcLeft is added to
                    // the row before either branch below runs.
                    if (MCMessageTypeStatus.NOTIFICATION == item.MessageType)
                    {
                        trRow.Background = System.Windows.Media.Brushes.White;
                        tcLeft.ColumnSpan = 3;
                        tcLeft.TextAlignment = TextAlignment.Center;
                        trRow.Cells.Add(tcLeft);
                        paragraph.TextAlignment = TextAlignment.Center;
                    }
                    // Own messages add tcSep first, so for a normal own message the cells are
                    // tcSep, tcLeft, tcRight and Cells[0] is tcSep; RightToLeft on the table lays
                    // that first cell out on the right side.
                    if (item.FromOneself)
                    {
                        TableCell tcRight = new TableCell();
                        tcSep.Blocks.Add(new Paragraph(new Run("  ")));
                        tcRight.Background = tcLeft.Background = System.Windows.Media.Brushes.White;
                        tcLeft.ColumnSpan = 2;
                        tcRight.ColumnSpan = 2;
                        trRow.Cells.Add(tcSep);
                        // The Contains check keeps a notification's tcLeft, already added above,
                        // from being added a second time; for an own notification tcLeft therefore
                        // stays Cells[0] with tcSep after it.
                        if (!trRow.Cells.Contains(tcLeft))
                            trRow.Cells.Add(tcLeft);
                        if (MCMessageTypeStatus.NOTIFICATION != item.MessageType)
                        {
                            trRow.Cells.Add(tcRight);
                            tbTable.FlowDirection = FlowDirection.RightToLeft;
                        }
                        paragraph.TextAlignment = MCMessageTypeStatus.NOTIFICATION == item.MessageType ? TextAlignment.Center : TextAlignment.Left;
                    }
                    else
                    {
                        // Messages from others: a normal one gets cells tcLeft (span 2), tcRight
                        // (span 3) and tcSep with two spacer paragraphs; a notification gets
                        // tcLeft and then tcSep only.
                        TableCell tcRight = new TableCell();
                        tcRight.Background = System.Windows.Media.Brushes.White;
                        tcSep.Blocks.Add(new Paragraph(new Run("  ")));
                        if (!trRow.Cells.Contains(tcLeft))
                            trRow.Cells.Add(tcLeft);
                        if (MCMessageTypeStatus.NOTIFICATION != item.MessageType)
                        {
                            trRow.Cells.Add(tcRight);
                            tcSep.Blocks.Add(new Paragraph(new Run("        ")));
                        }
                        trRow.Cells.Add(tcSep);
                        tcRight.ColumnSpan = 3;
                        tcLeft.ColumnSpan = 2;

                        paragraph.TextAlignment = MCMessageTypeStatus.NOTIFICATION == item.MessageType ? TextAlignment.Center : TextAlignment.Left;
                    }
                    // Each table holds exactly one row group with one row;
                    // MccmlLog_PropertyChanged relies on this shape when it reads
                    // RowGroups[0].Rows[0].
                    tbTable.RowGroups.Add(new TableRowGroup());
                    tbTable.RowGroups[0].Rows.Add(trRow);
                    if (mccmlLog.LastMsg == item.ID)
                    {
                        mMessageTableRow = trRow;
                    }
                    // Removing before adding means rebuilding the same log does not attach a
                    // second handler to a message.
                    item.PropertyChanged -= MccmlLog_PropertyChanged;
                    item.PropertyChanged += MccmlLog_PropertyChanged;
                    // The date badge is appended to the same paragraph, after the message control.
                    if (!mFirstMessage)
                    {
                        AppendDate(paragraph, item.ReceiveDate);
                    }
                    mFirstMessage = false;
                    // The row's DataContext is how the handlers map a row back to its message, for
                    // selection toggling, menu actions and the Selected lookup.
                    trRow.DataContext = item;
                    this.Document.Blocks.Add(tbTable);
                    // The paragraph with the control and date is wrapped in a Floater and placed
                    // in Cells[0], the first cell added by the branches above.
                    Floater floater = new Floater();
                    floater.Blocks.Add(paragraph);
                    trRow.Cells[0].Blocks.Add(new Paragraph(floater));
                    tbTable.Margin = new Thickness(0);
                }
            }
        }
        private void MessagesChanged()
        {
            StartScrollChanged();
            if (mSelectedMessage != null)
            {
                foreach (MCMessage item in mSelectedMessage)
                {
                    item.PropertyChanged -= MccmlLog_PropertyChanged;
                }
            }
            if (MessageLog != null)
            {
                foreach (MCMessage item in MessageLog.MessageList)
                {
                    item.PropertyChanged += MccmlLog_PropertyChanged;
                }
            }
            mSelectedMessage = MessageLog != null ? MessageLog.MessageList : null;
            EndScrollChanged();
            CheckImage();
        }

        private void TrRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseDownTableRow(sender as TableRow);
        }
        /// <summary>
        /// Handles changes on messages that SetMessage subscribed to; only the property names
        /// Selected, MessageLog and Important are acted on.
        /// </summary>
        private void MccmlLog_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //execute selected
            if (e.PropertyName.Equals("Selected"))
            {
                MCMessage mm = sender as MCMessage;
                TableRow mtr = null;
                // Scans every top-level Table for the row bound to this message; if none matches,
                // mtr stays null.
                foreach (Block block in this.Document.Blocks)
                {
                    Table table = block as Table;
                    if (table != null && table.RowGroups.Count > 0 && table.RowGroups[0].Rows.Count > 0 && table.RowGroups[0].Rows[0].DataContext == mm)
                    {
                        mtr = table.RowGroups[0].Rows[0];
                    }
                }
                // A newly selected message is passed to MouseDownTableRow, which does nothing for
                // a null row; deselection restores the row's background to the control's own
                // background.
                if (mm.Selected)
                {
                    MouseDownTableRow(mtr);
                }
                else if (mtr != null)
                {
                    mtr.Background = this.Background;
                }
            }
            else if (e.PropertyName.Equals("MessageLog") && ((MCMessage)sender).MessageLog == null)
            {
                // A message whose MessageLog was set to null is taken out of this control's
                // current log list.
                MessageLog.MessageList.Remove(sender as MCMessage);
            }
            else if (e.PropertyName.Equals("Important"))
            {
                MCMessage mMessage = sender as MCMessage;
                // Marking a message Important sends it to Listener as an update command for the
                // current log.
                Listener.Is().doUploadMessage(MessageLog, mMessage, Protocol.COMMAND_MESSAGE_UPDATE);
            }
        }
        private void TrRow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            return;
        }
        /// <summary>
        /// Flips the Selected flag of the row's message, which then raises the Selected branch of
        /// MccmlLog_PropertyChanged. Does nothing while mccmMessage.SelectModel is false or the row
        /// is null.
        /// </summary>
        public void MouseDownTableRow(TableRow trRow)
        {
            if (mccmMessage.SelectModel && trRow != null)
            {
                ((MCMessage)trRow.DataContext).Selected = !((MCMessage)trRow.DataContext).Selected;
            }
        }

        /// <summary>
        /// Adds a date badge below the message: three line breaks, a bordered TextBlock with white
        /// text on the date brush, then one more line break.
        /// </summary>
        private void AppendDate(Paragraph paragraph, string strDate)
        {

            // Keeps only the text after the first '-': "A-B-C" becomes "B-C", and a string with no
            // '-' is kept whole.
            int indexDate = strDate.IndexOf('-');
            if (indexDate >= 0)
            {
                strDate = strDate.Substring(indexDate + 1);
            }

            Run run = new Run(strDate);
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new LineBreak());
            // The badge height follows the background image: an image 20 units high gives a border
            // 25 units high.
            paragraph.Inlines.Add(new InlineUIContainer(
                                  new Border()
                                  {
                                      VerticalAlignment = System.Windows.VerticalAlignment.Center,
                                      HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                                      BorderThickness = new Thickness(0),
                                      Margin = new Thickness(0),
                                      Padding = new Thickness(10, 0, 10, 0),
                                      CornerRadius = new CornerRadius(3),
                                      Height = mDateBackgroup.ImageSource.Height + 5,
                                      Background = mDateBackgroup,
                                      Child = new TextBlock()
                                      {
                                          TextAlignment = TextAlignment.Center,
                                          Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)),
                                          Text = strDate
                                      }
                                  }));
            paragraph.Inlines.Add(new LineBreak());
        }

        /// <summary>
        /// Null until the template's PART_ContentHost has been found by HookMessageScrollViewer.
        /// </summary>
        public ScrollViewer MessageScrollViewer
        {
            get
            {
                return mMessageScrollViewer;
            }
        }

        /// <summary>
        /// Stored distance from the bottom of the viewport to the end of the content, or -1 when
        /// none is stored; ScrolToLocation does nothing while it is negative.
        /// </summary>
        double mScrollLocation = -1;
        private void StartScrollChanged()
        {
            // Unsubscribing keeps ScrollChanged from running the restore and the lazy-load check
            // until EndScrollChanged subscribes again.
            mMessageScrollViewer.ScrollChanged -= MessageScrollViewer_ScrollChanged;
            // Example: extent 1000, viewport 300 and offset 500 store 200. A viewport height of 0,
            // before layout, stores -1.
            mScrollLocation = mMessageScrollViewer.ViewportHeight > 0 ? mMessageScrollViewer.ExtentHeight - mMessageScrollViewer.ViewportHeight - mMessageScrollViewer.VerticalOffset : -1;
        }
        private void EndScrollChanged()
        {
            // Restores the stored distance first and only then resubscribes to scroll events.
            ScrolToLocation();
            mMessageScrollViewer.ScrollChanged += MessageScrollViewer_ScrollChanged;
        }
        /// <summary>
        /// Only changes in content height trigger the restore; every scroll event re-runs the media
        /// visibility check.
        /// </summary>
        private void MessageScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange != 0)
            {
                ScrolToLocation();
            }
            CheckImage();
        }
        private void CheckImage()
        {
            // Starts a new background thread on every call and passes no state to it.
            new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(doCheckLazyLoad)).Start(null);
        }
        /// <summary>
        /// Shows media controls whose position falls inside the viewport widened by 50 units on
        /// each side and hides the others; content shorter than 200 units is left as it is.
        /// Example: offset 400 and viewport 300 give a window from 350 to 750.
        /// </summary>
        private void doCheckLazyLoad(object o)
        {
            if (mMessageScrollViewer.ExtentHeight >= 200)
            {
                try
                {
                    double height = mMessageScrollViewer.VerticalOffset - 50;
                    double end = mMessageScrollViewer.VerticalOffset + mMessageScrollViewer.ViewportHeight + 50;
                    foreach (MediaMessageControl item in GetItems(this, null))
                    {
                        // Translating point (10,0) gives the control's top relative to the
                        // viewport; adding VerticalOffset turns it into a position in the whole
                        // content, matching the window bounds.
                        double secondChildZ = item.TranslatePoint(new Point(10, 0), mMessageScrollViewer).Y + mMessageScrollViewer.VerticalOffset;
                        if (secondChildZ >= height && secondChildZ <= end)
                        {
                            // Visibility is changed through the Dispatcher because WPF elements
                            // belong to the thread that created them.
                            this.Dispatcher.Invoke(
                            (Action)delegate()
                            {
                                item.Visibility = Visibility.Visible;
                            }, 0);
                        }
                        else
                        {
                            this.Dispatcher.Invoke(
                            (Action)delegate()
                            {
                                item.Visibility = Visibility.Hidden;
                            }, 0);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Walks every context position from ContentStart to ContentEnd and, for each one, climbs
        /// the parents of its FrameworkElement parent to the element that sits directly under the
        /// RichTextBox or has no parent.
        /// </summary>
        private List<object> GetItems(RichTextBox listBox, FrameworkElement parentToTestVisibility)
        {
            List<object> jj = new List<object>();

            TextPointer curs = listBox.Document.ContentStart;
            while (curs != null)
            {
                // The visible-ancestor candidate is reset for each text position.
                parentToTestVisibility = null;
                FrameworkElement currentitem = curs.Parent as FrameworkElement;
                while (currentitem != null)
                {
                    // Climbing stops at an element with no parent or whose parent is the
                    // RichTextBox itself; that element is the one that may be collected.
                    if (currentitem.Parent == null || currentitem.Parent.Equals(listBox))
                    {
                        break;
                    }
                    if (currentitem is RichTextBox == false)
                    {
                        // Records the first visible ancestor met on the way up, other than a
                        // RichTextBox.
                        if (parentToTestVisibility == null && currentitem.Visibility == Visibility.Visible)
                        {
                            parentToTestVisibility = currentitem;
                        }
                    }
                    currentitem = currentitem.Parent as FrameworkElement;
                }
                // Since && binds tighter than ||, an element with no parent is added regardless of
                // visibility, while one directly under the RichTextBox is added when no ancestor
                // was recorded or the recorded one is visible.
                if (currentitem != null && (currentitem.Parent == null || currentitem.Parent.Equals(listBox) && (parentToTestVisibility == null || parentToTestVisibility.Visibility == Visibility.Visible)))
                {
                    // The same element is added once for every text position that reaches it, so
                    // the list can contain repeats.
                    jj.Add(currentitem);
                }
                // The walk ends at ContentEnd, or earlier if GetNextContextPosition returns null.
                if (curs.CompareTo(listBox.Document.ContentEnd) == 0)
                {
                    break;
                }
                curs = curs.GetNextContextPosition(LogicalDirection.Forward);
            }
            return jj;
        }
        /// <summary>
        /// Scrolls so the stored distance below the viewport is kept after the content height
        /// changes.
        /// </summary>
        private void ScrolToLocation()
        {
            // Returns without scrolling when there is no scroll viewer, no stored distance, or the
            // content is not taller than the stored distance.
            if (mMessageScrollViewer == null || mMessageScrollViewer.ExtentHeight <= mScrollLocation || mScrollLocation < 0)
            {
                return;
            }
            // Example: stored 200, new extent 1400 and viewport 300 give offset 900, leaving 200
            // below the viewport; a result of 0 or less scrolls to the end.
            double llocation = mMessageScrollViewer.ExtentHeight - mMessageScrollViewer.ViewportHeight - mScrollLocation;
            if (llocation > 0)
            {
                mMessageScrollViewer.ScrollToVerticalOffset(mMessageScrollViewer.ExtentHeight - mMessageScrollViewer.ViewportHeight - mScrollLocation);
            }
            else
            {
                mMessageScrollViewer.ScrollToEnd();
            }
        }
        private void ScroolToMessage()
        {
            if (mccmMessage.SearchMessageID > 0)
            {
                List<MCMessage> searchMessageList = new List<MCMessage>();
                this.MessageLog.MessageList.ForEach(item =>
                {
                    if (item.ID >= mccmMessage.SearchMessageID)
                    {
                        searchMessageList.Add(item);
                    }
                });
            }
        }
        /// <summary>
        /// Sets up a read-only box, the date brush and the shared context menu; the menu items act
        /// on the right-clicked row or on the current selection.
        /// </summary>
        public RichTextMessageLog()
        {
            IsReadOnly = true;
            mFirstMessage = true;
            mDateBackgroup = new ImageBrush();
            // The pack URI loads the image from the application's resources, and one brush is
            // shared by every date badge.
            mDateBackgroup.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/dateBackgroup.png"));
            mDateBackgroup.Stretch = Stretch.UniformToFill;

            cmMessage = new ContextMenu();
            // Menu order is forward, merge forward, copy, search, copy selection and delete.
            miTransmit = new MenuItem() { Header = "转发" };
            miTransmit.Click += btnTransmit_Click;
            miMergeTransmit = new MenuItem() { Header = "合并转发" };
            miMergeTransmit.Click += MiMergeTransmit_Click;
            miCopy = new MenuItem() { Header = "复制" };
            miCopy.Click += btnCopy_Click;
            miSearch = new MenuItem() { Header = "搜索" };
            miSearch.Click += btnSearch_Click;
            miCopyMid = new MenuItem() { Header = "复制选中内容" };
            miCopyMid.Click += MiCopyMid_Click;
            miDelete = new MenuItem() { Header = "删除" };
            miDelete.Click += MiDelete_Click;
            cmMessage.Items.Add(miTransmit);
            cmMessage.Items.Add(miMergeTransmit);
            cmMessage.Items.Add(miCopy);
            cmMessage.Items.Add(miSearch);
            cmMessage.Items.Add(miCopyMid);
            cmMessage.Items.Add(miDelete);
            ContextMenu = cmMessage;
        }

        #region Analysis selection text
        /// <summary>
        /// Turns each selected item into a copy of its message whose Content is prepared for
        /// forwarding and copying; items come from AnalysisSelectionData.
        /// </summary>
        public List<MCMessage> AnalysisSelectionMessage()
        {
            List<MCMessage> mmlList = new List<MCMessage>();
            List<object> jj = AnalysisSelectionData();
            foreach (object mccmIitem in jj)
            {
                // Only messages whose owning log ID appears in Listener's UseMessageLogList are
                // kept; the rest are dropped without notice.
                if (Listener.Is().UseMessageLogList.Find(item => item.ID == ((MCMessage)mccmIitem).MessageLog.ID) != null)
                {
                    // The copy is what gets returned; Content is set on the copy, but the media
                    // list edits below act on the original message.
                    MCMessage mccmessage = new MCMessage((MCMessage)mccmIitem);
                    switch (((MCMessage)mccmIitem).MessageType)
                    {
                        case MCMessageTypeStatus.IMAGE:
                            // Images are collected in order until one is still loading; meeting a
                            // loading image empties the list, so a partly loaded set counts as
                            // none.
                            List<MCMessageMedia.ImgMedia> mlimList = new List<MCMessageMedia.ImgMedia>();
                            foreach (MCMessageMedia.ImgMedia item in ((MCMessageMedia)mccmIitem).Media.Images)
                            {
                                if (!item.Isloading)
                                {
                                    mlimList.Add(item);
                                    continue;
                                }
                                mlimList = new List<MCMessageMedia.ImgMedia>();
                                break;
                            }
                            // With no usable set, the copy shows the first image's local path,
                            // else its remote URL, or the image placeholder when the message has
                            // no images.
                            if (mlimList.Count == 0)
                            {
                                if (((MCMessageMedia)mccmIitem).Media.Images.Count > 0)
                                    mccmessage.Content = ((MCMessageMedia)mccmIitem).Media.Images[0].LocalPath ?? ((MCMessageMedia)mccmIitem).Media.Images[0].RemoteUrl;
                                else
                                    mccmessage.Content = "[图片]";
                                mmlList.Add(mccmessage);
                                break;
                            }
                            else
                            {
                                ((MCMessageMedia)mccmIitem).Media.Images.Clear();
                                // Every image was collected when this branch is reached, so the
                                // original's list is rebuilt with the same images in the same
                                // order.
                                foreach (MCMessageMedia.ImgMedia item in mlimList)
                                {
                                    ((MCMessageMedia)mccmIitem).Media.Images.Add(item);
                                }
                                // Content prefers the first image's local path and falls back to
                                // its remote URL.
                                mccmessage.Content = ((MCMessageMedia)mccmIitem).Media.Images[0].LocalPath;
                                if(mccmessage.Content == null)
                                {
                                    mccmessage.Content = ((MCMessageMedia)mccmIitem).Media.Images[0].RemoteUrl;
                                }
                                mmlList.Add(mccmessage);
                                break;
                            }
                        case MCMessageTypeStatus.VIDEO:
                            // Videos follow the same rule as images, with the first video's cover
                            // paths as Content and the video placeholder when none is usable.
                            List<MCMessageMedia.VidMedia> mlvmList = new List<MCMessageMedia.VidMedia>();
                            foreach (MCMessageMedia.VidMedia item in ((MCMessageMedia)mccmIitem).Media.Videos)
                            {
                                if (!item.Isloading)
                                {
                                    mlvmList.Add(item);
                                    continue;
                                }
                                mlvmList = new List<MCMessageMedia.VidMedia>();
                                break;
                            }
                            if (mlvmList.Count == 0)
                            {
                                mccmessage.Content = "[视频]";
                                mmlList.Add(mccmessage);
                                break;
                            }
                            else
                            {
                                ((MCMessageMedia)mccmIitem).Media.Videos.Clear();
                                foreach (MCMessageMedia.VidMedia item in mlvmList)
                                {
                                    ((MCMessageMedia)mccmIitem).Media.Videos.Add(item);
                                }
                                mccmessage.Content = ((MCMessageMedia)mccmIitem).Media.Videos[0].Cover.LocalPath;
                                if(mccmessage.Content == null)
                                {
                                    mccmessage.Content = ((MCMessageMedia)mccmIitem).Media.Videos[0].Cover.RemoteUrl;
                                }
                                mmlList.Add(mccmessage);
                                break;
                            }
                        // Voice messages are always represented by a placeholder.
                        case MCMessageTypeStatus.AUDIO:
                            mccmessage.Content = "[语音]";
                            mmlList.Add(mccmessage);
                            break;
                        // Files become the placeholder followed by the first file's name and its
                        // size from ConvertBytesSize, or just the placeholder when there are no
                        // files.
                        case MCMessageTypeStatus.FILE:
                            if (((MCMessageMedia)mccmIitem).Media.Files.Count > 0)
                                mccmessage.Content = "[文件] " + ((MCMessageMedia)mccmIitem).Media.Files[0].Name + " (" + MCCommon.ConvertBytesSize(((MCMessageMedia)mccmIitem).Media.Files[0].Size) + ")";
                            else
                                mccmessage.Content = "[文件]";
                            mmlList.Add(mccmessage);
                            break;
                        // Other types are returned as a plain copy with Content unchanged.
                        default:
                            mmlList.Add(mccmessage);
                            break;
                    }
                }
            }
            return mmlList;
        }
        /// <summary>
        /// Walks the current selection and builds one RichTextItem per Run or Hyperlink whose
        /// content sits in a table cell, tagged with how the selection meets the document edges.
        /// </summary>
        private List<RichTextItem> AnalysisSelectionItem()
        {
            List<RichTextItem> rtitList = new List<RichTextItem>();
            RichTextItem.RichTextSelectMode mdMode = new RichTextItem.RichTextSelectMode();
            if (Selection == null) { return rtitList; }
            // Touching both ends gives TEXT_SELECT_ALL, only the start gives TEXT_SELECT_START,
            // only the end gives TEXT_SELECT_END, and neither gives TEXT_SELECT_MIDDLE.
            if (Selection.Contains(Document.ContentStart) && Selection.Contains(Document.ContentEnd))
            {
                mdMode = RichTextItem.RichTextSelectMode.TEXT_SELECT_ALL;
            }
            else if (Selection.Contains(Document.ContentStart))
            {
                mdMode = RichTextItem.RichTextSelectMode.TEXT_SELECT_START;
            }
            else if (Selection.Contains(Document.ContentEnd))
            {
                mdMode = RichTextItem.RichTextSelectMode.TEXT_SELECT_END;
            }
            else
            {
                mdMode = RichTextItem.RichTextSelectMode.TEXT_SELECT_MIDDLE;
            }
            TextPointer curs = Selection.Start;
            bool dd = false;
            while (curs.CompareTo(Selection.End) <= 0)
            {
                // On reaching a Run or Hyperlink the walk moves inside it and looks for a position
                // whose paragraph sits in a TableCell; the first match yields an item covering the
                // whole element, and the walk then resumes from the element's end.
                if (curs.Parent is Hyperlink || curs.Parent is Run)
                {
                    TextElement tl = (TextElement)(curs.Parent);
                    curs = tl.ContentStart.GetNextContextPosition(LogicalDirection.Forward);
                    while (curs.CompareTo(tl.ContentEnd) <= 0 && curs.CompareTo(Selection.End) <= 0)
                    {
                        if (curs.Paragraph != null && curs.Paragraph.Parent is TableCell)
                        {
                            TableCell tc = (TableCell)curs.Paragraph.Parent;
                            // Only text content keeps the selection mode; any other content gets
                            // TEXT_SELECT_NONE.
                            RichTextItem item = new RichTextItem(new TextRange(tl.ContentStart, tl.ContentEnd), (MCMessageContent)tc.DataContext, tc.DataContext is MCMessageContentText ? mdMode : RichTextItem.RichTextSelectMode.TEXT_SELECT_NONE);
                            rtitList.Add(item);
                            curs = tl.ContentEnd;
                            break;
                        }
                        curs = curs.GetNextContextPosition(curs.LogicalDirection);
                    }
                }
                // Stops once the cursor reaches or passes the end of the selection.
                if (curs.CompareTo(Selection.End) >= 0)
                {
                    break;
                }
                curs = curs.GetNextContextPosition(LogicalDirection.Forward);
            }
            return rtitList;
        }
        private List<object> AnalysisSelectionData()
        {
            List<object> jj = new List<object>();

            List<RichTextItem> rtitList = AnalysisSelectionItem();
            return jj;
        }
        #endregion
        /// <summary>
        /// Remembers the right-clicked row for the menu actions that need one and makes it the
        /// menu's DataContext.
        /// </summary>
        private void TrRow_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            mSelectedTableRow = sender as TableRow;
            cmMessage.DataContext = sender as TableRow;
        }
        /// <summary>
        /// Opens the shared context menu without changing any message's select mode.
        /// </summary>
        public void ShowMenu()
        {
            this.cmMessage.IsOpen = true;
        }
        /// <summary>
        /// Sets SelectModel to the given value on every message of the current log, then opens the
        /// menu; MessageLog must not be null here.
        /// </summary>
        public void ShowMenu(bool k)
        {
            foreach (MCMessage item in MessageLog.MessageList)
            {
                item.SelectModel = k;
            }
            this.cmMessage.IsOpen = true;
        }
        /// <summary>
        /// Forwards only the right-clicked row's message as a one-item list; Listener is told to
        /// start friend selection with it after the menu closes.
        /// </summary>
        private void MiMergeTransmit_Click(object sender, RoutedEventArgs e)
        {
            if (mSelectedTableRow == null)
            {
                return;
            }
            List<MCMessage> mmlList = new List<MCMessage>();
            mmlList.Add(new MCMessage((MCMessage)mSelectedTableRow.DataContext));
            cmMessage.IsOpen = false;
            Listener.Is().notifyMass(MailChatNotifyListener.MessageStatus.SELECT_FRIEND, mmlList);
        }
        /// <summary>
        /// Runs the Copy command on this control, which reaches RichTextBox_Copy once
        /// InitCopyingHandler has added its binding.
        /// </summary>
        private void MiCopyMid_Click(object sender, RoutedEventArgs e)
        {
            cmMessage.IsOpen = false;
            ApplicationCommands.Copy.Execute(null, this);
        }
        /// <summary>
        /// Opens the conversation dialog modally with the prepared message copies; nothing happens,
        /// and the menu stays open, when there are none.
        /// </summary>
        private void btnTransmit_Click(object sender, RoutedEventArgs e)
        {
            List<MCMessage> mmllist = AnalysisSelectionMessage();
            if (mmllist.Count == 0)
            {
                return;
            }

            cmMessage.IsOpen = false;
            CommonFm.CommonWindow.CommonConversetionBuild_Fm ccbf = new CommonFm.CommonWindow.CommonConversetionBuild_Fm();
            ccbf.mlirListMessage = mmllist;

            ccbf.ListMessage = ccbf.mlirListMessage;
            ccbf.ShowDialog();    
        }
        /// <summary>
        /// Routes the Copy command, including Ctrl+C and the menu copy items, to RichTextBox_Copy
        /// and RichTextBox_CanCopy; it has to be called for the custom copy to take effect.
        /// </summary>
        public void InitCopyingHandler()
        {
            CommandBinding cb = new CommandBinding(ApplicationCommands.Copy, RichTextBox_Copy, RichTextBox_CanCopy);
            CommandBindings.Add(cb);
        }
        /// <summary>
        /// Builds clipboard text from the prepared copies, one entry per message in order, each
        /// starting with a line break or CODING_SEPARATOR depending on its type.
        /// </summary>
        private void RichTextBox_Copy(object sender, ExecutedRoutedEventArgs e)
        {
            List<MCMessage> mmlList = AnalysisSelectionMessage();
            String text = "";
            foreach (MCMessage item in mmlList)
            {
                switch (item.MessageType)
                {
                    case MCMessageTypeStatus.IMAGE:
                        text += "\r\n[图片]";
                        break;
                    case MCMessageTypeStatus.INVITECONFERENCE:
                        text += MCCommon.CODING_SEPARATOR;
                        text += "【邀请加入会议】";
                        break;
                    case MCMessageTypeStatus.CARD:
                        text += "\r\n[名片] " + (item is MCMessageCard ? ((MCMessageCard)item).Name + " " + ((MCMessageCard)item).Email : "");
                        break;
                    case MCMessageTypeStatus.VIDEO:
                        text += "\r\n[视频]";
                        break;
                    case MCMessageTypeStatus.SYNCTEXT:
                        text += "\r\n";
                        break;
                    case MCMessageTypeStatus.TEXT:
                        text += "\r\n" + item.Content;
                        break;
                    case MCMessageTypeStatus.FILE:
                        text += MCCommon.CODING_SEPARATOR;
                        // File entries show the size once the transfer succeeded; otherwise they
                        // show the entry of MULTI_UPLOAD_CHUNKSIZESTRING selected by the file's
                        // ChunkSize.
                        text += item is MCMessageMedia ? "【文件】"
                            + ((MCMessageMedia)item).Media.Files[0].Name
                            + "("
                            + (((MCMessageMedia)item).Media.Files[0].State == MailChatControl.Transmit.TransmitState.TRANSMIT_SUCCESS ? MCCommon.ConvertBytesSize(((MCMessageMedia)item).Media.Files[0].Size) : OSSConfig.MULTI_UPLOAD_CHUNKSIZESTRING[((MCMessageMedia)item).Media.Files[0].ChunkSize])
                            + ")" : item.Content;
                        break;
                    default:
                        break;
                }
            }
            // Leading carriage returns and then line feeds are trimmed, so "\r\nA\r\nB" becomes
            // "A\r\nB"; passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(text.TrimStart('\r').TrimStart('\n'), true);
        }

        /// <summary>
        /// Copy is enabled only while the selection yields at least one prepared message.
        /// </summary>
        private void RichTextBox_CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            List<MCMessage> mmlList = AnalysisSelectionMessage();
            if (mmlList.Count > 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

        }
        /// <summary>
        /// Copies only after a row has been right-clicked, then runs the same Copy command as the
        /// copy-selection item.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (mSelectedTableRow == null)
            {
                return;
            }
            cmMessage.IsOpen = false;
            ApplicationCommands.Copy.Execute(null, this);
        }
        /// <summary>
        /// Uses the first prepared message's Content as the search key; empty content or no
        /// selection ends the action with the menu already closed.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            cmMessage.IsOpen = false;

            List<MCMessage> mmlList = AnalysisSelectionMessage();
            if (mmlList.Count == 0 || String.IsNullOrEmpty(mmlList[0].Content))
            {
                return;
            }
            FrmSearchMessage fm = new FrmSearchMessage();
            // The dialog receives every text message of the log and leaves its result in cmLog;
            // the first entry, if any, becomes the message Listener is asked to scroll to.
            fm.cmLog = MessageLog.MessageList.FindAll(item => item.MessageType == MCMessageTypeStatus.TEXT);
            fm.ShowDialog();
            if (fm.cmLog.Count > 0)
            {
                mccmMessage.SearchKey = mmlList[0].Content;
                mccmMessage.SearchMessageID = fm.cmLog[0].ID;
                Listener.Is().notifyMessage(MailChatNotifyListener.MessageStatus.RICHTEXT_SCROOL_TO_MESSAGE, MessageLog);
            }
        }
        /// <summary>
        /// Requires a right-clicked row and a non-empty first prepared message, then asks the log's
        /// MessageList to remove each prepared message.
        /// </summary>
        private void MiDelete_Click(object sender, RoutedEventArgs e)
        {
            if (mSelectedTableRow == null)
            {
                return;
            }
            cmMessage.IsOpen = false;

            List<MCMessage> mmlList = AnalysisSelectionMessage();
            if (mmlList.Count == 0 || String.IsNullOrEmpty(mmlList[0].Content))
            {
                return;
            }
            foreach (MCMessage item in mmlList)
            {
                MessageLog.MessageList.Remove(item);
            }
        }
    }
}
