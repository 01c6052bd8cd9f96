/*
 * Static helpers that read and write app settings and plain files, validate input, keep the photo
 * folders in place and load runner data from spreadsheets or a local table. Spreadsheet rows flow
 * through ExcelToDataTable into Global.LocalMemberDataTable, either straight from a file beside
 * the executable or from a user-picked file passed through DBHandler. getPersonInfoDataByLocal
 * searches Global.MemberInfo by ID card, device or bib number and returns copies of each match.
 * getCmptByVerificationCd logs in over HTTP, then stores the competition ID, name and start and
 * end times (converted by ConvertDateTimeInt to millisecond counts) both in Global and in the app
 * config. checkCmptStart later compares against Global.CmptStart. Most methods catch and log their
 * own errors and return an empty or default value instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;

using System.Text.RegularExpressions;
using System.Collections.Generic;
using LitJson;
using System.Windows.Forms;
using System.Windows;
using System.Configuration;
using RenviNia.ViewModel;
using RenviNia.Model;

namespace RenviNia.Util
{
    public class ConfigUtil
    {
        /// <summary>
        /// 保存数据到配置文件
        /// </summary>
        public static void SaveDataIntoAppConfig(string Key, string value)
        {
            try
            {
                // The key must already exist in appSettings; a missing key makes the indexer
                // return null, and the exception that follows is caught and logged, so nothing is
                // written.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                //写配置文件  
                config.AppSettings.Settings[Key].Value = value;
                config.Save(ConfigurationSaveMode.Modified, true);
                // The refresh makes the next ConfigurationManager.AppSettings read return the
                // saved value rather than the cached one.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("SaveDataIntoAppConfig：" + ex.Message);//ERROR
            }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static string ReadAppConfig(string Key)
        {
            string strReadVal = string.Empty;
            try
            {
                // A missing key throws on ToString and is logged, so callers get an empty string
                // for both a missing key and an empty value.
                strReadVal = ConfigurationManager.AppSettings[Key].ToString();
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("ReadAppConfig：" + ex.Message);//ERROR
            }

            return strReadVal;
        }

        /// <summary>
        /// 保存数据到文件
        /// </summary>
        public static void SaveDataIntoFile(string filePath, string value)
        {
            try
            {
                // Overwrites the whole file; errors are logged, not thrown.
                File.WriteAllText(filePath, value);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("SaveDataIntoFile：" + ex.Message);//ERROR
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        public static string ReadDataFromFile(string filePath)
        {
            string strReadVal = string.Empty;
            try
            {
                // Returns an empty string when the file cannot be read, the same result as an
                // empty file.
                strReadVal = File.ReadAllText(filePath);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("ReadDataFromFile：" + ex.Message);//ERROR
            }

            return strReadVal;
        }

        //手机号
        public static bool checkPhone(string phone)
        {
            // Eleven digits in all, starting with 1 and with a second digit from 3 to 8, e.g.
            // "13800000000" passes and "12800000000" fails.
            return Regex.IsMatch(phone, @"^1[3-8]\d{9}$");
        }

        //数字
        public static bool checkNumber(string str)
        {
            // One or more ASCII digits with nothing else; an empty string fails.
            string pattern = @"^[0-9]+$";
            Regex r = new Regex(pattern);
            return r.IsMatch(str);
        }

        public static void deletePhotoDir()
        {
            // With auto-clear off, existing photos are kept and the folders are only made sure to
            // exist.
            if (!Global.IsAutoClearPicFlg)
            {
                createPhotoDir();
                return;
            }
            string path = System.Environment.CurrentDirectory + "\\" + Global.CONST_IMG_DIR;
            try
            {
                // Deletes the folder and everything in it; a failure is logged and the folders are
                // still recreated below.
                Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("deletePhotoDir：" + ex.Message);//ERROR
            }
            createPhotoDir();
        }

        public static void createPhotoDir()
        {
            string path = System.Environment.CurrentDirectory + "\\" + Global.CONST_IMG_DIR;
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("createPhotoDir1：" + ex.Message);//ERROR
            }

            // The subfolder gets its own try so its creation is still attempted even if the parent
            // step logged an error.
            try
            {
                string path2 = path + "\\" + Global.CONST_IMG_JPGS_DIR;
                if (!Directory.Exists(path2))
                {
                    Directory.CreateDirectory(path2);
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("createPhotoDir2：" + ex.Message);//ERROR
            }
        }

        public static string HexStringToString(string hs)
        {
            String strResult = "";
            try
            {
                // Takes two hex digits at a time as one code point, e.g. "4142" gives "AB"; a
                // trailing single digit is ignored.
                while (hs.Length >= 2)
                {
                    String cstr = hs.Substring(0, 2);
                    int code = Convert.ToInt32(cstr, 16);

                    strResult += Char.ConvertFromUtf32(code);

                    hs = hs.Substring(2);
                }
            }
            catch (Exception ex)
            {
                // Any invalid hex pair discards everything decoded so far and returns an empty
                // string.
                strResult = "";
                LogUtil.writeErrorLog("HexStringToString: " + ex.Message);
                System.Console.WriteLine("HexStringToString: " + ex.Message);
            }
            return strResult;
        }

        //加载读取跑者数据
        public static void LoadLocalMember()
        {
            try
            {
                // The spreadsheet is looked for beside the executable; if loading fails the error
                // is logged and the old table stays in place.
                string path = AppDomain.CurrentDomain.BaseDirectory + Global.XlsLocalName;
                Global.LocalMemberDataTable = ExcelToDataTable(path);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("LoadLocalMember: " + ex.Message);//ERROR
                System.Console.WriteLine("LoadLocalMember: " + ex.Message);
            }
        }

        private static DataTable ExcelToDataTable(string strExcelFileName)
        {
            string strExt = System.IO.Path.GetExtension(strExcelFileName);
            string strConn = "";

            // Only the exact lowercase ".xls" extension uses the Jet provider; every other
            // extension goes to ACE. HDR=Yes takes the first row as column names and IMEX=1 reads
            // mixed columns as text.
            if (strExt == ".xls")
            {
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source ="
                                       + strExcelFileName
                                       + ";"
                                       + "Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";
            }
            else
            {
                strConn = "Provider = Microsoft.ACE.OLEDB.12.0 ; Data Source ="
                                       + strExcelFileName
                                       + ";"
                                       + "Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            }

            DataTable dataTable = new DataTable();

            using OleDbConnection oleDbConnection = new OleDbConnection(strConn);
            oleDbConnection.Open();
            // Lists the sheets and named ranges in the workbook so one can be chosen below.
            DataTable tbSchema = oleDbConnection.GetSchema("Tables");

            //本地模式是否存在读取表
            for (int i = 0; i < tbSchema.Rows.Count; i++)
            {
                string tableName = tbSchema.Rows[i]["TABLE_NAME"].ToString();
                // Skips names whose last character is an underscore; the first name that passes is
                // the only one read.
                if (tableName.IndexOf("_", tableName.Length - 1) == -1)
                {

                    //存在该方法替换worksheet$
                    string query = String.Format("select * from [{0}]", tableName);

                    using OleDbDataAdapter adapter = new OleDbDataAdapter(query, strConn);

                    // If no name passes, the empty table is returned. Exceptions here are not
                    // caught and reach the caller.
                    adapter.Fill(dataTable);
                    break;
                }
            }
            oleDbConnection.Close();
            return dataTable;
        }

        /// <summary>
        /// 根据读卡身份信息/编号查询参赛者信息(离线)
        /// </summary>
        public static String getPersonInfoDataByLocal(String cmptId, String workId,
            String identityNo, String deviceId, String nickId, String captcha,
            out List<VM_EnrollInfo> enrollList)
        {

            // Assigned first so the out list is an empty list, never null, on every return path.
            enrollList = new List<VM_EnrollInfo>();

            try
            {
                bool isWhere = false;
                String linkWhere = " or {0}='{1}'";
                // The filter starts with an always-false term so each search key can be appended
                // as " or col='value'"; e.g. ID "123" and bib "A9" give "1=-1 or idCardNo='123' or
                // markNo='A9'".
                String whereLocal = "1=-1";

                if (!String.IsNullOrEmpty(identityNo))
                {
                    isWhere = true;
                    // Single quotes are doubled because DataTable.Select treats a quote as the end
                    // of a string literal.
                    whereLocal += String.Format(linkWhere, "idCardNo", identityNo.Replace("'", "''"));
                }

                if (!String.IsNullOrEmpty(deviceId))
                {
                    isWhere = true;
                    whereLocal += String.Format(linkWhere, "deviceId", deviceId.Replace("'", "''"));
                }
                if (!String.IsNullOrEmpty(nickId))
                {
                    isWhere = true;
                    whereLocal += String.Format(linkWhere, "markNo", nickId.Replace("'", "''"));
                }

                // With no key given the filter would match nothing, so a prompt message is
                // returned instead.
                if (isWhere == false)
                {
                    return Global.MSG_CONT_READRUNNERINFO_WHERE;
                }


                // The search runs on Global.MemberInfo, not on the spreadsheet table loaded by
                // LoadLocalMember.
                DataTable dt = Global.MemberInfo;
                DataRow[] drPerson = dt.Select(whereLocal);

                if (drPerson.Length >= 1)
                {
                    VM_InfoSetting info = VM_InfoSetting.GetInstance();
                    // Rows are walked from last to first, so the list comes out in reverse filter
                    // order.
                    for (int i = drPerson.Length - 1; i >= 0; --i)
                    {
                        //实体写入值
                        info.EnrollInfo.IsClaim = "0";
                        // Each row is first written into the shared singleton's EnrollInfo,
                        // overwriting whatever it held; after the loop it holds the row at index
                        // 0.
                        info.EnrollInfo.MemberName = drPerson[i]["name"].ToString();
                        info.EnrollInfo.RoadName = drPerson[i]["roadName"].ToString();
                        info.EnrollInfo.MarkNo = drPerson[i]["markNo"].ToString();
                        info.EnrollInfo.IdentityNo = drPerson[i]["idCardNo"].ToString();
                        info.EnrollInfo.PhoneNo = drPerson[i]["mobileNum"].ToString();
                        info.EnrollInfo.EnrollId = drPerson[i]["enrollId"].ToString();
                        info.EnrollInfo.ClothesSize = drPerson[i]["clothesSize"].ToString();
                        info.EnrollInfo.DeviceId = drPerson[i]["deviceId"].ToString();
                        info.EnrollInfo.GpsId = drPerson[i]["gpsId"].ToString();
                        info.EnrollInfo.Remark = drPerson[i]["remark"].ToString();
                        info.EnrollInfo.Remark1 = drPerson[i]["remark1"].ToString();
                        info.EnrollInfo.Remark2 = drPerson[i]["remark2"].ToString();
                        info.EnrollInfo.Remark3 = drPerson[i]["remark3"].ToString();
                        info.EnrollInfo.Remark4 = drPerson[i]["remark4"].ToString();
                        info.EnrollInfo.Remark5 = drPerson[i]["remark5"].ToString();
                        info.EnrollInfo.Remark6 = drPerson[i]["remark6"].ToString();
                        info.EnrollInfo.Remark7 = drPerson[i]["remark7"].ToString();
                        info.EnrollInfo.Remark8 = drPerson[i]["remark8"].ToString();
                        info.EnrollInfo.Sex = drPerson[i]["gender"].ToString();
                        info.EnrollInfo.PhotoUrl = drPerson[i]["photoUrl"].ToString();
                        info.EnrollInfo.RoadId = drPerson[i]["roadId"].ToString();
                        info.EnrollInfo.Country = drPerson[i]["country"].ToString();
                        info.EnrollInfo.TeamId = drPerson[i]["teamId"].ToString();
                        info.EnrollInfo.TeamName = "未知";
                        info.EnrollInfo.PicUrl = drPerson[i]["picUrl"].ToString();


                        //haveClaim 已发放检测
                        DBHandler.selectClaim(workId, info.EnrollInfo.MarkNo, info.EnrollInfo.EnrollId);

                        //LOG
                        if (!String.IsNullOrEmpty(identityNo))
                            LogUtil.writeReadIdCardOrMarkNoLog(info.EnrollInfo.MarkNo, true);
                        else
                            LogUtil.writeReadIdCardOrMarkNoLog(info.EnrollInfo.MarkNo, false);

                        // The copy is taken after DBHandler.selectClaim, so IsClaim holds whatever
                        // that call leaves after the reset to "0", and each list entry is
                        // independent of the singleton.
                        VM_EnrollInfo enrollInfo = new VM_EnrollInfo();
                        enrollInfo.IsClaim = info.EnrollInfo.IsClaim;
                        enrollInfo.MemberName = info.EnrollInfo.MemberName;
                        enrollInfo.RoadName = info.EnrollInfo.RoadName;
                        enrollInfo.MarkNo = info.EnrollInfo.MarkNo;
                        enrollInfo.IdentityNo = info.EnrollInfo.IdentityNo;
                        enrollInfo.PhoneNo = info.EnrollInfo.PhoneNo;
                        enrollInfo.EnrollId = info.EnrollInfo.EnrollId;
                        enrollInfo.ClothesSize = info.EnrollInfo.ClothesSize;
                        enrollInfo.DeviceId = info.EnrollInfo.DeviceId;
                        enrollInfo.GpsId = info.EnrollInfo.GpsId;
                        enrollInfo.Remark = info.EnrollInfo.Remark;
                        enrollInfo.Remark1 = info.EnrollInfo.Remark1;
                        enrollInfo.Remark2 = info.EnrollInfo.Remark2;
                        enrollInfo.Remark3 = info.EnrollInfo.Remark3;
                        enrollInfo.Remark4 = info.EnrollInfo.Remark4;
                        enrollInfo.Remark5 = info.EnrollInfo.Remark5;
                        enrollInfo.Remark6 = info.EnrollInfo.Remark6;
                        enrollInfo.Remark7 = info.EnrollInfo.Remark7;
                        enrollInfo.Remark8 = info.EnrollInfo.Remark8;
                        enrollInfo.Sex = info.EnrollInfo.Sex;
                        enrollInfo.PhotoUrl = info.EnrollInfo.PhotoUrl;
                        enrollInfo.RoadId = info.EnrollInfo.RoadId;
                        enrollInfo.Country = info.EnrollInfo.Country;
                        enrollInfo.TeamId = info.EnrollInfo.TeamId;
                        enrollInfo.TeamName = info.EnrollInfo.TeamName;
                        enrollInfo.PicUrl = info.EnrollInfo.PicUrl;
                        enrollList.Add(enrollInfo);
                    }
                    // An empty string means success; any other return value is a message for the
                    // user.
                    return "";//返回结果
                }
                LogUtil.writeErrorLog("not exist info");//ERROR
                // No matching row leaves the list empty and returns the not-found message.
                return Global.MSG_CONT_READRUNNERINFO;//返回结果
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getPersonInfoDataByLocal：" + ex.Message);//ERROR
                // Exceptions are turned into a message prefixed with a system-error label, so the
                // method does not throw.
                return "系统错误:" + ex.Message;//返回结果
            }
        }

        ///<summary>
        ///获取读卡日志数据(读卡表比较大 每次读取时候压缩一遍)
        ///<summary>
        public static int getReadLogCount()
        {
            List<string> markNoList = new List<string>();
            try
            {
                // The log file is per competition, named from CMPT_ID beside the executable.
                String logFilePath = AppDomain.CurrentDomain.BaseDirectory + @"logs\" + Global.CMPT_ID + "-ReadIdCard.log";
                using (StreamReader sr = new StreamReader(logFilePath, Encoding.Default))
                {
                    String line; //原因who客户端一直读写log文件导致无法清空读卡列表
                    while ((line = sr.ReadLine()) != null)
                    {
                        System.Console.WriteLine(line.ToString());
                        if (string.IsNullOrEmpty(line)) continue;
                        // The bib number is the first tab-separated column; a line without tabs
                        // counts as a whole.
                        string[] split = line.Split(new char[] { '\t' });
                        // The linear IndexOf keeps only the first occurrence of each bib number,
                        // so repeated reads count once.
                        if (markNoList.IndexOf(split[0]) == -1)
                        {
                            markNoList.Add(split[0]);
                        }
                    }
                }

                // The global list is replaced only after the whole file is read; if the file is
                // missing, the method returns 0 and the old list stays.
                Global.ReadMarkNoList = markNoList;
                return markNoList.Count;
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getReadLogCount: " + ex.Message);//ERROR
                return 0;
            }
        }

        public static void LoadMemberMethod(Object arg)
        {
            // The arg parameter is not read.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "2003Excel(*.xls)|*.xls|2007Excel(*.xlsx)|*.xlsx|所有文件 (*.*)|*.*";
            dialog.FileName = "";
            dialog.Title = "导入数据";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                string path = dialog.FileName;
                try
                {
                    DataTable dt = ExcelToDataTable(path);

                    // The table from DBHandler.InsertMemberData2DBFromExcel becomes the local
                    // member table; a failure in reading or inserting is logged and leaves the old
                    // table.
                    Global.LocalMemberDataTable =
                        DBHandler.InsertMemberData2DBFromExcel(dt);
                }
                catch (Exception ex)
                {
                    LogUtil.writeErrorLog("LoadMemberMethod: " + ex.Message);//ERROR
                }
            }
        }

        //反转字符
        public static string ReverseString(string str)
        {
            // Null and empty both give an empty string; reversal is per UTF-16 unit.
            if (String.IsNullOrEmpty(str)) return "";
            StringBuilder sb = new StringBuilder(str.Length);
            for (int i = str.Length - 1; i >= 0; i--)
            {
                sb.Append(str[i]);
            }
            return sb.ToString();
        }

        //验证机构码
        public static bool checkVerificationCd(string verificationCd)
        {
            if (String.IsNullOrEmpty(verificationCd)) return false;
            try
            {
                // A CMPT_ID that is not an integer throws, is logged, and the code is rejected.
                int iCmptId = int.Parse(Global.CMPT_ID);

                decimal iIntCmptId = new decimal(iCmptId);
                decimal CmptMod = new decimal(789123);
                decimal iCmptIdAccMod = iIntCmptId * CmptMod;

                // The product is reversed as text, then doubled; e.g. CMPT_ID 1 gives 789123,
                // reversed "321987", doubled 643974.
                string sCmptidMod = ReverseString(Convert.ToString(iCmptIdAccMod));
                iCmptIdAccMod = Convert.ToDecimal(sCmptidMod) * new decimal(2);
                string preVerificationCd = Convert.ToString(iCmptIdAccMod);

                // The last three digits come first, then the first three, so 643974 gives
                // "974643"; a value under three digits throws and is rejected.
                string recVerificationCd = preVerificationCd.Substring(preVerificationCd.Length - 3) + preVerificationCd.Substring(0, 3);

                if (verificationCd == recVerificationCd)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("checkVerificationCd ERR : " + ex.Message);
            }
            return false;
        }

        //日期时间转时间戳
        public static Int64 ConvertDateTimeInt(string time)
        {
            DateTime dt;
            if (DateTime.TryParse(time, out dt))
            {
                // The epoch is taken in local time, so the result counts from local midnight of
                // 1970-01-01.
                DateTime Jan1st1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                TimeSpan ts = dt.Subtract(Jan1st1970);

                String sTicks = ts.Ticks.ToString();
                // Dropping the last four digits of the tick count divides by 10000, giving
                // milliseconds; e.g. one second is 10000000 ticks, leaving "1000".
                sTicks = sTicks.Substring(0, sTicks.Length - 4);

                Int64 iTicks = 0;
                try
                {
                    iTicks = Int64.Parse(sTicks);
                }
                catch
                {
                    // Any parse failure yields 0, the same as an unparsable input date.
                    iTicks = 0;
                }

                return iTicks;
            }
            return 0;
        }

        //验证机构是否已经开始比赛
        public static bool checkCmptStart()
        {
            try
            {
                DateTime now = System.DateTime.Now;

                // The current time is formatted and parsed again so it goes through the same
                // millisecond conversion as the stored start time.
                string strNow = now.ToString("yyyy-MM-dd HH:mm:ss");
                Int64 iNow = ConvertDateTimeInt(strNow);

                decimal iNowTime = new decimal(iNow);
                decimal iCmptStart = new decimal(Global.CmptStart);
                // 60000 ms times 60 times 24 is 86400000, one day in milliseconds.
                decimal iDay = new decimal(60000 * 60 * 24);

                decimal tStart = iNowTime - iCmptStart;
                // True only once a full day has passed since CmptStart; an error in between is
                // logged and gives false.
                if (tStart >= iDay)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("checkCmptStart ERR : " + ex.Message);
            }
            return false;
        }

        //获取机构
        public static string getCmptByVerificationCd(string phone, string vercd)
        {
            string strMessage = "";
            try
            {
                // The server address is placed into the URL_VFCODE format string; the phone number
                // is sent as both phone and name.
                string geturl = string.Format(Global.URL_VFCODE, Global.TIMER_URL);
                string getdata = String.Format("autoLogin=1&phone={0}&name={1}&verificationCd={2}", phone, phone, vercd);
                string data = HttpClass.Post(getdata, geturl);
                JsonData get_Mes = JsonMapper.ToObject(data);
                JsonData Status = get_Mes["status"];
                // A status other than "0" means the login failed and the server message is
                // returned.
                if (Status.ToString() != "0")
                {
                    strMessage = get_Mes["message"].ToString();
                }
                else
                {
                    // The globals are set before the config writes, so they change even if saving
                    // the config fails.
                    Global.CMPT_ID = get_Mes["cmptId"].ToString();
                    Global.CMPT_Name = get_Mes["cmptName"].ToString();

                    string cmptBeginTime = get_Mes["cmptBeginTime"].ToString();
                    string cmptEndTime = get_Mes["cmptEndTime"].ToString();
                    ConfigUtil.SaveDataIntoAppConfig("CmptId", Global.CMPT_ID);
                    ConfigUtil.SaveDataIntoAppConfig("CmptName", Global.CMPT_Name);
                    try
                    {
                        // Start and end times are stored as millisecond counts from
                        // ConvertDateTimeInt, the same unit checkCmptStart compares against.
                        ConfigUtil.SaveDataIntoAppConfig("CmptStart", ConfigUtil.ConvertDateTimeInt(cmptBeginTime).ToString());
                        ConfigUtil.SaveDataIntoAppConfig("CmptEndTime", ConfigUtil.ConvertDateTimeInt(cmptEndTime).ToString());
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }

                    //实时获取工作道
                    JsonToObject.getWorkChannelListData(Global.CMPT_ID);

                }

            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getCmptByVerificationCd ERR : " + ex.Message);
                strMessage = ex.Message;
            }
            // An empty string means the competition was found and stored; otherwise it holds the
            // server or exception message.
            return strMessage;
        }
    }
}
