/*
 * Defines the event delegate and a chain of event-argument classes that carry a message type plus
 * up to four typed values. Each generic level derives from the one with one fewer type parameter
 * and adds a single data field. Its full constructor forwards the earlier values to the base, so
 * an object with four values can be handled as any shorter form by code that reads only Type or
 * Data.
 */
using System;

namespace MailChatControl
{
    public delegate void MCUserMessageEventHandler(object sender, MCUserMessageEventArgs e);

    /// <summary>
    /// 用户放慢消息消息事件基类
    /// </summary>
    public class MCUserMessageEventArgs:EventArgs
    {
        /// <summary>
        /// Set by the typed constructor or the setter; the parameterless constructor leaves it at
        /// the enum's default value.
        /// </summary>
        private MCUserMessageType mType;        // 消息类型

        public MCUserMessageType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public MCUserMessageEventArgs():base()
        {

        }

        public MCUserMessageEventArgs(MCUserMessageType umType)
        {
            mType = umType;
        }
    }

    /// <summary>
    /// 用户发送消息事件参数：1一般参数
    /// </summary>
    public class MCUserMessageEventArgs<T> : MCUserMessageEventArgs
    {
        private T mData;       //用户数据

        public T Data
        {
            get { return mData; }
            set { mData = value; }
        }

        /// <summary>
        /// Leaves Data at default(T), null for reference types, to be set later through the
        /// property.
        /// </summary>
        public MCUserMessageEventArgs():base()
        {

        }

        public MCUserMessageEventArgs(MCUserMessageType umType, T tData) : base(umType)
        {
            mData = tData;
        }
    }

    /// <summary>
    /// 用户发送消息事件参数：2一般参数
    /// </summary>
    public class MCUserMessageEventArgs<T, T1> : MCUserMessageEventArgs<T>
    {
        private T1 mData1;      //用户数据

        public T1 Data1
        {
            get { return mData1; }
            set { mData1 = value; }
        }

        public MCUserMessageEventArgs() : base()
        {

        }

        /// <summary>
        /// Chains through the base constructors, so Type and Data are set before Data1.
        /// </summary>
        public MCUserMessageEventArgs(MCUserMessageType umType, T tData, T1 tData1) : base(umType, tData)
        {
            mData1 = tData1;
        }
    }

    /// <summary>
    /// 用户发送消息事件参数：3一般参数
    /// </summary>
    public class MCUserMessageEventArgs<T, T1, T2> : MCUserMessageEventArgs<T, T1>
    {
        private T2 mData2;      //用户数据

        public T2 Data2
        {
            get { return mData2; }
            set { mData2 = value; }
        }

        public MCUserMessageEventArgs() : base()
        {

        }

        public MCUserMessageEventArgs(MCUserMessageType umType, T tData, T1 tData1, T2 tData2) : base(umType, tData, tData1)
        {
            mData2 = tData2;
        }
    }

    /// <summary>
    /// 用户发送消息事件参数：4一般参数
    /// </summary>
    public class MCUserMessageEventArgs<T, T1, T2, T3> : MCUserMessageEventArgs<T, T1, T2>
    {
        private T3 mData3;      //用户数据

        public T3 Data3
        {
            get { return mData3; }
            set { mData3 = value; }
        }

        public MCUserMessageEventArgs() : base()
        {

        }

        /// <summary>
        /// For example (t, a, b, c, d) stores Type=t, Data=a, Data1=b, Data2=c and Data3=d through
        /// four nested constructor calls.
        /// </summary>
        public MCUserMessageEventArgs(MCUserMessageType umType, T tData, T1 tData1, T2 tData2, T3 tData3) : base(umType, tData, tData1, tData2)
        {
            mData3 = tData3;
        }
    }
}
