/*
 * Shows the wait cursor on a control for as long as an instance lives: the constructor saves the
 * old cursor and traces the message, and Dispose restores the saved cursor.
 */
namespace ReflectionStudio.Core.Helpers
{
	using System;
	using System.Diagnostics;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// 长时间操作: 存续期间控件显示等待光标
	/// </summary>
	public class LongOperation : IDisposable
	{
		private readonly Control control;
		private readonly Cursor cursor;

		public LongOperation(Control control, string message)
		{
			this.control = control;
			cursor = control.Cursor;
			control.Cursor = Cursors.Wait;
			Trace.TraceInformation(message);
		}

		public void Dispose()
		{
			control.Cursor = cursor;
		}
	}
}
