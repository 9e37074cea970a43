/*
 * Loads the order-position rows for the statistics screen from Oracle through the service proxy
 * and makes their text columns readable. BuildVELMERENData is the entry point. It calls GetVK02,
 * which reads the filter row, builds one SQL statement with the filters embedded as literals, runs
 * it through Connect2Proxy, names the result table "WASTAMM", and then re-decodes the Chinese text
 * columns row by row. Errors are logged and not rethrown, so callers always receive a data set,
 * which may be empty.
 */
namespace WPFExcelReport
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Data;
	using System.Data.OracleClient;
	using ReflectionStudio.Core.Events;

	#region 数据逻辑层
	/// <summary>
	/// Description of VELMERENData.
	/// </summary>
	public class VELMERENData : BaseFunction
	{
		public VELMERENData()
		{
		}

		public VELMERENData(Dictionary<string, object> DicGlobalPara) :
            base (DicGlobalPara)
		{
		} 

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, O'K
		/// becomes O''K.
		/// </summary>
		private static string SqlText(string value)
		{
			return value.Replace("'", "''");
		}

		#region 查询界面主数据
		/// <summary>
		/// 查询基本信息数据
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetVK02(DataRow dwUI)
		{
			// Returns a new data set holding one "WASTAMM" table with one row per matching order
			// position, ordered by order number and then item. The filters come from the row built
			// on the screen.
			DataSet dsResult;
			DataSet dsSourceTemp = new DataSet();
			string tableName = "WASTAMM";

			// Text filters are trimmed and quote-escaped, because they are concatenated into
			// quoted literals further down.
			string POSTYPE = SqlText(dwUI["POSTYPE"].ToString().Trim());
			string KRS = SqlText(dwUI["KRS"].ToString().Trim());
			string LFD = SqlText(dwUI["LFD"].ToString().Trim());
			string CUPO = SqlText(dwUI["CUPO"].ToString().Trim());
			// Every non-digit is stripped from the date bounds, because they are compared as
			// unquoted numbers. A bound such as "2024-01-31" becomes 20240131, whatever format the
			// picker produced.
			string FROMDNDATE = Regex.Replace(dwUI["FROMDNDATE"].ToString().Trim(), "[^0-9]", "");
			string ENDDNDATE = Regex.Replace(dwUI["ENDDNDATE"].ToString().Trim(), "[^0-9]", "");
            try
            {
                // A fresh command is created on each call, so the text of a previous query never
                // carries over.
                orlReadCommand = OracleDB.CreateCommand();

                // Joins each order position to its article, colour, customer, clerk and optional
                // customer-article rows. A1 supplies the order-level address name (position '000')
                // and A2 the position-level one; PAYCU prefers A2, then A1, then the customer
                // name. A3 collects remark text per order and item, with the item taken from the
                // text before the first period, and REFERENCES prefers it over the position's own
                // field. QTY, PRICS and VALIDWID are rescaled. MQTY sums truncated quantities per
                // order and colour. DA sorts the delivery day: 10 or less is EARLY, more than 20
                // is LAST, blank is empty, and anything else is MID. Each sentinel filter value
                // switches off its own condition.
                orlReadCommand.CommandText = @"SELECT A.VKPAUFKRS||'-'||TO_NUMBER(A.VKPAUFLFD) AS ORDERNO,TO_NUMBER(A.VKPAUFPOS) AS ITEM,
  A.VKPNEUBEN,A.VKPNEUDAT,TO_NUMBER(A.VKPKUNDNR) AS BRANDCU,A.VKPSACHBE,TRIM(H.HRNNAME) AS SCHB,
  A.VKPPOSTYP,A.VKPKOLL,TRIM(A.VKPART) AS VKPART,TRIM(A.VKPFARBE) AS VKPFARBE,A.VKPMENGE1*0.01 AS QTY,VKPMEEH,
  SUM(TRUNC(A.VKPMENGE1*0.01*VKPMEEHFKT*0.000001))OVER(PARTITION BY A.VKPAUFKRS,A.VKPAUFLFD,A.VKPFARBE) AS MQTY,
  A.VKPPREIS*0.001 AS PRICS,A.VKPPREH,A.VKPWUTERM,A.VKPLIEFTERM,A.VKPKKOLL,
  NVL(A3.REMARK,A.VKPZUSATZ) AS REFERENCES,A.VKPKDKOMM,A.VKPWAEHRSL,
  B.VAAARTGRP AS ARTGRP,(select substr(sddaten,2,20)
  from sddat where sdsa = '0178' and substr(sdkey,24,1)='V'
  and substr(sddaten,1,1)='A' and substr(sdkey,3,3) = B.VAAARTGRP ) as ARTNAME,
  VAAALTERNAT AS STR,(select substr(sddaten,52,10)
  from sddat where sdsa = '0734' and substr(sddaten,1,1)='A'
  and substr(sdkey,3,1) = VAAALTERNAT ) as STRNAME,
  VAABRTVON*0.01 AS VALIDWID,nvl((SELECT MAX(TRIM(T2.TXTKTEXT)) AS YARN
  from txtind T1,TXTKON T2 where T1.txtitxtart = 'VAD'
  AND T1.TXTIMANDANT = T2.TXTKMANDANT AND T1.TXTIPIND = T2.TXTKPIND
  AND A.VKPKOLL || TRIM(A.VKPART) = TRIM(T1.TXTISIND)),B.VAABEZ) AS DESCR,
  to_number(DECODE(vaagesant1,'0','',vaagesant1))||trim(VAAGESBEZ1)
  ||to_number(DECODE(vaagesant2,0,'',vaagesant2))||TRIM(VAAGESBEZ2)
  ||to_number(DECODE(vaagesant3,0,'',vaagesant3))||TRIM(VAAGESBEZ3)
  ||to_number(DECODE(vaagesant4,0,'',vaagesant4))||TRIM(VAAGESBEZ4)
  ||to_number(DECODE(vaagesant5,0,'',vaagesant5))||TRIM(VAAGESBEZ5) as COMPOSITION,
   NVL(TRIM(D.KDKNAME),trim(D.KDKUNDNA)) as KUNDNA,TRIM(D.KDNAME1) AS BRANDNAME,
  TRIM(NVL(NVL(A2.KDANAME1,A1.KDANAME1),D.KDKNAME)) PAYCU,
  C.VAFBESCHICH,(select substr(sddaten,2,20)
  from sddat where sdsa = '0275' and substr(sddaten,1,1)='A' 
  and substr(sdkey,3,3) = SUBSTR(C.VAFBESCHICH,1,3) ) as FINISHING,
SUBSTR(A.VKPLIEFTERM,5,2) as mon,SUBSTR(A.VKPLIEFTERM,7,2) as dd,
  (CASE WHEN SUBSTR(A.VKPLIEFTERM,7,2)<=10 THEN 'EARLY'
 WHEN SUBSTR(A.VKPLIEFTERM,7,2)>20 THEN 'LAST'
WHEN TRIM(SUBSTR(A.VKPLIEFTERM,7,2)) IS NULL THEN '' ELSE 'MID' END )as DA,
  (SELECT max(REPLACE(REPLACE(TXTKTEXT,'½»»õ·¶Î§:',''),'¡£',''))
  FROM TXTIND X,TXTKON Y WHERE X.TXTIMANDANT = Y.TXTKMANDANT 
  AND X.TXTITXTART = 'VKT' AND X.TXTIPIND = Y.TXTKPIND
  AND X.TXTISIND LIKE '%000LIEF%' AND Y.TXTKTEXT LIKE '½»»õ·¶Î§:%'
  AND SUBSTR(X.TXTISIND,1,8) = A.VKPAUFKRS||A.VKPAUFLFD) AS DELNOTE,
  trim(I.vakbkdartnr) AS KDART,trim(I.vakbkdartbez) AS KDARTBEZ,trim(I.vakbkdfarbnr) AS KDARTCOLOR
  FROM VKPOS A,VAART B,VAFARBEN C,KDSTAMM D,HRSTAMM H,VAKDBEZ I,
  (SELECT A.VKAMANDANT,A.VKASA,A.VKAAUFKRS,A.VKAAUFLFD,B.KDANAME1 
  FROM VKADR A,KUNDADR B
WHERE A.VKAMANDANT = B.KDAMANDANT AND A.VKAKUNDNR3 = B.KDAKUNDNR 
AND A.VKAADRSL3 = B.KDAADRSL AND A.VKAAUFPOS='000') A1,
  (SELECT A.VKAMANDANT,A.VKASA,A.VKAAUFKRS,A.VKAAUFLFD,A.VKAAUFPOS,B.KDANAME1 
  FROM VKADR A,KUNDADR B
WHERE A.VKAMANDANT = B.KDAMANDANT AND A.VKAKUNDNR3 = B.KDAKUNDNR 
AND A.VKAADRSL3 = B.KDAADRSL AND A.VKAAUFPOS >'000') A2,
  (SELECT DISTINCT TRIM(SUBSTR(A.TXTISIND,1,8)) AS ORDERNO,
  LPAD(SUBSTR(TXTKTEXT,1,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)-1),3,'0') AS ITEM,
  STRAGG(TRIM(SUBSTR(TXTKTEXT,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)+1)))
  OVER(PARTITION BY SUBSTR(TXTKTEXT,1,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)-1),
  SUBSTR(A.TXTISIND,1,8)) AS REMARK
  FROM TXTIND A,TXTKON B WHERE A.TXTIMANDANT = B.TXTKMANDANT
  AND TXTITXTART = 'VKT' AND A.TXTIPIND = B.TXTKPIND
  AND A.TXTISIND LIKE '%000IVVT%') A3 
