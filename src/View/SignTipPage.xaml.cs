/*
 * Confirmation dialog whose two buttons close it with a DialogResult, false for cancel and true
 * for upload, returned to the caller by ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;
namespace RenviNia.View
{
    /// <summary>
    /// SignTipPage.xaml 的交互逻辑
    /// </summary>
    public partial class SignTipPage : Window
    {
        public SignTipPage()
        {
            InitializeComponent();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes the window, which works only when it was opened with
            // ShowDialog.
            DialogResult = false;
        }

        private void BTN_Upload_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
