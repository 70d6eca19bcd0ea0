/*
 * Exercises SafetyResource against the database: reading, deleting, restoring, checking and saving
 * a person in c_user together with the login account in t_account. xUnit builds a new class
 * instance per test, so the constructor signs in as company C1 before each test. Every call shares
 * the info string, which the methods fill with a message and which some asserts print on failure.
 * The resource acts as person admin, the value expected in deleteid after a delete.
 */
using System;
using System.Collections;
using System.Data;
using BrateRex.Qx.Resource.HelperInfo;
using Xunit;

namespace BrateRex.Qx.Tests
{
    public class SafetyResourceTests
    {
        private readonly SafetyResource resource = new SafetyResource { Person = "admin" };
        /// <summary>
        /// Passed by ref to every call, it holds the message a method leaves behind, such as a
        /// refusal reason or a query error.
        /// </summary>
        private string info = null;

        public SafetyResourceTests()
        {
            Db.SignIn("C1");
        }

        [Fact]
        public void ResourceData_ReadsPersonWithLookupTexts_NotWhenDeleted()
        {
            Db.Run("insert into lu_us_title values('TI1','班长')",
                "insert into lu_sa_zy values('ZY1','电气','C1')",
                "insert into lu_pe_ro(pe_ro_id,pe_ro_de) values('RO1','工作负责人')",
                "insert into c_user(us_code,us_name,us_title,us_pezy_id,us_perole_id,us_memo,deleteflag) values('U1A','张三','TI1','ZY1','RO1','备注',0)",
                "insert into c_user(us_code,us_name,deleteflag) values('U1B','李四',1)");
            DataSet ds = new DataSet();

            Assert.True(resource.ResourceData("U1A", ref ds, "person", ref info));
            // Codes TI1, ZY1 and RO1 are expected back as their lookup texts, in the column order
            // code, name, title, profession, role, memo.
            Assert.Equal(new object[] { "U1A", "张三", "班长", "电气", "工作负责人", "备注" }, ds.Tables["person"].Rows[0].ItemArray);

            // Reading a deleted person still returns true, but the row is left out, so the named
            // table is empty.
            Assert.True(resource.ResourceData("U1B", ref ds, "deleted", ref info));
            Assert.Empty(ds.Tables["deleted"].Rows);
        }

        [Fact]
        public void ResourceRelatedWorkOrder_OneWhenLinked_ZeroWhenNot_TwoWhenQueryFails()
        {
            // The second value in lk_wk_mp decides the result: 0 for U2A gives 1 (linked), and 1
            // for U2B gives 0.
            Db.Run("insert into lk_wk_mp values('U2A',0)", "insert into lk_wk_mp values('U2B',1)");
            Assert.Equal(1, resource.ResourceRelatedWorkOrder("U2A", ref info));
            Assert.Equal(0, resource.ResourceRelatedWorkOrder("U2B", ref info));

            // The connection string is swapped only while the broken instance is built, then put
            // back. A failure afterwards shows the instance keeps the string it was created with.
            // The failed query gives 2 and an info message naming the missing database.
            string setting = DBHelper.ConnectString;
            DBHelper.ConnectString = setting + ";Database=qx_missing";
            SafetyResource broken = new SafetyResource();
            DBHelper.ConnectString = setting;
            Assert.Equal(2, broken.ResourceRelatedWorkOrder("U2A", ref info));
            Assert.Contains("qx_missing", info);
        }

