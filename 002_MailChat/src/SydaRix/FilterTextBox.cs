namespace SydaRix
{
    public class FilterTextBox : MailChat.FilterTextBox
    {
        /// <summary>
        /// 过滤文字（同 Text）
        /// </summary>
        public string FialterText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
