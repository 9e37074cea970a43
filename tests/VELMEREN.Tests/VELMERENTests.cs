/*
 * Tests VELMERENData and VELMERENReport against the stub report client, which returns the rows of
 * orders.xml for any statement. The query test checks the decoded text and the filters in the
 * generated SQL. A second test expects no tables when there is no client, and the last test reads
 * back the written workbook.
 */
namespace VELMEREN.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OracleClient;
	using System.Globalization;
	using System.IO;
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;
	using WPFExcelReport;
	using Xunit;

	/// <summary>
	/// 查询与EXCEL, 按VELMEREN.SetUp和按钮的连接方式
	/// </summary>
	public class VELMERENTests
	{
		private static IntexReptServBLClient Proxy()
		{
			DataSet rows = new DataSet();
			rows.ReadXml("orders.xml");
			return new IntexReptServBLClient(rows);
		}

		private static VELMERENData Data(IntexReptServBLClient proxy)
		{
			VELMERENData data = new VELMERENData();
			data.OracleDB = new OracleConnection();
			data.proxy = proxy;
			return data;
		}

		// UIData行, 按btnQuery_Click填写
		private static DataRow UI(VELMERENData data, string LFD, string CUPO, string fromdndate, string enddndate)
		{
			DataTable tableUI = new DataTable("UIData");
			foreach (string name in new[] { "POSTYPE", "KRS", "LFD", "CUPO", "FROMDNDATE", "ENDDNDATE" })
				tableUI.Columns.Add(name, typeof(string));
			// LFD is padded to six digits through Right: "000000" plus "1234" gives "001234".
			return tableUI.Rows.Add("AAA", "AA", data.Right("000000" + LFD, 6), CUPO, fromdndate, enddndate);
		}

		[Fact]
		public void QueryDecodesRowsAndSendsFilters()
		{
			VELMERENData data = Data(Proxy());
			DataTable table = data.BuildVELMERENData(UI(data, "1234", "PO'88", "2026-12-01", "2026/12/31")).Tables["WASTAMM"];

			Assert.Equal(3, table.Rows.Count);
			Assert.Equal(new object[] { "张三", "涤纶针织布", "东方", "真丝缎", "红色", "海运" },
				new[] { table.Rows[0]["SCHB"], table.Rows[1]["DESCR"], table.Rows[1]["BRANDNAME"], table.Rows[2]["DESCR"], table.Rows[2]["KDARTCOLOR"], table.Rows[0]["DELNOTE"] });
			Assert.Equal(new object[] { "上旬", "中旬", "下旬" }, new[] { table.Rows[0]["DA"], table.Rows[1]["DA"], table.Rows[2]["DA"] });

			// The statement is read back from orlReadCommand, because the stub client ignores the
			// statement it is given.
			string sql = data.orlReadCommand.CommandText;
			Assert.Contains("A.VKPAUFLFD = '001234'", sql);
			// The apostrophe in "PO'88" must reach the SQL doubled, so that it cannot end the
			// string literal.
			Assert.Contains("trim(A.VKPKDKOMM) = 'PO''88'", sql);
			Assert.Contains("A.VKPLIEFTERM >= 20261201 AND  A.VKPLIEFTERM <= 20261231", sql);
		}

		[Fact]
		public void QueryWithoutProxyReturnsEmptyDataSet()
		{
			VELMERENData data = Data(null);
			// With a null client the query is expected to give a DataSet with no tables rather
			// than throw.
			Assert.Empty(data.BuildVELMERENData(UI(data, "", "AAAAAAAAAAAAAAA", "0", "99999999")).Tables);
		}

		[Fact]
		public void ExcelWritesQueriedRowsIntoWorkbook()
		{
			// A fresh folder under the temp path serves as ROOTDRIVE, so the report's output can
			// be deleted afterwards.
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Dictionary<string, object> dicParamater = new Dictionary<string, object>();
			dicParamater["OracleDB"] = new OracleConnection();
			dicParamater["proxy"] = Proxy();
			dicParamater["Company"] = "EVBEREL";
			dicParamater["ExcelFile"] = "EVBEREL\\EVBERELReport.xls";
			dicParamater["ROOTDRIVE"] = root;
			VELMERENData data = Data((IntexReptServBLClient)dicParamater["proxy"]);
			DataSet setUI = new DataSet();
			setUI.Merge(data.BuildVELMERENData(UI(data, "", "AAAAAAAAAAAAAAA", "0", "99999999")));

			VELMERENReport report = new VELMERENReport(dicParamater);
			report.dsSource = setUI;
			report.exAgent = new VELMERENData(dicParamater).exAgent;
			report.WriteExcelReport("Save");

			ISheet sheet;
			using (FileStream file = File.OpenRead(report.filename))
				sheet = new HSSFWorkbook(file).GetSheetAt(0);
			// The folder is deleted before the asserts run, so a failed assertion still leaves no
			// folder behind.
			Directory.Delete(root, true);
			Assert.False(report.exAgent._app.Running);
			Assert.Equal("计品部订单统计", sheet.GetRow(0).GetCell(0).StringCellValue);
			DataTable table = setUI.Tables["WASTAMM"];
			// Two template rows, the title and the column names, come before the data, and
			// LastRowNum is zero-based: n data rows end at index n + 1, so 3 rows end at index 4.
			Assert.Equal(table.Rows.Count + 1, sheet.LastRowNum);
			for (int i = 0; i < table.Rows.Count; i++)
				for (int j = 0; j < 33; j++)
				{
					// 模板第2行是各列的列名
					string value = table.Rows[i][sheet.GetRow(1).GetCell(j).StringCellValue].ToString();
					ICell cell = sheet.GetRow(i + 2).GetCell(j);
					// Columns 11, 20 and 30 are expected as numbers after conversion; every other
					// column must match the row's text exactly.
					if (j == 11 || j == 20 || j == 30)
						Assert.Equal(double.Parse(value, CultureInfo.InvariantCulture), cell.NumericCellValue);
					else
						Assert.Equal(value, cell.StringCellValue);
				}
		}
	}
}
