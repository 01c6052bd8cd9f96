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
    /// VersionPage
    /// </summary>
    public partial class VersionPage : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private System.Threading.SynchronizationContext _syncContext;
        
        private string Newversion = "";
        
        private string Verurl = "";
        
        internal System.Windows.Controls.TextBox LBL_Message;
        
        internal System.Windows.Controls.Button BTN_LINK;
        
        internal System.Windows.Controls.Button BTN_CANCEL;
        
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
            System.Uri resourceLocater = new System.Uri("/RenviNia;component/view/versionpage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\View\VersionPage.xaml"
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
            this.LBL_Message = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.BTN_LINK = ((System.Windows.Controls.Button)(target));
            
            #line 29 "..\..\..\..\View\VersionPage.xaml"
            this.BTN_LINK.Click += new System.Windows.RoutedEventHandler(this.BTN_LINK_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.BTN_CANCEL = ((System.Windows.Controls.Button)(target));
            
            #line 33 "..\..\..\..\View\VersionPage.xaml"
            this.BTN_CANCEL.Click += new System.Windows.RoutedEventHandler(this.BTN_CANCEL_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
