/*
 * Holds the bindable state of the main window. Each of the five backed properties raises
 * PropertyChanged with its own name on every set, even when the value is unchanged, so a bound
 * view refreshes. NewVers and NewVersionUrl are plain auto-properties that raise nothing, so bound
 * controls would not see them change; the main window reads them directly when the version text is
 * clicked.
 */
using System.ComponentModel;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 主画面（标题、版本、读卡器状态）
    /// </summary>
    public class MainWindowsVM : INotifyPropertyChanged
    {
        private string version = "";
        private string newVersion = "";
        private string cmptTitle = "";
        private string readerStatusSFZ = "";
        private string readerStatusNFC = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public string NewVers { get; set; } = "";
        public string NewVersionUrl { get; set; } = "";

        public string Version
        {
            get { return this.version; }
            set { this.version = value; this.OnPropertyChanged("Version"); }
        }

        public string NewVersion
        {
            get { return this.newVersion; }
            set { this.newVersion = value; this.OnPropertyChanged("NewVersion"); }
        }

        public string CMPTTitle
        {
            get { return this.cmptTitle; }
            set { this.cmptTitle = value; this.OnPropertyChanged("CMPTTitle"); }
        }

        public string ReaderStatusSFZ
        {
            get { return this.readerStatusSFZ; }
            set { this.readerStatusSFZ = value; this.OnPropertyChanged("ReaderStatusSFZ"); }
        }

        public string ReaderStatusNFC
        {
            get { return this.readerStatusNFC; }
            set { this.readerStatusNFC = value; this.OnPropertyChanged("ReaderStatusNFC"); }
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // Copying the handler first stops a subscriber that detaches between the null check
            // and the call from causing a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
