/*
 * Checks that a new local database starts with its default bag users and that member rows go in
 * and come back out. Each test first sets Global.CMPT_ID to a fresh value and then calls
 * DBHandler.PrepareDB, so it works on a database of its own. Member rows go in either as a plain
 * column table or as a spreadsheet table keyed by its headers. Lookups then run through ConfigUtil
 * or raw SQL.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using Xunit;

namespace RenviNia.Tests
{
    public class LocalDatabaseTests
    {
        [Fact]
        public void NewDatabaseHoldsDefaultBagUsersAndFindsStoredMemberByIdCard()
        {
            // A new id for each test, so that no rows are left over from another test.
            Global.CMPT_ID = "t" + System.Guid.NewGuid().ToString("N");
            DBHandler.PrepareDB();
            // The only rows in a database that has just been prepared are the 5 default bag users.
            Assert.Equal(5, SqliteDBHelper.GetScalar("select count(*) from bagusers"));

            DataTable members = new DataTable();
            foreach (string column in new[] { "roadId", "roadName", "enrollId", "name", "markNo", "idCardNo" })
            {
                members.Columns.Add(column);
            }
            members.Rows.Add("10", "10KM", "e1", "张三", "A001", "110101199001011234");
            DBHandler.InsertMemberData2DB(members);
            // The lookup below only finds the new member after LoadDBData has run.
            DBHandler.LoadDBData();

            List<VM_EnrollInfo> found;
            // An empty message means the lookup worked. The match is returned in the out list, and
            // it also becomes the current enrollment in VM_InfoSetting.
            string msg = ConfigUtil.getPersonInfoDataByLocal(Global.CMPT_ID, "1", "110101199001011234", null, null, null, out found);

            Assert.Equal("", msg);
            Assert.Equal("A001", Assert.Single(found).MarkNo);
            Assert.Equal("张三", VM_InfoSetting.GetInstance().EnrollInfo.MemberName);
        }

        [Fact]
        public void ExcelImportStoresRowsUnderTheirHeadersColumns()
        {
            Global.CMPT_ID = "t" + System.Guid.NewGuid().ToString("N");
            DBHandler.PrepareDB();
            DataTable sheet = new DataTable();
            foreach (string header in new[] { "号码牌*", "姓名*", "身份证号*", "roadId" })
            {
                sheet.Columns.Add(header);
            }
            sheet.Rows.Add("A001", "张三", "110101199001011234", "10");

            Assert.Single(DBHandler.InsertMemberData2DBFromExcel(sheet).Rows);
            // The starred headers end up in the markNo, name and idCardNo columns. Gender has no
            // column in the sheet, so it is stored as an empty string rather than null.
            DataRow member = Assert.Single(SqliteDBHelper.GetDataSet("select markNo, name, idCardNo, gender from member").Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "A001", "张三", "110101199001011234", "" }, member.ItemArray);
        }
    }
}
