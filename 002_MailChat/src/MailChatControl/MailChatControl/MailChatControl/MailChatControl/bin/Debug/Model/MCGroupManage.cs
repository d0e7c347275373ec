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

        private bool mIsConnected = false;

        private MCGroupManage()
        {
            MCMqttManage.Instance.IsConnectedChanged += Instance_IsConnectedChanged;
        }

        /// <summary>
        /// 改变的时候刷新 Request
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_IsConnectedChanged(object sender, EventArgs e)
        {
           
        }

        private bool mIsLoading = false;
        /// <summary>
        /// 是否正在加载
        /// </summary>
        public bool IsLoading
        {
            get { return mIsLoading; }
            set { mIsLoading = value; }
        }

        private BindingList<MCGroup> mGroups = null;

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
        }

        private void InitLocalGroup(BindingList<MCGroup> listGroups)
        {
        }
        public void RefreshIncrementGroups()
        {
        }
        public void RefreshAllGroups()
        {
        }

        public void AnalysisGroups(Newtonsoft.Json.Linq.JObject joGroups, BindingList<MCGroup> listGroups)
        {
        }
        public void GetGroupInvitations()
        {
            
        }

        /// <summary>
        /// 新加群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public void AddGroup(string strGroupId)
        {

        }
        public void AddGroup(MCGroup mcgGroup)
        {
        }

        /// <summary>
        /// 删除群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public void DeleteGroup(string strGroupId)
        {
        }
        /// <summary>
        /// 删除群组
        /// </summary>
        public void DeleteGroup(MCGroup mcgGroup)
        {
        }

        /// <summary>
        /// 群组添加成员
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="listMail"></param>
        public void GroupAddMembers(string strGroupId, string strGroupName, List<MCMail> listMail)
        {
        }
        /// <summary>
        /// 收到加入群组的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strMail"></param>
        public void ReceiveJoinChatGroup(string strGroupId, string strGroupName, string strMail)
        {
        }

        /// <summary>
        /// 退出群组
        /// </summary>
        /// <param name="strGroupId"></param>
        public void LeaveChatGroup(string strGroupId)
        {

        }

        /// <summary>
        /// 接收到离开群组的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strMail"></param>
        public void ReceiveLeaveChatGroup(string strGroupId, string strMail)
        {
        }

        /// <summary>
        /// 修改群组设置信息
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strSettingKey"></param>
        /// <param name="strSettingValue"></param>
        public void UpdateGroupSetting(string strGroupId, string strSettingKey, string strSettingValue)
        {
        }

        /// <summary>
        /// 是否开启群禁言
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="isBanned"></param>
        public void SetBannedGroup(string strGroupId, bool isBanned)
        {
           
        }

        /// <summary>
        /// 修改群禁言
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="banList"></param>
        /// <param name="unbanList"></param>
        public void SetBannedGroup(string strGroupId, List<string> banList, List<string> unbanList)
        {
            
        }

        /// <summary>
        /// 转让群
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="mcMail"></param>
        public void TransferGroup(string strGroupId, MCMail mcMail)
        {
        }

        /// <summary>
        /// 群组删除成员
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="listMail"></param>
        public void GroupRemoveMembers(string strGroupId, List<MCMail> listMail)
        {
        }

        /// <summary>
        /// 接收到被踢下群的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        public void ReceiveKickOutChatGroup(string strGroupId)
        {
        }


        /// <summary>
        /// 群更名
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strGroupdName"></param>
        public void GroupRename(string strGroupId, string strGroupdName)
        {
        }

        /// <summary>
        /// 收到重命名群的推送
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strName"></param>
        public void ReceiveRenameChatGroup(string strGroupId, string strName)
        {
        }

        /// <summary>
        /// 群修改设置消息的推送
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        public void ReceiveSettingUpdated(string strGroupId, string strKey, string strValue)
        {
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
        }

        /// <summary>
        /// 收到群转让消息
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strTransferToMail"></param>
        public void ReceiveTransferGroup(string strGroupId, string strTransferToName, string strTransferToMail)
        {
        }

        /// <summary>
        /// 群更改群公告
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strGroupdNotice"></param>
        public void GroupNotice(string strGroupId, string strGroupdNotice)
        {
        }

        /// <summary>
        /// 收到群公告的通知
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="strNotice"></param>
        public void ReceiveNoticeChatGroup(string strGroupId, string strNotice)
        {

        }

        /// <summary>
        /// 群更改管理员
        /// </summary>
        /// <param name="group"></param>
        /// <param name="addAdmins"></param>
        /// <param name="removeAdmins"></param>
        public void UpdateGroupAdmin(MCGroup group, List<string> addAdmins, List<string> removeAdmins)
        {
        }

        /// <summary>
        /// 设置管理员
        /// </summary>
        /// <param name="group"></param>
        /// <param name="user"></param>
        /// <param name="isRemove"></param>
        public void SetGroupAdmin(MCGroup group, MCMail user, bool isRemove = false)
        {
        }

        /// <summary>
        /// 解散群
        /// </summary>
        /// <param name="strGroupId"></param>
        public void DeleteChatGroup(string strGroupId)
        {
        }
        /// <summary>
        /// 收到群解散
        /// </summary>
        /// <param name="strGroupId"></param>
        public void ReceiveDeleteChatGroup(string strGroupId)
        {
        }

        /// <summary>
        /// 创建群
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="listMail"></param>
        /// <param name="isRenamed">是否已经命名了</param>
        public void CreateChatGroup(string strName, List<MCMail> listMail, bool isRenamed = false)
        {
        }

        /// <summary>
        /// 列出邮件列表的名称
        /// </summary>
        /// <param name="listMail"></param>
        /// <returns></returns>
        public string ListMailName(List<MCMail> listMail)
        {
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
