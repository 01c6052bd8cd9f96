/*
 * Drives each job that talks to the timing server, using the JsonToObject, ConfigUtil and Setting
 * calls its page makes. Each call stores its result in the shared Global or Setting state, and the
 * tests check that state. Most calls return an empty string on success, or the message text they
 * got from the server. Several tests depend on an earlier call in the same test. The runner
 * lookups need the work detail loaded first, and code login needs a code requested first. One test
 * stops the server through the inherited Server to check how the app reports that it cannot reach
 * the server.
 */
using System.Collections.Generic;
using System.Linq;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using Xunit;

namespace RenviNia.Tests
{
    /// <summary>
    /// Each job that talks to the timing server, through the calls its page makes.
    /// </summary>
    public class OnlineJobTests : ServerTest
    {
        /// <summary>
        /// A phone number that the server accepts as staff. Asking for a code with it sets
        /// BagUserId to "12".
        /// </summary>
        private const string Operator = "13800000009";

        [Fact]
        public void PasswordLoginSetsOrgIdOrGivesServerMessage()
        {
            // Success returns an empty string and sets ORG_ID. A wrong password returns the
            // server's own message.
            Assert.Equal("", JsonToObject.ValidateUser("13900000001", "pass@123"));
            Assert.Equal("7", Global.ORG_ID);

            Assert.Equal("用户名或密码错误", JsonToObject.ValidateUser("13900000001", "pass@124"));
        }

        [Fact]
        public void GetCodeStoresServerCodeAndBagUser()
        {
            Assert.Equal("", JsonToObject.getVerificationCd(Operator, "", ""));

            Assert.Matches("^[0-9]{6}$", Setting.VerificationCdService);
            Assert.Equal("12", Setting.BagUserId);

            // No account is built in: any other phone is the server's to refuse.
            Assert.Equal("该手机号不是工作人员", JsonToObject.getVerificationCd("19900000000", "tester", "VERIFICATION_CODE_1"));
        }

        [Fact]
        public void CodeLoginTakesOperatorCompetitionAndItsWorks()
        {
            JsonToObject.getVerificationCd(Operator, "", "");
            // Chosen so that it can never equal the real six-digit code.
            string wrong = Setting.VerificationCdService == "000000" ? "000001" : "000000";
            Assert.Equal("验证码错误", ConfigUtil.getCmptByVerificationCd(Operator, wrong));

            // The right code makes the operator's competition the current one and loads its works.
            Assert.Equal("", ConfigUtil.getCmptByVerificationCd(Operator, Setting.VerificationCdService));
            Assert.Equal("101", Global.CMPT_ID);
            Assert.Equal("城市马拉松", Global.CMPT_Name);
            Assert.Equal(new[] { "领物", "完赛包" }, Setting.WorkList.Select(w => w.WorkName));
        }

        [Fact]
        public void OfflineLoginRefusesWrongAndEmptyCode()
        {
            Global.CMPT_ID = "101";
            Assert.False(ConfigUtil.checkVerificationCd("123456"));
            Assert.False(ConfigUtil.checkVerificationCd(""));
        }

        [Fact]
        public void CompetitionListHasAllThreeListsOrMessageWhenServerIsDown()
        {
            Global.ORG_ID = "7";
            // The list is fetched for ORG_ID. Global.CmptList ends up as the same list instance.
            Setting.CmptListSearchMethod();

            Assert.Equal(new[] { "101", "102", "103" }, Setting.CmptList.Select(c => c.CmptId));
            Assert.Equal(new[] { true, false, false }, Setting.CmptList.Select(c => c.IsOpenESign));
            Assert.Same(Setting.CmptList, Global.CmptList);

            Server.Dispose();
            // The message is cleared first, so the check below proves that the failed fetch set
            // it.
            Setting.Message = "";
            Setting.CmptListSearchMethod();
            Assert.Empty(Setting.CmptList);
            Assert.Equal(Global.COLUMN_MSG_GETCMPTINFODATA_1, Setting.Message);
        }

        [Fact]
        public void ChoosingCompetitionAndWorkGivesChannelsInNumberOrder()
        {
            Setting.InitCmptListFromConfig("101", "城市马拉松", "");
            // Choosing the competition sets CmptID and loads its works, with the channels in
            // number order.
            Setting.CMPTSelectionChanged();
            Assert.Equal("101", Setting.CmptID);
            Assert.Equal(new[] { "1", "2", "3", "10" }, Setting.WorkList[0].WorkChannelList.Select(c => c.WorkChannelId));

            Setting.SelectedWork = Setting.WorkList[1];
            // Choosing another work loads only that work's channels, and the first one is
            // selected.
            Setting.WORKSelectionChanged();
            Assert.Equal(new[] { "1", "2" }, Setting.WorkChannelList.Select(c => c.WorkChannelId));
            Assert.Equal("1", Setting.SelectedWorkChannel.WorkChannelId);
        }

        [Fact]
        public void EnteringWorkLoadsItsDetailAndGoods()
        {
            Assert.True(JsonToObject.getWorkInfoList("101", "1"));

            Assert.Equal("11111", Setting.WorkDetail.Work_show);
            // The road ids this work covers. Runners on other roads are refused, as in
            // RunnerOutsideWorkItemsIsRefused.
            Assert.Equal("10,21", Setting.WorkDetail.Cmpt_item_list);
            Assert.Equal(new[] { "T恤", "计时芯片", "号码布" }, Setting.WorkDetail.GoodsList.Select(g => g.Goods_name));
            Assert.Equal(new[] { "S", "M", "L" }, Setting.WorkDetail.GoodsList[0].Goods_model_list.Select(m => m.ModelVal));
        }

