/*
 * Creates accounts and sets passwords through the shared T_ACCOUNT_Service, committing each change
 * at once.
 */
using System;
using BrateRex.Qx.Module.Common.Domain;
using BrateRex.Qx.Module.Common.Service;

namespace BrateRex.Qx.Security.BLL
{
    /// <summary>
    /// 登录账号
    /// </summary>
    public class T_ACCOUNTBLL
    {
        /// <summary>
        /// 新建账号，成功返回1
        /// </summary>
        public int AddNewUserAccount(string strAccount, string strCompany)
        {
            try
            {
                // Any failure, such as an existing account name hitting the key, gives 0.
                SC<T_ACCOUNT_Service>.I.Add(new T_ACCOUNT { ACCOUNT_NAME = strAccount, ACCOUNT_COMPANY = strCompany }, true);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 设置账号的密码，成功返回1
        /// </summary>
        public int UpdateUserPwd(string strAccount, string strPwd)
        {
            // The account comes back untracked, so Update marks every column modified and writes
            // all of them back; a missing account gives 0, but save errors escape.
            T_ACCOUNT account = SC<T_ACCOUNT_Service>.I.GetOne(o => o.ACCOUNT_NAME == strAccount);
            if (account == null)
                return 0;
            account.ACCOUNT_PASSWORD = strPwd;
            SC<T_ACCOUNT_Service>.I.Update(account, true);
            return 1;
        }
    }
}
