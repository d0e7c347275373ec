/*
 * Static methods whose bodies hold no logic: DecryptResult and GetRequestParameter return null for
 * any input, and every other method has an empty body.
 */
using System.Collections.Generic;

namespace SydaRix
{
    public class OkrHelper
    {
        public static void AutoLoginOKR()
        {

            

        }
        private static void test_key()
        {
        }

        private static string DecryptResult(string key, string data)
        {
            return null;
        }


        private static Dictionary<string, string> GetRequestParameter(string auth_code, string auth_key, string ts, string account)
        {
            return null;
        }

        public static void Test()
        {


        }


        private static void doTest()
        {

        }
    }



}
