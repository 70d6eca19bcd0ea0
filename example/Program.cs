// The library's one short example: imports the people of a workbook for a company with
// SafetyResource.SaveExcelUsers, then binds page 1 of that company's personnel list into a grid.
// Arguments: the workbook, then optionally the connection string (else QX_CONNECTSTRING, else db/start.sh's database).
using System;
using System.Data;
using BrateRex.Qx;
using BrateRex.Qx.Resource.HelperInfo;
using Telerik.Web.UI;

string path = args.Length > 0 ? args[0] : "example/sample.xlsx";
if (args.Length > 1)
    DBHelper.ConnectString = args[1];
LoginInfo.CompanyCode = "C01";
LoginInfo.UserId = "admin";

string message = new SafetyResource().SaveExcelUsers(path, LoginInfo.CompanyCode);
Console.WriteLine("SaveExcelUsers: " + (message == "" ? "\"\" (导入成功)" : message));

RadGrid grid = new RadGrid { PageSize = 10 };
new ResourceBindHelper().BindPersonnel(grid, " and C.US_COMPANY='" + LoginInfo.CompanyCode + "'");
foreach (DataRow row in ((DataSet)grid.DataSource).Tables[0].Rows)
    Console.WriteLine(string.Join(" | ", row.ItemArray));
Console.WriteLine("VirtualItemCount: " + grid.VirtualItemCount);
