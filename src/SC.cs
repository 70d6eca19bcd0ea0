/*
 * One instance per type, made on first use of SC<T> and shared by every thread.
 */
namespace BrateRex.Qx
{
    /// <summary>
    /// 服务、业务类的共用实例：SC&lt;X&gt;.I
    /// </summary>
    public static class SC<T> where T : new()
    {
        public static readonly T I = new T();
    }
}
