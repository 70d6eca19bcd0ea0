/*
 * Checks that ResourceBindHelper's Bind methods fill a RadGrid one page at a time. Each test seeds
 * rows with Db.Run and sets PageSize and CurrentPageIndex on a fresh grid before calling a Bind
 * method. It then reads back the page left in DataSource and the total left in VirtualItemCount.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BrateRex.Qx.Resource.HelperInfo;
using Telerik.Web.UI;
using Xunit;

namespace BrateRex.Qx.Tests
{
    public class ResourceBindHelperTests
    {
        private readonly ResourceBindHelper helper = new ResourceBindHelper();

        [Fact]
        public void BindPersonnel_PagesTheCompanysPeople_NewestCodeFirst()
        {
            for (int i = 1; i <= 5; i++)
                Db.Run("insert into c_user(us_code,us_name,us_company) values('U10P" + i + "','人员" + i + "','C10')");
            // This user belongs to another company, so the company filter must keep it out of both
            // the page and the count of 5.
            Db.Run("insert into c_user(us_code,us_company) values('U10P9','C99')");
            RadGrid grid = new RadGrid { PageSize = 2 };

            helper.BindPersonnel(grid, " and C.US_COMPANY='C10'");
            Assert.Equal(new[] { "U10P5", "U10P4" }, Codes(grid));
            Assert.Equal(5, grid.VirtualItemCount);
            Assert.True(grid.AllowCustomPaging);

            // With codes sorted descending, the pages of size 2 are P5,P4 | P3,P2 | P1, so page 1
            // skips two rows and holds P3 and P2.
            grid.CurrentPageIndex = 1;
            helper.BindPersonnel(grid, " and C.US_COMPANY='C10'");
            Assert.Equal(new[] { "U10P3", "U10P2" }, Codes(grid));
        }

        private static IEnumerable<string> Codes(RadGrid grid)
        {
            // The personnel binder is expected to hand the grid a DataSet whose first table has a
            // us_code column.
            return ((DataSet)grid.DataSource).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["us_code"]);
        }

        [Fact]
        public void BindSafetyRole_GQL_PagesTheRelationsMembers_QuoteDoesNoHarm()
        {
            foreach (string name in new[] { "甲", "乙", "丙" })
                Db.Run("insert into lk_us_sd_ro_gql values('R11','R11" + name + "','" + name + "','admin',sysdate,sysdate)");
            RadGrid grid = new RadGrid { PageSize = 2, CurrentPageIndex = 1 };

            helper.BindSafetyRole_GQL(grid, "R11");
            // Three members at page size 2 leave only the third on page 1. Order_Num 3 shows
            // numbering runs across the whole list rather than restarting per page.
            ResourceBindHelper.RoleGQLTemp member = Assert.Single((IList<ResourceBindHelper.RoleGQLTemp>)grid.DataSource);
            Assert.Equal(3, member.Order_Num);
            Assert.Equal(3, grid.VirtualItemCount);

            grid.CurrentPageIndex = 0;
            // A key containing a quote is expected to match no relation, giving an empty list and
            // a total of 0.
            helper.BindSafetyRole_GQL(grid, "R11' or 'a'='a");
            Assert.Empty((IList<ResourceBindHelper.RoleGQLTemp>)grid.DataSource);
            Assert.Equal(0, grid.VirtualItemCount);
        }

        [Fact]
        public void BindResources_PagesPersonsRolesWithRoleTextAndTicketType()
        {
            Db.Run("insert into lu_sd_ro values('RO12','工作票签发人','C12')",
                "insert into lk_sd_ro values('RE12','RO12','TY12')",
                "insert into lk_us_sd_ro values('RE12','U12A','赵七','admin',sysdate,sysdate)",
                "insert into lk_us_sd_ro values('RE11A','U12A','赵七','admin',sysdate,sysdate)",
                "insert into lk_us_sd_ro values('RE11B','U12A','赵七','admin',sysdate,sysdate)");
            RadGrid grid = new RadGrid { PageSize = 2, CurrentPageIndex = 1 };

            // U12A holds three relations, but only RE12 has role and type rows. Page 1 is expected
            // to hold RE12 alone, while the total of 3 still counts RE11A and RE11B.
            helper.BindResources(grid, "U12A");
            ResourceBindHelper.USListTemp role = Assert.Single((IList<ResourceBindHelper.USListTemp>)grid.DataSource);
            Assert.Equal(("工作票签发人", "TY12", "赵七"), (role.SD_RO_DE, role.SD_RO_TY_ID, role.US_SD_US_NA));
            Assert.Equal(3, grid.VirtualItemCount);
        }
    }
}
