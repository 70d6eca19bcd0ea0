/*
 * Entity classes for people, login accounts and account-to-group rows, mapped by QxContext, which
 * sets their keys: US_CODE, ACCOUNT_NAME, and the three group columns together. The context has no
 * DbSet properties, so each class maps to the table of its own name. The tests read US_WAIW,
 * US_ANNUALDISPATCH and DISABLED as 0 or 1, and US_IFUPDATE as 2 after a first save and 1 after a
 * later one.
 */
using System;

namespace BrateRex.Qx.Module.Common.Domain
{
    /// <summary>
    /// 人员
    /// </summary>
    public class C_USER
    {
        public string US_CODE { get; set; }
        public string US_NAME { get; set; }
        public string US_TITLE { get; set; }
        public string US_DEPARTID { get; set; }
        public string US_DE_NM { get; set; }
        public string US_TM_ID { get; set; }
        public string US_TM_NM { get; set; }
        public string US_TEL { get; set; }
        public string US_DH_BH { get; set; }
        public string US_GK_BH { get; set; }
        public string US_DG_BH { get; set; }
        public int? US_ANNUALDISPATCH { get; set; }
        public int? US_WAIW { get; set; }
        public int? DISABLED { get; set; }
        public string RE_SU_ST { get; set; }
        public string US_MEMO { get; set; }
        public string US_COMPANY { get; set; }
        public string US_ACCOUNT { get; set; }
        public string US_EXPERT { get; set; }
        public int? US_IFUPDATE { get; set; }
        public int? US_SECTION { get; set; }
        public DateTime? US_RAISEDATE { get; set; }
        public int? DELETEFLAG { get; set; }
    }

    /// <summary>
    /// 登录账号
    /// </summary>
    public class T_ACCOUNT
    {
        public string ACCOUNT_NAME { get; set; }
        public string ACCOUNT_COMPANY { get; set; }
        public string ACCOUNT_PASSWORD { get; set; }
        public string ACCOUNT_ALIAS { get; set; }
        public string ACCOUNT_FINGERPRINT { get; set; }
        public string ACCOUNT_FINGERBAK { get; set; }
        public DateTime? ACCOUNT_EXPIRYDATE { get; set; }
    }

    /// <summary>
    /// 账号所属的权限组
    /// </summary>
    public class T_ACCOUNT_GROUP
    {
        /// <summary>
        /// The key spans all three columns, so one account can hold the same group name in several
        /// companies, but only once in each.
        /// </summary>
        public string ACCOUNT_NAME { get; set; }
        public string GROUP_NAME { get; set; }
        public string GROUP_COMPANY { get; set; }
    }
}
