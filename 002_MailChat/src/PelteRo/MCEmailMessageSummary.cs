/*
 * Wraps one message of the mail list as a bindable item whose setters raise PropertyChanged only
 * when a value changes. One factory reads a MailKit MessageSummary. The other reads a JObject,
 * whether from the server or, through GetMessageSummary(DataRow), from a SydaRix_EmailSummary row;
 * it registers the item in the static AllEmail map and returns null for a UniqueId already there.
 * ThreadRefreshDatabase writes an item back to that table, updating the row for the current
 * account, folder and id, or inserting one.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using MailKit;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit.Search;
using MailKit.Net.Imap;
using MimeKit.Utils;
using MailKit.Security;
using Tools;
using MailChatControl;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace PelteRo
{
    public partial class MCEmailMessageSummary: NotifyPropertyClass
    {
        public string MessageId
        {
            get
            {
                return mMessageId;
            }
            private set
            {
                bool bLoad = (mMessageId != value);
                mMessageId = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("MessageId");
                }
            }
        }
        public UniqueId UniqueId
        {
            get
            {
                return mUniqueId;
            }
            private set
            {
                bool bLoad = (mUniqueId != value);
                mUniqueId = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("UniqueId");
                }
            }
        }
        /// <summary>
        /// Holds DateTime ticks. ShowTime is recomputed on every set and has no setter of its own,
        /// so it changes only through Time.
        /// </summary>
        public long Time
        {
            get
            {
                return mTime;
            }
            private set
            {
                bool bLoad = (mTime != value);
                mTime = value;
                mShowTime = MCPublic.GetMailIndexString(mTime);
                if (bLoad)
                {
                    NotifyPropertyChanged("Time");
                    NotifyPropertyChanged("ShowTime");
                }
            }
        }
        public string ShowTime
        {
            get
            {
                return mShowTime;
            }
        }
        public string From
        {
            get
            {
                return mFrom;
            }
            private set
            {
                bool bLoad = (mFrom != value);
                mFrom = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("From");
                }
            }
        }
        public MCMail Mail
        {
            get
            {
                return mMail;
            }
        }
        public string FromName
        {
            get
            {
                return mFromName;
            }
            private set
            {
                bool bLoad = (mFromName != value);
                mFromName = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("FromName");
                }
            }
        }
        public string Title
        {
            get
            {
                return mTitle;
            }
            private set
            {
                bool bLoad = (mTitle != value);
                mTitle = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("Title");
                }
            }
        }
        public string Content
        {
            get
            {
                return mContent;
            }
            set
            {
                bool bLoad = (mContent != value);
                mContent = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("Content");
                }
            }
        }
        public bool IsUnread
        {
            get
            {
                return mIsUnread;
            }
            set
            {
                bool bLoad = (mIsUnread != value);
                mIsUnread = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("IsUnread");
                }
            }
        }

        public static MCEmailMessageSummary CreateMessageSummary(MessageSummary msg, string strContent)
        {
            MCEmailMessageSummary mcEmailMessageSummary = new MCEmailMessageSummary();

            mcEmailMessageSummary.MessageId = msg.Envelope.MessageId;
            mcEmailMessageSummary.UniqueId = msg.UniqueId;
            // Only the first sender is used, because the loop breaks after one pass; an empty From
            // list leaves FromName and From null.
            foreach (InternetAddress t in msg.Envelope.From)
            {
                mcEmailMessageSummary.FromName = t.Name;
                MailboxAddress objMailboxAddress = t as MailboxAddress;
                if (objMailboxAddress != null)
                {
                    mcEmailMessageSummary.From = objMailboxAddress.Address;
                }
                else
                {
                    // For a group address, From is the text of the group's first member.
                    mcEmailMessageSummary.From = ((GroupAddress)t).Members[0].ToString();
                }
                break;
            }
            mcEmailMessageSummary.Title = msg.Envelope.Subject;
            // Set through the field, so no Content notification is raised.
            mcEmailMessageSummary.mContent = strContent;
            // IsUnread is false when the current account has no default folder or when that folder
            // is Trash. Otherwise it is true when the flags are missing or None, and in all other
            // cases true only without the Seen bit: Seen|Flagged gives false, Flagged alone gives
            // true. The test uses the account's default folder, not the folder the message came
            // from.
            mcEmailMessageSummary.IsUnread = (MCMailboxFolder.GetDefaultFolder(MCMailbox.Instance.CurrentAccount) != null) ?
                (((MCMailboxFolder.GetDefaultFolder(MCMailbox.Instance.CurrentAccount).Folder.Attributes & FolderAttributes.Trash) == FolderAttributes.Trash) ? false : ((!msg.Flags.HasValue) ? true : ((msg.Flags == MessageFlags.None) || (((msg.Flags & MessageFlags.Seen) != MessageFlags.Seen) ? true : false)))) : 
                false;
            // A date at or before DateTime.MinValue is replaced by the current ticks.
            if (msg.Date.Ticks <= DateTime.MinValue.Ticks)
            {
                mcEmailMessageSummary.Time = MCPublic.GetCurrentTicks();
            }
            else
            {
                mcEmailMessageSummary.Time = msg.Date.Ticks;
            }

            return mcEmailMessageSummary;
        }

        public static MCEmailMessageSummary CreateMessageSummary(JObject joM)
        {
            MCEmailMessageSummary mcEmailMessageSummary = new MCEmailMessageSummary();

            // seek-id serves both as the text MessageId and, converted to an unsigned 32-bit
            // number, as the UniqueId.
            mcEmailMessageSummary.MessageId = joM["seek-id"].ToString();
            mcEmailMessageSummary.UniqueId = new UniqueId(Convert.ToUInt32(joM["seek-id"]));

            mcEmailMessageSummary.FromName = joM["name"].ToString();
            mcEmailMessageSummary.From = joM["address"].ToString();

            mcEmailMessageSummary.Title = joM["title"].ToString();

            mcEmailMessageSummary.IsUnread = MCPublic.ConverStringToBool(joM["isUnRead"].ToString());

            // time is in milliseconds since 1970-01-01; for example, 1000 gives 1970-01-01
            // 00:00:01, stored as ticks.
            DateTime dt = new DateTime(1970, 1, 1).AddMilliseconds(Convert.ToDouble(joM["time"].ToString()));
            mcEmailMessageSummary.Time = dt.Ticks;
            // The item is fully built before the duplicate test. An id already in AllEmail yields
            // null, and the stored item is kept.
            if (MCEmailMessageSummary.mAllEmail.ContainsKey(mcEmailMessageSummary.UniqueId))
            {
                return null;
            }
            else
            {
                MCEmailMessageSummary.mAllEmail[mcEmailMessageSummary.UniqueId] = mcEmailMessageSummary;
            }

            return mcEmailMessageSummary;
        }

        private string mMessageId;
        private long mTime;
        private string mShowTime;
        private string mFrom;
        private MCMail mMail;
        private string mFromName;
        private string mTitle;
        private string mContent;
        private bool mIsUnread;

        //邮件列表
        public static SafeDictionary<UniqueId, MCEmailMessageSummary> AllEmail
        {
            get
            {
                return mAllEmail;
            }
            set
            {
                // Each assignment adds another logout handler, and that handler clears whichever
                // map mAllEmail holds when logout fires. The static constructor fills the field
                // directly, so no handler exists until this setter is used.
                RIMLogic.Instance.OnLoginOut += new EventHandler<EventArgs<LoginOutError>>((sdr, e) =>
                {
                    mAllEmail.Clear();
                });
                mAllEmail = value;
            }
        }
        public static MCEmailMessageSummary GetMessageSummary(UniqueId uId)
        {
            return AllEmail[uId];
        }
        /// <summary>
        /// Sends a stored row back through the JObject factory, so a row whose id is already in
        /// AllEmail gives null. Stored ticks become milliseconds: a Time equal to the 1970 epoch
        /// ticks plus 10,000,000 gives "1000", which the factory turns back into the epoch plus one
        /// second; any part below a millisecond is dropped.
        /// </summary>
        private static MCEmailMessageSummary GetMessageSummary(DataRow drRow)
        {
            return CreateMessageSummary(new JObject { ["seek-id"] = drRow["Id"].ToString(), ["title"] = drRow["Title"].ToString(),
                ["isUnRead"] = drRow["IsUnRead"].ToString(), ["time"] = ((Convert.ToInt64(drRow["Time"]) - new DateTime(1970, 1, 1).Ticks) / 10000).ToString(), ["hasAttachment"] = "false", ["priority"] = "0",
                ["address"] = drRow["FromAddress"].ToString(), ["name"] = drRow["FromName"].ToString(), ["subject"] = drRow["Title"].ToString() });
        }
        public void RefreshDataBase()
        {
            
        }
        public static void ThreadRefreshDatabase(MCEmailMessageSummary mcemSummary)
        {
            // Nothing is written unless mData holds both body and receiveTime; the stored Content
            // is a JSON object made of body.content and receiveTime.
            if (!mcemSummary.mData.Contains("body") || !mcemSummary.mData.Contains("receiveTime"))
                return;
            JObject joContent = new JObject();
            joContent["body"] = mcemSummary.mData["body"]["content"];
            joContent["receiveTime"] = mcemSummary.mData["receiveTime"];
            


            UniqueId uId = mcemSummary.UniqueId;
            // The default folder only decides whether anything is written; the row key uses the
            // full name of CurrentFolder.
            MCMailboxFolder mfolder = MCMailboxFolder.GetDefaultFolder(MCMailbox.Instance.CurrentAccount);
            if (mfolder == null)
                return;
            string tbName = DataLoader.GetValuesKey(DataLoader.DefaultEmailSummary, "TableName");
            DataRow drRow = ServerContent.Instance.EmailSummary.GetFromSql(string.Format(@"
Select * 
From SydaRix_EmailSummary 
Where Account = '{0}' And Folder = '{1}' And Id = '{2}'",
                DataBase.StrTqSql(MCMailbox.Instance.CurrentAccount), DataBase.StrTqSql(MCMailbox.Instance.CurrentFolder.FullName), uId.Id));
            if (drRow != null)
            {
                string strSql;
                // An existing row gets only IsUnRead, written as 1 or 0, and Content.
                strSql = string.Format(@"
Update SydaRix_EmailSummary Set
IsUnRead = '{3}', Content = '{4}'
Where Account = '{0}' And Folder = '{1}' And Id = '{2}'",
                    DataBase.StrTqSql(MCMailbox.Instance.CurrentAccount), DataBase.StrTqSql(MCMailbox.Instance.CurrentFolder.FullName), 
                    uId.Id, mcemSummary.IsUnread ? 1 : 0, DataBase.StrTqSql(joContent.ToString()));
                DataBase.ExecuteSql(ServerContent.Instance.EmailSummary, strSql);
            }
            else
            {
                string strSql;
                // A new row's table name comes from DataLoader's EmailSummary settings. IsUnRead
                // is written as the text true or false, and Time as ticks.
                strSql = string.Format(@"Insert Into {0}(Account,Folder,Id,FromName,FromAddress,Title,IsUnRead,Time,Content) 
Values('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')", tbName, 
                        DataBase.StrTqSql(MCMailbox.Instance.CurrentAccount), DataBase.StrTqSql(MCMailbox.Instance.CurrentFolder.FullName), uId.Id, DataBase.StrTqSql(mcemSummary.FromName), DataBase.StrTqSql(mcemSummary.From), 
                        DataBase.StrTqSql(mcemSummary.Title), mcemSummary.IsUnread? "true":"false", mcemSummary.Time, DataBase.StrTqSql(joContent.ToString()));
                DataBase.ExecuteSql(ServerContent.Instance.EmailSummary, strSql);
            }
        }

        /// <summary>
        /// Starts AllEmail empty so lookups work before any assignment.
        /// </summary>
        static MCEmailMessageSummary()
        {
            mAllEmail = new SafeDictionary<UniqueId, MCEmailMessageSummary>();
        }
    }
}
