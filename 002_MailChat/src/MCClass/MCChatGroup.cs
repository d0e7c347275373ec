/*
 * Wraps a group as a chat: assigning Group copies its id, name and avatar into the chat fields,
 * and the chat keeps them in sync through the group's PropertyChanged event. Member, admin and
 * banned-member lookups read through to the group and return empty results while no group is set.
 * The two static GetMCChatGroup methods find an existing chat in StaticConfig.Chats or create and
 * register one. The string overload first loads the group from the database and subscribes to it
 * when the account's current settings list it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MailChatControl
{
    public class MCChatGroup : MCChat
    {
        private MCGroup mGroup;
        /// <summary>
        /// Switching groups unhooks the old handler before hooking the new one, so only the current
        /// group can trigger SetGroup.
        /// </summary>
        public MCGroup Group
        {
            get
            {
                return this.mGroup;
            }
            set
            {
                if (this.mGroup != value)
                {
                    if (this.mGroup != null)
                    {
                        this.mGroup.PropertyChanged -= MGroup_PropertyChanged;
                    }

                    this.mGroup = value;

                    if (this.mGroup != null)
                    {
                        this.mGroup.PropertyChanged += MGroup_PropertyChanged;
                    }

                    this.SetGroup();
                }
            }
        }

        private void MGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SetGroup();
        }

        /// <summary>
        /// A null group leaves the previously copied id, name and avatar unchanged.
        /// </summary>
        private void SetGroup()
        {
            if (this.Group != null)
            {
                this.Id = this.Group.Id;
                this.Name = this.Group.McName;
                // An empty avatar falls back to the group's default avatar.
                if (!string.IsNullOrEmpty(this.Group.Avatar))
                {
                    this.Avatar = this.Group.Avatar;
                }
                else { this.Avatar = this.Group.GetDefaultAvatar(); }
            }
        }

        public override bool WantSubscribe(MCMessage msg)
        {
            // Only group messages whose group id matches are taken; every other message type
            // returns false.
            if (this.Group != null && msg.McType == MCMessageType.GroupMessage)
            {
                return Group.Id == msg.MCGroupId;
            }
            return false;
        }

        /// <summary>
        /// Matches when the filter is empty, or when the chat name, group name or McName contains
        /// it. IndexOf here is case-sensitive and uses the current culture.
        /// </summary>
        public override bool Filter(string strFilter)
        {
            if (string.IsNullOrEmpty(strFilter))
            {
                return true;
            }
            if (this.Name.IndexOf(strFilter) != -1)
            {
                return true;
            }
            if (this.Group != null)
            {
                if (this.Group.Name.IndexOf(strFilter) != -1)
                {
                    return true;
                }
                if (this.Group.McName.IndexOf(strFilter) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        public override void AddContact()
        {
            base.AddContact();
        }

        /// <summary>
        /// 群成员
        /// </summary>
        public List<MCMail> Members
        {
            // Returns a new empty list when no group is set, so changes to it are not kept.
            get { return this.Group == null ? new List<MCMail>() : this.Group.Members; }
        }

        /// <summary>
        /// 会话的成员（同 Members）
        /// </summary>
        public override List<MCMail> MailList
        {
            get { return this.Members; }
        }

        /// <summary>
        /// 被禁言的成员（邮箱）
        /// </summary>
        public List<string> BannedMember
        {
            get { return this.Group == null ? new List<string>() : this.Group.BannedMember; }
        }

        /// <summary>
        /// 群主
        /// </summary>
        public MCMail FromMail
        {
            // Null when there is no group or creator. Otherwise the member entry for the creator's
            // address, or a new MCMail built from it if the creator is not among the members.
            get { return this.Group == null || string.IsNullOrEmpty(this.Group.Creator) ? null : this.GetMailByMail(this.Group.Creator) ?? new MCMail(this.Group.Creator); }
        }

        /// <summary>
        /// 全部成员
        /// </summary>
        public List<MCMail> AllMails()
        {
            return this.Members;
        }

        /// <summary>
        /// 邮箱对应的成员，不是成员时为 null
        /// </summary>
        public MCMail GetMailByMail(string strMail)
        {
            return this.Members.FirstOrDefault(m => m.Email == strMail);
        }

        /// <summary>
        /// 是否为群成员
        /// </summary>
        public bool FindAttendMember(MCMail mcmMail)
        {
            // False when no group is set; the check is by email address.
            return this.Group != null && this.Group.IsMember(mcmMail.Email);
        }

        /// <summary>
        /// 成员的权限：管理员或普通成员
        /// </summary>
        public MCChatMemberRight GetChatMemberRight(MCMail mcmMail)
        {
            // Manager only if some admin has the same email; a null group or admin list counts as
            // Member.
            return this.Group != null && this.Group.GroupAdmins != null && this.Group.GroupAdmins.Any(m => m.Email == mcmMail.Email) ? MCChatMemberRight.Manager : MCChatMemberRight.Member;
        }

        public MCChatGroup()
        {
            this.ChatType = MCMessageType.GroupMessage;
        }

        /// <summary>
        /// An empty or null id returns null. A cached chat is returned as is; otherwise the group
        /// is loaded from the database that owns the id.
        /// </summary>
        public static MCChatGroup GetMCChatGroup(string strGroupId, bool isRemove = false)
        {
            if (!string.IsNullOrEmpty(strGroupId))
            {
                MCChatGroup mcChat = StaticConfig.Chats.FindMcChat(strGroupId) as MCChatGroup;
                if (mcChat == null)
                {
                    StaticConfig.LogHelper.AddLog("GetMCChatGroup LogError.txt", "mcChat == null Id=" + strGroupId + " isRemove=" + isRemove);

                    MCDatabase mcDatabase = MCDatabase.FindMcDatabaseFromPhoneOrGroupId(strGroupId);
                    if (mcDatabase != null)
                    {
                        MCGroup mcGroup = mcDatabase.GetMcGroup(strGroupId);
                        if (mcGroup != null)
                        {
                            // A group listed in the account's current settings is created and
                            // subscribed. Otherwise it is created only when isRemove is false, so
                            // a removal lookup does not bring an unsubscribed group back.
                            if (StaticConfig.BoostProperty.GetCurrent(mcDatabase.McAccount.Id).IsGroup(strGroupId))
                            {
                                StaticConfig.LogHelper.AddLog("GetMCChatGroup LogError.txt", "SubscribeGroup Id=" + strGroupId);

                                mcChat = MCChatGroup.GetMCChatGroup(mcGroup);
                                StaticConfig.Subscribe.SubscribeGroup(mcDatabase.McAccount, mcGroup.Id);
                            }
                            else if (!isRemove)
                            {
                                mcChat = MCChatGroup.GetMCChatGroup(mcGroup);
                            }
                        }
                    }
                }
                return mcChat;
            }
            return null;
        }

        /// <summary>
        /// Finds or creates the chat for this group; an existing chat gets the group reassigned so
        /// its fields refresh.
        /// </summary>
        public static MCChatGroup GetMCChatGroup(MCGroup mcgGroup)
        {
            MCChatGroup mcChat = StaticConfig.Chats.FindMcChat(mcgGroup.Id) as MCChatGroup;
            if (mcChat == null)
            {
                List<MCAccount> mcAccounts = StaticConfig.Accounts.FindMcAccounts(mcgGroup.Id);
                // Returns null when no account is linked to the group id; otherwise the first
                // linked account owns the new chat.
                if (mcAccounts.Count > 0)
                {
                    mcChat = new MCChatGroup();
                    mcChat.McAccount = mcAccounts.First();
                    mcChat.SignPhone = "";
                    mcChat.ToPhone = "";
                    mcChat.Options = 0;
                    // Group is assigned before the chat is registered, so the id used for
                    // registration is already set by SetGroup.
                    mcChat.Group = mcgGroup;
                    StaticConfig.Chats.AddMcChat(mcAccounts.First(), mcChat);
                }
            }
            else
            {
                mcChat.Group = mcgGroup;
            }
            return mcChat;
        }
    }
}
