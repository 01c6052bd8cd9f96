/*
 * Keeps a local SQLite store for registered members, work items, goods, bag users and claims.
 * PrepareDB builds the file path and connection string in Global; on a new file it creates every
 * table, and on an existing one it adds columns. Bulk loaders hold SqliteDBHelper.lockObj, clear a
 * table, then insert rows in one transaction on SqliteDBHelper.Connection. Claims are written per
 * work and enrollment and carry an upload_status that the batch methods read and update, including
 * a second database reached through tmpConnection. Most methods catch and log exceptions and
 * return an empty table, an empty string or -1 instead of throwing.
 */
using RenviNia.Util;
using RenviNia.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows;

namespace RenviNia.Model
{
    /// <summary>
    /// Holds no instance state: every member is static, and shared state lives in Global,
    /// SqliteDBHelper and the VM_InfoSetting singleton.
    /// </summary>
    public class DBHandler
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles single quotes so the value can sit inside a '...' SQL literal, for example
            // a'b becomes a''b; null becomes an empty string. Every string value concatenated into
            // SQL in this class goes through here.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 将列名作为SQL标识符引用
        /// </summary>
        private static string SqlIdentifier(string name)
        {
            // Wraps a column name in double quotes and doubles any inner double quote, so my"col
            // becomes "my""col"; null gives "". It is used only where column names come from an
            // incoming DataTable.
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 程序启动的时候，初始化数据库
        /// </summary>
        public static void PrepareDB()
        {
            // Index 2 comes before index 1, so the path is base directory, then CMPT_ID, then
            // DATABASE_NAME, then a semicolon. That same string, semicolon included, goes to
            // File.Exists, CreateFile and the connection string.
            Global.DBFilePathStr = String.Format("{0}{2}{1};",
                                    AppDomain.CurrentDomain.BaseDirectory, Global.DATABASE_NAME, Global.CMPT_ID);
            Global.DBConnectionStr = String.Format("data source={0}", Global.DBFilePathStr);
            // Closes any connection the helper holds before the file is checked or created.
            SqliteDBHelper.ConnectionClose();
            //判断数据库文件是否存在，如果不存在，那么创建
            if (!File.Exists(Global.DBFilePathStr))
            {
                // Creates an empty file only; each table below is created through
                // SqliteDBHelper.ExecuteCommand.
                SQLiteConnection.CreateFile(Global.DBFilePathStr);
                //创建选手表
                string sql = "create table if not exists member(" +
                        "{0} Text,{1} Text,{2} Text,{3} Text,{4} Text,{5} Text,{6} Text,{7} Text," +
                        "{8} Text,{9} Text,{10} Text,{11} Text,{12} Text,{13} Text,{14} Text,{15} Text," +
                        "{16} Text,{17} Text,{18} Text,{19} Text,{20} Text,{21} Text,{22} Text,{23} Text,{24} Text)";
                // Fills placeholders 0 to 24 with 25 column names, all typed Text. picUrl is
                // already included, so a new file never reaches the picUrl ALTER further down.
                sql = string.Format(sql,
                        "roadId", "roadName", "teamId", "enrollId", "name", "markNo", "gender", "mobileNum",
                        "country", "idCardNo", "deviceId", "gpsId", "clothesSize", "photoUrl", "photoSUrl",
                        "remark", "remark1", "remark2", "remark3", "remark4", "remark5", "remark6", "remark7", "remark8",
                        "picUrl"
                    );
                SqliteDBHelper.ExecuteCommand(sql);

                //创建作业项表
                sql = string.Format("create table if not exists works({0} Text,{1} Text,{2} Text)", "workId", "workName", "workChannel");
                SqliteDBHelper.ExecuteCommand(sql);

                //创建物品表
                sql = "create table if not exists goods(" +
                        "{0} Text,{1} Text,{2} Text,{3} Text,{4} Text,{5} Text,{6} Text,{7} Text,{8} Text)";
                // goods_model_list holds the ModelVal values joined by commas, as written by
                // InsertWorkDetail2DB.
                sql = string.Format(sql,
                        "work_id", "work_show", "goods_id", "goods_name", "goods_classify",
                        "goods_replace", "allot_type", "enroll_field", "goods_model_list");
                SqliteDBHelper.ExecuteCommand(sql);

                //领包用户表
                sql = "create table if not exists bagusers(" +
                        "{0} Text,{1} Text,{2} Text,{3} Text,{4} Text,{5} Text,{6} Text,{7} Text)";
                sql = string.Format(sql,
                        "bag_userid", "bag_username", "bag_userphone", "verificationCd", "work_id", "cmpt_id", "work_channel", "create_time");
                // The table must exist before the InsertBagUser calls below. Those calls add five
                // default accounts with ids 1 to 5 and store work_id and cmpt_id as "0".
                SqliteDBHelper.ExecuteCommand(sql);

                //创建默认账户
                InsertBagUser("13800000001", "guest1", "1111", 1);
                InsertBagUser("13800000002", "guest2", "1111", 2);
                InsertBagUser("13800000003", "guest3", "1111", 3);
                InsertBagUser("13800000004", "guest4", "1111", 4);
                InsertBagUser("13800000005", "guest5", "1111", 5);

                //创建领包领物数据表
                sql = "create table if not exists claims(" +
                        "{0} Text,{1} Text,{2} Text,{3} Text,{4} Text," +
                        "{5} Text,{6} Text,{7} Text,{8} Text,{9} Text," +
                        "{10} Text,{11} Text)";
                // Declares 12 columns, including isRepresent and remarkRepresent, so a new file
                // already has what the ALTER statements below add.
                sql = string.Format(sql,
                        "claim_id", "claim_param", "claim_url", "create_time", "upload_status",
                        "bag_userid", "workId", "roadId", "enrollId", "claimType",
                        "isRepresent", "remarkRepresent");
                SqliteDBHelper.ExecuteCommand(sql);

                // Returning here means the ALTER statements run only against a file that already
                // existed.
                return;
            }

            // Each ALTER has its own try. When the column already exists, SQLite rejects the
            // duplicate and the message only goes to the console, so the remaining ALTERs still
            // run. The default '0' gives existing claim rows a value.
            try
            {
                //账户表添加字段：是否是代领
                SqliteDBHelper.ExecuteCommand("alter table claims ADD COLUMN isRepresent Text default '0'");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            try
            {
                //账户表添加字段：代领备注
                SqliteDBHelper.ExecuteCommand("alter table claims ADD COLUMN remarkRepresent Text default ''");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            try
            {
                //选手表加备注项
                SqliteDBHelper.ExecuteCommand("alter table member ADD COLUMN picUrl Text default ''");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
        //开机检测一次备份数据库是否存在
        public static bool PrepareDB_FromTmp(string cmptId)
        {
            // Uses the same path pattern as PrepareDB but with the given cmptId and the tmp fields
            // in Global. It creates nothing and only reports whether that file exists.
            Global.tmpDBFilePathStr = String.Format("{0}{2}{1};",
                                    AppDomain.CurrentDomain.BaseDirectory, Global.DATABASE_NAME, cmptId);
            Global.tmpDBConnectionStr = String.Format("data source={0}", Global.tmpDBFilePathStr);
            return File.Exists(Global.tmpDBFilePathStr);

        }


        public static void UpdateRecordUploadStatus(DataTable table, string status)
        {
        }

        /// <summary>
        /// 将外部数据插入到本地数据库，会先清空数据表，在插入数据
        /// 返回插入成功的记录
        /// </summary>
        public static DataTable InsertMemberData2DB(DataTable data)
        {
            // Clone copies the schema without rows. ret collects only the rows whose insert
            // succeeded and is returned to the caller.
            DataTable ret = data.Clone();
            try
            {
                // The lock covers the delete and the whole transaction, so other code using
                // lockObj cannot interleave commands on the shared connection.
                lock (SqliteDBHelper.lockObj)
                {
                    //先清空会员表，防止出现主键冲突
                    SQLiteCommand clearCommand = new SQLiteCommand("delete from member", SqliteDBHelper.Connection);
                    clearCommand.ExecuteNonQuery();

                    using (SQLiteTransaction transaction = SqliteDBHelper.Connection.BeginTransaction())
                    {
                        // A failure on one row is caught and logged inside the loop, so that row
                        // is skipped and the other rows are still committed.
                        foreach (DataRow row in data.Rows)
                        {
                            try
                            {
                                string sql = "insert into member(";
                                string sqlValue = ") values(";
                                // Builds the column list from the incoming table's columns, with
                                // numbered parameters. For columns markNo and name this gives
                                // insert into member("markNo","name") values(@p0,@p1). Any column
                                // the member table lacks makes that row's insert throw.
                                for (int i = 0; i < ret.Columns.Count; i++)
                                {
                                    string colName = ret.Columns[i].ColumnName;
                                    if (i > 0)
                                    {
                                        sql += ",";
                                        sqlValue += ",";
                                    }
                                    sql += SqlIdentifier(colName);
                                    sqlValue += "@p" + i;
                                }
                                sql = sql + sqlValue + ")";
                                SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.Connection);
                                for (int i = 0; i < ret.Columns.Count; i++)
                                {
                                    object value = row[ret.Columns[i].ColumnName];
                                    // Values are bound as strings rather than concatenated. A null
                                    // value becomes an empty string.
                                    insertCommand.Parameters.AddWithValue("@p" + i, value == null ? "" : value.ToString());
                                }
                                insertCommand.ExecuteNonQuery();
                                // Imported only after ExecuteNonQuery returns, so ret mirrors the
                                // rows that were inserted.
                                ret.ImportRow(row);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.writeExceptionLog(ex);
                            }
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures in the lock, delete, BeginTransaction or Commit, and returns
                // whatever rows ret had collected by then.
                LogUtil.writeErrorLog("InsertMemberData2DB：" + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// 将外部数据插入到本地数据库，会先清空数据表，在插入数据
        /// 返回插入成功的记录
        /// </summary>
        public static DataTable InsertMemberData2DBFromExcel(DataTable data)
        {
            DataTable ret = data.Clone();
            try
            {
                lock (SqliteDBHelper.lockObj)
                {
                    //先清空会员表，防止出现主键冲突
                    SQLiteCommand clearCommand = new SQLiteCommand("delete from member", SqliteDBHelper.Connection);
                    clearCommand.ExecuteNonQuery();

                    using (SQLiteTransaction transaction = SqliteDBHelper.Connection.BeginTransaction())
                    {
                        // Maps spreadsheet header names to member columns by array position:
                        // header i goes to colDBNameArr[i]. Both arrays hold 18 entries and must
                        // stay aligned.
                        string[] colNameArr = {"号码牌*", "芯片号*", "姓名*", "性别*" , "手机号*" , "身份证号*","衣服尺码","GPS-IMEI",
                                                  "备用显示项","备用显示项2" ,"备用显示项3" ,"国籍","roadId","roadName","teamId","enrollId","photoUrl","photoSUrl"};

                        string[] colDBNameArr = {"markNo","deviceId","name","gender","mobileNum","idCardNo","clothesSize","gpsId",
                                                  "remark","remark2","remark3","country" ,"roadId","roadName","teamId","enrollId","photoUrl","photoSUrl"};


                        foreach (DataRow row in data.Rows)
                        {
                            try
                            {
                                string sql = "insert into member(";
                                string sqlValue = ") values(";
                                // Headers absent from the uploaded table are inserted as ''. Extra
                                // columns in the data are ignored, and member columns not named in
                                // colDBNameArr are left out of the insert.
                                for (int i = 0; i < colNameArr.Length; i++)
                                {
                                    if (i > 0)
                                    {
                                        sql += ",";
                                        sqlValue += ",";
                                    }
                                    sql += colDBNameArr[i];
                                    string uploadColName = colNameArr[i];
                                    if (data.Columns.Contains(uploadColName))
                                    {
                                        // Unlike the parameterised loader above, values are
                                        // inlined as escaped literals, so a cell a'b is written as
                                        // 'a''b'.
                                        sqlValue += "'" + SqlText(row[uploadColName]) + "'";
                                    }
                                    else
                                    {
                                        sqlValue += "''"; //如果上传文件中没有此列，那么值置为空字符串
                                    }
                                }
                                sql = sql + sqlValue + ")";
                                SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.Connection);
                                insertCommand.ExecuteNonQuery();
                                ret.ImportRow(row);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.writeExceptionLog(ex);
                            }
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("InsertMemberData2DBFromExcel：" + ex.Message);
            }
            return ret;
        }



        //加载选手数据到全局变量
        public static void LoadDBData()
        {
            // Replaces Global.MemberInfo with every member ordered by deviceId, then rebuilds the
            // deviceId-to-markNo map from it. The map depends on MemberInfo being loaded first.
            Global.MemberInfo = SqliteDBHelper.GetDataSet("select * from member order by [deviceId] ");
            getMemberInfoHashTable();
        }

        /// <summary>
        /// 设置deviceId和markNo的映射
        /// </summary>
        public static void getMemberInfoHashTable()
        {
            try
            {
                // The map is cleared first so members removed since the last load do not linger.
                // When deviceId values repeat, the first row in deviceId order wins and later
                // duplicates are skipped.
                Global.MemberInfoHashTable.Clear();
                DataTable table = Global.MemberInfo;
                foreach (DataRow row in table.Rows)
                {
                    if (!Global.MemberInfoHashTable.ContainsKey(row["deviceId"]))
                    {
                        Global.MemberInfoHashTable.Add(row["deviceId"], row["markNo"]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getMemberInfoHashTable：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取本地数据库中最小的，未领取的选手数据(选手已经领取，即等于：有领物记录)
        /// </summary>
        /// <returns></returns>
        public static string selectNotreceve(string workId, string startMarkNo)
        {
            try
            {
                // markNo is compared as text, so '10' sorts before '9'. An empty startMarkNo
                // removes the lower bound. Members with any claim for this workId are excluded.
                // Example: start "0005", with 0006 claimed and 0007 not, returns "0007". It
                // returns "" when nothing matches or the query fails.
                string sql = "select markNo from member where (markNo>'" + SqlText(startMarkNo) + "' or '" + SqlText(startMarkNo) + "'='' ) " +
                              " and enrollId not in (select distinct enrollId from claims where workId='" + SqlText(workId) + "') " +
                              " order by markNo limit 1";
                DataTable table = SqliteDBHelper.GetDataSet(sql);
                if (table.Rows.Count > 0)
                {
                    string markNo = table.Rows[0][0].ToString();
                    return markNo;
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectNotreceve：" + ex.Message);
            }
            return "";
        }

        /// <summary>
        /// 查询选手在该项目下是否已有领物记录，并设置领取状态
        /// </summary>
        /// <returns></returns>
        public static string selectClaim(string workId, string markNo, string enrollId)
        {
            try
            {
                // The inner join counts a claim only when its enrollId also exists in member. The
                // markNo argument is not part of the query.
                string sql = "select claim_id,create_time,isRepresent,remarkRepresent from claims inner join member on claims.enrollId=member.enrollId " +
                    " where claims.workId='" + SqlText(workId) + "'" +
                    " and claims.enrollId='" + SqlText(enrollId) + "'";

                DataTable table = SqliteDBHelper.GetDataSet(sql);
                VM_InfoSetting infoSetting = VM_InfoSetting.GetInstance();
                // Sets the singleton's ClaimEnroll: IsClaim "0" with the first record's
                // create_time when a claim exists, otherwise "1" with ClaimTime left unchanged.
                // The method returns "" on success and "1" if an exception stops it before the
                // flags are set.
                if (table.Rows.Count > 0)
                {
                    //已有领物记录
                    infoSetting.ClaimEnroll.IsClaim = "0";
                    infoSetting.ClaimEnroll.ClaimTime = table.Rows[0]["create_time"].ToString();
                }
                else
                {
                    //还没有领取领物品记录
                    infoSetting.ClaimEnroll.IsClaim = "1";
                }
                return "";
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectClaim：" + ex.Message);
            }
            return "1";
        }

        /// <summary>
        /// 存储配置文件的信息
        /// </summary>
        /// <param name="data"></param>
        public static void InsertCMPTinfo2DB(string data)
        {
            try
            {
                //先删除
                string deleteSql = "delete from CMPTInfo";
                // Delete-then-insert leaves the supplied value as the table's only row. The two
                // steps are not in one transaction, so a failed insert leaves CMPTInfo empty.
                SqliteDBHelper.ExecuteCommand(deleteSql);

                //再插入
                string sql = String.Format("insert into CMPTInfo({0}) values('{1}')", Global.COLUMN_NAME_CMPTINFO, SqlText(data));
                SqliteDBHelper.ExecuteCommand(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
            }
        }

        /// <summary>
        /// 从数据库中获取配置文件的信息
        /// </summary>
        public static string getCMPTinfoDataFromDB()
        {
            string sql = "select * from CMPTInfo";
            // There is no try block here, so an exception thrown by the helper reaches the caller.
            // It returns the first column of the first row, or "" when the table is empty.
            DataTable table = SqliteDBHelper.GetDataSet(sql);
            if (table.Rows.Count > 0)
            {
                return table.Rows[0][0].ToString();
            }
            return "";
        }

        /// <summary>
        /// 作业项保存到本地数据库
        /// </summary>
        public static void InsertWorkList2DB(List<VM_WORKInfo> workData)
        {
            try
            {
                lock (SqliteDBHelper.lockObj)
                {
                    //先清空作业项表，防止出现主键冲突
                    SQLiteCommand clearCommand = new SQLiteCommand("delete from works", SqliteDBHelper.Connection);
                    clearCommand.ExecuteNonQuery();

                    // The inserts have no per-item catch. One failure skips Commit, and disposing
                    // the uncommitted transaction rolls the inserts back, while the earlier delete
                    // stays.
                    using (SQLiteTransaction transaction = SqliteDBHelper.Connection.BeginTransaction())
                    {
                        foreach (VM_WORKInfo work in workData)
                        {
                            string sql = String.Format("insert into works({0},{1},{2}) values('{3}','{4}','{5}')",
                                "workId", "workName", "workChannel", SqlText(work.WorkId), SqlText(work.WorkName), SqlText(work.WorkChannelStr));
                            SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.Connection);
                            insertCommand.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("InsertWorkList2DB：" + ex.Message);
            }
        }

        /// <summary>
        /// //从本地数据库加载作业到应用系统
        /// </summary>
        public static string getWorkListFromDB()
        {
            string sql = "select * from works";
            DataTable table = SqliteDBHelper.GetDataSet(sql);
            VM_InfoSetting infoSetting = VM_InfoSetting.GetInstance();
            List<VM_WORKInfo> workList = new List<VM_WORKInfo>();

            foreach (DataRow row in table.Rows)
            {
                VM_WORKInfo model = new VM_WORKInfo();
                model.WorkId = row["workId"].ToString();
                model.WorkName = row["workName"].ToString();

                string workChannel = row["workChannel"].ToString();
                // Splitting an empty workChannel yields one empty entry, so such a work gets one
                // channel whose id and name are both "". Id and name are set to the same text.
                string[] workChannelArr = workChannel.Split(',');
                List<VM_WORKChannelInfo> channelList = new List<VM_WORKChannelInfo>();
                foreach (string channel in workChannelArr)
                {
                    VM_WORKChannelInfo c = new VM_WORKChannelInfo();
                    c.WorkChannelId = channel;
                    c.WorkChannelName = channel;
                    channelList.Add(c);
                }
                // Sorts with the default comparer of VM_WORKChannelInfo. The finished list
                // replaces WorkList on the singleton, and the method returns "" in every case.
                channelList.Sort();
                model.WorkChannelList = channelList;
                workList.Add(model);
            }
            infoSetting.WorkList = workList;

            return "";
        }

        public static string getWorkNameByWorkId(int workId)
        {
            // The int is appended without quotes. Against the Text workId column, SQLite applies
            // text affinity to it, so 5 matches a stored '5' but not '05'.
            string sql = "select workName from works where workId=" + workId;
            DataTable table = SqliteDBHelper.GetDataSet(sql);
            string workName = "";
            if (table.Rows.Count > 0)
            {
                workName = table.Rows[0]["workName"].ToString();
            }
            return workName;
        }


        /// <summary>
        /// 物品信息保存到本地数据库，会先清空该项目的物品数据，再插入数据
        /// </summary>
        public static void InsertWorkDetail2DB(string workId, VM_WorkDetail workData)
        {
            try
            {
                lock (SqliteDBHelper.lockObj)
                {
                    //先清空该项目的物品，防止出现主键冲突
                    SQLiteCommand clearCommand = new SQLiteCommand("delete from goods where work_id='" + SqlText(workId) + "'", SqliteDBHelper.Connection);
                    // Deletes only this work's goods, so goods of other works survive a reload.
                    clearCommand.ExecuteNonQuery();

                    using (SQLiteTransaction transaction = SqliteDBHelper.Connection.BeginTransaction())
                    {
                        foreach (VM_GOODSINFO good in workData.GoodsList)
                        {
                            string goodsModel = "";
                            foreach (VM_GOODSMODEL model in good.Goods_model_list)
                            {
                                // A comma is added only when the accumulated text is non-empty.
                                // ["S","M"] gives "S,M", but ["","M"] gives "M", so an empty first
                                // value is dropped when the text is read back.
                                goodsModel += string.IsNullOrEmpty(goodsModel) ? "" : ",";
                                goodsModel += model.ModelVal;
                            }

                            // Repeats workData.Work_show on every goods row. getGoodsFromDB reads
                            // it back from the last row.
                            string sql = String.Format("insert into goods({0},{1},{2},{3},{4},{5},{6},{7},{8}) values('{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}')",
                                "work_id", "work_show", "goods_id", "goods_name", "goods_classify",
                                "goods_replace", "allot_type", "enroll_field", "goods_model_list",
                                 SqlText(workId), SqlText(workData.Work_show), SqlText(good.Goods_id), SqlText(good.Goods_name), SqlText(good.Goods_classify),
                                SqlText(good.Goods_replace), SqlText(good.Allot_type), SqlText(good.Enroll_field), SqlText(goodsModel));

                            SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.Connection);
                            insertCommand.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("InsertWorkDetail2DB：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取物品列表
        /// </summary>
        /// <param name="workId">项目ID</param>
        /// <returns></returns>
        public static VM_WorkDetail getGoodsFromDB(string workId)
        {
            VM_WorkDetail detail = new VM_WorkDetail();
            try
            {
                string sql = "select * from goods where work_id='" + SqlText(workId) + "'";
                DataTable table = SqliteDBHelper.GetDataSet(sql);
                List<VM_GOODSINFO> list = new List<VM_GOODSINFO>();
                foreach (DataRow row in table.Rows)
                {
                    // Overwritten on each row, so the last row's work_show is kept. With no rows,
                    // Work_show keeps its default.
                    detail.Work_show = row["work_show"].ToString();
                    VM_GOODSINFO model = new VM_GOODSINFO();
                    model.Goods_classify = row["goods_classify"].ToString();
                    model.Goods_id = row["goods_id"].ToString();
                    model.Goods_name = row["goods_name"].ToString();
                    model.Goods_replace = row["goods_replace"].ToString();
                    model.Allot_type = row["allot_type"].ToString();
                    model.Enroll_field = row["enroll_field"].ToString();

                    List<VM_GOODSMODEL> modelList = new List<VM_GOODSMODEL>();
                    string v = row["goods_model_list"].ToString();
                    // An empty goods_model_list yields an empty model list rather than one blank
                    // model. ModelTxt and ModelVal are both set to the stored value.
                    if (!string.IsNullOrEmpty(v))
                    {
                        string[] valArr = v.Split(',');
                        foreach (string val in valArr)
                        {
                            VM_GOODSMODEL mm = new VM_GOODSMODEL();
                            mm.ModelTxt = val;
                            mm.ModelVal = val;
                            modelList.Add(mm);
                        }
                    }
                    model.Goods_model_list = modelList;
                    list.Add(model);
                }
                detail.GoodsList = list;
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("getGoodsFromDB：" + ex.Message);
            }
            return detail;
        }


        /// <summary>
        /// 插入领包用户，返回用户ID，失败时返回空字符串
        /// </summary>
        public static string InsertBagUser(string phone, string name, string verificationCd, int bag_userid)
        {
            try
            {
                DateTime now = DateTime.Now;
                // bag_userid comes from the caller rather than from the database, and create_time
                // is local time as yyyy-MM-dd HH:mm:ss. work_id and cmpt_id are stored as "0" and
                // work_channel as "".
                string sql = String.Format("insert into bagusers({0},{1},{2},{3},{4},{5},{6},{7}) values('{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}')",
                        "bag_userid", "bag_username", "bag_userphone", "verificationCd", "work_id", "cmpt_id", "work_channel", "create_time",
                     bag_userid, SqlText(name), SqlText(phone), SqlText(verificationCd), "0", "0", "", now.ToString("yyyy-MM-dd HH:mm:ss"));
                SqliteDBHelper.ExecuteCommand(sql);
                // Returns the caller's id as text, for example "3" for id 3; on failure the catch
                // returns "".
                return "" + bag_userid;
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("InsertBagUser：" + ex.Message);
                return "";
            }
        }


        public static string InsertClaim(string param, string url, string workId, string roadId, string enrollId, string bagUserid, string uploadStatus, string claimType, int isRepresent, string remarkRepresent)
        {
            try
            {
                DateTime now = DateTime.Now;
                string create_time = now.ToString("yyyy-MM-dd HH:mm:ss");

                //清除以前的领取记录
                SqliteDBHelper.ExecuteCommand("delete from claims where workId='" + SqlText(workId) + "' and enrollId='" + SqlText(enrollId) + "'");

                // Next id is the largest numeric claim_id plus one. On an empty table ifnull gives
                // 0, so the first claim gets id 1.
                int maxClaimid = SqliteDBHelper.GetScalar("select ifnull(max(cast(claim_id as int)),0) from claims ") + 1;

                // Placeholders 20 and 21 add the two later column names, and 22 and 23 their
                // values, after the first ten pairs. isRepresent 1 is written as '1'.
                string sql = String.Format("insert into claims({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{20},{21}) " +
                    " values('{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{22}','{23}')",
                    "claim_id", "claim_param", "claim_url", "create_time", "upload_status",
                    "bag_userid", "workId", "roadId", "enrollId", "claimType",
                    maxClaimid, SqlText(param), SqlText(url), create_time, SqlText(uploadStatus),
                    SqlText(bagUserid), SqlText(workId), SqlText(roadId), SqlText(enrollId), SqlText(claimType),
                    "isRepresent", "remarkRepresent", isRepresent, SqlText(remarkRepresent));
                SqliteDBHelper.ExecuteCommand(sql);

                // Returns "" on success and Global.MSG_CONT_SYS_NG on any exception.
                return "";

            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("InsertClaim：" + ex.Message);
                return Global.MSG_CONT_SYS_NG;
            }

        }

        public static DataTable selectNeedUploadClaim200(out int allCnt, bool isReturnDt)
        {
            allCnt = 0;
            try
            {
                //查询需要上传的记录总数
                string sql = "select count('') from claims where upload_status<>'OK' ";
                // allCnt counts every pending claim, not just the 200 returned. Rows whose
                // upload_status is NULL fail the <> test, so they are neither counted nor
                // returned.
                allCnt = SqliteDBHelper.GetScalar(sql);
                //如果不需要返回dt，那么执行最初的方法
                if (!isReturnDt)
                {
                    // With isReturnDt false, only allCnt is filled and an empty table is returned.
                    return new DataTable();
                }
                // Returns the oldest 200 pending claims, oldest first. create_time sorts
                // chronologically because of its yyyy-MM-dd HH:mm:ss format. The LEFT JOIN keeps
                // claims without a matching member, and their roadId is NULL.
                sql = "select a.claim_id,a.claim_param,a.claim_url,b.roadId from claims a LEFT JOIN member b ON a.enrollId =b.enrollId " +
                    " where a.upload_status<>'OK' order by a.create_time limit 200  ";
                return SqliteDBHelper.GetDataSet(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectNeedUploadClaim：" + ex.Message);
            }
            return new DataTable();
        }

        public static void updateMemberRemark3(string markNo, string score)
        {
            try
            {
                // Updates remark3 on every member row that has this markNo, and prints the
                // statement to the console.
                String sql = @"update member SET remark3 = '" + SqlText(score) + "' WHERE markNo = '" + SqlText(markNo) + "'";
                Console.WriteLine("更新选手表中选手的成绩：" + sql);
                SqliteDBHelper.ExecuteCommand(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("updateMemberRemark3：" + ex.Message);
            }
        }

        public static void updateClaimStatus(string claim_id, string status)
        {
            try
            {
                // Updates by claim_id alone; with no matching claim, nothing changes and no error
                // is raised.
                string sql = "update claims set upload_status='" + SqlText(status) + "' where claim_id='" + SqlText(claim_id) + "'";
                SqliteDBHelper.ExecuteCommand(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("updateClaimStatus：" + ex.Message);
            }
        }

        public static void updateClaimStatusBatch(List<string> claimIdList, List<string> statusList)
        {
            try
            {
                lock (SqliteDBHelper.lockObj)
                {
                    using (SQLiteTransaction transaction = SqliteDBHelper.Connection.BeginTransaction())
                    {
                        // The two lists are paired by index and claimIdList sets the count. A
                        // shorter statusList throws inside the loop, and the uncommitted
                        // transaction is rolled back. Extra entries in statusList are ignored.
                        int cnt = claimIdList.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            string claim_id = claimIdList[i];
                            string status = statusList[i];
                            string sql = "update claims set upload_status='" + SqlText(status) + "' where claim_id='" + SqlText(claim_id) + "';";
                            SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.Connection);
                            insertCommand.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("updateClaimStatus：" + ex.Message);
            }
        }


        public static DataTable selectCountClaim(string workId, bool isToday)
        {
            try
            {
                // With isToday, a claim counts only when create_time starts with today's date;
                // otherwise it must be earlier than today at 00:00:00. Both rely on the yyyy-MM-dd
                // HH:mm:ss text format.
                string today = " and c.create_time like '" + DateTime.Now.ToString("yyyy-MM-dd") + "%' ";
                if (!isToday)
                {
                    today = " and c.create_time < '" + DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00' ";
                }

                // The work and date filters sit in the ON clause of the left join, so every member
                // still appears and claimCnt is 1 only when a matching claim exists. Example: a
                // road with 3 members, 1 claimed today, gives cnt 3 and claimCnt 1.
                string sql = @"select t.roadId roadId, t.roadName roadName, count(t.enrollId) cnt, sum(t.claimCnt) claimCnt " +
                    "  from (select m.roadId, m.roadName, m.enrollId, case when c.enrollId is null then 0 else 1 end claimCnt  " +
                    "  from member m  " +
                    "  left join claims c on m.enrollId = c.enrollId  " +
                    "  and workId='" + SqlText(workId) + "' " + today + " " +
                    " ) t " +
                    " group by t.roadId, t.roadName ";
                return SqliteDBHelper.GetDataSet(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectNeedUploadClaim：" + ex.Message);
            }
            return new DataTable();
        }

        public static DataTable selectEnrollWorkInfoList(string cmptId, string keyword)
        {
            try
            {
                // The comma joins keep only claims whose work and member both exist. The keyword
                // is matched anywhere in markNo, mobileNum or idCardNo, and % or _ in it keep
                // their LIKE meaning. An empty keyword matches every row with non-null values.
                // isClaim is the constant 0.
                string sql = "select 0 isClaim,cl.create_time claimTime,cl.*,mb.enrollId,mb.name,mb.markNo,mb.roadName itemName,wk.workId,wk.workName " +
                   " from claims cl,member mb,works wk " +
                   " where cl.workId=wk.workId and cl.enrollId=mb.enrollId " +
                   " and ( mb.markNo like '%" + SqlText(keyword) + "%' " +
                   "  or mb.mobileNum like '%" + SqlText(keyword) + "%'" +
                   " or mb.idCardNo like '%" + SqlText(keyword) + "%'" +
                   ") " +
                   " order by cl.create_time ";
                return SqliteDBHelper.GetDataSet(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectEnrollWorkInfoList：" + ex.Message);
            }
            return new DataTable();
        }


        public static int deleteClaimInfo(string workId, string enrollId)
        {
            // Refuses to run an empty delete key and returns -1, the same value used for a failed
            // delete.
            if (string.IsNullOrEmpty(workId) || string.IsNullOrEmpty(enrollId))
            {
                LogUtil.writeErrorLog("deleteClaimInfo：workId[" + workId + "] or enrollId[" + enrollId + "] empty ");
                return -1;
            }
            try
            {
                string sql = "delete from claims where workId='" + SqlText(workId) + "' and enrollId='" + SqlText(enrollId) + "'";
                // Returns whatever ExecuteCommand reports for the delete.
                return SqliteDBHelper.ExecuteCommand(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("deleteClaimInfo：" + ex.Message);
            }
            return -1;
        }

        #region 临时备份数据库操作

        public static DataTable selectNeedUploadClaimFromTmpDB()
        {
            try
            {
                // Reads every pending claim, with all columns and no row limit, from the second
                // database through GetDataSetFromTmpDB.
                string sql = "select * from claims where upload_status<>'OK' order by create_time ";
                return SqliteDBHelper.GetDataSetFromTmpDB(sql);
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("selectNeedUploadClaim：" + ex.Message);
            }
            return new DataTable();
        }

        public static void updateClaimStatusBatchFromTmpDB(List<string> claimIdList, List<string> statusList)
        {
            try
            {
                lock (SqliteDBHelper.lockObj)
                {
                    // Mirrors updateClaimStatusBatch on tmpConnection. It uses the same lockObj,
                    // so it also serializes with work on the main connection.
                    using (SQLiteTransaction transaction = SqliteDBHelper.tmpConnection.BeginTransaction())
                    {
                        int cnt = claimIdList.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            string claim_id = claimIdList[i];
                            string status = statusList[i];
                            string sql = "update claims set upload_status='" + SqlText(status) + "' where claim_id='" + SqlText(claim_id) + "';";
                            SQLiteCommand insertCommand = new SQLiteCommand(sql, SqliteDBHelper.tmpConnection);
                            insertCommand.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.writeErrorLog("updateClaimStatus：" + ex.Message);
            }
        }

        #endregion
    }
}
