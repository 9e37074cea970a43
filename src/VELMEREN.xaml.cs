/*
 * Builds an order-statistics screen: the user enters filter values and picks delivery-date bounds,
 * a query fills a grid, and an export button writes the grid's data set to an Excel file. The
 * query path runs btnQuery_Click, which puts the filters in the single dwUI row, then
 * VELMERENData.BuildVELMERENData, then a merge into setUI, and finally binds the grid to setUI's
 * "WASTAMM" table. The Excel path hands that same setUI to VELMERENReport, so it exports whatever
 * the last query left there. SetUp must run before the window loads, and Window_Loaded must create
 * dwUI before any query.
 */
namespace WPFExcelReport
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OracleClient;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Controls;
	using Microsoft.Office.Interop.Excel;

    using ReflectionStudio.Core.Events;
    using ReflectionStudio.Core.Helpers;
    using ReflectionStudio.Components.UserControls;

	#region 数据接口层
	/// <summary>
	/// Description of VELMEREN.
	/// </summary>
	public partial class VELMEREN:DocumentBase
	{
		public OracleCommand orlReadCommand = new OracleCommand();
		public OracleConnection OracleDB;
		public IntexReptServBLClient proxy;
		/// <summary>
		/// Kept from SetUp so btnEXCEL_Click can pass the same parameters to the export-side data
		/// object and the report.
		/// </summary>
		private Dictionary<string, object> dicParamater;
		public System.Data.DataSet dsResult;
		/// <summary>
		/// Holds the last query result and serves as the grid source and the export source. It is
		/// cleared at the start of each query, so a failed query leaves it empty.
		/// </summary>
		public System.Data.DataSet setUI = new System.Data.DataSet();
		/// <summary>
		/// Query-side data object, wired to the shared Oracle connection and proxy in SetUp and
		/// reused for every query and date conversion.
		/// </summary>
		private VELMERENData m_Data;
		/// <summary>
		/// Export-side data object, rebuilt on each export so that a fresh Excel agent is made from
		/// the global parameters.
		/// </summary>
		private VELMERENData m_DataX;
		public DataSet dsParamaters = null;
		public DataRow dwABPOS;
		public INTEX.DataBase.Tools.INTEXDBC INTEXDBC;
		/// <summary>
		/// The one row that carries the filter values to the data layer. Window_Loaded creates it,
		/// and until then a query fails on a null row and only logs the exception.
		/// </summary>
		private System.Data.DataRow dwUI;
		/// <summary>
		/// Schema for dwUI. Its column names must match the keys that VELMERENData.GetVK02 reads.
		/// </summary>
		private System.Data.DataTable tableUI;

		/// <summary>
		/// Date bounds that only the date pickers set. Once a query has filled in a default, it
		/// stays in place until a picker changes it again.
		/// </summary>
		string fromdndate = "";
		string enddndate = "";
		/// <summary>
		/// Interaction logic for VELMEREN.xaml
		/// </summary>
		public VELMEREN()
		{
			this.InitializeComponent();
			this.Name = "订单统计计品部";
		}

		/// <summary>
		/// Takes the connection and proxy from the shared parameter dictionary; a missing
		/// "OracleDB" or "proxy" key throws. It then gives the query data object the same
		/// connection and builds the tableUI schema that dwUI will use.
		/// </summary>
		public override void SetUp(Dictionary<string, object> dicParamater)
		{
			base.SetUp(dicParamater);

			InitializeComponent();
			this.dicParamater = dicParamater;
			// 初始化登陆参数
			OracleDB = (OracleConnection)dicParamater["OracleDB"];
			proxy = (IntexReptServBLClient)dicParamater["proxy"];
			orlReadCommand = OracleDB.CreateCommand();
			orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

			m_Data = new VELMERENData();
			m_Data.OracleDB = OracleDB;
			m_Data.proxy = proxy;

			INTEXDBC = new INTEX.DataBase.Tools.INTEXDBC(OracleDB, proxy);

		    // 5-基本参数集合
			tableUI = new System.Data.DataTable("UIData"); 
			// These six columns are the full set of filters that the query understands.
			tableUI.Columns.Add("POSTYPE", typeof(string));
			tableUI.Columns.Add("KRS", typeof(string));
			tableUI.Columns.Add("LFD", typeof(string));
			tableUI.Columns.Add("CUPO", typeof(string));
			tableUI.Columns.Add("FROMDNDATE", typeof(string));
			tableUI.Columns.Add("ENDDNDATE", typeof(string));

		}

		private void InitDataBinding()
		{
		}
		#region 查询
		#region 界面初期
		/// <summary>
		/// 界面初期
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The row is created from tableUI and is not added to it. It serves only as a typed
			// container for the filters.
			try
			{
				// 5-基本参数集合 
				dwUI = tableUI.NewRow();
				InitDataBinding();
			}
			catch (System.Exception ex)
			{
                Tracer.Error(ex.StackTrace, ex);
			}
		}
		#endregion

		#region 按钮查询
		/// <summary>
		/// 按钮查询ORDERNO订单号
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnQuery_Click(object sender, EventArgs e)
		{ 
			try
			{
				using (LongOperation op = new LongOperation(this, "读取符合条件的记录"))
				{
					System.Data.DataSet dsX = new System.Data.DataSet();
				 
					// Empties the previous result before merging, so the grid never mixes rows
					// from two queries.
					setUI.Clear();
					setUI.AcceptChanges();

                    string POSTYPE = this.txtPOSTYPE.Text.Trim();
                    string KRS = this.txtKRS.Text.Trim();
                    // The order number is zero-padded and passed to Right with length 6. For an
                    // empty box this produces "000000", which the SQL treats as "any order
                    // number".
                    string LFD = m_Data.Right("000000" + this.txtLFD.Text.Trim(),6);
                    string CUPO = this.txtCUPO.Text.Trim();

                    // Sentinel values stand in for empty filters. The SQL checks for these exact
                    // strings and then drops the matching condition, so they must stay in step
                    // with the WHERE clause in GetVK02.
                    if (POSTYPE == ""){POSTYPE = "AAA";}
                    if (KRS == ""){KRS = "AA";}
                    if (CUPO == ""){ CUPO = "AAAAAAAAAAAAAAA"; }

                    // "0" and "99999999" bracket every eight-digit date, so an unset bound does
                    // not limit the delivery-date range.
                    if (fromdndate == "") { fromdndate = "0"; }
                    if (enddndate == "") { enddndate = "99999999"; }
                    
                    dwUI["POSTYPE"] = POSTYPE;
                    dwUI["KRS"] = KRS;
                    dwUI["CUPO"] = CUPO;
                    dwUI["FROMDNDATE"] = fromdndate;
                    dwUI["ENDDNDATE"] = enddndate;
                    dwUI["LFD"] = LFD;

                    // Returns an empty data set if the database call fails, because the data layer
                    // logs the exception and swallows it.
                    dsX = m_Data.BuildVELMERENData(dwUI);
               
                    setUI.Merge(dsX);
                    // After an empty or failed query there is no "WASTAMM" table, so the grid
                    // receives a null context and shows nothing.
                    this.MasterDg.DataContext = setUI.Tables["WASTAMM"];
  				}
			}
			catch (System.Exception ex)
			{
                Tracer.Error(ex.StackTrace, ex);
			}			
		}

		/// <summary>
		/// EXCEL打印
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnEXCEL_Click(object sender, RoutedEventArgs e)
		{
			// The constructor that takes parameters is used here because the export needs exAgent.
			// The Excel application is kept hidden while the file is built.
			m_DataX = new VELMERENData(this.dicParamater);
			m_DataX.exAgent._app.Visible = false;
			m_DataX.OracleDB = OracleDB;
			m_DataX.proxy = proxy;

			// The report reads only setUI, so the export reflects the last query. Without a query
			// first there are no data rows to write.
			VELMERENReport report = new VELMERENReport(this.dicParamater);
			report.dsSource = setUI;
			report.PrintType = "OpenExcel";
			report.exAgent = m_DataX.exAgent;
			// "OpenExcel" makes the report open the finished file in Excel after saving it.
			report.WriteExcelReport("OpenExcel");
		}
        #endregion
        #region 键盘事件
        /// <summary>
        /// 按键响应查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtART_KeyUp(object sender, KeyEventArgs e)
        {
            // Only the Enter key triggers a query. The null sender and arguments are fine, because
            // btnQuery_Click does not use them.
            if (e.Key != Key.Return ) { return; }

            btnQuery_Click(null, null);
        }

        private void FROM_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                fromdndate = "";
                // The value is cleared first, so if GetDate throws, the bound falls back to empty.
                // The next query then replaces it with the open default.
                fromdndate = m_Data.GetDate(sender);
            }
            catch (System.Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void END_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddndate = "";
                enddndate = m_Data.GetDate(sender);
            }
            catch (System.Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        #endregion

        #endregion
	}
	#endregion
}
