/*
 * Drives the login page, which offers password login and verification-code login plus an optional
 * local-data mode, and raises changeNextTag once the entered data checks out. Requesting a code
 * starts two threads: one counts the code button down through the view model, the other asks for
 * the code and writes the reply into LoginMessage. The chosen mode lives in the Global flags
 * IsReadLocalFlg and IsUserPwdLogin, which the checkbox and switch handlers write and the login
 * click reads, so which branch a login takes depends on the handlers that ran before it. A
 * successful local-mode login prepares and loads the database before handing over.
 */
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;

namespace RenviNia.View
{
    /// <summary>
    /// UserLoginPage.xaml 的交互逻辑
    /// </summary>
    public partial class UserLoginPage : Page
    {
        /// <summary>
        /// The countdown in ThreadVerificationCd stops early while this is true; each code request
        /// resets it to false before starting its threads.
        /// </summary>
        private bool getResultFlg = false;
        public UserLoginPage()
        {            
            InitializeComponent();
            // The page and both worker threads call GetInstance and work on the view model it
            // returns, so values set here are the ones the threads read.
            VM_InfoSetting viewModel =VM_InfoSetting.GetInstance();
            this.DataContext = viewModel;

            // In local-read mode the local checkbox and its label are made visible; otherwise they
            // keep the visibility set in XAML.
            if (Global.IsReadLocalFlg)
            {
                viewModel.IsLocalFlg = true;
                this.ChkBox_IsLocalFlg.Visibility = Visibility.Visible;
                this.Lbl_IsLocalFlg.Visibility = Visibility.Visible;
            }
            else {
                viewModel.IsLocalFlg = false;
            }

            // ShowDialog blocks, so the upload dialog runs to its end while the page is still
            // being constructed.
            if (!string.IsNullOrEmpty(Global.ExistNotUp))
            {
                UploadPage window = new UploadPage();
                window.initShowMsg("有多场赛事未上传,是否上传数据？", -1);
                window.ShowDialog();
            }
        }

        private void BTN_VerificationCd_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(UserPhone.Text))
            {
                string message = string.Format(Global.MSG_CONT_MUST, Global.TXT_NAME_PHONE);
                MessageBox.Show(message);
                return;
            }
            if (!ConfigUtil.checkPhone(UserPhone.Text))
            {
                string message = string.Format(Global.MSG_CONT_ERROR, Global.TXT_NAME_PHONE);
                MessageBox.Show(message);
                return;
            }
                        
            // The get-code button is hidden so it cannot be pressed again during the countdown;
            // ThreadVerificationCd shows it again when it ends.
            VM_InfoSetting viewModel = VM_InfoSetting.GetInstance();
            viewModel.LoginMessage = Global.MSG_CONT_RUNNING;
            viewModel.BTN_GetCdShow = false;
            getResultFlg = false;
            Thread th = new Thread(new ThreadStart(ThreadVerificationCd));
            th.Start();

