/*
 * Builds the main window: the constructor loads saved settings into Global, fixes the columns of
 * the shared certificate print table, creates and binds the shared MainWindowsVM, and shows the
 * login page. ChangeNextTag handles all navigation. The login and work-select pages call it
 * through their changeNextTag events, and the nav buttons call it with their Tag text. It creates
 * each page once, calls the page's init on every visit and shows the page in MainFrame. The
 * version text opens a dialog only when MainWindowsVM.NewVers holds text.
 */
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenviNia.Model;
using RenviNia.Util;
using RenviNia.View;
using RenviNia.ViewModel;

namespace RenviNia
{
    /// <summary>
    /// 主画面：读取设定，显示各页面并按页面标识切换
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each page is created on its first visit and then reused, so later visits get the same
        /// instance; only the login page is created in the constructor.
        /// </summary>
        private UserLoginPage userLoginPage;
        private WorkSelectPage workSelectPage;
        private IdentityCardPage identityCardPage;
        private EnrollSearchPage enrollSearchPage;
        private CountPage countPage;

        public MainWindow()
        {
            // 模板文件声明为 gb2312
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // This must run before the button visibility below is set, because that step reads
            // Global.IsCanRepresent, which is set here.
            LoadAppConfig();

            // 打印数据表的列：与 VM_Template.printTemplate 及 CountPage.printTest 的值顺序一致
            foreach (string column in new string[] { "roadId", "roadName", "teamId", "enrollId", "name", "markNo", "gender",
                "mobileNum", "country", "idCardNo", "deviceId", "gpsId", "clothesSize", "remark", "remark1", "remark2",
                "remark3", "remark4", "remark5", "remark6", "remark7", "remark8", "photoUrl", "photoSUrl", "picUrl" })
            {
                // Each name becomes a column. DataColumnCollection.Add throws
                // DuplicateNameException for a name already present, so the list must hold no
                // repeats and the loop must not run twice on the same table.
                Global.CertificationDataTable.Columns.Add(column);
            }

            Global.MainWindowVM = new MainWindowsVM();
            Global.MainWindowVM.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            InitializeComponent();
            this.DataContext = Global.MainWindowVM;
            // 代领的设定在下次启动时生效
            BTN_Represent.Visibility = Global.IsCanRepresent ? Visibility.Visible : Visibility.Collapsed;
            JsonToObject.getNewVersionUrl();

            userLoginPage = new UserLoginPage();
            userLoginPage.changeNextTag += ChangeNextTag;
            MainFrame.Navigate(userLoginPage);
        }

        /// <summary>
        /// 读取各页面用 ConfigUtil.SaveDataIntoAppConfig 保存的设定
        /// </summary>
        private void LoadAppConfig()
        {
            // Each flag is true only when the stored text is exactly "1"; any other text, or none,
            // gives false. ExistNotUp keeps the raw text.
            Global.ExistNotUp = ConfigUtil.ReadAppConfig("ExistNotUp");
            Global.IsPrintTmpFlg = ConfigUtil.ReadAppConfig("IsPrintTmp") == "1";
            Global.IsAutoSave = ConfigUtil.ReadAppConfig("AutoSaveFlg") == "1";
            Global.IsCanRepresent = ConfigUtil.ReadAppConfig("IsCanRepresent") == "1";

            string timerUrl = ConfigUtil.ReadAppConfig("TimerUrl");
            // A missing or empty TimerUrl or LoginUrl leaves the value that Global already held.
            if (!string.IsNullOrEmpty(timerUrl))
            {
                Global.TIMER_URL = timerUrl;
            }
            string loginUrl = ConfigUtil.ReadAppConfig("LoginUrl");
            if (!string.IsNullOrEmpty(loginUrl))
            {
                Global.LOGIN_URL = loginUrl;
            }
        }

        /// <summary>
        /// 切换到页面标识对应的页面
        /// </summary>
        private void ChangeNextTag(string tag)
        {
            // This is set for every tag, even one that matches no branch below; such a tag changes
            // ACTIVE_TAG but leaves the current page on screen.
            Global.ACTIVE_TAG = tag;
            if (tag == Global.CONST_TAG_WORKSEL)
            {
                if (workSelectPage == null)
                {
                    workSelectPage = new WorkSelectPage();
                    workSelectPage.changeNextTag += ChangeNextTag;
                }
                workSelectPage.init();
                MainFrame.Navigate(workSelectPage);
                NavPanel.Visibility = Visibility.Collapsed;
            }
            else if (tag == Global.CONST_TAG_IDENTITYCARD || tag == Global.CONST_TAG_MARKNO || tag == Global.CONST_TAG_REPRESENT)
            {
                // The three tags share one page instance, so ACTIVE_TAG is the only value set here
                // that differs between them.
                if (identityCardPage == null)
                {
                    identityCardPage = new IdentityCardPage();
                }
                identityCardPage.init();
                MainFrame.Navigate(identityCardPage);
                // 工作项选择完成后才能使用各页面
                NavPanel.Visibility = Visibility.Visible;
            }
            else if (tag == Global.CONST_TAG_ENROLLSEARCH)
            {
                if (enrollSearchPage == null)
                {
                    enrollSearchPage = new EnrollSearchPage();
                }
                enrollSearchPage.init();
                MainFrame.Navigate(enrollSearchPage);
            }
            else if (tag == Global.CONST_TAG_COUNT)
            {
                if (countPage == null)
                {
                    countPage = new CountPage();
                }
                countPage.init();
                MainFrame.Navigate(countPage);
            }
        }

        private void BTN_Nav_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag is the page tag. A Tag that is not a string throws
            // InvalidCastException, and a null Tag matches no branch.
            ChangeNextTag((string)((Button)sender).Tag);
        }

        private void Version_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (string.IsNullOrEmpty(Global.MainWindowVM.NewVers))
            {
                return;
            }
            VersionPage versionPage = new VersionPage();
            versionPage.setLBLMessage(Global.MainWindowVM.NewVers, Global.MainWindowVM.NewVersionUrl);
            versionPage.ShowDialog();
        }
    }
}
