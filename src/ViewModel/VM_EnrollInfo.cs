/*
 * Carries one participant's data; every text value starts empty rather than null. Only
 * ReadPhotoURL raises PropertyChanged. A view bound to any other property shows the value present
 * when the binding was made and does not update when only that property is set later.
 */
using System.ComponentModel;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 参赛者信息
    /// </summary>
    public class VM_EnrollInfo : INotifyPropertyChanged
    {
        private string readPhotoURL = "";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Claim state is kept as text here, while IsRepresent below is an int that starts at 0.
        /// </summary>
        public string IsClaim { get; set; } = "";
        public string MemberName { get; set; } = "";
        public string RoadName { get; set; } = "";
        public string MarkNo { get; set; } = "";
        public string IdentityNo { get; set; } = "";
        public string PhoneNo { get; set; } = "";
        public string EnrollId { get; set; } = "";
        public string ClothesSize { get; set; } = "";
        public string DeviceId { get; set; } = "";
        public string GpsId { get; set; } = "";
        public string Remark { get; set; } = "";
        public string Remark1 { get; set; } = "";
        public string Remark2 { get; set; } = "";
        public string Remark3 { get; set; } = "";
        public string Remark4 { get; set; } = "";
        public string Remark5 { get; set; } = "";
        public string Remark6 { get; set; } = "";
        public string Remark7 { get; set; } = "";
        public string Remark8 { get; set; } = "";
        public string Sex { get; set; } = "";
        public string PhotoUrl { get; set; } = "";
        public string PhotoSUrl { get; set; } = "";
        public string RoadId { get; set; } = "";
        public string Country { get; set; } = "";
        public string TeamId { get; set; } = "";
        public string TeamName { get; set; } = "";
        public string PicUrl { get; set; } = "";
        public string Message { get; set; } = "";
        public string ClaimType { get; set; } = "";
        public int IsRepresent { get; set; }

        /// <summary>
        /// 读卡器读取的身份证照片（画面绑定）
        /// </summary>
        public string ReadPhotoURL
        {
            get { return this.readPhotoURL; }
            // PropertyChanged is raised on every set, even when the value is unchanged.
            set { this.readPhotoURL = value; this.OnPropertyChanged("ReadPhotoURL"); }
        }

        /// <summary>
        /// The handler is copied first so that a subscriber detaching between the check and the
        /// call cannot cause a NullReferenceException.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
