/*
 * A WPF user control that keeps the component name, tab and popup manager handed to Init, and
 * opens a "Level Meter" popup for that component when its image is double-clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class LevelMeterControl : UserControl
    {
        private string tabName;
        private PopUpGUIManager lmPopupManager;
        private IPropertyAccess pAccess;

        public LevelMeterControl()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }
        public PopUpGUIManager LmPopupManager
        {
            get
            {
                return lmPopupManager;
            }
            set
            {
                lmPopupManager = value;
            }
        }

        /// <summary>
        /// Call this before any double-click, since until then the popup manager field is null.
        /// </summary>
        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger)
        {
            pAccess = propAccess;
            InstanceName = component;
            tabName = tab;
            lmPopupManager = popUpGUIManger;
        }

        private void ImageMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a click count of exactly 2 opens the popup, so single and triple clicks do
            // nothing.
            if (e.ClickCount == 2)
            {
                lmPopupManager.OpenPopUpGui("Level Meter", InstanceName, tabName);
            }
        }
    }
}
