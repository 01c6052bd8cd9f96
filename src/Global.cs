/*
 * Holds the program's shared constants and process-wide state in one class that has no methods.
 * The URL templates are composite format strings: {0} takes the server host and each later
 * placeholder takes an id or search value in the order it appears, so arguments to string.Format
 * must follow that order. The message, label and column-header texts are plain strings, and some
 * have a {0} slot for a field or device name. The static fields after the constants start at
 * defaults (empty strings, false, null or empty collections) and are shared by all code that reads
 * or writes them, so a value set in one place is seen everywhere. The class does no locking
 * itself; MemberInfoLock is there for callers to lock on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using RenviNia.ViewModel;
namespace RenviNia
{
    class Global
    {
        #region URL地址
        /// <summary>
        /// 报名信息获取
        /// </summary>
        public const string URL_GETENROLLS = "http://{0}/getHierarchyEnrolls.do?cmptId={1}";
        /// <summary>
        /// 发牌台号获取
        /// </summary>
        public const string URL_RACEINFO = "http://{0}/raceList/raceInfo.do?isBagType=1&orgId={1}&end={2}";
      
        /// <summary>
        /// 版本确认
        /// </summary>
        public const string URL_VERSION = "http://{0}/checkVersion.do?type=4&v={1}";
        /// <summary>
        /// 获取验证码
        /// </summary>
        public const string URL_VFCODE = "http://{0}/bagwork/sendVerificationCd.do";
        /// <summary>
        /// 获取发物品通道一览
        /// </summary>
        public const string URL_WORKCHANNELLIST = "http://{0}/bagwork/workList.do?cmptId={1}";
        /// <summary>
        /// 选手信息获取
        /// </summary>
        public const string URL_GETRUNNERINFO = "http://{0}/getPersonInfo.do?isMutli=1&cmptId={1}&workId={2}";
        /// <summary>
        /// 获取号码布及领物状态
        /// </summary>
        public const string URL_ENROLLCLAIMSTATUS = "http://{0}/bagwork/getEnrollWorkInfo.do?isWhole=1&cmptId={1}&keyword={2}";
        /// <summary>
        /// 获取发物品
        /// </summary>
        public const string URL_GETWORKINFOLIST = "http://{0}/bagwork/workInfo.do?cmptId={1}&workId={2}";
        /// <summary>
        /// 发物品
        /// </summary>
        public const string URL_MERGEENROLLCLAIM = "http://{0}/bagwork/mergeEnrollClaim.do?cmptId={1}&workId={2}&enrollId={3}&bagUserid={4}&workChannel={5}&itemId={6}";

        /// <summary>
        /// 获取物品属性
        /// </summary>
        public const string URL_GOODSMODELEXIST = "http://{0}/baggoods/existInfo.do?cmptId={1}&goodsId={2}&goodsModel={3}&enrollId={4}&enrollField={5}";
        /// <summary>
        /// 获取未领用数
        /// </summary>
        public const string URL_GETNOTRECEVELIST = "http://{0}/statistics/getNotreceve.do?cmptId={1}&workId={2}&startMarkNo={3}";
        /// <summary>
        /// 获取领物状态
        /// </summary>
        public const string URL_GETENROLLWORKINFOLIST = "http://{0}/bagwork/getEnrollWorkInfo.do?isWhole=0&cmptId={1}&keyword={2}";
        /// <summary>
        /// 检定用户名是否正确
        /// </summary>
        public const string URL_LOGIN = "http://{0}/system/login";
        /// <summary>
        /// 删除领取资料
        /// </summary>
        public const string URL_DELETEENROLLCLAIM = "http://{0}/bagwork/mergeEnrollClaim.do?delType=9&cmptId={1}&workId={2}&enrollId={3}&bagUserid=1&workChannel=1&goodsList=1&workChannel=1";
        /// <summary>
        /// 获取报名信息及成绩
        /// </summary>
        public const string URL_GETSCOREBYMARKNO = "http://{0}/getCmptScoreByMarkNo2Print.do?cmptId={1}&markNo={2}";



        #endregion

        #region 提示信息
        /// <summary>
        /// Shown when the list cannot be fetched from the server. It has no placeholder, so pass it
        /// as is and not through string.Format.
        /// </summary>
        public const string COLUMN_MSG_GETCMPTINFODATA_1 = "从服务器获取站点列表失败！请确认是否网络连接正常或联系技术人员。";
        /// <summary>
        /// Differs from the message above in that both the server and the local source failed.
        /// Choose this one only after both attempts have failed.
        /// </summary>
        public const string COLUMN_MSG_GETCMPTINFODATA_2 = "从服务器及本地获取站点列表失败！请确认是否网络连接正常或联系技术人员。";

        /// <summary>
        /// {0} takes the text of the current mode, so string.Format(CONT_NOWSEENMODE, x) yields
        /// "当前模式为 " followed by x.
        /// </summary>
        public const string CONT_NOWSEENMODE = "当前模式为 {0}";
        #endregion

        #region 显示名称
        /// <summary>
        /// 获取验证码
        /// </summary>
        public const string BTN_NAME_GETCD = "获取验证码";
        /// <summary>
        /// Button caption with a number in parentheses. For example,
        /// string.Format(BTN_NAME_GETCD_TIME, 60) gives 获取验证码(60); BTN_NAME_GETCD is the caption
        /// without the number.
        /// </summary>
        public const string BTN_NAME_GETCD_TIME = "获取验证码({0})";

        /// <summary>
        /// 手机号、姓名、验证码
        /// </summary>
        public const string TXT_NAME_PHONE_NM_CD = "手机、姓名和验证码";
        /// <summary>
        /// 手机号
        /// </summary>
        public const string TXT_NAME_PHONE = "手机";
        /// <summary>
        /// 验证码
        /// </summary>
        public const string TXT_NAME_VFCODE = "验证码";
        /// <summary>
        /// 身份证号
        /// </summary>
        public const string TXT_NAME_IDCARD = "身份证号";
        /// <summary>
        /// 参赛号码
        /// </summary>
        public const string TXT_NAME_MARKNO = "参赛号码";
        /// <summary>
        /// 身份证号或参赛号码
        /// </summary>
        public const string TXT_NAME_IDCARD_OR_MARKNO = "身份证号或参赛号码";
        /// <summary>
        /// Display texts for sex. The gender field documented below uses the codes 0, 1 and 2, so
        /// these strings are not those codes and need a mapping between them.
        /// </summary>
        public const string CONST_SEX_MALE = "男";
        /// <summary>
        /// Counterpart of CONST_SEX_MALE. It is plain text with no code value.
        /// </summary>
        public const string CONST_SEX_FEMALE = "女";
        #endregion

        #region 保存参数
        /// <summary>
        /// 图片目录名
        /// </summary>
        public const string CONST_IMG_DIR = "imgs";
        /// <summary>
        /// 头像目录名
        /// </summary>
        public const string CONST_IMG_JPGS_DIR = "jpgs";
        #endregion

        #region 页面标识
        /// <summary>
        /// 通道选择画面
        /// </summary>
        public const string CONST_TAG_WORKSEL = "workSelectPage";
        #endregion

        #region 参数设置
        /// <summary>
        /// 资源文件夹
        /// </summary>
        public const string CONST_RESOURCES_DIR = "Resources";
        /// <summary>
        /// 模板文件夹
        /// </summary>
        public const string CONST_TEMPLATEIMG_DIR = "TemplateImg";
        /// <summary>
        /// 最新配置文件
        /// </summary>
        public const string CONST_PRINT_TMP_XML = "9999.xml";
        /// <summary>
        /// 最新的配置图片
        /// </summary>
        public const string CONST_PRINT_TMP_JPG = "9999.jpg";
        /// <summary>
        /// 身份证页面
        /// </summary>
        public const string CONST_TAG_IDENTITYCARD = "identityCardPage";
        /// <summary>
        /// 参赛编号页面
        /// </summary>
        public const string CONST_TAG_MARKNO = "markNoPage";
        /// <summary>
        /// 身份证和参赛编号转代领页面
        /// </summary>
        public const string CONST_TAG_REPRESENT = "representPage";
        /// <summary>
        /// 验证码页面
        /// </summary>
        public const string CONST_TAG_VERIFICATIONCODE = "verificationCodePage";
        /// <summary>
        /// 超高芯片页面
        /// </summary>
        public const string CONST_TAG_CHIPCODE = "chipCodePage";
        /// <summary>
        /// 二维码页面
        /// </summary>
        public const string CONST_TAG_QRCODE = "qrCodePage";
        /// <summary>
        /// 领取号码布页面
        /// </summary>
        public const string CONST_TAG_GETBAG = "getBagPage";
        /// <summary>
        /// 选手搜索画面
        /// </summary>
        public const string CONST_TAG_ENROLLSEARCH = "enrollSearchPage";
        /// <summary>
        /// 统计页面
        /// </summary>
        public const string CONST_TAG_COUNT = "countPage";
        /// <summary>
        /// 模板编辑画面
        /// </summary>
        public const string CONST_TAG_PRINTTEMPLATE = "printTemplatePage";
        /// <summary>
        /// 退还号码布页面
        /// </summary>
        public const string CONST_TAG_RETURN = "returnPage";
        /// <summary>
        /// Claim status codes kept as the strings "0" and "1", not integers, so comparisons must be
        /// string comparisons.
        /// </summary>
        public const string CONST_CLAIMSTATUS_YES = "0";
        /// <summary>
        /// Must stay different from CONST_CLAIMSTATUS_YES, or the two states cannot be told apart.
        /// </summary>
        public const string CONST_CLAIMSTATUS_NO = "1";
        /// <summary>
        /// 日期标识
        /// </summary>
        public const string CONST_WORKSHOW_FLG = "1";
        /// <summary>
        /// 处理状态
        /// </summary>
        public const string CONST_CLAIMSTATUS_TXT_OK = "正常发放";
        /// <summary>
        /// Paired with CONST_CLAIMSTATUS_TXT_OK as the two result texts of a claim.
        /// </summary>
        public const string CONST_CLAIMSTATUS_TXT_NG = "异常未发";
        #endregion

        #region "一般信息提示"
        /// <summary>
        /// {0} takes a field label. For example, string.Format(MSG_CONT_MUSTSELECT,
        /// TXT_NAME_MARKNO) gives 参赛号码必须选择!.
        /// </summary>
        public const string MSG_CONT_MUSTSELECT = "{0}必须选择!";
        /// <summary>
        /// For example, string.Format(MSG_CONT_MUST, TXT_NAME_PHONE) gives 手机必须输入!.
        /// </summary>
        public const string MSG_CONT_MUST = "{0}必须输入!";
        /// <summary>
        /// For example, string.Format(MSG_CONT_ERROR, TXT_NAME_IDCARD) gives 身份证号非法!.
        /// </summary>
        public const string MSG_CONT_ERROR = "{0}非法!";

        /// <summary>
        /// {0} takes a device name. For example, string.Format(MSG_CONT_LINK_OK,
        /// MSG_CONT_SFZREADCARD) gives 连接成功 - 身份证读卡器.
        /// </summary>
        public const string MSG_CONT_LINK_OK = "连接成功 - {0}";
        /// <summary>
        /// Same {0} slot as the success message, so one device-name argument serves both outcomes.
        /// </summary>
        public const string MSG_CONT_LINK_NG = "连接失败 - {0}";

        /// <summary>
        /// The card messages from here on have no placeholders. They name the step of a card read
        /// that failed: finding the card, selecting it, reading fixed data, checking that data, or
        /// reading the photo.
        /// </summary>
        public const string MSG_CONT_STFINDCARD = "找卡失败!";
        /// <summary>
        /// Distinct from MSG_CONT_STFINDCARD so the text shows which step failed.
        /// </summary>
        public const string MSG_CONT_SELECTCARD = "选卡失败!";

        /// <summary>
        /// Reports a failed read of the fixed data, as opposed to MSG_CONT_ERRBASE, which reports
        /// data that was read but rejected.
        /// </summary>
        public const string MSG_CONT_READBASE = "读固定信息失败!";
        /// <summary>
        /// Used when the fixed data was read but did not pass validation.
        /// </summary>
        public const string MSG_CONT_ERRBASE = "固定信息非法!";

        /// <summary>
        /// Refers only to the ID-card photo, separate from the failure messages for the fixed data.
        /// </summary>
        public const string MSG_CONT_READPHOTO = "身份证照片读取失败!";

        /// <summary>
        /// Catch-all read failure for cases not covered by the specific messages above.
        /// </summary>
        public const string MSG_CONT_READCARD_NG = "其他错误 - 读卡失败!";
        /// <summary>
        /// The only success text among the card-read messages.
        /// </summary>
        public const string MSG_CONT_READCARD_OK = "读卡成功!";

        /// <summary>
        /// Network request failure text. It has no placeholder.
        /// </summary>
        public const string MSG_CONT_WWW_NG = "网络请求失败，请检查网络状态!";
        /// <summary>
        /// Progress text without a placeholder.
        /// </summary>
        public const string MSG_CONT_RUNNING = "正在处理，请稍后...";
        /// <summary>
        /// Reports that a participant lookup failed, as distinct from the next two messages.
        /// </summary>
        public const string MSG_CONT_READRUNNERINFO = "获取参赛者信息失败!";
        /// <summary>
        /// Reports that the lookup was not attempted because its conditions were insufficient.
        /// </summary>
        public const string MSG_CONT_READRUNNERINFO_WHERE = "获取参赛者信息条件不足!";
        /// <summary>
        /// Generic fallback error text.
        /// </summary>
        public const string MSG_CONT_OTHER_NG = "其他错误!";

        /// <summary>
        /// 设备名称
        /// </summary>
        public const string MSG_CONT_SFZREADCARD = "身份证读卡器";
        /// <summary>
        /// 设备名称
        /// </summary>
        public const string MSG_CONT_NFCREADCARD = "NFC手环读卡器";
        /// <summary>
        /// 设备名称
        /// </summary>
        public const string MSG_CONT_RFIDREADCARD = "超高频芯片读卡器";
        /// <summary>
        /// OK
        /// </summary>
        public const string MSG_OK = "OK";
        /// <summary>
        /// NG
        /// </summary>
        public const string MSG_NG = "NG";
        /// <summary>
        /// System-level error text, separate from MSG_CONT_OTHER_NG.
        /// </summary>
        public const string MSG_CONT_SYS_NG = "系统错误，请联系管理员!";

        /// <summary>
        /// Reports that a participant lookup returned more than one match, unlike
        /// MSG_CONT_READRUNNERINFO, which reports a failed lookup.
        /// </summary>
        public const string MSG_CONT_READRUNNERINFO_MORE = "获取参赛者信息不唯一!";

        /// <summary>
        /// snake_case keys. They form a set separate from the camelCase keys further down (for
        /// example clothes_size here and clothesSize there), so using a key from the wrong set
        /// looks up a different name.
        /// </summary>
        public const string FIELD_CLOTHES_SIZE = "clothes_size";
        /// <summary>
        /// snake_case key; it has no camelCase counterpart among the keys below.
        /// </summary>
        public const string FIELD_SHOES_SIZE = "shoes_size";
        /// <summary>
        /// snake_case form; the camelCase form FIELD_deviceId is a different string.
        /// </summary>
        public const string FIELD_DEVICE_ID = "device_id";
        /// <summary>
        /// snake_case form; the camelCase form FIELD_gpsId is a different string.
        /// </summary>
        public const string FIELD_GPS_ID = "gps_id";
        /// <summary>
        /// snake_case key with no camelCase counterpart shown here.
        /// </summary>
        public const string FIELD_NICK_ID = "nick_id";
        /// <summary>
        /// snake_case form; FIELD_workId is the camelCase form and a different string.
        /// </summary>
        public const string FIELD_work_id = "work_id";
        /// <summary>
        /// Key string with no other use in this class.
        /// </summary>
        public const string FIELD_work_show = "work_show";
        #region 物品分类
        /// <summary>
        /// 物品Id
        /// </summary>
        public const string FIELD_goods_id = "goods_id";
        /// <summary>
        /// 物品名称
        /// </summary>
        public const string FIELD_goods_name = "goods_name";
        /// <summary>
        /// 类别Id
        /// </summary>
        public const string FIELD_goods_classify = "goods_classify";

        /// <summary>
        /// 是否为必选
        /// </summary>
        public const string FIELD_goods_replace = "goods_replace";

        /// <summary>
        /// 替代特征
        /// </summary>
        public const string FIELD_allot_type = "allot_type";

        /// <summary>
        /// 文本替代特征
        /// </summary>
        public const string FIELD_enroll_field = "enroll_field";

        /// <summary>
        /// 替代类别
        /// </summary>
        public const string FIELD_goods_model_list = "goods_model_list";
        #endregion
        /// <summary>
        /// 报名ID
        /// </summary>
        public const string FIELD_workId = "workId";
        /// <summary>
        /// 报名配置
        /// </summary>
        public const string FIELD_workName = "workName";
        /// <summary>
        /// 通道
        /// </summary>
        public const string FIELD_workChannel = "workChannel";
        /// <summary>
        /// 组别编号
        /// </summary>
        public const string FIELD_roadId = "roadId";
        /// <summary>
        /// 组别名称
        /// </summary>
        public const string FIELD_roadName = "roadName";
        /// <summary>
        /// 团队ID	
        /// </summary>
        public const string FIELD_teamId = "teamId";
        /// <summary>
        /// 选手ID
        /// </summary>
        public const string FIELD_enrollId = "enrollId";
        /// <summary>
        /// 选手姓名
        /// </summary>
        public const string FIELD_name = "name";
        /// <summary>
        /// 参赛号码
        /// </summary>
        public const string FIELD_markNo = "markNo";
        /// <summary>
        ///    0-女，1-男，2-不限
        /// </summary>
        public const string FIELD_gender = "gender";
        /// <summary>
        /// 手机号码
        /// </summary>
        public const string FIELD_mobileNum = "mobileNum";
        /// <summary>
        /// 国籍
        /// </summary>
        public const string FIELD_country = "country";
        /// <summary>
        /// 身份证
        /// </summary>
        public const string FIELD_idCardNo = "idCardNo";
        /// <summary>
        /// 计数器ID
        /// </summary>
        public const string FIELD_deviceId = "deviceId";
        /// <summary>
        /// GPSkaID
        /// </summary>
        public const string FIELD_gpsId = "gpsId";
        /// <summary>
        /// 衣服尺码
        /// </summary>
        public const string FIELD_clothesSize = "clothesSize";
        /// <summary>
        /// 备注1
        /// </summary>
        public const string FIELD_remark = "remark";
        /// <summary>
        /// 备注2
        /// </summary>
        public const string FIELD_remark1 = "remark1";
        /// <summary>
        /// 备注3
        /// </summary>
        public const string FIELD_remark2 = "remark2";
        /// <summary>
        /// 备注4
        /// </summary>
        public const string FIELD_remark3 = "remark3";
        /// <summary>
        /// 备注5
        /// </summary>
        public const string FIELD_remark4 = "remark4";
        /// <summary>
        /// 备注6
        /// </summary>
        public const string FIELD_remark5 = "remark5";
        /// <summary>
        /// 备注7
        /// </summary>
        public const string FIELD_remark6 = "remark6";
        /// <summary>
        /// 备注8
        /// </summary>
        public const string FIELD_remark7 = "remark7";
        /// <summary>
        /// 备注9
        /// </summary>
        public const string FIELD_remark8 = "remark8";
        /// <summary>
        /// 照片URL
        /// </summary>
        public const string FIELD_photoUrl = "photoUrl";
        /// <summary>
        /// 头像URL
        /// </summary>
        public const string FIELD_photoSUrl = "photoSUrl";
        /// <summary>
        /// 领取状态
        /// 0：未发放
        /// 1：已发放
        /// </summary>
        public const string FIELD_claimType = "claimType";
        /// <summary>
        /// 代领标识
        /// 0：非代领
        /// 1：代领
        /// </summary>
        public const string FIELD_isRepresent = "isRepresent";
        /// <summary>
        /// 代领
        /// </summary>
        public const string FIELD_remarkRepresent = "remarkRepresent";
        /// <summary>
        /// 学校配置画像
        /// </summary>
        public const string FIELD_picUrl = "picUrl";
        /// <summary>
        /// 未发放
        /// </summary>
        public const string ClaimType_0 = "0";
        /// <summary>
        /// 已发放
        /// </summary>
        public const string ClaimType_1 = "1";
        /// <summary>
        /// 经办人Id
        /// </summary>
        public const string FIELD_bag_userid = "bag_userid";
        /// <summary>
        /// 经办人
        /// </summary>
        public const string FIELD_bag_username = "bag_username";
        /// <summary>
        /// 经办人电话号码
        /// </summary>
        public const string FIELD_bag_userphone = "bag_userphone";
        /// <summary>
        /// 验证码
        /// </summary>
        public const string FIELD_verificationCd = "verificationCd";
        /// <summary>
        /// 地区ID
        /// </summary>
        public const string FIELD_cmpt_id = "cmpt_id";
        /// <summary>
        /// 发物品通道
        /// </summary>
        public const string FIELD_work_channel = "work_channel";
        /// <summary>
        /// 发物品时间
        /// </summary>
        public const string FIELD_create_time = "create_time";
        /// <summary>
        /// Claim record keys in snake_case, like FIELD_create_time and FIELD_upload_status nearby.
        /// </summary>
        public const string FIELD_claim_id = "claim_id";
        /// <summary>
        /// Part of the same claim record key set.
        /// </summary>
        public const string FIELD_claim_param = "claim_param";
        /// <summary>
        /// Part of the same claim record key set.
        /// </summary>
        public const string FIELD_claim_url = "claim_url";
        /// <summary>
        /// 是否上传成功
        /// </summary>

        public const string FIELD_upload_status = "upload_status";
        /// <summary>
        /// 上传成功
        /// </summary>

        public const string CONST_upload_status_OK = "OK";

        /// <summary>
        /// 管理员Id
        /// </summary>
        public const string CONST_MNG_BAGUSERID = "1";

        /// <summary>
        /// 等待时间
        /// </summary>
        public const int THREAD_WAITTIME = 2000;
        /// <summary>
        /// 重读次数
        /// </summary>
        public const int THREAD_AGAINCNT = 4;

        public const int chkExistNotUpNum = 2;

        /// <summary>
        /// 代领
        /// </summary>
        public const int IsRepresent_1 = 1;
        /// <summary>
        /// 非代领
        /// </summary>
        public const int IsRepresent_0 = 0;

        #endregion

        #region 静态变量对象
        /// <summary>
        /// 赛事Id
        /// </summary>
        public static string CMPT_ID = "";
        /// <summary>
        /// 赛事名称
        /// </summary>
        public static string CMPT_Name = "";
        /// <summary>
        /// ulong, so it cannot hold a negative value. It stays 0 until assigned.
        /// </summary>
        public static ulong CmptStart = 0;

        /// <summary>
        /// 用途链接
        /// </summary>
        public static string WORK_ID = "";

        /// <summary>
        /// 计时器URL
        /// </summary>
        public static string TIMER_URL = "testtimerbackend.example";
        /// <summary>
        /// 登录URL
        /// </summary>
        public static string LOGIN_URL = "testtimer.example";
        /// <summary>
        /// 数据库文件名称
        /// </summary>
        public static string DATABASE_NAME = "RFIDRecord.db";
        /// <summary>
        /// 数据库文件版本
        /// </summary>
        public static int DATABASE_VERSION = 1;
        /// <summary>
        /// 最新更新的备用用户
        /// </summary>
        public static string LATESTUSER = "";
        /// <summary>
        /// Pairs with LATESTUSER and also starts empty.
        /// </summary>
        public static string LATESTPASSWORD = "";

        /// <summary>
        /// 当前登录赛事站点Id
        /// </summary>
        public static string CURRENT_CP_ID = "";
        /// <summary>
        /// 当前登录赛事站点名称
        /// </summary>
        public static string CURRENT_CP_NAME = "";
        /// <summary>
        /// 赛事
        /// </summary>
        public static string CMPT = "";

        /// <summary>
        /// 站点列表
        /// </summary>
        public static string CPlistStr = "";

        /// <summary>
        /// Unlike the other id fields, it starts with a preset value, not an empty string.
        /// </summary>
        public static string ORG_ID = "1-3";
        #endregion

        #region 变量对象

        /// <summary>
        /// Starts as an empty list, not null, so it can be iterated and counted before any data is
        /// loaded.
        /// </summary>
        public static List<VM_CMPTInfo> CmptList = new List<VM_CMPTInfo>();
        /// <summary>
        /// Null until assigned, so reading its members before assignment throws
        /// NullReferenceException.
        /// </summary>
        public static MainWindowsVM MainWindowVM = null;
        /// <summary>
        /// 等待上传
        /// </summary>
        public static string UPLOAD_STATUS_WAIT = "等待上传";
        /// <summary>
        /// 上传失败
        /// </summary>
        public static string UPLOAD_STATUS_ERROR = "上传失败";
        /// <summary>
        /// 已传对成
        /// </summary>
        public static string UPLOAD_STATUS_SUCCESS = "上传完成";

        /// <summary>
        /// 设备连接状态
        /// </summary>
        public static string READER_STATUS_CONNECTING = "正在连接";
        /// <summary>
        /// Reader status texts that can be reassigned, since they are static fields rather than
        /// const.
        /// </summary>
        public static string READER_STATUS_CONNECTED = "连接成功";
        /// <summary>
        /// Same text as READER_ANT_STATUS_DISCONNECTED, so comparing the text alone cannot tell a
        /// disconnected reader from a disconnected antenna.
        /// </summary>
        public static string READER_STATUS_DISCONNECTED = "连接断开";
        /// <summary>
        /// Status text for scanning in progress.
        /// </summary>
        public static string READER_STATUS_STARTED = "正在扫描";
        /// <summary>
        /// Status text for scanning stopped.
        /// </summary>
        public static string READER_STATUS_STOPPED = "停止扫描";
        /// <summary>
        /// Antenna status texts, kept separate from the reader status texts above.
        /// </summary>
        public static string READER_ANT_STATUS_CONNECTED = "连接正常";
        /// <summary>
        /// Same text as READER_STATUS_DISCONNECTED.
        /// </summary>
        public static string READER_ANT_STATUS_DISCONNECTED = "连接断开";

        
        #endregion
        #region "设定参数"
        /// <summary>
        /// Setting names used as lookup keys. Changing one means a setting stored under the old
        /// name is no longer found under the new one.
        /// </summary>
        public static string KEY_START_TIME = "StartTime";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_TIME_INTERVAL = "TimeInterval";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_TOTAL_MOUNT = "TotalMount";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_AUTO_UPLOAD = "AutoUpload";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_HEX_ENCODE = "HexEncode";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_COLLECT_STRATEGY = "CollectStrategy";
        /// <summary>
        /// The key name only; the current id value itself is kept in CURRENT_CP_ID.
        /// </summary>
        public static string KEY_CURRENT_CP_ID = "CurrentCpId";

        /// <summary>
        /// The key name only; the current name value itself is kept in CURRENT_CP_NAME.
        /// </summary>
        public static string KEY_CURRENT_CP_NAME = "CurrentCpName";


        /// <summary>
        /// The key string "CmptId", not the id value, which is kept in CMPT_ID.
        /// </summary>
        public static string KEY_CMPT_ID = "CmptId";
        /// <summary>
        /// Setting key name.
        /// </summary>
        public static string KEY_CMPT_TYPE = "CmptType";

        #region 设备参数

        /// <summary>
        /// Device parameter key names. They follow the same rule as the setting keys above.
        /// </summary>
        public static string KEY_READER_MODE = "ReaderMode";
        /// <summary>
        /// 搜索模式
        /// </summary>
        public static string KEY_SEARCH_MODE = "SearchMode";
        /// <summary>
        /// Device parameter key name.
        /// </summary>
        public static string KEY_SESSION_TYPE = "SessionType";
        /// <summary>
        /// Device parameter key name.
        /// </summary>
        public static string KEY_TAG_COUNT = "TagCount";
        /// <summary>
        /// Device parameter key name.
        /// </summary>
        public static string KEY_TX_FREQUENCY = "TxFrequency";

        #endregion
        #endregion

        #region 扫描会员

        /// <summary>
        /// Object to lock on when MemberInfo is shared between threads. It only protects the table
        /// if every reader and writer locks this same object.
        /// </summary>
        public static object MemberInfoLock = new object();
        /// <summary>
        /// Null until loaded, so callers must check for null before reading rows.
        /// </summary>
        public static DataTable MemberInfo = null;
        /// <summary>
        /// Empty until set. An empty path or connection string must not be opened.
        /// </summary>
        public static string DBFilePathStr = string.Empty;
        /// <summary>
        /// Empty until set.
        /// </summary>
        public static string DBConnectionStr = string.Empty;
        #endregion

        #region 已扫描集合

        /// <summary>
        /// Temporary database path and connection string, kept apart from the main pair
        /// DBFilePathStr and DBConnectionStr.
        /// </summary>
        public static string tmpDBFilePathStr = string.Empty;
        /// <summary>
        /// Empty until set.
        /// </summary>
        public static string tmpDBConnectionStr = string.Empty;
        /// <summary>
        /// Column header texts. A DataTable looks up columns by exact name, so the table and the
        /// code reading it must use these same strings.
        /// </summary>
        public static string COLUMN_NAME_ROAD = "赛事项目";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_CARDID = "芯片号码";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_CMPTINFO = "赛事配置";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_MEMBERID = "队员号码";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_MEMBERNAME = "姓名";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_MEMBERSEX = "性别";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_IDCARDNO = "身份证号";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_ENROLLID = "用户ID";
        /// <summary>
        /// Column header text.
        /// </summary>
        public static string COLUMN_NAME_STATUS = "处理状态";
        #endregion

        #region 参赛号码数据

        /// <summary>
        /// A non-generic Hashtable, so keys and values are object and need casts when read.
        /// </summary>
        public static Hashtable MemberInfoHashTable = new Hashtable();


        /// <summary>
        /// Kept as a string ("1"), not a number, so comparisons must be string comparisons.
        /// </summary>
        public static string SeenMode = "1";
        /// <summary>
        /// 代领管理账户
        /// </summary>
        public static int CONST_GUEST_BAGUSERID = 0;

        /// <summary>
        /// 保存领取信息结果
        /// </summary>
        public static Hashtable SaveClaimResultHashTable = new Hashtable();




        #endregion

        #region 读取身份证
        /// <summary>
        /// 是否从登录页面登录
        /// </summary>
        public static bool isFromUserLoginTag = false;

        /// <summary>
        /// Static int with a preset value of 50 that can be reassigned at run time.
        /// </summary>
        public static int DisEndCnt = 50;
        /// <summary>
        /// 是否自动切换参赛号码
        /// </summary>
        public static bool IsAutoCircleMarkNo = false;

        /// <summary>
        /// Starts empty, which matches none of the CONST_TAG_ page tags defined above.
        /// </summary>
        public static string ACTIVE_TAG = "";

        /// <summary>
        /// A string code ("0"), compared as text.
        /// </summary>
        public static string IDCardPicSaveMode = "0";

        /// <summary>
        /// Empty until a value is stored.
        /// </summary>
        public static string IDCardString = "";

        /// <summary>
        /// Empty until a value is stored.
        /// </summary>
        public static string IDCardPicURL = "";

        /// <summary>
        /// Defaults to true, unlike most of the flags in this section.
        /// </summary>
        public static bool IsAutoClearPicFlg = true;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static bool IsShowIDCardPic = true;

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static bool IsAutoSave = false;

        /// <summary>
        /// 是否系统数据
        /// </summary>
        public static bool IsReadLocalFlg = false;

        /// <summary>
        /// 是否略过卡号对比
        /// </summary>
        public static bool IsLocalManageFlg = false;

        /// <summary>
        /// 当前使用的Excel文件名
        /// </summary>
        public static string XlsLocalName = "template.xls";
        /// <summary>
        /// Starts with no columns or rows until it is filled.
        /// </summary>
        public static DataTable LocalMemberDataTable = new DataTable();

        #endregion

        #region 打印模块

        /// <summary>
        /// Has no initializer, so it holds the type's default until assigned.
        /// </summary>
        public static VM_Template Template;

        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public static List<string> ReadMarkNoList = new List<string>();
        /// <summary>
        /// Printing flag that defaults to false.
        /// </summary>
        public static bool IsPrintTmpFlg = false;
        /// <summary>
        /// Printing flag that defaults to false.
        /// </summary>
        public static bool IsPrintImgFlg = false;
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static bool isClothesSizeBrackets = false;
        /// <summary>
        /// 当前使用领物条纸名
        /// </summary>
        public static string ScorePaperName = "领物条";
        /// <summary>
        /// Empty until set.
        /// </summary>
        public static string CertificationType = string.Empty;



        #endregion

        #region 当前使用打印机文件夹

        /// <summary>
        /// Empty until set.
        /// </summary>
        public static string ServerAddress = string.Empty;

        /// <summary>
        /// 当前使用领物条纸名
        /// </summary>
        public static string Pagesize = "领物条";


        /// <summary>
        /// 纸张方向 比如领物条纵向，开心杯参赛证横向
        /// </summary>
        public static string PageOrientation = "纵向";

        /// <summary>
        /// 领物条 纸张打印区域宽度
        /// </summary>
        public static double ScorePaperWidth = 264;

        /// <summary>
        /// 领物条 纸张打印区域高度
        /// </summary>

        public static double ScorePaperHeight = 515;

        /// <summary>
        /// 模板保存文件夹路径
        /// </summary>
        public static string TemplateDirectory = string.Format("{0}\\TemplateImg\\", System.Environment.CurrentDirectory);

        /// <summary>
        /// 打印机打印区域宽 pix 像素  宽X高
        /// </summary>
        public static double TemplateWidth = 0;

        /// <summary>
        /// 打印机打印区域高 pix 像素  宽X高
        /// </summary>
        public static double TemplateHeight = 0;

        /// <summary>
        /// 模板缩放之前的原始宽高，也是打印机打印区域宽高  mm  宽X高
        /// </summary>
        public static double TemplateRealWidth = 264;

        #endregion


        /// <summary>
        /// Created eagerly, so it is never null unless something reassigns it.
        /// </summary>
        public static VM_CMPTCert CERTID = new VM_CMPTCert();

        /// <summary>
        /// Empty list until filled.
        /// </summary>
        public static List<VM_PrintField> PrintFieldList = new List<VM_PrintField>();

        /// <summary>
        /// Empty list until filled.
        /// </summary>
        public static List<CertificateField> CertificateFieldList = new List<CertificateField>();
        /// <summary>
        /// 缓存照片  与模板相关  
        /// </summary>
        public static string TemplatePicPath = string.Empty;

        /// <summary>
        /// 配置屠猫字段表 英文字段名
        /// </summary>
        public static string Column_PrintFieldNameEN = "PrintFieldNameEN";

        /// <summary>
        /// 配置屠猫字段表 数据
        /// </summary>
        public static string Column_PrintFieldData = "PrintFieldData";


        /// <summary>
        /// Separate instance from CertificationTestDataTable, so filling one leaves the other
        /// empty.
        /// </summary>
        public static DataTable CertificationDataTable = new DataTable();

        /// <summary>
        /// Starts empty, with no columns.
        /// </summary>
        public static DataTable CertificationTestDataTable = new DataTable();

        #region 检测超时


        /// <summary>
        /// Non-generic Hashtable, so keys and values are object and need casts.
        /// </summary>
        public static Hashtable NeedCheckHashTable = new Hashtable();
        #endregion

        /// <summary>
        /// Empty until set.
        /// </summary>
        public static string ExistNotUp = "";
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static bool IsCanRepresent = false; //是否允许读别人身份证代领
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static bool IsCanOffLine = false;  //是否可使用离线走脱机
        /// <summary>
        /// Defaults to false, while the representative card flag on the next line defaults to true.
        /// </summary>
        public static bool IsReadEnrollCardId = false;//是否读取运动员芯片卡号
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static bool IsReadRepresentCardId = true;//是否读取代领人芯片卡号

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static bool IsUserPwdLogin = true;//是否用户名密码登录

        /// <summary>
        /// 是否校验终点分
        /// </summary>
        public static int CheckExistFinishScore = 0;

        /// <summary>
        /// 个人赛事Id
        /// </summary>
        public static string ScoreCmptId = string.Empty;
    }


}
