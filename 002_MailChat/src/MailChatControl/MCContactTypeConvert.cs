/*
 * Static helper giving an MCContactType for an integer argument; Parse returns Personal for any
 * value passed.
 */
namespace MailChatControl
{
    public static class MCContactTypeConvert
    {
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="inType"></param>
        /// <returns></returns>
        public static MCContactType Parse(int inType)
        {
            return MCContactType.Personal;
        }
    }
}
