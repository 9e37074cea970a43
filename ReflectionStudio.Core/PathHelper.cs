namespace ReflectionStudio.Core
{
	using System;

	/// <summary>
	/// 路径
	/// </summary>
	public static class PathHelper
	{
		/// <summary>
		/// 运行程序所在目录
		/// </summary>
		public static string ApplicationPath
		{
			// The app domain's base directory, not the current working directory.
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}
}
