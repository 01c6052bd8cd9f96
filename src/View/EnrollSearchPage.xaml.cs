/*
 * Searches enrolment records by a typed key and draws the results by hand on a canvas, then lets
 * the user delete what was found. A search starts from Enter in the key box or from the search
 * button. It calls JsonToObject.getEnrollWorkInfoList with the singleton's CmptID and the key,
 * then reads the singleton's ClaimEnrollSearchList. Consecutive rows that share a MarkNo form one
 * block: a header with name, item and mark number, then one row per work item. The block count is
 * kept in enrollCnt, and the delete handler uses it to allow deletion only when a single block is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using RenviNia.Model;
using RenviNia.ViewModel;

namespace RenviNia.View
{
    public partial class EnrollSearchPage
    {
        /// <summary>
        /// Captured in the constructor. Every status update is posted through it, so each update is
        /// queued and runs in posting order rather than at once.
        /// </summary>
        private SynchronizationContext _syncContext;

        /// <summary>
        /// Number of person blocks drawn by the last search. It counts changes of MarkNo, not rows.
        /// </summary>
        private int enrollCnt;

        private Color colorRedLine = (Color)ColorConverter.ConvertFromString("#ce3939");

        private Color colorGrayBgd = (Color)ColorConverter.ConvertFromString("#F1F5F6");

        private Color colorGrayLine = (Color)ColorConverter.ConvertFromString("#D3D5D4");

        public EnrollSearchPage()
        {
            // The page must be constructed on the UI thread, because this context is later used to
            // reach LBL_Message.
            _syncContext = SynchronizationContext.Current;
            InitializeComponent();
            this.DataContext = VM_InfoSetting.GetInstance();
        }

        private void UpdateMessageStatus(object status)
        {
            LBL_Message.Content = status.ToString();
        }

        public void init()
        {
        }

        private void SearchKeyClear_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SearchKey.Text = "";
        }

        private void SearchKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getEnrollListShow();
            }
        }

        private void BTN_Search_Click(object sender, RoutedEventArgs e)
        {
            getEnrollListShow();
        }

        private void getEnrollListShow()
        {
            // An empty key stops here, before the canvas is cleared, so the previous results stay
            // visible.
            if (string.IsNullOrEmpty(SearchKey.Text))
            {
                MessageBox.Show("请输入号码牌/姓名/手机号!");
                return;
            }
            // This handler runs on the UI thread, so the posted update runs only after the method
            // returns. It is followed by the error or summary posted later, which replaces it.
            _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), Global.MSG_CONT_RUNNING);
            canvas1.Children.Clear();

            // Column positions are fractions of the current canvas width. For a width of 900 the
            // header columns sit at 30, 150, 330, 450, 630 and 750, and the work-row columns at
            // 20, 220, 320 and 520.
            double width = canvas1.ActualWidth;
            double captionSize = 14;
            double textSize = 18;
            double top = 0;
            double lineLeft = 1;
            double lineRight = width - 1;
            double nameCaptionLeft = 30;
            double nameLeft = width / 6;
            double itemCaptionLeft = width / 3 + 30;
            double itemLeft = width * 3 / 6;
            double markCaptionLeft = width * 2 / 3 + 30;
            double markLeft = width * 5 / 6;
            double workLeft = 20;
            double iconLeft = width * 2 / 9 + 20;
            double claimTimeLeft = width * 3 / 9 + 20;
            double operatorLeft = width * 5 / 9 + 20;

            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            string error = JsonToObject.getEnrollWorkInfoList(setting.CmptID, SearchKey.Text);
            // On an error the canvas stays cleared and only the status label shows the returned
            // text.
            if (!string.IsNullOrEmpty(error))
            {
                _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), error);
                return;
            }

            List<VM_ClaimEnroll> enrollList = setting.ClaimEnrollSearchList;
            string lastMarkNo = "";
            List<string> representNotes = new List<string>();
            enrollCnt = 0;

            foreach (VM_ClaimEnroll enroll in enrollList)
            {
                // A new block starts whenever MarkNo differs from the previous row. Rows with
                // MarkNo A, A, B give two headers and enrollCnt 2, but A, B, A would give three,
                // so the grouping depends on rows arriving ordered by MarkNo. A row with an empty
                // MarkNo always starts its own block.
                if (lastMarkNo == "" || lastMarkNo != enroll.MarkNo)
                {
                    // close the previous person's block with the list of representatives
                    if (lastMarkNo != "" && representNotes.Count > 0)
                    {
                        // Notes are joined with a full-width comma and wrapped in parentheses. Two
                        // notes x and y become "(x，y)", drawn centred across the whole width.
                        string notes = "";
                        foreach (string note in representNotes)
                        {
                            if (notes != "")
                            {
                                notes += "，";
                            }
                            notes += note;
                        }
                        notes = "(" + notes + ")";
                        AddControlLabelWH(notes, top, 0, textSize, width, HorizontalAlignment.Center);
                        top += 40;
                        drawLine(lineLeft, top, lineRight, top, colorGrayLine);
                    }
                    // Leaves a 50-unit gap between blocks and only 2 above the first.
                    top += lastMarkNo != "" ? 50 : 2;

                    // White strip drawn first so that it sits under the header lines and labels
                    // added after it.
                    TextBlock header = new TextBlock();
                    header.Background = Brushes.White;
                    header.Width = width;
                    header.Height = 60;
                    Canvas.SetTop(header, top);
                    Canvas.SetLeft(header, 0);
                    canvas1.Children.Add(header);

                    drawLine(lineLeft, top, lineRight, top, colorRedLine);
                    top += 20;
                    AddControlLabel("姓\u3000名", top, nameCaptionLeft, captionSize);
                    // Values use a larger font than their captions and are raised 3 units to line
                    // up with them.
                    AddControlLabel(enroll.Name, top - 3, nameLeft, textSize);
                    AddControlLabel("项\u3000目", top, itemCaptionLeft, captionSize);
                    AddControlLabel(enroll.ItemName, top - 3, itemLeft, textSize);
                    AddControlLabel("号码牌", top, markCaptionLeft, captionSize);
                    AddControlLabel(enroll.MarkNo, top - 3, markLeft, textSize);
                    top += 40;
                    drawLine(lineLeft, top, lineRight, top, colorRedLine);
                    top += 1;
                    enrollCnt++;
                    // Starts a fresh list for the new person. The previous list has already been
                    // drawn above.
                    representNotes = new List<string>();
                }
                lastMarkNo = enroll.MarkNo;

                // Representative notes are only collected here. They are drawn once the block
                // ends, either when the next MarkNo starts or after the loop.
                if (enroll.IsRepresent == 1)
                {
                    representNotes.Add(enroll.WorkName + "代领者：" + enroll.RemarkRepresent);
                }
                AddControlLabel(enroll.WorkName, top, workLeft, textSize);
                // Only rows whose IsClaim is "0" get the icon, claim time and operator. Any other
                // value leaves just the work name on the row.
                if (enroll.IsClaim == "0")
                {
                    AddControlImage("Resources/search-success.png", top + 7, iconLeft, 20, 20);
                    string claimTime = enroll.ClaimTime;
                    // Keeps only the first 16 characters of a longer time. Shorter or empty values
                    // are shown as they are.
                    if (!string.IsNullOrEmpty(claimTime) && claimTime.Length >= 16)
                    {
                        claimTime = claimTime.Substring(0, 16);
                    }
                    AddControlLabel(claimTime, top, claimTimeLeft, textSize);
                    string operatorInfo = string.Format("通道{0}({1})\u3000{2}", enroll.OperatorChannel, enroll.OperatorName, enroll.OperatorRemark);
                    AddControlLabel(operatorInfo, top, operatorLeft, textSize);
                }
                top += 40;
                drawLine(lineLeft, top, lineRight, top, colorGrayLine);
                top += 1;
            }

            // The loop draws a block's notes only when the next block starts, so the notes of the
            // last block are drawn here.
            if (lastMarkNo != "" && representNotes.Count > 0)
            {
                string notes = "";
                foreach (string note in representNotes)
                {
                    if (notes != "")
                    {
                        notes += "，";
                    }
                    notes += note;
                }
                notes = "(" + notes + ")";
                AddControlLabelWH(notes, top, 0, textSize, width, HorizontalAlignment.Center);
                top += 40;
                drawLine(lineLeft, top, lineRight, top, colorGrayLine);
            }
            top += 50;
            // The canvas grows to fit the drawn content but never goes below 600.
            canvas1.Height = top > 600 ? top : 600;

            // Reports two different counts: person blocks from enrollCnt and raw rows from the
            // list.
            string summary = "共计\u3000" + enrollCnt + "\u3000人\u3000，\u3000" + enrollList.Count + "\u3000条";
            _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), summary);
            // The button is only made visible here. A search that finds nothing leaves it as it
            // was.
            if (enrollCnt > 0)
            {
                BTN_Delete.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Every caller passes equal y values, so all the lines drawn are horizontal separators.
        /// </summary>
        private void drawLine(double x1, double y1, double x2, double y2, Color _color)
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(_color);
            line.StrokeThickness = 1;
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
            line.HorizontalAlignment = HorizontalAlignment.Left;
            line.VerticalAlignment = VerticalAlignment.Center;
            canvas1.Children.Add(line);
        }

        private void AddControlLabel(string ctrContent, double top, double left, double ftSize)
        {
            Label label = new Label();
            label.FontSize = ftSize;
            label.Content = ctrContent;
            Canvas.SetTop(label, top);
            Canvas.SetLeft(label, left);
            canvas1.Children.Add(label);
        }

        private void AddControlLabelWH(string ctrContent, double top, double left, double ftSize, double lbWidth, HorizontalAlignment align)
        {
            Label label = new Label();
            label.FontSize = ftSize;
            label.Content = ctrContent;
            label.Width = lbWidth;
            label.HorizontalContentAlignment = align;
            Canvas.SetTop(label, top);
            Canvas.SetLeft(label, left);
            canvas1.Children.Add(label);
        }

        /// <summary>
        /// The relative path is resolved by WPF's pack/URI rules. Freezing makes the bitmap
        /// read-only before it is used as the image source.
        /// </summary>
        private void AddControlImage(string imgUrl, double top, double left, double imageWidth, double imageHeight)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(imgUrl, UriKind.RelativeOrAbsolute);
            bitmap.EndInit();
            bitmap.Freeze();

            Image image = new Image();
            image.Source = bitmap;
            image.Width = imageWidth;
            image.Height = imageHeight;
            Canvas.SetTop(image, top);
            Canvas.SetLeft(image, left);
            canvas1.Children.Add(image);
        }

        private void BTN_Delete_Click(object sender, RoutedEventArgs e)
        {
            // More than one person block in the last search blocks deletion. The whole result list
            // is sent below, so this keeps a delete to one person.
            if (enrollCnt > 1)
            {
                MessageBox.Show("警告！只能单条删除");
                return;
            }
            MessageBoxResult result = MessageBox.Show("警告！确定要删除当前工作项下的这条数据吗？", "消息提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (result != MessageBoxResult.OK)
            {
                return;
            }
            // Hidden before the call so that it cannot be clicked twice. It stays hidden after a
            // failure as well, and a new search is needed to show it again.
            BTN_Delete.Visibility = Visibility.Hidden;
            _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), Global.MSG_CONT_RUNNING);

            VM_InfoSetting setting = VM_InfoSetting.GetInstance();
            List<VM_ClaimEnroll> enrollList = setting.ClaimEnrollSearchList;
            // Sends every row of the last search result, not a single selected row, and gets back
            // how many failed.
            int errorCount = JsonToObject.DeleteEnrollClaimInfo(enrollList);
            if (errorCount > 0)
            {
                MessageBox.Show("【" + errorCount + "】条删除时出错!请重新检索后再删除");
                return;
            }
            _syncContext.Post(new SendOrPostCallback(UpdateMessageStatus), "删除成功");
            // Clearing the canvas is the only visible change on success. enrollCnt and the cached
            // list are left as they are.
            canvas1.Children.Clear();
        }
    }
}
