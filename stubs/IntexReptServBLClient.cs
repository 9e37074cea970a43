// Stand-in for IntexReptServBLClient, the client of the INTEX report service: the server that runs a
// statement on the INTEX Oracle database. Neither can be had here. Built with a DataSet of rows in the
// database's form (GB2312 text as Latin-1), it answers each statement with a fresh copy of those rows.
// It applies no filter: the statement's filters are the database's work.
namespace WPFExcelReport
{
	using System.Data;

	public class IntexReptServBLClient
	{
		private readonly DataSet rows;

		public IntexReptServBLClient(DataSet rows)
		{
			this.rows = rows;
		}

		/// <summary>
		/// 执行语句, 返回结果
		/// </summary>
		public DataSet GetData(string statement)
		{
			return rows.Copy();
		}
	}
}
