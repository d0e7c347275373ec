/*
 * Builds the MQTT topic strings the client subscribes and publishes to, all under the eip/email/
 * prefix except GetUserTopic, which starts from MCMqttCommonInfo.mTopicClient, and the wildcard.
 * Topics for the signed-in user are derived from MCUserInstance values (USER_ID for message
 * topics, USER_NAME for mail and domain topics) and cached in the public static fields on first
 * success, while the parameterised variants build a fresh string per call. Most mail, login and
 * domain topics append the result of MCDESEncrypt.EncryptDES, passing the topic prefix itself as
 * the second argument, so a subscriber and a publisher get the same string only when both use the
 * same prefix and input.
 */
using System.Text;

namespace MailChatControl
{
    public static class MCMqttTopicHandle
    {
        /// <summary>
        /// Cached topics for the signed-in user; each stays null until its getter succeeds and is
        /// then reused as is, so a later change of USER_ID or USER_NAME is not reflected unless a
        /// caller clears the field.
        /// </summary>
        public static string mMsgSubscribeTopic1;
        public static string mMsgSubscribeTopic2;
        public static string mLoginMailTestTopic;
        public static string mLoginMailTopic;
        public static string mLoginMaiSystemTopic;
        public static string mLoginDomainTopic;

        public static string GetCurrentUserTopic()
        {
            string strUserId;

            // The id is read fresh on each call, so unlike the getters below this result is never
            // cached.
            strUserId = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_ID);
            return GetUserTopic(strUserId);
        }

        public static string GetUserTopic(string strUserId)
        {
            if (string.IsNullOrEmpty(strUserId))
            {
                return null;
            }
            // UrlEncode keeps the id in a single topic level; for example id "a b/c" becomes
            // "a+b%2fc", giving mTopicClient + "/a+b%2fc".
            return MCMqttCommonInfo.mTopicClient + "/" + System.Web.HttpUtility.UrlEncode(strUserId);
        }

