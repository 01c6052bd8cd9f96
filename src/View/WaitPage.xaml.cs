/*
 * A dialog that runs one background job: downloading competition data into the local database,
 * uploading pending claims in batches, or showing a message and closing after a delay. The
 * constructor captures the current SynchronizationContext, and the worker threads reach the window
 * only through _syncContext.Post, which runs UpdateMessageStatus or CloseWindow on the captured
 * context. The window must therefore be built on the UI thread before an init method starts a
 * worker. Exit ends the process after a confirmation; Cancel closes the dialog with DialogResult
 * false.
 */
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using LitJson;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RenviNia.View
{
    /// <summary>
    /// WaitPage.xaml 的交互逻辑
    /// </summary>
    public partial class WaitPage : Window
    {
        public WaitPage()
        {
            // Captured before any worker starts; only on the UI thread is Current the context that
            // can touch the window's controls.
            _syncContext = SynchronizationContext.Current;	//取得SynchronizationContext
            InitializeComponent();

            this.DataContext = VM_InfoSetting.GetInstance();
            this.BTN_Exit.Focus();
        }
        /// <summary>
        /// During a download Exit is offered and Cancel stays hidden until the finish message;
        /// background threads do not keep the process alive.
        /// </summary>
        public void initDownload()
        {
            BTN_Exit.Visibility = Visibility.Visible;
            this.BTN_Cancel.Visibility = Visibility.Hidden;
            Thread th = new Thread(new ThreadStart(ThreadDownloadInfo));
            th.IsBackground = true;
            th.Start();
        }
        /// <summary>
        /// Both buttons stay hidden until the first status post shows Cancel.
        /// </summary>
        public void initUpload()
        {
            BTN_Exit.Visibility = Visibility.Hidden;
            this.BTN_Cancel.Visibility = Visibility.Hidden;
            Thread th = new Thread(new ThreadStart(ThreadUploadInfo));
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Milliseconds ThreadShowMsg waits before closing the window; 1000 unless initShowMsg sets
        /// it.
        /// </summary>
        private int _waitTime = 1000;
        public int WaitTime
        {
            get { return _waitTime; }
            set { this._waitTime = value; }
        }
        /// <summary>
        /// The close delay is the waitTime argument, kept in WaitTime.
        /// </summary>
        public void initShowMsg(string msg, int waitTime)
        {
            this.WaitTime = waitTime;
            this.LBL_Message.Text = msg;
            BTN_Exit.Visibility = Visibility.Hidden;
            this.BTN_Cancel.Visibility = Visibility.Hidden;
            Thread th = new Thread(new ThreadStart(ThreadShowMsg));
            th.Start();
        }

        #region	用SynchronizationContext实现线程间通讯
        private SynchronizationContext _syncContext = null;
        /// <summary>
        /// Runs on the UI thread through Post; each status swaps Exit for Cancel so the user can
        /// close the window once the work reports.
        /// </summary>
        private void UpdateMessageStatus(object status)
        {
            BTN_Exit.Visibility = Visibility.Hidden;
            this.BTN_Cancel.Visibility = Visibility.Visible;
            this.LBL_Message.Text = (string)status;
        }
        private void CloseWindow(object status)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns false to its
            // caller.
            this.DialogResult = false;
        }
        #endregion

        private void BTN_Exit_Click(object sender, RoutedEventArgs e)
        {
            // Only OK goes on to end the process; any other answer returns to the window.
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("确定要退出整个软件吗？", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Environment.Exit(0);
        }

        /// <summary>
        /// getWorkInfoList overwrites viewModel.WorkDetail for every work, so the current detail
        /// and selection are saved first and put back after the loop.
        /// </summary>
        private void ThreadDownloadInfo()
        {
            VM_InfoSetting viewModel = VM_InfoSetting.GetInstance();
            VM_WorkDetail workDetail = viewModel.WorkDetail;//当前比赛
            VM_WORKInfo workInfo = viewModel.SelectedWork;//当前比赛

            // Each DBHandler insert reads Global or view-model state right after the matching
            // JsonToObject call, so the pairs must stay in this order.
            JsonToObject.getPersonList();
            DBHandler.InsertMemberData2DB(Global.MemberInfo);

            JsonToObject.getWorkChannelListData(viewModel.CmptID);
            DBHandler.InsertWorkList2DB(viewModel.WorkList);
            foreach (VM_WORKInfo work in viewModel.WorkList)
            {
                JsonToObject.getWorkInfoList(viewModel.CmptID, work.WorkId);
                DBHandler.InsertWorkDetail2DB(work.WorkId, viewModel.WorkDetail);
            }

            viewModel.WorkDetail = workDetail;//当前比赛
            viewModel.SelectedWork = workInfo;//当前比赛
        
            //通知界面更新
            _syncContext.Post(UpdateMessageStatus, "下载数据完成！");
        }

        /// <summary>
        /// Uploads batch after batch. The loop ends when no rows remain, when a batch took the
        /// last rows or sent none of its rows, or when five posts have failed.
        /// </summary>
        private void ThreadUploadInfo()
        {
            // failCount is declared outside the loop and kept across batches, so five failed posts
            // in total end the upload, not five per batch.
            int failCount = 0;
            while (true)
            {
                int totalCount = 0;
                // totalCount receives the number of all pending rows; dt holds only this batch.
                DataTable dt = DBHandler.selectNeedUploadClaim200(out totalCount,true);
                int needUpCount = dt.Rows.Count;
                if(needUpCount == 0)
                {
                    //通知界面更新
                     _syncContext.Post(UpdateMessageStatus, "没有需要上传的数据！");
                     return;
                }
                List<string> needClaimIdList = new List<string>();
                List<string> needStatusList = new List<string>();
                // With 450 pending and a batch of 200, 250 remain; the clamp gives 0 when the
                // batch already holds every pending row.
                int needRemainCount = (totalCount - needUpCount) > 0 ? (totalCount - needUpCount) : 0;
                int okCount = 0;
                try
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        //失败5次，代表网络不通
                        if (failCount >= 5)
                        {
                            _syncContext.Post(UpdateMessageStatus, "无法上传，请检查网络...");
                            return;
                        }

                        string clientStatus = "OK";
                        string claim_id = row["claim_id"].ToString();
                        string json_paramStr_toApi = row["claim_param"].ToString();
                        string url_toApi = row["claim_url"].ToString();
                        // URLs without an itemId parameter get one from the row's roadId.
                        if (url_toApi.Contains("itemId") == false)
                        {
                            url_toApi = url_toApi + "&itemId=" + row["roadId"].ToString();
                        }
                        //excute update opertion
                        string jsonRetStr = HttpClass.Post(json_paramStr_toApi, url_toApi);
                        // An empty reply adds nothing to the lists, so that row's status is not
                        // updated and it stays pending.
                        if (string.IsNullOrEmpty(jsonRetStr))
                        {
                            failCount = failCount + 1;
                            continue;
                        }
                        else
                        {
                            JsonData responseJson = LitJson.JsonMapper.ToObject(jsonRetStr);
                            JsonData jd = responseJson["status"];
                            // Status "0" counts as OK; any other status is stored as NG, and both
                            // are recorded.
                            if (jd.ToString() == "0")
                            {
                                okCount = okCount + 1;
                            }
                            else
                            {
                                clientStatus = "NG";
                            }
                            needClaimIdList.Add(claim_id);
                            needStatusList.Add(clientStatus);
                        }
                    }
                }
                catch (Exception ex)
                {
                    RenviNia.Util.LogUtil.writeErrorLog("ThreadUploadInfo：" + ex.Message);
                }
                finally
                {
                    // All results of the batch are written in a single call, also those answered
                    // before an exception or an early return.
                    DBHandler.updateClaimStatusBatch(needClaimIdList, needStatusList);
                }
                // Counts NG rows and unsent rows alike: a batch of 200 with 190 OK reports 10
                // failed.
                int okCountFail = needUpCount-okCount;
                //通知界面更新
                _syncContext.Post(UpdateMessageStatus, "上传" + needUpCount + ",失败" + okCountFail + "条," + "余" + needRemainCount + "条！");
                // Rows not marked OK come first again in the next query, so a batch with no OK row
                // would come back unchanged. After the batch that took the last rows, its summary
                // stays shown.
                if (needRemainCount == 0 || okCount == 0)
                {
                    return;
                }
            }

        }
        private void ThreadShowMsg()
        {
            // A WaitTime of -1 equals Timeout.Infinite, so the thread never wakes and the window
            // does not close itself.
            Thread.Sleep(this.WaitTime);
            //通知界面更新
            _syncContext.Post(CloseWindow, "");
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog and returns false to the caller of ShowDialog.
            this.DialogResult = false;
        }
    }
}
