/*
 * Reads, soft-deletes and saves staff records in C_USER together with their T_ACCOUNT login rows,
 * and bulk-imports staff and their 三种人 role grants from Excel or a DataTable. The hand-built SQL
 * methods (ResourceData, SetResourceDeleteSign, SaveResource and the existence checks) pass every
 * caller value through SqlText and report failure as non-empty strInfo text. The Excel path reads
 * a reference sheet into name-to-code lists and validates the people sheet against them. It then
 * calls SaveUser_Info and SaveThreeUserWithPE_TypeAndRole for each row, and the latter calls
 * SaveToLK_SD_RO. SaveExcelUsers and SaveUser_Info return an empty string on success and stop at
 * the first message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BrateRex.Qx.Extensions;
using Aspose.Cells;
using System.Collections;
using BrateRex.Qx.Sys.BLL;
using BrateRex.Qx.ORM.OpenAccess;
using BrateRex.Qx.Module.Common.Service;
using BrateRex.Qx.Module.Common.Domain;
using BrateRex.Qx.Resource.Service;
using BrateRex.Qx.Security.BLL;
using BrateRex.Qx.Together;
using BrateRex.Qx.Resource.Domain;
using BrateRex.Qx.Permit.Serivce;
using BrateRex.Qx.Permit.Domain;
namespace BrateRex.Qx.Resource.HelperInfo
{
    /// <summary>
    /// Each instance owns its own service objects and the Person value, so a caller sets Person on
    /// the same instance before calling SetResourceDeleteSign or DeleteResource.
    /// </summary>
    public class SafetyResource
    {
        /// <summary>
        /// The service objects are created once per instance and shared by SaveUser_Info,
        /// SaveToLK_SD_RO and SaveExcelUsers. The LK_US_ZY and LK_US_ST services are used to delete
        /// a person's links and add them again.
        /// </summary>
        C_USER_Service _C_USER_Service = new C_USER_Service();
        T_ACCOUNTBLL _T_ACCOUNTBLL = new T_ACCOUNTBLL();
        T_ACCOUNT_GROUPBLL _T_ACCOUNT_GROUPBLL = new T_ACCOUNT_GROUPBLL();
        /// <summary>
        /// LK_SD_RO links a 三种人 role to a 票种. LK_US_SD_RO links a person to one such link by its
        /// SD_RO_RE_ID. SaveToLK_SD_RO reads and writes both tables through these two fields.
        /// </summary>
        LK_SD_RO_Service _LK_SD_RO_Service = new LK_SD_RO_Service();
        LU_SD_RO_Service _LU_SD_RO_Service = new LU_SD_RO_Service();
        LK_US_SD_RO_Service _LK_US_SD_RO_Service = new LK_US_SD_RO_Service();

        LK_US_ZY_Service _LK_US_ZY_Service = new LK_US_ZY_Service();
        LK_US_ST_Service _LK_US_ST_Service = new LK_US_ST_Service();
        /// <summary>
        /// Supplies the new SD_RO_RE_ID when SaveToLK_SD_RO has to create a role/票种 link row.
        /// </summary>
        S_AutoCode _S_AutoCode = SC<S_AutoCode>.I;

        /// <summary>
        /// Code of the operator doing a delete. SetResourceDeleteSign writes it into DELETEID, so
        /// it must be set through Person first; otherwise the initial value is stored.
        /// </summary>
        string strPerson = "";               //人员编号变量
        /// <summary>
        /// Read once when the instance is built. Every DBHelper query in this class that takes a
        /// connection string uses this value.
        /// </summary>
        string strCon = DBHelper.ConnectString; //取得数据库连接字符串
        /// <summary>
        /// 姓名
        /// </summary>
        public string Person
        {
            get
            {
                return strPerson;
            }
            set
            {
                strPerson = value;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private static string SqlText(string strValue)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example O'Neil becomes O''Neil. A null is returned unchanged, and string
            // concatenation then adds nothing for it.
            return strValue == null ? strValue : strValue.Replace("'", "''");
        }

        /// <summary>
        /// 从数据库中读取指定人员的资源信息返回到数据集
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <param name="dstData"></param>
        /// <param name="strTableName"></param>
        /// <param name="strInfo"></param>
        /// <returns></returns>
        public bool ResourceData(string strResourceNo, ref System.Data.DataSet dstData,
            string strTableName, ref string strInfo)
        {
            // The title, specialty and role tables are joined with left joins. A person whose
            // title, specialty or role code has no match still returns one row, with nulls in
            // those columns.
            string strSql = " select c.us_code,c.us_name,l.us_ti_description,z.lu_desc,r.pe_ro_de,c.us_memo  from C_User C";
            strSql += " left join LU_US_TITLE L on C.US_TITLE=L.US_TI_CODE";
            strSql += " left join lu_sa_zy z on c.us_pezy_id=z.lu_code";
            strSql += " left join  lu_pe_ro  r on c.us_perole_id=r.pe_ro_id";
       		// Only rows that are not soft-deleted are read, and the code must match exactly.
       		strSql+=" where DELETEFLAG=0 and us_code='"+ SqlText(strResourceNo) +"'";
           
            // DBHelper returns an error text. The code treats an empty string as success, with the
            // rows placed in dstData under strTableName.
            strInfo = DBHelper.QueryToDataSet(strCon, strSql, dstData, strTableName);            
            if (strInfo == "") return true; else return false;
        }
        /// <summary>
        /// 判断指定人员是否在工单中相关联
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <returns> 2  查询失败
        ///           1  在工单中相关联
        ///           0  不在工单中相关联
        ///</returns>
        public int ResourceRelatedWorkOrder(string strResourceNo,ref String strInfo)
        {
            // Counts LK_WK_MP rows whose WK_MP_ID equals the given code and that are not
            // soft-deleted.
            string strSql = "SELECT LK_WK_MP.WK_MP_ID FROM LK_WK_MP ";
            strSql = strSql + "WHERE LK_WK_MP.WK_MP_ID = '" + SqlText(strResourceNo) + "' AND DELETEFLAG = 0";            
            DataSet dsData = new DataSet();
            strInfo = DBHelper.QueryToDataSet(strCon, strSql, dsData);           

            // Returns 2 when the query reported an error, with the message left in strInfo.
            // Otherwise the row count decides: 1 for any match, 0 for none.
            if (strInfo == "")
            {
                if (dsData.Tables[0].Rows.Count > 0)
                    return 1;
                else
                    return 0;
            }
            else
                return 2;
        }
        /// <summary>
        /// 设置删除标记
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <param name="bDelete"></param> 
        /// <param name="strInfo">返回处理是否成功的信息</param>
        /// <returns></returns>
        public bool SetResourceDeleteSign(string strResourceNo, bool bDelete, ref string strInfo)
        {
            // Records who did the change and when. DELETEID gets the Person value and DELETEDATE
            // gets the database's current time.
            string strSql = "UPDATE C_USER SET DELETEID = '" + SqlText(strPerson) + "', ";
            // GETDATE() is used when DBHelper.IsSQLServer is true; otherwise the sysdate form is
            // written into the statement.
            strSql += DBHelper.IsSQLServer ? "DELETEDATE =GETDATE(), " : "DELETEDATE =sysdate, ";
            // DELETEFLAG and DISABLED always move together here. A restore with bDelete false
            // therefore re-enables the person as well as undeleting them.
            if (bDelete)
                strSql += "DELETEFLAG = 1,DISABLED=1";
            else
                strSql += "DELETEFLAG = 0,DISABLED=0";
            strSql = strSql + " WHERE US_CODE= '" + SqlText(strResourceNo) + "'";            
            strInfo = DBHelper.UpdataToDatabase(strSql);
            // Success means only that the update reported no error text in strInfo.
            if (strInfo == "") return true; else return false;
        }
        /// <summary>
        /// 删除该资源的信息(设置删除标记)
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <param name="strInfo"></param>
        /// <returns></returns>
        public bool DeleteResource(string strResourceNo, ref string strInfo)
        {
            // This is a soft delete: the row stays in C_USER with DELETEFLAG=1 and DISABLED=1, and
            // SetResourceDeleteSign with false can restore it.
            return SetResourceDeleteSign(strResourceNo, true, ref strInfo);
        }

        /// <summary>
        /// 根据用户名判断指定人员是否存在
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <returns></returns>
        private int EmployeeIsExist(string strResourceNo, ref string strInfo)
        {
            // There is no DELETEFLAG filter here, so a soft-deleted person still counts as
            // existing. SaveResource therefore updates such a row rather than inserting a second
            // row with the same code.
            string strSql = " select * from c_user where us_code='"+ SqlText(strResourceNo) +"'";
            DataSet dsData = new DataSet();
            strInfo = DBHelper.QueryToDataSet(strCon, strSql, dsData);
            // Returns 2 on a query error, 1 when at least one row matches and 0 otherwise.
            // SaveResource stops on 2 and keeps the error text in strInfo.
            if (strInfo == "")
            {
                if (dsData.Tables[0].Rows.Count > 0)
                    return 1;
                else
                    return 0;
            }
            else//出错返回2
                return 2;
        }

        /// <summary>
        /// 根据用户名判断指定人员是否存在
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <returns></returns>
        public string UserIsExist(string strResourceNo)
        {
            // Unlike EmployeeIsExist, soft-deleted rows are excluded here.
            string strSql = " select * from c_user where deleteflag=0 and us_code='" + SqlText(strResourceNo) + "'";
            DataSet dsData = new DataSet();
            DBHelper.QueryToDataSet(strCon, strSql, dsData);//根据报错情况进行返回，这里不做验证
            string strRetuen = "";
            // The return codes are reversed compared with the int checks. "0" means an active
            // person exists and "1" means none. For example, a code whose only row has
            // DELETEFLAG=1 yields "1".
            if (dsData.Tables[0].Rows.Count > 0)
                strRetuen = "0";
            else//不存在返回1
                strRetuen = "1";

            return strRetuen;
        }

        /// <summary>
        /// 检查登陆人是否存在
        /// </summary>
        /// <param name="strAccount"></param>
        /// <returns></returns>
        private int AccoutIsExist(string strAccount,ref string strInfo)
        {
            // Account names are matched exactly in T_ACCOUNT. The result uses the same 0/1/2
            // scheme as EmployeeIsExist.
            string strSql = "SELECT * FROM T_ACCOUNT WHERE ACCOUNT_NAME='" + SqlText(strAccount) + "'";
            DataSet dsData = new DataSet();
            strInfo = DBHelper.QueryToDataSet(strCon, strSql, dsData);
            if (strInfo == "")
            {
                if (dsData.Tables[0].Rows.Count > 0)
                    return 1;
                else//不存在返回0
                    return 0;
            }
            else
                return 2;
        }

        #region 检查登陆别名是否存在
        /// <summary>
        /// 检查登陆别名是否存在  返回0为正常 为1则为别名存在
        /// </summary>
        /// <param name="strALIAS"></param>
        /// <returns></returns>
        private int AliasIsExist(string strALIAS, string strName)
        {
            // Returns 1 when any account other than strName already uses this alias, and 0
            // otherwise. The account that already owns the alias may keep it.
            int number = 0;
            T_ACCOUNT_Service serce = new T_ACCOUNT_Service();
            // OrdinalIgnoreCase treats "Abc" and "ABC" as the same alias, so aliases that differ
            // only in case count as taken.
            IList<T_ACCOUNT> list = serce.GetList(o => o.ACCOUNT_ALIAS.Equals(strALIAS, StringComparison.OrdinalIgnoreCase));
            if (list == null)
                return number;
            if (list.Count() < 1)
                return number;
            else
            {
                // Example: if accounts E01 and E02 both hold the alias and we check for E01, E02
                // is found and the result is 1. If only E01 holds it, the result stays 0.
                foreach (var item in list)
                {
                    if (item.ACCOUNT_NAME != strName)
                        number = 1;
                }
                return number;
            }
        }
        #endregion
        /// <summary>
        /// 保存当前人信息
        /// </summary>
        /// <param name="strResourceNo"></param>
        /// <param name="slData"></param>
        /// <param name="strInfo"></param>
        /// <param name="DefaultPWD"></param>
        /// <returns></returns>
        public bool SaveResource(string strResourceNo, SortedList slData, ref string strInfo, string DefaultPWD)
        {
            // Only an exactly empty code is rejected here; any other value goes on to the
            // existence lookup.
            if (strResourceNo == "")
            {
                strInfo = "员工编号不能为空 ！";
                return false;
            }
            else
            {
                T_ACCOUNT_Service AcctSev = new T_ACCOUNT_Service();
                // A key missing from the non-generic SortedList reads as null and becomes an empty
                // string. The caller may therefore leave out any field, which is then written as
                // an empty value.
                string strName = slData["EMPLOYEE_NAME"] == null ? string.Empty : slData["EMPLOYEE_NAME"].ToString();//人员姓名
                string strDescription = slData["EMPLOYEE_DESCRIPTION"] == null ? string.Empty : slData["EMPLOYEE_DESCRIPTION"].ToString();
                string strZY = slData["ZY"] == null ? string.Empty : slData["ZY"].ToString();//专业编号
                string strTitle = slData["JOB_TITLE"] == null ? string.Empty : slData["JOB_TITLE"].ToString();
                string strAccount = slData["ACCOUNT_NAME"] == null ? string.Empty : slData["ACCOUNT_NAME"].ToString();
                string strCompany = slData["Company"] == null ? string.Empty : slData["Company"].ToString();//公司

                //三种人信息
                string strRole = slData["strRole"] == null ? string.Empty : slData["strRole"].ToString();
                string strBzId = slData["US_TM_ID"] == null ? string.Empty : slData["US_TM_ID"].ToString();//班组ID
                string strBzName = slData["US_TM_NM"] == null ? string.Empty : slData["US_TM_NM"].ToString();//班组名称

                //部署部门、岗位、权限相关
                string strUS_TEL = slData["US_TEL"] == null ? string.Empty : slData["US_TEL"].ToString();//联系方式
                string strUS_DH = slData["DH_BH"] == null ? string.Empty : slData["DH_BH"].ToString();//动火证编号
                string strUS_GK = slData["GK_BH"] == null ? string.Empty : slData["GK_BH"].ToString();//高空证编号
                string strUS_DG = slData["DG_BH"] == null ? string.Empty : slData["DG_BH"].ToString();//电工证编号
                string strUS_DEPARTID = slData["DEPARTID"] == null ? string.Empty : slData["DEPARTID"].ToString();//部门ID
                string strUS_DEPARTNM = slData["DEPANM"] == null ? string.Empty : slData["DEPANM"].ToString();//部门名称

                // The alias is not stored in C_USER. It goes to the T_ACCOUNT row, and only after
                // AliasIsExist confirms no other account uses it.
                string strUS_ALIAS = slData["ALIAS"] == null ? string.Empty : slData["ALIAS"].ToString();//登陆别名
                //是否外委单位由界面上输入
                string strUS_WAIW = slData["Waiw"] == null ? string.Empty : slData["Waiw"].ToString();//是否外委单位

                #region 人员是否禁用
                string strUS_DISABLED = slData["Disable"] == null ? string.Empty : slData["Disable"].ToString();//是否被禁用
                #endregion

                string strUS_IFTEMP = slData["IFITMP"] == null ? string.Empty : slData["IFITMP"].ToString();//是否临时工
                string strUS_IDCARD = slData["IdCards"] == null ? string.Empty : slData["IdCards"].ToString();//身份证
                string strUS_AT_ID = slData["ZKT_ID"] == null ? string.Empty : slData["ZKT_ID"].ToString();//正考核编号

                string strUS_ANNUALDISPATCH = slData["AnnualDispatch"] == null ? string.Empty : slData["AnnualDispatch"].ToString();//是否为年度发文人员
                #region 人员登陆指纹机编号和备用指纹机编号信息
                // The two fingerprint numbers are likewise stored on the T_ACCOUNT row, not in
                // C_USER.
                string strUS_ACCT_FIN = slData["ACCOUNT_FINGERPRINT"] == null ? string.Empty : slData["ACCOUNT_FINGERPRINT"].ToString();//指纹机编号
                string strUS_ACCT_FINB = slData["ACCOUNT_FINGERBAK"] == null ? string.Empty : slData["ACCOUNT_FINGERBAK"].ToString();//备用指纹机编号
                #endregion

                string strUS_PHOTO = slData["US_PHOTO"] == null ? string.Empty : slData["US_PHOTO"].ToString();//是否需要照片

                string strUS_CKPWD = slData["US_CKPWD"] == null ? string.Empty : slData["US_CKPWD"].ToString();

                #region 是否补录单方面记录剩余时间字段处理
                string strUS_RE_ST = slData["RE_SU_ST"] == null ? string.Empty : slData["RE_SU_ST"].ToString();//是否补录操作环节限制时间
                #endregion

                #region 登陆账号的到期时间处理
                // Parsed with Convert.ToDateTime only when it is non-empty. Text it cannot parse
                // throws, and this method has no try block to catch it.
                string strLoginExpiryDate = slData["ACCOUNT_EXPIRYDATE"] == null ? string.Empty : slData["ACCOUNT_EXPIRYDATE"].ToString();

                #endregion

                //人员信息
                string sqlstr = "";
                int iResult = 2;
                
                //判断该记录是否已存在
                iResult = EmployeeIsExist(strResourceNo, ref strInfo);
                if (iResult == 2)
                    return false;

                else
                {
                    if (iResult == 1)
                    {
                        // The update rewrites every editable column from slData, so a key the
                        // caller leaves out clears that column to an empty string. us_sex is
                        // always set to null, and DELETEFLAG is not changed by this statement.
                        sqlstr = "update c_user set";
                        sqlstr = sqlstr + " us_code='" + SqlText(strResourceNo) + "',us_name='" + SqlText(strName) + "',us_title='" + SqlText(strTitle) + "',us_sex=null,us_company='" + SqlText(strCompany) + "',";
                        // us_account is kept equal to the person code. That code is also the
                        // ACCOUNT_NAME used by the T_ACCOUNT lookup below.
                        sqlstr = sqlstr + " us_account='" + SqlText(strResourceNo) + "',";
                        sqlstr = sqlstr + " us_memo='" + SqlText(strDescription) + "',US_TEL='"+ SqlText(strUS_TEL) +"',";
                        sqlstr = sqlstr + " us_perole_id='" + SqlText(strRole) + "',us_pezy_id='" + SqlText(strZY) + "',US_TM_ID='" + SqlText(strBzId) + "',US_TM_NM='" + SqlText(strBzName) + "',US_DH_BH='" + SqlText(strUS_DH)
                            + "',US_GK_BH='" + SqlText(strUS_GK) + "',US_DG_BH='" + SqlText(strUS_DG) + "',US_DEPARTID='" + SqlText(strUS_DEPARTID) + "',US_DE_NM='" + SqlText(strUS_DEPARTNM) + "',US_WAIW='" + SqlText(strUS_WAIW)
                            + "',DISABLED='" + SqlText(strUS_DISABLED) +"',US_IFTEMP='"+ SqlText(strUS_IFTEMP) +"',US_ANNUALDISPATCH='" + SqlText(strUS_ANNUALDISPATCH) + "',US_PHOTO='" + SqlText(strUS_PHOTO)
                            + "',US_CKPWD='" + SqlText(strUS_CKPWD) + "',RE_SU_ST='" + SqlText(strUS_RE_ST) + "',VU_IDCARDS='" + SqlText(strUS_IDCARD) + "',US_AT_ID='" + SqlText(strUS_AT_ID) + "'";
                        sqlstr = sqlstr + " where us_code = '" + SqlText(strResourceNo) + "'";
                        strInfo = DBHelper.UpdataToDatabase(sqlstr);
                        
                        // Only an existing account is changed. When the person has no account, the
                        // update path does not create one.
                        T_ACCOUNT accObj = AcctSev.GetOne(o => o.ACCOUNT_NAME == strResourceNo);
                        if (accObj != null)
                        {
                            if (AliasIsExist(strUS_ALIAS, strResourceNo) == 1)
                            {
                                strInfo = "员工登录别名已存在！";
                                return false;
                            }
                            accObj.ACCOUNT_ALIAS = strUS_ALIAS;
                            accObj.ACCOUNT_FINGERPRINT = strUS_ACCT_FIN;
                            accObj.ACCOUNT_FINGERBAK = strUS_ACCT_FINB;

                            // An empty expiry leaves the stored ACCOUNT_EXPIRYDATE as it was,
                            // instead of clearing it.
                            if (!string.IsNullOrEmpty(strLoginExpiryDate))
                            {
                                accObj.ACCOUNT_EXPIRYDATE = Convert.ToDateTime(strLoginExpiryDate);
                            }
                            AcctSev.Update(accObj, true);
                        }
                        
                    }
                    else
                    {
                        // On insert the alias is checked before any row is written, so a taken
                        // alias leaves C_USER and T_ACCOUNT unchanged.
                        if (AliasIsExist(strUS_ALIAS, strResourceNo) == 1)
                        {
                            strInfo = "员工登录别名已存在！";
                            return false;
                        }
                        // Columns the form does not supply get fixed first values. us_sex, us_fax,
                        // us_mobile and us_signimg are null; us_email is '无'; us_expert,
                        // us_ifupdate, us_section and deleteflag are 0; us_raisedate is the
                        // database time.
                        sqlstr = " insert into c_user(";
                        sqlstr += " us_code,us_name,us_title,us_sex,us_company,us_tel,us_fax,us_mobile,";
                        sqlstr += " us_email,us_account,us_expert,us_ifupdate,us_signimg,us_section,";
                        sqlstr += " us_raisedate,deleteflag,us_perole_id,us_pezy_id,US_TM_ID,US_TM_NM,us_memo,US_DH_BH,US_GK_BH,US_DG_BH,US_DEPARTID,US_DE_NM,US_WAIW,DISABLED,US_IFTEMP,US_ANNUALDISPATCH,US_PHOTO,US_CKPWD,RE_SU_ST,VU_IDCARDS,US_AT_ID)";
                        sqlstr += " VALUES (";
                        sqlstr = sqlstr + " '" + SqlText(strResourceNo) + "','" + SqlText(strName) + "','" + SqlText(strTitle) + "',";
                        sqlstr = sqlstr + " null,'" + SqlText(strCompany) + "','" + SqlText(strUS_TEL) + "',null,null,'无','" + SqlText(strResourceNo) + "',";
                        // Uses the same GETDATE()/sysdate switch on DBHelper.IsSQLServer as
                        // SetResourceDeleteSign.
                        sqlstr = sqlstr + " 0,0,null,0," + (DBHelper.IsSQLServer ? "GETDATE()" : "sysdate") + ",0,'" + SqlText(strRole) + "','" + SqlText(strZY) + "','" + SqlText(strBzId) + "','" + SqlText(strBzName) + "','" + SqlText(strDescription) + "','" + SqlText(strUS_DH) + "','" + SqlText(strUS_GK) + "','" + SqlText(strUS_DG) + "','"
                            + SqlText(strUS_DEPARTID) + "','" + SqlText(strUS_DEPARTNM) + "','" + SqlText(strUS_WAIW) + "','" + SqlText(strUS_DISABLED) + "','" + SqlText(strUS_IFTEMP) + "','" + SqlText(strUS_ANNUALDISPATCH) + "','"
                            + SqlText(strUS_PHOTO) + "','" + SqlText(strUS_CKPWD) + "','" + SqlText(strUS_RE_ST) + "','" + SqlText(strUS_IDCARD) +"','" + SqlText(strUS_AT_ID) + "')";
                        strInfo = DBHelper.UpdataToDatabase(sqlstr);

                        // The new login account is named after the person code and takes the
                        // form's company, alias, optional expiry and fingerprint numbers.
                        T_ACCOUNT AccObj = new T_ACCOUNT();
                        AccObj.ACCOUNT_NAME = strResourceNo;
                        AccObj.ACCOUNT_COMPANY = strCompany;
                        
                        AccObj.ACCOUNT_ALIAS = strUS_ALIAS;
                        if (!string.IsNullOrEmpty(strLoginExpiryDate))
                        {
                            AccObj.ACCOUNT_EXPIRYDATE = Convert.ToDateTime(strLoginExpiryDate);
                        }
                        AccObj.ACCOUNT_FINGERPRINT = strUS_ACCT_FIN;
                        AccObj.ACCOUNT_FINGERBAK = strUS_ACCT_FINB;
                        SC<T_ACCOUNT_Service>.I.Add(AccObj, true);

                        //设置账号的默认密码
                        T_ACCOUNTBLL AcctBLL = new T_ACCOUNTBLL();
                        // The default password is set against the account name after the account
                        // row has been added.
                        int i = AcctBLL.UpdateUserPwd(strResourceNo, DefaultPWD);
                    }
                    // The result reflects only the c_user statement whose outcome is held in
                    // strInfo. The account and password calls do not change it.
                    if (strInfo == "") return true; else return false;
                }
            }

        }
        
        //Excel人员导入
        public string SaveExcelUsers(string filePath, string strCompanyID)
        {
            // Holds either a validation message or an exception message. An empty return means
            // every row of the people sheet was saved.
            String strMsg = string.Empty;
            try
            {
			//Aspose.Cells
                Workbook workbook = new Workbook();   
                // Sheet 0 holds one row per person. Sheet 1 holds the reference lists that give
                // codes to the names used on sheet 0.
                workbook.Open(filePath);  
                #region  读取Excel中的人员工作表  第一张工作簿
                
                Worksheet dataSheet = workbook.Worksheets[0];    
                // The sheet names are used only inside the messages returned to the user.
                string dataSheetName = dataSheet.Name;   
                Cells Cells = dataSheet.Cells;  
                // The final true makes the first row the column names, so the code below reads
                // cells by header text such as 人员编号. A sheet without a header the code reads
                // raises an exception, which the catch returns as the message.
                DataTable dt = Cells.ExportDataTableAsString(0, 0, Cells.MaxDataRow + 1, Cells.MaxDataColumn + 1, true);  
                #endregion 

                #region  读取基础工作表  第二张工作簿 (没有人员导入字段的工作簿) 读取出来的工作表中就是基础信息
                Worksheet bookSheet = workbook.Worksheets[1];  
                string bookSheetName = bookSheet.Name;  
                Cells cells = bookSheet.Cells;
                DataTable dtBook = cells.ExportDataTableAsString(0, 0, cells.MaxDataRow + 1, cells.MaxDataColumn + 1, true);  
                #endregion
                //以下 List 都是参照设置一只列表：如岗位参照列表
                IList<ObjectBaseExcel> zwlist = new List<ObjectBaseExcel>();  
                // Each list maps a reference name (Text) to its code (Value): positions,
                // departments, teams, 票种, specialties and permit locations. groupList keeps names
                // only. All of them are filled from sheet 1 before sheet 0 is checked.
                IList<ObjectBaseExcel> bmlist = new List<ObjectBaseExcel>();  
                IList<ObjectBaseExcel> bzlist = new List<ObjectBaseExcel>();      
                IList<ObjectBaseExcel> lsztlist = new List<ObjectBaseExcel>();
                IList<ObjectBaseExcel> zylist = new List<ObjectBaseExcel>();
                IList<ObjectBaseExcel> rolelist = new List<ObjectBaseExcel>();
                IList<ObjectBaseExcel> groupList = new List<ObjectBaseExcel>();
                // Reference columns are read independently of each other. One sheet row can
                // therefore carry a position, a department and a team that have nothing to do with
                // each other.
                if (dtBook != null)//如果基础信息部分存在|基础信息中记录的组织机构设置员工的职务 职称 组织
                {
                    StringBuilder strbZW = new StringBuilder();
                    StringBuilder strbZY = new StringBuilder();
                    StringBuilder strbSDRO = new StringBuilder();
                    StringBuilder strbBM = new StringBuilder();
                    StringBuilder strbBZ = new StringBuilder();
                    StringBuilder strbLSZT = new StringBuilder();
                    StringBuilder strbGW = new StringBuilder();//插工
                    //专业资质和许可地点的读取和保存逻辑
                    foreach (DataRow dr in dtBook.Rows)
                    {
                        //岗位读取和保存
                        string strZW_NM = dr["岗位"] == null ? string.Empty : dr["岗位"].ToString().Trim();//岗位名称
                        // A position with a name but no code is gathered for the message below
                        // rather than stored. A row with no position name is skipped whatever its
                        // code.
                        String strZW_BH = dr["岗位编码"] == null ? string.Empty : dr["岗位编码"].ToString().Trim();//岗位编号
                        if (!string.IsNullOrEmpty(strZW_NM))
                        {
                            if (string.IsNullOrEmpty(strZW_BH))//编号为空时将岗位名称存入未定义赋予编号的变量里 最后输出校验时给用户提示
                            {
                                strbZW.Append(strZW_NM + "，");
                            }
                            else
                            {
                                ObjectBaseExcel objZW = new ObjectBaseExcel();
                                objZW.Text = strZW_NM;
                                objZW.Value = strZW_BH;
                                zwlist.Add(objZW);
                            }
                        }

                        //专业资质读取和保存
                        string strZY = dr["专业"] == null ? string.Empty : dr["专业"].ToString().Trim();//专业名称p1-拜耳线|p2-科专业
                        if (!string.IsNullOrEmpty(strZY))
                        {
                            // Full-width commas are converted to ASCII first, so "A，B" and "A,B"
                            // both split into two names.
                            strZY = strZY.Replace("，", ",");
                            string[] groupzyArray = strZY.Split(new char[] { ',' });//专业分割
                            foreach (string strZYExcel in groupzyArray)//专业基础信息循环
                            {
                                //！注意：访问此方法的时候，如果strZYExcel传过来时后面带有一个空格。则将查询不到，例如：p1 科技专业， 这后面带空格则有问题。
                                string strZyId = Together.Helper.GetZY_IDByDesc(strZYExcel, strCompanyID);//这里会去查询数据库表线下的表LU_SA_ZY 所有记录和字段必须都是存在的，不能存在查询不到的值或NULL值

                                if (string.IsNullOrEmpty(strZyId))//编号为空时将专业名称存入未定义赋予编号的变量里 最后输出校验时给用户提示
                                {
                                    strbZY.Append(strZYExcel + "，");
                                }
                                else
                                {
                                    ObjectBaseExcel objZW = new ObjectBaseExcel();
                                    objZW.Text = strZYExcel;
                                    objZW.Value = strZyId;
                                    zylist.Add(objZW);//将截取到的字符串和名称交给Text和Value
                                }
                            }
                        }

                        //许可就读地点读取和保存
                        string strRole = dr["许可地点"] == null ? string.Empty : dr["许可地点"].ToString().Trim();//许可地点名称
                        if (!string.IsNullOrEmpty(strRole))
                        {
                            strRole = strRole.Replace("，", ",");
                            // Permit locations use the same split-and-look-up scheme as
                            // specialties, resolved against the company's role table.
                            string[] groupRarray = strRole.Split(new char[] { ',' });//地点分割
                            foreach (string strRoleExcel in groupRarray)//地点基础信息循环
                            {
                                //！注意：访问此方法的时候，如果strRoleExcel传过来时后面带有一个空格。则将查询不到，例如：p1 科技单位， 这后面带空格则有问题。
                                //这条语句 TOGETHER文件中去查询数据表LU_PE_RO里内容 需要字段LU_CODE和 PE_RO_DE存着值 因为不能传空值过去 所以需要set表 或 保存表这里必须添加值
                                string strScId = Together.Helper.GetPe_Role_IDByDesc(strRoleExcel, strCompanyID);

                                if (string.IsNullOrEmpty(strScId))//编号为空时将许可地点名称存入未定义赋予编号的变量里 最后输出校验时给用户提示
                                {
                                    strbSDRO.Append(strRoleExcel + "，");
                                }
                                else
                                {
                                    ObjectBaseExcel objRoleSc = new ObjectBaseExcel();
                                    objRoleSc.Text = strRoleExcel;
                                    objRoleSc.Value = strScId;
                                    rolelist.Add(objRoleSc);//将截取到的字符串和编号交给Text和Value
                                }
                            }
                        }

                        //部门读取和保存
                        string strFM_NM = dr["部门"] == null ? string.Empty : dr["部门"].ToString().Trim();//部门名称
                        String strFM_BH = dr["部门编码"] == null ? string.Empty : dr["部门编码"].ToString().Trim();//部门ID
                        if (!string.IsNullOrEmpty(strFM_NM))
                        {
                            // Departments and teams take their codes straight from the sheet, as
                            // positions do, with no database lookup.
                            if (string.IsNullOrEmpty(strFM_BH))
                            {
                                strbBM.Append(strFM_NM + "，");//部门名称
                            }
                            else
                            {
                                ObjectBaseExcel objBM = new ObjectBaseExcel();
                                objBM.Text = strFM_NM;//部门名称
                                objBM.Value = strFM_BH;//部门ID
                                bmlist.Add(objBM);
                            }
                        }

                        //班组读取和保存
                        string strBZ_NM = dr["班组"] == null ? string.Empty : dr["班组"].ToString().Trim();//班组名称
                        String strBZ_BH = dr["班组编码"] == null ? string.Empty : dr["班组编码"].ToString().Trim();//班组ID
                        if (!string.IsNullOrEmpty(strBZ_NM))
                        {
                            if (string.IsNullOrEmpty(strBZ_BH))
                            {
                                strbBZ.Append(strBZ_NM + "，");//班组名称
                            }
                            else
                            {
                                ObjectBaseExcel objBZ = new ObjectBaseExcel();
                                objBZ.Text = strBZ_NM;//班组名称
                                objBZ.Value = strBZ_BH;//班组ID
                                bzlist.Add(objBZ);
                            }
                        }
                        //票种读取和保存
                        string strPE_TY_DESC = dr["票种"] == null ? string.Empty : dr["票种"].ToString().Trim();//票种名称
                        if (!string.IsNullOrEmpty(strPE_TY_DESC))
                        {
                            // 票种 names are resolved in the database. lsztlist is later the list
                            // that the 票种 part of each "票种|role" column header is checked against.
                            string strPE_TY_ID = Together.Helper.GetPE_TY_IDWithName(strCompanyID, strPE_TY_DESC);
                            if (string.IsNullOrEmpty(strPE_TY_ID))
                            {
                                strbLSZT.Append(strPE_TY_DESC + "，");
                            }
                            else
                            {
                                ObjectBaseExcel objLSZT = new ObjectBaseExcel();
                                objLSZT.Text = strPE_TY_DESC;
                                objLSZT.Value = strPE_TY_ID;
                                lsztlist.Add(objLSZT);
                            }
                        }
                        //权限读取和保存
                        string strQX = dr["权限"] == null ? string.Empty : dr["权限"].ToString().Trim();

                        // 权限 cells are kept as whole text, with no split and no code lookup. Later
                        // checks compare person values with these texts exactly.
                        if (!string.IsNullOrEmpty(strQX))
                        {
                            ObjectBaseExcel objLSZT = new ObjectBaseExcel();
                            objLSZT.Text = strQX;
                            groupList.Add(objLSZT);
                        }
                    }

                    #region 提示性输出

                    // All reference problems are gathered into one message so they can be fixed in
                    // one pass. Any of them ends the import before sheet 0 is checked or saved.
                    if (!string.IsNullOrEmpty(strbZW.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些岗位没有填写岗位编号！例如：{1}。\n", bookSheetName, strbZW.ToString());
                    }
                    if (!string.IsNullOrEmpty(strbZY.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些专业在数据库表中查询不到对应的专业编号！例如：{1}。\n", bookSheetName, strbZY.ToString());
                    }
                    if (!string.IsNullOrEmpty(strbSDRO.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些许可地点在数据库表中查询不到对应的编号！例如：{1}。\n", bookSheetName, strbSDRO.ToString());
                    }
                    if (!string.IsNullOrEmpty(strbBM.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些部门没有填写部门编号！例如：{1}。\n", bookSheetName, strbBM.ToString());
                    }
                    if (!string.IsNullOrEmpty(strbBZ.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些班组没有填写班组编号！例如：{1}。\n", bookSheetName, strbBZ.ToString());
                    }
                    if (!string.IsNullOrEmpty(strbLSZT.ToString()))
                    {
                        strMsg += StringExtensions.FormatWith("在工作表“{0}”中有些票种在数据库表中查询不到对应的票类型编号！例如：{1}。\n", bookSheetName, strbLSZT.ToString());
                    }

                    #endregion
                    if (!string.IsNullOrEmpty(strMsg))
                    {
                        return strMsg;
                    }
                }

                if (dt != null)
                {
                    //操作数据
                    #region 校验
                    DataView dv = new DataView();
                    
                    #region 角色检验

                    // The company's 三种人 roles. They are used only to confirm the role part of each
                    // split column header.
                    IList<LU_SD_RO> lsroList = new List<LU_SD_RO>();
                    lsroList =  _LU_SD_RO_Service.GetList(a => a.COMPANYID == strCompanyID).ToList();

                    int excelColumncount = 0;
                    foreach (DataColumn item in dt.Columns)
                    {
                        excelColumncount++;
                        string colName = item.ColumnName;
                        // A header containing '|' marks a "票种|role" column, and a cell of "1" in
                        // it later grants that pair to the row's person. Only the first two parts
                        // are used, so "A|B|C" is read as A and B.
                        if (colName.IndexOf('|') >-1)
                        {
                            string strType = colName.Split('|')[0];
                            string strSDRole = colName.Split('|')[1];
                            // A header such as "A|" or "|B" leaves one part empty. It stops the
                            // import and reports the column number, counted from 1.
                            if (string.IsNullOrEmpty(strSDRole) || string.IsNullOrEmpty(strType))
                            {
                                strMsg = "当前导入工作表" + dataSheetName + "中的第"
                                    + excelColumncount.ToString() + "列的列标题格式不对,请按格式[票种|三种人角色]校正!";
                                return strMsg;
                            }
                            bool blType = false;
                            bool blSDRole = false;
                            if (lsztlist != null)
                            {
                                // Matching here is by substring: a header part "X" is accepted
                                // when any resolved 票种 name contains it. When saving, the name is
                                // resolved by GetPE_TY_IDWithName instead.
                                ObjectBaseExcel sdtp = lsztlist.Where(a => a.Text.Contains(strType)).FirstOrDefault();
                                if (sdtp != null)
                                    blType = true;
                            }
                            if (!blType)
                            {
                                strMsg = "第" + excelColumncount.ToString() + "列中的["
                                        +strType +"]不存在工作表" + bookSheetName + "的[票种]中!请检查[票种]中的基础数据是否完善"
                                        + ",或列标题是否书写正确!";
                                return strMsg;
                            }
                            if(lsroList != null)
                            {
                                // Roles are also accepted by substring of SD_RO_DE. When saving,
                                // the role ID comes from GetSD_RO_IDByName.
                                LU_SD_RO sdro = lsroList.Where(a => a.SD_RO_DE.Contains(strSDRole)).FirstOrDefault();
                                if(sdro != null)
                                    blSDRole = true;
                            }
                            if (!blSDRole)
                            {
                                strMsg = "第" + excelColumncount.ToString() + "列中的["
                                        + strSDRole + "]不存在工作表" + bookSheetName + "的[三种人角色]中!请检查[三种人角色]中的基础数据是否完善"
                                        + ",或列标题是否书写正确!";
                                return strMsg;
                            }
                        }
                    }
                    #endregion

                    #region 数据组装
                    // dv, dvFilter and dvCode all refer to the same dt.DefaultView object. Each
                    // RowFilter assignment below therefore replaces the filter seen through all
                    // three.
                    dv = dt.DefaultView;//dv DataView  DataView的默认视图

                    string strRepeatPersonCode = string.Empty;
                    #region 人员编号是否有重复
                    IList<string> userCodeList = new List<string>();
                    // Takes the distinct codes first, then counts each one through a filter.
                    // Example: codes A, A, B give distinct A and B; filtering on A finds 2 rows,
                    // so "A," is added to the duplicate list.
                    DataTable dtuserCode = dv.ToTable(true, new string[] { "人员编号" });//ToTable转化为DataTable
                    foreach (DataRow drUserRow in dtuserCode.Rows)
                    {
                        string UserCode = drUserRow["人员编号"] == null ? "" : drUserRow["人员编号"].ToString();
                        UserCode = UserCode.Trim();
                        if (!string.IsNullOrEmpty(UserCode))
                        {
                            //RowFilter：用来获取或者设置表达式来过滤在DataView中被查看的是哪些行
                            DataView dvFilter = dt.DefaultView;
                            // Quotes are doubled because the code is placed inside a RowFilter
                            // string literal.
                            dvFilter.RowFilter = " 人员编号='" + UserCode.Replace("'", "''") + "'";
                            if (dvFilter != null && dvFilter.Count > 1)
                            {
                                strRepeatPersonCode = strRepeatPersonCode + UserCode + ",";
                            }
                        } 
                    }
                    if (!string.IsNullOrEmpty(strRepeatPersonCode))
                    {
                        strMsg = "数据有误!出现重复的人员编号:" + strRepeatPersonCode + "请修正后再重新导入!";
                        return strMsg;
                    }
                    #endregion

                    //检查 Excel 的人员信息里的人员编号是否为空，和姓名是否为空
                    dv.RowFilter = " 人员姓名 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Compares the number of rows that have a name with the number that have a
                        // code. Any difference means some row has one without the other; for
                        // example, 10 named rows against 9 coded rows stops the import.
                        int allPerson = dv.Count;
                        int personNoEmpty = 0;
                        DataView dvCode = dt.DefaultView;
                        dvCode.RowFilter = " 人员编号 is not null ";
                        if (dvCode != null && dvCode.Count > 0)
                        {
                            personNoEmpty = dvCode.Count;
                        }
                        #region 人员编号和人员姓名若存在空值情况，系统后续报错，增加此判断处理
                        if (personNoEmpty != allPerson)
                        {
                            strMsg = "有些人员编号或人员姓名为空没有填写！请补充完善！";
                            return strMsg;
                        }
                        else
                        {
                            // A name made only of spaces passes the "is not null" filter, so each
                            // name is trimmed and checked here as well.
                            for (int i = 0; i < dv.Count; i++)
                            {
                                string strPersonName = dv[i]["人员姓名"] == null ? string.Empty : dv[i]["人员姓名"].ToString();
                                if (!string.IsNullOrEmpty(strPersonName))
                                    strPersonName = strPersonName.Trim();
                                if (string.IsNullOrEmpty(strPersonName))
                                {
                                    strMsg = "有些人员姓名为空没有填写！请补充完善！";
                                    return strMsg;
                                }
                            }
                        }
                        #endregion
                    }

                    //遍历Excel中的人员信息，寻找岗位信息里是否有未在基础信息岗位参照表中找到参照编号的值 如果有 则说明进来的岗位信息不正确
                    #region 职务ID是否有值
                    dv.RowFilter = " 岗位 is not null ";
                    // Each distinct position on sheet 0 must match a position name in zwlist
                    // exactly after trimming. All unknown positions are listed in one message.
                    if (dv != null && dv.Count > 0)
                    {
                        DataTable dt岗位 = dv.ToTable(true, new string[] { "岗位" });
                        string strZwNotComp = string.Empty;
                        foreach (DataRow dr岗位 in dt岗位.Rows)
                        {
                            string strZW_NM = dr岗位["岗位"].ToString();
                            strZW_NM = strZW_NM.Trim();
                            string strZWId = string.Empty;
                            if (!string.IsNullOrEmpty(strZW_NM))
                            {
                                if (zwlist != null)
                                {
                                    ObjectBaseExcel obj岗位 = zwlist.Where(a => a.Text == strZW_NM).FirstOrDefault();
                                    if (obj岗位 != null)
                                    {
                                        strZWId = obj岗位.Value;
                                        if (!string.IsNullOrEmpty(strZWId))
                                        {
                                            strZWId = strZWId.Trim();
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(strZWId))
                                {
                                    strZwNotComp = strZwNotComp + "[" + strZW_NM + "],";
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(strZwNotComp))
                        {
                            strMsg = "这些岗位:" + strZwNotComp + "没有填写岗位编码,请补充完善!";
                            return strMsg;
                        }
                    }
                    #endregion
                    //遍历Excel中的人员信息，寻找权限信息里是否有未在基础信息权限参照表中找到参照编号的值 如果有 则说明进来的权限信息不正确
                    #region 权限是否有值
                    dv.RowFilter = " 权限 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Each part of a person's 权限 cell must equal a whole 权限 cell from sheet 1.
                        // Example: the person value "A，B" is split into A and B, and B is reported
                        // when sheet 1 has no cell reading exactly B.
                        DataTable dt权限 = dv.ToTable(true, new string[] { "权限" });
                        string strPemlimit = string.Empty;
                        foreach (DataRow dr权限 in dt权限.Rows)
                        {
                            string strQX = dr权限["权限"] == null ? string.Empty : dr权限["权限"].ToString();
                            strQX = strQX.Trim();
                            if (!string.IsNullOrEmpty(strQX))
                            {
                                strQX = strQX.Replace("，", ",");
                                string[] arrayGroup = strQX.Split(new char[] { ',' });
                                for (int g = 0; g < arrayGroup.Length; g++)
                                {
                                    string strGroup = arrayGroup[g];
                                    if (!string.IsNullOrEmpty(strGroup))
                                    {
                                        ObjectBaseExcel objQX = groupList.Where(a => a.Text == strGroup).FirstOrDefault();
                                        if (objQX == null)
                                        {
                                            strPemlimit = strPemlimit + "[" + strGroup + "],";
                                        }
                                    }
                                }
                            }

                        }

                        if (!string.IsNullOrEmpty(strPemlimit))
                        {
                            strMsg = "在工作表" + bookSheetName + "的权限栏中不存在以下这些权限：\n"
                                 + strPemlimit + "请检查修正！";
                            return strMsg;
                        }
                    }
                    #endregion

                    #region 专业ID是否有值
                    dv.RowFilter = " 专业 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Specialties get the same per-part check against zylist. That list holds
                        // only names that resolved to a database ID, so an unresolved name fails
                        // here as well.
                        DataTable dt专业 = dv.ToTable(true, new string[] { "专业" });
                        string strNotcomp = string.Empty;
                        foreach (DataRow dr专业 in dt专业.Rows)
                        {
                            string strZY = dr专业["专业"] == null ? string.Empty : dr专业["专业"].ToString();
                            strZY = strZY.Trim();
                            if (!string.IsNullOrEmpty(strZY))
                            {
                                strZY = strZY.Replace("，", ",");
                                string[] arrayGroup = strZY.Split(new char[] { ',' });
                                for (int g = 0; g < arrayGroup.Length; g++)
                                {
                                    string strGroup = arrayGroup[g];
                                    if (!string.IsNullOrEmpty(strGroup))
                                    {
                                        ObjectBaseExcel objGroup = zylist.Where(a => a.Text == strGroup).FirstOrDefault();
                                        if (objGroup == null)
                                        {
                                            strNotcomp = strNotcomp + "[" + strGroup + "],";
                                        }
                                    }
                                }
                            }

                        }

                        if (!string.IsNullOrEmpty(strNotcomp))
                        {
                            strMsg = "在工作表" + bookSheetName + "的专业栏中不存在以下这些专业：\n"
                                 + strNotcomp + "请检查修正！";
                            return strMsg;
                        }
                    }
                    #endregion

                    #region 许可地点是否有值
                    dv.RowFilter = " 许可地点 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Permit locations are checked part by part against rolelist, which also
                        // holds only names that resolved to an ID.
                        DataTable dt角色 = dv.ToTable(true, new string[] { "许可地点" });
                        string strNotcompRole = string.Empty;
                        foreach (DataRow drRole in dt角色.Rows)
                        {
                            string strRole = drRole["许可地点"] == null ? string.Empty : drRole["许可地点"].ToString();
                            strRole = strRole.Trim();
                            if (!string.IsNullOrEmpty(strRole))
                            {
                                strRole = strRole.Replace("，", ",");
                                string[] arrayRole = strRole.Split(new char[] { ',' });
                                for (int g = 0; g < arrayRole.Length; g++)
                                {
                                    string strRoles = arrayRole[g];
                                    if (!string.IsNullOrEmpty(strRoles))
                                    {
                                        ObjectBaseExcel objRole = rolelist.Where(a => a.Text == strRoles).FirstOrDefault();
                                        if (objRole == null)
                                        {
                                            strNotcompRole = strNotcompRole + "[" + strRoles + "],";
                                        }
                                    }
                                }
                            }

                        }

                        if (!string.IsNullOrEmpty(strNotcompRole))
                        {
                            strMsg = "在工作表" + bookSheetName + "的许可地点栏中不存在以下这些许可地点：\n"
                                 + strNotcompRole + "请检查修正！";
                            return strMsg;
                        }
                    }
                    #endregion

                    #region 部门ID是否有值
                    dv.RowFilter = " 部门 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Departments must match a department name in bmlist exactly after
                        // trimming. All misses are listed in one message.
                        DataTable dt部门 = dv.ToTable(true, new string[] { "部门" });
                        string strBmNotComp = string.Empty;
                        foreach (DataRow dr部门 in dt部门.Rows)
                        {
                            string strFM_NM = dr部门["部门"].ToString();
                            strFM_NM = strFM_NM.Trim();
                            string strBMId = string.Empty;
                            if (!string.IsNullOrEmpty(strFM_NM))
                            {
                                if (bmlist != null)
                                {
                                    ObjectBaseExcel objBM = bmlist.Where(a => a.Text == strFM_NM).FirstOrDefault();
                                    if (objBM != null)
                                    {
                                        strBMId = objBM.Value; //部门ID
                                        if (!string.IsNullOrEmpty(strBMId))
                                        {
                                            strBMId = strBMId.Trim();
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(strBMId))
                                {
                                    strBmNotComp = strBmNotComp + "[" + strFM_NM + "],";
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(strBmNotComp))
                        {
                            strMsg = "这些部门:" + strBmNotComp + "没有填写部门编码,请补充完善!";
                            return strMsg;
                        }
                    }
                    #endregion

                    #region 班组ID是否有值
                    dv.RowFilter = " 班组 is not null ";
                    if (dv != null && dv.Count > 0)
                    {
                        // Teams are checked the same way against bzlist.
                        DataTable dt班组 = dv.ToTable(true, new string[] { "班组" });
                        string strBzNotComp = string.Empty;
                        foreach (DataRow dr班组 in dt班组.Rows)
                        {
                            string strBZ_NM = dr班组["班组"].ToString();
                            strBZ_NM = strBZ_NM.Trim();
                            string strBZId = string.Empty;
                            if (!string.IsNullOrEmpty(strBZ_NM))
                            {
                                if (bzlist != null)
                                {
                                    ObjectBaseExcel objBZ = bzlist.Where(a => a.Text == strBZ_NM).FirstOrDefault();
                                    if (objBZ != null)
                                    {
                                        strBZId = objBZ.Value;
                                        if (!string.IsNullOrEmpty(strBZId))
                                        {
                                            strBZId = strBZId.Trim();
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(strBZId))
                                {
                                    strBzNotComp = strBzNotComp + "[" + strBZ_NM + "],";
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(strBzNotComp))
                        {
                            strMsg = "这些班组:" + strBzNotComp + "没有填写班组编码,请补充完善!";
                            return strMsg;
                        }
                    }
                    #endregion
                    // Records each "票种|role" column's ordinal and its two header parts once, so
                    // every row can read those cells by position below.
                    IList<objectTypeRole> colObjects = new List<objectTypeRole>();
                    
                    foreach (DataColumn dcolmun in dt.Columns)
                    {
                        string colname = dcolmun.ColumnName;
                        if (!string.IsNullOrEmpty(colname))
                        {
                            if (colname.IndexOf("|") > 0)
                            {
                                int colindex = dcolmun.Ordinal;
                                string columnTYPE = colname.Split('|')[0];
                                string columnROLE = colname.Split('|')[1];
                                objectTypeRole objectType = new objectTypeRole();                              
                                objectType.INDEX = colindex;
                                objectType.TYPE_DE = columnTYPE;
                                objectType.SDRO_DE = columnROLE;                               
                               colObjects.Add(objectType);
                            }
                        }                                 
                    }
                    #endregion
                    #endregion
                    #region 保存
                    // Rows are saved one at a time. A failing row returns its message; rows after
                    // it are not saved and rows before it stay saved.
                    foreach (DataRow dtr in dt.Rows)
                    {
                        string strUS_ID = dtr["人员编号"] == null ? string.Empty : dtr["人员编号"].ToString();//人员编号
                        string strUS_NM = dtr["人员姓名"] == null ? string.Empty : dtr["人员姓名"].ToString();//人员姓名
                        string strUS_ZW = dtr["岗位"] == null ? string.Empty : dtr["岗位"].ToString().Trim();//岗位名称
                        string strUS_ZY = dtr["专业"] == null ? string.Empty : dtr["专业"].ToString().Trim();//专业
                        string strUS_StartUp = dtr["许可地点"] == null ? string.Empty : dtr["许可地点"].ToString().Trim();//许可证就读地点
                        string strUS_Depart = dtr["部门"] == null ? string.Empty : dtr["部门"].ToString().Trim();//部门
                        string strUS_LOGINALIAS = dtr["登陆别名"] == null ? string.Empty : dtr["登陆别名"].ToString().Trim();//登陆别名
                        string strUS_BZ = dtr["班组"] == null ? string.Empty : dtr["班组"].ToString().Trim();
                        string strUS_TEL = dtr["联系方式"] == null ? string.Empty : dtr["联系方式"].ToString().Trim();//联系方式
                        string strUS_DH_BH = dtr["动火执行人资质"] == null ? string.Empty : dtr["动火执行人资质"].ToString().Trim();//动火证编号
                        string strUS_GK_BH = dtr["高空作业资质编号"] == null ? string.Empty : dtr["高空作业资质编号"].ToString().Trim();//高空证编号
                        string strUS_DG_BH = dtr["电工证编号"] == null ? string.Empty : dtr["电工证编号"].ToString().Trim();//电工证编号
                        string strUS_EXPIRYDATE = dtr["到期时间"] == null ? string.Empty : dtr["到期时间"].ToString().Trim();//账号到期时间

                        string strUS_YEAR = dtr["是否年度发文"] == null ? string.Empty : dtr["是否年度发文"].ToString().Trim();
                        string strUS_OUTER = dtr["是否外委单位"] == null ? string.Empty : dtr["是否外委单位"].ToString().Trim();
                        string strUS_OUTERNM = dtr["外委单位"] == null ? string.Empty : dtr["外委单位"].ToString().Trim();
                        string strUS_DISABLE = dtr["是否禁用"] == null ? string.Empty : dtr["是否禁用"].ToString().Trim();//是否禁用
                        string strUS_DEPARTION = dtr["人员描述"] == null ? string.Empty : dtr["人员描述"].ToString().Trim();//人员描述
                        string strUS_QX = dtr["权限"] == null ? string.Empty : dtr["权限"].ToString().Trim();//权限 

                        //取出单行里人员拥有的票种和三种人角色
                        IList<ObjectBaseExcel> addpetyperolelist = new List<ObjectBaseExcel>();

                        if (colObjects != null)
                        {
                            foreach (objectTypeRole item in colObjects)
                            {
                                int index = item.INDEX;
                                // Only the exact text "1", after trimming, grants the pair. A
                                // blank cell or any other value is ignored.
                                string strvalues = dtr[index].ToString().Trim();
                                if (strvalues == "1")
                                {
                                    // Names are resolved to IDs again here. A pair is kept only
                                    // when the 票种 ID is found; a missing role ID is still stored,
                                    // and SaveThreeUserWithPE_TypeAndRole then skips that pair
                                    // because it needs both IDs.
                                    string strTypeId = Together.Helper.GetPE_TY_IDWithName(strCompanyID, item.TYPE_DE);
                                    string strroleid = Together.Helper.GetSD_RO_IDByName(strCompanyID, item.SDRO_DE);
                                    if (!string.IsNullOrEmpty(strTypeId))
                                    {
                                        // This constructor puts the role ID in Text and the 票种 ID
                                        // in Value. SaveThreeUserWithPE_TypeAndRole reads them
                                        // back in that order.
                                        ObjectBaseExcel objExcel = new ObjectBaseExcel(strroleid,strTypeId);
                                        addpetyperolelist.Add(objExcel);
                                    }

                                }
                            }
                        }

                        //取得当前行的岗位信息包含编号的
                        ObjectBaseExcel objExcelZW = zwlist.Where(a => a.Text == strUS_ZW).FirstOrDefault();
                        // Name-to-code lookups are exact. An unknown name yields an empty code
                        // rather than an error, though the validation above already rejected
                        // unknown positions, departments and teams.
                        string strUS_TITLE = objExcelZW == null ? string.Empty : objExcelZW.Value;

                        //取得当前行的数据库中的区域部门信息包含编号的
                        ObjectBaseExcel objFM = bmlist.Where(a => a.Text == strUS_Depart).FirstOrDefault();
                        string strUS_DEPARTID = objFM == null ? string.Empty : objFM.Value;

                        //取得当前行的数据库中的班组信息包含编号的
                        ObjectBaseExcel objBZ = bzlist.Where(a => a.Text == strUS_BZ).FirstOrDefault();
                        string strUS_BZ_ID = objBZ == null ? string.Empty : objBZ.Value;

                        int USTYPE_JY = 0;
                        // Only the text "是" disables the person. Any other value, including blank,
                        // leaves DISABLED at 0.
                        if (strUS_DISABLE == "是")
                        {
                            USTYPE_JY = 1;
                        }

                        C_USER cuser = new C_USER();
                        cuser.US_CODE = strUS_ID;
                        cuser.US_NAME = strUS_NM;
                        cuser.US_TITLE = strUS_TITLE;                       
                        cuser.US_DEPARTID = strUS_DEPARTID;
                        cuser.US_DE_NM = strUS_Depart;
                        cuser.US_TM_ID = strUS_BZ_ID;
                        cuser.US_TM_NM = strUS_BZ;
                        cuser.US_TEL = strUS_TEL;
                        cuser.US_DH_BH = strUS_DH_BH;
                        cuser.US_GK_BH = strUS_GK_BH;
                        cuser.US_DG_BH = strUS_DG_BH;
                        // A blank cell leaves the value null, which SaveUser_Info turns into 0.
                        // Any non-blank value other than "是" gives 0 directly.
                        if(!string.IsNullOrEmpty(strUS_YEAR))
                        {
                            cuser.US_ANNUALDISPATCH = strUS_YEAR == "是" ? 1 : 0; 
                        }
                        // A blank 是否外委单位 cell leaves US_WAIW null. SaveUser_Info rejects that when
                        // the company setting US_CheckMN is "1".
                        if (!string.IsNullOrEmpty(strUS_OUTER))
                        {
                            cuser.US_WAIW = strUS_OUTER == "是" ? 1 : 0;
                        }

                        cuser.DISABLED = USTYPE_JY;
                        // The 外委单位 name is stored in RE_SU_ST.
                        cuser.RE_SU_ST = strUS_OUTERNM;
                        cuser.US_MEMO = strUS_DEPARTION;
                        //根据导入过来的权限进行权限组转化
                        List<string> arrayQXField = new List<string>();
                        strUS_QX = strUS_QX.Trim();
                        if (!string.IsNullOrEmpty(strUS_QX))
                        {
                            strUS_QX = strUS_QX.Replace("，", ",");
                            // Group names are passed on exactly as split, with no trimming.
                            // SaveUser_Info replaces the person's current groups with them.
                            arrayQXField = strUS_QX.Split(new char[] { ',' }).ToList();

                        }

                        // Specialty names become database IDs through zylist and permit locations
                        // through rolelist. A name without a match would be dropped, but the
                        // validation above has already rejected such names.
                        List<string> arrayZY = new List<string>();
                        strUS_ZY = strUS_ZY.Trim();
                        if (!string.IsNullOrEmpty(strUS_ZY))
                        {
                            strUS_ZY = strUS_ZY.Replace("，", ",");
                            string[] arrayZYOrder = strUS_ZY.Split(new char[] { ',' });
                            for (int g = 0; g < arrayZYOrder.Length; g++)
                            {
                                string strZY = arrayZYOrder[g];
                                if (!string.IsNullOrEmpty(strZY))
                                {
                                    ObjectBaseExcel objGroup = zylist.Where(a => a.Text == strZY).FirstOrDefault();
                                    if (objGroup != null)
                                    {
                                        string strGroupId = objGroup.Value;
                                        if (!string.IsNullOrEmpty(strGroupId))
                                        {
                                            arrayZY.Add(strGroupId);
                                        }
                                    }
                                }
                            }
                        }


                        List<string> arrayRole = new List<string>();
                        strUS_StartUp = strUS_StartUp.Trim();
                        if (!string.IsNullOrEmpty(strUS_StartUp))
                        {
                            strUS_StartUp = strUS_StartUp.Replace("，", ",");
                            string[] arrayRoleOrder = strUS_StartUp.Split(new char[] { ',' });
                            for (int g = 0; g < arrayRoleOrder.Length; g++)
                            {
                                string strRole = arrayRoleOrder[g];
                                if (!string.IsNullOrEmpty(strRole))
                                {
                                    ObjectBaseExcel objRole = rolelist.Where(a => a.Text == strRole).FirstOrDefault();
                                    if (objRole != null)
                                    {
                                        string strRoleId = objRole.Value;
                                        if (!string.IsNullOrEmpty(strRoleId))
                                        {
                                            arrayRole.Add(strRoleId);
                                        }
                                    }
                                }
                            }
                        }
                        // blAddLogin is true, so a login account is created or updated for every
                        // imported person.
                        strMsg = SaveUser_Info(cuser, arrayZY, arrayRole, strUS_LOGINALIAS, strUS_EXPIRYDATE, strCompanyID, arrayQXField, true);
                        if (!string.IsNullOrEmpty(strMsg))
                            return strMsg;
                        

                        if (addpetyperolelist != null)
                            addpetyperolelist = addpetyperolelist.Distinct().ToList();//去除重复
                        // Grants are written after the person's base record, so a grant failure
                        // leaves that person saved but stops all later rows.
                        strMsg = SaveThreeUserWithPE_TypeAndRole(strUS_ID, strUS_NM, addpetyperolelist, strCompanyID);
                        if (!string.IsNullOrEmpty(strMsg))
                            return strMsg;                       
                    }

                    #endregion
                }
            }
            catch (Exception ee)
            {
                // Any exception ends the import with its message, for example from a missing
                // column header or an expiry the date parser rejects. Rows saved before it stay
                // saved.
                strMsg = ee.Message.ToString();
                return strMsg;
            }
            return strMsg;
        }

        //Excel三种人导入
        public string SaveExcelResource(DataTable dt, string Pe_Code, string Pe_TYPE, string Pe_Group)
        {
            // Grants one 三种人 role/票种 pair, and membership of one account group, to every person in
            // dt. Returns "导入成功！" when the pair link exists. Returns the initial empty string when
            // it does not, in which case nothing is written, or returns the exception text.
            string strMsg = "";
            try
            {
                
                string strNo="";
                string strType = "";

                // The role and the 票种 are found by description within the logged-in company,
                // LoginInfo.CompanyCode.
                LU_SD_RO objRo = SC<LU_SD_RO_Service>.I.GetOne(o => o.SD_RO_DE == Pe_Code && o.COMPANYID == LoginInfo.CompanyCode);

                if (objRo != null)
                {
                    strNo = objRo.SD_RO_ID;
                }

                LU_SD_TY objType = SC<LU_SD_TY_Service>.I.GetOne(o => o.LU_DESC == Pe_TYPE && o.COMPANYID == LoginInfo.CompanyCode);

                if (objType != null)
                {
                    strType = objType.LU_CODE;
                }

                // The link between role and 票种 must already exist. Unlike SaveToLK_SD_RO, this
                // method never creates it.
                LK_SD_RO LK_R = SC<LK_SD_RO_Service>.I.GetOne(o => o.SD_RO_RO_ID == strNo && o.SD_RO_TY_ID == strType);
                if (LK_R != null)
                {

                    IList<LK_US_SD_RO> userRoles = new List<LK_US_SD_RO>();
                    IList<T_ACCOUNT_GROUP> accountGroups = new List<T_ACCOUNT_GROUP>();

                    string RelationID = LK_R.SD_RO_RE_ID;

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Cells are read with "as string", so a cell holding a non-string value
                        // reads as null.
                        String usercode = dt.Rows[i]["人员工号"] as string;
                        String username = dt.Rows[i]["姓名"] as string;

                        // Grants that already exist are skipped, so importing the same sheet again
                        // adds only the missing rows.
                        LK_US_SD_RO userRole = SC<LK_US_SD_RO_Service>.I.GetOne(o => o.US_SD_RE_ID == RelationID && o.US_SD_US_ID == usercode);

                        if (userRole == null)
                        {
                            LK_US_SD_RO newUserRole = new LK_US_SD_RO();
                            newUserRole.US_SD_RE_ID = RelationID;
                            newUserRole.US_SD_RA_ID = LoginInfo.UserId;
                            newUserRole.US_SD_US_ID = usercode;
                            newUserRole.US_SD_US_NA = username;
                            // New grants here use a fixed expiry date written in the code, whereas
                            // SaveToLK_SD_RO gives one year from now.
                            newUserRole.US_SD_US_DT = Convert.ToDateTime("2050/12/31");
                            newUserRole.US_SD_RA_DT = DateTime.Now;

                            userRoles.Add(newUserRole);
                        }

                        // Group membership is checked by account, group name and the logged-in
                        // company; only missing memberships are queued.
                        T_ACCOUNT_GROUP accountGroup = SC<T_ACCOUNT_GROUP_Service>.I.GetOne(o => o.ACCOUNT_NAME == usercode && o.GROUP_NAME == Pe_Group && o.GROUP_COMPANY == LoginInfo.CompanyCode);

                        if (accountGroup == null)
                        {
                            T_ACCOUNT_GROUP newAccountGroup = new T_ACCOUNT_GROUP();
                            newAccountGroup.ACCOUNT_NAME = usercode;
                            newAccountGroup.GROUP_NAME = Pe_Group;
                            newAccountGroup.GROUP_COMPANY = LoginInfo.CompanyCode;
                            accountGroups.Add(newAccountGroup);
                        }
                    }

                    // New rows are added in two batches after the loop. An exception while reading
                    // rows therefore writes nothing at all.
                    SC<LK_US_SD_RO_Service>.I.Add(userRoles, true);
                    SC<T_ACCOUNT_GROUP_Service>.I.Add(accountGroups, true);

                    strMsg = "导入成功！";
                }
            }
            catch (Exception ee)
            {
                return strMsg = ee.Message.ToString();
            }
            return strMsg;
        }
        

        /// <summary>
        /// 保存或更新人员所拥有的三种人角色
        /// </summary>
        /// <param name="strUS_ID"></param>
        /// <param name="strUS_NAME"></param>
        /// <param name="Type_Role_List"></param>
        /// <param name="strCompanyID"></param>
        /// <returns></returns>
        public string SaveThreeUserWithPE_TypeAndRole(string strUS_ID, string strUS_NAME, IList<ObjectBaseExcel> Type_Role_List, string strCompanyID)
        {
            string strMsg = string.Empty;
            // A null or empty code, or a null list, does nothing and returns an empty string.
            if (string.IsNullOrEmpty(strUS_ID))
                return strMsg;
            if (Type_Role_List == null)
                return strMsg;

            try
            {
                #region 尝试保存特种人员
                foreach (ObjectBaseExcel objExcel in Type_Role_List)
                {
                    // Text carries the role ID and Value the 票种 ID, as set by the two-argument
                    // constructor in SaveExcelUsers.
                    string strRo_ID = objExcel.Text;
                    string strTy_ID = objExcel.Value;
                    // Pairs missing either ID are skipped without any message.
                    if (!string.IsNullOrEmpty(strTy_ID) && !string.IsNullOrEmpty(strRo_ID))
                    {
                        //检查是否有权限类型和角色都相同的记录，如果没有则先创建。如果已存在则取此条记录的权限ID
                        strMsg = SaveToLK_SD_RO(strRo_ID, strTy_ID, strCompanyID, strUS_ID, strUS_NAME);
                        // The first failing pair stops the loop. Pairs saved before it stay saved,
                        // and the message names the person code.
                        if (!string.IsNullOrEmpty(strMsg))
                        {
                            strMsg = "操作中断！在保存工号为【" + strUS_ID + "】的记录时出现错误，导致剩余工号记录未执行保存！" + "\n错误提示：" + strMsg;
                            return strMsg;
                        }
                    }
                }
                #endregion
            }
            catch (Exception exep)
            {
                strMsg = exep.Message.ToString();
                return strMsg;
            }

            return strMsg;
        }
        
        /// <summary>
        /// 保存人员基础信息
        /// </summary>
        /// <param name="user"></param>
        /// <param name="arrayZY"></param>
        /// <param name="arrayRole"></param>
        /// <param name="strAlias"></param>
        /// <param name="strExpiryDate"></param>
        /// <param name="strCompanyID"></param>
        /// <param name="GroupDeList"></param>
        /// <param name="blAddLogin"></param>
        /// <returns></returns>
        public string SaveUser_Info(C_USER user, List<string> arrayZY, List<string> arrayRole, 
         string strAlias,string strExpiryDate, string strCompanyID, IList<String> GroupDeList, bool blAddLogin)
        {
            // Saves one person into C_USER for a company, optionally makes sure a login account
            // exists, then replaces the person's specialty, role and group links with the given
            // lists. Returns an empty string on success or a message beginning 操作中断！.
            string strMsg = string.Empty;
            if (user == null)
            {
                strMsg = "操作中断！空对象无法保存！";
                return strMsg;
            }
            string strUS_ID = user.US_CODE;
            if (string.IsNullOrEmpty(strUS_ID))
            {
                strMsg = "操作中断！人员编号不能为空！";
                return strMsg;
            }

            try
            {
                string strUS_NAME = user.US_NAME;
                string strBZ_ID = user.US_TM_ID;
                string strBZ_NAME = user.US_TM_NM;

                //是否外委单位
                int User_waiw = user.US_WAIW == null ? 0 : user.US_WAIW.Value;

                #region 验证必填项
                // When the company setting US_CheckMN is "1", these become required: the name, the
                // alias, both team ID and team name, and 是否外委单位. Otherwise they may be empty.
                bool blIfFillAllUserItem = Together.Helper.getConfig_AST(LoginInfo.CompanyCode, "US_CheckMN")=="1";
                if (blIfFillAllUserItem)
                {
                    if (string.IsNullOrEmpty(strUS_NAME))
                    {
                        strMsg = "操作中断！人员姓名不能为空！";
                        return strMsg;
                    }
                    if (string.IsNullOrEmpty(strAlias))
                    {
                        strMsg = "操作中断！登陆别名不能为空！";
                        return strMsg;
                    }
                    if (string.IsNullOrEmpty(strBZ_ID) || string.IsNullOrEmpty(strBZ_NAME))
                    {
                        strMsg = "操作中断！班组不能为空！";
                        return strMsg;
                    }
                    if (user.US_WAIW==null)
                    {
                        strMsg = "操作中断！是否外委单位不能为空！";
                        return strMsg;
                    }
                }
                #endregion

                string strUS_TITLE = user.US_TITLE;
                string strUS_DEPARTID = user.US_DEPARTID;
                string strUS_DE_NM = user.US_DE_NM;
                string strUS_TEL = user.US_TEL;
                string strUS_DH_BH = user.US_DH_BH;
                string strUS_GK_BH = user.US_GK_BH;
                string strUS_DG_BH = user.US_DG_BH;
                int User_ANNUALDISPATCH = user.US_ANNUALDISPATCH ==null ? 0 : user.US_ANNUALDISPATCH.Value;
                int User_DISABLED = user.DISABLED == null ? 0:user.DISABLED.Value;
                string strUS_RE_ST = user.RE_SU_ST;
                string strUS_MEMO = user.US_MEMO;

                // The lookup uses both code and company, so the same code in another company is
                // handled as a new person.
                C_USER _cUser = _C_USER_Service.GetOne(a => a.US_CODE == strUS_ID && a.US_COMPANY == strCompanyID); //根据工号获取对象

                int reInt = 1;//返回值初始化（用于存储调用别的方法返回的值）
                
                if (_cUser == null)
                {
                    if (blAddLogin)
                    {
                        // AddNewUserAccount counts as successful only when it returns 1. The
                        // account is then reloaded so its alias and expiry can be set.
                        reInt = _T_ACCOUNTBLL.AddNewUserAccount(strUS_ID, strCompanyID);
                        if (reInt != 1)
                        {
                            strMsg = "操作中断！在为工号【" + strUS_ID + "】的记录添加账号时出现错误，导致剩余记录未执行！";
                            return strMsg;
                        }
                        T_ACCOUNT accObj = SC<T_ACCOUNT_Service>.I.GetOne(o => o.ACCOUNT_NAME == strUS_ID && o.ACCOUNT_COMPANY == strCompanyID);
                        if (accObj != null)
                        {
                            accObj.ACCOUNT_ALIAS = strAlias;
                            // An expiry that Convert.ToDateTime cannot parse throws, and the catch
                            // below returns it as the message. For example, "abc" stops this
                            // person after the account has already been created.
                            if (!StringExtensions.IsNullOrEmpty(strExpiryDate))
                            {
                                accObj.ACCOUNT_EXPIRYDATE = Convert.ToDateTime(strExpiryDate);
                            }
                            SC<T_ACCOUNT_Service>.I.Update(accObj, true);
                        }
                        else
                        {
                            strMsg = "操作中断！在为工号【" + strUS_ID + "】的记录添加账号时出现错误，导致剩余记录未执行！";
                            return strMsg;
                        }
                    }
                    // A new row starts with US_EXPERT "0", US_SECTION 0, DELETEFLAG 0 and the
                    // current time as US_RAISEDATE. A later update through this method sets
                    // US_IFUPDATE to 1.
                    _cUser = new C_USER();
                    _cUser.US_CODE = strUS_ID;
                    _cUser.US_ACCOUNT = strUS_ID;
                    _cUser.US_NAME = strUS_NAME;
                    _cUser.US_TITLE = strUS_TITLE;
                    _cUser.US_DEPARTID = strUS_DEPARTID;
                    _cUser.US_DE_NM = strUS_DE_NM;
                    _cUser.US_TM_ID = strBZ_ID;
                    _cUser.US_TM_NM = strBZ_NAME;
                    _cUser.US_TEL = strUS_TEL;
                    _cUser.US_DH_BH = strUS_DH_BH;
                    _cUser.US_GK_BH = strUS_GK_BH;
                    _cUser.US_DG_BH = strUS_DG_BH;
                    _cUser.US_ANNUALDISPATCH = User_ANNUALDISPATCH;
                    _cUser.US_WAIW = User_waiw;
                    _cUser.DISABLED = User_DISABLED;
                    _cUser.RE_SU_ST = strUS_RE_ST;
                    _cUser.US_MEMO = strUS_MEMO;
                    _cUser.US_COMPANY = strCompanyID;
                    _cUser.US_EXPERT = "0";
                    _cUser.US_IFUPDATE = 2; //表示初始化，没有修改
                    _cUser.US_SECTION = 0;
                    _cUser.US_RAISEDATE = DateTime.Now;
                    _cUser.DELETEFLAG = 0;
                    _C_USER_Service.Add(_cUser, true);
                }
                else
                {
                    if (blAddLogin)
                    {
                        T_ACCOUNT accObj = SC<T_ACCOUNT_Service>.I.GetOne(o => o.ACCOUNT_NAME == strUS_ID && o.ACCOUNT_COMPANY == strCompanyID);
                        // An existing person without an account gets one created here, just as on
                        // the new-person path.
                        if (accObj == null)
                        {
                            reInt = _T_ACCOUNTBLL.AddNewUserAccount(strUS_ID, strCompanyID);
                            if (reInt != 1)
                            {
                                strMsg = "操作中断！在为工号【" + strUS_ID + "】的记录添加账号时出现错误，导致剩余记录未执行！";
                                return strMsg;
                            }

                            accObj = SC<T_ACCOUNT_Service>.I.GetOne(o => o.ACCOUNT_NAME == strUS_ID && o.ACCOUNT_COMPANY == strCompanyID);
                            if (accObj != null)
                            {
                                // For an existing person a null alias keeps the stored one,
                                // whereas a new person's account takes the alias even when it is
                                // null.
                                if (strAlias!= null)
                                {
                                    accObj.ACCOUNT_ALIAS = strAlias;
                                } 
                                if (!StringExtensions.IsNullOrEmpty(strExpiryDate))
                                {
                                    accObj.ACCOUNT_EXPIRYDATE = Convert.ToDateTime(strExpiryDate);
                                }
                            }
                            else
                            {
                                strMsg = "操作中断！在为工号【" + strUS_ID + "】的记录添加账号时出现错误，导致剩余记录未执行！";
                                return strMsg;
                            }
                        }
                        else
                        {
                            if (strAlias != null)
                            {
                                accObj.ACCOUNT_ALIAS = strAlias;
                            }
                            if (!StringExtensions.IsNullOrEmpty(strExpiryDate))
                            {
                                accObj.ACCOUNT_EXPIRYDATE = Convert.ToDateTime(strExpiryDate);
                            }
                        }
                        // Both account branches end in this single update.
                        SC<T_ACCOUNT_Service>.I.Update(accObj, true);
                    }
                    // Every profile field is overwritten from user, so blank values clear the
                    // stored ones. DELETEFLAG is reset to 0, which brings back a soft-deleted
                    // person.
                    _cUser.US_NAME = strUS_NAME;
                    _cUser.US_TITLE = strUS_TITLE;
                    _cUser.US_DEPARTID = strUS_DEPARTID;
                    _cUser.US_DE_NM = strUS_DE_NM;
                    _cUser.US_TM_ID = strBZ_ID;
                    _cUser.US_TM_NM = strBZ_NAME;

                    _cUser.US_TEL = strUS_TEL;
                    _cUser.US_DH_BH = strUS_DH_BH;
                    _cUser.US_GK_BH = strUS_GK_BH;
                    _cUser.US_DG_BH = strUS_DG_BH;
                    _cUser.US_ANNUALDISPATCH = User_ANNUALDISPATCH;
                    _cUser.US_WAIW = User_waiw;
                    _cUser.DISABLED = User_DISABLED;
                    _cUser.RE_SU_ST = strUS_RE_ST;
                    _cUser.US_MEMO = strUS_MEMO;
                    _cUser.US_COMPANY = strCompanyID;
                    _cUser.US_IFUPDATE = 1;
                    _cUser.DELETEFLAG = 0;
                    _C_USER_Service.Update(_cUser, true);
                }
                
                #region 保存身份职业
                //将人员原有的身份职业移除再重新分配
                IList<LK_US_ZY> zyObj = _LK_US_ZY_Service.GetList(o => o.US_ZY_US_ID == strUS_ID && o.COMPANYID == strCompanyID);
                // Links are replaced by deleting all of them and adding the new ones. A null or
                // empty arrayZY therefore leaves the person with no specialties in this company.
                if (zyObj != null)
                {
                    _LK_US_ZY_Service.Delete(zyObj, true);
                }
                if (arrayZY != null)
                {
                    foreach (string strZY in arrayZY)
                    {
                        if (!StringExtensions.IsNullOrEmpty(strZY))
                        {
                            LK_US_ZY _LKUSZY = new LK_US_ZY();
                            _LKUSZY.US_ZY_US_ID = strUS_ID;
                            _LKUSZY.US_ZY_ZY_ID = strZY;
                            _LKUSZY.COMPANYID = strCompanyID;

                            _LK_US_ZY_Service.Add(_LKUSZY, true);
                        }
                    }
                }
                
                #endregion

                #region 保存员工自己的角色权限
                //将人员原有的角色移除再重新分配
                IList<LK_US_ST> stObj = _LK_US_ST_Service.GetList(o => o.US_ST_US_ID == strUS_ID && o.COMPANYID == strCompanyID);
                // Roles are replaced the same way. Blank IDs in arrayRole are skipped rather than
                // stored.
                if (stObj != null)
                {
                    _LK_US_ST_Service.Delete(stObj, true);
                }
                if (arrayRole != null)
                {
                    foreach (string strRole in arrayRole)
                    {
                        if (!StringExtensions.IsNullOrEmpty(strRole))
                        {
                            LK_US_ST _LKUSST = new LK_US_ST();
                            _LKUSST.US_ST_US_ID = strUS_ID;
                            _LKUSST.US_ST_ST_ID = strRole;
                            _LKUSST.COMPANYID = strCompanyID;

                            _LK_US_ST_Service.Add(_LKUSST, true);
                        }
                    }
                }
                #endregion 
                
                #region 赋予人员权限
                #region 取出相应的人员组
                //先移除人员原有的角色组
                IList<BrateRex.Qx.Security.Domain.T_ACCOUNT_GROUP> accgroup = _T_ACCOUNT_GROUPBLL.GetGroupListByUserID(strUS_ID, strCompanyID);
                // Every current group with a non-empty GROUP_DESC is removed before the new groups
                // are assigned. A failed removal stops with a message and leaves the remaining
                // groups in place.
                if (accgroup != null)
                {
                    foreach (BrateRex.Qx.Security.Domain.T_ACCOUNT_GROUP Group_One in accgroup)
                    {
                        if (Group_One != null)
                        {
                            if (!StringExtensions.IsNullOrEmpty(Group_One.GROUP_DESC))
                            {
                                reInt = _T_ACCOUNT_GROUPBLL.DeleteUserFromGroup(strUS_ID, Group_One.GROUP_DESC, strCompanyID);
                                if (reInt != 1)
                                {
                                    strMsg = "操作中断！在删除工号【" + strUS_ID + "】原相关的角色组时出现错误，导致剩余记录未执行！";
                                    return strMsg;
                                }
                            }
                        }
                    }
                }
                #endregion
                //处理新给定的人员组

                if (GroupDeList != null && GroupDeList.Count>0)
                {
                    // The names are copied into an ArrayList for AssignUserToGroups. A null or
                    // empty GroupDeList leaves the person in no group after the removals above.
                    ArrayList arrGroup = new ArrayList();                    
                    foreach (string strGroupName in GroupDeList)
                    {
                        arrGroup.Add(strGroupName);
                    }
                    reInt = _T_ACCOUNT_GROUPBLL.AssignUserToGroups(strUS_ID, arrGroup, strCompanyID);
                    if (reInt != 1)
                    {
                        strMsg = "操作中断！在将工号【" + strUS_ID + "】分配到相关的角色组时出现错误，导致剩余记录未执行！";
                        return strMsg;
                    }
                }
                
                #endregion
               
            }
            catch (Exception ex)
            {
                // The exception becomes a message, so the import loop can stop and report which
                // code failed. Changes made before the exception stay in place.
                strMsg = "操作中断！在保存工号【" + strUS_ID + "】的基础信息时出现错误，导致剩余记录未执行！" + "\n错误提示：" + ex.Message.ToString();
            }

            return strMsg;
        }


        /// <summary>
        /// 保存三种人的记录
        /// </summary>
        /// <param name="strRO_ID"></param>
        /// <param name="strTY_ID"></param>
        /// <param name="strCompanyID"></param>
        /// <param name="strUS_ID"></param>
        /// <param name="strUS_NM"></param>
        /// <returns></returns>
        public string SaveToLK_SD_RO(string strRO_ID, string strTY_ID,
          string strCompanyID, string strUS_ID, string strUS_NM)
        {
            string strMsg = string.Empty;

            try
            {
                //首先对于RO ID 和PE_TY信息，检查是否在数据表LK_SD_RO中已存在，如果已存在则取出该记录ID,如不存在则先创建相应的记录
                string strRE_ID = string.Empty;
                // The role/票种 link is looked up without a company filter. Only when a new link is
                // created does strCompanyID come in, as the scope for the SEQ_LK_SD_RO sequence.
                LK_SD_RO objSD_RO = _LK_SD_RO_Service.GetOne(a => a.SD_RO_RO_ID == strRO_ID && a.SD_RO_TY_ID == strTY_ID);
                if (objSD_RO == null)
                {
                    strRE_ID = _S_AutoCode.GetRecNewID("SEQ_LK_SD_RO", strCompanyID);
                    LK_SD_RO objSD_RONew = new LK_SD_RO() { SD_RO_RE_ID = strRE_ID, SD_RO_RO_ID = strRO_ID, SD_RO_TY_ID = strTY_ID };
                    _LK_SD_RO_Service.Add(objSD_RONew, true);
                }
                else
                {
                    strRE_ID = objSD_RO.SD_RO_RE_ID;
                }
                // Reached with an ID from either branch. The check guards against GetRecNewID
                // returning nothing.
                if (!string.IsNullOrEmpty(strRE_ID))
                {
                    //取到ID后，检查该人员是否已拥有该三种人角色,如没有则直接创建
                    LK_US_SD_RO objUS_SD_RO = _LK_US_SD_RO_Service.GetOne(a => a.US_SD_RE_ID == strRE_ID && a.US_SD_US_ID == strUS_ID);
                    // An existing grant is left as it is, including its expiry. A new grant
                    // records the logged-in user as granter, the current time as grant time, and
                    // one year from now as expiry.
                    if (objUS_SD_RO == null)
                    {
                        LK_US_SD_RO objUS_SD_ROnew = new LK_US_SD_RO() { US_SD_RE_ID = strRE_ID, US_SD_RA_ID = LoginInfo.UserId, US_SD_US_ID = strUS_ID, US_SD_US_NA = strUS_NM, US_SD_RA_DT = DateTime.Now,US_SD_US_DT = DateTime.Now.AddYears(1)};
                        _LK_US_SD_RO_Service.Add(objUS_SD_ROnew, true);
                    }
                }
            }
            catch (Exception exp)
            {
                // The message names the person code so that SaveThreeUserWithPE_TypeAndRole can
                // report which person stopped the run.
                strMsg = "操作中断！在将工号【" + strUS_ID + "】分配到相应的三种人角色时出现错误，导致剩余记录未执行！" + "\n错误提示：" + exp.Message.ToString();
            }

            return strMsg;
        }

        /// <summary>
        /// Pairs a text with a value. It serves as a name-to-code entry in the reference lists and,
        /// through the two-argument constructor, as a role-ID/票种-ID pair.
        /// </summary>
        public class ObjectBaseExcel
        {
            public ObjectBaseExcel()
            {
            }

            public ObjectBaseExcel(string strText, string strValue)
            {
                this.Text = strText;
                this.Value = strValue;
            }
            public string Text { set; get; }
            public string Value { set; get; }
        }

        /// <summary>
        /// Describes one "票种|role" column of the people sheet: its ordinal in the table and the two
        /// parts of its header.
        /// </summary>
        private class objectTypeRole
        {
            public int INDEX { set; get; }
            public string SDRO_DE { set; get; }
            public string TYPE_DE { set; get; }

            public objectTypeRole()
            { }
        }
    }
}
