/*
 * Holds one mail account's settings and keeps a local folder tree in step with the folders on its
 * IMAP server. Settings come from a database row through InitFromDataRow, from the Create factory,
 * or from the constructor's defaults. CheckConnect and CheckAccountConnect open and log in the
 * shared ImapClient. RefreshFolders then reloads the stored folders with Refresh, builds a second
 * tree from the server with GetMcFolder, and merges the two with CompareFolders and
 * CompareFolderLocal. SourceFolders is the flat list of every known folder, and Childs is the
 * bound tree rebuilt from it by ResetFolders; both are replaced on each Refresh, and outcomes are
 * reported through Response.
 */
namespace PelteRo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Net.Security;
    using System.ComponentModel;
    using System.Data;
    using System.Threading;

    using MimeKit;
    using MailKit.Net.Imap;
    using MailKit;
    using MailKit.Net.Pop3;
    using MailKit.Search;
    using System.Security.Cryptography.X509Certificates;
    using MailKit.Security;
    using System.Windows;
    using MailChatControl;

    public class MCMailboxAccount : NotifyPropertyClass
    {

        private int mId;
        public int Id { get => this.mId; set => this.mId = value; }

        private string mUser;
        public string User { get => this.mUser; set => this.mUser = value; }

        private bool mIsTest;
        public bool IsTest { get => this.mIsTest; set => this.mIsTest = value; }

        public string EmailName
        {
            get
            {
                if (this.mEmail == null)
                {
                    return null;
                }
                return this.mEmail.Split(new char[] { '@' })[0];
            }
        }

        public string EmailDomain
        {
            get
            {
                if (this.mEmail == null)
                {
                    return null;
                }
                string[] splitted = this.mEmail.Split(new char[] { '@' });

                if (splitted.Length <= 1)
                {
                    return this.mEmail;
                }

                return splitted[1];
            }
        }

        public string EmailDomainPrefix
        {
            get
            {
                string domain = this.EmailDomain;
                if (domain == null)
                {
                    return null;
                }
                string[] domainParts = domain.Split(new char[] { '.' });
                return domainParts[0];
            }
        }

        private string mEmailType;
        public string EmailType { get => this.mEmailType; set => this.mEmailType = value; }

        private bool mIsDisabled;
        public bool IsDisabled { get => this.mIsDisabled; set => this.mIsDisabled = value; }

        private string mDisplayName;
        public string DisplayName { get => this.mDisplayName; set => this.mDisplayName = value; }

        private string mSenderName;
        public string SenderName { get => this.mSenderName; set => this.mSenderName = value; }

        private string mEmail;
        public string Email { get => this.mEmail; set => this.mEmail = value; }

        private string mAccount;
        public string Account { get => this.mAccount; set => this.mAccount = value; }

        private string mPassword;
        public string Password { get => this.mPassword; set => this.mPassword = value; }

        private bool mRemoveAsServer;
        public bool RemoveAsServer { get => this.mRemoveAsServer; set => this.mRemoveAsServer = value; }

        private bool mIsAutoCheck;
        public bool IsAutoCheck { get => this.mIsAutoCheck; set => this.mIsAutoCheck = value; }

        private int mCheckInterval;
        public int CheckInterval { get => this.mCheckInterval; set => this.mCheckInterval = value; }


        private string mImapHost;
        public string ImapHost { get => this.mImapHost; set => this.mImapHost = value; }

        private int mImapPort;
        public int ImapPort { get => this.mImapPort; set => this.mImapPort = value; }

        private SecureSocketOptions mImapSecureOption;
        public SecureSocketOptions ImapSecureOption { get => this.mImapSecureOption; set => this.mImapSecureOption = value; }

        private long mCreatedAt;
        public long CreatedAt { get => this.mCreatedAt; set => this.mCreatedAt = value; }

        private long mLastActivate;
        public long LastActivate { get => this.mLastActivate; set => this.mLastActivate = value; }

        private string mSmtpHost;
        public string SmtpHost { get => this.mSmtpHost; set => this.mSmtpHost = value; }

        private int mSmtpPort;
        public int SmtpPort { get => this.mSmtpPort; set => this.mSmtpPort = value; }

        private SecureSocketOptions mSmtpSecureOption;
        public SecureSocketOptions SmtpSecureOption { get => this.mSmtpSecureOption; set => this.mSmtpSecureOption = value; }


        private bool mUsingTLS;
        public bool UsingTLS { get => this.mUsingTLS; set => this.mUsingTLS = value; }

        private SmtpVerificationType mSmtpVerification;
        public SmtpVerificationType SmtpVerification { get => this.mSmtpVerification; set => this.mSmtpVerification = value; }

        private string mSmtpAccount;
        public string SmtpAccount { get => this.mSmtpAccount; set => this.mSmtpAccount = value; }

        private string mSmtpPassword;
        public string SmtpPassword { get => this.mSmtpPassword; set => this.mSmtpPassword = value; }

        private bool mRequireReceipt;
        public bool RequireReceipt { get => this.mRequireReceipt; set => this.mRequireReceipt = value; }

        private bool mCC;
        public bool CC { get => this.mCC; set => this.mCC = value; }

        private string mCCTo;
        public string CCTo { get => this.mCCTo; set => this.mCCTo = value; }

        private bool mBC;
        public bool BC { get => this.mBC; set => this.mBC = value; }

        private string mBCTo;
        public string BCTo { get => this.mBCTo; set => this.mBCTo = value; }

        /// <summary>
        /// Summary fields set by the constructor: unique id, mod-sequence and envelope.
        /// </summary>
        private MessageSummaryItems SummaryItems;

        /// <summary>
        /// Backing delegate for OnResponse; the explicit add and remove accessors change only this
        /// field.
        /// </summary>
        private EventHandler<ResponseArgs> mOnResponse;
        public event EventHandler<ResponseArgs> OnResponse
        {
            add { this.mOnResponse += value; }
            remove { this.mOnResponse -= value; }
        }

        /// <summary>
        /// Raises OnResponse with a success flag and text. The delegate is copied to a local first,
        /// so a handler removed between the null check and the call cannot leave a null to invoke.
        /// With no subscribers the result is dropped silently.
        /// </summary>
        public void Response(bool success, string message)
        {
            EventHandler<ResponseArgs> OnResponse = this.mOnResponse;

            if (OnResponse == null)
            {
                return;
            }
            OnResponse(this, new ResponseArgs()
            {
                IsSuccess = success,
                Message = message
            });
        }

        /// <summary>
        /// The constructor creates this client, and Init, CheckConnect and CheckAccountConnect all
        /// work on it, so replacing it means Init must be called again.
        /// </summary>
        private ImapClient mClient;
        public ImapClient Client { get => this.mClient; set => this.mClient = value; }

        /// <summary>
        /// True only when a client exists and is both connected and authenticated; any missing step
        /// gives false.
        /// </summary>
        public bool CheckClient()
        {
            if (this.Client == null || this.Client.IsConnected == false || this.Client.IsAuthenticated == false)
            {
                return false;
            }
            return true;
        }

        private void Client_Connected(object sender, EventArgs e)
        {
        }

        private void Client_Authenticated(object sender, AuthenticatedEventArgs e)
        {
        }

        /// <summary>
        /// Keyed by folder Id, unlike the folders' own AllFolders, which CompareFolders looks up by
        /// FullName; Refresh resets it to empty.
        /// </summary>
        private Dictionary<int, MCMailboxFolder> mAllFolders;
        public Dictionary<int, MCMailboxFolder> AllFolders { get => this.mAllFolders; set => this.mAllFolders = value; }

        /// <summary>
        /// Reads this account's folder rows by Id and turns each into a folder through
        /// GetFromDataRow, which also links it under its parent. A null table leaves the
        /// collections unchanged. AddSourceFolder skips any Id already listed, so a parent row that
        /// GetFromDataRow built early is not added twice when its own row comes up.
        /// </summary>
        public void LoadDB()
        {
            DataTable tb = MailDb.Database.GetFolders(this.Id);
            if (tb == null)
            {
                return;
            }
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                DataRow row = tb.Rows[i];
                MCMailboxFolder d = this.GetFromDataRow(row, tb);
                this.AddSourceFolder(d);
            }
        }


        public void DataChanged()
        {
            MailDb.Database.DataChanged(this);
        }

        public void Update()
        {
            MailDb.Database.Update(this);
        }

        /// <summary>
        /// Clears the flat list, the tree and the Id map before reloading. Without that, LoadDB
        /// would keep the old objects, because AddSourceFolder skips listed Ids, and ResetFolders
        /// would add a second root to Childs.
        /// </summary>
        public void Refresh()
        {
            this.Childs = new BindingList<MCMailboxFolder>();
            this.SourceFolders = new List<MCMailboxFolder>();
            this.AllFolders = new Dictionary<int, MCMailboxFolder>();
            this.LoadDB();
            this.ResetFolders();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so OnResponse and OnResetFolders handlers are raised off
        /// the calling thread. It returns without a response when the client is not connected and
        /// logged in. NoOp runs first, then the remote tree is built from the first personal
        /// namespace, and only then are the local folders reloaded. Top-level local folders keyed
        /// by FullName are matched against the remote root's children. Any exception, such as a
        /// lost connection, is reported as a failed response.
        /// </summary>
        public static void RefreshFolders(MCMailboxAccount acc)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (acc.Client == null || acc.Client.IsAuthenticated == false || acc.Client.IsConnected == false)
                    {
                        return;
                    }
                    acc.Client.NoOp();
                    MCMailboxFolder remoteRootFolder = acc.GetMcFolder(acc.Client.GetFolder(acc.Client.PersonalNamespaces[0].Path));
                    acc.Refresh();
                    Dictionary<string, MCMailboxFolder> localFolders = new Dictionary<string, MCMailboxFolder>();
                    foreach (MCMailboxFolder localFolder in acc.SourceFolders)
                    {
                        if (localFolder.ParentId == 0)
                        {
                            localFolders[localFolder.FullName] = localFolder;
                        }
                    }
                    acc.CompareFolders(localFolders, remoteRootFolder.AllFolders);
                    acc.Response(true, "Folders refreshed");
                }
                catch (Exception ex)
                {
                    acc.Response(false, ex.Message);
                }
            });
        }

        /// <summary>
        /// Orders system folders by the first matching flag: Inbox 0, Drafts 1, Sent 2, Archive 3,
        /// Junk 4, Trash 5, anything else 6. A folder flagged both Sent and Trash gets 2, because
        /// Sent is checked first.
        /// </summary>
        internal int GetFolderSortId(FolderAttributes att)
        {
            if (att.HasFlag(FolderAttributes.Inbox))
            {
                return 0;
            }
            if (att.HasFlag(FolderAttributes.Drafts))
            {
                return 1;
            }
            if (att.HasFlag(FolderAttributes.Sent))
            {
                return 2;
            }
            if (att.HasFlag(FolderAttributes.Archive))
            {
                return 3;
            }
            if (att.HasFlag(FolderAttributes.Junk))
            {
                return 4;
            }
            if (att.HasFlag(FolderAttributes.Trash))
            {
                return 5;
            }
            return 6;
        }

        /// <summary>
        /// Same check order as GetFolderSortId, so a folder with several special-use flags is named
        /// after the first one. A folder with none of them keeps the name passed in.
        /// </summary>
        internal string GetSysFolderName(FolderAttributes att, string name)
        {
            if (att.HasFlag(FolderAttributes.Inbox))
            {
                return "Inbox";
            }
            if (att.HasFlag(FolderAttributes.Drafts))
            {
                return "Drafts";
            }

            if (att.HasFlag(FolderAttributes.Sent))
            {
                return "Sent";
            }

            if (att.HasFlag(FolderAttributes.Archive))
            {
                return "Archive";
            }

            if (att.HasFlag(FolderAttributes.Junk))
            {
                return "Junk";
            }

            if (att.HasFlag(FolderAttributes.Trash))
            {
                return "Trash";
            }
            return name;
        }

        /// <summary>
        /// Copies the server's view onto a stored folder, marks it as existing and not local, and
        /// takes its ParentId from the remote parent's Id, or 0 at the top. SetAttributes runs
        /// after Attributes is assigned, so it works from the new flags. After saving, the remote
        /// children are attached and merged recursively one level down.
        /// </summary>
        private void CompareFolderLocal(MCMailboxFolder localFolder, MCMailboxFolder remoteFolder)
        {
            localFolder.DisplayName = remoteFolder.DisplayName;
            localFolder.Name = remoteFolder.Name;
            localFolder.SysName = remoteFolder.SysName;
            localFolder.FullName = remoteFolder.FullName;
            localFolder.Count = remoteFolder.Count;
            localFolder.Unread = remoteFolder.Unread;
            localFolder.Attributes = remoteFolder.Attributes;
            localFolder.SetAttributes();
            localFolder.IsVirtual = remoteFolder.IsVirtual;
            localFolder.HasChildren = remoteFolder.HasChildren;
            localFolder.UidValidity = remoteFolder.UidValidity;
            localFolder.IsLocalFolder = false;
            localFolder.IsSelectable = remoteFolder.IsSelectable;
            localFolder.IsExist = true;
            localFolder.ParentId = 0;
            if (remoteFolder.Parent != null)
            {
                localFolder.ParentId = remoteFolder.Parent.Id;
            }
            localFolder.Save();



            List<MCMailboxFolder> remoteChilds = remoteFolder.LoadChildFolders();
            for (int i = 0; i < remoteChilds.Count; i++)
            {
                localFolder.AddFolder(remoteChilds[i]);
            }
            this.CompareFolders(localFolder.AllFolders, remoteFolder.AllFolders);
        }

        /// <summary>
        /// Two-way merge keyed by FullName. A remote folder with no local match is saved and added
        /// to the flat list, and one with a match is updated in place. A non-local folder missing
        /// from the server is not deleted: it is saved with IsExist false, which ResetFolders then
        /// leaves out of the tree. Folders with IsLocalFolder set are never touched by the second
        /// pass.
        /// </summary>
        private void CompareFolders(Dictionary<string, MCMailboxFolder> current, Dictionary<string, MCMailboxFolder> remote)
        {
            foreach (MCMailboxFolder remoteFolder in remote.Values)
            {
                if (current.ContainsKey(remoteFolder.FullName) == false)
                {
                    remoteFolder.Save();
                    this.AddSourceFolder(remoteFolder);
                    continue;
                }
                MCMailboxFolder localFolder = current[remoteFolder.FullName];
                this.CompareFolderLocal(localFolder, remoteFolder);
            }
            foreach (MCMailboxFolder localFolder2 in current.Values)
            {
                if (localFolder2.IsLocalFolder == true)
                {
                    continue;
                }
                if (remote.ContainsKey(localFolder2.FullName) == false)
                {
                    localFolder2.IsExist = false;
                    localFolder2.Save();
                    continue;
                }
            }
        }


        /// <summary>
        /// Builds the root of a remote tree from a server folder. The folder is opened read-only
        /// only when it is closed, selectable and not a namespace, so a namespace root is never
        /// opened. Subfolders without a parent, or whose FullName does not begin with the parent's
        /// FullName, are skipped. Duplicates by FullName are dropped, and each child is built
        /// through the two-argument overload.
        /// </summary>
        private MCMailboxFolder GetMcFolder(IMailFolder folder)
        {
            MCMailboxFolder ret = new MCMailboxFolder(this);
            ret.DisplayName = folder.Name;
            ret.Name = folder.Name;
            ret.SysName = folder.Name;
            ret.FullName = folder.FullName;
            ret.Folder = folder;
            ret.Count = folder.Count;
            ret.Unread = folder.Unread;
            ret.Attributes = folder.Attributes;
            ret.SetAttributes();
            ret.IsVirtual = folder.Attributes.HasFlag(FolderAttributes.NonExistent);
            ret.HasChildren = ret.Attributes.HasFlag(FolderAttributes.HasChildren);
            ret.UidValidity = folder.UidValidity;
            ret.IsLocalFolder = false;
            ret.IsSelectable = false;
            ret.IsExist = true;
            ret.ParentId = 0;

            IMailFolder f = folder as IMailFolder;
            if (f.IsOpen == false && (folder.Attributes.HasFlag(FolderAttributes.NoSelect) == false) && folder.IsNamespace == false)
            {
                f.Open(FolderAccess.ReadOnly);
            }
            List<IMailFolder> ress_list = folder.GetSubfolders().ToList<IMailFolder>();
            for (int i = 0; i < ress_list.Count; i++)
            {
                IMailFolder r = ress_list[i];
                if (r.ParentFolder == null)
                {
                    continue;
                }
                if (r.FullName.StartsWith(r.ParentFolder.FullName) == false)
                {
                    continue;
                }
                MCMailboxFolder f2 = this.GetMcFolder(r, ret);
                if (ret.AllFolders.ContainsKey(f2.FullName) == true)
                {
                    continue;
                }
                ret.AddFolder(f2);
            }
            return ret;
        }

        /// <summary>
        /// Recursive step for every folder below the root. Unlike the root overload it has no
        /// namespace check before opening. Any error while listing or building children is
        /// swallowed, so a failing branch keeps whatever children were added before the error, and
        /// the rest of the tree still builds.
        /// </summary>
        private MCMailboxFolder GetMcFolder(IMailFolder folder, MCMailboxFolder parent)
        {
            MCMailboxFolder ret = new MCMailboxFolder(this);
            ret.DisplayName = folder.Name;
            ret.Name = folder.Name;
            ret.SysName = folder.Name;
            ret.FullName = folder.FullName;
            ret.Folder = folder;
            ret.Count = folder.Count;
            ret.Unread = folder.Unread;
            ret.Attributes = folder.Attributes;
            ret.SetAttributes();
            ret.IsVirtual = folder.Attributes.HasFlag(FolderAttributes.NonExistent);
            ret.HasChildren = ret.Attributes.HasFlag(FolderAttributes.HasChildren);
            ret.UidValidity = folder.UidValidity;
            ret.IsLocalFolder = false;
            ret.IsSelectable = false;
            ret.IsExist = true;
            ret.ParentId = 0;
            if (ret.Parent != null)
            {
                ret.ParentId = ret.Parent.Id;
            }
            IMailFolder f = folder as IMailFolder;
            if (f.IsOpen == false && folder.Attributes.HasFlag(FolderAttributes.NoSelect) == false)
            {
                f.Open(FolderAccess.ReadOnly);
            }

            try
            {
                List<IMailFolder> ress_list = folder.GetSubfolders().ToList<IMailFolder>();
                for (int i = 0; i < ress_list.Count; i++)
                {
                    IMailFolder r = ress_list[i];
                    if (r.ParentFolder == null)
                    {
                        continue;
                    }
                    if (r.FullName.StartsWith(r.ParentFolder.FullName) == false)
                    {
                        continue;
                    }
                    MCMailboxFolder f2 = this.GetMcFolder(r, ret);
                    if (ret.AllFolders.ContainsKey(f2.FullName) == true)
                    {
                        continue;
                    }
                    ret.AddFolder(f2);
                }
            }
            catch (Exception)
            {

            }

            return ret;
        }

        /// <summary>
        /// Builds a folder from its row and links it to its parent, resolving the parent row first
        /// when needed. Example: rows B (ID 2, parent 1) then A (ID 1, parent 0). Building B finds
        /// no listed parent, selects row ID=1, builds A as a top-level folder, lists A, and adds B
        /// under it. If the parent row is absent, the folder is returned unlinked with its ParentId
        /// unchanged.
        /// </summary>
        public MCMailboxFolder GetFromDataRow(DataRow row, DataTable tb)
        {
            MCMailboxFolder ret = new MCMailboxFolder(this);
            ret.SetFromDataRow(row);
            if (ret.ParentId == 0)
            {
                return ret;
            }
            MCMailboxFolder parent = this.SourceFolders.Find((MCMailboxFolder q) => q.Id == ret.ParentId);
            if (parent == null)
            {
                DataRow[] parentRows = tb.Select("ID=" + ret.ParentId);
                if (parentRows.Length <= 0)
                {
                    return ret;
                }
                DataRow parentRow = parentRows[0];
                if (parentRow == null)
                {
                    return ret;
                }
                parent = this.GetFromDataRow(parentRow, tb);
                if (parent == null)
                {
                    return ret;
                }
                this.AddSourceFolder(parent);
            }
            parent.AddFolder(ret);
            return ret;
        }

        /// <summary>
        /// Flat list of every folder at every depth, because AddSourceFolder walks children
        /// recursively; ResetFolders builds the tree from it.
        /// </summary>
        private List<MCMailboxFolder> mSourceFolders;
        public List<MCMailboxFolder> SourceFolders { get => this.mSourceFolders; set => this.mSourceFolders = value; }

        /// <summary>
        /// Bound collection holding the tree root built by ResetFolders.
        /// </summary>
        private BindingList<MCMailboxFolder> mFolders;
        public BindingList<MCMailboxFolder> Childs { get => this.mFolders; set => this.mFolders = value; }

        /// <summary>
        /// Returns null when the server has no subfolder under this folder's own full name.
        /// Otherwise it copies the folder's fields and recurses into the listed subfolders, passing
        /// false to GetSubfolders and skipping children whose names do not begin with their
        /// parent's FullName.
        /// </summary>
        private MCMailboxFolder LoadFolder(IMailFolder folder)
        {
            if (folder.GetSubfolder(folder.FullName) == null)
            {
                return null;
            }
            MCMailboxFolder ret = new MCMailboxFolder(this);
            ret.DisplayName = folder.Name;
            ret.Name = folder.Name;
            ret.SysName = folder.Name;
            ret.FullName = folder.FullName;
            ret.DisplayName = folder.Name;
            ret.IsVirtual = false;
            ret.IsLocalFolder = false;
            ret.Folder = folder;
            ret.Attributes = folder.Attributes;
            ret.SetAttributes();
            ret.Count = folder.Count;
            ret.Unread = folder.Unread;
            ret.IsVirtual = folder.Attributes.HasFlag(FolderAttributes.NonExistent);
            ret.HasChildren = folder.Attributes.HasFlag(FolderAttributes.HasChildren);
            ret.UidValidity = folder.UidValidity;
            ret.IsExist = true;
            List<IMailFolder> ress_list = folder.GetSubfolders(false).ToList<IMailFolder>();
            for (int i = 0; i < ress_list.Count; i++)
            {
                IMailFolder r = ress_list[i];
                if (r.ParentFolder == null || r.FullName.StartsWith(r.ParentFolder.FullName) == false)
                {
                    continue;
                }
                ret.AddFolder(this.LoadFolder(r));
            }
            return ret;
        }

        /// <summary>
        /// Factory for a new account before anything is stored. The email doubles as the IMAP
        /// login, the SMTP login and the CC/BCC target, and the password is used for both IMAP and
        /// SMTP. Hosts are left empty, ports are 993 and 465, both security options are Auto, and
        /// the last activation time starts equal to the creation time code.
        /// </summary>
        public static MCMailboxAccount Create(string user, string email, string password)
        {
            MCMailboxAccount ret = new MCMailboxAccount();
            ret.User = user;
            ret.Email = email;
            ret.Password = password;
            ret.Account = email;
            ret.IsDisabled = false;
            ret.RemoveAsServer = false;
            ret.IsAutoCheck = true;
            ret.CheckInterval = 3;
            ret.ImapHost = "";
            ret.ImapPort = 993;
            ret.ImapSecureOption = SecureSocketOptions.Auto;
            ret.CreatedAt = MCUtils.GetTimeCode();
            ret.LastActivate = ret.CreatedAt;
            ret.SmtpHost = "";
            ret.SmtpPort = 465;
            ret.SmtpSecureOption = SecureSocketOptions.Auto;
            ret.UsingTLS = true;
            ret.SmtpAccount = email;
            ret.SmtpPassword = password;
            ret.RequireReceipt = false;
            ret.CC = false;
            ret.CCTo = email;
            ret.BC = false;
            ret.BCTo = email;
            ret.IsTest = false;
            return ret;
        }


        /// <summary>
        /// Call before connecting. Revocation checks are turned off, and a server certificate is
        /// accepted only when SslPolicyErrors is None, so any chain or name error makes the TLS
        /// handshake fail.
        /// </summary>
        public void Init()
        {
            this.Client.CheckCertificateRevocation = false;
            this.Client.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Defaults for an IMAP account with no address or hosts yet. It creates the client and
        /// empty folder collections here, so Refresh, LoadDB and AddSourceFolder never find them
        /// null.
        /// </summary>
        public MCMailboxAccount()
        {
            this.EmailType = "IMAP";
            this.IsDisabled = false;
            this.DisplayName = "Me";
            this.SenderName = "Me";
            this.Email = null;
            this.Account = null;
            this.Password = null;
            this.RemoveAsServer = false;
            this.IsAutoCheck = true;
            this.CheckInterval = 3;
            this.ImapHost = null;
            this.ImapPort = 993;
            this.ImapSecureOption = SecureSocketOptions.Auto;
            this.mClient = new ImapClient();
            this.SmtpHost = null;
            this.SmtpPort = 465;
            this.SmtpSecureOption = SecureSocketOptions.Auto;
            this.mSourceFolders = new List<MCMailboxFolder>();
            this.mFolders = new BindingList<MCMailboxFolder>();
            this.mAllFolders = new Dictionary<int, MCMailboxFolder>();
            this.SummaryItems = ((MessageSummaryItems.UniqueId | MessageSummaryItems.ModSeq) | MessageSummaryItems.Envelope);
        }

        /// <summary>
        /// Adds a folder and, recursively, all its descendants to the flat list, skipping any Id
        /// already present. Because of that check, calling it again for the same folder is
        /// harmless, but its children are not revisited either.
        /// </summary>
        private void AddSourceFolder(MCMailboxFolder d)
        {
            if (this.SourceFolders.Any((MCMailboxFolder q) => q.Id == d.Id) == true)
            {
                return;
            }
            this.SourceFolders.Add(d);
            if (d.AllFolders.Count <= 0)
            {
                return;
            }
            foreach (MCMailboxFolder cd in d.AllFolders.Values)
            {
                this.AddSourceFolder(cd);
            }
        }

    

        /// <summary>
        /// Names for account and folder types; the constructor sets EmailType to the IMAP one.
        /// </summary>
        public const string MailFolderTypePush = "Push";
        public const string MailFolderTypeVirtual = "Virtual";
        public const string MailFolderTypeIMAPWindow = "IMAPWindow";
        public const string MailFolderTypeIMAP = "IMAP";
        public const string MailFolderTypeExchange = "Exchange";
        public const string MailFolderTypePop3 = "Pop3";
        public const string MailFolderTypeTencent = "Tencent";

        /// <summary>
        /// Client identifiers; ClientID defaults to the MailKit IMAP one.
        /// </summary>
        public const string ClientIDMailKitImap = "MailKitImap";
        public const string ClientIDMailKitPop3 = "MailKitPop3";
        public const string ClientIDMailKitHotmail = "MailKitHotmail";

        public const string SQL_SELECT_ACCOUNT_BY_ID = "Select * From M_ACCOUNT Where M_ID = @ID";

        /// <summary>
        /// 指定类型（MCLoginType）的账户
        /// </summary>
        public MCMailboxAccount(int accountType) : this()
        {
            // Uses the enum member's name, so a value with no named member becomes its digits as
            // text.
            this.EmailType = ((MCLoginType)accountType).ToString();
        }

        /// <summary>
        /// 所属公司
        /// </summary>
        public string StrCid { get; set; }

        /// <summary>
        /// Defaults to the MailKit IMAP client identifier.
        /// </summary>
        public string ClientID { get; set; } = ClientIDMailKitImap;

        /// <summary>
        /// 服务器支持的同步扩展（登录后取得）
        /// </summary>
        public MCMailboxCapabilities Capabilities { get; set; }

        /// <summary>
        /// 邮箱服务器设置
        /// </summary>
        public MCEmailSetting Setting { get; set; } = new MCEmailSetting();

        /// <summary>
        /// 文件夹树重建后
        /// </summary>
        public event Action OnResetFolders;

        /// <summary>
        /// 文件夹树：根（账户）之下为顶层文件夹
        /// </summary>
        private void ResetFolders()
        {
            // The root stands for the account itself: its names are the email address, its
            // FullName is empty and it cannot be selected. Only top-level folders that still exist
            // are placed under it, ordered by SortId. It is appended, not swapped in, which is why
            // Refresh clears Childs first.
            MCMailboxFolder root = new MCMailboxFolder(this) { Name = this.Email, DisplayName = this.Email, FullName = "", IsSelectable = false };
            foreach (MCMailboxFolder folder in this.SourceFolders.Where(f => f.ParentId == 0 && f.IsExist).OrderBy(f => f.SortId))
            {
                root.AddFolder(folder);
            }
            this.Childs.Add(root);
            this.OnResetFolders?.Invoke();
        }

        /// <summary>
        /// 检测是否可进行连接：未连接时连接服务器
        /// </summary>
        public bool CheckConnect()
        {
            // Connects only when not already connected, so repeated calls reuse the open
            // connection. Errors are reported through Response and turned into false instead of
            // being thrown.
            try
            {
                if (this.Client.IsConnected == false)
                {
                    this.Client.Connect(this.ImapHost, this.ImapPort, this.ImapSecureOption);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Response(false, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 检测账户是否已连接：连接并以账户与密码登录
        /// </summary>
        public bool CheckAccountConnect()
        {
            // Connection failures were already reported by CheckConnect, so the result is just
            // passed on.
            if (this.CheckConnect() == false)
            {
                return false;
            }
            try
            {
                // Capabilities are read only right after a new login. Example: a server offering
                // CONDSTORE but not QRESYNC gives CONDSTORE alone, and an already authenticated
                // client keeps its earlier value.
                if (this.Client.IsAuthenticated == false)
                {
                    this.Client.Authenticate(this.Account, this.Password);
                    this.Capabilities = (this.Client.Capabilities.HasFlag(ImapCapabilities.CondStore) ? MCMailboxCapabilities.CONDSTORE : MCMailboxCapabilities.None)
                        | (this.Client.Capabilities.HasFlag(ImapCapabilities.QuickResync) ? MCMailboxCapabilities.QRESYNC : MCMailboxCapabilities.None);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Response(false, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 从M_ACCOUNT的行实例化
        /// </summary>
        public static MCMailboxAccount InitFromDataRow(DataRow row)
        {
            // The account type column picks EmailType through the typed constructor. Email,
            // Account and SmtpAccount all take M_EMAIL, and no password is read from the row.
            // Security options are stored as integers and cast back to SecureSocketOptions.
            MCMailboxAccount ret = new MCMailboxAccount(Convert.ToInt32(row["M_ACCOUNT_TYPE"]));
            ret.Id = Convert.ToInt32(row["M_ID"]);
            ret.User = Convert.ToString(row["M_USER"]);
            ret.Email = ret.Account = ret.SmtpAccount = Convert.ToString(row["M_EMAIL"]);
            ret.StrCid = Convert.ToString(row["M_CID"]);
            ret.ImapHost = Convert.ToString(row["M_IMAP_HOST"]);
            ret.ImapPort = Convert.ToInt32(row["M_IMAP_PORT"]);
            ret.ImapSecureOption = (SecureSocketOptions)Convert.ToInt32(row["M_IMAP_SECURE"]);
            ret.SmtpHost = Convert.ToString(row["M_SMTP_HOST"]);
            ret.SmtpPort = Convert.ToInt32(row["M_SMTP_PORT"]);
            ret.SmtpSecureOption = (SecureSocketOptions)Convert.ToInt32(row["M_SMTP_SECURE"]);
            ret.CreatedAt = Convert.ToInt64(row["M_CREATED_AT"]);
            ret.LastActivate = Convert.ToInt64(row["M_LAST_ACTIVATE"]);
            return ret;
        }
    }
}