        [Fact]
        public void LookingRunnerUpByCardOrNumber()
        {
            List<VM_EnrollInfo> list;
            // The work detail has to be loaded before runners are looked up for that work.
            JsonToObject.getWorkInfoList("101", "1");

            Assert.Equal("", JsonToObject.getPersonInfoData("101", "1", "110101199202022345", null, "110101199202022345", null, out list));
            Assert.Equal("A002", Setting.EnrollInfo.MarkNo);
            Assert.True(JsonToObject.getEnrollClaimStatus("101", "1", "A002", "1002"));
            Assert.Equal("1", Setting.ClaimEnroll.IsClaim);

            Assert.Equal("", JsonToObject.getPersonInfoData("101", "1", "", null, "B002", null, out list));
            Assert.Equal("赵六", Setting.EnrollInfo.MemberName);

            Assert.Equal("", JsonToObject.getPersonInfoData("101", "1", "110101199001011234", null, "110101199001011234", null, out list));
            // An id card that is shared by two entries returns both of them, with B001 first.
            Assert.Equal(new[] { "B001", "A001" }, list.Select(e => e.MarkNo));

            Assert.Equal("没有找到该参赛者", JsonToObject.getPersonInfoData("101", "1", "", null, "Z999", null, out list));
            // When no card and no number are given, the message differs from the one for an
            // unknown number.
            Assert.Equal("获取参赛者信息条件不足!", JsonToObject.getPersonInfoData("101", "1", "", null, "", null, out list));
        }

        [Fact]
        public void RunnerOutsideWorkItemsIsRefused()
        {
            List<VM_EnrollInfo> list;
            JsonToObject.getWorkInfoList("101", "1");
            JsonToObject.getPersonInfoData("101", "1", "", null, "C001", null, out list);

            // C001's road is not in the work's item list. The call fails and puts the reason in
            // EnrollInfo.Message.
            Assert.False(JsonToObject.getEnrollClaimStatus("101", "1", "C001", "3001"));
            Assert.Equal("该参赛队员不属于此工作项！", Setting.EnrollInfo.Message);
        }

        [Fact]
        public void StockCheckTellsModelInStockFromSoldOut()
        {
            // Model M has stock for enrollment 1001, and model L is sold out.
            Assert.True(JsonToObject.getGoodsModelExistInfo("101", "1", "M", "1001", "clothes_size"));
            Assert.False(JsonToObject.getGoodsModelExistInfo("101", "1", "L", "1001", "clothes_size"));
        }

        [Fact]
        public void SearchFindsClaimAndDeleteRemovesItOnServer()
        {
            Global.CMPT_ID = "101";
            string url = string.Format(Global.URL_MERGEENROLLCLAIM, Global.TIMER_URL, "101", "1", "1001", "12", "2", "10");
            string goods = "[{\"goods_id\":\"1\",\"goods_model\":\"M\",\"claim_input\":\"\",\"claim_status\":\"\"}]";
            // The claim is posted straight to the server so that it is there for the search.
            HttpClass.Post("&remark=&claim_time=2026-12-13 09:00:00&isRepresent=0&claim_remarkRepresent=&goodsList=" + goods, url);

            Assert.Equal("", JsonToObject.getEnrollWorkInfoList("101", "A001"));
            VM_ClaimEnroll claim = Assert.Single(Setting.ClaimEnrollSearchList);
            // The claim keeps the work id and the channel "2" that were passed in the URL.
            Assert.Equal(new[] { "1", "0", "王五", "2" }, new[] { claim.WorkId, claim.IsClaim, claim.OperatorName, claim.OperatorChannel });

            Assert.Equal(0, JsonToObject.DeleteEnrollClaimInfo(Setting.ClaimEnrollSearchList));
            JsonToObject.getEnrollWorkInfoList("101", "A001");
            Assert.Empty(Setting.ClaimEnrollSearchList);
            // Deleting a claim that is already gone returns 1, not 0.
            Assert.Equal(1, JsonToObject.DeleteEnrollClaimInfo(new List<VM_ClaimEnroll> { claim }));
        }

        [Fact]
        public void VersionCheckFillsNewVersionOnlyWhenNewer()
        {
            Global.MainWindowVM = new MainWindowsVM();
            // An older version makes the check fill all three fields. A version equal to the
            // server's leaves all three empty.
            Global.MainWindowVM.Version = "1.0.0.0";
            JsonToObject.ThreadGetNewVersionUrl();
            Assert.Equal("9.9.9", Global.MainWindowVM.NewVers);
            Assert.Equal("(最新9.9.9)", Global.MainWindowVM.NewVersion);
            Assert.Equal("http://" + Server.Host + "/download/RenviNia.zip", Global.MainWindowVM.NewVersionUrl);

            Global.MainWindowVM.Version = "9.9.9";
            JsonToObject.ThreadGetNewVersionUrl();
            Assert.Equal(new[] { "", "", "" }, new[] { Global.MainWindowVM.NewVers, Global.MainWindowVM.NewVersion, Global.MainWindowVM.NewVersionUrl });
        }

        [Fact]
        public void FinishScoreIsFormattedOnlyAtFinish()
        {
            // A finished runner gets a time as hours, minutes and seconds. A002 and B001 get an
            // empty string.
            Assert.Equal("01:02:03", JsonToObject.getCmptScoreByMarkNo2Print("101", "A001"));
            Assert.Equal("", JsonToObject.getCmptScoreByMarkNo2Print("101", "A002"));
            Assert.Equal("", JsonToObject.getCmptScoreByMarkNo2Print("101", "B001"));
        }
    }
}
