/*
 * Takes the next value of the named database sequence as text through DBHelper.QueryData; each
 * call uses up one value.
 */
namespace BrateRex.Qx.Sys.BLL
{
    /// <summary>
    /// 自动编号
    /// </summary>
    public class S_AutoCode
    {
        /// <summary>
        /// 取序列的下一个值作为新记录的编号
        /// </summary>
        public string GetRecNewID(string strSeqName, string strCompanyID)
        {
            return DBHelper.QueryData("select " + strSeqName + ".nextval from dual");
        }
    }
}
