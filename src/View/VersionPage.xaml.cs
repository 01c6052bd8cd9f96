/*
 * Shows a notice that a newer version exists. setLBLMessage stores the version and the URL, and
 * the link button opens that URL through the shell and then ends the process. Cancel just closes
 * the dialog.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using RenviNia.Util;

namespace RenviNia.View
{
    public partial class VersionPage
    {
        private SynchronizationContext _syncContext;

        private string Newversion = "";

        private string Verurl = "";

        public VersionPage()
        {
            _syncContext = SynchronizationContext.Current;
            InitializeComponent();
        }

        public void setLBLMessage(string newversion, string verurl)
        {
            Newversion = newversion;
            // A timestamp query of 14 digits is appended so that each opened URL differs. The
            // label shows the URL without it.
            Verurl = verurl + "?" + DateTime.Now.ToString("yyyyMMddHHmmss");
            LBL_Message.Text = "发现最新版本[" + Newversion + "]，请点击下载(" + verurl + ")";
        }

        private void BTN_LINK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // On success the process exits right after the launch. If the launch throws, the
                // error is logged and the dialog stays open.
                Process.Start(new ProcessStartInfo(Verurl) { UseShellExecute = true });
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
            }
        }

        private void BTN_CANCEL_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
