using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tools;
using System.Management;

namespace MailChatControl
{
	public partial class MCClientManage : NotifyPropertyClass
	{
		/// <summary>
		/// Lazily created shared instance. Every state-sending path below reads and writes the
		/// singleton's fields through Instance rather than through this.
		/// </summary>
		private static MCClientManage mInstance;
		public static MCClientManage Instance
		{
			get
			{
				lock (mInstanceLockObject)
				{
					if (mInstance == null)
					{
						mInstance = new MCClientManage();
					}
				}
				return mInstance;
			}
		}
		/// <summary>
		/// Guards both the creation of the singleton and every read or change of mClient, so the
		/// timer loop and UpdateClientState never work on the list at the same time.
		/// </summary>
		private static object mInstanceLockObject = new object();


		/// <summary>
		/// Known remote clients, matched by Id. It stays null until InitClientManage runs.
		/// </summary>
		private BindingList<MCClient> mClient;

		/// <summary>
		/// Id of the most recently started timer thread. Each timer loop compares its own id
		/// against this value after sleeping and exits on a mismatch, so only the newest loop keeps
		/// running.
		/// </summary>
		private string mThreadTimingSendClientStateId;

		public MCClientManage()
			: base()
		{

		}

		public MCClientState State { get => (Instance == null) ? MCClientState.Online : Instance.mState; }
		public BindingList<MCClient> Clients { get => mClient; set => mClient = value; }


		/// <summary>
		/// 更新客户端状态,
		/// </summary>
		/// <param name="strId"></param>
		/// <param name="mcctType"></param>
		/// <param name="strName"></param>
		/// <param name="strIp"></param>
		/// <param name="mccsState"></param>
		/// <param name="lonTime"></param>
		public void UpdateClientState(string strId, MCClientType mcctType, string strName, string strIp, MCClientState mccsState, long lonTime)
		{
			// Adds a client when no entry has this Id and otherwise overwrites every field. Either
			// way the countdown mTime is reset: to the online wait for Client_On_Line and
			// Client_Off_Line, and to the temporary wait for every other state.
			lock (mInstanceLockObject)
			{
				MCClient m = mClient.FirstOrDefault(d => d.Id == strId);
				if (m == null)
				{
					m = new MCClient();
					m.Id = strId;
					m.Type = mcctType;
					m.Name = strName;
					m.Ip = strIp;
					m.State = mccsState;
					m.Time = lonTime;
					switch (m.State)
					{
						case MCClientState.Client_Off_Line:
						case MCClientState.Client_On_Line:
							m.mTime = Tools.TimeStampHelper.Client_State_Online_Wait;
							break;
						case MCClientState.Online:
						case MCClientState.Busy:
						case MCClientState.Leave:
						default:
							m.mTime = Tools.TimeStampHelper.Client_State_Temp_Wait;
							break;
					}

					// Each new client starts a fresh timer loop. That loop stores its thread id in
					// mThreadTimingSendClientStateId, so the previous loop stops after its next
					// sleep.
					Thread thread = new Thread(new ThreadStart(ThreadTimingSendClientState));
					thread.Name = "MCClientManage.ThreadTimingSendClientState";
					thread.IsBackground = true;
					thread.Start();

					mClient.Add(m);
				}
				else
				{
					m.Type = mcctType;
					m.Name = strName;
					m.Ip = strIp;
					m.State = mccsState;
					m.Time = lonTime;
					switch (m.State)
					{
						case MCClientState.Client_Off_Line:
						case MCClientState.Client_On_Line:
							m.mTime = Tools.TimeStampHelper.Client_State_Online_Wait;
							break;
						case MCClientState.Online:
						case MCClientState.Busy:
						case MCClientState.Leave:
						default:
							m.mTime = Tools.TimeStampHelper.Client_State_Temp_Wait;
							break;
					}
				}
			}
		}

		public void SendOffineState()
		{
			if (Instance == null)
				return;

			// Returning when already Offline means the offline message goes out once per
			// transition. The state is set before the message is built, so the message carries
			// Offline with time 0.
			if (Instance.mState == MCClientState.Offline)
				return;

			Instance.mState = MCClientState.Offline;

			string strId = Instance.mId;
			MCClientType mcctType = Instance.mType;
			string strName = Instance.mName;
			string strIp = Instance.mIp;
			MCClientState mccsState = Instance.mState;
			Int64 lonTiem = 0;
			string strText = "[sid=" + strId + "]&type=" + ((int)mcctType).ToString() + "&[name=" + strName + "]&ip=" + strIp + "&state=" + ((int)mccsState).ToString() + "&time=" + lonTiem.ToString();
			byte[] bytes = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(strText);
			string strEncoding = Convert.ToBase64String(bytes);

			uint iMQErrorCode = 0;
			string strMQError = "";
			Instance.SendClientState(strEncoding, out iMQErrorCode, out strMQError);
		}

		public void InitClientManage()
		{
			// Must run before UpdateClientState or the timer loop, because both use mClient. It
			// also hooks connection changes so this client's state is announced when the
			// connection comes back.
			mClient = new BindingList<MCClient>();
			MCClientManage.Instance.IsConnectedChanged += new EventHandler(Instance_IsConnectedChanged);
		}

