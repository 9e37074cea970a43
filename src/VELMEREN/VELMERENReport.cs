/*
 * Writes the statistics data set to an Excel file built from a fixed template and optionally opens
 * it. WriteExcelReport sets the template, destination folder and file name, and then calls
 * ServerShareFile. That method has CreateFile open the template, fill sheet 1 through
 * FillInExcelData and save to a temporary file, and then moves the temporary file over the
 * destination. The caller must set dsSource and exAgent before calling WriteExcelReport, and each
 * step logs its own exceptions instead of passing them on.
 */
namespace WPFExcelReport
{
    using ReflectionStudio.Core.Events;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Export of the order-statistics data, using the Excel agent and path settings that it
    /// inherits from BaseReport.
    /// </summary>
    internal class VELMERENReport : BaseReport
    {
        public OracleCommand orlReadCommand = new OracleCommand();
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        public DataSet dsResult;
        public DataSet setUI = new DataSet();
        private string ABPAUFFKRS;
        private string ABPAUFFLFD;
        private string ABPAUFFPOS;
        private string CellName = "";
        private string CellValue = "";
        private string DocType;
        private System.Collections.Generic.Dictionary<string, int> qpplan = new System.Collections.Generic.Dictionary<string, int>();
        private string strCompany;
        private string strExcelFile;

        public VELMERENReport()
        {
        }

        /// <summary>
        /// "Company" and "ExcelFile" must be in the dictionary, because the Dictionary indexer
        /// throws when a key is missing. The output root falls back to a fixed local folder when no
        /// "ROOTDRIVE" is given.
        /// </summary>
        public VELMERENReport(Dictionary<string, object> dicParamater) :
	base(dicParamater)
        {
            this.strCompany = dicParamater["Company"].ToString().Trim();
            this.strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            
            if (dicParamater.ContainsKey("ROOTDRIVE"))
            {
                Root =dicParamater["ROOTDRIVE"].ToString();
            }
            else
            {
                Root = "C:\\IntexReport";
            }
        }

