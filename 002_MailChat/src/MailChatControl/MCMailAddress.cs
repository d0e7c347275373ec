using System;
using System.Collections.Generic;
using System.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 邮箱地址：地址与名字（群的地址为群id，几个成员合起来的地址以逗号分隔）
    /// </summary>
    public class MCMailAddress
    {
        private string mAddress;
        private string mName;
        private MCMail mMail;

        public MCMailAddress(string strAddress, string strName)
        {
            mAddress = strAddress;
            mName = strName;
        }

        public MCMailAddress(string strAddress, bool blnIsGroup) : this(strAddress, (string)null)
        {
        }

        public MCMailAddress(MCMail mcmMail) : this(mcmMail.Mail, (string)null)
        {
            mMail = mcmMail;
        }

        public string Address
        {
            get { return mAddress; }
        }

        /// <summary>
        /// 名字（没有时为地址）
        /// </summary>
        public string Name
        {
            get { return mMail != null ? mMail.Name : mName ?? mAddress; }
        }

        /// <summary>
        /// 比较用的键：小写的地址
        /// </summary>
        public string Longkey
        {
            get { return mAddress == null ? null : mAddress.ToLower(); }
        }

        public MCMailNameLongKey LongKey
        {
            get { return new MCMailNameLongKey(Longkey); }
        }

        public string DefaultKey
        {
            get { return Longkey; }
        }

        /// <summary>
        /// 发送的对象（即此地址）
        /// </summary>
        public MCMailAddress To()
        {
            return this;
        }

        /// <summary>
        /// 此地址的邮箱
        /// </summary>
        public MCMail Mail()
        {
            return mMail ?? MCMail.CreatMCMail(mAddress);
        }

        public static MCMailAddress Get(string strAddress, string strName)
        {
            return string.IsNullOrEmpty(strAddress) ? null : new MCMailAddress(strAddress, strName);
        }

        /// <summary>
        /// 这些邮箱合起来的地址
        /// </summary>
        public static MCMailAddress Total(IEnumerable<MCMail> listMails)
        {
            return new MCMailAddress(string.Join(",", listMails.Select(m => m.Email)), (string)null);
        }

        public string ToLower()
        {
            return mAddress.ToLower();
        }

        public bool EndsWith(string strValue, StringComparison scComparison)
        {
            return mAddress.EndsWith(strValue, scComparison);
        }

        public bool Equals(string strValue, StringComparison scComparison)
        {
            return string.Equals(mAddress, strValue, scComparison);
        }

        public override string ToString()
        {
            return mAddress;
        }

        public static implicit operator string(MCMailAddress mcaAddress)
        {
            return mcaAddress == null ? null : mcaAddress.mAddress;
        }

        public static implicit operator MCMailAddress(string strAddress)
        {
            return strAddress == null ? null : new MCMailAddress(strAddress, (string)null);
        }

        public static implicit operator MCMail(MCMailAddress mcaAddress)
        {
            return mcaAddress == null ? null : mcaAddress.Mail();
        }

        public static implicit operator MCMailAddress(MCMail mcmMail)
        {
            return mcmMail == null ? null : mcmMail.Address;
        }
    }

    /// <summary>
    /// 名字与地址的键
    /// </summary>
    public class MCMailNameLongKey
    {
        private string mValue;

        public MCMailNameLongKey(string strValue)
        {
            mValue = strValue;
        }

        public string Value
        {
            get { return mValue; }
        }

        /// <summary>
        /// 名字的第一个键：叫这个名字的第一个邮箱的地址（没有时为名字本身）
        /// </summary>
        public static string GetNameFirstKey(string strName)
        {
            MCMail mcmMail;
            lock (MCMail.AllMail.Lock)
            {
                mcmMail = MCMail.AllMail.Values.FirstOrDefault(m => m.Mail != null && m.Name == strName);
            }
            return mcmMail == null ? strName : mcmMail.Mail;
        }
    }

    public static class MCMailAddressExtensions
    {
        /// <summary>
        /// 按邮箱地址判断（群成员等邮箱列表）
        /// </summary>
        public static bool Any(this IEnumerable<MCMail> listMails, Func<MCMailAddress, bool> fPredicate)
        {
            return listMails.Select(m => m.Address).Any(fPredicate);
        }
    }

    /// <summary>
    /// 与一个地址的即时消息：它的会话
    /// </summary>
    public class MCInstantMessageCollection
    {
        private MCMailAddress mTo;
        private MCChat mChat;

        public MCInstantMessageCollection(MCMailAddress mcaTo)
        {
            mTo = mcaTo;
            mChat = MCChatsMgr.Instance.GetChat(mcaTo.Address);
        }

        public static MCInstantMessageCollection GetInfos(MCMailAddress mcaTo)
        {
            return new MCInstantMessageCollection(mcaTo);
        }

        public MCMailAddress To
        {
            get { return mTo; }
        }

        public MCChat Chat
        {
            get { return mChat; }
        }
    }
}
