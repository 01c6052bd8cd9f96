namespace RenviNia.View {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// EnrollSearchPage
    /// </summary>
    public partial class EnrollSearchPage : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        private System.Threading.SynchronizationContext _syncContext;
        
        private int enrollCnt;
        
        private System.Windows.Media.Color colorRedLine = ((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#ce3939")));
        
        private System.Windows.Media.Color colorGrayBgd = ((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#F1F5F6")));
        
        private System.Windows.Media.Color colorGrayLine = ((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#D3D5D4")));
        
        internal System.Windows.Controls.TextBox SearchKey;
        
        internal System.Windows.Controls.Button BTN_Search;
        
        internal System.Windows.Controls.Button BTN_Delete;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.Canvas canvas1;
        
        internal System.Windows.Controls.Label LBL_Message;
        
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
            System.Uri resourceLocater = new System.Uri("/RenviNia;component/view/enrollsearchpage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\View\EnrollSearchPage.xaml"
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
            
            #line 23 "..\..\..\..\View\EnrollSearchPage.xaml"
            this.SearchKey = ((System.Windows.Controls.TextBox)(target));
            
            #line default
            #line hidden
            
            #line 23 "..\..\..\..\View\EnrollSearchPage.xaml"
            this.SearchKey.KeyDown += new System.Windows.Input.KeyEventHandler(this.SearchKey_KeyDown);
            
            #line default
            #line hidden
            return;
            case 2:
            
            #line 25 "..\..\..\..\View\EnrollSearchPage.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.SearchKeyClear_MouseDown);
            
            #line default
            #line hidden
            return;
            case 3:
            this.BTN_Search = ((System.Windows.Controls.Button)(target));
            
            #line 33 "..\..\..\..\View\EnrollSearchPage.xaml"
            this.BTN_Search.Click += new System.Windows.RoutedEventHandler(this.BTN_Search_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.BTN_Delete = ((System.Windows.Controls.Button)(target));
            
            #line 34 "..\..\..\..\View\EnrollSearchPage.xaml"
            this.BTN_Delete.Click += new System.Windows.RoutedEventHandler(this.BTN_Delete_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 6:
            this.canvas1 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 7:
            this.LBL_Message = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
