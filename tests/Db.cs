/*
 * Test helpers over DBHelper: Run asserts that each statement returns "", so a failed arrange
 * stops the test with the database's message. Parallel tests are off for the assembly because the
 * tests share the static LoginInfo and the database.
 */
using System.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrateRex.Qx.Tests
{
    /// <summary>
    /// Arranges and reads rows of the database through DBHelper.
    /// </summary>
    static class Db
    {
        public static void Run(params string[] sqls)
        {
            foreach (string sql in sqls)
                Assert.Equal("", DBHelper.UpdataToDatabase(sql));
        }

        public static string Value(string sql)
        {
            return DBHelper.QueryData(sql);
        }

        public static DataTable Table(string sql)
        {
            return DBHelper.QueryToDataSet(sql).Tables[0];
        }

        public static void SignIn(string company)
        {
            LoginInfo.CompanyCode = company;
            LoginInfo.UserId = "admin";
        }
    }
}
