namespace BrateRex.Qx.Security.Domain
{
    /// <summary>
    /// 人员所属的一个权限组
    /// </summary>
    public class T_ACCOUNT_GROUP
    {
        /// <summary>
        /// 权限组名称（T_ACCOUNT_GROUP.GROUP_NAME）
        /// </summary>
        public string GROUP_DESC { get; set; }
    }
}
