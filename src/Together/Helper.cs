/*
 * Maps a lookup description to its code with one DBHelper.QueryData query per call, always
 * filtered by company, with both values passed through SqlText first. No matching row gives "";
 * when several rows match, the first row the database returns wins, with no order set.
 */
namespace BrateRex.Qx.Together
{
    /// <summary>
    /// 按名称查询基础数据的编号，查询不到时返回""
    /// </summary>
    public static class Helper
    {
        private static string SqlText(string strValue)
        {
            // Doubles each quote, so a'b becomes 'a''b' in the SQL; null passes through and
            // concatenates as nothing, so a null value matches only an empty column.
            return strValue == null ? strValue : strValue.Replace("'", "''");
        }

        /// <summary>
        /// 专业编号（LU_SA_ZY）
        /// </summary>
        public static string GetZY_IDByDesc(string strDesc, string strCompanyID)
        {
            return DBHelper.QueryData("select lu_code from lu_sa_zy where lu_desc='" + SqlText(strDesc) + "' and companyid='" + SqlText(strCompanyID) + "'");
        }

        /// <summary>
        /// 许可地点编号（LU_PE_RO）
        /// </summary>
        public static string GetPe_Role_IDByDesc(string strDesc, string strCompanyID)
        {
            return DBHelper.QueryData("select lu_code from lu_pe_ro where pe_ro_de='" + SqlText(strDesc) + "' and companyid='" + SqlText(strCompanyID) + "'");
        }

        /// <summary>
        /// 票种编号（LU_SD_TY）
        /// </summary>
        public static string GetPE_TY_IDWithName(string strCompanyID, string strName)
        {
            // This method and the next take the company first, unlike the two above.
            return DBHelper.QueryData("select lu_code from lu_sd_ty where lu_desc='" + SqlText(strName) + "' and companyid='" + SqlText(strCompanyID) + "'");
        }

        /// <summary>
        /// 三种人角色编号（LU_SD_RO）
        /// </summary>
        public static string GetSD_RO_IDByName(string strCompanyID, string strName)
        {
            return DBHelper.QueryData("select sd_ro_id from lu_sd_ro where sd_ro_de='" + SqlText(strName) + "' and companyid='" + SqlText(strCompanyID) + "'");
        }

        /// <summary>
        /// 公司的设置项（T_CONFIG_AST）
        /// </summary>
        public static string getConfig_AST(string strCompanyID, string strKey)
        {
            return DBHelper.QueryData("select ast_value from t_config_ast where companyid='" + SqlText(strCompanyID) + "' and ast_key='" + SqlText(strKey) + "'");
        }
    }
}
