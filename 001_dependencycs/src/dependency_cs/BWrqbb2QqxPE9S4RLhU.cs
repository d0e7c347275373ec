using System;
using System.Runtime.CompilerServices;

namespace Tools
{
    public class EventArgs<T> : System.EventArgs
    {
        private T value;

        public T Value
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(T);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EventArgs(T tValue)
        {
        }
    }

    public class EventArgs<T1, T2> : System.EventArgs
    {
        private T1 value1;

        private T2 value2;

        public T1 Value1
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(T1);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        }

        public T2 Value2
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(T2);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        } 

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EventArgs(T1 tValue1, T2 tValue2)
        {
        }
    }
}
