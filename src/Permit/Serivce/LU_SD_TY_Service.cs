/*
 * Binds BaseService to LU_SD_TY and adds nothing else.
 */
using BrateRex.Qx.ORM.OpenAccess;
using BrateRex.Qx.Permit.Domain;

namespace BrateRex.Qx.Permit.Serivce
{
    public class LU_SD_TY_Service : BaseService<LU_SD_TY> { }
}
