/*
 * Turns server JSON and local database rows into typed chat messages, and pages a chat's history
 * by combining the local store with server fetches. Parsing picks a subclass factory from a type
 * string, and any type not matched goes to AnalysisChatMessage. The Try methods read a local block
 * first and fall back to the server. The server fetchers save each page, may queue background
 * paging of further pages, splice in local messages that share a boundary timestamp, and queue
 * block-id assignment for the saved messages. Several of these methods call each other, so a
 * server fetch can re-enter a local read and the reverse; a static map holds pending per-message
 * change types that HandleChanged consumes.
 */
#region using引用
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tools;
#endregion

namespace MailChatControl
{
    #region MCMessageHandle:消息处理类
    public static partial class MCMessageHandle
    {
        #region private static Dictionary<String, List<MCMessageType>> mChangedMessages:变更过的消息列表
        /// <summary>
        /// Maps a message id to the change types AddChanged registered for it, and a type can
        /// appear more than once. It is static, so every caller shares the same map.
        /// </summary>
        private static Dictionary<String, List<MCMessageType>> mChangedMessages = new Dictionary<String, List<MCMessageType>>();
        #endregion
        #region public static List<MCMessage> AnalysisMessages(JArray jaData,boolean blnOrderAsc):解析消息数据
        /// <summary>
        /// 解析消息数据
        /// </summary>
        /// <param name="jaData">消息数据数组</param>
        /// <param name="blnOrderAsc">排序</param>
        /// <returns>返回消息列表</returns>
        public static List<MCMessage> AnalysisMessages(JArray jaData, Boolean blnOrderAsc)
        {
            List<MCMessage> listResult = new List<MCMessage>();
            // Walks the array forward when blnOrderAsc is true and backward otherwise; for Count 3
            // descending the indices are 2, 1, 0. An empty array runs no iterations either way,
            // because ascending tests 0 <= -1 and descending tests -1 >= 0.
            int inStart = (blnOrderAsc) ? 0 : jaData.Count - 1;
            int inEnd = (blnOrderAsc) ? jaData.Count - 1 : 0;
            int inAdd = (blnOrderAsc) ? 1 : -1;
            //依次添加到集合中
            for (int indexI = inStart; (blnOrderAsc) ? indexI <= inEnd : indexI >= inEnd; indexI += inAdd)
            {
                // The cast throws if an element is not a JSON object.
                JObject joData = (JObject)jaData[indexI];
                // -1 is passed on as the block id, and null results are dropped from the list.
                MCMessage msg = MCMessageHandle.AnalysisMessage(joData,-1);
                if (msg != null)
                {
                    listResult.Add(msg);
                }

            }
            //返回列表
            return listResult;
        }
        #endregion
        #region public static List<MCMessage> AnalysisMessages(JArray jaData,Boolean blnOrderAsc,long lonBlock):解析消息数据
        /// <summary>
        /// 解析消息数据
        /// </summary>
        /// <param name="jaData">消息数据数组</param>
        /// <param name="blnOrderAsc">排序</param>
        /// <param name="lonBlock">消息归类id</param>
        /// <returns>返回消息列表</returns>
        public static List<MCMessage> AnalysisMessages(JArray jaData, Boolean blnOrderAsc, long lonBlock)
        {
            List<MCMessage> listResult = new List<MCMessage>();
            // Same walk as the two-argument overload, but each item is parsed with the caller's
            // lonBlock.
            int inStart = (blnOrderAsc) ? 0 : jaData.Count - 1;
            int inEnd = (blnOrderAsc) ? jaData.Count - 1 : 0;
            int inAdd = (blnOrderAsc) ? 1 : -1;
            //依次添加到集合中
            for (int indexI = inStart; (blnOrderAsc) ? indexI <= inEnd : indexI >= inEnd; indexI += inAdd)
            {
                JObject joData = (JObject)jaData[indexI];
                MCMessage msg = MCMessageHandle.AnalysisMessage(joData,lonBlock);
                if (msg != null)
                {
                    listResult.Add(msg);
                }
            }
            //返回列表
            return listResult;
        }

