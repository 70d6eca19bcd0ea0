/*
 * Holds the signed-in company and user in static properties shared by every thread.
 */
namespace BrateRex.Qx
{
    /// <summary>
    /// 当前登录人：登录页面设置（此处由调用者设置）
    /// </summary>
    public static class LoginInfo
    {
        public static string CompanyCode { get; set; }
        public static string UserId { get; set; }
    }
}
