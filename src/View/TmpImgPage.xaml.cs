using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenviNia.View
{
    /// <summary>
    /// TmpImgPage.xaml の相互作用ロジック
    /// </summary>
    public partial class TmpImgPage : Window
    {
        public TmpImgPage()
        {
            InitializeComponent();
        }

        public void init(DrawingVisual _visual)
        {
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            //VisualからBitmapを作成する
            int width = (int)Global.ScorePaperWidth;
            int height = (int)Global.ScorePaperHeight;
            // Passing 0 for both DPI values makes WPF use 96 DPI, so one pixel equals one
            // device-independent unit. The casts above truncate the paper size to whole pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 0, 0, PixelFormats.Pbgra32);
            rtb.Render(_visual);
            img.Source = rtb;
            this.gd_main.Children.Add(img);
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window. It throws unless the window was opened with
            // ShowDialog.
            this.DialogResult = false;
        }
    }
}