        #endregion
        #region public static MCMessage AnalysisMessage(JObject joData,long lonBlock):解析消息
        /// <summary>
        /// 解析消息
        /// </summary>
        /// <param name="joData">消息的Json结构</param>
        /// <param name="lonBlock">消息分组标记</param>
        /// <returns>返回消息对象</returns>
        public static MCMessage AnalysisMessage(JObject joData,long lonBlock)
        {
            MCMessage msgSave;
            // Id and type are read as strings, and the type is mapped to BaseServerMessageType,
            // which is a separate enum from the MCMessageType used for stored rows.
            String strId = (String)joData[MCMessage.FIELD_ID];
            String strType = (String)joData[MCMessage.FIELD_TYPE];
            BaseServerMessageType type = Util.GetEnumByString<BaseServerMessageType>(strType);

            //创建消息对象
            switch (type)
            {
                case BaseServerMessageType.HINT:
                    msgSave = MCMessageHint.CreateSubscribe(null, joData);
                    break;
                case BaseServerMessageType.NOTICE:
                    msgSave = MCMessageNotice.CreateSubscribe(null, joData);
                    break;
                case BaseServerMessageType.JITTER:
                    msgSave = MCMessageJitter.CreateSubscribe(null, joData);
                    break;
                case BaseServerMessageType.REPEAL:
                    // The block id reaches a repeal only through getServerMessage, because this
                    // branch bypasses the id and block assignment below.
                    return MCMessageRepeal.CreateSubscribe(null, joData).getServerMessage(lonBlock);
                case BaseServerMessageType.GROUP:
                    return MCMessageGroupSetting.CreateSubscribe(null, joData).getServerMessage(lonBlock);
                case BaseServerMessageType.GROUP_SETTING_UPDATED:
                    msgSave = MCMessageGroupSettingUpdated.CreateSubscribe(null, joData);
                    break;
                default:
                    // Unmatched server types, plain chat content among them, are handed on with
                    // the same block id.
                    return AnalysisChatMessage(joData, lonBlock);
            }
            // Common fields are filled from the JSON after the subclass exists; the id and block
            // are set afterwards, so they take this call's values.
            MCMessage.Analysis(msgSave, joData);
            msgSave.MessageId = strId;
            msgSave.mServerBlockId = lonBlock;
            //返回生成的消息对象
            return msgSave;
        }


        #endregion
        #region public static List<MCMessage> AnalysisMessages(DataTable dtTable,Boolean blnOrderAsc):解析消息数据
        /// <summary>
        /// 解析消息数据
        /// </summary>
        /// <param name="dtTable">消息数据记录</param>
        /// <param name="blnOrderAsc">排序</param>
        /// <returns>返回消息列表</returns>
        public static List<MCMessage> AnalysisMessages(DataTable dtTable, Boolean blnOrderAsc)
        {
            // Same forward or backward walk over the table rows, so an empty table yields an empty
            // list.
            DataRowCollection drc = dtTable.Rows;
            List<MCMessage> listResult = new List<MCMessage>();
            int inStart = (blnOrderAsc) ? 0 : drc.Count - 1;
            int inEnd = (blnOrderAsc) ? drc.Count - 1 : 0;
            int inAdd = (blnOrderAsc) ? 1 : -1;
            //依次添加到集合中
            for (int indexI = inStart; (blnOrderAsc)?indexI <= inEnd:indexI >= inEnd; indexI+=inAdd)
            {
                 DataRow drRow = drc[indexI];
                 MCMessage msg = MCMessageHandle.AnalysisMessage(drRow);
                 if (msg != null)
                 {
                     listResult.Add(msg);
                 }
            }
            //返回列表
            return listResult;
        }
        #endregion
        #region public static MCMessage AnalysisMessage(DataRow drRow):解析消息数据
        /// <summary>
        /// 解析消息
        /// </summary>
        /// <param name="drRow">消息的数据记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessage AnalysisMessage(DataRow drRow)
        {
            // The stored type column is decoded with MySqlDecode before it is parsed into
            // MCMessageType, which also covers COPY and GROUP_SETTING rows.
            String strType =Util.MySqlDecode((String)drRow[MCMessage.TABLE_FIELD_MESSAGE_TYPE]);
            MCMessageType type = Util.GetEnumByString<MCMessageType>(strType);
            //根据类型调用MCMessage的子类进行属性初始化
            switch (type)
            {
                case MCMessageType.HINT:
                    return MCMessageHint.CreateDataRow(null, drRow);
                case MCMessageType.NOTICE:
                    return MCMessageNotice.CreateDataRow(null, drRow);
                case MCMessageType.JITTER:
                    return MCMessageJitter.CreateDataRow(null, drRow);
                case MCMessageType.REPEAL:
                    return MCMessageRepeal.CreateDataRow(null, drRow);
                case MCMessageType.COPY:
                    return MCMessageCopy.CreateDataRow(null, drRow);
                case MCMessageType.GROUP_SETTING:
                    return MCMessageGroupSetting.CreateDataRow(null, drRow);
                default:
                    return AnalysisChatMessage(drRow);
            }
        }
        #endregion
        #region public static Boolean TryGetChatFirstLocalBlock(MCChat mccChat,int inCount,out List<MCMessage> listMessage)
        /// <summary>
        /// Once local data exists, both branches below return true, so false can only come from the
        /// server fallback when the local block is empty.
        /// </summary>
        public static Boolean TryGetChatFirstLocalBlock(MCChat mccChat, int inCount, out List<MCMessage> listMessage)
        {
            
            // Loads the chat's first local block of up to inCount messages.
            listMessage = MCChatLocalMgr.Instance.SelectChatFirstBlockMessage(mccChat,inCount);
            if (listMessage != null && !listMessage.Count.Equals(0))
            {
                //获取消息block列表对象
                List<long> listBlock = MCChatLocalMgr.Instance.SelectChatMessageBlockIds(mccChat);
                // listBlock[0] is the reference block; the server is consulted only when the first
                // message's block is not among the chat's known block ids.
                if (!listBlock.Contains(listMessage[0].mServerBlockId))
                {
                    long lonSmallerBlockId = 0;
                    long lonBiggerBlockId = 0;
                    // Orders the two ids so UpdateMessagesBlock gets the smaller one first. For
                    // example, message block 5 against listed block 8 gives smaller 5 and bigger
                    // 8, whichever side each came from.
                    if (listMessage[0].mServerBlockId < listBlock[0])
                    {
                        lonSmallerBlockId = listMessage[0].mServerBlockId;
                        lonBiggerBlockId = listBlock[0];
                    }
                    else
                    {
                        lonSmallerBlockId = listBlock[0];
                        lonBiggerBlockId = listMessage[0].mServerBlockId;
                    }
                    List<MCMessage> listServerMessage;

                    // Asks the server from block bigger+1 and one time unit after the first local
                    // message, passing twice inCount as the count. TyrGetChatBeforeServerMessages
                    // calls back into this method after saving, so the two re-enter each other.
                    TyrGetChatBeforeServerMessages(mccChat, lonBiggerBlockId + 1, listMessage[0].mTime+1, inCount * 2, out listServerMessage);
                    if (listServerMessage != null && !listServerMessage.Count.Equals(0))
                    {
                        // Blocks are merged locally only when the server returned something, and
                        // the server messages then go in front of the local ones.
                        MCChatLocalMgr.Instance.UpdateMessagesBlock(lonSmallerBlockId, lonBiggerBlockId);
                        listMessage.InsertRange(0, listServerMessage);

                    }

                }
                // Compares the chat's last server block id with the block of the last message in
                // the list.
                long maxServerId = MCChatDBMgr.Instance.GetChatLastServerBlockId(mccChat);
                long minLocalId = listMessage[listMessage.Count - 1].mServerBlockId;
                // When the gap exceeds BLOCK_STEP, newer server messages are fetched, which saves
                // them locally. The list returned to the caller is not changed by that fetch.
                if (maxServerId - minLocalId > MCMessage.BLOCK_STEP)
                {
                    //再找远端是否有更多的消息数据
                    List<MCMessage> listServerMessage;
                    // Starts one block past and one time unit before the last listed message, and
                    // the fetched list is discarded here.
                    TyrGetChatLaterServerMessages(mccChat, minLocalId+1, listMessage[listMessage.Count-1].mTime-1, out listServerMessage);
                    return true;
                }
                else
                {
                    return true;

                }
            }
            else
            {
                // With no local messages, both the result and the list come from the server page.
                return TryGetChatLatestServerMessages(mccChat,inCount,out listMessage);
            }
            
        }

