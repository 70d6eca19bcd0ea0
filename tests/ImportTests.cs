/*
 * Integration tests of SafetyResource against the live database. The Excel tests build a workbook
 * with a people sheet and a reference sheet, import it, and read the resulting rows back through
 * Db. Each test works in its own company code, C6 to C9, so their rows do not meet, and each
 * failure message is compared whole.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BrateRex.Qx.Module.Common.Domain;
using BrateRex.Qx.Resource.HelperInfo;
using ClosedXML.Excel;
using Xunit;

namespace BrateRex.Qx.Tests
{
    public class ImportTests
    {
        private readonly SafetyResource resource = new SafetyResource();

        /// <summary>
        /// Runs once, before the first test of the class; the import resolves sheet names against
        /// these C6 rows. The place row's code is LC6, the value the place links end up holding.
        /// </summary>
        static ImportTests()
        {
            Db.Run("insert into lu_sa_zy values('ZY6','电气','C6')",
                "insert into lu_pe_ro values('PR6','一号机组','LC6','C6')",
                "insert into lu_sd_ty values('TY6','电气工作票','C6')",
                "insert into lu_sd_ro values('RO6','工作负责人','C6')");
        }

        public ImportTests()
        {
            Db.SignIn("C6");
        }

        /// <summary>
        /// Row 0 holds the headers, and rows 1 and 2 hold two people; the theory below addresses
        /// cells by these indexes. The last header joins a ticket type and a role with |, and a 1
        /// under it gives that person the pair; the second person leaves it and most optional cells
        /// empty.
        /// </summary>
        private static object[][] People()
        {
            return new[]
            {
                new object[] { "人员编号", "人员姓名", "岗位", "专业", "许可地点", "部门", "登陆别名", "班组", "联系方式", "动火执行人资质", "高空作业资质编号",
                    "电工证编号", "到期时间", "是否年度发文", "是否外委单位", "外委单位", "是否禁用", "人员描述", "权限", "电气工作票|工作负责人" },
                new object[] { "U6A", "张一", "值长", "电气", "一号机组", "运行部", "zhang1", "一班", "13800000001", "DH1", "GK1",
                    "DG1", new DateTime(2030, 6, 30), "是", "否", null, "否", "描述一", "管理员", 1 },
                new object[] { "U6B", "张二", "值长", null, null, "运行部", null, "一班", null, null, null,
                    null, null, null, "是", "外委甲", "是", null, null, null },
            };
        }

        /// <summary>
        /// Posts, departments and teams carry their codes in this sheet, while professions, places
        /// and ticket types carry names only and are found in the database.
        /// </summary>
        private static object[][] Reference()
        {
            return new[]
            {
                new object[] { "岗位", "岗位编码", "专业", "许可地点", "部门", "部门编码", "班组", "班组编码", "票种", "权限" },
                new object[] { "值长", "GW1", "电气", "一号机组", "运行部", "BM1", "一班", "BZ1", "电气工作票", "管理员" },
            };
        }

        /// <summary>
        /// ClosedXML cells are 1-based, hence r + 1 and c + 1; a null becomes a blank cell and the
        /// DateTime a date cell. Each file gets a new GUID name, so the two imports in one test
        /// read two files.
        /// </summary>
        private static string Workbook(object[][] people, object[][] reference)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                foreach ((string name, object[][] rows) in new[] { ("人员", people), ("基础信息", reference) })
                {
                    IXLWorksheet sheet = book.AddWorksheet(name);
                    for (int r = 0; r < rows.Length; r++)
                        for (int c = 0; c < rows[r].Length; c++)
                            sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                }
                book.SaveAs(path);
            }
            return path;
        }

        [Fact]
        public void SaveExcelUsers_ImportsPeopleAccountsAndLinks_ImportingAgainUpdatesWithoutDuplicates()
        {
            object[][] people = People();
            Assert.Equal("", resource.SaveExcelUsers(Workbook(people, Reference()), "C6"));
            // Only the first person's name changes, so the second import must update the existing
            // rows rather than add or refuse them.
            people[1][1] = "张一一";
            Assert.Equal("", resource.SaveExcelUsers(Workbook(people, Reference()), "C6"));

            // The post, department and team codes come from the reference sheet, and 是/否 cells are
            // stored as 1 and 0.
            Assert.Equal("张一一|GW1|BM1|运行部|BZ1|一班|13800000001|DH1|GK1|DG1|1|0|0|描述一|C6",
                Db.Value("select us_name||'|'||us_title||'|'||us_departid||'|'||us_de_nm||'|'||us_tm_id||'|'||us_tm_nm||'|'||us_tel||'|'||us_dh_bh||'|'||us_gk_bh||'|'||us_dg_bh||'|'||us_annualdispatch||'|'||us_waiw||'|'||disabled||'|'||us_memo||'|'||us_company from c_user where us_code='U6A'"));
            Assert.Equal("1|外委甲|1", Db.Value("select us_waiw||'|'||re_su_st||'|'||disabled from c_user where us_code='U6B'"));
            Assert.Equal("zhang1|2030-06-30", Db.Value("select account_alias||'|'||to_char(account_expirydate,'YYYY-MM-DD') from t_account where account_name='U6A'"));
            Assert.Equal("ZY6", Db.Value("select group_concat(us_zy_zy_id) from lk_us_zy where us_zy_us_id='U6A'"));
            Assert.Equal("LC6", Db.Value("select group_concat(us_st_st_id) from lk_us_st where us_st_us_id='U6A'"));
            Assert.Equal("管理员", Db.Value("select group_concat(group_name) from t_account_group where account_name='U6A'"));
            // Exactly one role-to-ticket-type row exists after two imports, and only the first
            // person, whose cell held 1, is linked to it.
            Assert.Equal("1", Db.Value("select count(*) from lk_sd_ro where sd_ro_ro_id='RO6' and sd_ro_ty_id='TY6'"));
            Assert.Equal("U6A", Db.Value("select group_concat(us_sd_us_id) from lk_us_sd_ro u join lk_sd_ro r on u.us_sd_re_id=r.sd_ro_re_id where r.sd_ro_ro_id='RO6'"));
        }

        [Fact]
        public void SaveExcelUsers_ReportsReferenceRowsWithoutCodeOrUnknownInDatabase()
        {
            object[][] reference = Reference();
            // Replaces the only reference row: a post, department and team without codes, and a
            // profession, place and ticket type unknown in C6; the permission stays empty.
            reference[1] = new object[] { "司机", null, "机械", "二号机组", "财务部", null, "三班", null, "热力票", null };

            // All problems come back in one string, one line per column in sheet order, each
            // listing the names followed by a full-width comma; the empty permission adds no line.
            Assert.Equal("在工作表“基础信息”中有些岗位没有填写岗位编号！例如：司机，。\n"
                + "在工作表“基础信息”中有些专业在数据库表中查询不到对应的专业编号！例如：机械，。\n"
                + "在工作表“基础信息”中有些许可地点在数据库表中查询不到对应的编号！例如：二号机组，。\n"
                + "在工作表“基础信息”中有些部门没有填写部门编号！例如：财务部，。\n"
                + "在工作表“基础信息”中有些班组没有填写班组编号！例如：三班，。\n"
                + "在工作表“基础信息”中有些票种在数据库表中查询不到对应的票类型编号！例如：热力票，。\n",
                resource.SaveExcelUsers(Workbook(People(), reference), "C6"));
        }

        /// <summary>
        /// Each case writes one cell, a header when row is 0 or the second person when row is 2,
        /// and expects exactly that message. The role 工作负责人 passes although the reference sheet has
        /// no role column; it is the role inserted for C6 above. A post, department or team missing
        /// from the reference sheet is reported as lacking a code, and a missing profession, place
        /// or permission as absent.
        /// </summary>
        [Theory]
        [InlineData(0, 19, "|工作负责人", "当前导入工作表人员中的第20列的列标题格式不对,请按格式[票种|三种人角色]校正!")]
        [InlineData(0, 19, "热力票|工作负责人", "第20列中的[热力票]不存在工作表基础信息的[票种]中!请检查[票种]中的基础数据是否完善,或列标题是否书写正确!")]
        [InlineData(0, 19, "电气工作票|许可人", "第20列中的[许可人]不存在工作表基础信息的[三种人角色]中!请检查[三种人角色]中的基础数据是否完善,或列标题是否书写正确!")]
        [InlineData(2, 0, "U6A", "数据有误!出现重复的人员编号:U6A,请修正后再重新导入!")]
        [InlineData(2, 1, null, "有些人员编号或人员姓名为空没有填写！请补充完善！")]
        [InlineData(2, 0, null, "有些人员编号或人员姓名为空没有填写！请补充完善！")]
        [InlineData(2, 2, "司机", "这些岗位:[司机],没有填写岗位编码,请补充完善!")]
        [InlineData(2, 18, "访客", "在工作表基础信息的权限栏中不存在以下这些权限：\n[访客],请检查修正！")]
        [InlineData(2, 3, "机械", "在工作表基础信息的专业栏中不存在以下这些专业：\n[机械],请检查修正！")]
        [InlineData(2, 4, "二号机组", "在工作表基础信息的许可地点栏中不存在以下这些许可地点：\n[二号机组],请检查修正！")]
        [InlineData(2, 5, "财务部", "这些部门:[财务部],没有填写部门编码,请补充完善!")]
        [InlineData(2, 7, "三班", "这些班组:[三班],没有填写班组编码,请补充完善!")]
        public void SaveExcelUsers_ReportsPeopleSheetErrors(int row, int column, string value, string message)
        {
            object[][] people = People();
            people[row][column] = value;
            Assert.Equal(message, resource.SaveExcelUsers(Workbook(people, Reference()), "C6"));
        }

        [Fact]
        public void SaveUser_Info_AddsPersonAccountAndLinks_SavingAgainReplacesThem()
        {
            // The profession and place codes here match no lookup row and are still stored, so
            // this method takes codes, not names.
            C_USER user = new C_USER { US_CODE = "U7A", US_NAME = "孙八", US_TM_ID = "BZ7", US_TM_NM = "七班" };
            Assert.Equal("", resource.SaveUser_Info(user, new List<string> { "ZY7A", "ZY7B" }, new List<string> { "ST7A" },
                "sun8", "2030-05-01", "C7", new List<string> { "组A", "组B" }, true));
            // An unset US_WAIW is stored as 0, and a first save sets US_IFUPDATE to 2.
            Assert.Equal("孙八|七班|0|2", Db.Value("select us_name||'|'||us_tm_nm||'|'||us_waiw||'|'||us_ifupdate from c_user where us_code='U7A' and us_company='C7'"));
            Assert.Equal("C7|sun8|2030-05-01", Db.Value("select account_company||'|'||account_alias||'|'||to_char(account_expirydate,'YYYY-MM-DD') from t_account where account_name='U7A'"));

            user.US_NAME = "孙九";
            // A second save of the same code updates the person and account and replaces the
            // profession, place and group lists rather than adding to them: ZY7A and ZY7B give way
            // to ZY7C.
            Assert.Equal("", resource.SaveUser_Info(user, new List<string> { "ZY7C" }, new List<string> { "ST7B" },
                "sun9", "2031-05-01", "C7", new List<string> { "组C" }, true));
            Assert.Equal("孙九|1", Db.Value("select us_name||'|'||us_ifupdate from c_user where us_code='U7A'"));
            Assert.Equal("sun9|2031-05-01", Db.Value("select account_alias||'|'||to_char(account_expirydate,'YYYY-MM-DD') from t_account where account_name='U7A'"));
            Assert.Equal("ZY7C", Db.Value("select group_concat(us_zy_zy_id) from lk_us_zy where us_zy_us_id='U7A'"));
            Assert.Equal("ST7B", Db.Value("select group_concat(us_st_st_id) from lk_us_st where us_st_us_id='U7A'"));
            Assert.Equal("组C", Db.Value("select group_concat(group_name) from t_account_group where account_name='U7A'"));
        }

        [Fact]
        public void SaveUser_Info_RefusesMissingUserOrCode_AndMissingFieldsWhenCompanyRequiresThem()
        {
            // A null user or an empty code is refused whatever the company's settings.
            Assert.Equal("操作中断！空对象无法保存！", resource.SaveUser_Info(null, null, null, null, null, "C7", null, false));
            Assert.Equal("操作中断！人员编号不能为空！", resource.SaveUser_Info(new C_USER(), null, null, null, null, "C7", null, false));

            // US_CheckMN set to 1 for C7M makes name, alias, team and outside-unit flag required;
            // each following call fills one more field to reach the next check, which shows the
            // order of the checks.
            Db.Run("insert into t_config_ast values('C7M','US_CheckMN','1')");
            Db.SignIn("C7M");
            C_USER user = new C_USER { US_CODE = "U7M" };
            Assert.Equal("操作中断！人员姓名不能为空！", resource.SaveUser_Info(user, null, null, "alias", null, "C7M", null, false));
            user.US_NAME = "钱十";
            Assert.Equal("操作中断！登陆别名不能为空！", resource.SaveUser_Info(user, null, null, "", null, "C7M", null, false));
            Assert.Equal("操作中断！班组不能为空！", resource.SaveUser_Info(user, null, null, "alias", null, "C7M", null, false));
            user.US_TM_ID = "BZ";
            user.US_TM_NM = "班";
            Assert.Equal("操作中断！是否外委单位不能为空！", resource.SaveUser_Info(user, null, null, "alias", null, "C7M", null, false));
            Assert.Equal("0", Db.Value("select count(*) from c_user where us_code='U7M'"));
        }

        [Fact]
        public void SaveThreeUserWithPE_TypeAndRole_MakesRoleLinkOnceAndGivesItForAYear()
        {
            // ObjectBaseExcel takes the role first and the ticket type second, as the query below
            // filters them.
            List<SafetyResource.ObjectBaseExcel> roles = new List<SafetyResource.ObjectBaseExcel> { new SafetyResource.ObjectBaseExcel("RO8", "TY8") };
            Assert.Equal("", resource.SaveThreeUserWithPE_TypeAndRole("U8A", "周九", roles, "C8"));
            Assert.Equal("", resource.SaveThreeUserWithPE_TypeAndRole("U8A", "周九", roles, "C8"));
            // A blank person code returns "" yet creates not even the role-to-ticket-type row.
            Assert.Equal("", resource.SaveThreeUserWithPE_TypeAndRole("", "无名", new List<SafetyResource.ObjectBaseExcel> { new SafetyResource.ObjectBaseExcel("RO8X", "TY8") }, "C8"));

            DataTable links = Db.Table("select r.sd_ro_re_id,u.us_sd_us_na,u.us_sd_ra_id,u.us_sd_us_dt from lk_sd_ro r join lk_us_sd_ro u on u.us_sd_re_id=r.sd_ro_re_id where r.sd_ro_ro_id='RO8' and r.sd_ro_ty_id='TY8'");
            DataRow link = Assert.Single(links.Rows.Cast<DataRow>());
            // The link id comes from sequence SEQ_LK_SD_RO, so it is below the sequence's next
            // value.
            Assert.True(int.Parse((string)link["sd_ro_re_id"]) < int.Parse(Db.Value("select SEQ_LK_SD_RO.nextval from dual")));
            // The grantor is LoginInfo.UserId, set to admin by SignIn, and the date is one year
            // from today.
            Assert.Equal(("周九", "admin"), ((string)link["us_sd_us_na"], (string)link["us_sd_ra_id"]));
            Assert.Equal(DateTime.Today.AddYears(1), ((DateTime)link["us_sd_us_dt"]).Date);
            Assert.Equal("0", Db.Value("select count(*) from lk_sd_ro where sd_ro_ro_id='RO8X'"));
        }

        [Fact]
        public void SaveExcelResource_AddsMissingRoleMembersAndGroups_NothingWithoutRoleLink()
        {
            // The method has no company parameter, yet it finds the C9 role and ticket type by
            // name, and C9 is set only through SignIn.
            Db.SignIn("C9");
            // U9A is already linked, granted by boss, so the import must keep that row.
            Db.Run("insert into lu_sd_ro values('RO9','许可人','C9')", "insert into lu_sd_ty values('TY9','热力票','C9')",
                "insert into lk_sd_ro values('RE9','RO9','TY9')", "insert into lk_us_sd_ro values('RE9','U9A','吴一','boss',sysdate,sysdate)");
            DataTable list = new DataTable();
            list.Columns.Add("人员工号");
            list.Columns.Add("姓名");
            list.Rows.Add("U9A", "吴一");
            list.Rows.Add("U9B", "吴二");

            Assert.Equal("导入成功！", resource.SaveExcelResource(list, "许可人", "热力票", "三种人"));
            // U9A keeps its grantor, and only U9B is added, by admin with the date 2050-12-31.
            Assert.Equal("U9A:boss,U9B:admin:2050-12-31", Db.Value("select group_concat(us_sd_us_id||':'||us_sd_ra_id||case when us_sd_us_id='U9B' then ':'||to_char(us_sd_us_dt,'YYYY-MM-DD') end order by us_sd_us_id) from lk_us_sd_ro where us_sd_re_id='RE9'"));
            Assert.Equal("U9A,U9B", Db.Value("select group_concat(account_name order by account_name) from t_account_group where group_name='三种人' and group_company='C9'"));

            list.Rows.Add("U9C", "吴三");
            // No role link exists for 电气票 in C9, so the call returns "" and adds no member and no
            // group row, not even for U9C.
            Assert.Equal("", resource.SaveExcelResource(list, "许可人", "电气票", "三种人"));
            Assert.Equal("0", Db.Value("select count(*) from t_account_group where account_name='U9C'"));
        }
    }
}
