/*
 * Hosts the VELMEREN document without the report shell. It reads a DataSet from the XML file named
 * by the first argument and wraps it in the report-service client. It passes the connection,
 * client, company and template path to SetUp, then shows the document in a window.
 */
namespace VELMERENHost
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OracleClient;
	using System.Windows;
	using WPFExcelReport;

	/// <summary>
	/// 代替报表外壳: 准备参数, 建立文档并显示
	/// 用法: VELMERENHost 数据集XML文件 [ROOTDRIVE]
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// WPF windows need a single-threaded apartment thread.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			DataSet rows = new DataSet();
			rows.ReadXml(args[0]);

			Dictionary<string, object> dicParamater = new Dictionary<string, object>();
			dicParamater["OracleDB"] = new OracleConnection();
			dicParamater["proxy"] = new IntexReptServBLClient(rows);
			dicParamater["Company"] = "EVBEREL";
			dicParamater["ExcelFile"] = "EVBEREL\\EVBERELReport.xls";
			if (args.Length > 1) { dicParamater["ROOTDRIVE"] = args[1]; }

			VELMEREN document = new VELMEREN();
			document.SetUp(dicParamater);
			new Application().Run(new Window { Title = document.Name, Content = document });
		}
	}
}
