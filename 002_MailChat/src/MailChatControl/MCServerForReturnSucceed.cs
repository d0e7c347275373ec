/*
 * Calls a server-request delegate over and over until it yields a JSON reply that
 * MCNetwork.HaveInternet accepts, then copies that reply into an MCServerResult. Each instance
 * owns an AutoResetEvent, which is kept in a static list shared by every instance. When
 * NetworkStatus reports an availability change, every event in the list is set, so callers waiting
 * between attempts retry at once. Between failed attempts the thread waits, alternating the wait
 * times chosen by the speed setting. The static ForRunReturnSucceed helpers build a one-use
 * instance and run its loop.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using MimeKit;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCServerForReturnSucceed
    {
        /// <summary>
        /// Shared by all instances and the network callback, so every read or change locks on the
        /// list itself.
        /// </summary>
        static List<AutoResetEvent> mAllAutoResetEvent;

        AutoResetEvent mAutoResetEvent;
        Delegate mFunction;
        object[] mParameters;
        MCServerForReturnSucceedSpeed mSpeed;
        int mLowMinTime;
        int mLowMaxTime;
        int mMiddleMinTime;
        int mMiddleMaxTime;
        int mHighMinTime;
        int mHighMaxTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MCServerForReturnSucceed()
        {
            mAllAutoResetEvent = new List<AutoResetEvent>();
            // A static constructor runs once per type, so this handler is subscribed only once
            // however many instances are made.
            NetworkStatus.AvailabilityChanged += NetworkStatus_AvailabilityChanged;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void NetworkStatus_AvailabilityChanged(object sender, NetworkStatusChangedArgs e)
        {
            SetAllAllAutoResetEvent();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetAllAllAutoResetEvent()
        {
            // Setting an AutoResetEvent that nobody is waiting on leaves it signaled, so that
            // instance's next WaitOne returns at once and its retry is not delayed.
            lock(mAllAutoResetEvent)
                for(int index = 0; index < mAllAutoResetEvent.Count; index++)
                {
                    mAllAutoResetEvent[index].Set();
                }
        }

        /// <summary>
        /// The overloads without a speed use MCServerForReturnSucceedSpeed.None, through the
        /// two-argument constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCServerResult ForRunReturnSucceed(MCServerForReturnSucceedSpeed mcsfrssSpeed, Delegate dgFunction, params object[] arParameters)
        {
            return (new MCServerForReturnSucceed(mcsfrssSpeed, dgFunction, arParameters)).ForRunReturnSucceed();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCServerResult ForRunReturnSucceed(Delegate dgFunction, params object[] arParameters)
        {
            return (new MCServerForReturnSucceed(dgFunction, arParameters)).ForRunReturnSucceed();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCServerResult<T> ForRunReturnSucceed<T>(MCServerForReturnSucceedSpeed mcsfrssSpeed, Delegate dgFunction, params object[] arParameters)
        {
            return (new MCServerForReturnSucceed(mcsfrssSpeed, dgFunction, arParameters)).ForRunReturnSucceed<T>();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCServerResult<T> ForRunReturnSucceed<T>(Delegate dgFunction, params object[] arParameters)
        {
            return (new MCServerForReturnSucceed(dgFunction, arParameters)).ForRunReturnSucceed<T>();
        }

        /// <summary>
        /// Wait in milliseconds after odd-numbered failed attempts (the 1st, 3rd, and so on). Any
        /// enum value not listed gives 0.
        /// </summary>
        int MinTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                switch(mSpeed)
                {
                    case MCServerForReturnSucceedSpeed.None: return 0;
                    case MCServerForReturnSucceedSpeed.Low: return 100;
                    case MCServerForReturnSucceedSpeed.Middle: return 500;
                    case MCServerForReturnSucceedSpeed.High: return 5000;
                }
                return 0;
            }
        }
        /// <summary>
        /// Wait after even-numbered failed attempts; Middle gives 500, 10000, 500, 10000 ms, and
        /// None gives 0 then 10000, so its first retry is immediate. Any enum value not listed
        /// gives 5000.
        /// </summary>
        int MaxTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                switch(mSpeed)
                {
                    case MCServerForReturnSucceedSpeed.None: return 10000;
                    case MCServerForReturnSucceedSpeed.Low: return 500;
                    case MCServerForReturnSucceedSpeed.Middle: return 10000;
                    case MCServerForReturnSucceedSpeed.High: return 40000;
                }
                return 5000;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MCServerForReturnSucceed(Delegate dgFunction, params object[] arParameters) : this(MCServerForReturnSucceedSpeed.None, dgFunction, arParameters)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MCServerForReturnSucceed(MCServerForReturnSucceedSpeed mcsfrssSpeed, Delegate dgFunction, params object[] arParameters)
        {
            // The event starts unsignaled, so a wait lasts its full time unless a network change
            // sets it; it is registered so SetAllAllAutoResetEvent can reach it.
            mAutoResetEvent = new AutoResetEvent(false);
            lock (mAllAutoResetEvent) mAllAutoResetEvent.Add(mAutoResetEvent);
            mSpeed = mcsfrssSpeed;
            mFunction = dgFunction;
            mParameters = arParameters;
        }
        /// <summary>
        /// Blocks the calling thread and has no attempt limit; it returns once a reply passes
        /// HaveInternet and its fields can be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MCServerResult ForRunReturnSucceed()
        {
            JObject jo = null;
            int inCount = 0;
            while (true)
            {
                AutoResetEvent autoResetEvent = mAutoResetEvent;
                try
                {
                    // While offline the delegate is not called; NoInternetJson stands in as this
                    // attempt's reply and goes through the same HaveInternet check.
                    if (NetworkStatus.Availability == false)
                    {
                        jo = MCNetwork.NoInternetJson;
                    }
                    else
                    {
                        // Wrong argument counts or types, an exception thrown inside the delegate,
                        // or a return value that is not a JObject all end in the catch below, and
                        // that attempt is treated as a null reply.
                        jo = (JObject)(mFunction.DynamicInvoke(mParameters));
                    }
                }
                catch (Exception exception)
                {
                    MCLog.Exception("MCServerForReturnSucceed.ForRunReturnSucceed", "error", exception, mFunction, mParameters);
                    jo = null;
                }
                if (jo == null)
                {
                    // The log is throttled to attempts made after 15, 25, 35 and so on waits, so a
                    // long outage logs only about once every ten attempts.
                    if (((inCount % 10) == 5) && inCount > 10)
                        MCLog.Err("MCServerForReturnSucceed.ForRunReturnSucceed", "jo is null index = 5例子", inCount, mFunction.Method, mParameters);
                }
                else if (MCNetwork.HaveInternet(jo))
                {
                    try
                    {
                        // Unregistering first keeps the static list from holding on to events of
                        // finished calls.
                        lock (mAllAutoResetEvent) mAllAutoResetEvent.Remove(mAutoResetEvent);
                        MCServerResult result = new MCServerResult();
                        result.ReturnJson = jo;
                        // A missing or non-boolean "IsSucceed" makes this cast throw; the catch
                        // then logs it and the loop tries again. ErrorCode and ErrorMessage are
                        // copied only on failure and only when present, otherwise they stay 0 and
                        // null.
                        result.IsSucceed = (bool)jo["IsSucceed"];
                        if (result.IsSucceed == false)
                        {
                            if (jo.ContainsKey("ErrorCode")) result.ErrorCode = (int)jo["ErrorCode"];
                            if (jo.ContainsKey("ErrorMessage")) result.ErrorMessage = (string)jo["ErrorMessage"];
                        }
                        // IsReturnSucceed marks that a reply was obtained at all, whatever
                        // IsSucceed says.
                        result.IsReturnSucceed = true;
                        return result;
                    }
                    catch (Exception exception)
                    {
                        MCLog.Exception("MCServerForReturnSucceed.ForRunReturnSucceed", "error2", exception, mFunction, mParameters);
                        jo = null;
                    }
                }
                if (mAutoResetEvent == null)
                {
                    lock (mAllAutoResetEvent) mAllAutoResetEvent.Remove(mAutoResetEvent);
                    MCServerResult result = new MCServerResult();
                    result.ReturnJson = null;
                    result.IsSucceed = false;
                    if (jo != null)
                    {
                        if (jo.ContainsKey("ErrorCode")) result.ErrorCode = (int)jo["ErrorCode"];
                        if (jo.ContainsKey("ErrorMessage")) result.ErrorMessage = (string)jo["ErrorMessage"];
                    }
                    result.IsReturnSucceed = true;
                    return result;
                }
                // The count rises before the parity test, so the first wait uses MinTime and the
                // second uses MaxTime.
                inCount = inCount + 1;
                if (inCount % 2 == 1)
                    autoResetEvent.WaitOne(MinTime);
                else autoResetEvent.WaitOne(MaxTime);
            }
        }
        /// <summary>
        /// Same retry loop and result rules as the non-generic ForRunReturnSucceed, except that a
        /// successful reply's "Data" token is also stored in Data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MCServerResult<T> ForRunReturnSucceed<T>()
        {
            JObject jo = null;
            int inCount = 0;
            while (true)
            {
                AutoResetEvent autoResetEvent = mAutoResetEvent;
                try
                {
                    if (NetworkStatus.Availability == false)
                    {
                        jo = MCNetwork.NoInternetJson;
                    }
                    else
                    {
                        jo = (JObject)(mFunction.DynamicInvoke(mParameters));
                    }
                }
                catch (Exception exception)
                {
                    MCLog.Exception("MCServerForReturnSucceed.ForRunReturnSucceed<T>", "error", exception, mFunction, mParameters);
                    jo = null;
                }
                if (jo == null)
                {
                    if (((inCount % 10) == 5) && inCount > 10)
                        MCLog.Err("MCServerForReturnSucceed.ForRunReturnSucceed<T>", "jo is null index = 5例子", inCount, mFunction.Method, mParameters);
                }
                else if (MCNetwork.HaveInternet(jo))
                {
                    try
                    {
                        lock (mAllAutoResetEvent) mAllAutoResetEvent.Remove(mAutoResetEvent);
                        MCServerResult<T> result = new MCServerResult<T>();
                        result.ReturnJson = jo;
                        result.IsSucceed = (bool)jo["IsSucceed"];
                        // Casting through object is a plain reference conversion, not a JSON
                        // conversion, so T must be JToken or a type the token already is, such as
                        // JObject or JArray; any other T throws, and the attempt is retried.
                        if (result.IsSucceed)
                            result.Data = (T)(((object)jo["Data"]));
                        else
                        {
                            if (jo.ContainsKey("ErrorCode")) result.ErrorCode = (int)jo["ErrorCode"];
                            if (jo.ContainsKey("ErrorMessage")) result.ErrorMessage = (string)jo["ErrorMessage"];
                        }
                        result.IsReturnSucceed = true;
                        return result;
                    }
                    catch (Exception exception)
                    {
                        MCLog.Exception("MCServerForReturnSucceed.ForRunReturnSucceed<T>", "error2", exception, mFunction, mParameters);
                        jo = null;
                    }
                }
                if (mAutoResetEvent == null)
                {
                    lock (mAllAutoResetEvent) mAllAutoResetEvent.Remove(mAutoResetEvent);
                    MCServerResult<T> result = new MCServerResult<T>();
                    result.Data = default(T);
                    result.ReturnJson = null;
                    result.IsSucceed = false;
                    if (jo != null)
                    {
                        if (jo.ContainsKey("ErrorCode")) result.ErrorCode = (int)jo["ErrorCode"];
                        if (jo.ContainsKey("ErrorMessage")) result.ErrorMessage = (string)jo["ErrorMessage"];
                    }
                    result.IsReturnSucceed = true;
                    return result;
                }
                inCount = inCount + 1;
                if (inCount % 2 == 1)
                    autoResetEvent.WaitOne(MinTime);
                else autoResetEvent.WaitOne(MaxTime);
            }
        }
    }
}