		private void ThreadTimingSendClientState()
		{
			mThreadTimingSendClientStateId = Thread.CurrentThread.ManagedThreadId.ToString();
			bool isRun = true;
			while (isRun)
			{
				#region 发送所在客户端状态

				// On every 10-second pass, unless this client is Offline, its own state is
				// rebroadcast. The time field carries the wait that matches that state.
				if (Instance.mState != MCClientState.Offline)
				{
					Int64 lonTiem = 0;
					switch (Instance.mState)
					{
						case MCClientState.Client_Off_Line:
						case MCClientState.Client_On_Line:
							lonTiem = Tools.TimeStampHelper.Client_State_Online_Wait;
							break;
						case MCClientState.Online:
						case MCClientState.Busy:
						case MCClientState.Leave:
						default:
							lonTiem = Tools.TimeStampHelper.Client_State_Temp_Wait;
							break;
					}

					string strId = Instance.mId;
					MCClientType mcctType = Instance.mType;
					string strName = Instance.mName;
					string strIp = Instance.mIp;
					MCClientState mccsState = Instance.mState;
					string strText = "[sid=" + strId + "]&type=" + ((int)mcctType).ToString() + "&[name=" + strName + "]&ip=" + strIp + "&state=" + ((int)mccsState).ToString() + "&time=" + lonTiem.ToString();
					byte[] bytes = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(strText);
					string strEncoding = Convert.ToBase64String(bytes);

					uint iMQErrorCode = 0;
					string strMQError = "";
					Instance.SendClientState(strEncoding, out iMQErrorCode, out strMQError);
				}

				#endregion

				#region 发送其它客户端状态

				lock (mInstanceLockObject)
				{
					// Walks the list backward so that removing an entry does not shift the items
					// still to be visited.
					for (int i = mClient.Count - 1;i >= 0;i--)
					{
						MCClient mc = mClient[i];
						// Each pass subtracts 10000 from the countdown, matching the 10000 ms
						// sleep below. For example, a countdown of 30000 reaches 0 after three
						// passes.
						mc.mTime -= 10000;
						switch (mc.State)
						{
							case MCClientState.Client_Off_Line:
								if (mc.mTime <= 0)
									mClient.Remove(mc);
								break;
							case MCClientState.Client_On_Line:
								if (mc.mTime <= 0)
								{
									// When an announced-online client's countdown runs out, it is
									// kept and marked Offline if any mail has AnyDevice set.
									// Otherwise the entry is dropped.
									if (Mails.Count(d => d.AnyDevice != null) != 0)
									{
										mc.State = MCClientState.Offline;
										mc.Time = Tools.TimeStampHelper.Client_State_Temp_Wait;
									}
									else
									{
										mClient.Remove(mc);
									}
								}
								break;
							case MCClientState.Online:
							case MCClientState.Busy:
							case MCClientState.Leave:
							default:
								// Compares the countdown with the Time the client reported. For
								// example, a countdown of 30000 and a Time of 10000 turn the
								// client Offline on the second pass, when the countdown reaches
								// 10000.
								if (mc.mTime <= mc.Time)
								{
									mc.State = MCClientState.Offline;
								}
								else if (mc.mTime <= 0)
								{
									mClient.Remove(mc);
								}
								break;
						}
					}
				}

				#endregion

				Thread.Sleep(10000);

				// A newer loop started by UpdateClientState overwrites the stored id, which ends
				// this one.
				if (mThreadTimingSendClientStateId != Thread.CurrentThread.ManagedThreadId.ToString())
					break;
			}
		}

		private void Instance_IsConnectedChanged(object sender, EventArgs e)
		{
			#region 发送任何客户端状态

			int i = 0;
			// Polls up to five times at 200 ms intervals, about one second in all, for the
			// connection. If it is still down, the handler returns without sending.
			while (i++ < 5 && !Instance.IsConnected)
				Thread.Sleep(200);

			if (!Instance.IsConnected)
				return;

			string strId = Instance.mId;
			MCClientType mcctType = Instance.mType;
			string strName = Instance.mName;
			string strIp = Instance.mIp;
			MCClientState mccsState = Instance.mState;
			Int64 lonTiem = 0;
			switch (Instance.mState)
			{
				case MCClientState.Client_Off_Line:
				case MCClientState.Client_On_Line:
					lonTiem = Tools.TimeStampHelper.Client_State_Online_Wait;
					break;
				case MCClientState.Online:
				case MCClientState.Busy:
				case MCClientState.Leave:
				default:
					lonTiem = Tools.TimeStampHelper.Client_State_Temp_Wait;
					break;
			}

			string strText = "[sid=" + strId + "]&type=" + ((int)mcctType).ToString() + "&[name=" + strName + "]&ip=" + strIp + "&state=" + ((int)mccsState).ToString() + "&time=" + lonTiem.ToString();
			byte[] bytes = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(strText);
			string strEncoding = Convert.ToBase64String(bytes);

			uint iMQErrorCode = 0;
			string strMQError = "";
			Instance.SendClientState(strEncoding, out iMQErrorCode, out strMQError);

			#endregion
		}
	}

	/// <summary>
	/// Entry for one remote client. mTime is the countdown kept by the timer loop and is separate
	/// from Time, the value the client reported.
	/// </summary>
	public class MCClient : NotifyPropertyClass
	{
		private string mId;
		public MCClientType mType;
		private string mName;
		private string mIp;

		private MCClientState mState;
		public Int64 mTime;
		private Int64 mStateTime;

		public string Id { get => mId; set => mId = value; }
		public MCClientType Type { get => mType; set => mType = value; }
		public string Name { get => mName; set => mName = value; }
		public string Ip { get => mIp; set => mIp = value; }
		public MCClientState State { get => mState; set => mState = value; }
		public Int64 Time { get => mStateTime; set => mStateTime = value; }

	}
}
