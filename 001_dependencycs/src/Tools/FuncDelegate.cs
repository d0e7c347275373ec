namespace Tools
{
    public delegate TResult FuncDelegate<TResult>();

    public delegate TResult FuncDelegate<TResult, T>(T arg);

    public delegate void ActionDelegate<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}
