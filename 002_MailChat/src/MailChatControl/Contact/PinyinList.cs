using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 读音列表（各读音的全拼，音节相连），作字符串时是第一个读音；JianPin 为各读音的简拼
    /// </summary>
    public class PinyinList : List<string>
    {
        private List<string> mJianPin = new List<string>();
        public List<string> JianPin
        {
            get { return mJianPin; }
        }

        public static implicit operator string(PinyinList listPinyin)
        {
            return listPinyin.Count > 0 ? listPinyin[0] : "";
        }
    }
}