        #region 填充EXCEL数据
        /// <summary>
        /// 填充EXCEL数据
        /// </summary>
        /// <param name="setSource"></param>
        /// <param name="xStart"></param>
        /// <param name="yStart"></param>
        public void FillInExcelData(DataSet setSource, int xStart = 2, int yStart = 1)
        {
            // Copies the "WASTAMM" table into a fixed layout and writes it to the current sheet,
            // starting at row 3 and column 1. The xStart and yStart values are not read. The title
            // goes into cell A1 at the end.
            try
            {

                #region 主体数据填充
                int i = xStart;
                int j = yStart;

                DataTable dtMAIN = setSource.Tables["WASTAMM"];
                DataTable dtLocat = new DataTable();

                // The order in which these columns are added sets the order of the spreadsheet
                // columns. Inserting or moving one shifts the column numbers used by
                // BatchConvert2Number below.
                dtLocat.Columns.Add("VKPLIEFTERM", typeof(string));
                dtLocat.Columns.Add("VKPPOSTYP", typeof(string));
                dtLocat.Columns.Add("ORDERNO", typeof(string));
                dtLocat.Columns.Add("ITEM", typeof(string));
                dtLocat.Columns.Add("VKPKDKOMM", typeof(string));
                dtLocat.Columns.Add("VKPKOLL", typeof(string));
                dtLocat.Columns.Add("VKPART", typeof(string));
                dtLocat.Columns.Add("VKPFARBE", typeof(string));
                dtLocat.Columns.Add("KDART", typeof(string));
                dtLocat.Columns.Add("KDARTBEZ", typeof(string));
                dtLocat.Columns.Add("KDARTCOLOR", typeof(string));
                dtLocat.Columns.Add("QTY", typeof(string));
                dtLocat.Columns.Add("VKPMEEH", typeof(string));
                dtLocat.Columns.Add("DELNOTE", typeof(string));
                dtLocat.Columns.Add("ARTNAME", typeof(string));
                dtLocat.Columns.Add("DESCR", typeof(string));
                dtLocat.Columns.Add("VALIDWID", typeof(string));
                dtLocat.Columns.Add("STRNAME", typeof(string));
                dtLocat.Columns.Add("FINISHING", typeof(string));
                dtLocat.Columns.Add("COMPOSITION", typeof(string));
                dtLocat.Columns.Add("PRICS", typeof(string));
                dtLocat.Columns.Add("VKPPREH", typeof(string));
                dtLocat.Columns.Add("VKPWAEHRSL", typeof(string));
                dtLocat.Columns.Add("VKPWUTERM", typeof(string));
                dtLocat.Columns.Add("KUNDNA", typeof(string));
                dtLocat.Columns.Add("PAYCU", typeof(string));
                dtLocat.Columns.Add("VKPNEUDAT", typeof(string));
                dtLocat.Columns.Add("SCHB", typeof(string));
                dtLocat.Columns.Add("REFERENCES", typeof(string));
                dtLocat.Columns.Add("VKPKKOLL", typeof(string));
                dtLocat.Columns.Add("MQTY", typeof(string));
                dtLocat.Columns.Add("MON", typeof(string));
                dtLocat.Columns.Add("DA", typeof(string));
                

                // Ignore keeps only the source columns that dtLocat already defines. Extra query
                // columns are dropped, and any layout column the query lacks stays empty.
                dtLocat.Merge(dtMAIN,false,MissingSchemaAction.Ignore);
                exAgent.DataTableToExcel(dtLocat, 3, 1);
                
                int _rowsmaininfo = dtLocat.Rows.Count;

                exAgent.SetCellValue(1, 1, 1);
                // Rows 3 to count+2 are the rows written above. Counting dtLocat's columns from 1,
                // columns 12, 21 and 31 are QTY, PRICS and MQTY; every dtLocat column is
                // string-typed, so these are the cells that get converted to numbers.
                exAgent.BatchConvert2Number(3, 12, _rowsmaininfo + 2, 12);
                exAgent.BatchConvert2Number(3, 21, _rowsmaininfo + 2, 21);
                exAgent.BatchConvert2Number(3, 31, _rowsmaininfo + 2, 31);
                
                // This overwrites the 1 placed in A1 just before with the report title.
                exAgent.SetCellValue(1, 1, "计品部订单统计");

                #endregion
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        #endregion

        #region 生成标准EXCEL报表
        /// <summary>
        /// 生成标准EXCEL报表
        /// </summary>
        /// <param name="fileType"></param>
        public override void WriteExcelReport(string fileType)
        {
            bool blnSuccessfulResult = false;
            try
            {
                 // These values replace the ones the constructor read from the parameters, so
                 // every export uses the same template and sheet standard.
                 strCompany = "EVBEREL"; 
                 strExcelFile = "EVBEREL\\EVBERELReport.xls";
                 this.Standard = "VK02JP";
                 TemplatePath = System.IO.Path.Combine(ReflectionStudio.Core.PathHelper.ApplicationPath, "Report\\EVBEREL\\EVBERELReport.xls");
                 // The output goes to a fixed subfolder under Root.
                 destfolder = SetFolder(Root, "计品部订单统计");
                 // Month and day are not zero-padded, so the date part can be six, seven or eight
                 // digits long, and different days can produce the same name.
                 string xdat = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
                 string FileSvnm = "订单统计" + xdat ;
            
                 // Called before any file work, using the same base name that becomes the sheet
                 // and file name.
                 exAgent.CheckWorkBook(FileSvnm);

                // The empty first argument is accepted but not used by ServerShareFile.
                ServerShareFile("", year, month, FileSvnm,fileType);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        #endregion

        #region 生成服务器共享文件
        /// <summary>
        /// 生成服务器共享文件
        /// </summary>
        /// <param name="KRS"></param>
        /// <param name="year">当前年</param>
        /// <param name="month">当前月</param>     
        /// <param name="ordernumber">文件名</param>
        /// <param name="fileType"></param>
        private void ServerShareFile(string KRS, string year, string month, string ordernumber, string fileType)
        {
            string strFilename;
            string tempName = "";
            try
            {
                // 准备目标文件名
                filename = destfolder + @"\" + ordernumber + ".xls";
                // The final path is the destination folder plus the base name and ".xls". A file
                // already at that path is deleted and replaced.
                strFilename = filename;

                /* 生成含数据信息EXCEL文件 */
                tempName = CreateFile(ordernumber);

                /*如果目标文件已存在，先删除它*/
                if (File.Exists(strFilename))
                    File.Delete(strFilename);

                /* 移动临时目标文件, 替换为正式目标文件 */
                File.Move(tempName, strFilename);

                // Excel opens only when the caller asked for "OpenExcel". Any other value just
                // leaves the saved file in place.
                if (fileType == "OpenExcel")
                    Process.Start("EXCEL.EXE", filename);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
                // Removes the temporary file if the move did not happen. After a successful move
                // the temporary path no longer exists, so this does nothing.
                if (File.Exists(tempName))
                    File.Delete(tempName);
            }
        }

        #endregion

        #region  生成所需EXCEL报表
        /// <summary>
        /// 生成所需EXCEL报表
        /// </summary>
        /// <param name="orderno"></param>
        /// <returns></returns>
        private string CreateFile(string orderno)
        {
            string tempName = "";
            try
            {
                // Each export reopens the template, so the saved workbook always starts from its
                // original content.
                exAgent.Open(TemplatePath);
                exAgent.Company = strCompany;
                exAgent.strExcelFile = strExcelFile;
                exAgent.CreateNewSheet(orderno + ".xls", this.Standard, orderno, "", "");
                
                // The temporary name is read right after the sheet is created. If an earlier step
                // throws, the method returns "", and the File.Move in ServerShareFile then fails
                // and logs the error.
                tempName = exAgent.FileName; //获取生成临时文件的名称            
                exAgent.SetCurrentSheet(1);
                // Uses the data set that the caller assigned to dsSource, which the screen sets to
                // its last query result.
                FillInExcelData(dsSource, 3, 1);
                exAgent.Save("");

                // Closing after the save releases the temporary file, so ServerShareFile can move
                // it.
                exAgent.Close();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return tempName;
        }
        #endregion
    }
}
