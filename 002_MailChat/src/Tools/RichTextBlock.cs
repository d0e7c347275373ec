/*
 * A RichTextBox that shows a message's text, either as plain text or with emoji codes replaced by
 * images. When AdjustWidth is set, it can shrink its width to the widest laid-out line.
 * DataContextChanged calls three virtual hooks in a fixed order for subclasses. ArrangeOverride
 * uses GetMaxWidth, which scans each line's start position and, for the last line, uses
 * GetUpLineEndPosition to measure its right edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MailChatControl;

namespace MailChat
{
    public class RichTextBlock : RichTextBox
    {
        #region 公开属性
        /// <summary>
        /// 显示的文字
        /// </summary>
        private String mText;

        /// <summary>
        /// The message passed to SetMSGDocument or LoadText; null is allowed.
        /// </summary>
        private object mTag = null;

        /// <summary>
        /// 发送人是自己
        /// </summary>
        private bool mFromOneself = false;

        public bool FromOneself
        {
            get { return mFromOneself; }
            set { mFromOneself = value; }
        }

        /// <summary>
        /// When true, each arrange pass sets Width from the text layout.
        /// </summary>
        private bool mAdjustWidth = false;

        public bool AdjustWidth
        {
            get { return mAdjustWidth; }
            set { mAdjustWidth = value; }
        }
        #endregion 公开属性

        #region 公开方法
        public RichTextBlock()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(RichTextBlock_DataContextChanged);
        }

        private void RichTextBlock_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Hooks run in this order: detach from the old context, attach to the new one, then
            // refresh.
            RemoveOldDataContext(e.OldValue);

            SetNewDataContext();

            RefreshDataContext();
        }

        protected virtual void RemoveOldDataContext(Object objOld)
        {

        }

        protected virtual void SetNewDataContext()
        {

        }

        protected virtual void RefreshDataContext()
        {

        }

        /// <summary>
        /// 显示消息文字（如群公告），msg 为文字所属的消息，可为 null
        /// </summary>
        public void SetMSGDocument(MCMessage msg, String strText)
        {
            this.mTag = msg;
            this.mText = strText;
            // A null text is shown as an empty paragraph.
            this.Document = new FlowDocument(new Paragraph(new Run(strText ?? "")));
        }

        /// <summary>
        /// 显示消息的文字，其中的表情代码（EmojiManage）显示为表情图片
        /// </summary>
        public void LoadText(String strText, MCMessage msg)
        {
            this.mTag = msg;
            this.mText = strText;
            Paragraph paragraph = new Paragraph();
            // The capturing group keeps matched codes in the split result. For example,
            // "hi[smile]!" splits to "hi", "[smile]" and "!". Codes hold only lowercase letters
            // and digits.
            foreach (string strPart in System.Text.RegularExpressions.Regex.Split(strText ?? "", @"(\[[a-z0-9]+\])"))
            {
                if (EmojiManage.Instance.TextToImageSource.TryGetValue(strPart, out Emoji emoji))
                {
                    // The emoji's ImageUrl is resolved as an application resource through a pack
                    // URI, sized and tooltipped from the Emoji entry.
                    paragraph.Inlines.Add(new InlineUIContainer(new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + emoji.ImageUrl)), Width = emoji.Width, Height = emoji.Height, ToolTip = emoji.Tip }));
                }
                else if (strPart.Length > 0)
                {
                    // Split yields empty strings between adjacent codes or at the ends, and these
                    // are skipped. A bracketed code missing from the table is shown as plain text.
                    paragraph.Inlines.Add(new Run(strPart));
                }
            }
            this.Document = new FlowDocument(paragraph);
        }

        /// <summary>
        /// 显示文字的控件（即本身）
        /// </summary>
        public RichTextBox GetInnerControl()
        {
            return this;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (this.mAdjustWidth)
            {
                // Setting Width during arrange relies on the current layout of the document.
                this.Width = this.GetMaxWidth();
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        #endregion 公开方法

        #region 私有方法
        private double GetMaxWidth()
        {
            // Walks from line start to line start, keeping the largest right edge of each line's
            // first character.
            TextPointer tpFirst = this.Document.ContentStart;

            double dblMax = 0;
            Rect rect;

            while (tpFirst != null)
            {
                rect = tpFirst.GetCharacterRect(LogicalDirection.Forward);

                dblMax = rect.Right > dblMax ? rect.Right : dblMax;

                // No next line start means this is the last line. Its end is then measured,
                // because a line's width shows at its end, not its start.
                if (tpFirst.GetLineStartPosition(1) == null)
                {   //到底了
                    tpFirst = this.GetUpLineEndPosition(this.Document.ContentEnd);

                    if (tpFirst != null)
                    {
                        rect = tpFirst.GetCharacterRect(LogicalDirection.Backward);

                        dblMax = rect.Right > dblMax ? rect.Right : dblMax;
                    }

                    break;
                }
                else
                {
                    tpFirst = tpFirst.GetLineStartPosition(1);
                }
            }

            return dblMax;
        }

        private TextPointer GetUpLineEndPosition(TextPointer tpEnd)
        {
            // Starts from the start of the line holding the last insertion position, falling back
            // to ContentStart when that lookup returns null.
            TextPointer tpFirst = tpEnd.GetInsertionPosition(LogicalDirection.Backward).GetLineStartPosition(0) ?? this.Document.ContentStart;

            Rect rect = tpFirst.GetCharacterRect(LogicalDirection.Forward);

            double dblY = rect.Top;

            TextPointer tpMax = null;

            // Steps forward one insertion position at a time while the Top stays that of the line.
            // It returns the last position still on that visual line, or null if none was
            // recorded.
            while (tpFirst != null)
            {
                rect = tpFirst.GetCharacterRect(LogicalDirection.Forward);

                // The first position whose Top differs belongs to another line, so the scan stops
                // there.
                if (rect.Top != dblY)
                {
                    if (tpFirst.CompareTo(tpEnd) == 0)
                    {
                        break;
                    }
                    else
                    {
                        break;
                    }
                }

                tpMax = tpFirst;

                tpFirst = tpFirst.GetNextInsertionPosition(LogicalDirection.Forward);
            }

            return tpMax;
        }

        private void PrepareItem(RichTextItem item)
        {
        }

        #endregion 私有方法
    }
}
