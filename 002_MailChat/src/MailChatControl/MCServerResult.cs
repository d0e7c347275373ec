using System.Runtime.CompilerServices;
using MimeKit;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// Holds the outcome of a server call: the raw reply JSON, whether the server reported success,
    /// whether a reply was obtained, and error details. The lowercase properties code, isSucceed
    /// and obj share storage with ErrorCode, IsSucceed and Data, while msg, message, result and
    /// attach have their own.
    /// </summary>
    public class MCServerResult
    {
        JObject mReturnJson;
        bool mIsSucceed;
        bool mIsReturnSucceed;
        int mErrorCode;
        string mErrorMessage;

        /// <summary>
        /// Holds the whole reply object, so callers can read fields that have no property of their
        /// own.
        /// </summary>
        public JObject ReturnJson
        {
            get { return mReturnJson; }
            set { mReturnJson = value; }
        }
        public bool IsSucceed
        {
            get { return mIsSucceed; }
            set { mIsSucceed = value; }
        }
        /// <summary>
        /// Kept apart from IsSucceed: MCServerForReturnSucceed sets this to true on each result it
        /// returns, while IsSucceed holds the server's own verdict.
        /// </summary>
        public bool IsReturnSucceed
        {
            get { return mIsReturnSucceed; }
            set { mIsReturnSucceed = value; }
        }
        public int ErrorCode
        {
            get { return mErrorCode; }
            set { mErrorCode = value; }
        }
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set { mErrorMessage = value; }
        }

        /// <summary>
        /// 服务器状态码（status.code），0 为成功
        /// </summary>
        public int code
        {
            // Reads and writes mErrorCode, the same field as ErrorCode, so setting either one
            // changes both.
            get { return mErrorCode; }
            set { mErrorCode = value; }
        }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSucceed
        {
            // Shares mIsSucceed with IsSucceed.
            get { return mIsSucceed; }
            set { mIsSucceed = value; }
        }
        /// <summary>
        /// 状态说明（status.text）
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 状态消息（status.message）
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 结果（result）
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 附加值（attach，或调用方放入的请求id等）
        /// </summary>
        public JToken attach { get; set; }
    }
    /// <summary>
    /// Adds one typed payload; MCServerForReturnSucceed fills it from the reply's "Data" token.
    /// </summary>
    public class MCServerResult<T> : MCServerResult
    {
        T mData;
        public T Data
        {
            get { return mData; }
            set { mData = value; }
        }
        /// <summary>
        /// 数据（data）
        /// </summary>
        public T obj
        {
            // Shares mData with Data, so both names always return the same value.
            get { return mData; }
            set { mData = value; }
        }
    }
    /// <summary>
    /// The two- and three-payload variants keep each value in its own field with no lowercase
    /// aliases.
    /// </summary>
    public class MCServerResult<T1, T2> : MCServerResult
    {
        T1 mData1;
        T2 mData2;

        public T1 Data1
        {
            get { return mData1; }
            set { mData1 = value; }
        }
        public T2 Data2
        {
            get { return mData2; }
            set { mData2 = value; }
        }
    }
    public class MCServerResult<T1, T2, T3> : MCServerResult
    {
        T1 mData1;
        T2 mData2;
        T3 mData3;

        public T1 Data1
        {
            get { return mData1; }
            set { mData1 = value; }
        }
        public T2 Data2
        {
            get { return mData2; }
            set { mData2 = value; }
        }
        public T3 Data3
        {
            get { return mData3; }
            set { mData3 = value; }
        }
    }
}
