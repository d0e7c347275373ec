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
                return value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { this.value = value; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EventArgs(T tValue)
        {
            value = tValue;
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
                return value1;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { value1 = value; }
        }

        public T2 Value2
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return value2;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { value2 = value; }
        } 

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EventArgs(T1 tValue1, T2 tValue2)
        {
            value1 = tValue1;
            value2 = tValue2;
        }
    }
}
