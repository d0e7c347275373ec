/*
 * Holds the signed-in user's mail accounts as a shared object and relays change and progress
 * events to listeners. InitData stores the mail settings from the server and adds the current
 * user's account. Then, while the login method allows it, it adds accounts read from the database
 * for each company. AddAccount keeps only accounts that have folders below their first child: it
 * appends them to SourceAccounts, keys them by cid in AllAccounts, and makes the first one's
 * default folder current. The address helpers turn address text into parallel name and address
 * lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tools;
using MailChatControl;
using MailKit;
using MimeKit;
using System.Data;
using Newtonsoft.Json.Linq;

namespace PelteRo
{
    public class MCMailbox : NotifyPropertyClass
    {
        private static MCMailbox mInstance = null;
        private static object mInstanceLockObject = new object();
        /// <summary>
        /// 获取邮箱管理对象
        /// </summary>
        public static MCMailbox Instance
        {
            get
            {
                // Creates the object on the first read that finds none; reads after that return
                // the stored one.
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        mInstance = new MCMailbox();
                    }
                }

                return mInstance;
            }
        }

        public MCMailboxFolder CurrentFolder
        {
            get;
            set;
        }

        public event EventHandler<EventArgs> OnDataChanged;

        public void FolderDataChanged(MCMailboxFolder folder)
        {
            // The folder argument is not used, and listeners receive empty EventArgs.
            OnDataChanged?.Invoke(this, new EventArgs());
		}

        public event EventHandler<ResponseArgs> OnResponse;

        public void Response(ResponseArgs e)
        {
            OnResponse?.Invoke(this, e);
        }

        public void DataChanged()
        {
            // Raises PropertyChanged with the name "All" rather than the name of a single
            // property.
            NotifyPropertyChanged("All");
        }

        public int PageSize
        {
            get
            {
                return mPageSize;
            }
            set
            {
                bool bLoad = (mPageSize != value);
                mPageSize = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("PageSize");
                }
            }
        }

        public List<MCMailboxAccount> SourceAccounts
        {
            get
            {
                return mSourceAccounts;
            }
            set
            {
                bool bLoad = (mSourceAccounts != value);
                mSourceAccounts = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("SourceAccounts");
                }
            }
        }

        private List<MCMailboxAccount> mSourceAccounts;

        public Dictionary<int, MCMailboxAccount> AllAccounts
        {
            get
            {
                return mAllAccounts;
            }
            set
            {
                mAllAccounts = value;
            }
        }

        private Dictionary<int, MCMailboxAccount> mAllAccounts = new Dictionary<int, MCMailboxAccount>();

        public string CurrentAccount
        {
            get;
            set;
        }

        private int mPageSize = 50;

        #region 初始化账户

        public void InitData()
        {
            // Does nothing unless RightLogic accepts this flag value.
            if (RIMLogic.Instance.RightLogic(0xff00000000000002))
            {
                CurrentAccount = MCPublic.GetAppUserName();
                MCServerResult<JObject> mcsrSetting = MCServer.Instance.MailSetting(CurrentAccount);
                // Settings are stored only for a successful reply that carries emailtype, keyed by
                // the part after the last '@', so user@host gives host.
                if (mcsrSetting.isSucceed && mcsrSetting.obj?["emailtype"] != null)
                {
                    MCEmailSetting.CreateSetting(CurrentAccount.Split('@').Last(), mcsrSetting.obj).AddMCEmailSettingDatabase();
                }
                // Cleared before the current user is added, so if AddAccount accepts that account
                // it becomes the first entry and sets CurrentFolder.
                SourceAccounts = null;
                AddAccount(CurrentAccount, CurrentAccount, "");
                
                lock (this)
                {
                    SourceAccounts = SourceAccounts ?? new List<MCMailboxAccount>();
                    foreach (JObject joComp in NativeModeConfig.Modeconfig.joDepartmentsReal["Comps"])
                    {
                        // A progress response with code 13 is sent for each company before the
                        // checks, so one also goes out for the company at which the loop stops.
                        Response(new ResponseArgs("13", string.Format(PageCulture.GetValueByKey("Mails_UI", "Mailbox__OtherLogining"), JsonHelper.GetValue<string>("name", joComp)), null));
                        // Further companies load only while LoginMethod is 2 and loading has not
                        // been stopped.
                        if (NativeInfo.Instance.LoginMethod != 2)
                        {
                            break;
                        }
                        if (NativeInfo.Instance.bStopLoadOrg)
                        {
                            break;
                        }
                        MCMailbox.Instance.InitFromDB(MCPublic.GetOldOrAndNewMailbox(JsonHelper.GetValue<string>("Email", joComp)));
                    }
                    // With no stored summaries, listeners are told to refresh.
                    if (ServerContent.Instance.EmailSummary.GetCount() <= 0)
                    {
                        MCMailbox.Instance.DataChanged();
                    }
                }
            }
        }

        public string GetAddress(InternetAddressList info)
        {
            // Uses only the first address. Text without '<' is wrapped as a named address, so x
            // becomes Noname<x>. An empty list throws from the index.
            int intIndex = (info.ToList()[0]).ToString().IndexOf("<");
            if (intIndex < 0)
            {
                return "Noname<" + (info.ToList()[0]).ToString() + ">";
            }
            return (info.ToList()[0]).ToString();
        }

        public List<List<string>> GetAddressEmails(string s)
        {
            // Returns two lists, names then addresses, aligned by position. It first tries to
            // parse the whole string. If that throws, the text is split on commas and each piece
            // is parsed alone with an empty name, and an error there is not caught.
            try
            {
                return Test(InternetAddressList.Parse(s));
            }
            catch { }

            List<List<string>> emails = new List<List<string>>();
            List<string> name = new List<string>();
            List<string> addr = new List<string>();
            emails.Add(name);
            emails.Add(addr);

            string[] strs = s.Split(',');
            foreach (string str in strs)
            {
                name.Add("");
                addr.Add(GetAddress(InternetAddressList.Parse(str)));
            }
            return emails;
        }

        private List<List<string>> Test(InternetAddressList adds)
        {
            List<List<string>> emails = new List<List<string>>();
            List<string> name = new List<string>();
            List<string> addr = new List<string>();
            emails.Add(name);
            emails.Add(addr);

            foreach (MailboxAddress address in adds.Mailboxes)
            {
                if (address == null)
                    continue;

                // Blank names or addresses become null instead of being skipped, which keeps both
                // lists the same length.
                name.Add((!string.IsNullOrWhiteSpace(address.Name)) ? (address.Name) : null);
                addr.Add((!string.IsNullOrWhiteSpace(address.Address)) ? (address.Address) : null);
            }

            return emails;
        }

        private void InitFromDB(DataTable tb)
        {
            // A missing or empty table adds an account for the login user instead.
            if (tb == null || tb.Rows.Count < 1)
            {
                string strUser = RIMLogic.Instance.GetLoginName();
                string strEmail = RIMLogic.Instance.GetAppUserName();
                AddAccount(strUser, strEmail, "");
                return;
            }
            foreach (DataRow drRow in tb.Rows)
            {
                if (drRow == null)
                {
                    continue;
                }
                // GetFromDataRow runs three times per row and builds a new account object each
                // time.
                AddAccount(GetFromDataRow(drRow).User,
                    GetFromDataRow(drRow).Email,
                    GetFromDataRow(drRow).Password);
            }
        }

        private MCMailboxAccount GetFromDataRow(DataRow row)
        {
            return new MCMailboxAccount(Convert.ToInt32(row["AccountType"])) { StrCid = row["cid"].ToString() };
        }

        private void AddAccount(string user, string email, string passwd)
        {
            // Event handlers are attached before the checks, so a rejected account still has them.
            MCMailboxAccount a = AccountFactory.BuildAccount(user, email, passwd, 0);
            a.OnResetFolders += () => Instance.DataChanged();
            a.PropertyChanged += new PropertyChangedEventHandler((sdr, e) =>
            {
                if (e.PropertyName == "AccountName")
                {
                    MCMailbox.Instance.DataChanged();
                }
            });
            // Accounts with no children, or whose first child has no children, are not registered.
            if (a.Childs.Count == 0)
            {
                return ;
            }
            if (a.Childs[0].Childs == null || a.Childs[0].Childs.Count == 0)
            {
                return ;
            }
            if (SourceAccounts != null)
            {
                SourceAccounts.Add(a);
            }
            else
            {
                // The first registered account creates the list and makes its user's default
                // folder current.
                SourceAccounts = new List<MCMailboxAccount>(new MCMailboxAccount[] { a });
                CurrentFolder = MCMailboxFolder.GetDefaultFolder(a.User);
            }
            // Keyed by cid as an integer, so a later account with the same cid replaces the
            // earlier one.
            AllAccounts[a.StrCid.ToInt()] = a;
        }
        #endregion

        #region IResponsHandler
        private void Em_OnResponse(object sender, ResponseArgs e)
        {
            // Passes the response on to OnResponse listeners.
            Response(e);
        }
        #endregion
    }
}
