namespace ReflectionStudio.Core.Events
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// 跟踪日志
	/// </summary>
	public static class Tracer
	{
		/// <summary>
		/// 把错误写入跟踪日志
		/// </summary>
		public static void Error(string message, Exception ex)
		{
			// ex must not be null. Its message is logged before the caller's.
			Trace.TraceError("{0}\n{1}", ex.Message, message);
		}
	}
}
