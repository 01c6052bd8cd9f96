/*
 * Drives the kit-collection screen for one runner, who can be looked up by ID card number, race
 * number, or a proxy collecting for someone else, depending on Global.ACTIVE_TAG. A lookup fills
 * enrollList and setting.EnrollInfo, then resetLeftRight redraws the page. The left panel shows
 * runner details chosen by a five-digit flag string. On the right, canvas1 is rebuilt with either
 * an "already claimed" panel or a goods form whose controls are registered under names derived
 * from goods ids. btn_click finds those controls by name, checks them and saves the claim. Two
 * BackgroundWorkers started in the constructor poll a chip/tag reader and an ID card reader, and
 * they hand every result to the UI thread through _syncContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using RenviNia.Model;
using RenviNia.ViewModel;
using RenviNia.Util;
using LitJson;
using System.ComponentModel;
using System.Threading;

namespace RenviNia.View
{
    public partial class IdentityCardPage : Page
    {
        /// <summary>
        /// UI-thread context captured in the constructor. Every worker-thread result and every
        /// status-label update goes through its Post, so that WPF controls are only touched on the
        /// thread that owns them.
        /// </summary>
        private SynchronizationContext _syncContext = null;
        /// <summary>
        /// The red brush colour fills the claimed panel's background and every dynamically built
        /// button. The grey one marks read-only text boxes.
        /// </summary>
        private Color colorRedBgd = (Color)ColorConverter.ConvertFromString("#ce3939");
        private Color colorGrayBgd = (Color)ColorConverter.ConvertFromString("#F1F5F6");
        /// <summary>
        /// Every name registered in canvas1's name scope is recorded here, so that ResetRight can
        /// unregister it before the canvas is rebuilt. Without that, RegisterName would meet the
        /// same name again on the next redraw.
        /// </summary>
        private List<string> registerNameList = new List<string>();
        /// <summary>
        /// The goods list the right-hand form was last built from. btn_click and chkGoodsModelExist
        /// walk this same list, so the control names they look up match the ones showGoods
        /// registered.
        /// </summary>
        private List<VM_GOODSINFO> goodsListToDo = new List<VM_GOODSINFO>();
        private List<string> goodsModelExistList = new List<string>();

        /// <summary>
        /// Registered name of the editable device-id text box, or "" when the form has none.
        /// deviceIdChangeRunToDo only writes chip reads into the page while this is non-empty.
        /// </summary>
        private string crl_device_id = "";
        /// <summary>
        /// Filled by JsonToObject.getPersonInfoData during a lookup. After each successful save the
        /// last entry is removed, and the new last entry, if any, is loaded by
        /// IdentityCard_Chk_Next, so the list is worked through from its end.
        /// </summary>
        private List<VM_EnrollInfo> enrollList=new List<VM_EnrollInfo>();

        /// <summary>
        /// The context must be captured before the workers start, because their DoWork loops post
        /// back through it right away.
        /// </summary>
        public IdentityCardPage()
        {
            _syncContext = SynchronizationContext.Current;
            InitializeComponent();
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            this.DataContext = setting.EnrollInfo;

            //硬件处理
            runHandleWorker = new BackgroundWorker();
            runHandleWorker.WorkerSupportsCancellation = true;
            runHandleWorker.DoWork += new DoWorkEventHandler(RunHandleWorker_DoWork);
            // Each worker runs an endless polling loop that only ends when CancellationPending is
            // seen. Both are therefore live for as long as the page object is.
            runHandleWorker.RunWorkerAsync();

            runHandleWorkerIDCard = new BackgroundWorker();
            runHandleWorkerIDCard.WorkerSupportsCancellation = true;
            runHandleWorkerIDCard.DoWork += new DoWorkEventHandler(RunHandleWorkerIDCard_DoWork);
            runHandleWorkerIDCard.RunWorkerAsync();
            
        }

        /// <summary>
        /// Target of every _syncContext.Post in this page. It runs on the UI thread and shows the
        /// posted object's text in the status label.
        /// </summary>
        private void UpdateMessageStatus(object status)
        {
            LBL_Message.Content = status.ToString();
        }


        #region 初始化

        //初始化表示画面
        public void init()
        {
            // The local database is prepared and loaded before any lookup, because the
            // JsonToObject calls made later in this page run after init.
            DBHandler.PrepareDB();
            DBHandler.LoadDBData();
            //读取参赛身份事则，代领身份事则，使用参赛身份事则
            Global.IsReadEnrollCardId = false;
            Global.IsReadRepresentCardId = false;

            BTN_Validate.Content = "验   证";
            // ID-card and race-number modes share one layout: the single input row is 50 px high
            // and the proxy row is collapsed to 0 px. Proxy mode does the reverse.
            if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD || Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
            {
                RowDefinitionEnrollUser.Height = new GridLength(50, GridUnitType.Pixel);
                GridRowEnrollUser.Visibility = Visibility.Visible;
                RowDefinitionRepresent.Height = new GridLength(0, GridUnitType.Pixel);
                GridRowRepresent.Visibility = Visibility.Collapsed;
                IdentityCard.Focus();
                //读取参赛身份事则，代领身份事则，使用参赛身份事则
                Global.IsReadEnrollCardId = true;

                Global.MainWindowVM.ReaderStatusSFZ = "";
            }
            else if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
            {
                RowDefinitionEnrollUser.Height = new GridLength(0, GridUnitType.Pixel);
                GridRowEnrollUser.Visibility = Visibility.Collapsed;
                RowDefinitionRepresent.Height = new GridLength(50, GridUnitType.Pixel);
                GridRowRepresent.Visibility = Visibility.Visible;

                // A fresh RepresentInfo drops any name or number read for a previous proxy, so
                // that btn_click does not append stale values to the proxy remark.
                VM_InfoSetting setting = VM_InfoSetting.GetInstance();
                setting.RepresentInfo = new VM_RepresentInfo();
                RepresentIdentityCard.Focus();

                Global.MainWindowVM.ReaderStatusSFZ = "";
            }
            // The status text and all three inputs are blanked, and then IdentityCard_Clear resets
            // the bound data and both panels.
            LBL_Message.Content = "";
            IdentityCard.Text = "";
            RepresentIdentityCard.Text = "";
            EnrollIdentityCard.Text = "";
            IdentityCard_Clear();
        }

        /// <summary>
        /// Only the typed text is blanked. The runner already loaded and the drawn panels stay as
        /// they are.
        /// </summary>
        private void IdentityCardClear_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IdentityCard.Text = "";
        }
        

        /// <summary>
        /// Manual validation passes claim type "1". Card-reader lookups in ReadInfoByCardId pass
        /// "0".
        /// </summary>
        private void BTN_Validate_Click(object sender, RoutedEventArgs e)
        {
            // The typed value is held across IdentityCard_Clear and then written back, so the
            // lookup uses what the user entered even though the clear replaces the page's data
            // context.
            string tmp = this.IdentityCard.Text;
            IdentityCard_Clear();
            this.IdentityCard.Text = tmp;
            IdentityCard_Chk("1");
        }

        /// <summary>
        /// Pressing Enter in the input box runs the same clear-and-check sequence as the validate
        /// button.
        /// </summary>
        private void IdentityCard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string tmp = this.IdentityCard.Text;
                IdentityCard_Clear();
                this.IdentityCard.Text = tmp;
                IdentityCard_Chk("1");
            }
        }

        //画面清除:不清除首先画面
        private void IdentityCard_Clear()
        {
            // Replacing EnrollInfo with a new object and re-binding DataContext blanks every field
            // bound to the previous runner in one step.
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            setting.EnrollInfo = new VM_EnrollInfo();
            // In proxy mode the blank record is marked as a proxy claim from the start.
            if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
            {
                setting.EnrollInfo.IsRepresent = 1;
            }
            this.DataContext = setting.EnrollInfo;
            ResetLeft();
            ResetRight();
            // Lowering this flag pauses automatic reader use until the next successful lookup sets
            // it again in IdentityCard_Chk.
            MPRW_DllImport.MPRW_APIRUN_FLG = false;
        }
        //画面清除:保存成功后清除右边
        private void IdentityCard_ClearRight()
        {
            // Used after a successful save. The runner details on the left stay visible, and only
            // the goods form is torn down.
            ResetRight();
            MPRW_DllImport.MPRW_APIRUN_FLG = false;
        }

        #endregion

        #region 左侧数据验证后操作

        //左边数据初始化
        private void ResetLeft()
        {
            // Both photos and all five caption/value label pairs are hidden. leftWorkShow then
            // shows only the ones the current work item asks for.
            this.IMG_PhotoSURL.Visibility = Visibility.Collapsed;
            this.IMG_ReadPhotoURL.Visibility = Visibility.Collapsed;
            this.lb_name.Content = "";
            this.lb_txt_0.Visibility = Visibility.Collapsed;
            this.lb_cont_0.Visibility = Visibility.Collapsed;
            this.lb_txt_1.Visibility = Visibility.Collapsed;
            this.lb_cont_1.Visibility = Visibility.Collapsed;
            this.lb_txt_2.Visibility = Visibility.Collapsed;
            this.lb_cont_2.Visibility = Visibility.Collapsed;
            this.lb_txt_3.Visibility = Visibility.Collapsed;
            this.lb_cont_3.Visibility = Visibility.Collapsed;
            this.lb_txt_4.Visibility = Visibility.Collapsed;
            this.lb_cont_4.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region 右侧数据验证后操作
        //右边数据初始化
        private void ResetRight()
        {
            // Removing the children does not free their registered names, so each recorded name is
            // unregistered separately below.
            canvas1.Children.Clear();
            foreach (string ctrName in registerNameList)
            {
                object _obj = canvas1.FindName(ctrName);
                // The FindName check and the empty catch keep a name that is no longer registered
                // from stopping the loop, since UnregisterName throws for unknown names.
                if (_obj != null)
                {
                    try
                    {
                        canvas1.UnregisterName(ctrName);
                    }
                    catch { }
                }
            }
            goodsModelExistList.Clear();
            crl_device_id = "";

            // Clearing this flag disables the Shift+S save shortcut until showGoods draws a new
            // save button.
            crl_save_exist = false;
        }


        //数据验证及领包信息获取及处理

        private void IdentityCard_Chk(string claimType)
        {
            // The claim type is stored on the current EnrollInfo. saveEnrollClaim later sends
            // setting.EnrollInfo.ClaimType to the server, so it has to be recorded before the
            // lookup.
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            setting.EnrollInfo.ClaimType = claimType;
            setting.EnrollInfo.Message = Global.MSG_CONT_RUNNING;
            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            //参赛号码一栏
            string labelCtl = Global.TXT_NAME_IDCARD_OR_MARKNO;
            // The label inserted into the "must enter" message depends on the mode. Race-number
            // mode names only the race number, while ID-card mode uses the combined ID/race-number
            // label.
            if (Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
            {
                labelCtl = Global.TXT_NAME_MARKNO;
            }
            if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD || Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
            {
                // An empty input is only accepted in race-number mode with auto-cycling switched
                // on. There the server supplies the next unclaimed race number; every other case
                // stops with a prompt.
                if (this.IdentityCard.Text == "")
                {
                    //一键换下一个按钮操作
                    if (Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO && Global.IsAutoCircleMarkNo)
                    {
                        // The third argument is "" because no runner has been handled yet.
                        // saveEnrollClaim passes the last saved number here to move on past it.
                        string markNoArr = JsonToObject.getNotreceveList(setting.CmptID, setting.SelectedWork.WorkId, "");
                        if (string.IsNullOrEmpty(markNoArr))
                        {
                            setting.EnrollInfo.Message = "";
                            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                            MessageBox.Show("该工作项已经没有未领取的参赛选手了！");
                            return;
                        }
                        else
                        {
                            this.IdentityCard.Text = markNoArr;
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Global.MSG_CONT_MUST, labelCtl));
                        setting.EnrollInfo.Message = "";
                        _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                        return;
                    }
                }
            }

            string strCardNo ="";
            string strMarkNo = "";
            
            // In ID-card mode the same text is sent as both card number and race number, so the
            // server can match either one. Race-number mode sends only the race number.
            if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD)
            {
                strCardNo =this.IdentityCard.Text;
                strMarkNo = this.IdentityCard.Text;
            }
            else if (Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
            {
                strCardNo = "";
                strMarkNo = this.IdentityCard.Text;
            }
            else if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
            {
                // Proxy mode needs both the proxy's and the runner's identity. The lookup itself
                // uses only the runner's field.
                if (string.IsNullOrEmpty(RepresentIdentityCard.Text))
                {
                    MessageBox.Show("请输入代领者身份信息！");
                    return;
                }

                if (string.IsNullOrEmpty(EnrollIdentityCard.Text))
                {
                    MessageBox.Show("请输入参赛者身份信息！");
                    return;
                }

                strCardNo = EnrollIdentityCard.Text;
                strMarkNo = EnrollIdentityCard.Text;
            }


            // The list is replaced before the call, so a failed lookup does not leave an earlier
            // runner's entries to be used by IdentityCard_Chk_Next.
            enrollList = new List<VM_EnrollInfo>();
            string msgString = JsonToObject.getPersonInfoData(setting.SelectedCmpt.CmptId, setting.SelectedWork.WorkId,
                strCardNo, null, strMarkNo, null,out enrollList);
            // A non-empty return string is an error text. It is shown with the read-runner-info
            // prefix, and the page is not redrawn.
            if (!string.IsNullOrEmpty(msgString))
            {
                setting.EnrollInfo.Message = Global.MSG_CONT_READRUNNERINFO + msgString;
                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                return;
            }
            setting.EnrollInfo.Message = "";
            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);

            // Passing false makes showGoods fetch the claim status from the server, so it does not
            // force the goods form the way a re-claim does.
            bool flg = resetLeftRight(false);
            // 自动启动读卡器
            MPRW_DllImport.MPRW_APIRUN_FLG = true;
             
            // The form is saved at once only if the redraw succeeded, auto-save is on, and
            // ClaimEnroll.IsClaim is "1". With "1", showGoods draws the goods form rather than the
            // claimed panel.
            if (flg && Global.IsAutoSave && setting.ClaimEnroll.IsClaim == "1")
            {
                LogUtil.ConsoleNowTime("开始保存");
                // btn_click dispatches on the sender's Name alone. A throwaway Button named
                // btn_saveClaim therefore runs the full save path exactly as a real click on the
                // drawn button would.
                Button btn = new Button();
                btn.Name = "btn_saveClaim";
                btn_click(btn, null);
            }
        }
        /// <summary>
        /// 加载列表中下一个参赛者并显示领包信息
        /// </summary>
        /// <param name="claimType"></param>
        private void IdentityCard_Chk_Next(string claimType)
        {
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            setting.EnrollInfo.ClaimType = claimType;
            setting.EnrollInfo.Message = Global.MSG_CONT_RUNNING;
            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            // The next runner is the current last entry of enrollList. saveEnrollClaim has already
            // removed the one just saved before calling this method.
            setting.EnrollInfo = enrollList[enrollList.Count-1];
            // The input box is set to the runner's ID number so that the identity check in
            // btn_click's save branch matches in ID-card mode.
            this.IdentityCard.Text = setting.EnrollInfo.IdentityNo;
            bool flg=resetLeftRight(false);

            //自动启动读卡器
            MPRW_DllImport.MPRW_APIRUN_FLG = true;
            if (flg && Global.IsAutoSave && setting.ClaimEnroll.IsClaim == "1")
            {
                LogUtil.ConsoleNowTime("开始保存");
                Button btn = new Button();
                btn.Name = "btn_saveClaim";
                btn_click(btn, null);
            }
        }
   
        //左右布局页面清除及重新绘制
        private bool resetLeftRight(bool isAgainFlg)
        {
            // The order matters. The canvas is emptied before showGoods redraws it, and the left
            // panel is filled after showGoods, which may set Remark3 on EnrollInfo first.
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            setting.EnrollInfo.Message = Global.MSG_CONT_RUNNING;
            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            ResetRight();
            bool right_isshow = showGoods(isAgainFlg);
            ResetLeft();
            leftWorkShow();
            
            // When showGoods returns false, the "running" message set above is posted again and
            // left on the label instead of being cleared.
            if (right_isshow)
            {
                setting.EnrollInfo.Message = "";
            }
            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            // Sex "0" appends the male marker to the name and "1" the female marker. Any other
            // value shows the bare name.
            if (setting.EnrollInfo.Sex == "0")
            {
                lb_name.Content = setting.EnrollInfo.MemberName + "(男)";
            }
            else if (setting.EnrollInfo.Sex == "1")
            {
                lb_name.Content = setting.EnrollInfo.MemberName + "(女)";
            }
            else
            {
                lb_name.Content = setting.EnrollInfo.MemberName ;
            }
            
            return right_isshow;
        }
        /// <summary>
        /// True only while the goods form with its save button is on the canvas. ResetRight clears
        /// it; Page_KeyDown reads it.
        /// </summary>
        private bool crl_save_exist;
        private void leftWorkShow()
        {
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            //"00000" 5位数字
            //第一位：是否显示照片（身份证照片和数据采集中取得的照片）
            //第二位：是否显示手机号
            //第三位：是否显示身份证号
            //第四位：是否显示备注信息一
            //第五位：是否显示备注信息二
            string work_show = setting.WorkDetail.Work_show;
            // An empty setting falls back to "00000", which shows no photo and no detail rows. The
            // Substring calls below read positions 0 to 4, so the string needs at least five
            // characters.
            if (string.IsNullOrEmpty(work_show))
            {
                work_show = "00000";
            }

            // Local-read mode shows every item whatever the work item's setting is.
            if (Global.IsReadLocalFlg)
            {
                work_show = "11111";
            }

            // Example: "10100" shows the photos and a single ID-number row. Because digits 4 and 5
            // are 0, no clothes-size row is added.
            if (work_show.Substring(0, 1) == "1")
            {
                Global.IsShowIDCardPic = true;
                this.IMG_PhotoSURL.Visibility = Visibility.Visible;
                this.IMG_ReadPhotoURL.Visibility = Visibility.Visible;
                try
                {
                    if (!string.IsNullOrEmpty(setting.EnrollInfo.PhotoSUrl))
                    {
                        this.IMG_PhotoSURL.Source = new BitmapImage(new Uri(setting.EnrollInfo.PhotoSUrl));
                    }
                    // The ID card picture is used only when the loaded runner's ID number equals
                    // the last number the card reader produced, so a photo from another person's
                    // card is not shown.
                    if (!string.IsNullOrEmpty(setting.EnrollInfo.IdentityNo) && setting.EnrollInfo.IdentityNo == Global.IDCardString)
                    {
                        setting.EnrollInfo.ReadPhotoURL = Global.IDCardPicURL;
                    }
                }
                catch (Exception ex)
                {
                    // Only the stored photo is hidden on failure. The read-photo image keeps the
                    // visibility set above.
                    this.IMG_PhotoSURL.Visibility = Visibility.Collapsed;
                    LogUtil.writeErrorLog("IMG_PhotoSURL:" + ex.Message);
                }

              

            }
            else
            {
                Global.IsShowIDCardPic = false;
            }

            // Captions and values are built as two parallel lists. Entry i of leftTxt is shown
            // with entry i of leftVal.
            List<string> leftTxt = new List<string>();
            List<string> leftVal = new List<string>();

            if (work_show.Substring(1, 1) == "1")
            {
                leftTxt.Add("手机号");
                leftVal.Add(setting.EnrollInfo.PhoneNo);
            }
            if (work_show.Substring(2, 1) == "1")
            {
                leftTxt.Add("身份证号");
                leftVal.Add(setting.EnrollInfo.IdentityNo);
            }
            if (work_show.Substring(3, 1) == "1")
            {
                leftTxt.Add("备注项1");
                leftVal.Add(setting.EnrollInfo.Remark1);
            }
            if (work_show.Substring(4, 1) == "1")
            {
                leftTxt.Add("备注项2");
                leftVal.Add(setting.EnrollInfo.Remark2);
            }

            // The clothes-size row goes with the remarks: it is added whenever either remark digit
            // is 1. Example: "00010" shows remark 1 and clothes size.
            if (work_show.Substring(3, 1) == "1" || work_show.Substring(4, 1) == "1")
            {                
                leftTxt.Add("衣服尺码");
                leftVal.Add(setting.EnrollInfo.ClothesSize);
            }
            // At most five rows can be produced (phone, ID, two remarks, size), which matches the
            // five label slots 0 to 4, so every entry gets a slot.
            int lbCount = 0;
            foreach (string txt in leftTxt)
            {
                string val = leftVal[lbCount];
                if (lbCount == 0)
                {
                    this.lb_txt_0.Content = txt;
                    this.lb_txt_0.Visibility = Visibility.Visible;
                    this.lb_cont_0.Content = val;
                    this.lb_cont_0.Visibility = Visibility.Visible;
                }
                else if (lbCount == 1)
                {
                    this.lb_txt_1.Content = txt;
                    this.lb_txt_1.Visibility = Visibility.Visible;
                    this.lb_cont_1.Content = val;
                    this.lb_cont_1.Visibility = Visibility.Visible;
                }
                else if (lbCount == 2)
                {
                    this.lb_txt_2.Content = txt;
                    this.lb_txt_2.Visibility = Visibility.Visible;
                    this.lb_cont_2.Content = val;
                    this.lb_cont_2.Visibility = Visibility.Visible;
                }
                else if (lbCount == 3)
                {
                    this.lb_txt_3.Content = txt;
                    this.lb_txt_3.Visibility = Visibility.Visible;
                    this.lb_cont_3.Content = val;
                    this.lb_cont_3.Visibility = Visibility.Visible;
                }
                else if (lbCount == 4)
                {
                    this.lb_txt_4.Content = txt;
                    this.lb_txt_4.Visibility = Visibility.Visible;
                    this.lb_cont_4.Content = val;
                    this.lb_cont_4.Visibility = Visibility.Visible;
                }
                lbCount++;
            }
        }

        /// <summary>
        /// Returns false when the finish-score check or the claim-status fetch fails, leaving the
        /// canvas empty. Otherwise it draws either the already-claimed panel or the goods form and
        /// returns true.
        /// </summary>
        private bool showGoods(bool isAgainFlg)
        {
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();

            // With the finish-score check on, a runner who has no score for their race number is
            // rejected. Otherwise the value returned is kept in Remark3.
            if (Global.CheckExistFinishScore == 1)
            {
                string remark3 = JsonToObject.getCmptScoreByMarkNo2Print(setting.CmptID, setting.EnrollInfo.MarkNo);
                if (string.IsNullOrEmpty(remark3))
                {
                    MessageBox.Show(setting.EnrollInfo.MarkNo + " 选手未完赛，不能打印完赛小条！");
                    return false;
                }

                setting.EnrollInfo.Remark3 = remark3;
            }

            // A normal lookup asks the server for the claim status. A re-claim instead forces
            // IsClaim to "1", which draws the editable goods form even for someone who already
            // collected.
            if (!isAgainFlg)
            {
                //获取领包信息
                if (!JsonToObject.getEnrollClaimStatus(setting.CmptID, setting.SelectedWork.WorkId,
                setting.EnrollInfo.MarkNo, setting.EnrollInfo.EnrollId))
                {
                    return false;
                }
            }
            else
            {
                setting.ClaimEnroll.IsClaim = "1";
            }

             

            // Every position depends on the canvas's current rendered width. Example: at 600 px
            // wide, a 100 px button is placed at left 300 − 50 = 250.
            double maxCanvasW = this.canvas1.ActualWidth;
            double maxCanvasW_c = maxCanvasW /2;
            double FtSize_01 = 14;double FtSize_02 = 18;
            //领取状态（已领取显示红框）
            if (setting.ClaimEnroll.IsClaim == "0")
            {
                // The claimed panel stacks its labels at tops 20, 50, 150, 180, 230 and 260, puts
                // the optional proxy line at 290 and the re-claim button at 360. The red strip
                // behind the first two labels is 100 px high.
                double ctrTop = 0;
                TextBlock tbbg = new TextBlock();
                tbbg.Background = new SolidColorBrush(colorRedBgd);
                tbbg.Width = maxCanvasW;
                tbbg.Height = 100;
                Canvas.SetTop(tbbg, 0);
                Canvas.SetLeft(tbbg, 0);
                canvas1.Children.Add(tbbg);

                ctrTop = ctrTop + 20;
                AddControlLabelWH("验证提示", ctrTop, 0, FtSize_01, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 30;
                AddControlLabelWH("该人已领取。", ctrTop, 0, FtSize_02, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 100;
                AddControlLabelWH("领取时间", ctrTop, 0, FtSize_01, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 30;
                // Only the first 16 characters of the claim time are shown; an input of 16
                // characters or fewer is shown whole.
                string claimTime = setting.ClaimEnroll.ClaimTime.Length > 16
                   ? setting.ClaimEnroll.ClaimTime.Substring(0, 16) : setting.ClaimEnroll.ClaimTime;
                AddControlLabelWH(claimTime, ctrTop, 0, FtSize_02, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 50;
                AddControlLabelWH("备　　注", ctrTop, 0, FtSize_01, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 30;
                string operatorTxt = "操作者：" + setting.ClaimEnroll.OperatorName;
                AddControlLabelWH(operatorTxt, ctrTop, 0, FtSize_02, maxCanvasW, HorizontalAlignment.Center);
                ctrTop = ctrTop + 30;
                if (setting.ClaimEnroll.IsRepresent == 1)
                {
                    string representTxt = "(代领者：" + setting.ClaimEnroll.RemarkRepresent+")";
                    AddControlLabelWH(representTxt, ctrTop, 0, FtSize_01, maxCanvasW, HorizontalAlignment.Center);
                }
                ctrTop = ctrTop + 70;
                Button btn_save = new Button();
                btn_save.Name = "btn_againClaim";
                btn_save.Width = 100;
                btn_save.Height = 50;
                btn_save.Background = new SolidColorBrush(colorRedBgd);
                // FindResource throws if NormalButtonStyle is not found among the page's or
                // application's resources.
                btn_save.Style = this.FindResource("NormalButtonStyle") as Style;
                btn_save.Content = "重新再领";
                btn_save.Click += new RoutedEventHandler(this.btn_click);
                Canvas.SetTop(btn_save, ctrTop);
                Canvas.SetLeft(btn_save, maxCanvasW_c - btn_save.Width / 2);
                canvas1.Children.Add(btn_save);
                // The button is registered and recorded, so the next ResetRight can unregister its
                // name.
                canvas1.RegisterName("btn_againClaim", btn_save);
                registerNameList.Add("btn_againClaim");
                // Returning here skips the goods form, so crl_save_exist stays false and the
                // Shift+S shortcut does nothing on the claimed panel.
                return true;
            }
            //物品列表
            double top = 20; double top2 = 40; double left = 200;
            // Kept in the field so that the save branch of btn_click iterates exactly the goods
            // the form was drawn for.
            goodsListToDo = setting.WorkDetail.GoodsList;
            // Each goods row is 50 px below the last, starting at top 20. Its name label sits at x
            // 40 (held in top2) and its input at x 200. Three goods give rows at 20, 70 and 120,
            // the remark at 170 and the save button at 220.
            foreach (VM_GOODSINFO item in goodsListToDo)
            {
                AddControlLabel(item.Goods_name, top, top2, FtSize_01);
                // Classify "1" gives a size combo box plus a change button when Goods_replace is
                // "0", and a fixed size label otherwise. Classify "2" gives a text box, and "3" a
                // pair of radio buttons.
                if (item.Goods_classify == "1")
                {
                    if (item.Goods_replace == "0")
                    {
                        // The combo box is preselected with the runner's registered clothes size.
                        // The change button sits 120 px right of it.
                        AddControlComboBox(item.Goods_model_list, setting.EnrollInfo.ClothesSize,
                           item.Goods_id, top, left, FtSize_01);
                        AddControlButton("更换", item.Goods_id, top, left + 120, FtSize_01);
                    }
                    else
                    {
                        AddControlLabel(setting.EnrollInfo.ClothesSize, top, left, FtSize_02);
                    }
                }
                else if (item.Goods_classify == "2")
                {
                    // A "2" text box can only be edited when Allot_type is "1". btn_click only
                    // reads and checks the editable ones.
                    bool isReadOnly = (item.Allot_type != "1");
                    AddControlTextBox(setting.EnrollInfo, item.Goods_id, item.Enroll_field,
                         top, left, FtSize_02, isReadOnly);
                }
                else if (item.Goods_classify == "3")
                {   
                        AddControlRadio(item.Goods_id, top, left, FtSize_02);
                }
                top = top + 50;
            }
            //备注
            AddControlLabel("备注", top, top2, FtSize_01);
            // The remark box is registered as textbox_remark, and btn_click reads it by that name.
            // Passing "" as the field gives it an empty default.
            AddControlTextBox(setting.EnrollInfo, "remark", "", top, left, FtSize_02, false);

            // The save button sits 50 px below the remark row and is centred the same way as the
            // re-claim button.
            top = top + 50;
            Button btn_save1 = new Button();
            btn_save1.Name = "btn_saveClaim";
            btn_save1.Width = 100;
            btn_save1.Height = 50;
            btn_save1.Background = new SolidColorBrush(colorRedBgd);
            btn_save1.Style = this.FindResource("NormalButtonStyle") as Style;
            btn_save1.Content = "保　存";
            btn_save1.Click += new RoutedEventHandler(this.btn_click);
            Canvas.SetTop(btn_save1, top);
            Canvas.SetLeft(btn_save1, maxCanvasW_c - btn_save1.Width / 2);
            canvas1.Children.Add(btn_save1);
            canvas1.RegisterName("btn_saveClaim", btn_save1);
            registerNameList.Add("btn_saveClaim");

            // Setting this last marks the form as complete, which enables the Shift+S shortcut and
            // automatic saves from chip reads.
            crl_save_exist = true;

            return true;

        }

        /// <summary>
        /// Adds a fixed-width label to canvas1 at the given position. Used by the claimed panel,
        /// where a full canvas width and centred content centre the text.
        /// </summary>
        private void AddControlLabelWH(string ctrContent, double top, double left, double ftSize, double lbWidth, HorizontalAlignment align)
        {
            Label lb1 = new Label();
            lb1.FontSize = ftSize;
            lb1.Content = ctrContent;
            lb1.Width = lbWidth;
            lb1.HorizontalContentAlignment = align;
            Canvas.SetTop(lb1, top);
            Canvas.SetLeft(lb1, left);
            canvas1.Children.Add(lb1);
        }
        /// <summary>
        /// Adds a label to canvas1 without a set width, so its content decides how wide it is.
        /// </summary>
        private void AddControlLabel(string ctrContent, double top, double left, double ftSize)
        {
            Label lb1 = new Label();
            lb1.FontSize = ftSize;
            lb1.Content = ctrContent;
            Canvas.SetTop(lb1, top);
            Canvas.SetLeft(lb1, left);
            canvas1.Children.Add(lb1);
        }

        /// <summary>
        /// Adds a text box to canvas1 whose starting text comes from the EnrollInfo field named by
        /// enroll_field. An unknown field name starts it empty.
        /// </summary>
        private void AddControlTextBox(VM_EnrollInfo enrollInfo,
            string goodsId, string enroll_field, double top, double left, double ftSize, bool isReadOnly)
        {
            string defaultVal = "";
            if (enroll_field == Global.FIELD_CLOTHES_SIZE)
            {
                defaultVal = enrollInfo.ClothesSize;
            }
            else if (enroll_field == Global.FIELD_DEVICE_ID)
            {
                defaultVal = enrollInfo.DeviceId;
                // Only an editable device-id box becomes the target for chip-reader input. A
                // read-only one just shows the stored value.
                if (!isReadOnly)
                {
                    this.crl_device_id = "textbox_" + goodsId;
                }
            }
            else if (enroll_field == Global.FIELD_GPS_ID)
            {
                defaultVal = enrollInfo.GpsId;
            }
            else if (enroll_field == Global.FIELD_NICK_ID)
            {
                defaultVal = enrollInfo.MarkNo;
            }
            TextBox tb1 = new TextBox();
            tb1.FontSize = ftSize;
            tb1.Width = 200;
            tb1.Height = 35;
            tb1.Text = defaultVal;
            tb1.IsReadOnly = isReadOnly;
            if (isReadOnly)
            {
                tb1.Background = new SolidColorBrush(colorGrayBgd);
            }
            else
            {
                tb1.Background = Brushes.White;
            }

            // The name "textbox_" plus the goods id is both set on the control and registered on
            // the canvas. btn_click's save branch and deviceIdChangeRunToDo both look it up with
            // FindName.
            tb1.Name = "textbox_" + goodsId;
            Canvas.SetTop(tb1, top);
            Canvas.SetLeft(tb1, left);
            canvas1.Children.Add(tb1);
            canvas1.RegisterName("textbox_" + goodsId, tb1);
            registerNameList.Add("textbox_" + goodsId);
        }

        /// <summary>
        /// Adds a pair of mutually exclusive radio buttons for one goods item. They are registered
        /// as radio1_ and radio2_ plus the goods id.
        /// </summary>
        private void AddControlRadio(string goodsId, double top, double left, double ftSize)
        {
            RadioButton rb1 = new RadioButton();
            // A shared GroupName per goods id keeps each item's pair independent of the other
            // items' pairs.
            rb1.GroupName = "radgrp_" + goodsId;
            rb1.FontSize = ftSize;
            rb1.Content = Global.CONST_CLAIMSTATUS_TXT_OK;
            // The first option starts checked, so a save normally finds a status without any user
            // action.
            rb1.IsChecked = true;
            Canvas.SetTop(rb1, top);
            Canvas.SetLeft(rb1, left);
            canvas1.Children.Add(rb1);
            canvas1.RegisterName("radio1_" + goodsId, rb1);
            registerNameList.Add("radio1_" + goodsId);
            RadioButton rb2 = new RadioButton();
            rb2.GroupName = "radgrp_" + goodsId;
            rb2.FontSize = ftSize;
            rb2.Content = Global.CONST_CLAIMSTATUS_TXT_NG;
            Canvas.SetTop(rb2, top);
            Canvas.SetLeft(rb2, left + 100);
            canvas1.Children.Add(rb2);
            canvas1.RegisterName("radio2_" + goodsId, rb2);
            registerNameList.Add("radio2_" + goodsId);
        }

        /// <summary>
        /// Adds a combo box for one goods item, bound to modelList with ModelVal as value and
        /// ModelTxt as display text. It is registered as "combox_" plus the goods id.
        /// </summary>
        private void AddControlComboBox(List<VM_GOODSMODEL> modelList, string selMode, string goodsId, double top, double left, double ftSize)
        {
            ComboBox cbx1 = new ComboBox();
            cbx1.FontSize = ftSize;
            cbx1.Height = 35;
            cbx1.Width = 100;
            cbx1.VerticalContentAlignment = VerticalAlignment.Center;

            cbx1.ItemsSource = modelList;
            cbx1.SelectedValuePath = "ModelVal";
            cbx1.DisplayMemberPath = "ModelTxt";

            // The first model whose ModelVal equals selMode is selected. If none matches, nothing
            // is selected, and btn_click's save branch rejects that goods until a choice is made.
            int tmpIndex = 0;
            foreach (VM_GOODSMODEL item in modelList)
            {
                if (item.ModelVal == selMode)
                {
                    cbx1.SelectedIndex = tmpIndex;
                    break;
                }
                tmpIndex++;
            }
            Canvas.SetTop(cbx1, top);
            Canvas.SetLeft(cbx1, left);
            canvas1.Children.Add(cbx1);
            canvas1.RegisterName("combox_" + goodsId, cbx1);
            registerNameList.Add("combox_" + goodsId);
        }

        /// <summary>
        /// Adds a size-change button for one goods item. It is not registered in the name scope.
        /// </summary>
        private void AddControlButton(string ctrContent, string goodsId, double top, double left, double ftSize)
        {
            Button btn = new Button();
            // The goods id is carried in the button's Name, and btn_click recovers it by removing
            // the "btn_chgmodel_" prefix.
            btn.Name = "btn_chgmodel_" + goodsId;
            btn.FontSize = ftSize;
            btn.Width = 55;
            btn.Height = 35;
            btn.Background = new SolidColorBrush(colorRedBgd);
            btn.Style = this.FindResource("SmallButtonStyle") as Style;
            btn.Content = ctrContent;
            btn.Click += new RoutedEventHandler(this.btn_click);
            Canvas.SetTop(btn, top);
            Canvas.SetLeft(btn, left);
            canvas1.Children.Add(btn);
        }

        /// <summary>
        /// Shared handler for every dynamic button and for the synthetic buttons made by auto-save,
        /// Shift+S and chip reads. It branches only on the sender's Name, so e may be null.
        /// </summary>
        private void btn_click(object sender, RoutedEventArgs e)
        {
            Button btnSender = sender as Button;
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            if ("btn_saveClaim" == btnSender.Name)
            {
                Console.WriteLine(setting.EnrollInfo.MarkNo + "  IsOpenESign: " + setting.SelectedCmpt.IsOpenESign + "  PicUrl: " + setting.EnrollInfo.PicUrl);

                //开启电子签名且尚未签名时，提示签名
                if (setting.SelectedCmpt.IsOpenESign && string.IsNullOrWhiteSpace(setting.EnrollInfo.PicUrl))
                {
                    // When the competition requires an electronic signature and none is stored
                    // yet, the signing dialog must be accepted. Closing it with a false result
                    // ends the save.
                    SignTipPage signTipPage = new SignTipPage();
                    bool? signResult = signTipPage.ShowDialog();
                    if (!signResult.Value)
                    {
                        return;
                    }
                }

                //验证输入框与获取的选手是否一致
                if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD)
                {
                    // The save is refused if the input box has been changed since the lookup. In
                    // ID-card mode the text must equal either the loaded ID number or the race
                    // number.
                    if (this.IdentityCard.Text != setting.EnrollInfo.IdentityNo && this.IdentityCard.Text != setting.EnrollInfo.MarkNo)
                    {
                        string errorMessage = "输入框与获取的身份证号或号码不一致，无法保存！";
                         setting.EnrollInfo.Message = errorMessage;
                         _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                         MessageBox.Show(errorMessage);
                         return;
                    }
                }
                else if (Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
                {
                    if (this.IdentityCard.Text != setting.EnrollInfo.MarkNo)
                    {
                        string errorMessage = "输入框与获取的参赛号不一致，无法保存！";
                        setting.EnrollInfo.Message = errorMessage;
                        _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                        MessageBox.Show(errorMessage);
                        return;
                    }
                }
                else if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
                {
                    if (this.EnrollIdentityCard.Text != setting.EnrollInfo.IdentityNo && this.EnrollIdentityCard.Text != setting.EnrollInfo.MarkNo)
                    {
                        string errorMessage = "输入框与获取的身份证号或参赛号不一致，无法保存！";
                        setting.EnrollInfo.Message = errorMessage;
                        _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                        MessageBox.Show(errorMessage);
                        return;
                    }
                }
                // Up to here nothing has been sent. From this point each goods control is checked
                // and turned into a save record.
                setting.EnrollInfo.Message = Global.MSG_CONT_RUNNING;
                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);

                //1.先验证数据

                string lbRemark1 = "";
                string lbRemark2 = "";

                // One save record is built per goods item, in form order. Any item that fails its
                // check returns before anything is sent.
                List<VM_GOODSINFO_SAVE> goodsList = new List<VM_GOODSINFO_SAVE>();

                foreach (VM_GOODSINFO item in goodsListToDo)
                {
                    string goodsID = item.Goods_id;
                    VM_GOODSINFO_SAVE tmpSaveInfo = new VM_GOODSINFO_SAVE();
                    tmpSaveInfo.goods_id = goodsID;
                    tmpSaveInfo.goods_model = "";
                    tmpSaveInfo.claim_input = "";
                    tmpSaveInfo.claim_status = "";
                    if (item.Goods_classify == "1")
                    {
                        //是否可更换
                        if (item.Goods_replace == "0")
                        {
                            //可更换 更换按钮可用
                            //判断选择的型号（尺码）的库存是否足够
                            ComboBox tmpCmp = canvas1.FindName("combox_" + goodsID) as ComboBox;
                            // A replaceable size must have a selection, and chkGoodsModelExist
                            // must confirm stock. On a shortage it has already shown its message,
                            // so this branch just returns.
                            if (tmpCmp.SelectedValue == null)
                            {
                                string selectTxt = string.Format(Global.MSG_CONT_MUSTSELECT, item.Goods_name);
                                setting.EnrollInfo.Message = selectTxt;
                                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                                MessageBox.Show(selectTxt);
                                return;
                            }
                            else
                            {
                                //如果改库存信息中数量不足，显示库存不足，清除已选型号或尺码
                                if (!chkGoodsModelExist(goodsID, tmpCmp.SelectedValue.ToString(), false))
                                {
                                    return;
                                }
                                else
                                {
                                    tmpSaveInfo.goods_model = tmpCmp.SelectedValue.ToString();
                                    // The model chosen for goods id "1" is also passed on
                                    // separately to saveEnrollClaim.
                                    if (goodsID == "1")
                                    {
                                        lbRemark1 = tmpCmp.SelectedValue.ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            //不可更换 尺码的话从注册接口得到的值传进去
                        }
                    }
                    else if (item.Goods_classify == "2")
                    {
                        //可编辑项目 判断值
                        if (item.Allot_type == "1")
                        {
                            TextBox tmpTbx = canvas1.FindName("textbox_" + goodsID) as TextBox;
                            // An editable text box must not be empty. The value entered for goods
                            // id "2" is also passed on separately.
                            if (string.IsNullOrEmpty(tmpTbx.Text))
                            {
                                string selectTxt = string.Format(Global.MSG_CONT_MUST, item.Goods_name);
                                setting.EnrollInfo.Message = selectTxt;
                                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                                MessageBox.Show(selectTxt);
                                return;
                            }
                            tmpSaveInfo.claim_input = tmpTbx.Text;
                            if (goodsID == "2")
                            {
                                lbRemark2 = tmpTbx.Text;
                            }
                        }

                    }
                    else if (item.Goods_classify == "3")
                    {
                        RadioButton radio1 = canvas1.FindName("radio1_" + goodsID) as RadioButton;
                        RadioButton radio2 = canvas1.FindName("radio2_" + goodsID) as RadioButton;
                        // Option 1 is saved as status "0" and option 2 as "1". Neither checked
                        // leaves the status empty and stops the save.
                        if (radio1.IsChecked == true)
                        {
                            tmpSaveInfo.claim_status = "0";
                        }
                        else if(radio2.IsChecked == true)
                        {
                            tmpSaveInfo.claim_status = "1";
                        }

                        if (string.IsNullOrEmpty(tmpSaveInfo.claim_status))
                        {
                            string selectTxt = string.Format(Global.MSG_CONT_MUSTSELECT, item.Goods_name);
                            setting.EnrollInfo.Message = selectTxt;
                            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                            MessageBox.Show(selectTxt);
                            return;
                        }
                    }
                    goodsList.Add(tmpSaveInfo);
                }
                // Example: one size goods and one status goods produce a two-element JSON array
                // holding the goods_id, goods_model, claim_input and claim_status keys.
                string saveListJson = LitJson.JsonMapper.ToJson(goodsList);

                //备注
                TextBox tb1 = canvas1.FindName("textbox_remark") as TextBox;
                // FindName returns the remark box registered by showGoods. The form is only drawn
                // together with it.
                string remark = tb1.Text;

                LogUtil.ConsoleNowTime("保存前");
                string remarkRepresent = "";
                // The proxy flag is set here from the mode, overriding whatever the record held.
                if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD || Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
                {
                    setting.EnrollInfo.IsRepresent = 0;
                    remarkRepresent = "";
                }
                else if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
                {
                    setting.EnrollInfo.IsRepresent = 1;
                    string name = setting.RepresentInfo.ReadName;
                    string no = setting.RepresentInfo.ReadIdentityNo;
                    // With no card read stored for the proxy, the remark is just the typed text.
                    // Otherwise the read number and name are appended when the typed text does not
                    // already contain them. Example: typed "A", read number "B1", name "N" gives
                    // "A,B1,N".
                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(no))
                    {
                        remarkRepresent = RepresentIdentityCard.Text;
                    }
                    else
                    {
                        remarkRepresent = RepresentIdentityCard.Text;
                        if (!RepresentIdentityCard.Text.Contains(no))
                        {
                            remarkRepresent = remarkRepresent + "," + no;
                        }

                        if (!RepresentIdentityCard.Text.Contains(name))
                        {
                            remarkRepresent = remarkRepresent + "," + name;
                        }
                    }
                }

                //@param lbRemark1-物品1改变型号（尺码）
                //@param lbRemark2-物品2改变设备号
                saveEnrollClaim(setting, remark, remarkRepresent, saveListJson, lbRemark2, lbRemark1);
            }
            else if (btnSender.Name == "btn_againClaim")
            {
                // A re-claim needs confirmation. It redraws the page with isAgainFlg true, which
                // skips the server claim-status check.
                MessageBoxResult result = MessageBox.Show("警告！确定要重新再领吗？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    resetLeftRight(true);
                }
            }
            else if (btnSender.Name.Contains("btn_chgmodel_"))
            {
                // The goods id comes from the button's own name, so no registered name is needed
                // for the change buttons.
                string goodsId = btnSender.Name.Replace("btn_chgmodel_", "");
                ComboBox tmpCmp = canvas1.FindName("combox_" + goodsId) as ComboBox;
                if (tmpCmp.SelectedValue == null)
                {
                    string selectTxt = string.Format(Global.MSG_CONT_MUSTSELECT, "型号或尺码");
                    setting.EnrollInfo.Message = selectTxt;
                    _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                    MessageBox.Show(selectTxt);
                    return;
                }
                else
                {
                    // Passing true makes the stock check report its result on the status label
                    // only, without a dialog.
                    chkGoodsModelExist(goodsId, tmpCmp.SelectedValue.ToString(), true);
                }
            }
        }

        /// <summary>
        /// Sends the claim to the server. An empty error string counts as success and moves on to
        /// the next runner or proxy step; any other string is shown on the status label, and the
        /// form stays for a retry.
        /// </summary>
        private void saveEnrollClaim(VM_InfoSetting setting, string remark, string remarkRepresent,
         string jsonData, string chgDeviceId, string chgClothesSize)
        {
            string claimErr = JsonToObject.saveEnrollClaim(setting.CmptID, setting.SelectedWork.WorkId,
               setting.EnrollInfo.EnrollId, setting.BagUserId, setting.SelectedWorkChannel.WorkChannelId,
               remark, jsonData, setting.EnrollInfo.ClaimType, setting.EnrollInfo.IsRepresent,
               remarkRepresent, chgDeviceId, chgClothesSize, setting.EnrollInfo.RoadId);
            LogUtil.ConsoleNowTime("保存后");
            if (string.IsNullOrEmpty(claimErr))
            {
                // The input is cached before it is cleared. In auto-cycle mode it is both marked
                // as finished and passed to the server as the point after which the next unclaimed
                // number is fetched.
                string cacheCardNo = this.IdentityCard.Text;

                IdentityCard_ClearRight();
                this.IdentityCard.Text = "";
                //保存成功后跳转到下一个领取选手
                if (Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO && Global.IsAutoCircleMarkNo)
                {
                    setting.ClaimFinish(cacheCardNo);
                    MessageBoxResult result = MessageBox.Show("警告！确定要自动加载下一个未领选手吗？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.OK)
                    {
                        // A non-empty result becomes the new input, and a manual-type lookup ("1")
                        // starts at once. The return skips the success dialog and the proxy
                        // prompts below.
                        string markNoArr = JsonToObject.getNotreceveList(setting.CmptID, setting.SelectedWork.WorkId, cacheCardNo);
                        if (string.IsNullOrEmpty(markNoArr))
                        {
                            setting.EnrollInfo.Message = "";
                            _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                            MessageBox.Show("该工作项已经没有未领取的参赛选手了！");
                            return;
                        }
                        else
                        {
                            this.IdentityCard.Text = markNoArr;
                            IdentityCard_Chk("1");
                            return;
                        }

                    }
                }
                else
                {
                    // Outside auto-cycle mode a success notice is shown modally, with 1000 passed
                    // as its display time.
                    WaitPage waitPage = new WaitPage();
                    waitPage.initShowMsg("领包成功！", 1000);
                    waitPage.ShowDialog();
                    //加载多个人脸用的
                    if (enrollList.Count > 0)
                    {
                        // The runner just saved is the last entry, so it is removed. Any entry
                        // still left is loaded with its own stored claim type.
                        enrollList.RemoveAt(enrollList.Count - 1);
                        if (enrollList.Count > 0)
                        {
                            IdentityCard_Chk_Next( enrollList[enrollList.Count - 1].ClaimType);
                        }
                    }
                }


                // In proxy mode, keeping the proxy clears only the runner field. Declining clears
                // both fields and puts focus back on the proxy field.
                if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
                {
                    MessageBoxResult result = MessageBox.Show("警告！此代领者继续代领其他人吗？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.OK)
                    {
                        EnrollIdentityCard.Text = "";
                        EnrollIdentityCard.Focus();
                    }
                    else
                    {
                        RepresentIdentityCard.Text = "";
                        EnrollIdentityCard.Text = "";
                        RepresentIdentityCard.Focus();
                    }
                }
                // The status line is cleared on success, after the follow-up steps have posted
                // their own messages.
                setting.EnrollInfo.Message = "";
                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            }
            else
            {
                setting.EnrollInfo.Message = claimErr;
                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
            }
        }


        //判断型号或尺码是否可选中且有足够的库存
        private bool chkGoodsModelExist(string goodsId, string goodsModel, bool isChgBtnFLg)
        {
            // Returns true when the server reports enough stock of goodsModel. The enroll field of
            // the matching goods is sent along; it is "" if goodsId is not in goodsListToDo.
            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            //自动换的字段名
            string enrollField = "";
            foreach (VM_GOODSINFO item in goodsListToDo)
            {
                if (item.Goods_id == goodsId)
                {
                    enrollField = item.Enroll_field;
                    break;
                }
            }

            if (JsonToObject.getGoodsModelExistInfo(setting.CmptID, goodsId, goodsModel, setting.EnrollInfo.EnrollId, enrollField))
            {
                // A stock confirmation is only posted for the change button. During a save a
                // positive result stays silent.
                if (isChgBtnFLg)
                {
                    string msg = "型号或尺码[ " + goodsModel + " ]库存足够，可更换。";
                    setting.EnrollInfo.Message = msg;
                    _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                }
            }
            else
            {
                string msg = "型号或尺码[ " + goodsModel + " ]库存不足，不可更换！";
                setting.EnrollInfo.Message = msg;
                _syncContext.Post(UpdateMessageStatus, setting.EnrollInfo.Message);
                // A shortage is always posted to the status label. During a save it also shows a
                // dialog, because the save is stopped.
                if (!isChgBtnFLg)
                {
                    MessageBox.Show(msg);
                }
                return false;
            }
            return true;
        }
        #endregion

        #region 硬件处理
        #region 机芯处理
        //接收写卡机芯片号处理
        private void deviceIdChange(string _deviceId)
        {
            // Called from the reader worker thread. Posting hands the id to the UI thread, where
            // canvas1 can be touched.
            _syncContext.Post(deviceIdChangeRunToDo, _deviceId);
        }

        /// <summary>
        /// This counts chip reads that arrive while the save confirmation is still open. Only the
        /// first read shows the dialog; later reads just overwrite the text box and return. The
        /// count goes back to 0 after the dialog is answered, or when handling a read fails.
        /// </summary>
        private int autoMsgCnt = 0;
        private void deviceIdChangeRunToDo(object _deviceId)
        {
            // Chip reads are ignored unless an editable device-id box is on the canvas and the id
            // is non-empty. The worker posts empty reads too, and they stop here.
            if (!string.IsNullOrEmpty(crl_device_id))
            {
                if (_deviceId != null && !string.IsNullOrEmpty(_deviceId.ToString()))
                {
                    try
                    {
                        autoMsgCnt += 1;
                        // The read always overwrites the box text, even while an earlier read's
                        // dialog is still open.
                        TextBox tbxCtr = canvas1.FindName(crl_device_id) as TextBox;
                        tbxCtr.Text = _deviceId.ToString();
                        if (autoMsgCnt > 1)
                        {
                            return;
                        }

                        // MessageBox.Show runs a nested message loop, so posts from the worker
                        // keep arriving during the dialog. That is why the counter check above is
                        // needed.
                        MessageBoxResult result = MessageBox.Show("读取手环芯片号成功，确定要保存吗？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        if (result == MessageBoxResult.OK)
                        {
                            Button btn = new Button();
                            btn.Name = "btn_saveClaim";
                            btn_click(btn, null);
                        }
                        autoMsgCnt = 0;
                    }
                    catch (Exception ex)
                    {
                        autoMsgCnt = 0;
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }
        #endregion
        #region 机芯、读卡器自动检测连接处理
        /// <summary>
        /// Each worker polls one hardware reader: the first the chip/tag reader, the second the ID
        /// card reader.
        /// </summary>
        BackgroundWorker runHandleWorker;
        BackgroundWorker runHandleWorkerIDCard;
        /// <summary>
        /// Counts consecutive empty reads, including passes where no reader could be opened. On
        /// reaching Global.THREAD_AGAINCNT, the open reader is closed and the flags reset.
        /// </summary>
        private int emptyIdCnt = 0;
        /// <summary>
        /// At most one of the two flags is true. It marks which reader is currently open, so later
        /// passes read from it without reconnecting.
        /// </summary>
        private bool NFC_RUN_FLG = false;
        private bool RFID_RUN_FLG = false;

          //机芯、读卡器自动检测连接处理
        private void RunHandleWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Loops until cancelled. It reads from the open reader, or otherwise tries to open the
            // NFC device first and the RFID reader second, and posts every result to the UI
            // thread.
            MPRW_DllImport mprwInstance = MPRW_DllImport.GetInstance();
            BackgroundWorker worker = sender as BackgroundWorker;
            while (true)
            {
                try
                {
                    if (worker.CancellationPending)
                    {
                        break;
                    }
                    
                    string outDeviceId = "";
                    // While a reader is flagged as open it is read directly each pass, and the
                    // status text is refreshed with its type.
                    if (NFC_RUN_FLG)
                    {
                        //发送值
                        Global.MainWindowVM.ReaderStatusNFC = string.Format(Global.MSG_CONT_LINK_OK, Global.MSG_CONT_NFCREADCARD);
                        outDeviceId = mprwInstance.getMarkNoInfo();
                        deviceIdChange(outDeviceId);
                        Console.WriteLine("读到的NFC卡：" + outDeviceId);
                    }
                    else if (RFID_RUN_FLG)
                    {
                        //发送值
                        Global.MainWindowVM.ReaderStatusNFC = string.Format(Global.MSG_CONT_LINK_OK, Global.MSG_CONT_RFIDREADCARD);
                        outDeviceId = ReaderWADLL.GetInstance().ThreadReaderEPC();
                        deviceIdChange(outDeviceId);
                        Console.WriteLine("读到的超高频：" + outDeviceId);
                    }
                    else if (mprwInstance.OpenAPIDevice())
                    {
                        // The NFC device is opened before the RFID reader is tried, so when both
                        // could connect, NFC is used.
                        NFC_RUN_FLG = true;
                        RFID_RUN_FLG = false;
                        //发送值
                        Global.MainWindowVM.ReaderStatusNFC = string.Format(Global.MSG_CONT_LINK_OK, Global.MSG_CONT_NFCREADCARD);
                        outDeviceId = mprwInstance.getMarkNoInfo();
                        deviceIdChange(outDeviceId);
                        Console.WriteLine("读到的NFC卡：" + outDeviceId);
                    }
                    else if ( ReaderWADLL.GetInstance().ConnectReader())
                    {
                        NFC_RUN_FLG = false;
                        RFID_RUN_FLG = true;
                        //发送值
                        Global.MainWindowVM.ReaderStatusNFC = string.Format(Global.MSG_CONT_LINK_OK, Global.MSG_CONT_RFIDREADCARD);
                        outDeviceId = ReaderWADLL.GetInstance().ThreadReaderEPC();
                        deviceIdChange(outDeviceId);
                        Console.WriteLine("读到的超高频：" + outDeviceId);
                    }
                    else if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD
                       || Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO || Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
                    {
                        // The "not linked" status is only shown in the three claim modes.
                        Global.MainWindowVM.ReaderStatusNFC = string.Format(Global.MSG_CONT_LINK_NG, "NFC手环/超高频读卡器");
                        Console.WriteLine("请连接读卡器");
                    }
                    // Example: with Global.THREAD_AGAINCNT at 5, five empty passes in a row close
                    // the reader. The next pass then tries to reconnect, preferring NFC again.
                    if (outDeviceId == "")
                    {
                        emptyIdCnt++;
                    }
                    else
                    {
                        emptyIdCnt = 0;
                    }

                    // Only the reader marked as open is closed. Both flags are then cleared, so
                    // the next pass goes back to the connection attempts.
                    if (emptyIdCnt >= Global.THREAD_AGAINCNT)
                    {
                        emptyIdCnt = 0;
                        if (NFC_RUN_FLG)
                        {
                            mprwInstance.CloseAPIDevice();
                        }
                        else if (RFID_RUN_FLG)
                        {
                            ReaderWADLL.GetInstance().CloseReader();
                        }
                        NFC_RUN_FLG = false;
                        RFID_RUN_FLG = false;
                    }
                    // Every pass ends with a wait of Global.THREAD_WAITTIME milliseconds.
                    Thread.Sleep(Global.THREAD_WAITTIME);

                    
                }
                catch (Exception ex)
                {
                    LogUtil.writeExceptionLog(ex);
                }
            }
        }
        #endregion
        #region 身份证读卡器
        /// <summary>
        /// Polls the ID card reader while SdkAPIUtil.APIRUN_FLG is set. A new card number is posted
        /// to ReadInfoByCardId on the UI thread.
        /// </summary>
        private void RunHandleWorkerIDCard_DoWork(object sender, DoWorkEventArgs e)
        {
            SdkAPIUtil sdkAPIUtil = SdkAPIUtil.GetInstance();
            BackgroundWorker worker = sender as BackgroundWorker;
            // Holds the last number posted, so a card left on the reader is handled once. Example:
            // reads "X", "X", "", "X" post at the first and fourth read only.
            string cacheCID = "";
            while (true)
            {
                try
                {
                    if (worker.CancellationPending)
                    {
                        break;
                    }
                    if (SdkAPIUtil.APIRUN_FLG)
                    {
                        string cardid = sdkAPIUtil.getIdentityCardInfo();
                        Console.WriteLine("----sdkAPIUtil----卡号" + cardid);
                        // An empty read resets the cached number, so the same card placed again
                        // counts as a new read.
                        if (cardid != "" && cacheCID != cardid)
                        {
                            cacheCID = cardid;
                            _syncContext.Post(ReadInfoByCardId, cardid);
                        }
                        else if (cardid == "")
                        {
                            cacheCID = "";
                        }
                    }
                    Thread.Sleep(Global.THREAD_WAITTIME);
                }
                catch (Exception ex)
                {
                    LogUtil.writeExceptionLog(ex);
                }
            }
        }

        //所有页面与身份证读卡相关的操作都在这里处理
        private void ReadInfoByCardId(object cid)
        {
            // Runs on the UI thread and handles every card read for this page.
            if (cid != null && !string.IsNullOrEmpty(cid.ToString()))
            {
                // In ID-card and race-number modes, a card read replaces whatever was typed and
                // starts a card-type lookup ("0").
                if (Global.ACTIVE_TAG == Global.CONST_TAG_IDENTITYCARD || Global.ACTIVE_TAG == Global.CONST_TAG_MARKNO)
                {
                    IdentityCard_Clear();
                    // Thread.Sleep here pauses the UI thread for half a second after the clear,
                    // before the number is filled in.
                    Thread.Sleep(500);
                    this.IdentityCard.Text = cid.ToString();
                    IdentityCard_Chk("0");
                    this.IdentityCard.Focus();
                }
                else if (Global.ACTIVE_TAG == Global.CONST_TAG_REPRESENT)
                {
                    // In proxy mode the read goes to the proxy or the runner field, whichever the
                    // GotFocus handlers or init last selected.
                    if (Global.IsReadRepresentCardId)
                    {
                        this.RepresentIdentityCard.Text = cid.ToString();
                    }
                    else if (Global.IsReadEnrollCardId)
                    {
                        this.EnrollIdentityCard.Text = cid.ToString();
                    }
                   
                    // The lookup starts only once both fields are filled. Their values are held
                    // across IdentityCard_Clear and written back before the check.
                    if (!string.IsNullOrEmpty(this.RepresentIdentityCard.Text) && !string.IsNullOrEmpty(this.EnrollIdentityCard.Text))
                    {
                        string tmp = this.EnrollIdentityCard.Text;
                        string tmp1 = this.RepresentIdentityCard.Text;
                        IdentityCard_Clear();
                        Thread.Sleep(500);
                        this.EnrollIdentityCard.Text = tmp;
                        this.RepresentIdentityCard.Text = tmp1;
                        IdentityCard_Chk("0");
                        this.EnrollIdentityCard.Focus();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 按键事件处理
        /// <summary>
        /// Logs each key press, then treats Shift+S as the save button. That only works while
        /// crl_save_exist shows a drawn save form.
        /// </summary>
        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("crl_save_exist:"+crl_save_exist+",Modifiers:" + e.KeyboardDevice.Modifiers + ",Key:" + e.Key);
            Console.WriteLine((crl_save_exist && e.KeyboardDevice.Modifiers == (ModifierKeys.Shift) && e.Key == Key.S)?"----true":"----false");
            // Modifiers must equal Shift alone, so Ctrl+Shift+S does not trigger a save.
            if (crl_save_exist && e.KeyboardDevice.Modifiers == (ModifierKeys.Shift) && e.Key == Key.S)
            {
                Button btn = new Button();
                btn.Name = "btn_saveClaim";
                btn_click(btn, null);
            }
        }
        #endregion
        #region 代领输入框事件处理
        /// <summary>
        /// Enter on the proxy field moves focus to the runner field. An empty proxy field is
        /// refused.
        /// </summary>
        private void RepresentIdentityCard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.IsNullOrEmpty(RepresentIdentityCard.Text))
                {
                    MessageBox.Show("请输入代领者身份信息！");
                    return;
                }
                VM_InfoSetting setting = VM_InfoSetting.GetInstance();
                // If the typed proxy identity differs from the last card read, the stored read
                // name and number are discarded, so the save does not append another person's
                // details to the proxy remark.
                if (RepresentIdentityCard.Text != setting.RepresentInfo.ReadIdentityNo)
                {
                    setting.RepresentInfo = new VM_RepresentInfo();
                }
                EnrollIdentityCard.Focus();
            }
        }

        /// <summary>
        /// Enter on the runner field needs both identities, keeps both texts across the clear, and
        /// starts a manual-type lookup ("1").
        /// </summary>
        private void EnrollIdentityCard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.IsNullOrEmpty(RepresentIdentityCard.Text))
                {
                    MessageBox.Show("请输入代领者身份信息！");
                    return;
                }
                if (string.IsNullOrEmpty(EnrollIdentityCard.Text))
                {
                    MessageBox.Show("请输入参赛者身份信息！");
                    return;
                }
                string tmp = this.EnrollIdentityCard.Text;
                string tmp1 = this.RepresentIdentityCard.Text;
                IdentityCard_Clear();
                this.EnrollIdentityCard.Text = tmp;
                this.RepresentIdentityCard.Text = tmp1;
                IdentityCard_Chk("1");
            }
        }

        //代领人
        private void RepresentIdentityCard_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the proxy field sends the next ID card read into it.
            Global.IsReadRepresentCardId = true;
            Global.IsReadEnrollCardId = false;
        }
        //参赛者
        private void EnrollIdentityCard_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the runner field sends the next ID card read into it instead.
            Global.IsReadRepresentCardId = false;
            Global.IsReadEnrollCardId = true;
        }

        #endregion
}
}