        [Fact]
        public void DeleteResource_MarksDeleted_AndRestoreClearsIt()
        {
            Db.Run("insert into c_user(us_code,deleteflag,disabled) values('U3A',0,0)");

            Assert.True(resource.DeleteResource("U3A", ref info));
            // The || operator joins the flags into one string. A delete is expected to set
            // deleteflag and disabled to 1 and to record the acting person as deleteid.
            DataRow row = Db.Table("select deleteflag||'|'||disabled||'|'||deleteid flags,deletedate from c_user where us_code='U3A'").Rows[0];
            Assert.Equal("1|1|admin", row["flags"]);
            // deletedate must fall within a two-minute window around the test clock.
            Assert.InRange((DateTime)row["deletedate"], DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            // Passing false restores the person, setting both flags back to 0.
            Assert.True(resource.SetResourceDeleteSign("U3A", false, ref info));
            Assert.Equal("0|0", Db.Value("select deleteflag||'|'||disabled from c_user where us_code='U3A'"));
        }

        [Fact]
        public void UserIsExist_ZeroForLivePerson_OneForDeletedOrUnknown()
        {
            Db.Run("insert into c_user(us_code,deleteflag) values('U4A',0)", "insert into c_user(us_code,deleteflag) values('U4B',1)");
            // The result is a string, not a bool: "0" for a present, undeleted person, and "1"
            // both for a deleted code and for one never inserted.
            Assert.Equal("0", resource.UserIsExist("U4A"));
            Assert.Equal("1", resource.UserIsExist("U4B"));
            Assert.Equal("1", resource.UserIsExist("U4C"));
        }

        [Fact]
        public void SaveResource_AddsPersonWithAccount_ThenUpdatesBoth()
        {
            // EMPLOYEE_NAME, Company and US_TM_NM go to c_user. Company, ALIAS, the two
            // fingerprints and ACCOUNT_EXPIRYDATE go to t_account, with the last argument stored
            // as account_password.
            SortedList form = new SortedList { { "EMPLOYEE_NAME", "王五" }, { "Company", "C1" }, { "US_TM_NM", "一班" }, { "ALIAS", "wang5" },
                { "ACCOUNT_FINGERPRINT", "F1" }, { "ACCOUNT_FINGERBAK", "F2" }, { "ACCOUNT_EXPIRYDATE", "2030-01-31" } };
            Assert.True(resource.SaveResource("U5A", form, ref info, "pwd123"), info);
            Assert.Equal("王五|C1|一班|0", Db.Value("select us_name||'|'||us_company||'|'||us_tm_nm||'|'||deleteflag from c_user where us_code='U5A'"));
            Assert.Equal("C1|wang5|F1|F2|2030-01-31|pwd123", Db.Value("select account_company||'|'||account_alias||'|'||account_fingerprint||'|'||account_fingerbak||'|'||to_char(account_expirydate,'YYYY-MM-DD')||'|'||account_password from t_account where account_name='U5A'"));

            // Saving the same code again updates the existing person and account in place.
            form["EMPLOYEE_NAME"] = "王六";
            form["ALIAS"] = "wang6";
            form["ACCOUNT_EXPIRYDATE"] = "2031-02-28";
            Assert.True(resource.SaveResource("U5A", form, ref info, "pwd123"), info);
            Assert.Equal("王六", Db.Value("select us_name from c_user where us_code='U5A'"));
            Assert.Equal("wang6|2031-02-28", Db.Value("select account_alias||'|'||to_char(account_expirydate,'YYYY-MM-DD') from t_account where account_name='U5A'"));
        }

        [Fact]
        public void SaveResource_RefusesEmptyCodeAndTakenAliasWithoutSaving_ReadsChangesMadeMeanwhile()
        {
            Assert.False(resource.SaveResource("", new SortedList(), ref info, "pwd"));
            // An empty code is refused before anything is written, with this exact message left in
            // info.
            Assert.Equal("员工编号不能为空 ！", info);

            Assert.True(resource.SaveResource("U5B", new SortedList { { "ALIAS", "zhao" } }, ref info, "pwd"), info);
            // The alias check ignores case: ZHAO clashes with zhao, which U5B already holds.
            Assert.False(resource.SaveResource("U5C", new SortedList { { "ALIAS", "ZHAO" } }, ref info, "pwd"));
            Assert.Equal("员工登录别名已存在！", info);

            // Changes U5B's password outside SafetyResource. The next save must keep it, so an
            // update leaves account_password alone, and U5B's own alias does not count as taken.
            Db.Run("update t_account set account_password='changed' where account_name='U5B'");
            Assert.True(resource.SaveResource("U5B", new SortedList { { "ALIAS", "zhao" } }, ref info, "pwd"), info);
            Assert.Equal("changed", Db.Value("select account_password from t_account where account_name='U5B'"));

            // U5C was refused earlier, so this save is expected to create it with its new alias.
            Assert.True(resource.SaveResource("U5C", new SortedList { { "ALIAS", "qian" } }, ref info, "pwd"), info);
            Assert.Equal("qian", Db.Value("select account_alias from t_account where account_name='U5C'"));

            // Two people with no ALIAS both save, so a missing alias is not treated as a clash.
            Assert.True(resource.SaveResource("U5D", new SortedList(), ref info, "pwd"), info);
            Assert.True(resource.SaveResource("U5E", new SortedList(), ref info, "pwd"), info);
        }
    }
}
