/*
 * A dialog that uploads queued claim records kept in temporary database files, or closes itself
 * after a timed message. Global.ExistNotUp holds a comma-separated list of file names.
 * ThreadUploadInfo runs on a background thread, opens each file in turn and posts every pending
 * row over HTTP. It writes back an OK or NG status per answered row. The names of files not fully
 * answered are saved into Global and the app config, and the dialog is then closed through the UI
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using LitJson;

namespace RenviNia.View
{
    public partial class UploadPage
    {
        private SynchronizationContext _syncContext;

        /// <summary>
        /// Delay in milliseconds used by ThreadShowMsg before it closes the dialog.
        /// </summary>
        private int _waitTime = 1000;

        public UploadPage()
        {
            _syncContext = SynchronizationContext.Current;
            InitializeComponent();
            this.DataContext = VM_InfoSetting.GetInstance();
            BTN_Upload.Focus();
        }

        public int WaitTime
        {
            get { return _waitTime; }
            set { _waitTime = value; }
        }

        public void initShowMsg(string msg, int waitTime)
        {
            LBL_Message.Text = msg;
            BTN_Upload.Visibility = Visibility.Visible;
            BTN_Cancel.Visibility = Visibility.Visible;
            // A zero or negative wait starts no timer, so the dialog stays open until a button is
            // used.
            if (waitTime > 0)
            {
                WaitTime = waitTime;
                Thread thread = new Thread(new ThreadStart(ThreadShowMsg));
                thread.Start();
            }
        }

        private void UpdateMessageStatus(object status)
        {
            LBL_Message.Text = status.ToString();
        }

        private void UpdateMessageStatusAndShowBtn(object status)
        {
            LBL_Message.Text = status.ToString();
            BTN_Upload.Visibility = Visibility.Visible;
            BTN_Cancel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The argument is ignored. Worker threads post this method because DialogResult has to be
        /// set on the UI thread.
        /// </summary>
        private void CloseWindow(object status)
        {
            DialogResult = false;
        }

        private void ThreadUploadInfo()
        {
            List<string> pendingFiles = new List<string>();
            string remaining = "";
            // Shared across all files. Once five empty responses have occurred, every later file
            // breaks out before its first row and stays pending.
            int failCount = 0;

            if (!string.IsNullOrEmpty(Global.ExistNotUp))
            {
                string[] fileNames = Global.ExistNotUp.Split(new char[] { ',' });
                foreach (string fileName in fileNames)
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        continue;
                    }
                    // A file is added first and removed only after its pass ends without an
                    // exception and with every row answered. Any other file stays in the list for
                    // the next upload.
                    pendingFiles.Add(fileName);
                    List<string> claimIds = new List<string>();
                    List<string> claimStatuses = new List<string>();
                    try
                    {
                        SqliteDBHelper.tmpConnectionClose();
                        // A false result skips the upload, and the file is then removed from the
                        // pending list as if it had finished.
                        if (DBHandler.PrepareDB_FromTmp(fileName))
                        {
                            DataTable claims = DBHandler.selectNeedUploadClaimFromTmpDB();
                            // A file with no rows left to upload is treated as done.
                            if (claims.Rows.Count == 0)
                            {
                                pendingFiles.Remove(fileName);
                                continue;
                            }

                            foreach (DataRow row in claims.Rows)
                            {
                                if (failCount >= 5)
                                {
                                    _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), "无法上传，请检查网络...");
                                    break;
                                }
                                string status = "OK";
                                string claimId = row["claim_id"].ToString();
                                string claimParam = row["claim_param"].ToString();
                                string claimUrl = row["claim_url"].ToString();
                                string response = HttpClass.Post(claimParam, claimUrl);
                                // An empty response counts as a failure, and its row gets no
                                // status in this pass.
                                if (string.IsNullOrEmpty(response))
                                {
                                    failCount++;
                                }
                                else
                                {
                                    JsonData json = JsonMapper.ToObject(response);
                                    // Any JSON status other than "0" marks the row NG. It still
                                    // counts as answered.
                                    if (json["status"].ToString() != "0")
                                    {
                                        status = "NG";
                                    }
                                    claimIds.Add(claimId);
                                    claimStatuses.Add(status);
                                }
                            }
                            DBHandler.updateClaimStatusBatchFromTmpDB(claimIds, claimStatuses);
                            // With 10 rows and 3 empty responses, 7 statuses are written, 7 < 10,
                            // and the file stays pending.
                            if (claimIds.Count < claims.Rows.Count)
                            {
                                continue;
                            }
                        }
                        pendingFiles.Remove(fileName);
                        LogUtil.writeErrorLog("ThreadUploadInfo-OK：" + fileName);
                    }
                    catch (Exception ex)
                    {
                        // The rows answered before the failure keep their status.
                        DBHandler.updateClaimStatusBatchFromTmpDB(claimIds, claimStatuses);
                        LogUtil.writeErrorLog("ThreadUploadInfo-ERR：" + ex.Message);
                    }
                }

                foreach (string fileName in pendingFiles)
                {
                    if (remaining != "")
                    {
                        remaining += ",";
                    }
                    remaining += fileName;
                }
            }

            // When ExistNotUp was empty, this clears both the global value and the saved config
            // value.
            Global.ExistNotUp = remaining;
            ConfigUtil.SaveDataIntoAppConfig("ExistNotUp", remaining);
            _syncContext.Post(new SendOrPostCallback(CloseWindow), "");
        }

        private void ThreadShowMsg()
        {
            Thread.Sleep(WaitTime);
            _syncContext.Post(new SendOrPostCallback(CloseWindow), "");
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BTN_Upload_Click(object sender, RoutedEventArgs e)
        {
            BTN_Upload.Visibility = Visibility.Hidden;
            BTN_Cancel.Visibility = Visibility.Hidden;
            _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), "正在处理，请稍后...(上传成功后将自动关闭)");
            Thread thread = new Thread(new ThreadStart(ThreadUploadInfo));
            // A background thread does not keep the process alive if the application exits during
            // an upload.
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