        public static string GetMsgSubscribeTopic1()
        {
            if (string.IsNullOrEmpty(mMsgSubscribeTopic1))
            {
                string strUserId;

                strUserId = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_ID);
                // An empty id returns null without caching, so a later call made after login
                // retries the lookup.
                if (string.IsNullOrEmpty(strUserId))
                {
                    return null;
                }
                mMsgSubscribeTopic1 = "eip/email/client/" + System.Web.HttpUtility.UrlEncode(strUserId);
            }
            return mMsgSubscribeTopic1;
        }

        public static string GetMsgSubscribeTopic2()
        {
            if (string.IsNullOrEmpty(mMsgSubscribeTopic2))
            {
                string strUserId;

                strUserId = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_ID);
                if (string.IsNullOrEmpty(strUserId))
                {
                    return null;
                }
                // For user id "u1" this yields "eip/email/client/u1/client", the same base as
                // topic 1 with one more level.
                mMsgSubscribeTopic2 = "eip/email/client/" + System.Web.HttpUtility.UrlEncode(strUserId) + "/client";
            }
            return mMsgSubscribeTopic2;
        }

        public static string GetLoginMsgPublishTopic(string strEmail)
        {
            // The address is URL-encoded before encryption, so each '@' enters EncryptDES as
            // "%40".
            strEmail = System.Web.HttpUtility.UrlEncode(strEmail);

            return "eip/email/login/receive/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/login/receive/");
        }

        public static string GetMsgPublishTopic(string strFromEmail, string strToEmail)
        {
            strFromEmail = System.Web.HttpUtility.UrlEncode(strFromEmail);
            strToEmail = System.Web.HttpUtility.UrlEncode(strToEmail);

            return "eip/email/client/receive/" + MCDESEncrypt.EncryptDES(strFromEmail + "@" + strToEmail, "eip/email/client/receive/");
        }

        public static string GetLoginMailTestTopic()
        {
            if (string.IsNullOrEmpty(mLoginMailTestTopic))
            {
                string strEmail;

                // Login mail topics key off USER_NAME, not USER_ID, and pass it to EncryptDES
                // without URL-encoding it first.
                strEmail = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_NAME);
                if (string.IsNullOrEmpty(strEmail))
                {
                    return null;
                }
                mLoginMailTestTopic = "eip/email/login/client/test/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/login/client/test/");
            }
            return mLoginMailTestTopic;
        }

        public static string GetMailTestTopic(string strEmail)
        {
            string strTopic;

            if (string.IsNullOrEmpty(strEmail))
            {
                return null;
            }
            // Built on every call; it uses the client/test prefix rather than the
            // login/client/test one, so for the same address it differs from
            // GetLoginMailTestTopic.
            strTopic = "eip/email/client/test/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/client/test/");
            return strTopic;
        }

        public static string GetLoginMailTopic()
        {
            if (string.IsNullOrEmpty(mLoginMailTopic))
            {
                string strEmail;

                strEmail = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_NAME);
                if (string.IsNullOrEmpty(strEmail))
                {
                    return null;
                }
                mLoginMailTopic = "eip/email/login/client/data/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/login/client/data/");
            }
            return mLoginMailTopic;
        }

        public static string GetMailTopic(string strEmail)
        {
            if (string.IsNullOrEmpty(strEmail))
            {
                return null;
            }
            return "eip/email/client/data/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/client/data/");
        }

        public static string GetLoginMailSystemTopic()
        {
            if (string.IsNullOrEmpty(mLoginMaiSystemTopic))
            {
                string strEmail;

                strEmail = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_NAME);
                if (string.IsNullOrEmpty(strEmail))
                {
                    return null;
                }
                mLoginMaiSystemTopic = "eip/email/login/client/system/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/login/client/system/");
            }
            return mLoginMaiSystemTopic;
        }

        public static string GetMaiSystemTopic(string strEmail)
        {
            if (string.IsNullOrEmpty(strEmail))
            {
                return null;
            }
            return "eip/email/client/system/" + MCDESEncrypt.EncryptDES(strEmail, "eip/email/client/system/");
        }

        public static string GetGroupTopic(string strGroupId)
        {
            // The group id is URL-encoded into a query-string style suffix, so id "g 1" gives the
            // single literal topic "eip/email/client/group/topic?group=g+1".
            return "eip/email/client/group/topic?group=" + System.Web.HttpUtility.UrlEncode(strGroupId);
        }

        public static string GetGroupChatTopic(string strGroupId)
        {
            // The group id is inserted as is, so id "g1" gives "eip/email/client/group/g1/chat"
            // here and ".../g1/member" in GetGroupSystemTopic.
            return "eip/email/client/group/" + strGroupId + "/chat";
        }

        public static string GetGroupSystemTopic(string strGroupId)
        {
            return "eip/email/client/group/" + strGroupId + "/member";
        }

        public static string GetLoginDomainTopic()
        {
            if (string.IsNullOrEmpty(mLoginDomainTopic))
            {
                string strEmail;
                string str;

                strEmail = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_NAME);
                if (string.IsNullOrEmpty(strEmail))
                {
                    return null;
                }
                // The encrypted part comes from MCInstanceHandle.GetStringFromDomain applied to
                // the user name; an empty result returns null and leaves the cache unset.
                str = MCInstanceHandle.GetStringFromDomain(strEmail);
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }
                mLoginDomainTopic = "eip/email/login/client/domain/" + MCDESEncrypt.EncryptDES(str, "eip/email/login/client/domain/");
            }
            return mLoginDomainTopic;
        }

        public static string GetDomainTopic(string strDomain)
        {
            if (string.IsNullOrEmpty(strDomain))
            {
                return null;
            }
            return "eip/email/client/domain/" + MCDESEncrypt.EncryptDES(strDomain, "eip/email/client/domain/");
        }

        public static string GetWindowsTopic()
        {
            return "eip/email/settingtool/download/windows";
        }

        /// <summary>
        /// 获取全部主题订阅，订阅此主题可以获取全部数据
        /// </summary>
        public static string GetAllTopic()
        {
            // In MQTT, "#" is the multi-level wildcard, so a subscription to it matches every
            // topic.
            return "#";
        }
    }
}