WHERE A.VKPSA <> 'AJ' AND A.VKPAUFART = 'NA'
  AND A.VKPMANDANT = B.VAAMANDANT AND A.VKPKOLL = B.VAAKOLL 
  AND A.VKPART = B.VAAART AND A.VKPMANDANT = C.VAFMANDANT 
  AND A.VKPKOLL = C.VAFKOLL AND A.VKPART = C.VAFART AND A.VKPFARBE = C.VAFFARBE 
  AND A.VKPMANDANT = D.KDMANDANT AND A.VKPKUNDNR = D.KDKUNDNR 
  AND A.VKPMANDANT = H.HRMANDANT AND A.VKPSACHBE = H.HRBENID 
  AND A.VKPMANDANT = I.VAKBMANDANT(+) AND A.VKPKOLL = I.VAKBKOLL(+) 
  AND A.VKPART = I.VAKBART(+) AND A.VKPKUNDNR = I.VAKBKUNDNR(+) AND A.VKPFARBE = I.VAKBFARBE(+) 
  AND A.VKPMANDANT = A1.VKAMANDANT(+) AND A.VKPSA = A1.VKASA(+) 
  AND A.VKPAUFKRS = A1.VKAAUFKRS(+) AND A.VKPAUFLFD = A1.VKAAUFLFD(+) 
  AND A.VKPMANDANT = A2.VKAMANDANT(+) AND A.VKPSA = A2.VKASA(+) 
  AND A.VKPAUFKRS = A2.VKAAUFKRS(+) AND A.VKPAUFLFD = A2.VKAAUFLFD(+) 
  AND A.VKPAUFPOS = A2.VKAAUFPOS(+) 
  AND A.VKPAUFKRS||A.VKPAUFLFD = A3.ORDERNO(+) 
  AND A.VKPAUFPOS = A3.ITEM(+) " +
  " AND (A.VKPPOSTYP like '" + POSTYPE + "%' OR '" + POSTYPE + "' = 'AAA' ) " +
  " AND (A.VKPAUFKRS = '" + KRS + "' OR '" + KRS + "' = 'AA' ) " +
  " AND (A.VKPAUFLFD = '" + LFD + "' OR '" + LFD + "' = '000000' ) " +
  " AND (trim(A.VKPKDKOMM) = '" + CUPO + "' OR '" + CUPO + "' = 'AAAAAAAAAAAAAAA' ) " +
  " AND (A.VKPLIEFTERM >= " + FROMDNDATE + " AND  A.VKPLIEFTERM <= " + ENDDNDATE + ")" + 
  " ORDER BY 1,2 " + 
  " ";
                    // The statement runs through the base class's proxy call, not directly on
                    // OracleDB.
                    dsResult = Connect2Proxy(this.orlReadCommand);

                // A call that returns no table skips renaming and decoding, and an empty set goes
                // back to the caller.
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = tableName;
                    byte[] convertByteArray;
                    string gb2312String;
                    foreach (DataRow dw in dsResult.Tables[tableName].Rows)
                    {
                        // The service returns these columns as single-byte characters that hold
                        // GB2312 bytes. Encoding them as ISO-8859-1 gets back the original bytes,
                        // one per character, which are then decoded as GB2312. A null value
                        // becomes an empty string, and every value is trimmed.
                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["SCHB"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["SCHB"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["REFERENCES"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["REFERENCES"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["ARTNAME"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["ARTNAME"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["STRNAME"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["STRNAME"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["DESCR"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["DESCR"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["KUNDNA"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["KUNDNA"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["BRANDNAME"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["BRANDNAME"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["PAYCU"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["PAYCU"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["FINISHING"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["FINISHING"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["KDART"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["KDART"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["KDARTBEZ"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["KDARTBEZ"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["KDARTCOLOR"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["KDARTCOLOR"] = gb2312String;

                        convertByteArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["DELNOTE"].ToString().Trim());
                        gb2312String = Encoding.GetEncoding("gb2312").GetString(convertByteArray);
                        dw["DELNOTE"] = gb2312String;

                        // Replaces the English period codes from the SQL CASE with Chinese labels
                        // for display. An empty or any other value is kept as it is.
                        gb2312String = dw["DA"].ToString().Trim();
                        if (gb2312String == "EARLY") {gb2312String = "上旬";}
                        if (gb2312String == "MID") {gb2312String = "中旬";}
                        if (gb2312String == "LAST") { gb2312String = "下旬"; }
                        dw["DA"] = gb2312String;
					}
				}

                // The result is merged into a new set, so the caller gets its own copy. If an
                // exception occurs before this point, that set stays empty.
                dsSourceTemp.Merge(dsResult);
            }
			catch (System.Exception ex)
			{
                Tracer.Error(ex.StackTrace, ex);
			}

			// Returns the empty set on failure, because the exception was only logged.
			return dsSourceTemp;
		}

		#endregion            

		#region 取订单统计数据
		/// <summary>
		/// 取订单统计数据
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet BuildVELMERENData(DataRow dwUI)
		{
			// Entry point used by the screen, which passes the filter row straight through to
			// GetVK02.
			DataSet dsSourceTemp = new DataSet();
			DataSet dsResultTemp = new DataSet();

			try
			{
				// A failure here is logged, and the caller still receives an empty data set.
				dsResultTemp = GetVK02(dwUI);
				dsSourceTemp.Merge(dsResultTemp);
			}
			catch (System.Exception ex)
			{
                Tracer.Error(ex.StackTrace, ex);
			}
			return dsSourceTemp;
		}
		#endregion
	}
	#endregion
}
