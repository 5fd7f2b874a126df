using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Reflection;
using CalteZa.Gde;

namespace ControlConsole
{
	/// <summary>
	/// Interaction logic for DRCGUIv2.xaml
	/// </summary>
	public partial class DRCGUIv2
	{
		#region Variables
		
		private string componentName;

		private IPropertyAccess propAccess;

		private DRCInstance drc;

		//Used to disable doing a set when reading the properties back.
		private bool settingProperty;

		//this list of current validation errors.
		private List<ValidationError> myErrors;

		//stuff for the special button. 
		private bool specialPopup;

		#endregion Variables

		#region Events

		private ComponentChanged4Handler ComponentChanged;

		private ChangesApplied4Handler ChangesApplied;

		public Error4Handler Error;

		private OpenPopup4Handler OpenPopup;
        
		#endregion Events
		// The Drc popup instance
		IPopUp4 drcPopup;

		/// <summary>
		/// Constructor for the DRC GUI v2.
		/// </summary>
        /// <param name="pAccess">Property access object.</param>
        /// <param name="pop">The DRC popup instance</param>
        /// <param name="cch">The Component changed event to fire</param>
        /// <param name="cah">The ChangesApplied events to fire</param>
        /// <param name="op">The Openpopup event to fire</param>
        /// <param name="er">The error event to fire</param>
		public DRCGUIv2(IPropertyAccess pAccess, IPopUp4 pop, ComponentChanged4Handler cch, ChangesApplied4Handler cah, OpenPopup4Handler op, Error4Handler er)
		{
			InitializeComponent();

			propAccess = pAccess;
			drcPopup = pop;
			ComponentChanged = cch;
			ChangesApplied = cah;
			Error = er;
			OpenPopup = op;
			propAccess.PropertyChange += PropAccessPropertyChange;
			myErrors = new List<ValidationError>();
		}

		/// <summary>
		/// When a property changes in the header/preamble this event will fire
		/// So we can reflect the change in the GUI. This event will not fire for changes done in this GUI.
		/// </summary>
		/// <param name="sender">The property that changed.</param>
		/// <param name="data">Property value/component name.</param>
		void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
		{
			// The settingProperty guard drops echoes of this window's own writes during apply; the
			// name check drops changes aimed at other DRC components; with drc still null nothing
			// has been loaded yet to update.
			if (settingProperty || data.ComponentName != componentName || drc == null)
                return;

            switch (data.PropertyName)
			{
				case "DRCEnable":
                    if (data.Value.ToUpper() == "ENABLED")
                    { 
                        rbEnabled.IsChecked = true;
				    } 
                    else 
                    {
				        rbDisabled.IsChecked = true;
				    }
				    
				    break;
				case "MaxX":
				{
					// double.Parse and int.Parse throw on text that is not a number; nothing here
					// catches that, so a bad value coming from outside ends the handler at that
					// point.
					double value = double.Parse(data.Value);
					gGraphPanel.MaxInput = value;
					gGainvsLoss.MaxInput = value;
					drc.MaxX = value;
                    break;
				}
				case "MinX":
				{
					double value = double.Parse(data.Value);
					gGraphPanel.MinInput = value;
					gGainvsLoss.MinInput = value;
					drc.MinX = value;
                    break;
				}
				case "MaxThreshold":
				{
					double value = double.Parse(data.Value);
					gGraphPanel.MaxThreshold = value;
					drc.MaxThreshold = value;
                    break;
				}
				case "MinThreshold":
				{
					double value = double.Parse(data.Value);
					gGraphPanel.MinThreshold = value;
					drc.MinThreshold = value;
                    break;
				}
				case "MaxY":
				{
					double value = double.Parse(data.Value);
					gGraphPanel.MaxOutput = value;
					gGainvsLoss.MaxOutput = value;
					drc.MaxY = value;
                    break;
				}
				case "MinY":
				{
					double value = double.Parse(data.Value);
					gGraphPanel.MinOutput = value;
					gGainvsLoss.MinOutput = value;
					drc.MinY = value;
                    break;
				}
				// Saturation levels are integers; they set the gain graph's limit and the
				// saturation marker on both graphs, and drc keeps the same value.
				case "SatLevel":
				{
					int value = int.Parse(data.Value);
					gGainvsLoss.MaxGain = value;
					gGraphPanel.SatLevel = value;
					gGainvsLoss.SatLevel = value;
					drc.MaxSaturation = value;
                    break;
				}
				case "NegSatLevel":
				{
					int value = int.Parse(data.Value);
					gGainvsLoss.MinGain = value;
					gGraphPanel.NegSatLevel = value;
					gGainvsLoss.NegSatLevel = value;
					drc.MinSaturation = value;
                    break;
				}
				case "CurrentRate":
					foreach (Instance i in drc.Instances)
					{
						// The sample rate is looked up once per instance from the rate's text, so
						// every instance gets the same Fs.
						i.Fs = drc.GetSampleRate(data.Value);
					}
                    break;
				default:
				{
					//See if it was the Attack, Decay or Energy properties.
					if ((data.PropertyName.StartsWith("Attack")) || (data.PropertyName.StartsWith("Decay")) || (data.PropertyName.StartsWith("Energy")))
					{
						foreach (Instance i in drc.Instances)
						{
							// Each name is prefix plus instance name, so "AttackX" only ever
							// matches the instance named X; the break stops at the first match
							// because one change touches one instance.
							if (data.PropertyName == "Attack" + i.InstanceName)
							{
								i.Attack = data.Value;
								break;
							}
							else if (data.PropertyName == "Decay" + i.InstanceName)
							{
								i.Decay = data.Value;
								break;
							}
							else if (data.PropertyName == "Energy" + i.InstanceName)
							{
								i.Energy = data.Value;
								break;
							}
						}
					}
					else
					//See if it is the Threshold, Offset, Ratio, or RatioType properties.
					if ((data.PropertyName.StartsWith("Threshold")) || (data.PropertyName.StartsWith("Offset")) ||
						(data.PropertyName.StartsWith("Ratio")) || (data.PropertyName.StartsWith("RatioType")))
					{
						foreach (Region r in drc.Regions)
						{
							if (data.PropertyName == "Threshold" + r.Instance)
							{
								r.Threshold = double.Parse(data.Value);
								break;
							}
							else if (data.PropertyName == "Offset" + r.Instance)
							{
								r.Offset = double.Parse(data.Value);
								break;
							}
							else if (data.PropertyName == "Ratio" + r.Instance)
							{
								r.Ratio = double.Parse(data.Value);
								break;
							}
							else if (data.PropertyName == "RatioType" + r.Instance)
							{
								
								// Both the numeric code and the display word are accepted; any
								// other value falls back to "Compression", so an unknown type
								// never leaves RType empty.
								switch (data.Value)
								{
									case "0":
									case "Compression":
							        	r.RType = "Compression";
										break;
									case "1":
									case "Expansion":
							        	r.RType = "Expansion";
										break;
									default:
							        	r.RType = "Compression";
										break;
								}
								break;
							}

						}
					}
					break;
				}
			}
		}

