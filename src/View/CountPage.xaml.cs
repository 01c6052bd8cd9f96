/*
 * Shows a claim-count summary page: the Count button queries today's and earlier claim counts per
 * item from DBHandler and draws them as a table of labels and lines on canvas1. It also opens the
 * upload and download wait dialogs. The print-test buttons first make sure a print template
 * exists, build a VM_Template into Global.Template, and then print or preview one sample row. The
 * checkboxes write their settings into Global, and the initFlg field keeps their message boxes
 * quiet until init has run once.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using System.Data;
using System.Windows.Media;
using System.Windows.Controls;
using RenviNia.Model;
using System.Windows.Forms;
using System.Windows.Media.TextFormatting;

using System.Xml;
using System.Runtime.InteropServices;
using RenviNia.ViewModel;
using RenviNia.Util;
using System.Threading;

namespace RenviNia.View
{
	/// <summary>
	/// CountPage.xaml 的交互逻辑
	/// </summary>
    public partial class CountPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// Captured on the thread that builds the page, before InitializeComponent runs.
        /// </summary>
        private SynchronizationContext _syncContext;

        public CountPage()
        {
            _syncContext = SynchronizationContext.Current;
            this.InitializeComponent();

            // The page binds to the shared VM_InfoSetting instance, the same one whose
            // SelectedWork supplies the WorkId for counting and template naming.
            this.DataContext = VM_InfoSetting.GetInstance();
        }

        /// <summary>
        /// Writes the status's ToString into the message label, so status must not be null.
        /// </summary>
        private void UpdateMessageStatus(object status)
        {
            LBL_Message.Content = status.ToString();
        }
        
        /// <summary>
        /// Sets button and checkbox visibility from the Global login and mode flags and mirrors the
        /// stored settings into the checkboxes. Setting IsChecked raises the Checked or Unchecked
        /// handlers below, which is why initFlg is cleared only at the end of this method.
        /// </summary>
        public void init()
        {
            // Local-read mode or a login without user and password hides download, the represent
            // option and both test buttons, while upload stays visible in both branches.
            if (Global.IsReadLocalFlg || !Global.IsUserPwdLogin)
            {
                this.BTN_UploadClaim.Visibility = System.Windows.Visibility.Visible;
                this.BTN_Download.Visibility = System.Windows.Visibility.Hidden;
                ChkBox_IsCanRepresent.Visibility = System.Windows.Visibility.Hidden;
                Lbl_IsCanRepresent.Visibility = System.Windows.Visibility.Hidden;
                BTN_PrintTest.Visibility = System.Windows.Visibility.Hidden;
                BTN_TmpImgTest.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.BTN_UploadClaim.Visibility = System.Windows.Visibility.Visible;
                this.BTN_Download.Visibility = System.Windows.Visibility.Visible;
                ChkBox_IsCanRepresent.Visibility = System.Windows.Visibility.Visible;
                Lbl_IsCanRepresent.Visibility = System.Windows.Visibility.Visible;
                // TmpImgTest is shown only when online with a password login and the print flag
                // on; otherwise this branch leaves its visibility unchanged.
                if (Global.IsPrintTmpFlg)
                {
                    BTN_TmpImgTest.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // Runs after the branch above and overrides it, so PrintTest visibility depends only
            // on IsPrintTmpFlg.
            if (Global.IsPrintTmpFlg)
            {
                BTN_PrintTest.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                BTN_PrintTest.Visibility = System.Windows.Visibility.Hidden;
            }

            if (Global.IsCanRepresent)
            {
                ChkBox_IsCanRepresent.IsChecked = true;
            }
            else
            {
                ChkBox_IsCanRepresent.IsChecked = false;
            }
            if (Global.IsCanOffLine)
            {
                ChkBox_IsCanOffLine.IsChecked = true;
            }
            else
            {
                ChkBox_IsCanOffLine.IsChecked = false;
            }
            // From here on, toggling a checkbox shows its confirmation message; on a later init
            // call, setting IsChecked to a different value will show it too.
            initFlg = false;
            // Clears any table drawn by an earlier count so the page starts empty.
            this.canvas1.Children.Clear();
        }
        /// <summary>
        /// Starts true, so checkbox events raised while the XAML loads and during the first init
        /// stay silent.
        /// </summary>
        bool initFlg = true;

        #region 按钮事件
        private void BTN_Count_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                // Both queries use the selected work's id; the true query gives each item's
                // participant count and today's claims, and the false query gives earlier claims
                // keyed by roadId.
                VM_InfoSetting config = VM_InfoSetting.GetInstance();
                DataTable dt = DBHandler.selectCountClaim(config.SelectedWork.WorkId,true);
                DataTable dtOld = DBHandler.selectCountClaim(config.SelectedWork.WorkId, false);

                // Each count redraws the whole table from scratch.
                this.canvas1.Children.Clear();
                // Rows span from left to width minus left, so the lines are inset by 40 on each
                // side of the canvas's current rendered width.
                double width = this.canvas1.ActualWidth;
                //画横线
                double top = 20;
                double left = 40;
                double leftCnt = 300;
                double leftLastCnt = 450;
                double leftTodayCnt = 600;
                double leftNoClaimCnt = 750;
                double fontSize = 18;
                double fontSizeHead = 22;
                AddControlLabel("项目名", top, left, fontSizeHead);
                AddControlLabel("人员数", top, leftCnt, fontSizeHead);
                AddControlLabel("往日领", top, leftLastCnt, fontSizeHead);
                AddControlLabel("今日领", top, leftTodayCnt, fontSizeHead);
                AddControlLabel("未领", top, leftNoClaimCnt, fontSizeHead);
                int lastCntSum = 0;
                int todayCntSum = 0;
                int noClaimCntSum = 0;
                int lineNumber = 0;
                
                // Each row moves top down 50, draws a separator (red above the first row, purple
                // otherwise), then moves down 2 so the labels sit just under it. After n rows top
                // is 20 + 52n.
                foreach (DataRow dr in dt.Rows)
                {
                    top += 50;
                    if (lineNumber == 0)
                    {
                        drawLine(left, top, width - left, top, colorRedLine);
                    }
                    else
                    {
                        drawLine(left, top, width - left, top, colorPurpleLine);
                    }

                    top += 2;
                    AddControlLabel(dr["roadName"].ToString(), top, left, fontSize);
                    // Assumes the cnt and claimCnt columns hold integer text; int.Parse throws
                    // otherwise and the catch below reports it.
                    int cntSingle = int.Parse(dr["cnt"].ToString());
                    int todayCntSingle = int.Parse(dr["claimCnt"].ToString());
                    int lastCntSingle = 0;
                    // Linear search for the same roadId among earlier claims; an item with no
                    // match keeps 0 for earlier claims.
                    foreach (DataRow dr2 in dtOld.Rows)
                    {
                        if (dr["roadId"].ToString() == dr2["roadId"].ToString())
                        {
                            lastCntSingle = int.Parse(dr2["claimCnt"].ToString());
                            break;
                        }
                    }
                    AddControlLabel(cntSingle.ToString(), top, leftCnt, fontSize);
                    AddControlLabel(lastCntSingle.ToString(), top, leftLastCnt, fontSize);
                    AddControlLabel(todayCntSingle.ToString(), top, leftTodayCnt, fontSize);
                    // Not collected is participants minus today minus earlier. For example, cnt
                    // 100, today 30 and earlier 50 give 20.
                    AddControlLabel((cntSingle - todayCntSingle - lastCntSingle).ToString(), top, leftNoClaimCnt, fontSize);

                    lastCntSum += lastCntSingle;
                    todayCntSum += todayCntSingle;
                    // This running sum adds the total participant count (cnt), not the
                    // not-collected figure. The footer therefore shows the grand total under the
                    // participant column, and the footer's not-collected value is derived from
                    // it.
                    noClaimCntSum += cntSingle;
                    lineNumber++;
                }

                // Footer line and totals sit one row step below the last row. With three rows top
                // becomes 20 + 156 + 50 = 226.
                top += 50;
                drawLine(left, top, width - left, top, colorRedLine);

                AddControlLabel(noClaimCntSum.ToString(), top, leftCnt, fontSize);
                AddControlLabel(lastCntSum.ToString(), top, leftLastCnt, fontSize);
                AddControlLabel(todayCntSum.ToString(), top, leftTodayCnt, fontSize);
                AddControlLabel((noClaimCntSum - todayCntSum - lastCntSum).ToString(), top, leftNoClaimCnt, fontSize);


                // In local-read mode it also reports how many claims are still waiting to be
                // uploaded, placed 100 below the footer in the today column.
                if (Global.IsReadLocalFlg)
                {
                    int isClaimingCnt = 0;
                    DBHandler.selectNeedUploadClaim200(out isClaimingCnt, false);
                    
                    top += 100;
                    AddControlLabel("未上传：" + isClaimingCnt, top, leftTodayCnt, fontSize);
                }
                // The canvas is enlarged only once content reaches 400. Seven rows give a footer
                // at 70 + 364 = 434 and a height of 534; smaller tables keep the existing height.
                if (top >= 400)
                {
                    this.canvas1.Height = top + 100;
                }
            }
            catch (Exception ex)
            {
                // Count errors are logged and shown, since a failed query leaves the canvas partly
                // drawn.
                LogUtil.writeErrorLog("BTN_Count_Click" + ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Places one label at absolute canvas coordinates; all table text goes through this
        /// helper.
        /// </summary>
        private void AddControlLabel(string ctrContent,double top,double left,double ftSize)
        {
            System.Windows.Controls.Label label = new System.Windows.Controls.Label();
            label.FontSize = ftSize;
            label.Content = ctrContent;
            System.Windows.Controls.Canvas.SetTop(label, top);
            System.Windows.Controls.Canvas.SetLeft(label, left);
            this.canvas1.Children.Add(label);
        }
        /// <summary>
        /// Adds a 1-pixel line in the given colour to canvas1; the count table uses it only for
        /// horizontal rules, with y1 equal to y2.
        /// </summary>
        private void drawLine(double x1, double y1, double x2, double y2, Color _color)
        {
            
            //划线
            Line line = new Line();
            line.Stroke = new SolidColorBrush(_color);
            line.StrokeThickness = 1;
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
            line.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            line.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.canvas1.Children.Add(line);
        }

        /// <summary>
        /// Red marks the first separator and the footer line, and purple marks the lines between
        /// item rows.
        /// </summary>
        private Color colorRedLine = (Color)ColorConverter.ConvertFromString("#ce3939");
        private Color colorPurpleLine = (Color)ColorConverter.ConvertFromString("#7B98BA");
        private Color colorGrayBgd = (Color)ColorConverter.ConvertFromString("#F1F5F6");
        private Color colorGrayLine = (Color)ColorConverter.ConvertFromString("#D3D5D4");

        /// <summary>
        /// The wait dialog runs the download modally, so this handler returns only after it closes.
        /// </summary>
        private void BTN_Download_Click(object sender, RoutedEventArgs e)
        {
            WaitPage page = new WaitPage();
            page.initDownload();
            page.ShowDialog();
        }

        private void BTN_UploadMember_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("此功能开发中！");
        }

        /// <summary>
        /// Same modal wait dialog, set up for uploading claim data instead of downloading.
        /// </summary>
        private void BTN_UploadClaim_Click(object sender, RoutedEventArgs e)
        {
            WaitPage page = new WaitPage();
            page.initUpload();
            page.ShowDialog();
        }
        /// <summary>
        /// Template preparation must come first because printTest prints through Global.Template,
        /// which createPrintTmp assigns.
        /// </summary>
        private void BTN_PrintTest_Click(object sender, RoutedEventArgs e)
        {
            createPrintTmp();
            printTest(false);
        }
        private void BTN_TmpImgTest_Click(object sender, RoutedEventArgs e)
        {
            createPrintTmp();
            printTest(true);
        }

        /// <summary>
        /// Template files are named from CMPT_ID and the selected WorkId, and both live in the
        /// TemplateImg folder under the current working directory.
        /// </summary>
        private void createPrintTmp()
        {
            try
            {
                VM_InfoSetting config = VM_InfoSetting.GetInstance();
                string tmpName = Global.CMPT_ID + "_" + config.SelectedWork.WorkId;

                String configFile = System.Environment.CurrentDirectory + @"\TemplateImg\" + tmpName + ".xml";
                String imageFile = System.Environment.CurrentDirectory + @"\TemplateImg\" + tmpName + ".jpg";

                // The prompt appears only when both the XML and the JPG are missing; if just one
                // exists, nothing is copied here.
                if (!System.IO.File.Exists(configFile) && !System.IO.File.Exists(imageFile))
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show("打印模板不存在，是否创建？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.OK)
                    {
                        if (!System.IO.File.Exists(configFile))
                        {
                            String source = System.Environment.CurrentDirectory + @"\Resources\9999.xml";
                            // The copied default XML is then edited so its BackgroundImage node
                            // names this template's own JPG file.
                            System.IO.File.Copy(source, configFile, true);

                            XmlDocument infoDoc = new XmlDocument();
                            infoDoc.Load(configFile);
                            XmlNode root = infoDoc.DocumentElement;
                            XmlNode imageNode = root.SelectSingleNode("BackgroundImage");
                            imageNode.InnerText = tmpName + ".jpg";
                            infoDoc.Save(configFile);
                        }
                        if (!System.IO.File.Exists(imageFile))
                        {
                            String source = System.Environment.CurrentDirectory + @"\Resources\9999.jpg";
                            System.IO.File.Copy(source, imageFile, true);
                        }
                    }
                }

                // A template is built from the local field settings and the global page size and
                // orientation, then stored globally for printing.
                VM_Template template = new VM_Template();
                template.LoadLocalFieldSettingInfo();
                template.SelectedPageOrientation = Global.PageOrientation;
                template.SelectedPageSize = Global.Pagesize;
                template.SetTemplateImage(Global.Pagesize, Global.PageOrientation);
                Global.Template = template;
            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        

       
        /// <summary>
        /// Prints one fixed sample row through Global.Template. When isPrintView is true, the
        /// rendered visual is shown in a preview window instead.
        /// </summary>
        private void printTest(bool isPrintView)
        {
            try
            {
                
                // The shared certification table is emptied so the sample row is the only data
                // sent to the template.
                Global.CertificationDataTable.Rows.Clear();
                DataRowCollection dataRows = Global.CertificationDataTable.Rows;
                // Twenty-five column values; DataRowCollection.Add fills the table's columns in
                // order from these.
                string[] dataRow = { "99999", "10KM", "99999", "999999", "测试者", "T0001", "男", "13800000000", "中国", "111111111111111111", "en999999999", "GPS99999999", "M", "备注", "备注1", "备注2", "备注3", "备注4", "备注5", "备注6", "备注7", "备注8", "", "", "" };
                dataRows.Add(dataRow);

                DrawingVisual drawingVisual = new DrawingVisual();
                string result = Global.Template.PrintContent(true, isPrintView, out drawingVisual);
                // A non-empty return from PrintContent is treated as an error message and stops
                // before any preview.
                if (!string.IsNullOrEmpty(result))
                {
                    System.Windows.Forms.MessageBox.Show(result);
                    return;
                }

                //是否打印预览
                if (isPrintView)
                {
                    TmpImgPage tmpImgPage = new TmpImgPage();
                    tmpImgPage.init(drawingVisual);
                    tmpImgPage.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region CheckBox
        /// <summary>
        /// 选中
        /// </summary>
        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unlike the offline option, this setting is also saved to the app config as 1 or 0,
            // so it persists across restarts.
            Global.IsCanRepresent = true;
            ConfigUtil.SaveDataIntoAppConfig("IsCanRepresent", "1");
            // The message appears only for user changes after init, since init's own IsChecked
            // assignment happens while initFlg is true.
            if (!initFlg)
            {
                System.Windows.MessageBox.Show("设置成【显示】,关闭再打开时生效！");
            }
        }
        /// <summary>
        /// 取消选中
        /// </summary>
        private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Global.IsCanRepresent = false;
            ConfigUtil.SaveDataIntoAppConfig("IsCanRepresent", "0");
            if (!initFlg)
            {
                System.Windows.MessageBox.Show("设置成【不显示】,关闭再打开时生效！");
            }
        }


        /// <summary>
        /// The offline flag is changed only in Global, not in the app config.
        /// </summary>
        private void CheckBoxForIsOffLine_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Global.IsCanOffLine = true;
            if (!initFlg)
            {
                string msgContent = "开启离线领包，领包数据不会立即上传到服务器，需要手动点击【上传数据】上传！";
                string title = "警告";
                MessageBoxResult _result = System.Windows.MessageBox.Show(msgContent, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Either answer opens the download wait dialog, so turning offline mode on after
                // init always triggers a download.
                if (_result == MessageBoxResult.Yes || _result == MessageBoxResult.No)
                {
                    WaitPage page = new WaitPage();
                    page.initDownload();
                    page.ShowDialog();
                }
            }
        }
        private void CheckBoxForIsOffLine_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Turning offline mode off after init leads, with either answer, to the upload wait
            // dialog, which sends the locally held claim data.
            Global.IsCanOffLine = false;
            if (!initFlg)
            {
                string msgContent = "关闭离线领包，领包数据打印后自动上传到领包系统！";
                string title = "警告"; 
                MessageBoxResult _result = System.Windows.MessageBox.Show(msgContent, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (_result == MessageBoxResult.Yes || _result == MessageBoxResult.No)
                {
                    WaitPage page = new WaitPage();
                    page.initUpload();
                    page.ShowDialog();
                }
            }
        }
        #endregion
    }
}
