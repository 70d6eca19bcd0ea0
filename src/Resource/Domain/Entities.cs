/*
 * Entity classes for roles and their links, keyed in QxContext. A role reaches a person in two
 * steps: LK_SD_RO pairs a role (SD_RO_RO_ID) with a ticket type (SD_RO_TY_ID) under its own id
 * SD_RO_RE_ID, and LK_US_SD_RO ties a person to that id through US_SD_RE_ID, as the tests join
 * them.
 */
using System;

namespace BrateRex.Qx.Resource.Domain
{
    /// <summary>
    /// 三种人角色
    /// </summary>
    public class LU_SD_RO
    {
        public string SD_RO_ID { get; set; }
        public string SD_RO_DE { get; set; }
        public string COMPANYID { get; set; }
    }

    /// <summary>
    /// 三种人角色与票种的关联
    /// </summary>
    public class LK_SD_RO
    {
        public string SD_RO_RE_ID { get; set; }
        public string SD_RO_RO_ID { get; set; }
        public string SD_RO_TY_ID { get; set; }
    }

    /// <summary>
    /// 人员拥有的三种人角色
    /// </summary>
    public class LK_US_SD_RO
    {
        public string US_SD_RE_ID { get; set; }
        public string US_SD_US_ID { get; set; }
        public string US_SD_US_NA { get; set; }
        public string US_SD_RA_ID { get; set; }
        /// <summary>
        /// In the tests US_SD_RA_ID holds the signed-in user who made the link, and US_SD_US_DT a
        /// date a year from today or 2050-12-31, depending on the saving method.
        /// </summary>
        public DateTime? US_SD_US_DT { get; set; }
        public DateTime? US_SD_RA_DT { get; set; }
    }

    public class LK_US_SD_RO_GQL
    {
        public string US_SD_RE_ID { get; set; }
        public string US_SD_US_ID { get; set; }
        public string US_SD_US_NA { get; set; }
        public string US_SD_RA_ID { get; set; }
        public DateTime? US_SD_US_DT { get; set; }
        public DateTime? US_SD_RA_DT { get; set; }
    }

    /// <summary>
    /// 人员的专业
    /// </summary>
    public class LK_US_ZY
    {
        public string US_ZY_US_ID { get; set; }
        public string US_ZY_ZY_ID { get; set; }
        public string COMPANYID { get; set; }
    }

    /// <summary>
    /// 人员的许可地点
    /// </summary>
    public class LK_US_ST
    {
        public string US_ST_US_ID { get; set; }
        public string US_ST_ST_ID { get; set; }
        public string COMPANYID { get; set; }
    }
}
