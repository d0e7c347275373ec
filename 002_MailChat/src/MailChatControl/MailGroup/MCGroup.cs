/*
 * Models a chat group and keeps a static registry of loaded groups keyed by id. CreatMCGroup
 * either registers a new object or resets the registered one in place and raises property
 * notifications, so bindings that hold that object see the change. The JSON and DataRow builders
 * and ThreadRefreshGroup fill that object after the reset. ThreadRefreshGroup loads a group from
 * the server on its own thread, keeps the local contact, no-disturb and invite data across the
 * reset, and writes the result to the local database. parseResult reads a server reply, and the
 * static operations pass requests on to MCGroupManage and MCChatsMgr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using
	System.Data;

using Newtonsoft.Json.Linq;

using Tools;

namespace MailChatControl
{
	public class MCGroup : NotifyPropertyClass
	{
		#region 属性

		public const int NameMaxLength = 50;
		public const int NoticeMaxLength = 1000;

		private string mId;
		private bool mRename;
		private string mName;
		private string mNotice;

		private string mCreator;
		private Int64 mCreatetime;

		/// <summary>
		/// 群管理员list
		/// </summary>
		private List<MCMail> mGroupAdmins;
		
		private bool mIsAdmin;
		private bool mIsCreator;
		private bool mIsBanned;
		private bool mIsUserBanned;
		private bool mOnlyAdminCanAdd;
		private bool mOnlyInternal;

		private List<MCMail> mMembers;
		private List<MCMail> mInvites;

		private string mSubscribeTopic;

		private bool mIsContact;
		private bool mChangedContact;

		private bool mNoDisturb;

		private MCIcon mIcon;
		private string mChecksum;

		/// <summary>
		/// Registry of loaded groups by id, shared by all instances; every access in this class
		/// locks the dictionary itself.
		/// </summary>
		private static Dictionary<string, MCGroup> mGroupDictionary = new Dictionary<string, MCGroup>();

		private Int64 mLastRefreshMCGroup;
		
		#endregion

		#region get set

		public string Id { get => mId; set => mId = value; }
		/// <summary>
		/// 同 Id
		/// </summary>
		public string ID { get => mId; set => mId = value; }
		private string mTag;
		/// <summary>
		/// 界面标记（如搜索结果中选中时为 "Blue"）
		/// </summary>
		public string Tag { get => mTag; set { mTag = value; OnPropertyChanged("Tag"); } }
		/// <summary>
		/// 已加载的群
		/// </summary>
		public static List<MCGroup> AllGroup { get { lock (mGroupDictionary) return mGroupDictionary.Values.ToList(); } }
		public bool Rename { get => mRename; set => mRename = value; }
		public string Name { get => mName; set => mName = value; }
		public string Notice { get => mNotice; set => mNotice = value; }

		public string Creator { get => mCreator; set => mCreator = value; }
		public Int64 Createtime { get => mCreatetime; set => mCreatetime = value; }

		/// <summary>
		/// 群管理员
		/// </summary>
		public List<MCMail> GroupAdmins { get => mGroupAdmins; set => mGroupAdmins = value; }

		/// <summary>
		/// 群主（成员中的）
		/// </summary>
		public MCMail GetCreator()
		{
			// Null when mCreator matches no member's Email, including when mMembers is empty.
			return mMembers.FirstOrDefault(d => d.Email == mCreator);
		}

		/// <summary>
		/// 判断用户是否为群管理员
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		public bool UserIsAdmin(MCMail user)
		{
			// False when GroupAdmins is null; a user counts as admin when an admin has the same
			// Email.
			return GroupAdmins != null && GroupAdmins.Any(d => d.Email == user.Email);
		}

		public bool IsAdmin { get => mIsAdmin; set => mIsAdmin = value; }
		public bool IsCreator { get => mIsCreator; set => mIsCreator = value; }
		public bool IsBanned { get => mIsBanned; set => mIsBanned = value; }
		public bool IsUserBanned { get => mIsUserBanned; set => mIsUserBanned = value; }
		public bool OnlyAdminCanAdd { get => mOnlyAdminCanAdd; set => mOnlyAdminCanAdd = value; }
		public bool OnlyInternal { get => mOnlyInternal; set => mOnlyInternal = value; }
		public List<MCMail> Members { get => mMembers; set => mMembers = value; }
		public List<MCMail> Invites { get => mInvites; set => mInvites = value; }
		/// <summary>
		/// Needs mMembers to be set; a group made with the bare constructor has it null until
		/// CreatMCGroup or parseResult fills it.
		/// </summary>
		public Int32 MemberCount => mMembers.Count;
		public string SubscribeTopic { get => mSubscribeTopic; set => mSubscribeTopic = value; }

		public bool IsMember(string email)
		{
			var m = mMembers.Find(d => d.Email == email);
			return m == null ? false : true;
		}

		public bool IsContact { get => mIsContact; set => mIsContact = value; }
		public bool ChangedContact { get => mChangedContact; set => mChangedContact = value; }
		public bool NoDisturb { get => mNoDisturb; set => mNoDisturb = value; }
		public MCIcon Icon { get => mIcon; set => mIcon = value; }
		public string Checksum { get => mChecksum; set => mChecksum = value; }

		#endregion

		#region 图标和订阅向

		private void RefreshIcon()
		{
			List<MCIcon> listIcons = new List<MCIcon>();

			if (listIcons.Count == 0)
				mIcon = null;
			else
				mIcon = MCIcon.GetGroupIcon(listIcons, mId);
		}

		private void RefreshTopic()
		{
			// A contact group subscribes to a topic equal to its id; any other group has no topic.
			if (mIsContact)
			{
				mSubscribeTopic = mId;
			}
			else
			{
				mSubscribeTopic = null;
			}
		}

		#endregion

		#region 构造

		public MCGroup()
		{
		}
		#endregion

		#region 方法

		public static MCGroup MCGroupFromId(string strId)
		{
			if (string.IsNullOrEmpty(strId))
				return null;

			MCGroup mcgGroup;
			// Only the lookup runs under the lock; on a miss, CreatMCGroup checks again under its
			// own lock, so it either registers a new group or resets one added in the meantime.
			lock (mGroupDictionary)
			if (mGroupDictionary.TryGetValue(strId, out mcgGroup))
				return mcgGroup;

			return CreatMCGroup(strId);
		}

		/// <summary>
		/// Returns the group registered for strId, reset to defaults, or creates and registers a
		/// new one; with isRemove, EndNotifyCollectionProperty runs on it before the reset.
		/// </summary>
		public static MCGroup CreatMCGroup(string strId, bool isRemove = false)
		{
			if (string.IsNullOrEmpty(strId))
				return null;

			MCGroup mcgGroup;
			lock (mGroupDictionary)
			if (!mGroupDictionary.TryGetValue(strId, out mcgGroup))
			{
				mcgGroup = new MCGroup();
				mGroupDictionary[strId] = mcgGroup;
			}
			else
			{
				// A registered object whose mId differs from its key, as after parseResult loads
				// another id into it, stays in place, and a new unregistered object is returned
				// instead.
				if (mcgGroup.mId != strId)
					mcgGroup = new MCGroup();
				else
				{
					// A reused object's old members and admins get BeforeRemove before the lists
					// are replaced below.
					if (mcgGroup.mMembers != null)
						foreach (var m in mcgGroup.mMembers)
							m.BeforeRemove();

					if (mcgGroup.mGroupAdmins != null)
						foreach (var m in mcgGroup.mGroupAdmins)
							m.BeforeRemove();
				}
			}

			if (isRemove)
				mcgGroup.EndNotifyCollectionProperty();

			// Reset to defaults, with the name set to the id; mIsCreator, mIsBanned, mGroupAdmins,
			// mChangedContact, mUpdatetime, mBannedMember, Tag and Avatar keep their previous
			// values.
			mcgGroup.mId = strId;
			mcgGroup.mRename = true;
			mcgGroup.mName = strId;
			mcgGroup.mNotice = "";
			mcgGroup.mCreator = "";
			mcgGroup.mCreatetime = 0;
			mcgGroup.mIsAdmin = false;
			mcgGroup.mIsUserBanned = false;
			mcgGroup.mOnlyAdminCanAdd = false;
			mcgGroup.mOnlyInternal = false;
			mcgGroup.mMembers = new List<MCMail>();
			mcgGroup.mInvites = new List<MCMail>();
			mcgGroup.mSubscribeTopic = null;
			mcgGroup.mIsContact = false;
			mcgGroup.mNoDisturb = false;
			mcgGroup.mIcon = null;
			mcgGroup.mChecksum = "";

			// These notifications let bindings on a reused object show the reset values.
			mcgGroup.NotifyProperty("Name");
			mcgGroup.NotifyProperty("Notice");
			mcgGroup.NotifyProperty("Creator");
			mcgGroup.NotifyProperty("Createtime");
			mcgGroup.NotifyProperty("OnlyInternal");
			mcgGroup.NotifyProperty("OnlyAdminCanAdd");
			mcgGroup.NotifyProperty("Members");
			mcgGroup.NotifyProperty("Invites");
			mcgGroup.NotifyProperty("SubscribeTopic");
			mcgGroup.NotifyProperty("IsContact");
			mcgGroup.NotifyProperty("NoDisturb");
			mcgGroup.NotifyProperty("IsAdmin");
			mcgGroup.NotifyProperty("IsCreator");
			mcgGroup.NotifyProperty("IsBanned");
			mcgGroup.NotifyProperty("Icon");
			mcgGroup.NotifyProperty("Checksum");

			return mcgGroup;
		}

		public static MCGroup CreatMCGroup(JObject joGroup)
		{
			if (joGroup == null)
				return null;

			// The casts to non-nullable types need each of these keys to be present, whereas
			// parseResult gives missing keys default values.
			string strId = (string)joGroup["id"];
			MCGroup mcgGroup = CreatMCGroup(strId);
			mcgGroup.Name = (string)joGroup["name"];
			mcgGroup.Notice = (string)joGroup["notice"];
			mcgGroup.Creator = (string)joGroup["creator"];
			mcgGroup.Createtime = (int)joGroup["createtime"];
			mcgGroup.mIsAdmin = (bool)joGroup["isadmin"];
			mcgGroup.OnlyInternal = (bool)joGroup["onlyinternal"];
			mcgGroup.OnlyAdminCanAdd = (bool)joGroup["onlyadmincanadd"];
			mcgGroup.Members = new List<MCMail>();
			mcgGroup.NotifyProperty("Members");

			return mcgGroup;
		}

		/// <summary>
		/// 通过数据源转换
		/// </summary>
		/// <param name="drGroup"></param>
		/// <returns></returns>
		public static MCGroup DataRowToMCGroup(DataRow drGroup)
		{
			if (drGroup == null)
				return null;

			string strId = drGroup.Field<string>("id");
			MCGroup mcgGroup = CreatMCGroup(strId);
			// Integer columns hold 1 for true, the form that ThreadRefreshDatabase writes.
			mcgGroup.mRename = drGroup.Field<int>("rename") == 1 ? true : false;
			mcgGroup.Name = drGroup.Field<string>("group_name");
			mcgGroup.Notice = drGroup.Field<string>("group_notice");
			mcgGroup.Creator = drGroup.Field<string>("creator");
			mcgGroup.Createtime = drGroup.Field<Int32>("create_time");
			mcgGroup.mIsAdmin = drGroup.Field<int>("isadmin") == 1 ? true : false;
			mcgGroup.OnlyInternal = drGroup.Field<int>("onlyinternal") == 1 ? true : false;
			mcgGroup.OnlyAdminCanAdd = drGroup.Field<int>("onlyadmincanadd") == 1 ? true : false;

			return mcgGroup;
		}
		
		/// <summary>
		/// 从Contact代替群数据
		/// </summary>
		/// <param name="drGroup"></param>
		/// <returns></returns>
		public static MCGroup DataRowContactToMCGroup(DataRow drGroup)
		{
			if (drGroup == null)
				return null;

			// The contact row's name column holds the group id; the group name stays empty and the
			// datetime column becomes Createtime.
			string strId = drGroup.Field<string>("name");
			MCGroup mcgGroup = CreatMCGroup(strId);
			mcgGroup.mRename = false;
			mcgGroup.Name = "";
			mcgGroup.Notice = "";
			mcgGroup.Creator = "";
			mcgGroup.Createtime = drGroup.Field<Int32>("datetime");
			mcgGroup.mIsAdmin = false;
			mcgGroup.OnlyInternal = false;
			mcgGroup.OnlyAdminCanAdd = false;
			mcgGroup.Members = new List<MCMail>();
			mcgGroup.NotifyProperty("Members");
			mcgGroup.mSubscribeTopic = null;

			return mcgGroup;
		}

		/// <summary>
		/// 刷新群
		/// </summary>
		public void RefreshGroup()
		{
			// The id is read when the thread is created; the thread is not marked as a background
			// thread.
			Thread thread = new Thread(() => ThreadRefreshGroup(mId));
			thread.Name = "MCGroup.ThreadRefreshGroup";
			thread.Start();
		}

		/// <summary>
		/// 刷新控件
		/// </summary>
		public void RefreshGroupControl()
		{
			RefreshIcon();
			if (mIsContact)
				RefreshTopic();

			NotifyProperty("Id");
			NotifyProperty("Name");
			NotifyProperty("Notice");
			NotifyProperty("Creator");
			NotifyProperty("Createtime");
			NotifyProperty("OnlyInternal");
			NotifyProperty("OnlyAdminCanAdd");
			NotifyProperty("SubscribeTopic");
			NotifyProperty("IsContact");
			NotifyProperty("ChangedContact");
			NotifyProperty("NoDisturb");
			NotifyProperty("IsAdmin");
			NotifyProperty("IsBanned");
			NotifyProperty("Icon");

			EndNotifyCollectionProperty();
		}

		private static void ThreadRefreshGroup(string strGroupId)
		{
			// Requests SRV_MAILGROUP_R followed by the id; a null or empty reply leaves the group
			// unchanged.
			JObject o = (JObject)JsonHelper.JsonDeserialize(Tools.MyWebRequest.GetResult(MCMailApp.Command.ConfigInfo.SRV_MAILGROUP_R + strGroupId));
			if (o == null || o.Count == 0)
				return;
			
			MCGroup mcgGroup = MCGroup.MCGroupFromId(strGroupId);
			// CreatMCGroup clears the contact flag, no-disturb flag and invites, so they are read
			// first and put back after it. The same registered object comes back, so listInvites
			// is that object's earlier list.
			bool isContact = mcgGroup.mIsContact;
			bool noDisturb = mcgGroup.mNoDisturb;
			List<MCMail> listInvites = mcgGroup.mInvites;
			mcgGroup = MCGroup.CreatMCGroup(strGroupId);
			mcgGroup.mIsContact = isContact;
			mcgGroup.mNoDisturb = noDisturb;
			mcgGroup.mInvites = listInvites ?? new List<MCMail>();

			mcgGroup.mRename = (bool)o["rename"];
			mcgGroup.Name = (string)o["groupname"];
			mcgGroup.Notice = (string)o["groupnotice"];
			mcgGroup.Creator = (string)o["creator"];
			mcgGroup.Createtime = (Int64)o["createtime"];
			mcgGroup.IsAdmin = (bool)o["isadmin"];
			mcgGroup.IsCreator = (bool)o["iscreater"];
			mcgGroup.IsBanned = (bool)o["isbanned"];
			mcgGroup.OnlyInternal = (bool)o["onlyinternal"];
			mcgGroup.OnlyAdminCanAdd = (bool)o["onlyadmincanadd"];
			mcgGroup.Members = new List<MCMail>();
			// members must be an array of email strings, and each one becomes a new MCMail.
			foreach (var j in (JArray)o["members"])
			{
				MCMail m = new MCMail((string)j);
				mcgGroup.Members.Add(m);
			}

			mcgGroup.RefreshIcon();
			if (mcgGroup.mIsContact)
				mcgGroup.RefreshTopic();
			mcgGroup.NotifyProperty("SubscribeTopic");
			mcgGroup.NotifyProperty("Id");
			mcgGroup.NotifyProperty("Name");
			mcgGroup.NotifyProperty("Notice");
			mcgGroup.NotifyProperty("Creator");
			mcgGroup.NotifyProperty("Createtime");
			mcgGroup.NotifyProperty("IsContact");
			mcgGroup.NotifyProperty("OnlyInternal");
			mcgGroup.NotifyProperty("OnlyAdminCanAdd");
			mcgGroup.NotifyProperty("Members");
			mcgGroup.NotifyProperty("Invites");
			mcgGroup.NotifyProperty("IsAdmin");
			mcgGroup.NotifyProperty("IsCreator");
			mcgGroup.NotifyProperty("IsBanned");
			mcgGroup.NotifyProperty("Icon");

			// The database write runs on this worker thread, after the notifications.
			mcgGroup.RefreshDatabase();
		}

		public void RefreshDatabase()
		{
			// Runs on the calling thread, not on a new one.
			ThreadRefreshDatabase(this);
		}

		public static void ThreadRefreshDatabase(MCGroup mcgGroup)
		{
			List<string> listFiles;
			MCOperLogDatabase db = new MCOperLogDatabase();

			// Booleans are stored as 1 or 0. The first statement copies the rename flag, name and
			// notice into record.session rows that have chat_type 1 and a topic equal to this
			// group's id.
			db.AddParameter("required_rename", mcgGroup.mRename ? 1 : 0);
			db.AddParameter("required_group_name", mcgGroup.mName);
			db.AddParameter("required_group_notice", mcgGroup.mNotice);
			db.AddParameter("topic", mcgGroup.mId);
			db.NonQuery("update record.session set required_rename = @required_rename, required_group_name = @required_group_name, required_group_notice = @required_group_notice where (chat_type = 1) and (topic = @topic);\n", out listFiles);

			db.AddParameter("id", mcgGroup.mId);
			db.AddParameter("rename", mcgGroup.mRename ? 1 : 0);
			db.AddParameter("group_name", mcgGroup.mName);
			db.AddParameter("group_notice", mcgGroup.mNotice);
			db.AddParameter("creator", mcgGroup.mCreator);
			db.AddParameter("create_time", mcgGroup.mCreatetime);
			db.AddParameter("isadmin", mcgGroup.mIsAdmin ? 1 : 0);
			db.AddParameter("onlyinternal", mcgGroup.mOnlyInternal ? 1 : 0);
			db.AddParameter("onlyadmincanadd", mcgGroup.mOnlyAdminCanAdd ? 1 : 0);
			// replace into overwrites the main.[group] row with this id, which DataRowToMCGroup
			// reads back.
			db.NonQuery("replace into main.[group] (id, rename, group_name, group_notice, creator, create_time, isadmin, onlyinternal, onlyadmincanadd) values (@id, @rename, @group_name, @group_notice, @creator, @create_time, @isadmin, @onlyinternal, @onlyadmincanadd);", out listFiles);
		}
		
		/// <summary>
		/// 刷新聊天窗体中图标
		/// </summary>
		public void RefreshContact()
		{
			Thread thread = new Thread(() => ThreadRefreshContact(this));
			thread.Name = "MCGroup.ThreadRefreshContact";
			thread.Start();
		}

		/// <summary>
		/// 异步操作数据库，刷新聊天窗体中图标
		/// </summary>
		/// <param name="mcgGroup"></param>
		private static void ThreadRefreshContact(MCGroup mcgGroup)
		{
			List<string> listFiles;
			MCOperLogDatabase db = new MCOperLogDatabase();
			// contact2 rows with contact_type 1 hold the group id in name, the column that
			// DataRowContactToMCGroup reads as the id.
			db.AddParameter("changed_contact", mcgGroup.ChangedContact ? 1 : 0);
			db.AddParameter("no_disturb", mcgGroup.NoDisturb ? 1 : 0);
			db.AddParameter("name", mcgGroup.Id);
			db.NonQuery("update main.contact2 set changed_contact = @changed_contact, no_disturb = @no_disturb where (contact_type = 1) and (name = @name);", out listFiles);
			db = null;
						
			// The chat window is refreshed only after the contact row has been written.
			MCChatWindow.ThreadRefreshGroupContact(mcgGroup);
		}

		/// <summary>
		/// 按2字串过滤
		/// </summary>
		/// <param name="strFilter"></param>
		/// <returns></returns>
		public bool Filter(string strFilter)
		{
			// Case-sensitive substring test, first on the name and then on member emails; for
			// example, "ab" matches the name "lab" or any email containing ab. An empty filter
			// matches any group that has a name or any members.
			if (mName != null && mName.Contains(strFilter))
				return true;

			if (mMembers.Any(d => d.Email.Contains(strFilter)))
				return true;

			return false;
		}

		private Int64 mUpdatetime;
		/// <summary>
		/// 更新时间
		/// </summary>
		public Int64 Updatetime { get => mUpdatetime; set => mUpdatetime = value; }

		/// <summary>
		/// 群主转让给的成员
		/// </summary>
		public string transferTo;

		/// <summary>
		/// 读取服务器返回的群（应答的 data 或群本身）
		/// </summary>
		public void parseResult(JObject joResult)
		{
			// Takes the data object when present, or else the reply itself. Nullable casts give
			// false, 0 or an empty notice for missing keys, while name and creator may stay null.
			JObject joGroup = joResult["data"] as JObject ?? joResult;
			// Kept so that RefreshFrom can parse the same reply into another object.
			mResult = joGroup;
			mId = (string)joGroup["id"];
			mRename = (bool?)joGroup["rename"] ?? false;
			mName = (string)joGroup["name"];
			mNotice = (string)joGroup["notice"] ?? "";
			mCreator = (string)joGroup["creator"];
			mCreatetime = (Int64?)joGroup["createtime"] ?? 0;
			mUpdatetime = (Int64?)joGroup["updatetime"] ?? 0;
			mIsAdmin = (bool?)joGroup["isadmin"] ?? false;
			mIsCreator = (bool?)joGroup["iscreater"] ?? false;
			mIsBanned = (bool?)joGroup["isbanned"] ?? false;
			mOnlyInternal = (bool?)joGroup["onlyinternal"] ?? false;
			mOnlyAdminCanAdd = (bool?)joGroup["onlyadmincanadd"] ?? false;
			mMembers = MailsFromJson(joGroup["members"]);
			// Only members get GroupID set; admins and invites are not tagged.
			mMembers.ForEach(m => m.GroupID = mId);
			mGroupAdmins = MailsFromJson(joGroup["admins"]);
			mInvites = MailsFromJson(joGroup["invites"]);
			// banned becomes a list of strings only when it is an array; otherwise the list is
			// empty.
			mBannedMember = joGroup["banned"] is JArray ? joGroup["banned"].ToObject<List<string>>() : new List<string>();
		}

		private JObject mResult;
		/// <summary>
		/// 读入另一个对象从服务器读到的同一个群（本对象仍是列表、会话和界面所指的群）
		/// </summary>
		public MCGroup RefreshFrom(MCGroup mcgGroup)
		{
			// The source must already have been filled by parseResult; its id is copied too, so
			// this object takes the other's id.
			parseResult(mcgGroup.mResult);
			return this;
		}

		private List<string> mBannedMember = new List<string>();
		/// <summary>
		/// 被禁言的成员（邮箱）
		/// </summary>
		public List<string> BannedMember { get => mBannedMember; set => mBannedMember = value; }

		/// <summary>
		/// 放入已加载的群（同id的被替换）
		/// </summary>
		public static MCGroup AddMCGroup(MCGroup mcgGroup)
		{
			lock (mGroupDictionary)
				mGroupDictionary[mcgGroup.mId] = mcgGroup;
			return mcgGroup;
		}

		/// <summary>
		/// 从已加载的群中去掉
		/// </summary>
		public static void RemoveMCGroup(string strId)
		{
			lock (mGroupDictionary)
				mGroupDictionary.Remove(strId);
		}

		private static List<MCMail> MailsFromJson(JToken jtMails)
		{
			// A missing or non-array token gives an empty list, so parseResult never leaves these
			// lists null.
			List<MCMail> listMails = new List<MCMail>();
			if (jtMails is JArray)
				foreach (var j in (JArray)jtMails)
					listMails.Add(new MCMail((string)j));
			return listMails;
		}

		/// <summary>
		/// 创建时间设为现在
		/// </summary>
		public void updateCreateTime()
		{
			Createtime = DateTimeHelper.Instance.getCurrentTimestampSceond();
			// The property setter raises no notification, so it is raised here.
			NotifyProperty("Createtime");
		}

		/// <summary>
		/// 更新时间设为现在
		/// </summary>
		public void updateUpdateTime()
		{
			Updatetime = DateTimeHelper.Instance.getCurrentTimestampSceond();
			NotifyProperty("Updatetime");
		}

		/// <summary>
		/// 显示的群名：没有群名时为成员的名字
		/// </summary>
		public string McName => string.IsNullOrEmpty(mName) ? string.Join("、", (mMembers ?? new List<MCMail>()).Select(d => d.Name)) : mName;

		/// <summary>
		/// 群头像（地址）
		/// </summary>
		public string Avatar { get; set; }

		/// <summary>
		/// 默认的群头像：没有默认头像图片，为空串
		/// </summary>
		public string GetDefaultAvatar()
		{
			return string.Empty;
		}

		/// <summary>
		/// 同 Id
		/// </summary>
		public string GroupId => mId;

		/// <summary>
		/// 群的地址（群id与群名）
		/// </summary>
		public MCMailAddress GroupInfo => new MCMailAddress(mId, mName);

		/// <summary>
		/// 全员禁言：设置时经群管理提交
		/// </summary>
		public bool Banned
		{
			get => mIsBanned;
			// The setter does not write mIsBanned itself; it hands the value to
			// MCGroupManage.SetBannedGroup.
			set => MCGroupManage.Instance.SetBannedGroup(mId, value);
		}

		/// <summary>
		/// 修改群公告
		/// </summary>
		public static MCServerResult ModifyGroupNotice(string strGroupId, string strNotice)
		{
			return MCGroupManage.Instance.GroupNotice(strGroupId, strNotice);
		}

		/// <summary>
		/// 修改群名
		/// </summary>
		public static MCServerResult ModifyGroupName(MCMailAddress mcaGroup, string strName)
		{
			return MCGroupManage.Instance.GroupRename(mcaGroup.Address, strName);
		}

		/// <summary>
		/// 设为（isAdmin）或免去管理员
		/// </summary>
		public static MCServerResult SetGroupAdmin(string strGroupId, IEnumerable<MCMailAddress> listAddress, bool isAdmin)
		{
			// With isAdmin true, the addresses go as additions with no removals; with false, they
			// go as removals. An id that MCGroupManage does not know falls back to MCGroupFromId,
			// which registers a reset group.
			List<string> listMails = listAddress.Select(a => a.Address).ToList();
			MCGroup mcgGroup = MCGroupManage.Instance.GetGroup(strGroupId) ?? MCGroupFromId(strGroupId);
			return MCGroupManage.Instance.UpdateGroupAdmin(mcgGroup, isAdmin ? listMails : new List<string>(), isAdmin ? new List<string>() : listMails);
		}

		public static MCServerResult SetGroupAdmin(string strGroupId, IEnumerable<MCMail> listMails, bool isAdmin)
		{
			return SetGroupAdmin(strGroupId, listMails.Select(m => m.Address), isAdmin);
		}

		/// <summary>
		/// 添加群成员
		/// </summary>
		public static MCServerResult AddGroupMember(MCMailAddress mcaGroup, string strMember)
		{
			return ModifyGroupMember(mcaGroup.Address, new[] { strMember }, true);
		}

		/// <summary>
		/// 添加（isAdd）或移除群成员；只移除自己时为退出群
		/// </summary>
		public static MCServerResult ModifyGroupMember(string strGroupId, IEnumerable<string> listMembers, bool isAdd)
		{
			// Additions pass the loaded group's name, or an empty string when none is loaded. Only
			// a removal of exactly one address that is the user's own becomes LeaveChatGroup; for
			// example, a list with the user and one other person goes to GroupRemoveMembers.
			List<MCMail> listMails = listMembers.Select(m => MCMail.CreatMCMail(m)).ToList();
			if (isAdd)
			{
				MCGroup mcgGroup = MCGroupManage.Instance.GetGroup(strGroupId);
				return MCGroupManage.Instance.GroupAddMembers(strGroupId, mcgGroup == null ? "" : mcgGroup.Name, listMails);
			}
			if (listMails.Count == 1 && listMails[0].IsMyMail)
			{
				return MCGroupManage.Instance.LeaveChatGroup(strGroupId);
			}
			return MCGroupManage.Instance.GroupRemoveMembers(strGroupId, listMails);
		}

		/// <summary>
		/// 解散群
		/// </summary>
		public static MCServerResult DeleteGroup(string strGroupId)
		{
			return MCGroupManage.Instance.DeleteChatGroup(strGroupId);
		}

		/// <summary>
		/// 在群会话中发一条文字消息
		/// </summary>
		public static void Push(string strGroupId, string strText)
		{
			// Sends through the chat found for this id, passing an empty second list.
			MCChatsMgr.Instance.GetChat(strGroupId).SendMessage(strText, new List<string>());
		}
#endregion

		#region 子群
		private System.Collections.ObjectModel.ObservableCollection<MCGroup> mSecGroup = new System.Collections.ObjectModel.ObservableCollection<MCGroup>();

		/// <summary>
		/// 加入本群的子群
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<MCGroup> secGroup
		{
			get { return mSecGroup; }
		}

		public void AddSec(MCGroup mcgGroup)
		{
			// Ignores the group itself and any group already in the collection.
			if (mcgGroup != this && !mSecGroup.Contains(mcgGroup))
			{
				mSecGroup.Add(mcgGroup);
			}
		}
		#endregion

		#region 通讯录界面使用的成员
		/// <summary>
		/// 成员的分页数据
		/// </summary>
		public MCPagerCollection PagerCollection
		{
			// A new pager is built on every read from the current member count, with 0 when
			// mMembers is null.
			get { return new MCPagerCollection(mMembers == null ? 0 : mMembers.Count); }
		}

		public bool IsRefreshSuccess { get; set; }
		#endregion
	}
}
