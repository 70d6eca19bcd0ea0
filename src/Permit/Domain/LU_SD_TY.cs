/*
 * Ticket-type lookup row keyed by LU_CODE; Helper finds codes by LU_DESC within one COMPANYID.
 */
namespace BrateRex.Qx.Permit.Domain
{
    /// <summary>
    /// 票种
    /// </summary>
    public class LU_SD_TY
    {
        public string LU_CODE { get; set; }
        public string LU_DESC { get; set; }
        public string COMPANYID { get; set; }
    }
}
