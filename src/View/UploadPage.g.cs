namespace RenviNia.View {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// UploadPage
    /// </summary>
    public partial class UploadPage : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private System.Threading.SynchronizationContext _syncContext;
        
        internal System.Windows.Controls.TextBlock LBL_Message;
        
        internal System.Windows.Controls.Button BTN_Upload;
        
        internal System.Windows.Controls.Button BTN_Cancel;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RenviNia;component/view/uploadpage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\View\UploadPage.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.LBL_Message = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.BTN_Upload = ((System.Windows.Controls.Button)(target));
            
            #line 36 "..\..\..\..\View\UploadPage.xaml"
            this.BTN_Upload.Click += new System.Windows.RoutedEventHandler(this.BTN_Upload_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.BTN_Cancel = ((System.Windows.Controls.Button)(target));
            
            #line 37 "..\..\..\..\View\UploadPage.xaml"
            this.BTN_Cancel.Click += new System.Windows.RoutedEventHandler(this.BTN_Cancel_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
