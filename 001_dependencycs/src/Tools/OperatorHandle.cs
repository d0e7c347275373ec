using System;

namespace Tools
{
	public static class OperatorHandle
	{
		/// <summary>
		/// 取值后按条件返回 funTrue 或 funFalse 的结果
		/// </summary>
		public static TResult SetValue<T, TResult>(Func<T> funValue, Func<T, Boolean> funCondition, Func<T, TResult> funTrue, Func<T, TResult> funFalse)
		{
			T tValue = funValue();
			return funCondition(tValue) ? funTrue(tValue) : funFalse(tValue);
		}
	}
}
