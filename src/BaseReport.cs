/*
 * Abstract base for Excel reports: a subclass writes the file in WriteExcelReport from the source
 * DataSet, the Excel agent and the path fields, which both constructors leave unset. year and
 * month are unpadded text taken when the instance is created, so January gives "1".
 */
namespace WPFExcelReport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;

    #region EXCEL报表基础
    /// <summary>
    /// EXCEL报表的基础
    /// </summary>
    public abstract class BaseReport
    {
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;
        public string Root;
        public string Standard;
        public string TemplatePath;
        public string destfolder;
        public string filename;
        public string year = DateTime.Now.Year.ToString();
        public string month = DateTime.Now.Month.ToString();

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// 准备目录(没有时建立), 返回其路径
        /// </summary>
        public string SetFolder(string root, string name)
        {
            string folder = Path.Combine(root, name);
            // CreateDirectory also makes missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// 生成EXCEL报表
        /// </summary>
        public abstract void WriteExcelReport(string fileType);
    }
    #endregion
}