            Thread th2 = new Thread(new ThreadStart(ThreadVerificationCd_send));
            th2.Start();
        }
        /// <summary>
        /// Counts in milliseconds: remainTime starts at 60 * 1000 = 60000 and drops by 1000 each
        /// second, so the text shows 60, 59, down to 1 (remainTime / intervalTime). The button text
        /// and visibility are restored after the try, so this also happens when the loop throws.
        /// </summary>
        private void ThreadVerificationCd()
        {
            VM_InfoSetting viewModel = VM_InfoSetting.GetInstance();
            int intervalTime = 1000;
            int remainTime = 60 * intervalTime;     //初始剩余时间
            try
            {
                while (remainTime > 0 && getResultFlg == false)
                {
                    viewModel.BTN_GetCdTxt = string.Format(Global.BTN_NAME_GETCD_TIME, remainTime / intervalTime);
                    Console.WriteLine(viewModel.BTN_GetCdTxt);
                    System.Threading.Thread.Sleep(intervalTime);
                    remainTime = remainTime - intervalTime;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                RenviNia.Util.LogUtil.writeExceptionLog(ex);
            }

            viewModel.BTN_GetCdTxt = Global.BTN_NAME_GETCD;
            viewModel.BTN_GetCdShow = true;
        }
        /// <summary>
        /// Sends the phone, user name and VerificationCd values held by the view model, not the
        /// text boxes, and shows whatever text comes back as LoginMessage while the countdown runs
        /// on the other thread.
        /// </summary>
        private void ThreadVerificationCd_send()
        {
            VM_InfoSetting viewModel = VM_InfoSetting.GetInstance();
            string info = JsonToObject.getVerificationCd(viewModel.UserPhone, viewModel.UserName, viewModel.VerificationCd);
            viewModel.LoginMessage = info;
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the whole process, not only this page.
            Environment.Exit(0);
        }
        private void BTN_Login_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Global.ExistNotUp))
            {
                // ExistNotUp is a comma-separated id list: "12,15" gives two ids, shows the upload
                // dialog and stops the login, while "12" alone lets the login go on.
                string[] notUpCmptIds = Global.ExistNotUp.Split(',');
                if(notUpCmptIds.Length >= 2)
                {
                    UploadPage window = new UploadPage();
                    window.initShowMsg("有多场赛事数据未上传,是否上传？", -1);
                    window.ShowDialog();
                    return; 
                }
              
            }

            if (string.IsNullOrEmpty(UserPhone.Text) )
            {
                MessageBox.Show("用户名/手机必须填写！");
                UserPhone.Focus();
                return;
            }
            string msg = "";
            // The checkbox state is written back to Global.IsReadLocalFlg so the database loading
            // below follows the mode chosen on screen.
            Global.IsReadLocalFlg = ChkBox_IsLocalFlg.IsChecked.Value;
            // Local mode always uses a code; otherwise the code path is taken unless password
            // login is selected.
            if (Global.IsReadLocalFlg == true || Global.IsUserPwdLogin == false)
            {
                if (string.IsNullOrEmpty(InputVerificationCd.Text) )
                {
                    InputVerificationCd.Focus();
                    MessageBox.Show("验证码必须填写！");
                    return;
                }
                if (Global.IsReadLocalFlg == true)
                {
                    // Local mode takes the competition id and name from the app config and checks
                    // the code through ConfigUtil.
                    Global.CMPT_ID = ConfigUtil.ReadAppConfig("CmptId");
                    Global.CMPT_Name = ConfigUtil.ReadAppConfig("CmptName");

                    bool isLogin = ConfigUtil.checkVerificationCd(InputVerificationCd.Text);
                    if (!isLogin)
                    {
                        MessageBox.Show("验证码输入错误！");
                        return;
                    }
                }
                else
                {
                    // An empty returned string means the code was accepted; any other text is
                    // shown as the error.
                    string cmptMsg = ConfigUtil.getCmptByVerificationCd(UserPhone.Text, InputVerificationCd.Text);
                    if (cmptMsg != "")
                    {
                        MessageBox.Show(cmptMsg);
                        return;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(VerificationCd.Password))
                {
                    VerificationCd.Focus();
                    MessageBox.Show("登录密码必须填写！");
                    return;
                }
                 // ValidateUser returns an empty string on success and an error text otherwise; on
                 // the code paths msg stays empty, so passing those checks reaches the success
                 // branch.
                 msg = JsonToObject.ValidateUser(UserPhone.Text, VerificationCd.Password);
            }

            if (string.IsNullOrEmpty(msg))
            {
                if (Global.IsReadLocalFlg == true)
                {
                    // PrepareDB runs before LoadDBData, and only in local mode.
                    DBHandler.PrepareDB();
                    DBHandler.LoadDBData();
                }         
                VM_InfoSetting viewModel = VM_InfoSetting.GetInstance();
                viewModel.VerificationCdService = "1111";

                viewModel.BagUserId = "2";
                // These values are set before changeNextTag is raised, so its handler already sees
                // them.
                Global.isFromUserLoginTag = true;

                changeNextTag(Global.CONST_TAG_WORKSEL);
            }
            else
            {
                MessageBox.Show(msg);
                UserPhone.Focus();
            }
        }

        /// <summary>
        /// The page's host subscribes to changeNextTag; the tag names the page to show next,
        /// CONST_TAG_WORKSEL after a login.
        /// </summary>
        public delegate void ChangeNextTag(string tag);
        public event ChangeNextTag changeNextTag;

        /// <summary>
        /// Checking local mode forces code login: the password is cleared and hidden, the labels
        /// switch to the code wording and IsUserPwdLogin becomes false.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            VerificationCd.Password = "";
            VerificationCd.Visibility = Visibility.Hidden;
            InputVerificationCd.Visibility = Visibility.Visible;
            Global.IsReadLocalFlg = true;

            this.LblUserPhone.Content = "操作者/手机：";
            this.LblCd.Content = "验证码：";
            this.BTN_ChgLoginType.Content = "-＞切换成密码登录";
            Global.IsUserPwdLogin = false;
        }

        /// <summary>
        /// Unchecking shows the password box again but leaves the labels and IsUserPwdLogin as they
        /// were.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            VerificationCd.Password = "";
            VerificationCd.Visibility = Visibility.Visible;
            InputVerificationCd.Visibility = Visibility.Hidden;
            Global.IsReadLocalFlg = false;
        }

        /// <summary>
        /// Toggles on IsUserPwdLogin; both branches clear both inputs and uncheck the local
        /// checkbox, which is shown only in code mode.
        /// </summary>
        private void BTN_ChgLoginType_Click(object sender, RoutedEventArgs e)
        {
            if (Global.IsUserPwdLogin == true)
            {
                VerificationCd.Password = "";
                InputVerificationCd.Text = "";
                VerificationCd.Visibility = Visibility.Hidden;
                InputVerificationCd.Visibility = Visibility.Visible;

                this.LblUserPhone.Content = "操作者/手机：";
                this.LblCd.Content = "验证码：";
                this.BTN_ChgLoginType.Content = "-＞切换成密码登录";
                Global.IsUserPwdLogin = false;

                this.ChkBox_IsLocalFlg.IsChecked = false;
                this.ChkBox_IsLocalFlg.Visibility = Visibility.Visible;
                this.Lbl_IsLocalFlg.Visibility = Visibility.Visible;
            }
            else
            {
                VerificationCd.Password = "";
                InputVerificationCd.Text = "";
                VerificationCd.Visibility = Visibility.Visible;
                InputVerificationCd.Visibility = Visibility.Hidden;
         
                this.LblUserPhone.Content = "用户名/手机：";
                this.LblCd.Content = "登录密码：";
                this.BTN_ChgLoginType.Content = "-＞切换成验证码登录";
                Global.IsUserPwdLogin = true;

                this.ChkBox_IsLocalFlg.IsChecked = false;
                this.ChkBox_IsLocalFlg.Visibility = Visibility.Hidden;
                this.Lbl_IsLocalFlg.Visibility = Visibility.Hidden;
            }
       }

    }
}
