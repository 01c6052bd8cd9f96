using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Media;
using Microsoft.Win32;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Data;

using LitJson;

using RenviNia.ViewModel;
using RenviNia.Util;
using System.Linq;

namespace RenviNia.Model
{
    /// <summary>
    /// Every member is static, so all results are shared through Global and the VM_InfoSetting
    /// singleton rather than held by an instance; the single field is cmptId.
    /// </summary>
    public class JsonToObject
    {
        /// <summary>
        /// Holds the value Global.CMPT_ID had when setCmptId last ran; it does not follow later
        /// changes to Global.CMPT_ID.
        /// </summary>
        private static string cmptId;
        public static void setCmptId()
        {
            cmptId = Global.CMPT_ID;
        }
        /**
         * 取得离线版本的班组名单
         * */
        public static void getPersonList()
        {
            try
            {
                // The columns are added in the exact order that getPersonListFromJsonData builds
                // its row arrays, and DataRowCollection.Add maps array items to columns by
                // position, so adding, removing or reordering a column here must be mirrored in
                // that array.
                DataTable tempMemberInfo = new DataTable();
                tempMemberInfo.Columns.Add("roadId");
                tempMemberInfo.Columns.Add("roadName");
                tempMemberInfo.Columns.Add("teamId");
                tempMemberInfo.Columns.Add("enrollId");
                tempMemberInfo.Columns.Add("name");
                tempMemberInfo.Columns.Add("markNo");
                tempMemberInfo.Columns.Add("gender");
                tempMemberInfo.Columns.Add("mobileNum");
                tempMemberInfo.Columns.Add("country");
                tempMemberInfo.Columns.Add("idCardNo");
                tempMemberInfo.Columns.Add("deviceId");
                tempMemberInfo.Columns.Add("gpsId");
                tempMemberInfo.Columns.Add("clothesSize");
                tempMemberInfo.Columns.Add("remark");
                tempMemberInfo.Columns.Add("remark1");
                tempMemberInfo.Columns.Add("remark2");
                tempMemberInfo.Columns.Add("remark3");
                tempMemberInfo.Columns.Add("remark4");
                tempMemberInfo.Columns.Add("remark5");
                tempMemberInfo.Columns.Add("remark6");
                tempMemberInfo.Columns.Add("remark7");
                tempMemberInfo.Columns.Add("remark8");
                tempMemberInfo.Columns.Add("photoUrl");
                tempMemberInfo.Columns.Add("photoSUrl");
                tempMemberInfo.Columns.Add("picUrl");

                // The new empty table replaces Global.MemberInfo before the download starts, so a
                // failed request, a non-zero status or an exception leaves the roster empty
                // instead of keeping the previous one.
                Global.MemberInfo = tempMemberInfo;

                // The template takes the server base URL and the competition ID; 5000 is the
                // timeout argument passed to readURLContent, the same value used by every GET in
                // this class.
                string uri = string.Format(Global.URL_GETENROLLS, Global.TIMER_URL, Global.CMPT_ID);
                string jsonData = HttpClass.readURLContent(uri, 5000);
                // readURLContent reports a failed request by returning the literal string "error"
                // instead of throwing, so the text is compared before any parsing; on this path
                // the member hash table is not rebuilt either.
                if ("error".Equals(jsonData))
                {
                    LogUtil.writeErrorLog("同步名单失败!");
                    return;
                }

                JsonData jd = JsonMapper.ToObject(jsonData);
                // Only status "0" loads people; any other status skips the roads but still falls
                // through to the hash-table rebuild below, which then works on an empty table.
                JsonData status = jd["status"];
                if (status.ToString() == "0")
                {
                    JsonData jd2 = jd["roads"];
                    foreach (JsonData jd2_1 in jd2)
                    {
                        // Casting the JsonData to IDictionary exposes Contains for key presence;
                        // indexing a key that is absent on a LitJson object throws, so "teams" and
                        // "persons" are tested before being read.
                        IDictionary jd2_1_id = jd2_1;
                        string roadId = jd2_1["id"].ToString();
                        string roadName = jd2_1["name"].ToString();

                        // A road lists its people either through teams or directly; when "teams"
                        // exists, a "persons" list on the road itself is not read.
                        if (jd2_1_id.Contains("teams"))
                        {
                            JsonData teams = jd2_1["teams"];
                            foreach (JsonData team in teams)
                            {
                                // Teams without a "persons" key are skipped silently; the team ID
                                // stored on each row comes from the person's own "teamId" key, not
                                // from the team object.
                                IDictionary _team = team;
                                if (_team.Contains("persons"))
                                {
                                    // Only the road name is handed down; the roadId column is
                                    // taken from each person's own "roadId" key.
                                    getPersonListFromJsonData(team["persons"], roadName);
                                }
                            }
                        }
                        else if (jd2_1_id.Contains("persons"))
                        {
                            getPersonListFromJsonData(jd2_1["persons"], roadName);
                        }
                    }
                }

                // Rebuilds the member lookup from Global.MemberInfo after all rows are added; an
                // exception anywhere above jumps to the catch and skips this call.
                DBHandler.getMemberInfoHashTable();

            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
            }
        }
        /**
         * 取得离线版本的班组名单
         * */
        private static void getPersonListFromJsonData(JsonData persons, string roadName)
        {
            // Each person has its own try block, so one bad record is logged and skipped while the
            // remaining people are still added.
            foreach (JsonData person in persons)
            {
                try
                {
                    // Key presence is found by searching the serialized person for the quoted key
                    // name; absent keys give "". For {"name":"A","remark1":"x"} the result is name
                    // "A", remark1 "x" and every other field "". The closing quote keeps
                    // "\"remark\"" from matching "remark1".
                    string p_jd2 = person.ToJson();
                    string roadId = p_jd2.Contains("\"roadId\"") ? person["roadId"].ToString() : "";
                    string teamId = p_jd2.Contains("\"teamId\"") ? person["teamId"].ToString() : "";
                    string enrollId = p_jd2.Contains("\"enrollId\"") ? person["enrollId"].ToString() : "";
                    string name = p_jd2.Contains("\"name\"") ? person["name"].ToString() : "";
                    string markNo = p_jd2.Contains("\"markNo\"") ? person["markNo"].ToString() : "";
                    string gender = p_jd2.Contains("\"gender\"") ? person["gender"].ToString() : "";
                    string mobileNum = p_jd2.Contains("\"mobileNum\"") ? person["mobileNum"].ToString() : "";
                    string country = p_jd2.Contains("\"country\"") ? person["country"].ToString() : "";
                    string idCardNo = p_jd2.Contains("\"idCardNo\"") ? person["idCardNo"].ToString() : "";
                    string deviceId = p_jd2.Contains("\"deviceId\"") ? person["deviceId"].ToString() : "";
                    string gpsId = p_jd2.Contains("\"gpsId\"") ? person["gpsId"].ToString() : "";
                    string clothesSize = p_jd2.Contains("\"clothesSize\"") ? person["clothesSize"].ToString() : "";
                    string remark = p_jd2.Contains("\"remark\"") ? person["remark"].ToString() : "";
                    string remark1 = p_jd2.Contains("\"remark1\"") ? person["remark1"].ToString() : "";
                    string remark2 = p_jd2.Contains("\"remark2\"") ? person["remark2"].ToString() : "";
                    string remark3 = p_jd2.Contains("\"remark3\"") ? person["remark3"].ToString() : "";
                    string remark4 = p_jd2.Contains("\"remark4\"") ? person["remark4"].ToString() : "";
                    string remark5 = p_jd2.Contains("\"remark5\"") ? person["remark5"].ToString() : "";
                    string remark6 = p_jd2.Contains("\"remark6\"") ? person["remark6"].ToString() : "";
                    string remark7 = p_jd2.Contains("\"remark7\"") ? person["remark7"].ToString() : "";
                    string remark8 = p_jd2.Contains("\"remark8\"") ? person["remark8"].ToString() : "";
                    string picUrl = p_jd2.Contains("\"picUrl\"") ? person["picUrl"].ToString() : "";

                    // The array order matches the columns created in getPersonList; roadName comes
                    // from the enclosing road, and the photoUrl and photoSUrl columns are always
                    // filled with empty strings.
                    Global.MemberInfo.Rows.Add(new string[] { roadId, roadName, teamId, enrollId, name, markNo,
                    gender, mobileNum, country, idCardNo,deviceId,gpsId,clothesSize,
                    remark,remark1,remark2,remark3,remark4,remark5,remark6,remark7,remark8,"", "",picUrl});
                }
                catch (Exception ex)
                {
                    LogUtil.writeExceptionLog(ex);
                }
            }

        }
        /**
         * 取得参赛者列表的JsonData
         * */
        public static List<VM_CMPTInfo> getCMPTListData()
        {
            // The result is an empty list, never null, when the request returns "error" or
            // anything throws.
            List<VM_CMPTInfo> cmptInfoList = new List<VM_CMPTInfo>();

            try
            {
                //设置参数
                string uri = string.Format(Global.URL_RACEINFO, Global.TIMER_URL, Global.ORG_ID, Global.DisEndCnt);
                string jsonData = HttpClass.readURLContent(uri, 5000);
                if (!"error".Equals(jsonData))
                {
                    cmptInfoList = ParseCMPTListData(jsonData);
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
            }

            return cmptInfoList;
        }
        /**
         * 解析参赛者列表的JsonData
         * */
        private static List<VM_CMPTInfo> ParseCMPTListData(string jsonData)
        {
            // The three server lists are appended in the order ongoing, not started, already
            // ended, so callers see ongoing competitions first; cmptId, cmptName, cmptBeginTime
            // and cmptEndTime are required in every entry.
            List<VM_CMPTInfo> cmptInfoList = new List<VM_CMPTInfo>();
            try
            {
                JsonData jd = JsonMapper.ToObject(jsonData);
                JsonData status = jd["status"];
                // A non-zero status returns an empty list without logging anything.
                if (status.ToString() == "0")
                {
                    JsonData rList2 = jd["ongoingRaceList"];
                    foreach (JsonData rList in rList2)
                    {
                        VM_CMPTInfo cmptInfo = new VM_CMPTInfo();
                        cmptInfo.CmptId = rList["cmptId"].ToString();
                        cmptInfo.CmptName = rList["cmptName"].ToString();
                        cmptInfo.CmptBeginTime = rList["cmptBeginTime"].ToString();
                        cmptInfo.CmptEndTime = rList["cmptEndTime"].ToString();
                        try
                        {
                            // IsOpenESign is optional: a missing key or text that Boolean.Parse
                            // rejects (it accepts only "true" or "false", in any case, so "1"
                            // fails) is swallowed and the VM_CMPTInfo default stays.
                            cmptInfo.IsOpenESign = Boolean.Parse(rList["isOpenESign"].ToString());
                        }
                        catch (Exception ex) { }
                        cmptInfoList.Add(cmptInfo);
                    }
                    // If "notStartedRaceList" or "alreadyEndedRaceList" is missing, or an entry
                    // lacks a required key, the outer catch logs the exception and the method
                    // returns whatever entries were added before the failure.
                    JsonData nList2 = jd["notStartedRaceList"];
                    foreach (JsonData rList in nList2)
                    {
                        VM_CMPTInfo cmptInfo = new VM_CMPTInfo();
                        cmptInfo.CmptId = rList["cmptId"].ToString();
                        cmptInfo.CmptName = rList["cmptName"].ToString();
                        cmptInfo.CmptBeginTime = rList["cmptBeginTime"].ToString();
                        cmptInfo.CmptEndTime = rList["cmptEndTime"].ToString();
                        try
                        {
                            cmptInfo.IsOpenESign = Boolean.Parse(rList["isOpenESign"].ToString());
                        }
                        catch (Exception ex) { }
                        cmptInfoList.Add(cmptInfo);
                    }
                    JsonData aEndList2 = jd["alreadyEndedRaceList"];
                    foreach (JsonData rList in aEndList2)
                    {
                        VM_CMPTInfo cmptInfo = new VM_CMPTInfo();
                        cmptInfo.CmptId = rList["cmptId"].ToString();
                        cmptInfo.CmptName = rList["cmptName"].ToString();
                        cmptInfo.CmptBeginTime = rList["cmptBeginTime"].ToString();
                        cmptInfo.CmptEndTime = rList["cmptEndTime"].ToString();
                        try
                        {
                            cmptInfo.IsOpenESign = Boolean.Parse(rList["isOpenESign"].ToString());
                        }
                        catch (Exception ex) { }
                        cmptInfoList.Add(cmptInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // A partial list is returned rather than discarded, so a caller cannot tell a
                // truncated result from a complete one.
                LogUtil.writeExceptionLog(ex);
            }


            return cmptInfoList;
        }
        /**
         * 获取最新版本路径
         * */
        public static void getNewVersionUrl()
        {
            //读本地化时，直接跳过
            if (Global.IsReadLocalFlg)
            {
                // In local-reading mode no version check is made and the MainWindowVM version
                // fields are left as they are.
                return;
            }

            // The check runs on its own thread so the HTTP wait does not block the caller; results
            // appear later through the MainWindowVM properties rather than a return value.
            Thread thread1 = new Thread(new ThreadStart(ThreadGetNewVersionUrl));
            thread1.Start();
        }
        /**
         * 获取最新版本路径
         * */
        public static void ThreadGetNewVersionUrl()
        {
            try
            {
                // The three fields are cleared first so that a failed request, an exception or a
                // "no update" answer leaves them empty rather than showing an earlier result.
                Global.MainWindowVM.NewVers = "";
                Global.MainWindowVM.NewVersion = "";
                Global.MainWindowVM.NewVersionUrl = "";

                VM_InfoSetting vm_InfoSetting = VM_InfoSetting.GetInstance();

                // The running version is sent so the server can answer whether a newer one exists.
                string uri = string.Format(Global.URL_VERSION, Global.TIMER_URL, Global.MainWindowVM.Version);
                string jsonData = HttpClass.readURLContent(uri, 5000);
                if ("error".Equals(jsonData))
                {
                    LogUtil.writeErrorLog("ThreadGetNewVersionUrl: " + jsonData);
                    return;
                }

                JsonData jd = JsonMapper.ToObject(jsonData);
                JsonData status = jd["status"];
                JsonData hasNew = jd["hasNew"];

                // Both conditions are needed: status "0" with hasNew "0" leaves the fields empty;
                // with hasNew "1", a content version of "2.1" is shown as "(最新2.1)" and the URL is
                // kept for the download.
                if (status.ToString() == "0" && hasNew.ToString() == "1")
                {
                    JsonData content = jd["content"];

                    JsonData url = content["url"];
                    JsonData version = content["version"];

                    Global.MainWindowVM.NewVers = version.ToString();
                    Global.MainWindowVM.NewVersion = "(最新" + version.ToString() + ")";
                    Global.MainWindowVM.NewVersionUrl = url.ToString();
                }

                // Message is cleared only when the check completes; on an "error" return or an
                // exception it keeps its previous text.
                vm_InfoSetting.Message = "";
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the full exception as
                // getPersonList does.
                LogUtil.writeErrorLog("ThreadGetNewVersionUrl: " + ex.Message);
            }
        }

        /**
         * 发送短信到服务器申请验证码
         * */
        public static string getVerificationCd(string phone, string name, string verificationCd)
        {
            // An empty string means success; any other value is text to show the user.
            string message = "";

            try
            {
                VM_InfoSetting vm_InfoSetting;
                // The management account comes from the app config; left empty, there is none.
                string managePhone = ConfigUtil.ReadAppConfig("ManagePhone");
                // The management path needs the phone and the name both to equal their config
                // values; an empty ManagePhone disables it because phone must also differ from "".
                if (managePhone != "" && managePhone == phone && ConfigUtil.ReadAppConfig("ManageName") == name)
                {
                    // ManageCodes is a comma-separated list and the code must equal one whole
                    // element: with "a,b" configured, "a" or "b" passes but "a,b" does not; an
                    // empty code never passes.
                    if (verificationCd != "" && ConfigUtil.ReadAppConfig("ManageCodes").Split(',').Contains(verificationCd))
                    {
                        if (Global.IsReadLocalFlg)
                        {
                            // In local mode the database is prepared and loaded before the session
                            // is set up, the same as the guest path below.
                            DBHandler.PrepareDB();
                            DBHandler.LoadDBData();
                        }

                        vm_InfoSetting = VM_InfoSetting.GetInstance();
                        vm_InfoSetting.VerificationCdService = verificationCd;
                        // The management user is always bag user "1"; guest IDs below start at 2,
                        // so the two never share an ID.
                        vm_InfoSetting.BagUserId = "1";
                        // IsLocalManageFlg is set only on this path; no branch of this method
                        // clears it.
                        Global.IsLocalManageFlg = true;
                        return message;
                    }
                }

                // In local mode there is no server round trip: the entered code is stored as the
                // service code and a guest bag user is recorded in the database.
                if (Global.IsReadLocalFlg)
                {
                    DBHandler.PrepareDB();
                    DBHandler.LoadDBData();

                    Random rd = new Random();
                    // Random.Next(2, 6) excludes its upper bound, so the ID is 2, 3, 4 or 5.
                    int bagUserid = rd.Next(2, 6);

                    // A configured guest ID above 1 replaces the random pick; 0 or 1 keeps the
                    // random value.
                    if (Global.CONST_GUEST_BAGUSERID > 1)
                        bagUserid = Global.CONST_GUEST_BAGUSERID;

                    string result = DBHandler.InsertBagUser(phone, name, verificationCd, bagUserid);
                    // InsertBagUser returning null or "" is taken as a database failure and
                    // reported as MSG_CONT_SYS_NG without touching VM_InfoSetting.
                    if (string.IsNullOrEmpty(result))
                    {
                        return Global.MSG_CONT_SYS_NG;
                    }

                    vm_InfoSetting = VM_InfoSetting.GetInstance();
                    vm_InfoSetting.VerificationCdService = verificationCd;
                    vm_InfoSetting.BagUserId = bagUserid + "";
                    return message;
                }

                // Online registration posts phone, name and code as a form body to the
                // verification-code URL.
                string uri = String.Format(Global.URL_VFCODE, Global.TIMER_URL);
                string param = String.Format("phone={0}&name={1}&verificationCd={2}", phone, name, verificationCd);
                string jsonData = HttpClass.Post(param, uri);

                JsonData jd = JsonMapper.ToObject(jsonData);
                JsonData status = jd["status"];

                if (status.ToString() == "0")
                {
                    vm_InfoSetting = VM_InfoSetting.GetInstance();
                    // On success the code and bag user ID come from the server response rather
                    // than from the arguments.
                    vm_InfoSetting.VerificationCdService = jd["verificationCd"].ToString();
                    vm_InfoSetting.BagUserId = jd["bagUserId"].ToString();
                }
                else
                {
                    // A non-zero status returns the server's own message; a response without
                    // "message" throws and ends in the catch below.
                    message = jd["message"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a parse failure of the response, is reported to the
                // user as a network error.
                message = Global.MSG_CONT_WWW_NG;
                LogUtil.writeErrorLog("getVerificationCd:" + ex.Message);
            }

            return message;
        }

        /**
         * 取得作业通道信息，领取包裹时
         * */
        public static void getWorkChannelListData(string cmptId)
        {
            // WorkList is assigned after the try block in every outcome, so a failed request or a
            // non-zero status replaces the previous list with an empty one.
            List<VM_WORKInfo> workInfoList = new List<VM_WORKInfo>();

            try
            {
                //设置参数
                string uri = String.Format(Global.URL_WORKCHANNELLIST, Global.TIMER_URL, cmptId);
                string jsonData = HttpClass.readURLContent(uri, 5000);
                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];
                    if (status.ToString() == "0")
                    {
                        try
                        {
                            // isOpenESign is optional; when present and a competition is selected,
                            // it overrides SelectedCmpt.IsOpenESign, and a value Boolean.Parse
                            // rejects is ignored.
                            if (jd.ToJson().Contains("isOpenESign"))
                            {
                                Boolean isOpenESign = Boolean.Parse(jd["isOpenESign"].ToString());
                                Console.WriteLine(cmptId + "==isOpenESign==>>>" + isOpenESign);
                                if (VM_InfoSetting.GetInstance().SelectedCmpt != null)
                                    VM_InfoSetting.GetInstance().SelectedCmpt.IsOpenESign = isOpenESign;
                            }
                        }
                        catch { }

                        // workId, workName and workChannel are required for every work entry; a
                        // missing key throws and leaves WorkList with the works parsed so far
                        // discarded, since only the final assignment publishes the list.
                        JsonData jd2 = jd["workList"];
                        foreach (JsonData jd2_1 in jd2)
                        {
                            VM_WORKInfo workInfo = new VM_WORKInfo();
                            workInfo.WorkId = jd2_1["workId"].ToString();
                            workInfo.WorkName = jd2_1["workName"].ToString();
                            workInfo.WorkChannelStr = jd2_1["workChannel"].ToString();
                            // workChannel is a comma-separated string and each part becomes one
                            // channel whose ID and name are the same text: "1,3" gives channels
                            // "1" and "3"; an empty string gives a single channel with an empty
                            // ID.
                            string[] workChannelArr = jd2_1["workChannel"].ToString().Split(',');
                            List<VM_WORKChannelInfo> workChannelInfoList = new List<VM_WORKChannelInfo>();
                            foreach (string workChannelArr_v in workChannelArr)
                            {
                                VM_WORKChannelInfo workChannelInfo = new VM_WORKChannelInfo();
                                workChannelInfo.WorkChannelId = workChannelArr_v;
                                workChannelInfo.WorkChannelName = workChannelArr_v;
                                workChannelInfoList.Add(workChannelInfo);
                            }
                            //并添加排序
							workChannelInfoList.Sort();
                            workInfo.WorkChannelList = workChannelInfoList;
                            workInfoList.Add(workInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getWorkChannelListData:" + ex.Message);
            }


            // The assignment sits outside the try, so it runs even when parsing throws, and the
            // list then holds only the works added before the failure.
            var vm_InfoSetting = VM_InfoSetting.GetInstance();
            vm_InfoSetting.WorkList = workInfoList;
        }


        /**
         * 获取领包人资料
         * */
        public static string getPersonInfoData(string cmptId, string workId, string identityNo, string deviceId, string nickId, string captcha, out List<VM_EnrollInfo> enrollList)
        {
            // The out list is assigned first so callers always get a list; it is filled only when
            // the server returns several people, while a single person goes into
            // VM_InfoSetting.EnrollInfo instead.
            enrollList = new List<VM_EnrollInfo>();
            //读本地化时，直接跳过
            if (Global.IsReadLocalFlg || Global.IsCanOffLine)
            {
                // In local or offline mode the lookup is delegated entirely to ConfigUtil with the
                // same arguments.
                return ConfigUtil.getPersonInfoDataByLocal(cmptId, workId, identityNo, deviceId, nickId, captcha, out enrollList);
            }

            try
            {
                Boolean isOk = false;
                //设置参数
                string uri = String.Format(Global.URL_GETRUNNERINFO, Global.TIMER_URL, cmptId, workId);
                if (!string.IsNullOrEmpty(identityNo))
                {
                    isOk = true;
                    uri += "&identityNo=" + identityNo;
                }
                if (!string.IsNullOrEmpty(deviceId))
                {
                    isOk = true;
                    uri += "&markNo=" + deviceId;
                }
                if (!string.IsNullOrEmpty(nickId))
                {
                    isOk = true;
                    uri += "&nickId=" + nickId;
                }
                if (!string.IsNullOrEmpty(captcha))
                {
                    isOk = true;
                    uri += "&captcha=" + captcha;
                }
                // With no criterion at all, no request is made and MSG_CONT_READRUNNERINFO_WHERE
                // is returned.
                if (!isOk)
                {
                    return Global.MSG_CONT_READRUNNERINFO_WHERE;
                }
                string jsonData = HttpClass.readURLContent(uri, 5000);
                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = null;
                    // A response without "status" makes the indexer throw; the catch leaves status
                    // null, which sends control to the message branch.
                    try
                    {
                        status = jd["status"];
                    }
                    catch (Exception e_j) { }
                    if (status != null && status.ToString() == "0")
                    {
                        // The presence of "personCount" decides the shape of "person": without it
                        // "person" is one object, with it "person" is an array.
                        JsonData personCount = null;
                        try
                        {
                            personCount = jd["personCount"];
                        }
                        catch (Exception e_p) { }

                        if (personCount == null)
                        {
                            JsonData person = jd["person"];
                            string jsonString = person.ToJson();
                            var vm_InfoSetting = VM_InfoSetting.GetInstance();
                            // IsClaim is read from the key "isCliam" and copied to
                            // ClaimEnroll.IsClaim as well; every other field uses the same
                            // quoted-key test as the roster parser, giving "" when absent.
                            vm_InfoSetting.EnrollInfo.IsClaim = jsonString.Contains("\"isCliam\"") ? person["isCliam"].ToString() : "";
                            vm_InfoSetting.ClaimEnroll.IsClaim = vm_InfoSetting.EnrollInfo.IsClaim;
                            vm_InfoSetting.EnrollInfo.MemberName = jsonString.Contains("\"name\"") ? person["name"].ToString() : "";
                            // Some keys differ from the property names: road name comes from
                            // "road", identity number from "idCard" and Sex from "sex".
                            vm_InfoSetting.EnrollInfo.RoadName = jsonString.Contains("\"road\"") ? person["road"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.MarkNo = jsonString.Contains("\"markNo\"") ? person["markNo"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.IdentityNo = jsonString.Contains("\"idCard\"") ? person["idCard"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.PhoneNo = jsonString.Contains("\"phoneNo\"") ? person["phoneNo"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.EnrollId = jsonString.Contains("\"enrollId\"") ? person["enrollId"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.ClothesSize = jsonString.Contains("\"clothesSize\"") ? person["clothesSize"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.DeviceId = jsonString.Contains("\"deviceId\"") ? person["deviceId"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.GpsId = jsonString.Contains("\"gpsId\"") ? person["gpsId"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark = jsonString.Contains("\"remark\"") ? person["remark"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark1 = jsonString.Contains("\"remark1\"") ? person["remark1"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark2 = jsonString.Contains("\"remark2\"") ? person["remark2"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark3 = jsonString.Contains("\"remark3\"") ? person["remark3"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark4 = jsonString.Contains("\"remark4\"") ? person["remark4"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark5 = jsonString.Contains("\"remark5\"") ? person["remark5"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark6 = jsonString.Contains("\"remark6\"") ? person["remark6"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark7 = jsonString.Contains("\"remark7\"") ? person["remark7"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Remark8 = jsonString.Contains("\"remark8\"") ? person["remark8"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Sex = jsonString.Contains("\"sex\"") ? person["sex"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.PhotoUrl = jsonString.Contains("\"photoUrl\"") ? person["photoUrl"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.PhotoSUrl = jsonString.Contains("\"photoSUrl\"") ? person["photoSUrl"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.RoadId = jsonString.Contains("\"roadId\"") ? person["roadId"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.Country = jsonString.Contains("\"country\"") ? person["country"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.TeamId = jsonString.Contains("\"teamId\"") ? person["teamId"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.TeamName = jsonString.Contains("\"teamName\"") ? person["teamName"].ToString() : "";
                            vm_InfoSetting.EnrollInfo.PicUrl = jsonString.Contains("\"picUrl\"") ? person["picUrl"].ToString() : "";

                            //记录读写器
                            if (!string.IsNullOrEmpty(identityNo))
                            {
                                LogUtil.writeReadIdCardOrMarkNoLog(vm_InfoSetting.EnrollInfo.MarkNo, true);
                            }
                            else
                            {
                                LogUtil.writeReadIdCardOrMarkNoLog(vm_InfoSetting.EnrollInfo.MarkNo, false);
                            }
                            // An empty string means a person was found and stored in EnrollInfo.
                            return "";
                        }
                        else
                        {
                            JsonData persons = jd["person"];
                            // The loop runs from the last element to the first, so with persons
                            // [A, B] it handles B then A: enrollList becomes [B, A] and EnrollInfo
                            // is left holding A, the first person in the response.
                            for (int i = persons.Count - 1; i >= 0; --i)
                            {
                                JsonData personInfo = persons[i];
                                string jsonString = personInfo.ToJson();
                                // Each pass overwrites the single shared EnrollInfo, so a snapshot
                                // is needed before the next pass.
                                var vm_InfoSetting = VM_InfoSetting.GetInstance();
                                vm_InfoSetting.EnrollInfo.IsClaim = jsonString.Contains("\"isCliam\"") ? personInfo["isCliam"].ToString() : "";
                                vm_InfoSetting.ClaimEnroll.IsClaim = vm_InfoSetting.EnrollInfo.IsClaim;
                                vm_InfoSetting.EnrollInfo.MemberName = jsonString.Contains("\"name\"") ? personInfo["name"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.RoadName = jsonString.Contains("\"road\"") ? personInfo["road"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.MarkNo = jsonString.Contains("\"markNo\"") ? personInfo["markNo"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.IdentityNo = jsonString.Contains("\"idCard\"") ? personInfo["idCard"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.PhoneNo = jsonString.Contains("\"phoneNo\"") ? personInfo["phoneNo"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.EnrollId = jsonString.Contains("\"enrollId\"") ? personInfo["enrollId"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.ClothesSize = jsonString.Contains("\"clothesSize\"") ? personInfo["clothesSize"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.DeviceId = jsonString.Contains("\"deviceId\"") ? personInfo["deviceId"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.GpsId = jsonString.Contains("\"gpsId\"") ? personInfo["gpsId"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark = jsonString.Contains("\"remark\"") ? personInfo["remark"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark1 = jsonString.Contains("\"remark1\"") ? personInfo["remark1"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark2 = jsonString.Contains("\"remark2\"") ? personInfo["remark2"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark3 = jsonString.Contains("\"remark3\"") ? personInfo["remark3"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark4 = jsonString.Contains("\"remark4\"") ? personInfo["remark4"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark5 = jsonString.Contains("\"remark5\"") ? personInfo["remark5"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark6 = jsonString.Contains("\"remark6\"") ? personInfo["remark6"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark7 = jsonString.Contains("\"remark7\"") ? personInfo["remark7"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Remark8 = jsonString.Contains("\"remark8\"") ? personInfo["remark8"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Sex = jsonString.Contains("\"sex\"") ? personInfo["sex"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.PhotoUrl = jsonString.Contains("\"photoUrl\"") ? personInfo["photoUrl"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.PhotoSUrl = jsonString.Contains("\"photoSUrl\"") ? personInfo["photoSUrl"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.RoadId = jsonString.Contains("\"roadId\"") ? personInfo["roadId"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.Country = jsonString.Contains("\"country\"") ? personInfo["country"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.TeamId = jsonString.Contains("\"teamId\"") ? personInfo["teamId"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.TeamName = jsonString.Contains("\"teamName\"") ? personInfo["teamName"].ToString() : "";
                                vm_InfoSetting.EnrollInfo.PicUrl = jsonString.Contains("\"picUrl\"") ? personInfo["picUrl"].ToString() : "";

                                //记录读写器
                                if (!string.IsNullOrEmpty(identityNo))
                                {
                                    LogUtil.writeReadIdCardOrMarkNoLog(vm_InfoSetting.EnrollInfo.MarkNo, true);
                                }
                                else
                                {
                                    LogUtil.writeReadIdCardOrMarkNoLog(vm_InfoSetting.EnrollInfo.MarkNo, false);
                                }

                                // Each list entry is a new object copied from EnrollInfo right
                                // after it was filled, so later passes do not change entries
                                // already added.
                                VM_EnrollInfo newEnrollInfo = new VM_EnrollInfo();
                                newEnrollInfo.IsClaim = vm_InfoSetting.EnrollInfo.IsClaim;
                                newEnrollInfo.MemberName = vm_InfoSetting.EnrollInfo.MemberName;
                                newEnrollInfo.RoadName = vm_InfoSetting.EnrollInfo.RoadName;
                                newEnrollInfo.MarkNo = vm_InfoSetting.EnrollInfo.MarkNo;
                                newEnrollInfo.IdentityNo = vm_InfoSetting.EnrollInfo.IdentityNo;
                                newEnrollInfo.PhoneNo = vm_InfoSetting.EnrollInfo.PhoneNo;
                                newEnrollInfo.EnrollId = vm_InfoSetting.EnrollInfo.EnrollId;
                                newEnrollInfo.ClothesSize = vm_InfoSetting.EnrollInfo.ClothesSize;
                                newEnrollInfo.DeviceId = vm_InfoSetting.EnrollInfo.DeviceId;
                                newEnrollInfo.GpsId = vm_InfoSetting.EnrollInfo.GpsId;
                                newEnrollInfo.Remark = vm_InfoSetting.EnrollInfo.Remark;
                                newEnrollInfo.Remark1 = vm_InfoSetting.EnrollInfo.Remark1;
                                newEnrollInfo.Remark2 = vm_InfoSetting.EnrollInfo.Remark2;
                                newEnrollInfo.Remark3 = vm_InfoSetting.EnrollInfo.Remark3;
                                newEnrollInfo.Remark4 = vm_InfoSetting.EnrollInfo.Remark4;
                                newEnrollInfo.Remark5 = vm_InfoSetting.EnrollInfo.Remark5;
                                newEnrollInfo.Remark6 = vm_InfoSetting.EnrollInfo.Remark6;
                                newEnrollInfo.Remark7 = vm_InfoSetting.EnrollInfo.Remark7;
                                newEnrollInfo.Remark8 = vm_InfoSetting.EnrollInfo.Remark8;
                                newEnrollInfo.Sex = vm_InfoSetting.EnrollInfo.Sex;
                                newEnrollInfo.PhotoUrl = vm_InfoSetting.EnrollInfo.PhotoUrl;
                                newEnrollInfo.PhotoSUrl = vm_InfoSetting.EnrollInfo.PhotoSUrl;
                                newEnrollInfo.RoadId = vm_InfoSetting.EnrollInfo.RoadId;
                                newEnrollInfo.Country = vm_InfoSetting.EnrollInfo.Country;
                                newEnrollInfo.TeamId = vm_InfoSetting.EnrollInfo.TeamId;
                                newEnrollInfo.TeamName = vm_InfoSetting.EnrollInfo.TeamName;
                                newEnrollInfo.PicUrl = vm_InfoSetting.EnrollInfo.PicUrl;
                                enrollList.Add(newEnrollInfo);
                            }
                            // The multi-person branch also returns "" on success; callers
                            // distinguish the two cases by whether enrollList is empty.
                            return "";
                        }
                    }
                    else
                    {
                        // On a non-zero or missing status the server message is logged and
                        // returned; if "message" is also missing the exception is swallowed and
                        // control reaches the generic message at the end.
                        JsonData message = null;
                        try
                        {
                            message = jd["message"];
                            string message_ = message.ToString();
                            LogUtil.writeErrorLog(message_);
                            return message_;
                        }
                        catch (Exception e_j) { }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getPersonInfoData:" + ex.Message);
                // Exceptions are turned into a "系统错误:" text with the exception message rather than
                // thrown to the caller.
                return "系统错误:" + ex.Message;
            }

            // Reached when the request returned "error" or when neither a usable status nor a
            // message was present.
            return Global.MSG_CONT_READRUNNERINFO;
        }

        /**
         * 取得时间格式
         * */
        public static string timeFormat(long time)
        {
            // Formats a count of seconds as HH:MM:SS with two-digit padding; hours are not wrapped
            // at 24. For 3725: 3725/3600 = 1 gives "01:", 3725/60 % 60 = 2 gives "02", 3725 % 60 =
            // 5 gives "05", so "01:02:05"; 90000 gives "25:00:00" and 360000 gives "100:00:00".
            StringBuilder restime = new StringBuilder();
            //小时
            if (time / 3600 > 0)
            {
                restime.Append(time / 3600 >= 10 ? time / 3600 + "" : "0" + (time / 3600));
                restime.Append(":");
            }
            else
            {
                restime.Append("00:");
            }
            //分钟
            restime.Append(time / 60 % 60 >= 10 ? time / 60 % 60 + "" : "0" + (time / 60 % 60));
            restime.Append(":");
            //秒
            restime.Append(time % 60 >= 10 ? time % 60 + "" : "0" + (time % 60));

            return restime.ToString();
        }

        /// <summary>
        /// 领包时，使用号码布编码，获取成绩信息
        /// </summary>
        /// <param name="cmptId"></param>
        /// <param name="markNo"></param>
        /// <returns></returns>
        public static string getCmptScoreByMarkNo2Print(string cmptId, string markNo)
        {
            // The result is empty unless the server reports a finish result; otherwise it is the
            // formatted finish time.
            string result = string.Empty;

            //取零点出发的完赛查询赛道ID
            string scoreCmptId = Global.ScoreCmptId;
            // Global.ScoreCmptId, when set, replaces the competition ID used for the score query.
            if (string.IsNullOrEmpty(scoreCmptId))
                scoreCmptId = cmptId;

            var url = string.Format(Global.URL_GETSCOREBYMARKNO,
                        Global.TIMER_URL, scoreCmptId, markNo);
            // This method has no try block: a parse failure, a missing "status" or a non-numeric
            // score propagates to the caller as an exception.
            var json = HttpClass.readURLContent(url, 5000);

            Console.WriteLine("完赛成绩查询：" + url);
            Console.WriteLine(json);

            if (!"error".Equals(json))
            {
                JsonData jd = JsonMapper.ToObject(json);
                JsonData status = jd["status"];
                if (status.ToString() == "0")
                {
                    string scoreState_val = string.Empty;
                    string raceScore_val = string.Empty;
                    // Both values are optional; a missing key leaves the value empty, which skips
                    // the update below.
                    try
                    {
                        scoreState_val = jd["scoreState_val"].ToString();
                    }
                    catch (Exception) { }

                    try
                    {
                        raceScore_val = jd["raceScore_val"].ToString();
                    }
                    catch (Exception) { }

                    // Only state "终点" with a score present is accepted. The score is divided by
                    // 1000 before formatting, so "3725000" becomes 3725 and then "01:02:05".
                    if (!string.IsNullOrEmpty(scoreState_val) && !string.IsNullOrEmpty(raceScore_val) && scoreState_val.Equals("终点"))
                    {
                        string val = timeFormat(Convert.ToInt64(raceScore_val) / 1000);
                        // The formatted time is stored locally in the member's remark3 through
                        // DBHandler before it is returned.
                        DBHandler.updateMemberRemark3(markNo, val);
                        result = val;
                    }

                    Console.WriteLine("完赛成绩查询：" + scoreState_val + "  " + raceScore_val);
                }
            }
            return result;
        }

        /**
         * 获取参赛者是否可按领包状态
         * 更新检查条件为公共道具
         * */
        public static bool getEnrollClaimStatus(string cmptId, string workId, string markNo, string enrollId)
        {
            // In local or offline mode the participant may claim only when selectClaim finds no
            // claim for this work, bib and enroll ID; any non-empty result returns false.
            if (Global.IsReadLocalFlg||Global.IsCanOffLine)
            {
                string isClaim = DBHandler.selectClaim(workId, markNo, enrollId);
                if (!string.IsNullOrEmpty(isClaim))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            var vm_InfoSetting = VM_InfoSetting.GetInstance();

            // A true result only means the checks passed; whether this work item is already
            // claimed is left in ClaimEnroll.IsClaim. When the request returns "error", no check
            // runs and the result stays true.
            bool isOk = true;
            try
            {
                //未领包检查
                List<String> workIdList = new List<String>();
                // NeedCheckHashTable maps a work ID to a "|"-separated list of work IDs checked
                // before this one; "W1|W2" becomes the list [W1, W2], and a work ID without an
                // entry skips that check.
                string workIdListStr = Global.NeedCheckHashTable.ContainsKey(workId) ? Global.NeedCheckHashTable[workId] .ToString() : "";
                if (!string.IsNullOrEmpty(workIdListStr))
                {
                    workIdList = new List<String>(workIdListStr.Split('|'));
                }

                string stillIsClaimStr = "";

                //取得参赛者状态
                string uri = string.Format(Global.URL_ENROLLCLAIMSTATUS, Global.TIMER_URL, cmptId, markNo);
                string jsonData = HttpClass.readURLContent(uri, 5000);
                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];
                    if (status.ToString() == "0")
                    {
                        JsonData enrollInfo = jd["enrollList"];

                        // Cmpt_item_list comes from the WorkDetail that getWorkInfoList stores and
                        // is a comma-separated list of road IDs; EnrollInfo.RoadId must be one of
                        // them. An empty list splits into [""], which matches only an empty
                        // RoadId.
                        var item_list = vm_InfoSetting.WorkDetail.Cmpt_item_list;
                        item_list = string.IsNullOrEmpty(item_list) ? "" : item_list;
                        var itemlist = new List<string>(item_list.Split(','));

                        if (itemlist.IndexOf(vm_InfoSetting.EnrollInfo.RoadId) == -1)
                        {

                            isOk = false;
                            string stillIsClaimStr_ = "该参赛队员不属于此工作项！";
                            vm_InfoSetting.EnrollInfo.Message = stillIsClaimStr_;
                            LogUtil.writeErrorLog(markNo + " [ " + enrollId + " ] " + stillIsClaimStr_);
                            return isOk;

                        }

                        // For each prerequisite listed for this participant, an isClaim of "0"
                        // removes it from the list while any other value adds its work name to the
                        // message. With [W1, W2], W1 at "0" and W2 at "1", W2 remains and the
                        // check fails naming W2.
                        if (workIdList.Count > 0)
                        {
                            foreach (JsonData _jd in enrollInfo)
                            {
                                string enrollInfoJson = enrollInfo.ToJson();
                                string _enrollId = enrollInfoJson.Contains("\"enrollId\"") ? _jd["enrollId"].ToString() : "";
                                string _markNo = enrollInfoJson.Contains("\"markNo\"") ? _jd["markNo"].ToString() : "";

                                // Only the entry matching both the bib and the enroll ID is
                                // examined, and the loop stops after it.
                                if (markNo == _markNo && enrollId == _enrollId)
                                {
                                    JsonData _jd2 = _jd["workList"];

                                    foreach (JsonData _jd3 in _jd2)
                                    {
                                        String _workId = enrollInfoJson.Contains("\"workId\"") ? _jd3["workId"].ToString() : "";
                                        string _isClaim = enrollInfoJson.Contains("\"isClaim\"") ? _jd3["isClaim"].ToString() : "";
                                        string _workName = enrollInfoJson.Contains("\"workName\"") ? _jd3["workName"].ToString() : "";

                                        if (workIdList.IndexOf(_workId) != -1 && "0" == _isClaim)
                                        {
                                            workIdList.Remove(_workId);
                                        }
                                        else if (workIdList.IndexOf(_workId) != -1)
                                        {
                                            // Names are joined with "、", so two unfinished works A
                                            // and B give "A、B".
                                            stillIsClaimStr += string.IsNullOrEmpty(stillIsClaimStr) ? "" : "、";
                                            stillIsClaimStr += _workName;
                                        }
                                    }
                                    break;
                                }
                            }
                            // If no entry matched the bib and enroll ID, every prerequisite stays
                            // in the list and the check fails with an empty name list.
                            if (workIdList.Count > 0)
                            {
                                isOk = false;
                                string stillIsClaimStr_ = "该参赛队员还有必须工作项[" + stillIsClaimStr + "]未进行！";
                                vm_InfoSetting.EnrollInfo.Message = stillIsClaimStr_;
                                LogUtil.writeErrorLog(markNo + " [ " + enrollId + " ] " + stillIsClaimStr_);
                                return isOk;
                            }
                        }

                        // The second pass fills ClaimEnroll; Name, ItemName, MarkNo and EnrollId
                        // are overwritten for each entry until one matches, so without a match
                        // ClaimEnroll keeps the last entry's values.
                        foreach (JsonData _jd in enrollInfo)
                        {
                            string enrollInfoJson = enrollInfo.ToJson();
                            vm_InfoSetting.ClaimEnroll.Name = enrollInfoJson.Contains("\"name\"") ? _jd["name"].ToString() : "";
                            vm_InfoSetting.ClaimEnroll.ItemName = enrollInfoJson.Contains("\"itemName\"") ? _jd["itemName"].ToString() : "";
                            vm_InfoSetting.ClaimEnroll.MarkNo = enrollInfoJson.Contains("\"markNo\"") ? _jd["markNo"].ToString() : "";
                            vm_InfoSetting.ClaimEnroll.EnrollId = enrollInfoJson.Contains("\"enrollId\"") ? _jd["enrollId"].ToString() : "";
                            if (markNo == vm_InfoSetting.ClaimEnroll.MarkNo && enrollId == vm_InfoSetting.ClaimEnroll.EnrollId)
                            {
                                JsonData _jd2 = _jd["workList"];
                                foreach (JsonData _jd3 in _jd2)
                                {
                                    string _workId = enrollInfoJson.Contains("\"workId\"") ? _jd3["workId"].ToString() : "";
                                    string _isClaim = enrollInfoJson.Contains("\"isClaim\"") ? _jd3["isClaim"].ToString() : "";

                                    // In the matching entry, the first work with this work ID and
                                    // isClaim "0" fills the claim details and stops the loop;
                                    // every work item checked before it sets IsClaim to "1". With
                                    // [W2, W1] and workId W1 at "0", W2 sets "1" and W1 then sets
                                    // the details with IsClaim "0".
                                    if (workId == _workId && "0" == _isClaim)
                                    {
                                        vm_InfoSetting.ClaimEnroll.WorkName = enrollInfoJson.Contains("\"workName\"") ? _jd3["workName"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.WorkId = enrollInfoJson.Contains("\"workId\"") ? _jd3["workId"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.IsClaim = enrollInfoJson.Contains("\"isClaim\"") ? _jd3["isClaim"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.ClaimTime = enrollInfoJson.Contains("\"claimTime\"") ? _jd3["claimTime"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.OperatorName = enrollInfoJson.Contains("\"operatorName\"") ? _jd3["operatorName"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.OperatorChannel = enrollInfoJson.Contains("\"operatorChannel\"") ? _jd3["operatorChannel"].ToString() : "";
                                        vm_InfoSetting.ClaimEnroll.OperatorRemark = enrollInfoJson.Contains("\"operatorRemark\"") ? _jd3["operatorRemark"].ToString() : "";
                                        // A non-numeric isRepresent makes Convert.ToInt16 throw,
                                        // which the outer catch reports as a network error.
                                        vm_InfoSetting.ClaimEnroll.IsRepresent = enrollInfoJson.Contains("\"isRepresent\"") ? Convert.ToInt16(_jd3["isRepresent"].ToString()) : 0;
                                        vm_InfoSetting.ClaimEnroll.RemarkRepresent = enrollInfoJson.Contains("\"remarkRepresent\"") ? _jd3["remarkRepresent"].ToString() : "";
                                        break;
                                    }
                                    else
                                    {
                                        vm_InfoSetting.ClaimEnroll.IsClaim = "1";
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A non-zero status returns false with MSG_CONT_OTHER_NG and logs the
                        // server message; a response without "message" throws and is reported as a
                        // network error instead.
                        isOk = false;
                        vm_InfoSetting.EnrollInfo.Message = Global.MSG_CONT_OTHER_NG;
                        LogUtil.writeErrorLog(jd["message"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null WorkDetail, ends here with false and
                // MSG_CONT_WWW_NG in EnrollInfo.Message.
                isOk = false;
                vm_InfoSetting.EnrollInfo.Message = Global.MSG_CONT_WWW_NG;
                LogUtil.writeErrorLog("getEnrollClaimStatus:" + ex.Message);
            }

            return isOk;
        }


        /**
         * 获取领包内容
         * */
        public static bool getWorkInfoList(string cmptId, string workId)
        {
            Boolean isOk = true;
            var vm_InfoSetting = VM_InfoSetting.GetInstance();

            //读本地化时，直接跳过
            if (Global.IsReadLocalFlg)
            {
                // In local mode the work detail comes from the database and the result is always
                // true.
                vm_InfoSetting.WorkDetail = DBHandler.getGoodsFromDB(workId);
                return isOk;
            }

            try
            {
                //取得领包科目道具列表
                string uri = string.Format(Global.URL_GETWORKINFOLIST, Global.TIMER_URL, cmptId, workId);
                string jsonData = HttpClass.readURLContent(uri, 5000);

                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];
                    if (status.ToString() == "0")
                    {
                        // A new WorkDetail replaces the previous one before parsing; work_show and
                        // cmpt_item_list are required, and a missing key throws, returning false
                        // with a partly built WorkDetail already in place.
                        vm_InfoSetting.WorkDetail = new VM_WorkDetail();
                        vm_InfoSetting.WorkDetail.Work_show = jd["work_show"].ToString();
                        vm_InfoSetting.WorkDetail.Cmpt_item_list = jd["cmpt_item_list"].ToString();

                        List<VM_GOODSINFO> goodsList = new List<VM_GOODSINFO>();
                        JsonData jd_GoodsList = jd["goodsList"];
                        // The "goodsList" key must exist, since indexing an absent key throws; the
                        // null test covers only a value that comes back as null.
                        if (jd_GoodsList != null)
                        {
                            foreach (JsonData goodsInfo in jd_GoodsList)
                            {
                                string json = goodsInfo.ToJson();

                                VM_GOODSINFO g_Info = new VM_GOODSINFO();
                                // goods_id is required for every item, while the other fields are
                                // optional and become "" when their quoted key is absent from the
                                // item's JSON.
                                g_Info.Goods_id = goodsInfo["goods_id"].ToString();
                                g_Info.Goods_name = json.IndexOf("\"goods_name\"") == -1 ? "" : goodsInfo["goods_name"].ToString();
                                g_Info.Goods_classify = json.IndexOf("\"goods_classify\"") == -1 ? "" : goodsInfo["goods_classify"].ToString();
                                g_Info.Goods_replace = json.IndexOf("\"goods_replace\"") == -1 ? "" : goodsInfo["goods_replace"].ToString();
                                g_Info.Allot_type = json.IndexOf("\"allot_type\"") == -1 ? "" : goodsInfo["allot_type"].ToString();
                                g_Info.Goods_model = json.IndexOf("\"goods_model\"") == -1 ? "" : goodsInfo["goods_model"].ToString();
                                g_Info.Enroll_field = json.IndexOf("\"enroll_field\"") == -1 ? "" : goodsInfo["enroll_field"].ToString();

                                //goods_model_list
                                if (json.IndexOf("\"goods_model_list\"") != -1)
                                {
                                    JsonData jd_ModelList = goodsInfo["goods_model_list"];
                                    if (jd_ModelList != null)
                                    {
                                        List<VM_GOODSMODEL> models = new List<VM_GOODSMODEL>();
                                        foreach (JsonData model in jd_ModelList)
                                        {
                                            VM_GOODSMODEL newModel = new VM_GOODSMODEL();
                                            // Each model string is used as both the displayed text
                                            // and the value.
                                            newModel.ModelTxt = model["model"].ToString();
                                            newModel.ModelVal = model["model"].ToString();
                                            models.Add(newModel);
                                        }
                                        // When "goods_model_list" is absent, Goods_model_list is
                                        // not assigned and keeps the VM_GOODSINFO default.
                                        g_Info.Goods_model_list = models;
                                    }
                                }

                                goodsList.Add(g_Info);
                            }
                        }
                        // GoodsList is assigned even when it is empty, so callers always see this
                        // response's goods.
                        vm_InfoSetting.WorkDetail.GoodsList = goodsList;
                    }
                    else
                    {
                        isOk = false;
                        vm_InfoSetting.EnrollInfo.Message = Global.MSG_CONT_OTHER_NG;
                        LogUtil.writeErrorLog(jd["message"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                isOk = false;
                vm_InfoSetting.EnrollInfo.Message = Global.MSG_CONT_WWW_NG;
                LogUtil.writeErrorLog("getWorkInfoList:" + ex.Message);
            }

            return isOk;
        }

        /**
         * 储存领包信息
         * */
        public static string saveEnrollClaim(string cmptId, string workId, string enrollId, string bagUserid, string workChannel, string remark, string goodsData, string claimType, int isRepresent, string remarkRepresent,string chgDeviceId,string chgClothesSize,string roadId)
        {
            //领包模板打印准备,放这个方法puls()里面是为了解决,只要领完包就一定会保存领包信息,所以放这个方法里面要考虑多个地方调用
            VM_Template.printTemplate(chgDeviceId, chgClothesSize);

            // An empty message means the claim was saved; any other text is shown to the user.
            string message = string.Empty;
            string request_url = "";
            string param = "";

            try
            {
                DateTime dt= DateTime.Now;
                // The claim time is taken from the local clock in the "yyyy-MM-dd HH:mm:ss" form,
                // not from the server.
                string claim_time = dt.ToString("yyyy-MM-dd HH:mm:ss");

                // The IDs go into the URL template, while the remaining fields form a body string
                // that starts with "&"; both strings are also handed to DBHandler.InsertClaim.
                request_url = string.Format(Global.URL_MERGEENROLLCLAIM,
                Global.TIMER_URL, cmptId, workId, enrollId, bagUserid, workChannel, roadId);
                // remark and remarkRepresent are escaped with Uri.EscapeDataString, while
                // goodsData is inserted exactly as given.
                param = string.Format("&remark={0}&claim_time={1}&isRepresent={2}&claim_remarkRepresent={3}&goodsList={4}",
                        Uri.EscapeDataString(remark), claim_time, isRepresent, Uri.EscapeDataString(remarkRepresent), goodsData);

                if (Global.IsReadLocalFlg || Global.IsCanOffLine)
                {
                    // In local or offline mode the claim is stored with an empty flag and the
                    // InsertClaim result is returned directly, so the insert at the end of the
                    // method does not run.
                    return DBHandler.InsertClaim(param, request_url, workId, roadId, enrollId, bagUserid, "", claimType, isRepresent, remarkRepresent);
                }

                string jsonData = HttpClass.Post(param, request_url);
                JsonData jd = JsonMapper.ToObject(jsonData);
                JsonData status = jd["status"];

                // Status "0" only means the request was handled; each goods item carries its own
                // status in goodsListStatus.
                if (status.ToString() == "0")
                {
                    JsonData _goodsList = jd["goodsListStatus"];
                    LogUtil.writeErrorLog("保存RET:" + _goodsList.ToString());
                    var i = 1;
                    // i is the 1-based position of each goods item. A non-zero item status that
                    // has a text in SaveClaimResultHashTable adds ",No<i>-<text>"; non-zero codes
                    // without an entry are ignored. With item 2 at status "3" mapped to "X", the
                    // message becomes ",No2-X".
                    foreach (JsonData goodsListInfo in _goodsList)
                    {
                        var _status = goodsListInfo["status"].ToString();
                        if (_status != "0" && Global.SaveClaimResultHashTable.ContainsKey(_status))
                        {
                            message += "," + "No" + i + "-" + Global.SaveClaimResultHashTable[_status].ToString();
                        }
                        i++;
                    }
                    if (message != "")
                    {
                        // Drops the leading comma, so ",No2-X" becomes "No2-X".
                        message = message.Substring(1, message.Length - 1);
                    }
                }
                else
                {
                    message = "保存参赛者领包记录失败！";
                    LogUtil.writeErrorLog("http_claim-return:" + jd["message"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a response that cannot be parsed, gives this fixed
                // failure text.
                message = "系统错误，保存参赛者领包记录失败！";
                LogUtil.writeErrorLog("saveEnrollClaim:" + ex.Message);
            }

            // After an online attempt the claim is always written locally, with flag "OK" only
            // when message is empty; if an exception struck before the URL and body were built,
            // both are stored as "".
            string claimFlag = string.IsNullOrEmpty(message) ? "OK" : "";
            DBHandler.InsertClaim(param, request_url, workId, roadId, enrollId, bagUserid, claimFlag, claimType, isRepresent, remarkRepresent);

            return message;
        }

        /**
         * 判断道具库存
         * */
        public static bool getGoodsModelExistInfo(string cmptId, string goodsId, string goodsModel, string enrollId, string enrollField)
        {
            //读本地化时，直接跳过
            if (Global.IsReadLocalFlg)
            {
                // In local mode stock is not checked and every item counts as available.
                return true;
            }

            var vm_InfoSetting = VM_InfoSetting.GetInstance();

            try
            {
                //道具存在信息检索
                string uri = string.Format(Global.URL_GOODSMODELEXIST,
                        Global.TIMER_URL, cmptId, goodsId, goodsModel, enrollId, enrollField);
                string jsonData = HttpClass.readURLContent(uri, 5000);

                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];
                    if (status.ToString() == "0")
                    {
                        // True only when goods_now parses to a count above zero; zero, a failed
                        // request, a non-zero status or an exception all give false.
                        int goodsCnt = int.Parse(jd["goods_now"].ToString());
                        if (goodsCnt > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // A non-zero status sets MSG_CONT_OTHER_NG, while an "error" response
                        // returns false without setting any message.
                        vm_InfoSetting.Message = Global.MSG_CONT_OTHER_NG;
                    }
                }
            }
            catch (Exception ex)
            {
                vm_InfoSetting.Message = Global.MSG_CONT_WWW_NG;
                LogUtil.writeErrorLog(ex.Message);
            }

            return false;
        }

        /**
         * 判断停领道具
         * */
        public static string getNotreceveList(string cmptId, string workId, string startMarkNo)
        {
            //读本地化时，直接跳过
            if (Global.IsReadLocalFlg)
            {
                // In local mode the database answers, and NotreceveList is not updated.
                return DBHandler.selectNotreceve(workId, startMarkNo);
            }

            var vm_InfoSetting = VM_InfoSetting.GetInstance();
            // Collects the nick_id of each "detailedlist" entry; NotreceveList is replaced in
            // every online outcome and is empty after a failure.
            List<string> notreceveList = new List<string>();
            try
            {
                //停止领取包裹检索
                string uri = string.Format(Global.URL_GETNOTRECEVELIST,
                                        Global.TIMER_URL, cmptId, workId, startMarkNo);
                string jsonData = HttpClass.readURLContent(uri, 5000);

                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];
                    if (status.ToString() == "0")
                    {
                        JsonData notreceveItem = jd["detailedlist"];
                        foreach (JsonData notrecevelist in notreceveItem)
                        {
                            notreceveList.Add(notrecevelist["nick_id"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog(ex.Message);
            }

            vm_InfoSetting.NotreceveList = notreceveList;

            // Returns the first nick_id, or "" when there is none: for ["A", "B"] the result is
            // "A" and the full list stays in NotreceveList.
            if (notreceveList.Count <= 0)
                return "";
            else
                return notreceveList[0];
        }

        /**
         * 取得参赛者信息
         * */
        public static string getEnrollWorkInfoList(string cmptId, string keyword)
        {
            string message = "";
            var vm_InfoSetting = VM_InfoSetting.GetInstance();
            List<VM_ClaimEnroll> enrollList = new List<VM_ClaimEnroll>();
            try
            {
                // In local mode each database row becomes one entry, with the operator fixed to
                // "本机" and the channel and remark empty; a non-numeric isRepresent throws, and the
                // catch then publishes the rows added so far.
                if (Global.IsReadLocalFlg)
                {
                    DataTable dt = DBHandler.selectEnrollWorkInfoList(cmptId, keyword);
                    foreach (DataRow dr in dt.Rows)
                    {
                        VM_ClaimEnroll vm_ClaimEnroll = new VM_ClaimEnroll();
                        // 参赛队员队员
                        vm_ClaimEnroll.Name = dr["name"].ToString();
                        // 赛道名
                        vm_ClaimEnroll.ItemName = dr["itemName"].ToString();
                        // 号码布编号
                        vm_ClaimEnroll.MarkNo = dr["markNo"].ToString();
                        // 报名编号
                        vm_ClaimEnroll.EnrollId = dr["enrollId"].ToString();
                        // 作业名称
                        vm_ClaimEnroll.WorkName = dr["workName"].ToString();
                        // 作业编号
                        vm_ClaimEnroll.WorkId = dr["workId"].ToString();
                        // 领包状态
                        vm_ClaimEnroll.IsClaim = dr["isClaim"].ToString();
                        // 领包时间
                        vm_ClaimEnroll.ClaimTime = dr["claimTime"].ToString();
                        // 操作者
                        vm_ClaimEnroll.OperatorName = "本机";
                        // 领包通道
                        vm_ClaimEnroll.OperatorChannel = "";
                        // 其他备注
                        vm_ClaimEnroll.OperatorRemark = "";
                        // 是否代领
                        vm_ClaimEnroll.IsRepresent = Convert.ToInt16(dr["isRepresent"].ToString());
                        // 代领备注
                        vm_ClaimEnroll.RemarkRepresent = dr["remarkRepresent"].ToString();

                        enrollList.Add(vm_ClaimEnroll);
                    }

                    vm_InfoSetting.ClaimEnrollSearchList = enrollList;
                    return message;
                }

                //参赛者信息
                string uri = String.Format(Global.URL_GETENROLLWORKINFOLIST, Global.TIMER_URL, cmptId, keyword);
                string jsonData = HttpClass.readURLContent(uri, 5000);

                if (!"error".Equals(jsonData))
                {
                    JsonData jd = JsonMapper.ToObject(jsonData);
                    JsonData status = jd["status"];

                    if (status.ToString() == "0")
                    {
                        JsonData enrollInfo = jd["enrollList"];
                        // The result is flattened to one row per participant and work pair: two
                        // participants with three works each give six rows, each repeating the
                        // participant's name, road, bib and enroll ID.
                        foreach (JsonData ei_Info in enrollInfo)
                        {
                            // 取得道具列表
                            JsonData jd_Work = ei_Info["workList"];
                            foreach (JsonData jd_W_ in jd_Work)
                            {
                                VM_ClaimEnroll vm_ClaimEnroll = new VM_ClaimEnroll();
                                // enrollInfoJson first holds the serialized enrollList for the
                                // participant fields and is then reassigned to the work item's
                                // JSON for the work fields.
                                string enrollInfoJson = enrollInfo.ToJson();
                                //队员姓名
                                vm_ClaimEnroll.Name = enrollInfoJson.Contains("\"name\"") ? ei_Info["name"].ToString() : "";
                                //赛道ID
                                vm_ClaimEnroll.ItemName = enrollInfoJson.Contains("\"itemName\"") ? ei_Info["itemName"].ToString() : "";
                                //号码布
                                vm_ClaimEnroll.MarkNo = enrollInfoJson.Contains("\"markNo\"") ? ei_Info["markNo"].ToString() : "";
                                //报名编号
                                vm_ClaimEnroll.EnrollId = enrollInfoJson.Contains("\"enrollId\"") ? ei_Info["enrollId"].ToString() : "";

                                //领包作业
                                enrollInfoJson = jd_W_.ToJson();
                                //工作项目名称
                                vm_ClaimEnroll.WorkName = enrollInfoJson.Contains("\"workName\"") ? jd_W_["workName"].ToString() : "";
                                //工作项目编码
                                vm_ClaimEnroll.WorkId = enrollInfoJson.Contains("\"workId\"") ? jd_W_["workId"].ToString() : "";
                                //是否领取
                                vm_ClaimEnroll.IsClaim = enrollInfoJson.Contains("\"isClaim\"") ? jd_W_["isClaim"].ToString() : "";
                                //领包时间
                                vm_ClaimEnroll.ClaimTime = enrollInfoJson.Contains("\"claimTime\"") ? jd_W_["claimTime"].ToString() : "";
                                //操作者
                                vm_ClaimEnroll.OperatorName = enrollInfoJson.Contains("\"operatorName\"") ? jd_W_["operatorName"].ToString() : "";
                                //操作通道
                                vm_ClaimEnroll.OperatorChannel = enrollInfoJson.Contains("\"operatorChannel\"") ? jd_W_["operatorChannel"].ToString() : "";
                                //其他备注
                                vm_ClaimEnroll.OperatorRemark = enrollInfoJson.Contains("\"operatorRemark\"") ? jd_W_["operatorRemark"].ToString() : "";
                                //是否代领
                                vm_ClaimEnroll.IsRepresent = enrollInfoJson.Contains("\"isRepresent\"") ? Convert.ToInt16(jd_W_["isRepresent"].ToString()) : 0;
                                //代领备注
                                vm_ClaimEnroll.RemarkRepresent = enrollInfoJson.Contains("\"remarkRepresent\"") ? jd_W_["remarkRepresent"].ToString() : "";

                                enrollList.Add(vm_ClaimEnroll);
                            }
                        }
                    }
                    else
                    {
                        // A non-zero status returns MSG_CONT_OTHER_NG and publishes an empty list.
                        message = Global.MSG_CONT_OTHER_NG;
                        LogUtil.writeErrorLog(jd["message"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                message = Global.MSG_CONT_WWW_NG;
                LogUtil.writeErrorLog(ex.Message);
            }

            // Runs for every online outcome, so a failure leaves an empty or partial search list
            // rather than the previous one.
            vm_InfoSetting.ClaimEnrollSearchList = enrollList;

            return message;
        }

        /// <summary>
        /// Percent-encodes every UTF-8 byte of the input, letters and digits included, as "%"
        /// followed by lowercase hex from Convert.ToString(b, 16): "A" (byte 0x41) becomes "%41"
        /// and "ab" becomes "%61%62".
        /// </summary>
        public static string UrlEncode(string str)
        {
            StringBuilder builder = new StringBuilder();

            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append("%" + Convert.ToString(bytes[i], 16));
            }

            return builder.ToString();
        }

        /**
         * 验证用户
         * */
        public static string ValidateUser(string userName, string passWord)
        {
            // An empty message means the login succeeded and Global.ORG_ID has been set.
            string message = string.Empty;
            try
            {
                // Only the password is encoded; userName is placed into the form body unchanged.
                string passWord_url = UrlEncode(passWord);
                // Login uses Global.LOGIN_URL as its base, not the TIMER_URL used by every other
                // request here.
                string uri = String.Format(Global.URL_LOGIN,Global.LOGIN_URL);
                string param = String.Format("phone={0}&pwd={1}", userName, passWord_url);
                Console.WriteLine(uri);
                string jsonData = HttpClass.Post(param, uri);
                Console.WriteLine(jsonData);
                JsonData jd = JsonMapper.ToObject(jsonData);
                JsonData status = jd["status"];

                if (status.ToString() == "0")
                {
                    JsonData content = jd["content"];
                    // The organization ID stored here is what getCMPTListData puts into its
                    // competition-list URL.
                    Global.ORG_ID = content["orgId"].ToString();
                }
                else
                {
                    // The raw response text is searched for "msg"; when it is found the server's
                    // text is shown, otherwise a fixed hint about the user name and password.
                    if (jsonData.Contains("msg"))
                        message = jd["msg"].ToString();
                    else
                        message = "用户验证失败！请先确认用户名和密码是否正确。";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an unparsable response or a missing "msg" key, is shown
                // as a network problem.
                message = "用户验证失败！请先确认网络是否正常。";
                LogUtil.writeErrorLog(ex.Message);
            }

            return message;
        }

        /** 领包删除本地化数据 **/
        public static int DeleteEnrollClaimInfo(List<VM_ClaimEnroll> enrollList)
        {
            // Returns the number of failed deletions, so 0 means every processed entry was
            // deleted.
            int returnResutl = 0;

            string MarkNo = "";
            foreach (VM_ClaimEnroll enroll in enrollList)
            {
                // An entry is processed only when its MarkNo differs from the previous entry's;
                // consecutive entries with the same MarkNo are skipped after the first even when
                // their WorkId differs. For [M1/W1, M1/W2, M2/W1] only M1/W1 and M2/W1 are
                // deleted.
                if (MarkNo == "" || (MarkNo != "" && MarkNo != enroll.MarkNo))
                {
                    try
                    {
                        //本地化删除
                        if (Global.IsReadLocalFlg)
                        {
                            // In local mode only the database row is removed, and a negative
                            // result from deleteClaimInfo counts as a failure.
                            int rs = DBHandler.deleteClaimInfo(enroll.WorkId, enroll.EnrollId);
                            if (rs < 0)
                            {
                                returnResutl += 1;
                            }
                        }
                        else
                        {
                            //服务器端按报名ID删除该参赛者领包记录
                            string uri = string.Format(Global.URL_DELETEENROLLCLAIM,
                                                    Global.TIMER_URL, Global.CMPT_ID, enroll.WorkId, enroll.EnrollId);
                            string jsonData = HttpClass.readURLContent(uri, 5000);

                            JsonData jd = JsonMapper.ToObject(jsonData);
                            JsonData status = jd["status"];
                            // Only status "-9" counts as a failure; other non-zero statuses are
                            // not counted, and the local row is removed whatever the server
                            // answered.
                            if (status.ToString() == "-9")
                            {//删除失败
                                returnResutl += 1;
                            }

                            //本地化删除
                            DBHandler.deleteClaimInfo(enroll.WorkId, enroll.EnrollId);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception, such as an "error" response that cannot be parsed, counts
                        // as a failure, and the local delete for that entry does not run.
                        returnResutl += 1;
                        LogUtil.writeErrorLog(ex.Message);
                    }
                }
                // MarkNo is updated for every entry, skipped ones included, so only the entry
                // directly before decides whether an entry is skipped.
                MarkNo = enroll.MarkNo;
            }

            return returnResutl;
        }
    }
}
