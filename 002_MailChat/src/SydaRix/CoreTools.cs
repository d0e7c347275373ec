namespace PelteRo
{
    public static class CoreTools
    {
        /// <summary>
        /// 从start起截取至多length个字符
        /// </summary>
        public static string CutString(string strValue, int intStart, int intLength)
        {
            if (strValue == null || intStart >= strValue.Length)
            {
                return "";
            }
            return strValue.Substring(intStart, System.Math.Min(intLength, strValue.Length - intStart));
        }
    }
}
