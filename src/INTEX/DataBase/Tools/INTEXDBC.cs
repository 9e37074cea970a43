/*
 * Pairs a database connection with the report-service client, storing both as given, nulls
 * included.
 */
namespace INTEX.DataBase.Tools
{
	using System.Data.OracleClient;
	using WPFExcelReport;

	/// <summary>
	/// INTEX数据库: 连接与报表服务代理
	/// </summary>
	public class INTEXDBC
	{
		public OracleConnection OracleDB;
		public IntexReptServBLClient proxy;

		public INTEXDBC(OracleConnection OracleDB, IntexReptServBLClient proxy)
		{
			this.OracleDB = OracleDB;
			this.proxy = proxy;
		}
	}
}
