// Stand-in for Microsoft.Office.Interop.Excel: Excel is a Windows program that these machines lack, and
// its interop package is not served. Only the members that ExcelAgent calls, doing the work on .xls
// files with NPOI; paths are taken with '\' as Excel takes them. Rows and columns count from 1.
namespace Microsoft.Office.Interop.Excel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;

	public class Application
	{
		public bool Visible { get; set; }
		public Workbooks Workbooks { get; } = new Workbooks();

		// Excel's process lives until Quit; tests read it here
		public bool Running { get; private set; } = true;

		/// <summary>
		/// Quit here only clears Running, unlike Excel's Quit, which closes the Excel application.
		/// </summary>
		public void Quit()
		{
			Running = false;
		}
	}

	public class Workbooks : IEnumerable
	{
		internal readonly List<Workbook> open = new List<Workbook>();

		public Workbook Open(string Filename)
		{
			Workbook book = new Workbook(this, Filename);
			open.Add(book);
			return book;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Workbook>(open).GetEnumerator();
		}
	}

	public class Workbook
	{
		private readonly Workbooks owner;
		private readonly IWorkbook book;

		internal Workbook(Workbooks owner, string Filename)
		{
			this.owner = owner;
			using (FileStream file = File.OpenRead(LocalPath(Filename)))
				book = new HSSFWorkbook(file);
			Name = Path.GetFileName(LocalPath(Filename));
		}

		public string Name { get; private set; }

		public Sheets Worksheets
		{
			get { return new Sheets(book); }
		}

		public void SaveAs(string Filename)
		{
			using (FileStream file = File.Create(LocalPath(Filename)))
				book.Write(file);
			Name = Path.GetFileName(LocalPath(Filename));
		}

		public void Close()
		{
			owner.open.Remove(this);
			book.Close();
		}

		private static string LocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}
	}

	public class Sheets
	{
		private readonly IWorkbook book;

		internal Sheets(IWorkbook book)
		{
			this.book = book;
		}

		public object this[object Index]
		{
			// An unknown sheet name wraps null here and fails only on first use, unlike Excel,
			// which throws at the lookup.
			get { return new Worksheet(Index is string ? book.GetSheet((string)Index) : book.GetSheetAt((int)Index - 1)); }
		}
	}

	public class Worksheet
	{
		private readonly ISheet sheet;

		internal Worksheet(ISheet sheet)
		{
			this.sheet = sheet;
		}

		public string Name
		{
			get { return sheet.SheetName; }
			set { sheet.Workbook.SetSheetName(sheet.Workbook.GetSheetIndex(sheet), value); }
		}

		public Range Cells
		{
			get { return new Range(sheet, 0, 0); }
		}
	}

	public class Range
	{
		private readonly ISheet sheet;
		private readonly int row;
		private readonly int column;

		internal Range(ISheet sheet, int row, int column)
		{
			this.sheet = sheet;
			this.row = row;
			this.column = column;
		}

		public object this[object RowIndex, object ColumnIndex]
		{
			get { return new Range(sheet, (int)RowIndex - 1, (int)ColumnIndex - 1); }
		}

		public object Value2
		{
			get
			{
				// Boolean and formula cells read as null here, unlike Excel, which gives the
				// boolean or the computed value.
				ICell cell = sheet.GetRow(row)?.GetCell(column);
				if (cell == null) return null;
				if (cell.CellType == CellType.Numeric) return cell.NumericCellValue;
				if (cell.CellType == CellType.String) return cell.StringCellValue;
				return null;
			}
			set
			{
				IRow cells = sheet.GetRow(row) ?? sheet.CreateRow(row);
				ICell cell = cells.GetCell(column) ?? cells.CreateCell(column);
				if (value is string) cell.SetCellValue((string)value);
				else cell.SetCellValue(Convert.ToDouble(value));
			}
		}
	}
}
