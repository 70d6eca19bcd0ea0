/*
 * Fills Telerik RadGrid controls one page at a time from SQL. Each method works out the grid's row
 * window from CurrentPageIndex and PageSize and fetches only that window through a row_number()
 * subquery. It then runs a count query with the same filter, so the grid can size its pager
 * through VirtualItemCount with custom paging on. Personnel rows are bound as a DataSet, while
 * role rows are mapped into the nested RoleGQLTemp and USListTemp classes. No state is kept
 * between calls.
 */
using BrateRex.Qx.Extensions;
using BrateRex.Qx.Resource.Service;
using BrateRex.Qx.Resource.Domain;
using BrateRex.Qx.Sys;
using Telerik.Web.UI;
using System;
using BrateRex.Qx.Module.Common.Service;
using System.Text;

namespace BrateRex.Qx.Resource.HelperInfo
{
    public class ResourceBindHelper
    {
        /// <summary>
        /// GetWhere is appended straight after "where 1=1", so it must be empty or begin with a
        /// connector such as " and ...". It is not escaped here.
        /// </summary>
        public void BindPersonnel(RadGrid dgMain, string GetWhere)
        {
            // Row numbers are 1-based and inclusive. For example, page index 2 with page size 10
            // gives rows 21 through 30.
            int id = dgMain.CurrentPageIndex * dgMain.PageSize + 1;//页码从0开始
            int id2 = (dgMain.CurrentPageIndex + 1) * dgMain.PageSize;

            string querySql = "select * from (select row_number() over(order by us_code desc) rn,C.us_code,C.us_name,C.US_DEPARTID,C.DISABLED,C.US_DE_NM,C.US_TM_NM,L.US_TI_CODE,L.us_ti_description,t.ACCOUNT_EXPIRYDATE,C.RE_SU_ST,C.US_ANNUALDISPATCH from C_User C left join LU_US_TITLE L on C.US_TITLE=L.US_TI_CODE left join lu_sa_zy z on c.us_pezy_id=z.lu_code and z.companyid=c.us_company left join t_account t on t.ACCOUNT_NAME = C.us_code where 1=1 " + GetWhere + " ) where rn between " + id + " and " + id2;
            dgMain.DataSource = DBHelper.QueryToDataSet(querySql);//查询的数据
            // This count uses the same joins and filter as the page query, so VirtualItemCount
            // matches the full result rather than the current page.
            string queryCount = "select count(us_code) from C_User C left join LU_US_TITLE L on C.US_TITLE=L.US_TI_CODE left join lu_sa_zy z on c.us_pezy_id=z.lu_code and z.companyid=c.us_company left join t_account t on t.ACCOUNT_NAME = C.us_code where 1=1 " + GetWhere;
            queryCount = DBHelper.QueryData(queryCount);//返回数据的个数
            // An empty count result becomes 0 instead of making Convert.ToInt32 throw.
            dgMain.VirtualItemCount = (queryCount.IsNullOrEmpty()) ? 0 : Convert.ToInt32(queryCount);
            dgMain.AllowCustomPaging = true;
        }
        /// <summary>
        /// 绑定角色
        /// </summary>
        /// <param name="RadGrid1"></param>
        /// <param name="cboRole"></param>
        public void BindSafetyRole_GQL(RadGrid RadGrid1, string cboRole)
        {
            LK_US_SD_RO_GQL_Service lkUsSdRoGql = new LK_US_SD_RO_GQL_Service();
            // Doubling single quotes lets the role value sit inside a SQL string literal, and null
            // is treated as an empty role.
            string safeRole = (cboRole ?? string.Empty).Replace("'", "''");
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select * from (select row_number() over(order by US_SD_US_NA desc)  Order_Num, US_SD_RE_ID,US_SD_RA_ID,US_SD_US_DT,US_SD_US_ID,US_SD_RA_DT,US_SD_US_NA from LK_US_SD_RO_GQL WHERE US_SD_RE_ID='" + safeRole + "'");
            // This uses the same 1-based inclusive window as BindPersonnel: page index 0 with page
            // size 20 selects Order_Num 1 through 20.
            strSql.Append(") where Order_Num between " + (RadGrid1.CurrentPageIndex * RadGrid1.PageSize + 1) + " and " + RadGrid1.PageSize * (RadGrid1.CurrentPageIndex + 1));
            var lst = lkUsSdRoGql.GetListBySQL<RoleGQLTemp>(strSql.ToString());
            RadGrid1.DataSource = lst;
            //查询总数
            object count = lkUsSdRoGql.GetCountBySQL<object>("select count(1) from LK_US_SD_RO_GQL WHERE US_SD_RE_ID='" + safeRole + "'");
            RadGrid1.AllowCustomPaging = true;
            // Convert.ToInt32 on a null object returns 0, so an absent count leaves the pager
            // empty instead of failing.
            RadGrid1.VirtualItemCount = Convert.ToInt32(count);
        }
        public void BindResources(RadGrid dgMain, string usCode)
        {
            // The quotes are escaped the same way as in BindSafetyRole_GQL, because the user code
            // is embedded in both the page query and the count query.
            string safeCode = (usCode ?? string.Empty).Replace("'", "''");
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (select row_number() over(order by a.US_SD_RE_ID) rn,a.US_SD_US_ID,a.US_SD_US_DT,a.US_SD_RE_ID,a.US_SD_RA_ID,a.US_SD_US_NA,SD_RO_RE_ID,SD_RO_TY_ID,SD_RO_RO_ID,c.SD_RO_DE from LK_US_SD_RO a left join LK_SD_RO b on a.US_SD_RE_ID=b.SD_RO_RE_ID left join LU_SD_RO c on b.SD_RO_RO_ID=c.Sd_Ro_Id where US_SD_US_ID='" + safeCode + "'");
            strSql.Append(") where rn between " + (dgMain.CurrentPageIndex * dgMain.PageSize + 1) + " and " + dgMain.PageSize * (dgMain.CurrentPageIndex + 1));
            var cUserService = SC<C_USER_Service>.I;
            var ulst = cUserService.GetListBySQL<USListTemp>(strSql.ToString());
            dgMain.DataSource = ulst;
            // The count repeats the page query's joins, so each user role that matches several
            // LK_SD_RO rows is counted once per match, just as those rows are paged.
            object obj = cUserService.GetCountBySQL<object>("select count(*) from LK_US_SD_RO a left join LK_SD_RO b on a.US_SD_RE_ID=b.SD_RO_RE_ID left join LU_SD_RO c on b.SD_RO_RO_ID=c.Sd_Ro_Id where US_SD_US_ID='" + safeCode + "'");
            dgMain.AllowCustomPaging = true;
            dgMain.VirtualItemCount = Convert.ToInt32(obj);
        }


        /// <summary>
        /// Property names match the column aliases of the BindSafetyRole_GQL query, and Order_Num
        /// carries its row_number() value.
        /// </summary>
        public class RoleGQLTemp
        {
            public Int32 Order_Num { get; set; }
            public string US_SD_RE_ID { get; set; }
            public string US_SD_RA_ID { get; set; }
            public DateTime US_SD_US_DT { get; set; }
            public string US_SD_US_ID { get; set; }
            public DateTime US_SD_RA_DT { get; set; }
            public string US_SD_US_NA { get; set; }

        }

        /// <summary>
        /// 查询人员对应角色
        /// </summary>
        public class USListTemp
        {
            public string US_SD_RE_ID { get; set; }
            public string US_SD_RA_ID { get; set; }
            public string US_SD_US_NA { get; set; }
            public string SD_RO_RE_ID { get; set; }
            public string SD_RO_TY_ID { get; set; }
            public string SD_RO_RO_ID { get; set; }
            public string SD_RO_DE { get; set; }
            public string US_SD_US_ID { get; set; }
            public DateTime US_SD_US_DT { get; set; }
        }
    }
}
