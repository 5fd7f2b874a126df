/*
 * Runs a WPF ribbon window that edits the biquad and scalar filter instances of a component in a
 * data grid and plots them on frequency and phase graphs. BiquadReload builds a fresh
 * BiquadContextView, and every later method reads its Filters collection. Edits leave through
 * ApplyHelper to BiquadCoefficientWriter, and changes made elsewhere come back through
 * PropAccessPropertyChange. The shared settingProperty flag keeps these two directions from
 * feeding each other. Text-box handlers retune each row's validation limits, and save and load
 * round-trip the grid as XML.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using ControlConsole;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Common;
using CalteZa.Gde;
using System.Windows.Data;

namespace ControlConsole
{
    /// <summary>
	/// BiquadTab provides a GUIs for creating an viewing biquads.
    /// </summary>
    public partial class BiquadTab : RibbonWindow, INotifyPropertyChanged
    {
        // if parameter.SampleRate is not set the sample rate will be 48000
        private const int DEFAULT_RATE = 48000;
        // used to locate the component in XDCTools that controls this instance
        private string componentName;
        //holds the number of errors currently in the boxes of the datagrid
        private int errorCount;
        /// <summary>
        /// Passed back as the first argument whenever ComponentChanged or ChangesApplied is raised,
        /// so listeners can tell which popup sent the event.
        /// </summary>
        public IPopUp4 bqPopup;
        //a reference back to the method used to raise ComponentChanged events on the customcontrol
        //popup window class
        private ComponentChanged4Handler ComponentChanged;
        //a reference back to the method used to raise ChangesApplied events on the customcontrol
        //popup window class
        private ChangesApplied4Handler ChangesApplied;
        //a reference back to the method used to raise Error events on the customcontrol
        //popup window class
        public Error4Handler Error;
        //the BiquadName of the current biquad (like "Biquad0" or "NPLHPF")
        private string BiquadName = string.Empty;
        /// <summary>
        /// Parsed once in the constructor from the framework component's TargetType property and
        /// handed to every BiquadContextView that BiquadReload builds.
        /// </summary>
        public Enums.TargetType targettype;
        /// <summary>
        /// Backing field for IsValid; it starts true and changes only through the property, so
        /// bindings get a PropertyChanged notification.
        /// </summary>
        private bool isValid = true;

        // used to refresh the UI.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The store that all reads and writes go through; the constructor dereferences it
        /// immediately, so it must be non-null at construction even though BiquadReload tests it.
        /// </summary>
        public IPropertyAccess propAccess { set; get; }

        /// <summary>
        /// Reads the grid's current filter list from its BiquadContextView DataContext, going
        /// through the application dispatcher so that callers on any thread get the UI-owned
        /// collection.
        /// </summary>
        public ObservableCollection<IInstance> Filters
        {
            get
            {
                ObservableCollection<IInstance> returnFilters = null;
                // Any failure is swallowed and returned as null: no DataContext yet, a DataContext
                // of another type, or a null list. Callers must therefore check for null.
                try
                {
                    ObservableCollection<IInstance> retVal = null;
                    // Dispatcher.Invoke is synchronous, so retVal is already set when the next
                    // line runs.
                    Application.Current.Dispatcher.Invoke(new Action(() => { retVal = ((BiquadContextView)dgBiquad.DataContext).Filters; }), null);
                    if (retVal == null)
                    {
                        throw new Exception("not able to get return value from GUI");
                    }
                    returnFilters = retVal;
                }
                catch
                {
                }
                return returnFilters;
            }
        }

        public string ComponentName
        {
            get
            {
                return componentName;
            }
            set
            {
                componentName = value;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }

            set
            {
                this.isValid = value;
                this.OnPropertyChanged("IsValid");
            }
        }

        // generally used to refresh the UI.
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null test and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Constructor of the class.  Used for normal component creation.
        /// </summary>
        /// <param name="compName">For a Biquad component, this is the biquad BiquadName</param>
        /// <param name="pAccess">to XDCTools for accessing biquad data.</param>
        public BiquadTab(string compName, IPropertyAccess pAccess, IPopUp4 pop, ComponentChanged4Handler cch, ChangesApplied4Handler cah, Error4Handler er)
        {
            // The callbacks are stored before any other work; ComponentChanged and ChangesApplied
            // may be null and are tested before each use.
            ComponentName = compName;
            propAccess = pAccess;
            bqPopup = pop;
            ComponentChanged = cch;
            ChangesApplied = cah;
            Error = er;
            // The target type lives on the framework component rather than on this biquad, so that
            // component's name is looked up first.
            string frameworkComponentName = propAccess.GetFrameworkComponent();
            string targetType = propAccess.GetPropertyValue(frameworkComponentName, "TargetType");
            targettype = Enums.TargetTypeFromString(targetType);
            // InitializeComponent must run before cbComponents, lblInstance and the graphs are
            // used below.
            InitializeComponent();

            // From here on, every property change the store reports reaches
            // PropAccessPropertyChange, including changes this window causes itself.
            propAccess.PropertyChange += new PropertyChangeHandler(PropAccessPropertyChange);
            List<string> biquadComponents = propAccess.GetAllComponentNames("Biquad");
            List<string> graphComponents = propAccess.GetAllComponentNames("Graph");

            // The selector appears only when there is a choice to make: more than one Biquad
            // component or more than one Graph component.
            if ((biquadComponents.Count > 1) || (graphComponents.Count > 1))
            {
                cbComponents.Visibility = Visibility.Visible;
                lblInstance.Visibility = Visibility.Visible;
                // Maps the text shown in the selector (Key) to the component name that
                // BiquadReload receives (Value).
                Dictionary<string, string> dict = new Dictionary<string, string>();

                if (biquadComponents.Count > 1)
                {
                    string ganged;
                    foreach (string bq in biquadComponents)
                    {
                        // Ganged biquads collapse into one entry. Its key is BiquadSelectionName
                        // when present, otherwise the name derived by GetGangedName, and the first
                        // member seen claims the entry.
                        if (this.IsBiquadGanged(bq))
                        {
                            ganged = this.propAccess.HasProperty(bq, "BiquadSelectionName")
                                ? this.propAccess.GetPropertyValue(bq, "BiquadSelectionName")
                                : this.GetGangedName(this.propAccess, bq);
                            if (!dict.ContainsKey(ganged))
                            {
                                dict.Add(ganged, bq);
                            }

                            // When the window was opened on a ganged component, the entry under
                            // the current key is repointed at compName, so choosing it keeps the
                            // current component rather than another gang member. The ContainsValue
                            // test stops this once compName is already present.
                            if (this.IsBiquadGanged(compName) && dict.ContainsKey(this.GetGangedName(this.propAccess, compName)) && !dict.ContainsValue(compName))
                            {
                                dict[ganged] = compName;
                            }
                        }
                        else
                        {
                            // A non-ganged biquad uses its own name as both text and value;
                            // Dictionary.Add throws if that key is already present.
                            dict.Add(bq, bq);
                        }
                    }
                }

                // Graph components are listed only when there are at least two of them, whatever
                // the biquad count.
                if (graphComponents.Count > 1)
                {
                    foreach (string gr in graphComponents)
                    {
                        dict.Add(gr, gr);
                    }
                }

                // Binding the dictionary makes each item a KeyValuePair, which
                // CbComponentSelectionChanged relies on.
                cbComponents.ItemsSource = dict;
                cbComponents.DisplayMemberPath = "Key";
                cbComponents.SelectedValuePath = "Value";

                // The handler is attached after ItemsSource is set, so filling the list does not
                // trigger a reload.
                cbComponents.SelectionChanged += this.CbComponentSelectionChanged;
            }
            else
            {
                cbComponents.Visibility = Visibility.Hidden;
                lblInstance.Visibility = Visibility.Hidden;
            }

            // Validation.ErrorEvent bubbles up from bound controls; OnErrorEvent counts these
            // events so Save_CanExecute can block saving while any error is outstanding.
            this.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(this.OnErrorEvent));
        }

        /// <summary>
        /// Builds the selector text for a gang: BiquadSelectionName when the component defines it,
        /// otherwise a compact form of ActiveGangList.
        /// </summary>
        private string GetGangedName(IPropertyAccess pAccess, string component)
        {
            string gangList;
            if (pAccess.TryGetPropertyValue(component, "BiquadSelectionName", out gangList))
            {
                return gangList;
            }

            gangList = pAccess.GetPropertyValue(component, "ActiveGangList");

            // Only the first two entries of the slash-separated list are used, so the list must
            // hold at least two names.
            string[] components = gangList.Split('/');

            // end is the shorter of the two lengths, which keeps the character comparison inside
            // both strings.
            int end = components[0].Length > components[1].Length
                ? components[1].Length
                : components[0].Length;

            string divider = string.Empty;
            int i = 0;

            // Copies the shared leading characters; i stops at the first mismatch or at end.
            for (; i < end; i++)
            {
                if (components[0][i] != components[1][i])
                {
                    break;
                }

                divider = divider + components[0][i];
            }

            // Example: "Biquad0/Biquad1" gives the common prefix "Biquad" with i = 6, then "0" and
            // "/1" are appended, returning "Biquad0/1". Two identical names give the name followed
            // by "/".
            divider = divider + components[0].Substring(i, components[0].Length - i);
            divider = divider + "/" + components[1].Substring(i, components[1].Length - i);

            return divider;
        }

        /// <summary>
        /// Runs after PropAccessPropertyChange has written a value into an instance. It invalidates
        /// the window on the UI thread, and Invoke waits for that. Then it starts the instance's
        /// own update timer when the object is a ScalarInstance or BiquadInstance; any other object
        /// only causes the redraw.
        /// </summary>
        private void ThreadSafeUpdate(object o)
        {
            Application.Current.Dispatcher.Invoke(new Action(this.InvalidateVisual), null);
            var newScalar = o as ScalarInstance;
            if (newScalar != null)
            {
                newScalar.StartUpdateTimer();
            }

            var newBiquad = o as BiquadInstance;
            if (newBiquad != null)
            {
                newBiquad.StartUpdateTimer();
            }
        }

        /// <summary>
        /// Re-entrancy guard: it is true while this window writes to the store, in ApplyHelper or
        /// during the CoefFormat rewrite. The notifications those writes raise are then ignored
        /// instead of being copied back into the grid.
        /// </summary>
        private bool settingProperty = false;

        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            if (this.settingProperty)
            {
                return;
            }

            // A coefficient format change affects the stored coefficients rather than any row. The
            // coefficients are rewritten for that component with the guard set, and nothing else
            // is done.
            if (data.PropertyName == "CoefFormat")
            {
                try
                {
                    this.settingProperty = true;
                    BiquadCoefficientWriter.RunSilent(data.ComponentName, this.SampleRate, this.propAccess, this);
                }
                finally
                {
                    this.settingProperty = false;
                }

                return;
            }

            // Without a loaded grid, where Filters is null or throws, there is nothing to update.
            ObservableCollection<IInstance> p;
            try
            {
                p = Filters;
                if (p == null)
                    return;
            }
            catch (Exception)
            {
                return;
            }

            // Rows are matched by component name first, and the property name then selects the
            // field; the first field handled ends the method.
            foreach (IInstance filter in Filters)
            {
                if (filter.ComponentName == data.ComponentName)
                {
                    var newScalar = filter as ScalarInstance;
                    if (newScalar != null)
                    {
                        // Scalar properties are named after the instance: an instance named X owns
                        // X_Gain and X_IsGraphed. The gain text is parsed with the current culture
                        // and stored as Scale.
                        if (data.PropertyName == string.Format("{0}_Gain", newScalar.InstanceName))
                        {
                            newScalar.Scale = Convert.ToDouble(data.Value, CultureInfo.CurrentCulture);
                            ThreadSafeUpdate(newScalar);
                            return;
                        }
                        else if (data.PropertyName == string.Format("{0}_IsGraphed", newScalar.InstanceName))
                        {
                            newScalar.IsGraphed = Convert.ToBoolean(data.Value);
                            ThreadSafeUpdate(newScalar);
                            return;
                        }
                        // A scalar row that does not own the property passes the search on to the
                        // next row.
                        continue;
                    }

                    var newBiquad = filter as BiquadInstance;
                    if (newBiquad != null)
                    {
                        // Biquad properties carry the instance number as a prefix; instance 3, for
                        // example, owns Inst3_FilterType, Inst3_Gain and so on.
                        var prefix = "Inst" + newBiquad.Instance + "_";
                        // Raw B and A coefficients are taken from the store only while the row is
                        // a Custom filter; for other filter types these properties change nothing.
                        if (newBiquad.FilterType == FilterTypes.FilterEnum.Custom.ToString())
                        {
                            // A Custom row may have no coefficient set yet, so an empty one is
                            // created before the first value is stored.
                            if (newBiquad.parameters == null)
                            {
                                newBiquad.parameters = new FilterCoefficients();
                            }

                            if (data.PropertyName == string.Format(prefix + "B0"))
                            {
                                newBiquad.parameters.B0 = Convert.ToDouble(data.Value);
                                ThreadSafeUpdate(newBiquad);
                                return;
                            }
                            
                            if (data.PropertyName == string.Format(prefix + "B1"))
                            {
                                newBiquad.parameters.B1 = Convert.ToDouble(data.Value);
                                ThreadSafeUpdate(newBiquad);
                                return;
                            }
                            
                            if (data.PropertyName == string.Format(prefix + "B2"))
                            {
                                newBiquad.parameters.B2 = Convert.ToDouble(data.Value);
                                ThreadSafeUpdate(newBiquad);
                                return;
                            }
                            
                            if (data.PropertyName == string.Format(prefix + "A1"))
                            {
                                newBiquad.parameters.A1 = Convert.ToDouble(data.Value);
                                ThreadSafeUpdate(newBiquad);
                                return;
                            }
                            
                            if (data.PropertyName == string.Format(prefix + "A2"))
                            {
                                newBiquad.parameters.A2 = Convert.ToDouble(data.Value);
                                ThreadSafeUpdate(newBiquad);
                                return;
                            }
                        }

                        if (data.PropertyName == string.Format(prefix + "FilterType"))
                        {
                            newBiquad.FilterType = data.Value;
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "FilterSubType"))
                        {
                            newBiquad.FilterSubType = data.Value;
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "CornerFrequency"))
                        {
                            // Parsed as a float and truncated toward zero, so "1000.7" becomes
                            // 1000.
                            newBiquad.Fc = (int)Convert.ToSingle(data.Value);
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "Gain"))
                        {
                            newBiquad.Gain = Convert.ToDouble(data.Value, CultureInfo.CurrentCulture);
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "Bandwidth"))
                        {
                            // Truncated to an int the same way as CornerFrequency.
                            newBiquad.Bandwidth = (int)Convert.ToSingle(data.Value);
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "Q"))
                        {
                            newBiquad.Q = Convert.ToDouble(data.Value);
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "PB"))
                        {
                            // The store's PB value feeds the Ripple column.
                            newBiquad.Ripple = Convert.ToDouble(data.Value);
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                        
                        if (data.PropertyName == string.Format(prefix + "On"))
                        {
                            // Only the exact text "1" turns graphing on; any other value turns it
                            // off.
                            newBiquad.IsGraphed = (data.Value == "1") ? true : false;
                            ThreadSafeUpdate(newBiquad);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the six numeric columns equal star widths, so they share the remaining grid width
        /// evenly.
        /// </summary>
        public void SetColumnWidth()
        {
            scaleHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
            fcHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
            gainHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
            bandwidthHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
            qHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
            rippleHeader.Width = new DataGridLength((double)1, DataGridLengthUnitType.Star);
        }

        /// <summary>
        /// This method is called in cases where the component is reloaded from a
        /// compositeUpdate call. This happens when the GUI's tabbing is changed
        /// (e.g. another component other than Biquad0 is selected).
        /// This method is needed instead of using the constructor because we must
        /// reload everything neccessary (all the biquad values and the title
        /// string) without having to reinitialize the component.
        /// </summary>
        /// <param name="component">is the new component that will be loaded into the biquad GUI.</param>
        public void BiquadReload(string component)
        {
            // The validation errors belonged to the old grid and the new DataContext starts clean,
            // so the count is reset to keep Save_CanExecute in step.
            this.errorCount = 0;

            // Store the newly selected instance for future reference
            ComponentName = component;
            // The graphs need the new component and the store before ResetGraph, so that the reset
            // applies to the new component.
            freqGraph.ComponentName = component;
            phaseGraph.ComponentName = component;
            freqGraph.PropAccess = this.propAccess;
            phaseGraph.PropAccess = this.propAccess;
            freqGraph.ResetGraph();
            phaseGraph.ResetGraph();
            BiquadName = component;
            // A fresh BiquadContextView replaces the grid's data; Filters, and every handler that
            // reads it, now see the new component's instances.
            dgBiquad.DataContext = new BiquadContextView(this.freqGraph, this.phaseGraph, BiquadName, this.propAccess, this, targettype);
            // Both apply buttons bind against this window rather than against the grid's data.
            btnApply.DataContext = btnApplyClose.DataContext = this;

            // Need to refresh graph so lines update from dgBiquad.DataContext
            freqGraph.RedrawGraph();
            phaseGraph.RedrawGraph();
            // Keeps the selector in step when the reload started elsewhere. The resulting
            // SelectionChanged finds ComponentName already equal to the value and does not reload
            // again.
            cbComponents.SelectedValue = component;
            if (this.propAccess != null)
            {
                // Components without an Enabled property leave the controls as they were.
                if (this.propAccess.HasProperty(component, "Enabled"))
                {
                  //check for KIOSK Override. If override is allowed, allow
                  //editing of the biquad GUI
                  bool kioskOverride = false;
                  // A user-scope KIOSK_OVERRIDE variable set exactly to "1" unlocks editing even
                  // when the component reports itself disabled; any other value leaves Enabled in
                  // charge.
                  string evOverride = Environment.GetEnvironmentVariable("KIOSK_OVERRIDE", EnvironmentVariableTarget.User);
                  if (evOverride != null)
                  {
                      SDS_Debug.Print("Found KIOSK_OVERRIDE Environment Variable");
                      if (evOverride == "1")
                      {
                          SDS_Debug.Print("KIOSK_OVERRIDE == 1");
                          kioskOverride = true;
                      }
                  }

                  // Convert.ToBoolean on a string accepts only "True" or "False" text, in any
                  // case.
                  bool biquadEnabled = Convert.ToBoolean(this.propAccess.GetPropertyValue(component, "Enabled"));

                  biquadEnabled |= kioskOverride;

  				        // One flag enables or disables applying, loading, saving and grid editing
  				        // together.
  				        btnApply.IsEnabled = btnApplyClose.IsEnabled = btnLoad.IsEnabled = btnSave.IsEnabled = dgBiquad.IsEnabled = biquadEnabled;
                }
            }

            //if ComponentChanged != null then call it
            if (ComponentChanged != null)
            {
                // The owning popup is notified last, after the window has fully switched to the
                // new component.
                ComponentChanged(this.bqPopup, component);
            }
        }

        #region Properties

        // there is a rate change for the whole biquad if there is a change in one of the instances.
        // since this the case this goes to the XDCTool window (not the instances).
        public double SampleRate
        {
            get
            {
                // CurrentRate holds the name of a SampleRateSupport.SampleRate member; the numeric
                // rate comes from GetRateValue for the member whose name matches exactly.
                string currentRate = propAccess.GetPropertyValue(ComponentName, "CurrentRate");
                foreach (SampleRateSupport.SampleRate r in Enum.GetValues(typeof(SampleRateSupport.SampleRate)))
                {
                    if (currentRate.Equals(r.ToString()))
                    {
                        return Convert.ToDouble(SampleRateSupport.GetRateValue(r));
                    }
                }
                // A rate name that matches no member falls back to 48000.
                return DEFAULT_RATE;	// return value in case something goes wrong
            }
        }

        /// <summary>
        /// Coefficient Size (e.g. 32,28,24,20,16 bits)
        /// </summary>
        /// <returns>size of the coef in bits</returns>
        public int GetCoefficientSize()
        {
            string CoefSize = propAccess.GetPropertyValue(ComponentName, "CoefWidth");
            // int.Parse throws if CoefWidth is not plain integer text.
            return int.Parse(CoefSize);
        }

        /// <summary>
        /// (e.g., for 32 (the size) bits Q value is 30)
        /// </summary>
        /// <returns>coefficient Q value</returns>
        public int GetCoefficientQValue()
        {
            string CoefQ = propAccess.GetPropertyValue(ComponentName, "CoefDefaultQ");
            // int.Parse throws if CoefDefaultQ is not plain integer text.
            return int.Parse(CoefQ);
        }

        /// <summary>
        /// If the Coefficients are Qed, then this is the whole portion (e.g.,2) 2.30 means that the represented decimal value is x * 2^2 x=[31..0]
        /// </summary>
        /// <returns>the whole portion of the coefficients</returns>
        public int GetCoefficientWholeValue()
        {
            // Example: CoefWidth 32 and CoefDefaultQ 30 give 2^2 = 4, halved to 2. The halving is
            // integer division, so equal width and Q give 2^0 / 2 = 0.
            return (int)Math.Pow(2, (GetCoefficientSize() - GetCoefficientQValue())) / 2;
        }
        #endregion

        #region UI management
        /// <summary>
        /// This boolean determines is currently busy
        /// </summary>
        static bool IsBusy;

        /// <summary>
        /// Shows the wait cursor. No public call clears it, because the idle timer started below
        /// clears it once the dispatcher has nothing else to do.
        /// </summary>
        public static void SetBusyState()
        {
            SetBusyState(true);
        }

        /// <summary>
        /// sets the busy state as busy or not busy.
        /// </summary>
        private static void SetBusyState(bool busy)
        {
            // IsBusy is static, so the busy state and the cursor are shared by every window;
            // repeated calls while already busy do nothing.
            if (busy != IsBusy)
            {
                IsBusy = busy;
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy)
                {
                    // This DispatcherTimer constructor starts the timer at once. A zero interval
                    // at ApplicationIdle priority makes it tick at the first idle moment after the
                    // current work.
                    new DispatcherTimer(TimeSpan.FromSeconds(0), DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick, Application.Current.Dispatcher);
                }
            }
        }

        /// <summary>
        /// Look for anything to do in the background.
        /// </summary>
        private static void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Clearing the busy state restores the normal cursor, and stopping the timer keeps it
            // from firing again.
            var dispatcherTimer = sender as DispatcherTimer;
            if (dispatcherTimer != null)
            {
                BiquadTab.SetBusyState(false);
                dispatcherTimer.Stop();
            }
        }


        /// <summary>
        /// Select the entire row when the cells are first selected (not being edited)
        /// this is needed since the edit mode for the cells is complicated and needed to be specific. This allows the
        /// edit mode to be used wile keeping the functionality that the entire row is selected.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only editable cells that are not already editing are handled, so clicks inside an
            // active editor behave normally.
            var cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                //Ignore Combobox change selection.
                if (cell.Column != null && cell.Column.Header != null)
                {
                    // Clicks on the Filter Type and Filter Subtype columns are left alone so their
                    // combo boxes can open. The match is on header text, so renaming either header
                    // changes this.
                    if (cell.Column.Header.ToString().Equals("Filter Type") || cell.Column.Header.ToString().Equals("Filter Subtype"))
                        return;
                }

                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                // In cell selection mode the cell itself is selected; in full-row mode its row is
                // selected instead.
                DataGrid dataGrid = BiquadTab.FindVisualParent<DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                        {
                            cell.IsSelected = true;
                        }
                    }
                    else
                    {
                        DataGridRow row = BiquadTab.FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Walk the visual tree for an object of the desired type.
        /// </summary>
        /// <typeparam name="T">desired type for object being returned</typeparam>
        /// <param name="element">element for UI element returning the object on the visual tree (usually th UI prior to casting to type T (e.g. mouse event)</param>
        /// <returns>the object of type T that is returned</returns>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            // The walk starts at the element itself, so an element that already is a T is
            // returned. The result is null when the top of the visual tree is reached without a
            // match.
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }
        #endregion

        #region Events

        /// <summary>
        /// This is the button that controls the graph of an individual biquad
        /// filter.  It corresponds to 1 row of data within the data context
        /// In addition to showing the graph, it also updates some properties for XDCTools of that
        /// instance.
        /// </summary>
        private void cbGraph_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null && e.Source != null)
            {
                // IsChecked is cast straight to bool, so the check box must be two-state.
                bool isGraphed = (bool)((CheckBox)e.Source).IsChecked;
                // The type of the row's item decides which kind of instance receives the new
                // IsGraphed value.
                DataGridRow row = DataGridRow.GetRowContainingElement(sender as CheckBox);
                if (row != null)
                {
                    var bq = row.Item as BiquadInstance;
                    if (bq != null)
                    {
                        bq.IsGraphed = isGraphed;
                    }
                    else
                    {
                        var s = row.Item as ScalarInstance;
                        if (s != null)
                        {
                            s.IsGraphed = isGraphed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The handler of the close button.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The handler of the component combobox.
        /// </summary>
        private void CbComponentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null when nothing is selected.
            if (cbComponents.SelectedValue != null)
            {
                // Items are the dictionary's KeyValuePairs, so Value is the component name to
                // load; any other item yields a default pair.
                KeyValuePair<string, string> item = cbComponents.SelectedItem is KeyValuePair<string, string>
                        ? (KeyValuePair<string, string>)cbComponents.SelectedItem
                        : new KeyValuePair<string, string>();

                // Skipping an unchanged component breaks the loop with BiquadReload, which sets
                // the selector itself.
                if (ComponentName != item.Value)
                {
                    this.BiquadReload(item.Value);
                }
            }
        }

        /// <summary>
        /// Calls the method to write out the biquad coefficients.
        /// </summary>
        public void ApplyHelper(bool close)
        {
            try
            {
                // The guard stays set for the whole write, so store notifications raised by it do
                // not flow back into the grid.
                this.settingProperty = true;
                foreach (var instance in Filters)
                {
                    // For every instance on a ganged component, each member named in its
                    // ActiveGangList gets BeginUpdate before the coefficients are written.
                    if (this.IsBiquadGanged(instance.ComponentName))
                    {
                        string gangList = propAccess.GetPropertyValue(instance.ComponentName, "ActiveGangList");
                        string[] gangedComponents = gangList.Split('/');

                        foreach (string component in gangedComponents)
                        {
                            propAccess.BeginUpdate(component);
                        }
                    }
                }

                // Writes the coefficients of all rows for the current sample rate.
                BiquadCoefficientWriter.Run(Filters, this.SampleRate, this.propAccess);

                if (ChangesApplied != null)
                {
                    // Raised with the current biquad name only after the writer returns. If the
                    // writer throws, the finally block still clears the flag and the window stays
                    // open.
                    ChangesApplied(this.bqPopup, BiquadName);
                }
            }
            finally
            {
                this.settingProperty = false;
            }

            // Closing happens only after the guard has been cleared.
            if (close == true)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The handler for the apply button.
        /// </summary>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper(false);
        }

        /// <summary>
        /// This is the apply and close button.
        /// </summary>
        private void BtnApplyCloseClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper(true);
        }

        /// <summary>
        /// The Event caused by checking composite box
        /// </summary>
        private void CbCompositeChecked(object sender, RoutedEventArgs e)
        {
            // The same composite setting goes to both graphs; an indeterminate check box leaves
            // them unchanged.
            if (cbComposite.IsChecked != null)
                freqGraph.ShowComposite = (bool)cbComposite.IsChecked;

            if (cbComposite.IsChecked != null)
                phaseGraph.ShowComposite = (bool)cbComposite.IsChecked;
        }

        /// <summary>
        /// When the active window changes then redraw the value for frequency or phase.
        /// </summary>
        private void DockingManager1ActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            // Whichever graph window becomes active is invalidated so that it redraws with current
            // data; other windows are ignored.
            PhaseLog newPhase = (e.NewValue as PhaseLog);
            if (newPhase != null)
            {
                newPhase.InvalidateVisual();
            }
            else
	        {
		        var newGraph = e.NewValue as GraphLog;
                if (newGraph != null)
                {
                    newGraph.InvalidateVisual();
                }
	        }
        }
        #endregion

        #region Coefficient Calculations
        /// <summary>
        ///  //called when custom filter button is clicked. opens new popup for editing the coefficients of the selected filter
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">RoutedEventArgs e</param>
        private void btnCoefs_Click(object sender, RoutedEventArgs e)
        {
            // The coefficient editor works on the grid's current row; nothing happens if that row
            // is not a BiquadInstance.
            BiquadInstance biquadSel = dgBiquad.CurrentItem as BiquadInstance;
            //open Edit window for custom coefficent entry
            if (biquadSel != null)
            {
                CoefficientsPopUp popup = new CoefficientsPopUp(BiquadName, biquadSel, this.propAccess);
                // OK stores the edited coefficients; the curves are redrawn from them.
                if (popup.ShowDialog() == true)
                {
                    // Only an OK result recalculates the row; any other dialog result leaves it
                    // untouched.
                    biquadSel.UpdateCalculations(true);
                }
            }
        }

        private bool IsBiquadGanged(string bqName)
        {
            string isGanged = string.Empty;
            // A component without an IsGanged property counts as not ganged; bool.Parse accepts
            // only true or false text.
            return this.propAccess.TryGetPropertyValue(bqName, "IsGanged", out isGanged) && bool.Parse(isGanged);
        }
        #endregion

        private void OnErrorEvent(object sender, RoutedEventArgs e)
        {
            // Only validation error events are expected here; any other argument type throws.
            var validationEventProperty = e as ValidationErrorEventArgs;
            if (validationEventProperty == null)
            {
                throw new Exception("Unexpected event args");
            }

            switch (validationEventProperty.Action)
            {
                // Added and Removed come in pairs for each error, so the count returns to zero
                // once every field is valid.
                case ValidationErrorEventAction.Added:
                    this.errorCount++;
                    break;
                case ValidationErrorEventAction.Removed:
                    this.errorCount--;
                    break;
                default:
                    throw new Exception("Unknown action");
            }
        }

        private void Save_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving is allowed only while no validation errors are outstanding.
            e.CanExecute = this.errorCount == 0;
        }

        private void tbGain_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            // The first validation rule on the text binding must be a GainValidation, because the
            // casts below rely on it.
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);

            var instance = expression.DataItem as BiquadInstance;
            // Rows that are not a BiquadInstance keep their rule as it is and are not revalidated
            // here.
            if (instance == null)
            {
                return;
            }

            ((GainValidation)expression.ParentBinding.ValidationRules[0]).Max = instance.GetMaxGain();
            ((GainValidation)expression.ParentBinding.ValidationRules[0]).Min = instance.GetMinGain();

            // The instance's current gain limits are checked against the text without writing it
            // to the instance; the write happens in the LostFocus handler.
            expression.ValidateWithoutUpdate();
        }

        private void tbFc_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);

            var instance = expression.DataItem as BiquadInstance;
            if (instance == null)
            {
                return;
            }

            // The corner frequency may not exceed half the sample rate, so 48000 gives a maximum
            // of 24000.
            var sample = instance.SampleRate;
            var test = sample / 2;
            ((FcValidation)expression.ParentBinding.ValidationRules[0]).Max = (int)test;

            expression.ValidateWithoutUpdate();
        }

        private void tbBandwidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);

            var instance = expression.DataItem as BiquadInstance;
            if (instance == null)
            {
                return;
            }

            // Bandwidth gets the same half-rate ceiling as the corner frequency.
            var sample = instance.SampleRate;
            var test = sample / 2;
            ((BandwidthValidation)expression.ParentBinding.ValidationRules[0]).Max = (int)test;

            expression.ValidateWithoutUpdate();
        }

        private void tbQValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            var instance = expression.DataItem as BiquadInstance;
            if (instance == null)
            {
                return;
            }
            // The minimum Q is the corner frequency divided by half the sample rate, so it rises
            // as Fc approaches that limit.
            double ratio = instance.Fc / (instance.SampleRate / 2);
            ((QValidation)expression.ParentBinding.ValidationRules[0]).Min = ratio;

            expression.ValidateWithoutUpdate();
        }

        private void tbRipple_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            // Ripple has a fixed rule, so revalidating the text is all that is needed.
            expression.ValidateWithoutUpdate();
        }

        private void tbScale_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            // Scale has a fixed rule, so revalidating the text is all that is needed.
            expression.ValidateWithoutUpdate();
        }

        private void tbGain_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            // Edits reach the instance only on focus loss, after the TextChanged handlers have
            // validated them.
            expression.UpdateSource();
        }

        private void tbFc_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
        }

        private void tbBandwidth_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
        }

        private void tbQValue_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
        }

        private void tbRipple_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
        }

        private void tbScale_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
        }

        /// <summary>
        /// Open and save XML
        /// </summary>
        private void btnSave_OnClick(object sender, ExecutedRoutedEventArgs e)
        {
            // Serialises the grid to a string, parses it into an XmlDocument, and writes that
            // document to the chosen file.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = ".xml";
            dialog.Filter = "XML Files (*.xml)|*.xml";

            if (dialog.ShowDialog() == true && dialog.FileName.Length > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(this.SerializeBiquads());
                xmlDoc.Save(dialog.FileName);
            }
        }

        /// <summary>
        /// Open file and load XML
        /// </summary>
        private void btnLoad_OnClick(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".xml";
            dialog.Filter = "XML Files (*.xml)|*.xml";
            
            if (dialog.ShowDialog() == true)
            {
                string fileName = dialog.FileName;
                
                // Guards against a typed name for a file that does not exist.
                if (!File.Exists(fileName))
                {
                    MessageBox.Show("Please Select a File To Load");
                    return;
                }
                
                this.DeserializeBiquadXML(fileName);
            }
        }

        private void DeserializeBiquadXML(string filePath)
        {
            // Reads a BiquadStructure and copies its values into the rows already in the grid;
            // rows are never added or removed.
            XmlSerializer deserializer = new XmlSerializer(typeof(BiquadStructure));
            BiquadStructure biquadStructure;
            using (StreamReader sr = new StreamReader(filePath))
            {
                biquadStructure = (BiquadStructure)deserializer.Deserialize(sr);
            }
            
            if (biquadStructure != null)
            {
                // A file saved for another component only produces a warning, and loading still
                // continues.
                if (biquadStructure.ComponentName != this.ComponentName)
                {
                    MessageBox.Show(string.Format("Incorrect ComponentName: {0}. This file is for a different component.", biquadStructure.ComponentName), "Component Name does not match");
                }

                // Repopulate biquad-specific parameters
                foreach (BiquadInstanceStructure item in biquadStructure.BiquadInstances)
                {
                    foreach (IInstance filter in this.Filters)
                    {
                        // A saved entry is applied to the first row whose Instance and
                        // InstanceName both match; entries without a match are skipped.
                        if (item.Instance == filter.Instance && item.InstanceName == filter.InstanceName)
                        {
                            // The matched row is cast to BiquadInstance, so a saved biquad entry
                            // must match a biquad row.
                            var index = this.Filters.IndexOf(filter);

                            ((BiquadInstance)this.Filters[index]).IsGraphed = item.IsGraphed;
                            ((BiquadInstance)this.Filters[index]).FilterType = item.FilterType;
                            ((BiquadInstance)this.Filters[index]).FilterSubType = item.FilterSubType;
                            ((BiquadInstance)this.Filters[index]).Fc = item.Fc;
                            ((BiquadInstance)this.Filters[index]).Gain = item.Gain;
                            ((BiquadInstance)this.Filters[index]).Bandwidth = item.Bandwidth;
                            ((BiquadInstance)this.Filters[index]).Q = item.Q;
                            ((BiquadInstance)this.Filters[index]).Ripple = item.Ripple;
                            ((BiquadInstance)this.Filters[index]).Scale = item.Scale;
                            ((BiquadInstance)this.Filters[index]).parameters = item.Parameters;
                            break;
                        }
                    }
                }

                // Repopulate "plain" parameters
                foreach (ScalarInstanceStructure item in biquadStructure.ScalarInstances)
                {
                    foreach (IInstance filter in this.Filters)
                    {
                        if (item.Instance == filter.Instance && item.InstanceName == filter.InstanceName)
                        {
                            // The matched row is cast to ScalarInstance, so a saved scalar entry
                            // must match a scalar row.
                            var index = this.Filters.IndexOf(filter);

                            ((ScalarInstance)this.Filters[index]).IsGraphed = item.IsGraphed;
                            ((ScalarInstance)this.Filters[index]).Scale= item.Scale;
                            break;
                        }
                    }
                }
            }
        }

        private string SerializeBiquads()
        {
            // Builds a BiquadStructure snapshot of the grid and serialises it with XmlSerializer
            // into an in-memory string.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(BiquadStructure));
            StringWriter textWriter = new StringWriter();
            XmlWriter xmlWriter = XmlWriter.Create(textWriter);

            BiquadStructure structInfo = new BiquadStructure
                                        {
                                            ComponentName = this.ComponentName
                                        };

            // Biquad rows contribute their full parameter set and scalar rows only IsGraphed and
            // Scale; rows of any other type are left out.
            foreach (IInstance filter in this.Filters)
            {
                var bqFilter = filter as BiquadInstance;
                if (bqFilter != null)
                {
                    BiquadInstanceStructure instanceInfo = new BiquadInstanceStructure
                                                               {
                                                                   Bandwidth = bqFilter.Bandwidth,
                                                                   Fc = bqFilter.Fc,
                                                                   FilterSubType = bqFilter.FilterSubType,
                                                                   FilterType = bqFilter.FilterType,
                                                                   Gain = bqFilter.Gain,
                                                                   Instance = bqFilter.Instance,
                                                                   InstanceName = bqFilter.InstanceName,
                                                                   IsGraphed = bqFilter.IsGraphed,
                                                                   Q = bqFilter.Q,
                                                                   Ripple = bqFilter.Ripple,
                                                                   Scale = bqFilter.Scale,
                                                                   Parameters = bqFilter.parameters
                                                               };
                    structInfo.BiquadInstances.Add(instanceInfo);
                }
                else
                {
                    var filterInst = filter as ScalarInstance;
                    if (filterInst != null)
                    {
                        ScalarInstanceStructure scalarInfo = new ScalarInstanceStructure
                        {
                            Instance = filterInst.Instance,
                            InstanceName = filterInst.InstanceName,
                            IsGraphed = filterInst.IsGraphed,
                            Scale = filterInst.Scale
                        };
                        structInfo.ScalarInstances.Add(scalarInfo);
                    }
                }
            }

            xmlSerializer.Serialize(xmlWriter, structInfo);
            return textWriter.ToString();
        }
    }
}
