/*
 * Runs the offline jobs against a local SQLite database that is filled from the test server by the
 * same calls the pages make. Download prepares a new database file and points Global.CMPT_ID at
 * competition 101 while it fetches. It then points the id back at the file, so the test's later
 * reads and claims use that file. ClaimOffline stores a claim row that holds the URL and
 * parameters it would have posted. Upload sends the waiting rows and marks each one OK or NG.
 * Global, Setting and the database file are all shared state, which is why the order of calls
 * inside each test matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using LitJson;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using Xunit;

namespace RenviNia.Tests
{
    /// <summary>
    /// The jobs that run on the local database, through the calls each page makes.
    /// </summary>
    public class OfflineJobTests : ServerTest
    {
        /// <summary>
        /// A goods list with one entry, goods 1 in model M, sent as the goodsList parameter of each
        /// offline claim.
        /// </summary>
        private const string Goods = "[{\"goods_id\":\"1\",\"goods_model\":\"M\",\"claim_input\":\"\",\"claim_status\":\"\"}]";

        private static string NewDatabaseId()
        {
            // A 32-hex-digit GUID after the "t", so every call names a database that has not been
            // used before.
            return "t" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// WaitPage.ThreadDownloadInfo's calls for the server's competition 101, into a database
        /// of its own name: Global.CMPT_ID names the file, then the competition on the server.
        /// </summary>
        private string Download()
        {
            string database = NewDatabaseId();
            Global.CMPT_ID = database;
            // The file is prepared while the id still holds the new name. The id is switched to
            // "101" afterwards so that the server calls fetch competition 101.
            DBHandler.PrepareDB();
            Global.CMPT_ID = "101";
            Setting.CmptID = "101";

            JsonToObject.getPersonList();
            DBHandler.InsertMemberData2DB(Global.MemberInfo);
            JsonToObject.getWorkChannelListData(Setting.CmptID);
            DBHandler.InsertWorkList2DB(Setting.WorkList);
            // Setting.WorkDetail is overwritten by every fetch, so each work's detail has to be
            // stored before the next work is fetched.
            foreach (VM_WORKInfo work in Setting.WorkList)
            {
                JsonToObject.getWorkInfoList(Setting.CmptID, work.WorkId);
                DBHandler.InsertWorkDetail2DB(work.WorkId, Setting.WorkDetail);
            }
            // Putting the file name back makes later PrepareDB, LoadDBData and query calls in the
            // test use the downloaded data.
            Global.CMPT_ID = database;
            return database;
        }

        /// <summary>
        /// An offline claim as JsonToObject.saveEnrollClaim stores it.
        /// </summary>
        private static string ClaimOffline(string enrollId, string roadId)
        {
            // The same URL and competition, work and operator values that the online test posts
            // directly. Only enrollId and roadId change from claim to claim.
            string url = string.Format(Global.URL_MERGEENROLLCLAIM, Global.TIMER_URL, "101", "1", enrollId, "12", "2", roadId);
            string param = string.Format("&remark={0}&claim_time={1}&isRepresent={2}&claim_remarkRepresent={3}&goodsList={4}",
                "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, "", Goods);
            // Returns an empty string when the claim is stored. The url and param saved here are
            // exactly what Upload posts later.
            return DBHandler.InsertClaim(param, url, "1", roadId, enrollId, "12", "", "1", 0, "");
        }

        /// <summary>
        /// WaitPage.ThreadUploadInfo's calls for one batch; the number of rows sent.
        /// </summary>
        private static int Upload()
        {
            int total;
            // The out count is how many claims are still waiting. The tests read it both before
            // and after an upload.
            DataTable rows = DBHandler.selectNeedUploadClaim200(out total, true);
            List<string> ids = new List<string>(), statuses = new List<string>();
            foreach (DataRow row in rows.Rows)
            {
                JsonData answer = JsonMapper.ToObject(HttpClass.Post(row["claim_param"].ToString(), row["claim_url"].ToString()));
                ids.Add(row["claim_id"].ToString());
                // The server's status "0" counts as OK and anything else counts as NG. The
                // statuses are kept at the same index as their ids for the batch update.
                statuses.Add(answer["status"].ToString() == "0" ? "OK" : "NG");
            }
            // Marking the rows drops them from the next selection, so after one upload of one
            // claim the waiting count goes from 1 to 0.
            DBHandler.updateClaimStatusBatch(ids, statuses);
            return rows.Rows.Count;
        }

        [Fact]
        public void DownloadGivesBackSameWorksGoodsAndModelsInLocalMode()
        {
            JsonToObject.getWorkInfoList("101", "1");
            // This holds the detail object fetched online. The assert after Download shows that
            // downloading leaves this object's values untouched.
            VM_WorkDetail current = Setting.WorkDetail;
            Download();
            Assert.Equal("11111", current.Work_show);
            Assert.Equal(5, SqliteDBHelper.GetScalar("select count(*) from member"));

            // With this flag set, the work list and work detail below are read from the downloaded
            // file and must match what the server gave.
            Global.IsReadLocalFlg = true;
            DBHandler.getWorkListFromDB();
            Assert.Equal(new[] { "领物", "完赛包" }, Setting.WorkList.Select(w => w.WorkName));
            // Channel 10 comes after 3, so the channels are in number order rather than text
            // order.
            Assert.Equal(new[] { "1", "2", "3", "10" }, Setting.WorkList[0].WorkChannelList.Select(c => c.WorkChannelId));

            JsonToObject.getWorkInfoList("101", "1");
            Assert.Equal("11111", Setting.WorkDetail.Work_show);
            Assert.Equal(new[] { "T恤", "计时芯片", "号码布" }, Setting.WorkDetail.GoodsList.Select(g => g.Goods_name));
            Assert.Equal(new[] { "S", "M", "L" }, Setting.WorkDetail.GoodsList[0].Goods_model_list.Select(m => m.ModelTxt));
            // The second goods item has no models, and it comes back as an empty list rather than
            // null.
            Assert.Empty(Setting.WorkDetail.GoodsList[1].Goods_model_list);
            Assert.True(JsonToObject.getGoodsModelExistInfo("101", Setting.WorkDetail.GoodsList[0].Goods_id, "M", "1", ""));
        }

        [Fact]
        public void OfflineLookupFindsDownloadedRunnerUnclaimedUntilClaimRowExists()
        {
            Download();
            Global.IsCanOffLine = true;
            // Offline lookups need the downloaded file to be prepared again and loaded into memory
            // after the flag is set.
            DBHandler.PrepareDB();
            DBHandler.LoadDBData();
            List<VM_EnrollInfo> list;

            Assert.Equal("", JsonToObject.getPersonInfoData("101", "1", "110101199202022345", null, "110101199202022345", null, out list));
            Assert.Equal("A002", Assert.Single(list).MarkNo);
            Assert.Equal("", JsonToObject.getPersonInfoData("101", "1", "", null, "B002", null, out list));
            Assert.Equal("赵六", Setting.EnrollInfo.MemberName);
            // An unknown number gives a different failure message offline than it does from the
            // server in the online test.
            Assert.Equal("获取参赛者信息失败!", JsonToObject.getPersonInfoData("101", "1", "", null, "Z999", null, out list));

            // Before any claim row exists the call still succeeds, and IsClaim is "1". A claim row
            // for enrollment 2002 on road 21 turns it to "0".
            Assert.True(JsonToObject.getEnrollClaimStatus("101", "1", "B002", "2002"));
            Assert.Equal("1", Setting.ClaimEnroll.IsClaim);
            ClaimOffline("2002", "21");
            JsonToObject.getEnrollClaimStatus("101", "1", "B002", "2002");
            Assert.Equal("0", Setting.ClaimEnroll.IsClaim);
        }

        [Fact]
        public void WristbandTagTextIsMarkerRunAsCharacters()
        {
            // Each byte becomes two uppercase hex digits, and HexStringToString turns those pairs
            // back into characters. A pair that is not hex, such as "6Z", gives an empty string.
            byte[] pages = { 0x65, 0x6E, 0x41, 0x30, 0x30, 0x31 };
            Assert.Equal("656E41303031", MPRW_DllImport.toBCD(pages));
            Assert.Equal("enA001", ConfigUtil.HexStringToString(MPRW_DllImport.toBCD(pages)));
            Assert.Equal("", ConfigUtil.HexStringToString("6Z"));
        }

        [Fact]
        public void ReadLogKeepsEachRaceNumberOnce()
        {
            // ReadMarkNoList belongs to the whole process, so it is cleared first. A001 logged
            // twice is kept once, and the entry logged with true is not added.
            Global.ReadMarkNoList.Clear();
            LogUtil.writeReadIdCardOrMarkNoLog("A001", false);
            LogUtil.writeReadIdCardOrMarkNoLog("A001", false);
            LogUtil.writeReadIdCardOrMarkNoLog("B001", true);
            Assert.Equal(new[] { "A001" }, Global.ReadMarkNoList);
        }

        [Fact]
        public void OfflineClaimReplacesEarlierOneAndUploadSendsIt()
        {
            Download();
            // Both claims for the same enrollment and road return success, but only one row waits
            // afterwards, so the second replaces the first.
            Assert.Equal("", ClaimOffline("1001", "10"));
            Assert.Equal("", ClaimOffline("1001", "10"));
            int waiting;
            DBHandler.selectNeedUploadClaim200(out waiting, false);
            Assert.Equal(1, waiting);

            Assert.Equal(1, Upload());
            DBHandler.selectNeedUploadClaim200(out waiting, false);
            Assert.Equal(0, waiting);
            JsonToObject.getEnrollWorkInfoList("101", "A001");
            // The server's search now shows the claim for A001, which proves the upload reached
            // it.
            Assert.Equal("0", Assert.Single(Setting.ClaimEnrollSearchList).IsClaim);
        }

        [Fact]
        public void UploadOfAnotherCompetitionSendsItsClaims()
        {
            string other = Download();
            ClaimOffline("1002", "10");
            // Switching to another database leaves the claim in the file named by other.
            Global.CMPT_ID = NewDatabaseId();
            DBHandler.PrepareDB();

            // The temporary connection is closed before each PrepareDB_FromTmp. A name that was
            // never prepared returns false, and the earlier file returns true.
            SqliteDBHelper.tmpConnectionClose();
            Assert.False(DBHandler.PrepareDB_FromTmp(NewDatabaseId()));
            SqliteDBHelper.tmpConnectionClose();
            Assert.True(DBHandler.PrepareDB_FromTmp(other));
            DataTable rows = DBHandler.selectNeedUploadClaimFromTmpDB();
            DataRow row = Assert.Single(rows.AsEnumerable());
            string status = JsonMapper.ToObject(HttpClass.Post(row["claim_param"].ToString(), row["claim_url"].ToString()))["status"].ToString();
            Assert.Equal("0", status);
            // Once its status is set through the temporary database the row no longer waits, and
            // the server lists the claim under work 1.
            DBHandler.updateClaimStatusBatchFromTmpDB(new List<string> { row["claim_id"].ToString() }, new List<string> { "OK" });

            Assert.Empty(DBHandler.selectNeedUploadClaimFromTmpDB().Rows);
            JsonToObject.getEnrollWorkInfoList("101", "A002");
            Assert.Equal("1", Assert.Single(Setting.ClaimEnrollSearchList).WorkId);
        }

        [Fact]
        public void CountSplitsTodayFromEarlierDaysPerRoad()
        {
            Download();
            ClaimOffline("1001", "10");
            ClaimOffline("2001", "21");
            // The test writes straight to the open connection to move the claim for 2001 back by
            // one day, so that the count has to split the two claims by day.
            using (SQLiteCommand command = new SQLiteCommand("update claims set create_time=@time where enrollId=@id", SqliteDBHelper.Connection))
            {
                command.Parameters.AddWithValue("@time", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                command.Parameters.AddWithValue("@id", "2001");
                command.ExecuteNonQuery();
            }

            DataTable today = DBHandler.selectCountClaim("1", true);
            DataTable earlier = DBHandler.selectCountClaim("1", false);

            // cnt is the number of runners on each road and is the same for both day ranges.
            // claimCnt only counts claims made in the chosen range: the 1001 claim counts today,
            // and the back-dated claim counts only for earlier days.
            Assert.Equal(new[] { "10KM:2:1", "5KM:2:0", "半程:1:0" },
                today.AsEnumerable().Select(r => r["roadName"] + ":" + r["cnt"] + ":" + r["claimCnt"]));
            Assert.Equal(new[] { "0", "1", "0" }, earlier.AsEnumerable().Select(r => r["claimCnt"].ToString()));
        }

        [Fact]
        public void LocalSearchFindsClaimByNumberPhoneOrCardAndDeleteRemovesIt()
        {
            Download();
            ClaimOffline("1002", "10");
            Global.IsReadLocalFlg = true;

            // A race number, a phone number and an id card number each find the same single claim
            // in local search.
            foreach (string keyword in new[] { "A002", "13700000002", "110101199202022345" })
            {
                Assert.Equal("", JsonToObject.getEnrollWorkInfoList("101", keyword));
                VM_ClaimEnroll claim = Assert.Single(Setting.ClaimEnrollSearchList);
                Assert.Equal(new[] { "A002", "领物", "0" }, new[] { claim.MarkNo, claim.WorkName, claim.IsClaim });
            }

            // 0 means the delete worked. The search that follows comes back empty.
            Assert.Equal(0, JsonToObject.DeleteEnrollClaimInfo(Setting.ClaimEnrollSearchList));
            JsonToObject.getEnrollWorkInfoList("101", "A002");
            Assert.Empty(Setting.ClaimEnrollSearchList);
        }

        [Fact]
        public void NextUnclaimedRunnerIsLowestNumberAfterGivenOne()
        {
            Download();
            ClaimOffline("1001", "10");
            ClaimOffline("2002", "21");
            Global.IsReadLocalFlg = true;

            // A001 (enrollment 1001) is claimed, so the lowest unclaimed number is A002. After
            // B001 the next is B002, but B002 (enrollment 2002) is claimed, so the answer is C001.
            // Nothing unclaimed comes after C001, which gives an empty string.
            Assert.Equal("A002", JsonToObject.getNotreceveList("101", "1", ""));
            Assert.Equal("C001", JsonToObject.getNotreceveList("101", "1", "B001"));
            Assert.Equal("", JsonToObject.getNotreceveList("101", "1", "C001"));
        }

        [Fact]
        public void LocalCodeStoresBagUserUnderReturnedId()
        {
            Global.CMPT_ID = NewDatabaseId();
            // In local mode the bag user is written to the database named by Global.CMPT_ID
            // instead of being asked of the server.
            Global.IsReadLocalFlg = true;

            Assert.Equal("", JsonToObject.getVerificationCd("13911112222", "赵工", "1234"));

            DataTable users = SqliteDBHelper.GetDataSet("select bag_userid, bag_userphone from bagusers");
            // The default bag users are in the same table, so the test looks for the row by phone
            // number.
            DataRow user = Assert.Single(users.AsEnumerable(), r => r["bag_userphone"].ToString() == "13911112222");
            Assert.Equal(Setting.BagUserId, user["bag_userid"].ToString());
            // In local mode the code that is kept is the one passed in.
            Assert.Equal("1234", Setting.VerificationCdService);
        }
    }
}
