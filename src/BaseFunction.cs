/*
 * Shared base for report data: a connection, the report-service client, a command holding the
 * statement text, and an Excel agent. The dictionary constructor creates only the agent.
 * Connect2Proxy sends just CommandText to the client, so set both the client and the text before
 * calling it.
 */
namespace WPFExcelReport
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OracleClient;
	using System.Windows.Controls;

	#region 数据逻辑基础
	/// <summary>
	/// 报表数据的基础: 数据库连接, 报表服务代理与EXCEL代理
	/// </summary>
	public class BaseFunction
	{
		public OracleConnection OracleDB;
		public IntexReptServBLClient proxy;
		public OracleCommand orlReadCommand = new OracleCommand();
		public ExcelAgent exAgent;

		public BaseFunction()
		{
		}

		public BaseFunction(Dictionary<string, object> DicGlobalPara)
		{
			exAgent = new ExcelAgent();
		}

		/// <summary>
		/// 取字符串右边length个字符
		/// </summary>
		public string Right(string value, int length)
		{
			// Example: Right("0000001234", 6) returns "001234"; a value no longer than length
			// comes back unchanged.
			return value.Length > length ? value.Substring(value.Length - length) : value;
		}

		/// <summary>
		/// 日期控件的日期(yyyyMMdd), 清空时为空
		/// </summary>
		public string GetDate(object sender)
		{
			DateTime? date = ((DatePicker)sender).SelectedDate;
			return date.HasValue ? date.Value.ToString("yyyyMMdd") : "";
		}

		/// <summary>
		/// 把命令的语句交给报表服务, 返回其结果
		/// </summary>
		public DataSet Connect2Proxy(OracleCommand command)
		{
			return proxy.GetData(command.CommandText);
		}
	}
	#endregion
}
