namespace ControlConsole {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using IPropertyAccess = CalteZa.Gde.IPropertyAccess;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class ThreeMuxSwitchControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        internal ControlConsole.SwitchControl switch1;

        private bool _contentLoaded;

        public ControlConsole.SwitchControl Switch1 {
            get {
                return this.switch1;
            }
        }

        public ThreeMuxSwitchControl() {
            this.InitializeComponent();
        }

        public void Init(String dllPath, String instName, String propName, String image, IPropertyAccess propAccess, bool reverse) {
            this.switch1.Init(dllPath, instName, propName, image, propAccess, reverse);
        }
        public void SetValue(int value) {
            this.switch1.SetValue(value);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ThreeMuxSwitchControl;component/threemuxswitchcontrol.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) 
            {
                case 1:
                    this.switch1 = ((ControlConsole.SwitchControl)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
