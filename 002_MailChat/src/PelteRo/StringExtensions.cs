namespace PelteRo
{
    public static class StringExtensions
    {
        /// <summary>
        /// 转为整数，不是整数时为0
        /// </summary>
        public static int ToInt(this string strValue)
        {
            int intValue;
            return int.TryParse(strValue, out intValue) ? intValue : 0;
        }
    }
}
