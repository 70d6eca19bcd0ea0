/*
 * Reads, removes and adds an account's group rows within one company through the shared
 * T_ACCOUNT_GROUP_Service. Reads return the Security.Domain type, which carries only the group
 * name; the changing methods commit at once and turn any exception into 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrateRex.Qx.Module.Common.Service;

namespace BrateRex.Qx.Security.BLL
{
    /// <summary>
    /// 人员与权限组
    /// </summary>
    public class T_ACCOUNT_GROUPBLL
    {
        public IList<BrateRex.Qx.Security.Domain.T_ACCOUNT_GROUP> GetGroupListByUserID(string strUserId, string strCompany)
        {
            // The filter runs in the database; copying GROUP_NAME into GROUP_DESC happens in
            // memory on the loaded rows.
            return SC<T_ACCOUNT_GROUP_Service>.I.GetList(o => o.ACCOUNT_NAME == strUserId && o.GROUP_COMPANY == strCompany)
                .Select(o => new BrateRex.Qx.Security.Domain.T_ACCOUNT_GROUP { GROUP_DESC = o.GROUP_NAME }).ToList();
        }

        /// <summary>
        /// 将人员移出权限组，成功返回1
        /// </summary>
        public int DeleteUserFromGroup(string strUserId, string strGroupDesc, string strCompany)
        {
            try
            {
                T_ACCOUNT_GROUP_Service service = SC<T_ACCOUNT_GROUP_Service>.I;
                // Removes every matching row, at most one under the three-column key; no match
                // still returns 1.
                service.Delete(service.GetList(o => o.ACCOUNT_NAME == strUserId && o.GROUP_NAME == strGroupDesc && o.GROUP_COMPANY == strCompany), true);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 将人员分配到各权限组（已在组中的不重复添加），成功返回1
        /// </summary>
        public int AssignUserToGroups(string strUserId, ArrayList arrGroup, string strCompany)
        {
            try
            {
                T_ACCOUNT_GROUP_Service service = SC<T_ACCOUNT_GROUP_Service>.I;
                // Each item is cast to string, so an item of any other type throws and the method
                // returns 0.
                foreach (string strGroup in arrGroup)
                {
                    // Each group is saved on its own, so a failure partway leaves the earlier
                    // groups saved while returning 0; a name listed twice is skipped the second
                    // time because the first is already in the database.
                    if (service.GetOne(o => o.ACCOUNT_NAME == strUserId && o.GROUP_NAME == strGroup && o.GROUP_COMPANY == strCompany) == null)
                        service.Add(new BrateRex.Qx.Module.Common.Domain.T_ACCOUNT_GROUP { ACCOUNT_NAME = strUserId, GROUP_NAME = strGroup, GROUP_COMPANY = strCompany }, true);
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
