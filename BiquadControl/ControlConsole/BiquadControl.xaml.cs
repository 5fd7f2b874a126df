/*
 * A WPF control that gives one biquad component instance its right-click context menu,
 * double-click pop-up GUI, help and ganging. Init must run before any mouse event, because it
 * stores the property access, instance name, tab name and pop-up manager that every handler uses.
 * It also reads the gang names once. Each mouse-up rebuilds the menu from current property values.
 * The gang menu items write ActiveGangList and then pass the instance name to the owning tab as a
 * SetGanging or ClearGanging call.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using CalteZa.Gde;

namespace ControlConsole
{
	/// <summary>
	/// Interaction logic for BiquadControl.xaml
	/// </summary>
	public partial class BiquadControl : UserControl
	{

		#region Variables

        IPropertyAccess pAccess;
		/// <summary>
		/// These three values are refetched from pAccess on every mouse-up, so the menu reflects
		/// the current property state.
		/// </summary>
		string popUpDll = null;
		string popUpText = null;
		string helpFile = null;
		string tabName;
        string instanceName;
        PopUpGUIManager bqPopUpManager;
        #endregion
        #region Properties

        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        /// <summary>
        /// Filled only by InitGangList, which appends, so calling Init a second time would add the
        /// names again.
        /// </summary>
        List<string> gangList = new List<string>();
        
        #endregion
        #region BiquadControl

        public BiquadControl()
		{
			// Required to initialize variables
			InitializeComponent();
		}
		#endregion
        #region Init

        public void Init(string componentDir, string component, IPropertyAccess propAccess,
                             string tab, PopUpGUIManager popUpGUIManger)
        {
            this.RegisterPropertyAccess(propAccess);

            instanceName = component;
            this.tabName = tab;            

            bqPopUpManager = popUpGUIManger;
            // Runs after RegisterPropertyAccess because InitGangList reads through pAccess.
            InitGangList(component);
            
        }

        #endregion
        #region RegisterPropertyAccess

        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            this.pAccess = propAccess;
        }

        #endregion
        #region BiquadControlMouseUp

        private void BiquadControlMouseUp(Object sender, MouseButtonEventArgs e)
		{//controls the context menu
            // Cleared first so repeated right-clicks don't stack duplicate items.
            contextMenu.Items.Clear();

            popUpDll = pAccess.GetPopupDll(instanceName);
            popUpText = pAccess.GetPopupText(instanceName);
        	helpFile = pAccess.GetHelpFile(instanceName);

            MenuItem popUp;
            // The pop-up entry is offered only when both the DLL and its menu text are non-empty.
            if (!string.IsNullOrEmpty(popUpDll) && !string.IsNullOrEmpty(popUpText))
            {
                popUp = new MenuItem() { Header = popUpText };
                popUp.Click += new System.Windows.RoutedEventHandler(this.LaunchPopUpGui);
                contextMenu.Items.Add(popUp);
            }

            MenuItem gangItem;
            // The gang section appears only when gang names exist and IsGanged can be read.
            // bool.Parse throws unless the value is "true" or "false", in any letter case.
            // Example: gangList {"A","B"} with IsGanged "False" adds the items "Gang A" and "Gang
            // B".
            if ((gangList.Count > 0) && (pAccess.TryGetPropertyValue(instanceName, "IsGanged", out string isGanged)))
            {
                if (!bool.Parse(isGanged))
                {
                    foreach (string ganglistElement in gangList)
                    {
                        gangItem = new MenuItem() { Header = $"Gang {ganglistElement}" };
                        gangItem.Click += new System.Windows.RoutedEventHandler(this.SetActiveGangList);
                        contextMenu.Items.Add(gangItem);
                    }
                }
                else if(pAccess.HasProperty(instanceName, "ActiveGangList"))
                {
                    string activeGang = pAccess.GetPropertyValue(instanceName, "ActiveGangList");
                    gangItem = new MenuItem() { Header = $"Ungang {activeGang}" };
                    gangItem.Click += new System.Windows.RoutedEventHandler(this.ClearActiveGangList);
                    contextMenu.Items.Add(gangItem);
                }
            }

            MenuItem help;   
            if(!string.IsNullOrEmpty(helpFile))
            {
                help = new MenuItem() { Header = "Help" };
                help.Click += new System.Windows.RoutedEventHandler(this.LaunchHelpFile);
                contextMenu.Items.Add(help);
            }

			// Opened even if no item was added.
			contextMenu.IsOpen = true;
		}

		#endregion
		#region ImageBiquadMouseDown

		private void ImageBiquadMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a left double-click opens the GUI. Marking the event handled stops it from
			// routing further.
			if((e.ChangedButton == MouseButton.Left) && (e.ClickCount == 2))
			{
                bqPopUpManager.OpenPopUpGui("BQ", instanceName, tabName);
				e.Handled = true;
			}
		}

		#endregion
		#region LaunchPopUpGui

		public void LaunchPopUpGui()
		{
            bqPopUpManager.OpenPopUpGui("BQ", InstanceName, tabName);

		}

		private void LaunchPopUpGui(Object sender, EventArgs e)
		{
            LaunchPopUpGui();
		}

		#endregion

		#region LaunchHelpFile

		private void LaunchHelpFile(Object sender, EventArgs e)
		{
			// Fetches the help file again instead of trusting the value cached at menu build time,
			// and quietly does nothing if none is found.
			if (!pAccess.TryGetHelpFile(this.instanceName, out helpFile))
                return;

			var parameters = helpFile as object;
			ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab("Reference Viewer",
			                                    "Help", ref parameters);
		}

		#endregion

        #region SetGangList

        private void SetActiveGangList(object sender, EventArgs e)
        {
            MenuItem sndr = sender as MenuItem;
            if(sndr == null)
                return;

            // Recovers the gang name from the header text built in BiquadControlMouseUp, so "Gang
            // A" becomes "A". The two header formats must stay in step.
            string gangList = sndr.Header.ToString().Replace(@"Gang ", "");
            // The property is written before SetGanging is sent, so the tab sees the chosen gang.
            pAccess.SetPropertyValue(instanceName, "ActiveGangList", gangList);

            //set the gang property               
            var parameters = instanceName as object;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(tabName,
                                                "SetGanging", ref parameters);
            
        }
        #endregion

        #region ClearGangList

        private void ClearActiveGangList(object sender, EventArgs e)
        {
            MenuItem sndr = sender as MenuItem;
            if (sndr == null)
                return;

            var parameters = instanceName as object;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(tabName,
                                                "ClearGanging", ref parameters);


        }
        #endregion

        #region InitGangList

        private void InitGangList(string component)
		{
			String gangingStr;
			String[] subStr;

			// Without a GangList property the list stays empty and no gang items are ever shown.
			if(!pAccess.TryGetPropertyValue(component, "GangList", out gangingStr))
				return;

			// Split the comma separated gang names
			subStr = gangingStr.Split(',');

			// Add each gang name to the list
			for(int i = 0; i < subStr.Length; ++i)
			{
				// Split keeps empty entries and surrounding spaces, so "A, B" yields "A" and " B".
				gangList.Add(subStr[i]);
			}
		}
		#endregion
    }
}