        #endregion
        #region public static Boolean TryGetChatBeforeLocalBlock(MCChat mccChat,long lonBlockId,long lonTime,int inCount,out List<MCMessage> listMessage)
        public static Boolean TryGetChatBeforeLocalBlock(MCChat mccChat, long lonBlockId, long lonTime, int inCount, out List<MCMessage> listMessage)
        {
            // Local read of up to inCount messages before the given block and time.
            listMessage = MCChatLocalMgr.Instance.SelectChatBeforeBlockMessage(mccChat,lonBlockId,  lonTime,  inCount);
            if (listMessage != null && listMessage.Count > 0)
            {
                return true;
            }
            else
            {
                    //本地获取失败后进行服务器后去更早的消息
                    return TyrGetChatBeforeServerMessages(mccChat, lonBlockId-1, lonTime - 1, inCount, out listMessage);
            }
        }


        #endregion
        #region public static Boolean TryGetChatLatestLocalBlock(MCChat mccChat,int inCount,out List<MCMessage> listMessage)
        public static Boolean TryGetChatLatestLocalBlock(MCChat mccChat, int inCount, out List<MCMessage> listMessage)
        {
            // TryGetChatLatestServerMessages calls back into this method after saving, so the two
            // can re-enter each other.
            listMessage = MCChatLocalMgr.Instance.SelectChatLatestBlockMessage(mccChat, inCount);
            if (listMessage != null && listMessage.Count > 0)
            {
                return true;
            }
            else
            {
                //本地获取失败后进行服务器后去更早的消息
                return TryGetChatLatestServerMessages(mccChat, inCount, out listMessage);
            }
        }
        #endregion
        #region public static Boolean TryGetChatLaterLocalBlock(MCChat mccChat,long lonBlockId,long lonTime,int inCount,out List<MCMessage> listMessage)
        public static Boolean TryGetChatLaterLocalBlock(MCChat mccChat, long lonBlockId, long lonTime, int inCount, out List<MCMessage> listMessage)
        {
            // The local query takes its position from the chat's mlonBottomLocalBlock and
            // mlonBottomLocalTime. lonBlockId and lonTime feed only the server fallback, each
            // raised by one; that fallback calls back into this method.
            listMessage = MCChatLocalMgr.Instance.SelectChatLaterBlockMessage(mccChat, mccChat.mlonBottomLocalBlock, mccChat.mlonBottomLocalTime, inCount);
            if (listMessage != null && listMessage.Count > 0)
            {
                return true;
            }
            else
            {
                //本地获取失败后进行服务器后去更新的消息
                return TyrGetChatLaterServerMessages(mccChat,lonBlockId+1,lonTime+1,out listMessage);
            }
        }
        #endregion
        #region public static Boolean TryGetChatLocalMessages(MCChat mccChat,long lonMaxTime,int inCount,out List<MCMessage> listMessage)
        /// <summary>
        /// 尝试获取本地指定会话下的记录（由于需要连续的查询，所以先从本地DB查 再从服务器查）
        /// </summary>
        /// <param name="mccChat">会话对象</param>
        /// <param name="lonMaxTime">最小的lontime</param>
        /// <param name="inCount">获取的条数</param>
        /// <param name="listMessage">返回记录对象</param>
        /// <returns>返回尝试获取的成功状态</returns>
        public static Boolean TryGetChatLocalMessages(MCChat mccChat, long lonMaxTime, int inCount, out List<MCMessage> listMessage)
        {
            // Delegates with the chat's mlonTopLocalTime as the time argument.
            return TryGetChatLocalBlockMessages(mccChat, mccChat.mlonTopLocalTime, inCount, out listMessage);

        }
        #endregion
        #region public static Boolean TryGetChatLocalFailureMessages(MCChat mccChat,long lonMinTime,long lonMaxTime,out List<MCMessage> listMessage):尝试获取本地失败消息
        /// <summary>
        /// 尝试获取本地指定会话下的消息
        /// </summary>
        /// <param name="mccChat">会话对象</param>
        /// <param name="lonMinTime">最小的lontime</param>
        /// <param name="lonMaxTime">最大的lontime</param>
        /// <param name="listMessage">返回记录对象</param>
        /// <returns>返回尝试获取的成功状态</returns>
        public static Boolean TryGetChatLocalFailureMessages(MCChat mccChat, long lonMinTime, long lonMaxTime, out List<MCMessage> listMessage)
        {
            // Delegates to the counted overload with int.MaxValue as the count.
            return TryGetChatLocalFailureMessages(mccChat, lonMinTime, lonMaxTime, int.MaxValue, out listMessage);
        }
        #endregion
        #region public static Boolean TyrGetChatBeforeServerMessages(MCChat mccChat,long lonBlockId,long lonTime,int inCount,out List<MCMessage> listMessage)
        /// <summary>
        /// Returns true once the server gives a non-empty page; a failed call, or a successful call
        /// with an empty page, leaves the list null and returns false.
        /// </summary>
        public static Boolean TyrGetChatBeforeServerMessages(MCChat mccChat, long lonBlockId, long lonTime, int inCount, out List<MCMessage> listMessage)
        {
            // Requests at most MESSAGE_SIZE_LIMIT_COUNT messages from lonTime with the flag false;
            // TyrGetChatLaterServerMessages passes true here instead.
            if (MCChatsMgr.Instance.GetChatHistory(mccChat, lonTime, MCMessage.MESSAGE_SIZE_LIMIT_COUNT, false, out listMessage))
            {

                if (listMessage != null && listMessage.Count > 0)
                {
                    List<MCMessage> listLocalMessage;
                    // Both names refer to the same list object, so every later Insert or Add on
                    // listMessage is also seen through listServerMessage, including by the queued
                    // block-assignment work.
                    List<MCMessage> listServerMessage = listMessage;
                    //如果拉取到数据 则把这些数据保存到本地数据中
                    MCMessage.SaveMessages(mccChat, listMessage);
                    // A full first page means more history may remain, so paging goes on in a pool
                    // thread while this call goes on with the first page.
                    if(listMessage.Count == MCMessage.MESSAGE_SIZE_LIMIT_COUNT)
                    {
                        // Each next request starts one time unit before the last message of the
                        // previous page, e.g. a last mTime of 5000 gives 4999.
                        long lonMaxTime = listMessage[listMessage.Count - 1].mTime - 1;
                        //如果第一次拉取的消息就等于拉取上线 则启动一个线程后台拉取剩下的消息
                        ThreadPool.QueueUserWorkItem((obj) =>
                        {
                            try
                            {
                                List<MCMessage> subMessages;
                                // The loop ends on a failed fetch, an empty page or a short page.
                                // With a limit of 20, a page of 20 continues and a page of 7 is
                                // saved and then stops the loop.
                                while (MCChatsMgr.Instance.GetChatHistory(mccChat, lonMaxTime, MCMessage.MESSAGE_SIZE_LIMIT_COUNT, false, out subMessages))
                                {
                                    if (subMessages != null && subMessages.Count > 0)
                                    {
                                        //如果拉取到数据 则把这些数据保存到本地数据中
                                        MCMessage.SaveMessages(mccChat, subMessages);
                                        if (subMessages.Count < MCMessage.MESSAGE_SIZE_LIMIT_COUNT)
                                        {
                                            break;
                                        }
                                        lonMaxTime = subMessages[subMessages.Count - 1].mTime - 1;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch(Exception e)
                            {
                                // Any exception ends the background paging and is only logged; it
                                // never reaches the caller.
                                WriteLog.Instance.Write("异常：" + e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite);
                            }
                        });
                    }
                #region 获取排序后的消息对象（服务器）
                // Loads the local first block to stitch the seam; if this yields false, the server
                // page is returned without merging.
                if (TryGetChatFirstLocalBlock(mccChat, inCount, out listLocalMessage))
                {
                    if (listMessage != null && listMessage.Count > 0)
                    {
                        // listLastCopy collects messages to place in front, and listNextCopy
                        // collects messages to append.
                        List<MCMessage> listLastCopy = new List<MCMessage>();
                        List<MCMessage> listNextCopy = new List<MCMessage>();
                        // When the first local message and the last fetched message share a
                        // timestamp, the stored copy messages at that time are gathered for both
                        // sides of the seam.
                        if (listLocalMessage[0].mTime == listMessage[listMessage.Count - 1].mTime)
                        {
                            listLastCopy.AddRange(MCChatLocalMgr.Instance.SelectCopyMessages(mccChat, listLocalMessage[0].mTime));
                            listNextCopy.AddRange(MCChatLocalMgr.Instance.SelectCopyMessages(mccChat, listMessage[listMessage.Count - 1].mTime));
                            bool blnNeedContinue = true;
                            // Repeats until a pass inserts nothing. Each copy not yet in
                            // listMessage, matched by id or by equal time, direction and content,
                            // goes to the front, and the next pass looks at the copies at the new
                            // first message's time.
                            while (blnNeedContinue)
                            {
                                blnNeedContinue = false;
                                foreach (MCMessage mccM1 in listLastCopy)
                                {
                                    bool blnIsContain = false;
                                    foreach (MCMessage mccM2 in listMessage)
                                    {
                                        if (mccM1.mMessageId.Equals(mccM2.mMessageId))
                                        {
                                            blnIsContain = true;
                                            break;
                                        }
                                        if (mccM1.mTime == mccM2.mTime && mccM1.mDirection == mccM2.mDirection && mccM1.mMessage.Equals(mccM2.mMessage))
                                        {
                                            blnIsContain = true;
                                            break;
                                        }
                                    }
                                    if (!blnIsContain)
                                    {
                                        // Inserting into listMessage while iterating listLastCopy
                                        // is allowed, since only listLastCopy is being enumerated.
                                        listMessage.Insert(0, mccM1);
                                        blnNeedContinue = true;
                                    }

                                }
                                if (blnNeedContinue)
                                {
                                    listLastCopy.Clear();
                                    listLastCopy.AddRange(MCChatLocalMgr.Instance.SelectCopyMessages(mccChat, listMessage[0].mTime));
                                }
                            }
                        }
                        // This test and the next are the same condition, so a match adds
                        // listMessage[0] to both lists.
                        if (listMessage[0].mTime == listLocalMessage[listLocalMessage.Count - 1].mTime)
                        {
                            listLastCopy.Add(listMessage[0]);
                        }

                        if (listLocalMessage[listLocalMessage.Count - 1].mTime == listMessage[0].mTime)
                        {
                            listNextCopy.Add(listMessage[0]);
                        }
                        // For each entry, the first local message matching by id, or by time,
                        // direction and content, is inserted at the front; entries with no local
                        // match add nothing.
                        foreach (MCMessage mcm in listLastCopy)
                        {
                            foreach (MCMessage mcms in listLocalMessage)
                            {
                                if (mcms.mMessageId.Equals(mcm.mMessageId))
                                {
                                    listMessage.Insert(0, mcms);
                                    break;
                                }
                                else if (mcms.mTime == mcm.mTime && mcms.mDirection == mcm.mDirection && mcms.mMessage.Equals(mcm.mMessage))
                                {
                                    listMessage.Insert(0, mcms);
                                    break;
                                }
                            }
                        }
                        // Same matching for listNextCopy, but the local message is appended to the
                        // end.
                        foreach (MCMessage mcm in listNextCopy)
                        {
                            foreach (MCMessage mcms in listLocalMessage)
                            {
                                if (mcms.mMessageId.Equals(mcm.mMessageId))
                                {
                                    listMessage.Add(mcms);
                                    break;
                                }
                                else if (mcms.mTime == mcm.mTime && mcms.mDirection == mcm.mDirection && mcms.mMessage.Equals(mcm.mMessage))
                                {
                                    listMessage.Add(mcms);
                                    break;
                                }
                            }
                        }
                        // Takes the first positive block id among the merged messages, stopping
                        // with 0 if the last local message is reached first. A 0 tells
                        // SelectChatLocalBlock to look a block up.
                        long lonServerBlockId = 0;
                        foreach (MCMessage mccm in listMessage)
                        {
                            if (mccm.mMessageId.Equals(listLocalMessage[listLocalMessage.Count-1].mMessageId))
                            {
                                break;
                            }
                            if (mccm.mServerBlockId > 0)
                            {
                                lonServerBlockId = mccm.mServerBlockId;
                                break;
                            }
                        }
                        ThreadPool.QueueUserWorkItem((o) =>
                        {
                            // Runs on a pool thread. Each message still at block 0 gets the chosen
                            // id, with its delete/update flag lowered before the change and raised
                            // after it, then its stored row is deleted and reinserted.
                            long ssonBlockId = SelectChatLocalBlock(mccChat, Util.GetListFieldValue<MCMessage, string>(listServerMessage, MCMessage.FIELD_MESSAGE_ID), lonServerBlockId);
                                for (int indexI = 0; indexI < listServerMessage.Count; indexI++)
                                {
                                    if (listServerMessage[indexI].mServerBlockId == 0)
                                    {
                                        MCChatLocalMgr.Instance.IncreaseDeleteUpdateFlag(listServerMessage[indexI].mMessageId, -1);
                                        listServerMessage[indexI].mServerBlockId = ssonBlockId;
                                        MCChatLocalMgr.Instance.IncreaseDeleteUpdateFlag(listServerMessage[indexI].mMessageId, 1);
                                        MCChatLocalMgr.Instance.DeleteChatMessageById(listServerMessage[indexI].mMessageId);
                                        MCChatLocalMgr.Instance.InsertChatMessage(listServerMessage[indexI]);

                                    }
                                }
                        });
                    }
                }
                #endregion
                    // Returns true whenever the first page was non-empty, whether or not any
                    // merging ran.
                    return true;
            }
            }
            // Reached after a failed fetch or an empty page; the out list is reset to null.
            listMessage = null;
            return false;
        }
        #endregion
        #region public static Boolean TryGetChatLatestServerMessages(MCChat mccChat,int inCount,out List<MCMessage> listMessage)
        /// <summary>
        /// Requests up to inCount messages with -1 as the time, saves them, merges them with the
        /// latest local block and queues block assignment. A non-empty page gives true; otherwise
        /// the list is null and the result false.
        /// </summary>
        public static Boolean TryGetChatLatestServerMessages(MCChat mccChat, int inCount, out List<MCMessage> listMessage)
        {
            if (MCChatsMgr.Instance.GetChatHistory(mccChat, -1, inCount, false, out listMessage))
            {
                if (listMessage != null && listMessage.Count > 0)
                {
                    List<MCMessage> listServerMessage = listMessage;
                    //如果拉取到数据 则把这些数据保存到本地数据中
                    MCMessage.SaveMessages(mccChat, listMessage);
                    // Fullness is judged against inCount here, while the background pages still
                    // use MESSAGE_SIZE_LIMIT_COUNT.
                    if (listMessage.Count == inCount)
                    {
                        //如果第一次拉取的消息就等于拉取上线 则启动一个线程后台拉取剩下的消息
                        ThreadPool.QueueUserWorkItem((obj) =>
                        {
                            try
                            {
                                // Paging starts one time unit before the first page's last message
                                // and stops under the same three conditions as in the
                                // before-fetch.
                                long lonMaxTime = listServerMessage[listServerMessage.Count-1].mTime-1;
                                List<MCMessage> subMessages;
                                while (MCChatsMgr.Instance.GetChatHistory(mccChat, lonMaxTime, MCMessage.MESSAGE_SIZE_LIMIT_COUNT, false,out subMessages))
                                {
                                    if (subMessages != null && subMessages.Count > 0)
                                    {
                                        //如果拉取到数据 则把这些数据保存到本地数据中
                                        MCMessage.SaveMessages(mccChat, subMessages);
                                        if (subMessages.Count < MCMessage.MESSAGE_SIZE_LIMIT_COUNT)
                                        {
                                            break;
                                        }
                                        lonMaxTime = subMessages[subMessages.Count - 1].mTime-1;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch(Exception e)
                            {
                                WriteLog.Instance.Write("异常：" + e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite);
                            }
                        });
                    }
                #region 获取排序后的消息对象（服务器）
                List<MCMessage> listLocalMessage;
                    // Fetches the latest local block of up to inCount messages; if this returns
                    // false, the server page is returned as it is.
                    if (TryGetChatLatestLocalBlock(mccChat, inCount, out listLocalMessage))
                    {
                        if (listMessage != null && listMessage.Count > 0)
                        {
                            //对读取来的记录进行排序
                            if (listLocalMessage[0].mTime == listMessage[listMessage.Count - 1].mTime)
                            {
                                List<MCMessage> listCopy = new List<MCMessage>();
                                listCopy = MCChatLocalMgr.Instance.SelectCopyMessages(mccChat, listLocalMessage[0].mTime);

                                foreach (MCMessage mcm in listCopy)
                                {
                                    foreach (MCMessage mcms in listLocalMessage)
                                    {
                                        if (mcms.mMessageId.Equals(mcm.mMessageId))
                                        {
                                            listMessage.Insert(0, mcms);
                                            break;
                                        }
                                    }
                                }
                            }
                            // If the first fetched message has the same time as the last local
                            // message, that local message is put in front.
                            if (listMessage[0].mTime == listLocalMessage[listLocalMessage.Count - 1].mTime)
                            {
                                listMessage.Insert(0, listLocalMessage[listLocalMessage.Count - 1]);
                            }
                            // Takes the first positive block id anywhere in the merged list, and 0
                            // if there is none.
                            long lonBlockId = 0;
                            foreach (MCMessage mccm in listMessage)
                            {
                                if (mccm.mServerBlockId > 0)
                                {
                                    lonBlockId = mccm.mServerBlockId;
                                    break;
                                }
                            }
                            ThreadPool.QueueUserWorkItem((o) =>
                            {
                                // Calls the three-argument SelectChatMessagesBlock directly, and
                                // rows are upserted by message id rather than deleted and
                                // reinserted.
                                long ssonBlockId = MCChatLocalMgr.Instance.SelectChatMessagesBlock(mccChat, Util.GetListFieldValue<MCMessage, string>(listServerMessage, MCMessage.FIELD_MESSAGE_ID), lonBlockId);
                                for (int indexI = 0; indexI < listServerMessage.Count; indexI++)
                                {
                                    if (listServerMessage[indexI].mServerBlockId == 0)
                                    {
                                        MCChatLocalMgr.Instance.IncreaseDeleteUpdateFlag(listServerMessage[indexI].mMessageId, -1);
                                        listServerMessage[indexI].mServerBlockId = ssonBlockId;
                                        MCChatLocalMgr.Instance.IncreaseDeleteUpdateFlag(listServerMessage[indexI].mMessageId, 1);
                                        MCChatLocalMgr.Instance.UpsertChatMessageByMessageId(listServerMessage[indexI]);

                                    }
                                }
                            });
                        }
                    }
                #endregion
                return true;
                }
            }
            listMessage = null;
            return false;
        }
        #endregion
        #region public static Boolean TyrGetChatLaterServerMessages(MCChat mccChat,long lonBlockId,long lonTime,out List<MCMessage> listMessage)
        /// <summary>
        /// Requests one page of up to MESSAGE_SIZE_LIMIT_COUNT messages from lonTime with the flag
        /// true, saves it, and appends local boundary messages. This method does no background
        /// paging and no block assignment.
        /// </summary>
        public static Boolean TyrGetChatLaterServerMessages(MCChat mccChat, long lonBlockId, long lonTime, out List<MCMessage> listMessage)
        {
            if (MCChatsMgr.Instance.GetChatHistory(mccChat, lonTime, MCMessage.MESSAGE_SIZE_LIMIT_COUNT, true, out listMessage))
            {
                if (listMessage != null && listMessage.Count > 0)
                {
                    //如果拉取到数据 则把这些数据保存到本地数据中
                    MCMessage.SaveMessages(mccChat, listMessage);
                    List<MCMessage> listLocaMessage = new List<MCMessage>();
                    #region 获取排序后的消息对象（后边界）
                    // lonBlockId and lonTime reach the local read only for its own server
                    // fallback. Its return value is ignored; only the list is inspected.
                    TryGetChatLaterLocalBlock(mccChat, lonBlockId, lonTime, MCMessage.MESSAGE_SIZE_LIMIT_COUNT, out listLocaMessage);
                    // When the last fetched message and the first local message share a timestamp,
                    // local messages matching the stored copies at that time are appended.
                    if (listLocaMessage != null && listLocaMessage.Count > 0 && listMessage[listMessage.Count - 1].mTime == listLocaMessage[0].mTime)
                    {
                        List<MCMessage> listCopy = new List<MCMessage>();
                        listCopy = MCChatLocalMgr.Instance.SelectCopyMessages(mccChat, listMessage[listMessage.Count - 1].mTime);
                        foreach (MCMessage mcm in listCopy)
                        {
                            foreach (MCMessage mcms in listLocaMessage)
                            {
                                // A copy matches by id first; otherwise it matches by equal time,
                                // direction and content, and at most one local message is appended
                                // per copy.
                                if (mcms.mMessageId.Equals(mcm.mMessageId))
                                {
                                    listMessage.Insert(listMessage.Count, mcms);
                                    break;
                                }
                                else if (mcms.mTime == mcm.mTime && mcms.mDirection == mcm.mDirection && mcms.mMessage.Equals(mcm.mMessage))
                                {
                                    listMessage.Insert(listMessage.Count, mcms);
                                    break;
                                }
                            }
                        }
                    }
                    // Checked after the copy step, so the last message compared may be one that
                    // was just appended; on a time match the last local message is appended as
                    // well.
                    if (listLocaMessage != null && listLocaMessage.Count > 0 && listMessage[listMessage.Count - 1].mTime == listLocaMessage[listLocaMessage.Count - 1].mTime)
                    {
                        listMessage.Insert(listMessage.Count, listLocaMessage[listLocaMessage.Count - 1]);
                    }
                    #endregion
                    return true;
                }
            }

            listMessage = null;
            return false;
        }
        #endregion

        /// <summary>
        /// A positive lonBlockId is returned as it is, e.g. 7 gives 7; 0 or less leads to a lookup
        /// from the given message ids.
        /// </summary>
        public static long SelectChatLocalBlock(MCChat mccChat,List<string> listIds ,long lonBlockId)
        {
            if(lonBlockId > 0)
            {
                return lonBlockId;
            }
            return MCChatLocalMgr.Instance.SelectChatMessagesBlock(mccChat, listIds);
        }

        /// <summary>
        /// 解析服务器返回的消息数据
        /// </summary>
        /// <param name="jaData">消息数据数组</param>
        /// <param name="blnOrderAsc">排序</param>
        /// <returns>返回消息列表</returns>
        public static List<MCMessage> AnalysisServerMessages(MCChat mccChat, JArray jaData, Boolean blnOrderAsc,long lonBlockId)
        {
            // Walks the array forward or backward like AnalysisMessages, and each parsed message
            // carries lonBlockId.
            List<MCMessage> listResult = new List<MCMessage>();
            int inStart = (blnOrderAsc) ? 0 : jaData.Count - 1;
            int inEnd = (blnOrderAsc) ? jaData.Count - 1 : 0;
            int inAdd = (blnOrderAsc) ? 1 : -1;
            //依次添加到集合中
            for (int indexI = inStart; (blnOrderAsc) ? indexI <= inEnd : indexI >= inEnd; indexI += inAdd)
            {
                JObject joData = (JObject)jaData[indexI];
                MCMessage msg = MCMessageHandle.AnalysisMessage(joData,lonBlockId);
                if (msg != null)
                {
                    listResult.Add(msg);
                }
            }
            //返回列表
            return listResult;
        }

        #region public static void AddChanged(string strMessageId,MCMessageType mcmtType)
        /// <summary>
        /// Registers a change type for a message id and creates its list on first use. Repeated
        /// calls add duplicates, and HandleChanged removes one per call.
        /// </summary>
        public static void AddChanged(string strMessageId,MCMessageType mcmtType)
        {
            if (!MCMessageHandle.mChangedMessages.ContainsKey(strMessageId))
            {
                MCMessageHandle.mChangedMessages.Add(strMessageId, new List<MCMessageType>());
            }
            if (MCMessageHandle.mChangedMessages.ContainsKey(strMessageId))
            {
                List<MCMessageType> listTypes = MCMessageHandle.mChangedMessages[strMessageId];
                listTypes.Add(mcmtType);
            }
        }
        #endregion
        #region public static Boolean CheckIsChanged(string strMessageId,MCMessageType mcmtType)
        public static Boolean CheckIsChanged(string strMessageId,MCMessageType mcmtType)
        {
            if (MCMessageHandle.mChangedMessages.ContainsKey(strMessageId))
            {
                // True only when the id is registered and its list holds the type.
                return MCMessageHandle.mChangedMessages[strMessageId].Contains(mcmtType);
            }
            return false;
        }
        #endregion
        #region public static void HandleChanged(string strMessageId,MCMessageType mcmtType)
        /// <summary>
        /// Consumes one registration of mcmtType for the message and drops the id once its list is
        /// empty; a repeal also rebuilds a repeal hint from the stored message.
        /// </summary>
        public static void HandleChanged(string strMessageId, MCMessageType mcmtType,string repealFrom="")
        {
            if (MCMessageHandle.mChangedMessages.ContainsKey(strMessageId))
            {
                List<MCMessageType> listTypes = MCMessageHandle.mChangedMessages[strMessageId];
                if (listTypes.Contains(mcmtType))
                {
                    // List.Remove takes out a single occurrence, so a type added twice needs two
                    // calls.
                    listTypes.Remove(mcmtType);
                    //如果是撤回消息的 则需要修改相关记录
                    if(mcmtType == MCMessageType.REPEAL)
                    {
                        // Nothing more is done if the message is not in the local store.
                        MCMessage msg = MCChatLocalMgr.Instance.SelectByMessageId(strMessageId);
                        if(msg != null)
                        {
                            MCChat mccChat = MCChatLocalMgr.Instance.SelectById(msg.mChatId);
                            // The repeal message takes the original's IsSelf and mFrom before the
                            // display name is chosen.
                            MCMessage mccMessages = MCMessageRepeal.CreatePublish(mccChat, strMessageId);
                            mccMessages.IsSelf = msg.IsSelf;
                            mccMessages.mFrom = msg.mFrom;
                            string strName = "";
                            // With repealFrom empty, own messages show the login user name and
                            // others show a fixed label. Otherwise a value equal to the login name
                            // plus "@" plus the server IP, compared in lower case, shows the login
                            // name, and any other value is shown as given.
                            if (repealFrom == "")
                            {
                                if (msg.IsSelf)
                                {
                                    strName = MCLoginManager.Instance.GetLoginUserName();
                                }
                                else
                                {
                                    strName = "对方";
                                }
                            }
                            else
                            {
                                if(repealFrom.ToLower() == MCLoginManager.Instance.GetLoginUserName().ToLower() + "@" + MCLoginManager.Instance.GetLoginServerIp().ToLower())
                                {
                                    strName = MCLoginManager.Instance.GetLoginUserName();
                                }
                                else
                                {
                                    strName = repealFrom;
                                }
                            }
                            // The hint is set with the chosen name, then the JSON body is rebuilt
                            // from it.
                            mccMessages.SetBaseHint(mccChat, strName,2);
                            mccMessages.RefreshJsonMessage();
                        }

                    }
                }
                // Also runs when the type was not found, so an id whose list is already empty is
                // removed as well.
                if (listTypes.Count.Equals(0))
                {
                    MCMessageHandle.mChangedMessages.Remove(strMessageId);
                }
            }
        }
        #endregion

    }
    #endregion
}
