/*
 * Empty services that only bind BaseService to each common entity; every method they have comes
 * from it.
 */
using BrateRex.Qx.Module.Common.Domain;
using BrateRex.Qx.ORM.OpenAccess;

namespace BrateRex.Qx.Module.Common.Service
{
    public class C_USER_Service : BaseService<C_USER> { }

    public class T_ACCOUNT_Service : BaseService<T_ACCOUNT> { }

    public class T_ACCOUNT_GROUP_Service : BaseService<T_ACCOUNT_GROUP> { }
}
