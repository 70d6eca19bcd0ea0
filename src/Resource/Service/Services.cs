/*
 * Empty services binding BaseService to each resource entity; all of them share the thread's
 * context, so one service's uncommitted change is saved by another's commit.
 */
using BrateRex.Qx.ORM.OpenAccess;
using BrateRex.Qx.Resource.Domain;

namespace BrateRex.Qx.Resource.Service
{
    public class LU_SD_RO_Service : BaseService<LU_SD_RO> { }

    public class LK_SD_RO_Service : BaseService<LK_SD_RO> { }

    public class LK_US_SD_RO_Service : BaseService<LK_US_SD_RO> { }

    public class LK_US_SD_RO_GQL_Service : BaseService<LK_US_SD_RO_GQL> { }

    public class LK_US_ZY_Service : BaseService<LK_US_ZY> { }

    public class LK_US_ST_Service : BaseService<LK_US_ST> { }
}