		#region Interface

		/// <summary>
		/// Used to set the widths on the datagrids a little better.
		/// </summary>
		public void SetColumnWidth()
		{
            // Star widths of 1 split the grid width evenly among the columns of each grid.
            thresholdHeader.Width = new DataGridLength(1,DataGridLengthUnitType.Star);
            offsetHeader.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            slopeHeader.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
	        energyHeader.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
	        attackHeader.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
	        decayHeader.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
		}

		/// <summary>
		/// This is the public entry point to reload the GUI when the Window is already open.
		/// </summary>
		/// <param name="component">This is the component name we are going to load.</param>
		public void DRCReload(string component)
		{
			// A new DRCInstance replaces the old one and becomes the DataContext, so both grids
			// rebind to its Regions and Instances; the graphs are reset before it is built and
			// redrawn after.
			componentName = component;
			cbComponents.SelectedValue = componentName;
			gGraphPanel.ResetGraph();
			gGainvsLoss.ResetGraph();
			drc = new DRCInstance(propAccess, componentName, gGraphPanel, gGainvsLoss, drcPopup, Error);
			DataContext = drc;
			gGraphPanel.RedrawGraph();
			gGainvsLoss.RedrawGraph();
		    // Hidden by default and shown only when the popup assembly for this component contains
		    // a type that implements IPopUp4.
		    btnSpecial.Visibility = Visibility.Collapsed;
			specialPopup = false;
			string file;
			if (propAccess.TryGetPopupDll(componentName, "DRCSpecial", out file))
			{
				Assembly myAssy = Assembly.LoadFrom(file);
				if (myAssy != null)
				{
					Type[] allTypes = myAssy.GetTypes();
					foreach (Type t in allTypes)
					{
						if (t.GetInterface("IPopUp4") != null)
						{
							specialPopup = true;
							btnSpecial.Visibility = Visibility.Visible;
							btnSpecial.Content = propAccess.GetPopupText(componentName, "DRCSpecial");
							break;
						}
					}
				}
			}
			// Fired last, so listeners see the new component once it is fully loaded.
			if (ComponentChanged != null) ComponentChanged(drcPopup, componentName);
		}

		#endregion Interface

		#region Generic GUI Stuff

