/*
 * Extension wrappers for string.IsNullOrEmpty, which also works on a null receiver, and for
 * string.Format.
 */
namespace BrateRex.Qx.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
