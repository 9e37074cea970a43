/*
 * Fills an Excel workbook from a template: Open loads it, and CreateNewSheet or SetCurrentSheet
 * choose the sheet the write methods use. Save writes to the temp path that CreateNewSheet set,
 * and Close closes the workbook and quits Excel. So Open must come before any sheet call, and
 * CreateNewSheet before Save.
 */
namespace WPFExcelReport
{
	using System.Data;
	using System.Globalization;
	using System.IO;
	using Microsoft.Office.Interop.Excel;

	#region EXCEL代理
	/// <summary>
	/// 通过Excel填写报表工作簿
	/// </summary>
	public class ExcelAgent
	{
		public Application _app = new Application();
		public string Company;
		public string strExcelFile;
		public string FileName;
		private Workbook workbook;
		private Worksheet sheet;

		/// <summary>
		/// 打开模板
		/// </summary>
		public void Open(string template)
		{
			workbook = _app.Workbooks.Open(template);
		}

		/// <summary>
		/// 关闭已打开的同名工作簿
		/// </summary>
		public void CheckWorkBook(string name)
		{
			foreach (Workbook book in _app.Workbooks)
			{
				// Names are compared without extension, so "Report" matches an open "Report.xls".
				if (Path.GetFileNameWithoutExtension(book.Name) == name)
					book.Close();
			}
		}

		/// <summary>
		/// 模板的工作表改名, 临时文件名为fileName
		/// </summary>
		public void CreateNewSheet(string fileName, string sheetName, string newName, string description, string remark)
		{
			FileName = Path.Combine(Path.GetTempPath(), fileName);
			sheet = (Worksheet)workbook.Worksheets[sheetName];
			sheet.Name = newName;
		}

		/// <summary>
		/// 当前工作表(从1起)
		/// </summary>
		public void SetCurrentSheet(int index)
		{
			sheet = (Worksheet)workbook.Worksheets[index];
		}

		/// <summary>
		/// 写单元格(行列从1起)
		/// </summary>
		public void SetCellValue(int row, int col, object value)
		{
			((Range)sheet.Cells[row, col]).Value2 = value;
		}

		/// <summary>
		/// 表的各行(不含表头)从row行col列起写入
		/// </summary>
		public void DataTableToExcel(DataTable table, int row, int col)
		{
			// Each value is written as text through ToString, so numbers land as strings until
			// BatchConvert2Number turns them back; DBNull becomes an empty string.
			for (int i = 0; i < table.Rows.Count; i++)
				for (int j = 0; j < table.Columns.Count; j++)
					SetCellValue(row + i, col + j, table.Rows[i][j].ToString());
		}

		/// <summary>
		/// 区域内读得为数字的文本转为数字
		/// </summary>
		public void BatchConvert2Number(int row1, int col1, int row2, int col2)
		{
			double number;
			for (int i = row1; i <= row2; i++)
				for (int j = col1; j <= col2; j++)
				{
					Range cell = (Range)sheet.Cells[i, j];
					// Only string cells that parse under the invariant culture change, so "12.5"
					// becomes 12.5 while "12,5" and empty cells stay as they are; both bounds are
					// inclusive.
					if (cell.Value2 is string && double.TryParse((string)cell.Value2, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
						cell.Value2 = number;
				}
		}

		/// <summary>
		/// 保存到临时文件
		/// </summary>
		public void Save(string file)
		{
			workbook.SaveAs(FileName);
		}

		/// <summary>
		/// 关闭工作簿, 退出Excel
		/// </summary>
		public void Close()
		{
			workbook.Close();
			_app.Quit();
		}
	}
	#endregion
}
