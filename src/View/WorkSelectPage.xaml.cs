/*
 * Lets the user pick a competition, a work item and a channel, then stores that choice in global
 * state and the app config and hands control to the next step. Every handler works on the same
 * VM_InfoSetting singleton, which is also the page's data context. init fills the competition list
 * either from saved config values or from a background thread, and sets the two check boxes from
 * global flags. Worker threads report back through the synchronization context captured in the
 * constructor, which posts status text to the Message label. The enter button checks the
 * selections, saves them, prepares the database, loads work info, builds a print template if
 * printing is on, and raises changeNextTag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RenviNia.ViewModel;
using System.Data;
using System.Threading;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia;

namespace RenviNia.View
{
    public partial class WorkSelectPage : Page
    {
        /// <summary>
        /// Lets the background list loader run UpdateStatus, which writes to the Message label,
        /// back on the thread that created the page.
        /// </summary>
        private SynchronizationContext _syncContext;

        public WorkSelectPage()
        {
            this.InitializeComponent();
            VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
            this.DataContext = vm_Login;
            // Captured here in the constructor so that later posts from worker threads return to
            // the thread that built the page.
            this._syncContext = SynchronizationContext.Current;

        }

        public void init()
        {
            // In local-read mode, or when not logged in by user and password, the list is rebuilt
            // from saved config and no background thread is started.
            if (Global.IsReadLocalFlg || !Global.IsUserPwdLogin)
            {
                try
                {
                    // The list is loaded only when the page is reached from the user login step.
                    // The flag is cleared at the end, so later calls leave the list alone.
                    if (Global.isFromUserLoginTag)
                    {
                        Global.CMPT_ID = ConfigUtil.ReadAppConfig("CmptId");
                        Global.CMPT_Name = ConfigUtil.ReadAppConfig("CmptName");
                        string cmptTime = ConfigUtil.ReadAppConfig("CmptStart");
                        VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
                        vm_Login.InitCmptListFromConfig(Global.CMPT_ID, Global.CMPT_Name, cmptTime);
                    }
                }
                catch (Exception err)
                {
                    LogUtil.writeErrorLog("workselectpage.init:" + err.Message);
                    Console.WriteLine(err.Message);
                } 
            }
            else
            {
                try
                {
                    if (Global.isFromUserLoginTag)
                    {

                        // Fetching runs on a background thread so the page stays responsive. The
                        // thread posts "OK" when it is done.
                        Thread ThreadGetCmptList = new Thread(new ThreadStart(this.ThreadGetCmptList));

                        ThreadGetCmptList.IsBackground = true;

                        ThreadGetCmptList.Start();
                    }
                }
                catch (Exception err)
                {
                    Console.WriteLine(err.Message);
                } 
            }

            if (Global.IsPrintTmpFlg)
            {
                ChkBox_IsPrintTmpFlg.IsChecked = true;
            }
            else
            {
                ChkBox_IsPrintTmpFlg.IsChecked = false;
            }

            if (Global.IsAutoSave)
            {
                ChkBox_IsAutoSaveFlg.IsChecked = true;
            }
            else
            {
                ChkBox_IsAutoSaveFlg.IsChecked = false;
            }

            Global.isFromUserLoginTag = false;
        }

        /// <summary>
        /// 加载賽事列表
        /// </summary>
        private void BTN_GetCmptList_Click(object sender, RoutedEventArgs e)
        {
            VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
            vm_Login.Message = "处理中，请稍等。。。";
            // Post queues UpdateStatus even though this code is already on the UI thread, so the
            // label changes after the click handler returns.
            this._syncContext.Post(new SendOrPostCallback(this.UpdateStatus), vm_Login.Message);

            Thread ThreadGetCmptList = new System.Threading.Thread(this.ThreadGetCmptList);

            ThreadGetCmptList.IsBackground = true;

            ThreadGetCmptList.Start();
        }

        private void UpdateStatus(object status)
        {
            Message.Content = status.ToString();
            // Only the "OK" posted by ThreadGetCmptList clears the text. This happens after a
            // one-second pause on the UI thread, and both the view model message and the label are
            // emptied.
            if ("OK".Equals(status.ToString()))
            {
                System.Threading.Thread.Sleep(1000);
                VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
                vm_Login.Message = "";
                Message.Content = "";
            }

        }

        /// <summary>
        /// Runs on a worker thread. It posts "OK" only after CmptListSearchMethod returns.
        /// </summary>
        private void ThreadGetCmptList()
        {
            VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
            vm_Login.CmptListSearchMethod();

            this._syncContext.Post(new SendOrPostCallback(this.UpdateStatus), "OK");
        }

        /// <summary>
        /// 賽事下拉列表選擇结束事件
        /// </summary>
        private void CBX_CMPTLIST_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
                vm_Login.CMPTSelectionChanged();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }

        private void CBX_WORKLIST_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();
                vm_Login.WORKSelectionChanged();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Uses a Windows Forms dialog. Only OK ends the process, with exit code 0. Any other
            // choice leaves the page as it was.
            System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("确定要退出吗？","对话框标题",System.Windows.Forms.MessageBoxButtons.OKCancel,System.Windows.Forms.MessageBoxIcon.Question);
            if (dr != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            System.Environment.Exit(0);
        }

        /// <summary>
        /// 選擇赛事和进站分道按钮
        /// </summary>
        private void BTN_Enter_Click(object sender, RoutedEventArgs e)
        {
            VM_InfoSetting vm_Login = VM_InfoSetting.GetInstance();

            // All three selections must be made before anything is saved or the page advances.
            if (vm_Login.SelectedCmpt == null || vm_Login.SelectedWork == null || vm_Login.SelectedWorkChannel == null)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Global.MSG_CONT_MUSTSELECT, "赛事,工作项或通道"));
                return;
            }

            // For example, work name "A" with channel 3 gives "(工作项:A,通道:3)", which is appended to
            // the competition name in the main window title.
            String workInfo = "(工作项:" + vm_Login.SelectedWork.WorkName + ",通道:" + vm_Login.SelectedWorkChannel.WorkChannelId + ")";

            vm_Login.CmptID = vm_Login.SelectedCmpt.CmptId;

            Global.CMPT_Name = vm_Login.SelectedCmpt.CmptName;
            Global.CMPT_ID = vm_Login.SelectedCmpt.CmptId;
            Global.WORK_ID = vm_Login.SelectedWork.WorkId;

            Global.MainWindowVM.CMPTTitle = Global.CMPT_Name + workInfo;

            // These keys, along with CmptStart, are what init reads back when the list is rebuilt
            // from config.
            ConfigUtil.SaveDataIntoAppConfig("CmptId", Global.CMPT_ID);
            ConfigUtil.SaveDataIntoAppConfig("CmptName", Global.CMPT_Name);

            // If the time conversion fails, the error is only written to the console. The ids
            // saved above remain saved, and the method carries on.
            try
            {
                ConfigUtil.SaveDataIntoAppConfig("CmptEndTime", ConfigUtil.ConvertDateTimeInt(vm_Login.SelectedCmpt.CmptEndTime).ToString());
                ConfigUtil.SaveDataIntoAppConfig("CmptStart", ConfigUtil.ConvertDateTimeInt(vm_Login.SelectedCmpt.CmptBeginTime).ToString());
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }

            // The database is prepared before the work info for the chosen competition and work
            // item is loaded.
            DBHandler.PrepareDB();
            JsonToObject.getWorkInfoList(vm_Login.CmptID, vm_Login.SelectedWork.WorkId);

            Global.IsPrintTmpFlg = ChkBox_IsPrintTmpFlg.IsChecked.Value;

            ConfigUtil.SaveDataIntoAppConfig("IsPrintTmp", Global.IsPrintTmpFlg ? "1":"0");

            // A template is built and stored in Global.Template only when printing is checked,
            // using the global page size and orientation.
            if (Global.IsPrintTmpFlg)
            {
                VM_Template vm_Template = new VM_Template();
                vm_Template.LoadLocalFieldSettingInfo();
                vm_Template.SelectedPageOrientation = Global.PageOrientation;
                vm_Template.SelectedPageSize = Global.Pagesize;
                vm_Template.SetTemplateImage(Global.Pagesize, Global.PageOrientation);

                Global.Template = vm_Template;
            }

            Global.IsAutoSave = ChkBox_IsAutoSaveFlg.IsChecked.Value;

            ConfigUtil.SaveDataIntoAppConfig("AutoSaveFlg", Global.IsAutoSave ? "1" : "0");

            if (Global.IsReadLocalFlg)
            {
                //existCmpt本地是否有数据未上传的比赛,如果赛事在现在选择的赛事里就列入本地不校验的数据
                String existCmpt = string.IsNullOrEmpty(Global.ExistNotUp) ? "" : Global.ExistNotUp;
                // ExistNotUp is a comma-separated id list, and Split makes the match exact, so "1"
                // does not match "11". For example, "5,7" plus id 9 becomes "5,7,9", and an empty
                // value becomes "9".
                if (!existCmpt.Split(',').Contains(Global.CMPT_ID))
                {
                    string v = string.IsNullOrEmpty(Global.ExistNotUp) ? "" : Global.ExistNotUp + ",";
                    v += Global.CMPT_ID;
                    Global.ExistNotUp = v;

                    ConfigUtil.SaveDataIntoAppConfig("ExistNotUp", Global.ExistNotUp);
                }
            }

            try
            {
                // The identity card tag tells the page's subscriber which step to show next.
                changeNextTag(Global.CONST_TAG_IDENTITYCARD);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }
        /// <summary>
        /// Raised by the enter button to move on. Its delegate type is declared on UserLoginPage.
        /// </summary>
        public event UserLoginPage.ChangeNextTag changeNextTag;
    }
}
