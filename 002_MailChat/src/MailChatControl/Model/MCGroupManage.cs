/*
 * Keeps the signed-in account's chat groups in one UI-bound list and keeps it in step with the
 * server. A full load replaces the list. An incremental load, triggered when MQTT reconnects, asks
 * only for groups changed since the stored server time and merges them into the existing objects
 * through SetGroup. User actions first call the server and return early on failure. They then
 * apply the same change locally through the matching Receive method and publish a group event into
 * the group's chat. Incoming events enter through ReceiveMessage on the UI thread. All list
 * lookups and edits share mLockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;

namespace MailChatControl
{
    /// <summary>
    /// 群组管理者
    /// </summary>
    public class MCGroupManage : NotifyPropertyClass
    {
        /// <summary>
        /// Created lazily by Instance with double-checked locking, so concurrent first reads still
        /// build only one manager.
        /// </summary>
        private static MCGroupManage mInstance = null;
        private static object mInstanceLockObject = new object();

        public static MCGroupManage Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                            mInstance = new MCGroupManage();
                    }
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Last connection state seen, so only a change from disconnected to connected triggers a
        /// refresh; it starts false, so the first connection counts as such a change.
        /// </summary>
        private bool mIsConnected = false;

        /// <summary>
        /// 已加载的群所属的账号
        /// </summary>
        private string mAccount;

        /// <summary>
        /// 上次取群时服务器的时间（之后变化的群在下次增量刷新时取）
        /// </summary>
        private double mRefreshTime;

        /// <summary>
        /// Guards reads and writes of Groups that come from both the MQTT thread and the UI thread.
        /// </summary>
        private object mLockObject = new object();

        /// <summary>
        /// Creating the singleton subscribes it to MCMqttManage for its whole lifetime, so
        /// MCMqttManage.Instance must be usable at first access.
        /// </summary>
        private MCGroupManage()
        {
            mGroups = new BindingList<MCGroup>();
            MCMqttManage.Instance.IsConnectedChanged += Instance_IsConnectedChanged;
        }

        /// <summary>
        /// 改变的时候刷新 Request
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_IsConnectedChanged(object sender, EventArgs e)
        {
            // Example: events reporting connected, connected, disconnected, connected refresh only
            // on the first and the fourth.
            bool blnConnected = MCMqttManage.Instance.IsConnected;
            if (blnConnected && !mIsConnected)
                RefreshIncrementGroups();
            mIsConnected = blnConnected;
        }

        private bool mIsLoading = false;
        /// <summary>
        /// 是否正在加载
        /// </summary>
        public bool IsLoading
        {
            // A plain flag set around RefreshAllGroups; it raises no change notification.
            get { return mIsLoading; }
            set { mIsLoading = value; }
        }

        /// <summary>
        /// 程序的界面线程（App 启动时设为 Application 的 Dispatcher；没有界面时为 null）
        /// </summary>
        public static System.Windows.Threading.Dispatcher UIDispatcher { get; set; }

        private BindingList<MCGroup> mGroups = null;

        /// <summary>
        /// Assigning a new list replaces the reference held by the manager; InitGroup does this
        /// under the lock and then notifies "Groups".
        /// </summary>
        public BindingList<MCGroup> Groups
        {
            get { return mGroups; }
            set { mGroups = value; }
        }

        /// <summary>
        /// 从远程服务器获取所有群组的信息
        /// </summary>
        public void InitGroup(Newtonsoft.Json.Linq.JObject joData)
        {
            // The new list is filled off to the side and swapped in under the lock, so readers see
            // either the old list or the complete new one, never a half-filled one.
            BindingList<MCGroup> listGroups = new BindingList<MCGroup>();
            AnalysisGroups(joData, listGroups);
            lock (mLockObject)
                Groups = listGroups;
            NotifyProperty("Groups");
        }

        private void InitLocalGroup(BindingList<MCGroup> listGroups)
        {
        }
        /// <summary>
        /// mAccount is set only after a successful full load, so before that, or after the default
        /// account changes, this falls back to a full refresh. Otherwise it passes mRefreshTime so
        /// the server returns only groups changed since then.
        /// </summary>
        public void RefreshIncrementGroups()
        {
            if (mAccount != MCAccount.GetDefaultAccountId())
            {
                RefreshAllGroups();
                return;
            }
            MCServerResult<Newtonsoft.Json.Linq.JObject> mcsrGroups = MCServer.Instance.ChatGetGroups(mAccount, mRefreshTime);
            if (mcsrGroups.isSucceed && mcsrGroups.obj != null)
            {
                // 重连时在 MQTT 线程中：绑定在界面上的列表在界面线程中改变
                if (UIDispatcher != null && !UIDispatcher.CheckAccess())
                    UIDispatcher.Invoke(new Action<Newtonsoft.Json.Linq.JObject>(joGroups => AnalysisGroups(joGroups, Groups)), mcsrGroups.obj);
                else
                    AnalysisGroups(mcsrGroups.obj, Groups);
            }
        }
        /// <summary>
        /// Time 0 requests every group. On failure mAccount and the list stay as they were, so the
        /// next incremental refresh retries a full load.
        /// </summary>
        public void RefreshAllGroups()
        {
            IsLoading = true;
            string strAccount = MCAccount.GetDefaultAccountId();
            MCServerResult<Newtonsoft.Json.Linq.JObject> mcsrGroups = MCServer.Instance.ChatGetGroups(strAccount, 0);
            if (mcsrGroups.isSucceed && mcsrGroups.obj != null)
            {
                mAccount = strAccount;
                InitGroup(mcsrGroups.obj);
            }
            IsLoading = false;
        }

        /// <summary>
        /// A missing or non-array "groups" is treated as empty, and non-object entries are skipped.
        /// The refresh time moves forward only when the response carries "time", so an answer
        /// without it makes the next incremental call reuse the old time.
        /// </summary>
        public void AnalysisGroups(Newtonsoft.Json.Linq.JObject joGroups, BindingList<MCGroup> listGroups)
        {
            foreach (var joGroup in (joGroups["groups"] as Newtonsoft.Json.Linq.JArray ?? new Newtonsoft.Json.Linq.JArray()).OfType<Newtonsoft.Json.Linq.JObject>())
            {
                MCGroup mcgGroup = MCGroup.CreatMCGroup((string)joGroup["id"]);
                mcgGroup.parseResult(joGroup);
                SetGroup(listGroups, mcgGroup);
            }
            if (joGroups["time"] != null)
                mRefreshTime = (double)joGroups["time"];
        }

        /// <summary>
        /// 接受群邀请：加入邀请自己的群
        /// </summary>
        public void GetGroupInvitations()
        {
            // Each invitation is joined on the server separately. An invitation whose join fails
            // is skipped, and the others still go through AddGroup and get a join event naming
            // this account.
            MCServerResult<Newtonsoft.Json.Linq.JArray> mcsrInvitations = MCServer.Instance.ChatGetInvitations();
            if (!mcsrInvitations.isSucceed || mcsrInvitations.obj == null)
                return;
            foreach (var joInvitation in mcsrInvitations.obj.OfType<Newtonsoft.Json.Linq.JObject>())
            {
                string strGroupId = (string)joInvitation["group_id"];
                if (!MCServer.Instance.ChatJoinGroup(strGroupId).isSucceed)
                    continue;
                AddGroup(strGroupId);
                PublishGroupMessage(strGroupId, MCMessageGroupJoin.CreatePublish(strGroupId, (string)joInvitation["name"], MCAccount.GetDefaultAccountId()));
            }
        }

        /// <summary>
        /// 群在列表中时更新列表中的那个（界面和会话仍指向它），否则加入；返回列表中的群
        /// </summary>
        private MCGroup SetGroup(BindingList<MCGroup> listGroups, MCGroup mcgGroup)
        {
            // Merging into the existing object keeps views and chats that hold it pointing at live
            // data; the object returned by RefreshFrom becomes the list's entry.
            lock (mLockObject)
            {
                MCGroup mcgOld = listGroups.FirstOrDefault(g => g.Id == mcgGroup.Id);
                if (mcgOld == null)
                    listGroups.Add(mcgGroup);
                else if (mcgOld != mcgGroup)
                    mcgGroup = mcgOld.RefreshFrom(mcgGroup);
            }
            // Runs outside the lock; the listed notifications fire even for a newly added group,
            // so bound views refresh either way.
            MCGroup.AddMCGroup(mcgGroup);
            foreach (string strProperty in new[] { "Name", "Notice", "Members", "IsAdmin", "IsBanned", "OnlyAdminCanAdd", "OnlyInternal" })
                mcgGroup.NotifyProperty(strProperty);
            return mcgGroup;
        }

        /// <summary>
        /// 列表中的群，没有时为 null
        /// </summary>
        public MCGroup GetGroup(string strGroupId)
        {
            // Returns the first group with a matching Id, or null when the group isn't loaded.
            lock (mLockObject)
                return Groups.FirstOrDefault(g => g.Id == strGroupId);
        }

        /// <summary>
        /// Compares with the default account id ignoring case, so "A@x" and "a@x" are the same
        /// account.
        /// </summary>
        private static bool IsSelf(string strMail)
        {
            return string.Equals(strMail, MCAccount.GetDefaultAccountId(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 在群的会话中发布群事件消息（群的聊天主题）
        /// </summary>
        private void PublishGroupMessage(string strGroupId, MCMessage msg)
        {
            // Looks in MCChatGroup first, then in MCChatsMgr. If neither has a chat, or the one
            // found isn't a group chat, the event is not published.
            MCChat mccChat = MCChatGroup.GetMCChatGroup(strGroupId) ?? MCChatsMgr.Instance.FindMcChat(strGroupId);
            if (mccChat != null && mccChat.IsGroupChat)
                mccChat.PublishMessageAsync(msg);
        }

        /// <summary>
        /// 收到的群事件消息：改变列表中的群
        /// </summary>
        public void ReceiveMessage(MCMessageGroup msg)
        {
            // 列表绑定在界面上：在界面线程中改变（没有界面时直接执行）
            if (UIDispatcher != null && !UIDispatcher.CheckAccess())
            {
                // Dispatcher.Invoke blocks the calling MQTT thread until the UI thread has run the
                // handler, so events are applied in arrival order.
                UIDispatcher.Invoke(new Action<MCMessageGroup>(ReceiveMessage), msg);
                return;
            }
            // 本客户端发出的群事件在发出时已改变了群
            MCChat mccChat = MCChatsMgr.Instance.FindMcChat(msg.To);
            // A message in the chat with the same MessageId and Publish type marks this client's
            // own event, which was already applied locally when it was sent.
            if (mccChat != null && mccChat.Messages.Search(m => m.MessageId == msg.MessageId && m.Type == MCMqttMessageType.Publish) != null)
                return;
            switch (msg)
            {
                case MCMessageGroupJoin msgJoin:
                    ReceiveJoinChatGroup(msgJoin.GroupId, msgJoin.GroupName, msgJoin.Join);
                    break;
                case MCMessageGroupKickOut msgKickOut:
                    // Being kicked out removes the group; another member being kicked out is
                    // handled the same way as that member leaving.
                    if (IsSelf(msgKickOut.KickOut))
                        ReceiveKickOutChatGroup(msgKickOut.GroupId);
                    else
                        ReceiveLeaveChatGroup(msgKickOut.GroupId, msgKickOut.KickOut);
                    break;
                case MCMessageGroupLeave msgLeave:
                    ReceiveLeaveChatGroup(msgLeave.GroupId, msgLeave.SenderId);
                    break;
                case MCMessageGroupDelete msgDelete:
                    ReceiveDeleteChatGroup(msgDelete.GroupId);
                    break;
                case MCMessageGroupRename msgRename:
                    ReceiveRenameChatGroup(msgRename.GroupId, msgRename.GroupName);
                    break;
                case MCMessageGroupNotice msgNotice:
                    ReceiveNoticeChatGroup(msgNotice.GroupId, msgNotice.GroupNotice);
                    break;
                case MCMessageGroupTransfer msgTransfer:
                    ReceiveTransferGroup(msgTransfer.GroupId, msgTransfer.TransferToName, msgTransfer.TransferToMail);
                    break;
                case MCMessageGroupBanned msgBanned:
                    // Banned members take precedence, then unbanned members, then the whole-group
                    // flag. For example, a message with one banned member gives 3, whatever its
                    // other fields hold; empty lists and IsGroupBanned 0 give 2.
                    int intBanned = msgBanned.BannedMembers.Count > 0 ? 3 : msgBanned.UnBannedMembers.Count > 0 ? 4 : msgBanned.IsGroupBanned == 1 ? 1 : 2;
                    ReceiveBannedGroup(msgBanned.GroupId, intBanned, msgBanned.BannedMembers, msgBanned.UnBannedMembers);
                    break;
                case MCMessageGroupSettingUpdated msgSetting:
                    ReceiveSettingUpdated(msgSetting.To, msgSetting.Key, msgSetting.Val);
                    break;
            }
        }

        /// <summary>
        /// 新加群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public void AddGroup(string strGroupId)
        {
            // Fetches the group's full info from the server first; if that fails, nothing changes
            // locally.
            MCServerResult<MCGroup> mcsrGroup = MCServer.Instance.ChatGetGroupInfo(strGroupId);
            if (mcsrGroup.isSucceed && mcsrGroup.obj != null)
                AddGroup(mcsrGroup.obj);
        }
        /// <summary>
        /// After merging into the list, it makes sure the group has a chat object and subscribes
        /// the default account to the group's MQTT topic, so the group's events start arriving.
        /// </summary>
        public void AddGroup(MCGroup mcgGroup)
        {
            mcgGroup = SetGroup(Groups, mcgGroup);
            MCChatGroup.GetMCChatGroup(mcgGroup);
            MCMqttManage.Instance.SubscribeGroup(MCAccount.Default, mcgGroup.Id);
        }

        /// <summary>
        /// 删除群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public void DeleteGroup(string strGroupId)
        {
            // Removes the group from MCGroup's global registry before taking it out of the bound
            // list; deleting a group that isn't loaded does nothing.
            MCGroup.RemoveMCGroup(strGroupId);
            lock (mLockObject)
            {
                MCGroup mcgGroup = Groups.FirstOrDefault(g => g.Id == strGroupId);
                if (mcgGroup != null)
                    Groups.Remove(mcgGroup);
            }
        }
        /// <summary>
        /// 删除群组
        /// </summary>
        public void DeleteGroup(MCGroup mcgGroup)
        {
            DeleteGroup(mcgGroup.Id);
        }

        /// <summary>
        /// 群组添加成员
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="listMail"></param>
        public MCServerResult GroupAddMembers(string strGroupId, string strGroupName, List<MCMail> listMail)
        {
            // If the server call fails, it returns at once and nothing changes locally.
            MCServerResult mcsrResult = MCServer.Instance.ChatGroupAddMember(strGroupId, listMail.Select(m => m.Email).ToList());
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            // Refetches the group so its member list reflects the server after the add.
            AddGroup(strGroupId);
            MCGroup mcgGroup = GetGroup(strGroupId);
            // Join events go out only for mails the refreshed group lists as members. If the
            // refetch failed and the group isn't loaded, none are published.
            foreach (MCMail mcmMail in listMail.Where(m => mcgGroup != null && mcgGroup.IsMember(m.Email)))
                PublishGroupMessage(strGroupId, MCMessageGroupJoin.CreatePublish(strGroupId, strGroupName, mcmMail.Email));
            return mcsrResult;
        }
        /// <summary>
        /// 收到加入群组的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strMail"></param>
        public void ReceiveJoinChatGroup(string strGroupId, string strGroupName, string strMail)
        {
            // When this account joins, a missing group is fetched and added, while a loaded group
            // is left as is. When someone else joins, they are added to a loaded group only if not
            // already a member.
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (IsSelf(strMail))
            {
                if (mcgGroup == null)
                    AddGroup(strGroupId);
                return;
            }
            if (mcgGroup == null || mcgGroup.IsMember(strMail))
                return;
            mcgGroup.Members.Add(new MCMail(strMail));
            mcgGroup.NotifyProperty("Members");
        }

        /// <summary>
        /// 退出群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public MCServerResult LeaveChatGroup(string strGroupId)
        {
            // If the server call fails, the group stays in the list. On success the leave event is
            // published first and the group is then removed locally.
            MCServerResult mcsrResult = MCServer.Instance.ChatLeaveGroup(strGroupId);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            PublishGroupMessage(strGroupId, MCMessageGroupLeave.CreatePublish(strGroupId));
            DeleteGroup(strGroupId);
            return mcsrResult;
        }

        /// <summary>
        /// 接收到离开群组的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strMail"></param>
        public void ReceiveLeaveChatGroup(string strGroupId, string strMail)
        {
            // If the leaving member is this account, the whole group is dropped. Otherwise the
            // member is removed from the members, the admins (when that list exists) and the
            // banned list.
            if (IsSelf(strMail))
            {
                DeleteGroup(strGroupId);
                return;
            }
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            mcgGroup.Members.RemoveAll(m => m.Email == strMail);
            mcgGroup.GroupAdmins?.RemoveAll(m => m.Email == strMail);
            mcgGroup.BannedMember.Remove(strMail);
            mcgGroup.NotifyProperty("Members");
        }

        /// <summary>
        /// 修改群组设置信息
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strSettingKey"></param>
        /// <param name="strSettingValue"></param>
        public MCServerResult UpdateGroupSetting(string strGroupId, string strSettingKey, string strSettingValue)
        {
            // The local change reuses ReceiveSettingUpdated, so a setting changed here and one
            // received from another client are parsed the same way.
            MCServerResult mcsrResult = MCServer.Instance.UpdateGroupSetting(strGroupId, strSettingKey, strSettingValue);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            ReceiveSettingUpdated(strGroupId, strSettingKey, strSettingValue);
            PublishGroupMessage(strGroupId, MCMessageGroupSettingUpdated.CreatePublish(strGroupId, strSettingKey, strSettingValue));
            return mcsrResult;
        }

        /// <summary>
        /// 是否开启群禁言
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="isBanned"></param>
        public MCServerResult SetBannedGroup(string strGroupId, bool isBanned)
        {
            // Whole-group ban: true maps to code 1 and false to code 2 in ReceiveBannedGroup.
            MCServerResult mcsrResult = MCServer.Instance.GroupSetBanAll(strGroupId, isBanned);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            ReceiveBannedGroup(strGroupId, isBanned ? 1 : 2, null, null);
            PublishGroupMessage(strGroupId, MCMessageGroupBanned.CreatePublish(strGroupId, isBanned));
            return mcsrResult;
        }

        /// <summary>
        /// 修改群禁言
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="banList"></param>
        /// <param name="unbanList"></param>
        public MCServerResult SetBannedGroup(string strGroupId, List<string> banList, List<string> unbanList)
        {
            // Per-member bans are not merged locally; instead the banned list is reloaded from the
            // server.
            MCServerResult mcsrResult = MCServer.Instance.GroupSetBanMembers(strGroupId, banList, unbanList);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            // If the reload fails or the group isn't loaded, the local banned list stays as it
            // was, but the event is still published.
            MCServerResult<List<string>> mcsrBanned = MCServer.Instance.GetGroupBannedList(strGroupId);
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcsrBanned.isSucceed && mcgGroup != null)
            {
                mcgGroup.BannedMember = mcsrBanned.obj ?? new List<string>();
                mcgGroup.NotifyProperty("BannedMember");
            }
            PublishGroupMessage(strGroupId, MCMessageGroupBanned.CreatePublish(strGroupId, banList, unbanList));
            return mcsrResult;
        }

        /// <summary>
        /// 转让群
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="mcMail"></param>
        public MCServerResult TransferGroup(string strGroupId, MCMail mcMail)
        {
            // The new owner's name and mail are used both for the local change and for the
            // published transfer event.
            MCServerResult mcsrResult = MCServer.Instance.TransferGroup(strGroupId, mcMail.Email);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            ReceiveTransferGroup(strGroupId, mcMail.Name, mcMail.Email);
            PublishGroupMessage(strGroupId, MCMessageGroupTransfer.CreatePublish(strGroupId, mcMail.Name, mcMail.Email));
            return mcsrResult;
        }

        /// <summary>
        /// 群组删除成员
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="listMail"></param>
        public MCServerResult GroupRemoveMembers(string strGroupId, List<MCMail> listMail)
        {
            // Each removed member is dropped locally before the kick-out event naming that member
            // is published. Removing this account's own mail drops the whole group.
            MCServerResult mcsrResult = MCServer.Instance.ChatGroupRemoveMember(strGroupId, listMail.Select(m => m.Email).ToList());
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            foreach (MCMail mcmMail in listMail)
            {
                ReceiveLeaveChatGroup(strGroupId, mcmMail.Email);
                PublishGroupMessage(strGroupId, MCMessageGroupKickOut.CreatePublish(strGroupId, mcmMail.Email));
            }
            return mcsrResult;
        }

        /// <summary>
        /// 接收到被踢下群的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        public void ReceiveKickOutChatGroup(string strGroupId)
        {
            DeleteGroup(strGroupId);
        }


        /// <summary>
        /// 群更名
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strGroupdName"></param>
        public MCServerResult GroupRename(string strGroupId, string strGroupdName)
        {
            // On success the local rename is applied before the rename event is published.
            MCServerResult mcsrResult = MCServer.Instance.ChatGroupRename(strGroupId, strGroupdName);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            ReceiveRenameChatGroup(strGroupId, strGroupdName);
            PublishGroupMessage(strGroupId, MCMessageGroupRename.CreatePublish(strGroupId, strGroupdName));
            return mcsrResult;
        }

        /// <summary>
        /// 收到重命名群的推送
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strName"></param>
        public void ReceiveRenameChatGroup(string strGroupId, string strName)
        {
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            mcgGroup.Name = strName;
            // Rename marks the group as explicitly named, in addition to changing Name.
            mcgGroup.Rename = true;
            mcgGroup.NotifyProperty("Name");
        }

        /// <summary>
        /// 群修改设置消息的推送
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        public void ReceiveSettingUpdated(string strGroupId, string strKey, string strValue)
        {
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            // Only "1" or "true" in any case counts as true; "TRUE" gives true, while "0", "yes"
            // or null give false.
            bool blnValue = strValue == "1" || string.Equals(strValue, "true", StringComparison.OrdinalIgnoreCase);
            // Keys are matched ignoring case; any key other than these two is ignored.
            if (string.Equals(strKey, "onlyadmincanadd", StringComparison.OrdinalIgnoreCase))
            {
                mcgGroup.OnlyAdminCanAdd = blnValue;
                mcgGroup.NotifyProperty("OnlyAdminCanAdd");
            }
            else if (string.Equals(strKey, "onlyinternal", StringComparison.OrdinalIgnoreCase))
            {
                mcgGroup.OnlyInternal = blnValue;
                mcgGroup.NotifyProperty("OnlyInternal");
            }
        }

        /// <summary>
        /// 收到群禁言的消息
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="intBanned">1-群禁言已开启，2-群禁言已关闭,3-特定成员被加入禁言名单，4-特定成员从禁言名单移除</param>
        /// <param name="banList"></param>
        /// <param name="unbanList"></param>
        public void ReceiveBannedGroup(string strGroupId, int intBanned, List<string> banList, List<string> unbanList)
        {
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            // Codes 1 and 2 set the whole-group flag and return, so the member lists are not
            // touched for those codes.
            if (intBanned == 1 || intBanned == 2)
            {
                mcgGroup.IsBanned = intBanned == 1;
                mcgGroup.NotifyProperty("IsBanned");
                mcgGroup.NotifyProperty("Banned");
                return;
            }
            // Adds the banned mails and then removes the unbanned ones. For example, [a, b] with
            // ban [c] and unban [a] becomes [b, c]. Null lists count as empty, and Union also
            // removes duplicates.
            mcgGroup.BannedMember = mcgGroup.BannedMember.Union(banList ?? new List<string>()).Except(unbanList ?? new List<string>()).ToList();
            mcgGroup.NotifyProperty("BannedMember");
        }

        /// <summary>
        /// 收到群转让消息
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strTransferToMail"></param>
        public void ReceiveTransferGroup(string strGroupId, string strTransferToName, string strTransferToMail)
        {
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            // Sets the new creator and whether that creator is this account.
            mcgGroup.Creator = strTransferToMail;
            mcgGroup.IsCreator = IsSelf(strTransferToMail);
            // IsAdmin is only ever raised here: when another member receives the group, this
            // account's admin flag keeps its previous value.
            if (mcgGroup.IsCreator)
                mcgGroup.IsAdmin = true;
            // The new owner is appended to the admin list when missing; a null admin list is left
            // null.
            if (mcgGroup.GroupAdmins != null && !mcgGroup.GroupAdmins.Any(m => m.Email == strTransferToMail))
                mcgGroup.GroupAdmins.Add(new MCMail(strTransferToMail));
            mcgGroup.NotifyProperty("Creator");
            mcgGroup.NotifyProperty("IsCreator");
            mcgGroup.NotifyProperty("IsAdmin");
        }

        /// <summary>
        /// 群更改群公告
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strGroupdNotice"></param>
        public MCServerResult GroupNotice(string strGroupId, string strGroupdNotice)
        {
            MCServerResult mcsrResult = MCServer.Instance.ChatGroupNotice(strGroupId, strGroupdNotice);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            ReceiveNoticeChatGroup(strGroupId, strGroupdNotice);
            PublishGroupMessage(strGroupId, MCMessageGroupNotice.CreatePublish(strGroupId, strGroupdNotice));
            return mcsrResult;
        }

        /// <summary>
        /// 收到群公告的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strNotice"></param>
        public void ReceiveNoticeChatGroup(string strGroupId, string strNotice)
        {
            MCGroup mcgGroup = GetGroup(strGroupId);
            if (mcgGroup == null)
                return;
            mcgGroup.Notice = strNotice;
            mcgGroup.NotifyProperty("Notice");
        }

        /// <summary>
        /// 群更改管理员
        /// </summary>
        /// <param name="group"></param>
        /// <param name="addAdmins"></param>
        /// <param name="removeAdmins"></param>
        public MCServerResult UpdateGroupAdmin(MCGroup group, List<string> addAdmins, List<string> removeAdmins)
        {
            // Builds the complete admin list sent to the server. For example, admins [a, b] with
            // add [c] and remove [b] gives [a, c].
            List<string> listAdmins = group.GroupAdmins.Select(m => m.Email).Union(addAdmins).Except(removeAdmins).ToList();
            MCServerResult mcsrResult = MCServer.Instance.UpdateGroupAdmin(group.Id, listAdmins);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            // The local list puts the creator first and then the new admins, with Union dropping a
            // repeat; with creator x the example gives [x, a, c].
            group.GroupAdmins = new[] { group.Creator }.Union(listAdmins).Select(strMail => new MCMail(strMail)).ToList();
            group.IsAdmin = group.GroupAdmins.Any(m => IsSelf(m.Email));
            group.NotifyProperty("GroupAdmins");
            group.NotifyProperty("IsAdmin");
            return mcsrResult;
        }

        /// <summary>
        /// 设置管理员
        /// </summary>
        /// <param name="group"></param>
        /// <param name="user"></param>
        /// <param name="isRemove"></param>
        public MCServerResult SetGroupAdmin(MCGroup group, MCMail user, bool isRemove = false)
        {
            // If the server call fails, it returns at once and nothing changes locally.
            MCServerResult mcsrResult = MCServer.Instance.SetGroupAdmin(group.Id, user.Email, isRemove);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            // Any existing entry for the user is removed first, so adding the same admin twice
            // doesn't duplicate it.
            group.GroupAdmins.RemoveAll(m => m.Email == user.Email);
            if (!isRemove)
                group.GroupAdmins.Add(user);
            if (IsSelf(user.Email))
                group.IsAdmin = !isRemove;
            group.NotifyProperty("GroupAdmins");
            group.NotifyProperty("IsAdmin");
            return mcsrResult;
        }

        /// <summary>
        /// 解散群
        /// </summary>
        /// <param name="strGroupId"></param>
        public MCServerResult DeleteChatGroup(string strGroupId)
        {
            // If the server call fails, it returns at once. On success the delete event is
            // published before the group is removed locally.
            MCServerResult mcsrResult = MCServer.Instance.ChatDeleteGroup(strGroupId);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            PublishGroupMessage(strGroupId, MCMessageGroupDelete.CreatePublish(strGroupId));
            DeleteGroup(strGroupId);
            return mcsrResult;
        }
        /// <summary>
        /// 收到群解散
        /// </summary>
        /// <param name="strGroupId"></param>
        public void ReceiveDeleteChatGroup(string strGroupId)
        {
            DeleteGroup(strGroupId);
        }

        /// <summary>
        /// 创建群
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="listMail"></param>
        /// <param name="isRenamed">是否已经命名了</param>
        public MCServerResult<MCGroup> CreateChatGroup(string strName, List<MCMail> listMail, bool isRenamed = false)
        {
            // The first argument is passed as an empty string, and isRenamed is forwarded as
            // given.
            MCServerResult<MCGroup> mcsrResult = MCServer.Instance.ChatCreateGroup("", strName, listMail.Select(m => m.Email).ToList(), isRenamed);
            if (!mcsrResult.isSucceed)
                return mcsrResult;
            // AddGroup runs first. It also calls MCChatGroup.GetMCChatGroup for the new group,
            // which is the first place PublishGroupMessage looks when the join events below are
            // published.
            AddGroup(mcsrResult.obj);
            foreach (MCMail mcmMail in listMail.Where(m => !IsSelf(m.Email)))
                PublishGroupMessage(mcsrResult.obj.Id, MCMessageGroupJoin.CreatePublish(mcsrResult.obj.Id, mcsrResult.obj.Name, mcmMail.Email));
            return mcsrResult;
        }

        /// <summary>
        /// 列出邮件列表的名称
        /// </summary>
        /// <param name="listMail"></param>
        /// <returns></returns>
        public string ListMailName(List<MCMail> listMail)
        {
            // Prefixes up to five names with "@" and joins them with "、". With seven mails it
            // gives the first five names, then "...共7人"; with five or fewer it gives just the
            // joined names.
            var strNames = listMail.Select(m => m.Name).ToList().Take(5);
            strNames = strNames.Select(n => "@" + n);
            if (listMail.Count > 5)
                return string.Format("{0}...共{1}人", string.Join("、", strNames), listMail.Count);
            else
                return string.Join("、", strNames);
        }

        /// <summary>
        /// 列出邮件列表的名称
        /// </summary>
        /// <param name="listMail"></param>
        /// <returns></returns>
        public string ListMailName2(List<MCMail> listMail,int count)
        {
            // Same as ListMailName, but the cut-off is count and the total uses 等. With count 3
            // and four mails it gives three names, then "...等4人".
            var strNames = listMail.Select(m => m.Name).ToList().Take(count);
            strNames = strNames.Select(n => "@" + n);
            if (listMail.Count > count)
                return string.Format("{0}...等{1}人", string.Join("、", strNames), listMail.Count);
            else
                return string.Join("、", strNames);
        }

        /// <summary>
        /// 根据名称查找相似的群
        /// </summary>
        /// <param name="strFilter"></param>
        /// <param name="inMaxCount"></param>
        /// <returns></returns>
        public List<MCGroup> GetFilter(string strFilter,int inMaxCount)
        {
            // Scans in list order and stops once inMaxCount matches are found. The check follows
            // each test, so a limit of zero or less ends the scan after the first group and
            // returns at most that one group.
            var listGroups = new List<MCGroup>();
            for (int i = 0; i < Groups.Count; i++)
            {
                var mcgGroup = Groups[i];
                if (mcgGroup.Filter(strFilter))
                    listGroups.Add(mcgGroup);

                if (listGroups.Count >= inMaxCount)
                    break;
            }
            return listGroups;
        }
    }
}
