using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 读音列表，作字符串时是第一个读音
    /// </summary>
    public class PinyinList : List<string>
    {
        public static implicit operator string(PinyinList listPinyin)
        {
            return listPinyin.Count > 0 ? listPinyin[0] : "";
        }
    }
}