		  /// <summary>
        /// Makes the Read only row not show up in the DataGrid screen.
        /// </summary>
        private void FixupHiddenRows()
        {
            DataGrid dataGrid = dgRegion;
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                // ContainerFromIndex returns null for rows that have no container yet, such as
                // virtualized rows; those are skipped and handled when they load.
                DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
                if (row != null)
                {
                    Region r = (Region)row.Item;
                    // A row is hidden only when all four region fields are read-only, because then
                    // the user cannot edit anything in it.
                    if (r != null && r.ThresholdReadOnly && r.OffsetReadOnly && r.SlopeReadOnly && r.SlopeTypeReadOnly)
                    {
                        row.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
   
        /// <summary>
        /// Close window handler.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
			Close();
        }

        /// <summary>
        /// Writes the values back when there are no errors, optionally closing the window.
        /// </summary>
		public void ApplyHelper(bool close)
        {
            // Nothing is written and the window stays open while any validation error is listed;
            // HasAnyErrors has already shown the messages.
            if (!HasAnyErrors())
            {
                // Raised before the write so the change events fired by the writer are ignored by
                // PropAccessPropertyChange; it is cleared only after ChangesApplied, so handlers
                // of that event are ignored too.
                settingProperty = true;
                DRCPropertyWriter.Run(drc, componentName, propAccess);

                if (ChangesApplied != null) ChangesApplied(drcPopup, componentName);
                settingProperty = false;
				if (close)
				{
					Close();
				}
            }
        }

        /// <summary>
        /// Apply Button Handler.
        /// </summary>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper(false);
        }

        /// <summary>
        /// Apply and Close button handler.
        /// </summary>
        private void BtnApplyCloseClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper(true);
        }

        /// <summary>
        /// This is called right before commiting values from the GUI.  This ensures there
        /// are no validation errors.  If there are a message box is presented to the user.
        /// </summary>
        private bool HasAnyErrors()
        {
            StringBuilder e = new StringBuilder();
            foreach (ValidationError err in myErrors)
            {
                if (!string.IsNullOrEmpty(err.ErrorContent.ToString()))
                {
                    e.AppendLine(err.ErrorContent.ToString());
                }
            }
            if (!string.IsNullOrEmpty(e.ToString()))
            {
                e.AppendLine("");
                e.AppendLine("Fix all errors to continue.");
                MessageBox.Show(e.ToString(),"Errors found!",MessageBoxButton.OK,MessageBoxImage.Error);
            }
            // True only when at least one error had text; errors with empty content are skipped
            // and never block an apply.
            return !string.IsNullOrEmpty(e.ToString());
        }

        /// <summary>
        /// This is the interface to the xaml for error notification.
        /// </summary>
        private void WindowError(object sender, ValidationErrorEventArgs e)
        {
            // The window collects Validation.Error events that bubble from the cell text boxes,
            // which set NotifyOnValidationError, so this list follows errors as they are added and
            // removed.
            if (e.Action == ValidationErrorEventAction.Added)
                myErrors.Add(e.Error);
            else
                myErrors.Remove(e.Error);
        }

        private void DockingManager1ActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

		
        private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                // Check if it is the slope type
                if(cell.Column != null && cell.Column.Header != null)
                {
                    // The slope type column holds a combo box that takes the click itself; forcing
                    // focus and selection here would block it from opening.
                    if (cell.Column.Header.ToString().Equals("Slope Type"))
                    {
                        return;
                    }
                }
                
                // A single click focuses and selects the cell, so editing starts with one click
                // less.
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                DataGrid dataGrid = FindVisualParent<DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
                        DataGridRow row = FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }
                else
                {
                    // Climbs the visual tree until it finds a T; returns null when it reaches the
                    // root without one.
                    parent = VisualTreeHelper.GetParent(parent) as UIElement;
                }
            }
            return null;
        }

		/// <summary>
		/// If multiple DRC instances are present this will show a combobox to switch between the
		/// instances.
		/// </summary>
		private void CbComponentSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Setting SelectedValue inside DRCReload raises this handler again; the name check
			// stops that from reloading a second time.
			if (componentName != cbComponents.SelectedItem.ToString())
			{
				DRCReload(cbComponents.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// Sets the default component to open the GUI with.
		/// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
		{
			List<string> names = propAccess.GetAllComponentNames("DRC");
			// The instance picker is shown only when there are more than one DRC component, and
			// the selection handler is attached only after the list is filled and the current name
			// selected, so filling the list never triggers a reload.
			if (names.Count > 1)
			{
				cbComponents.Visibility = Visibility.Visible;
				lblInstance.Visibility = Visibility.Visible;
				foreach (string s in names)
				{
					cbComponents.Items.Add(s);
				}
				cbComponents.SelectedValue = componentName;
				cbComponents.SelectionChanged += CbComponentSelectionChanged;
			}
			else
			{
				cbComponents.Visibility = Visibility.Hidden;
				lblInstance.Visibility = Visibility.Hidden;
			}

		}

		/// <summary>
		/// helper to open the special popup.
		/// </summary>
		private void BtnSpecialClick(object sender, RoutedEventArgs e)
		{
			// specialPopup is set only when DRCReload found a usable popup type.
			if (specialPopup)
				OpenPopup(drcPopup, "DRCSpecial", componentName, propAccess);
		}

		#endregion Generic GUI Stuff

        private void dgRegion_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            FixupHiddenRows();
        }
    }
}
