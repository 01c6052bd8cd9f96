/*
 * Holds login, competition, work-item and claim state in the single instance handed out by
 * GetInstance. Properties in the binding region raise PropertyChanged on every set; the rest,
 * including Message and the participant and claim records, change without notice. Choosing a
 * competition and then a work item drives the data flow. CMPTSelectionChanged records the
 * competition id and asks the local database or the server for its work items.
 * WORKSelectionChanged exposes the chosen work item's channels and preselects the first one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RenviNia.Model;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 登录、赛事、工作项及领包信息（全局唯一）
    /// </summary>
    public class VM_InfoSetting : INotifyPropertyChanged
    {
        private static VM_InfoSetting instance;

        /// <summary>
        /// The first call creates the instance, and later calls return the same one. The implicit
        /// public constructor remains, so an object made with new is separate and shares none of
        /// this state.
        /// </summary>
        public static VM_InfoSetting GetInstance()
        {
            if (instance == null)
            {
                instance = new VM_InfoSetting();
            }
            return instance;
        }

        #region 变量（字段）
        private string loginMessage = "";
        private bool isLocalFlg;
        private string btnGetCdTxt = Global.BTN_NAME_GETCD;
        private bool btnGetCdShow = true;
        private string userPhone = "";
        private string verificationCd = "";
        private List<VM_CMPTInfo> cmptList = new List<VM_CMPTInfo>();
        private VM_CMPTInfo selectedCmpt;
        private List<VM_WORKInfo> workList = new List<VM_WORKInfo>();
        private VM_WORKInfo selectedWork;
        private List<VM_WORKChannelInfo> workChannelList = new List<VM_WORKChannelInfo>();
        private VM_WORKChannelInfo selectedWorkChannel;

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public VM_EnrollInfo EnrollInfo { get; set; } = new VM_EnrollInfo();
        public VM_ClaimEnroll ClaimEnroll { get; set; } = new VM_ClaimEnroll();
        public VM_RepresentInfo RepresentInfo { get; set; } = new VM_RepresentInfo();
        public VM_WorkDetail WorkDetail { get; set; } = new VM_WorkDetail();
        public string Message { get; set; } = "";
        public string UserName { get; set; } = "";
        public string VerificationCdService { get; set; } = "";
        public string BagUserId { get; set; } = "";
        public string CmptID { get; set; } = "";
        public List<string> NotreceveList { get; set; } = new List<string>();
        public List<VM_ClaimEnroll> ClaimEnrollSearchList { get; set; } = new List<VM_ClaimEnroll>();

        #region 画面绑定
        public string LoginMessage
        {
            get { return this.loginMessage; }
            set { this.loginMessage = value; this.OnPropertyChanged("LoginMessage"); }
        }

        public bool IsLocalFlg
        {
            get { return this.isLocalFlg; }
            set { this.isLocalFlg = value; this.OnPropertyChanged("IsLocalFlg"); }
        }

        public string BTN_GetCdTxt
        {
            get { return this.btnGetCdTxt; }
            set { this.btnGetCdTxt = value; this.OnPropertyChanged("BTN_GetCdTxt"); }
        }

        public bool BTN_GetCdShow
        {
            get { return this.btnGetCdShow; }
            set { this.btnGetCdShow = value; this.OnPropertyChanged("BTN_GetCdShow"); }
        }

        public string UserPhone
        {
            get { return this.userPhone; }
            set { this.userPhone = value; this.OnPropertyChanged("UserPhone"); }
        }

        public string VerificationCd
        {
            get { return this.verificationCd; }
            set { this.verificationCd = value; this.OnPropertyChanged("VerificationCd"); }
        }

        /// <summary>
        /// Replacing a list raises PropertyChanged, but adding items to or removing them from the
        /// current List&lt;T&gt; does not, so a bound view sees only whole-list replacements.
        /// </summary>
        public List<VM_CMPTInfo> CmptList
        {
            get { return this.cmptList; }
            set { this.cmptList = value; this.OnPropertyChanged("CmptList"); }
        }

        public VM_CMPTInfo SelectedCmpt
        {
            get { return this.selectedCmpt; }
            set { this.selectedCmpt = value; this.OnPropertyChanged("SelectedCmpt"); }
        }

        public List<VM_WORKInfo> WorkList
        {
            get { return this.workList; }
            set { this.workList = value; this.OnPropertyChanged("WorkList"); }
        }

        public VM_WORKInfo SelectedWork
        {
            get { return this.selectedWork; }
            set { this.selectedWork = value; this.OnPropertyChanged("SelectedWork"); }
        }

        public List<VM_WORKChannelInfo> WorkChannelList
        {
            get { return this.workChannelList; }
            set { this.workChannelList = value; this.OnPropertyChanged("WorkChannelList"); }
        }

        public VM_WORKChannelInfo SelectedWorkChannel
        {
            get { return this.selectedWorkChannel; }
            set { this.selectedWorkChannel = value; this.OnPropertyChanged("SelectedWorkChannel"); }
        }
        #endregion

        #region 赛事、工作项处理
        /// <summary>
        /// 从服务器取得赛事列表
        /// </summary>
        public void CmptListSearchMethod()
        {
            // Global.CmptList and CmptList point to the same list object, so a change to its
            // contents shows through both.
            List<VM_CMPTInfo> list = JsonToObject.getCMPTListData();
            Global.CmptList = list;
            this.CmptList = list;
            // Message is set only for an empty list and is not cleared otherwise, so an earlier
            // message stays; Message raises no PropertyChanged.
            if (list.Count == 0)
            {
                this.Message = Global.COLUMN_MSG_GETCMPTINFODATA_1;
            }
        }

        /// <summary>
        /// 以配置文件中保存的赛事作为赛事列表
        /// </summary>
        public void InitCmptListFromConfig(string cmptId, string cmptName, string cmptBeginTime)
        {
            VM_CMPTInfo cmpt = new VM_CMPTInfo();
            cmpt.CmptId = cmptId;
            cmpt.CmptName = cmptName;
            cmpt.CmptBeginTime = cmptBeginTime;
            // CmptEndTime stays empty in this single entry. Setting SelectedCmpt only raises
            // PropertyChanged; CmptID and the work items change only when CMPTSelectionChanged is
            // called.
            this.CmptList = new List<VM_CMPTInfo>() { cmpt };
            this.SelectedCmpt = cmpt;
        }

        /// <summary>
        /// 赛事选择后，加载该赛事的工作项（本地模式从本地数据库）
        /// </summary>
        public void CMPTSelectionChanged()
        {
            // With no competition selected, CmptID and the work items keep their previous values.
            if (this.SelectedCmpt == null)
            {
                return;
            }
            this.CmptID = this.SelectedCmpt.CmptId;
            // Global.IsReadLocalFlg chooses the source, not this class's IsLocalFlg property.
            // CmptID is set before either branch, and the server branch receives it as an
            // argument.
            if (Global.IsReadLocalFlg)
            {
                // PrepareDB runs on every selection change, before the work list is read.
                DBHandler.PrepareDB();
                DBHandler.getWorkListFromDB();
            }
            else
            {
                // This method itself sets neither WorkList nor SelectedWork.
                JsonToObject.getWorkChannelListData(this.CmptID);
            }
        }

        /// <summary>
        /// 工作项选择后，设置该工作项的通道并选中第一个
        /// </summary>
        public void WORKSelectionChanged()
        {
            if (this.SelectedWork == null)
            {
                return;
            }
            // The channel list object is shared with the selected work item, not copied. With
            // channels [A, B], A becomes selected; with no channels, SelectedWorkChannel becomes
            // null.
            this.WorkChannelList = this.SelectedWork.WorkChannelList;
            this.SelectedWorkChannel = this.WorkChannelList.Count > 0 ? this.WorkChannelList[0] : null;
        }

        /// <summary>
        /// 领取完成的参赛号码从未领取列表中移除
        /// </summary>
        public void ClaimFinish(string markNo)
        {
            // List.Remove deletes only the first equal entry, so a markNo listed twice stays
            // listed once; a markNo not in the list is ignored.
            this.NotreceveList.Remove(markNo);
        }
        #endregion

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // The handler is copied to guard against a detach between the check and the call.
            // Bindings match on the name passed in, so each setter's text must equal its property
            // name.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
