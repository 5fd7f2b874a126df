/*
 * Hosts a ribbon window for viewing and editing the settings of one named component reached
 * through an IPropertyAccess. The constructor loads the markup, stores the callbacks and
 * subscribes to property changes. AGLReload then picks the component, builds a new AGLInstance
 * bound as the DataContext, redraws the graph and reports the switch. Validation errors from bound
 * controls are collected in myErrors. ApplyHelper writes the edits only when no error message is
 * pending, with settingProperty raised so the window's own writes are not copied back by
 * PropAccessPropertyChange, which otherwise mirrors outside changes into the first instance.
 */
#pragma warning disable 1591

namespace ControlConsole {
    
    
    /// <summary>
    /// AGLGUIv2
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class AGLGUIv2 : Syncfusion.Windows.Tools.Controls.RibbonWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        
        /// <summary>
        /// Name of the component on show. AGLReload sets it, and it is compared with incoming
        /// change events and the combo box selection, and passed to the writer and both callbacks.
        /// </summary>
        private string componentName;
        
        /// <summary>
        /// Gives access to component names and property change events. The constructor subscribes
        /// to its PropertyChange event, and each AGLInstance and AGLPropertyWriter.Run receive it
        /// to read and write values.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess propAccess;
        
        /// <summary>
        /// Bound model for the current component, replaced by every AGLReload and used as the
        /// DataContext. Only its first entry in Instances receives changes made elsewhere.
        /// </summary>
        private AGLInstance agl;
        
        /// <summary>
        /// True only while ApplyHelper writes and runs ChangesApplied, so change events raised in
        /// that window of time are ignored instead of being copied back into the instance.
        /// </summary>
        private bool settingProperty;
        
        /// <summary>
        /// Validation errors currently raised by bound controls. WindowError adds and removes
        /// entries as controls report them, and HasAnyErrors turns their messages into the text
        /// that blocks an apply.
        /// </summary>
        private System.Collections.Generic.List<System.Windows.Controls.ValidationError> myErrors;
        
        /// <summary>
        /// Optional callback run after each reload with the popup and the new component name; a
        /// null value is skipped.
        /// </summary>
        private ComponentChanged4Handler ComponentChanged;
        
        /// <summary>
        /// Optional callback run after a successful write, before the flag is cleared and before
        /// any close.
        /// </summary>
        private ChangesApplied4Handler ChangesApplied;

        /// <summary>
        /// Passed into every AGLInstance that AGLReload creates.
        /// </summary>
        public Error4Handler Error;
        
        private OpenPopup4Handler OpenPopup;
        
        /// <summary>
        /// Given to each AGLInstance and passed as the first argument of both callbacks.
        /// </summary>
        private IPopUp4 aglPopup;
        
        
        #line 40 "..\..\AGLGUIv2.xaml"
        /// <summary>
        /// Named elements from the markup. Each is assigned in IComponentConnector.Connect while
        /// LoadComponent runs, so they are null until InitializeComponent has returned.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal Syncfusion.Windows.Tools.Controls.DockingManager dockingManager1;
        
        #line default
        #line hidden
        
        
        #line 64 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.DataGrid dgAGL;
        
        #line default
        #line hidden
        
        
        #line 94 "..\..\AGLGUIv2.xaml"
        /// <summary>
        /// Only grid column that SetColumnWidth leaves alone.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.DataGridTemplateColumn thresholdHeader;
        
        #line default
        #line hidden
        
        
        #line 103 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.DataGridTemplateColumn softeningHeader;
        
        #line default
        #line hidden
        
        
        #line 112 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.DataGridTemplateColumn attackHeader;
        
        #line default
        #line hidden
        
        
        #line 121 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.DataGridTemplateColumn releaseHeader;
        
        #line default
        #line hidden
        
        
        #line 138 "..\..\AGLGUIv2.xaml"
        /// <summary>
        /// Graph shown next to the grid. AGLReload resets it before the new instance is built,
        /// gives it to that instance, and redraws it after binding.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal GraphPanel gGraphPanel;
        
        #line default
        #line hidden
        
        
        #line 187 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.Button btnClose;
        
        #line default
        #line hidden
        
        
        #line 198 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.Button btnApply;
        
        #line default
        #line hidden
        
        
        #line 205 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.Button btnApplyClose;
        
        #line default
        #line hidden
        
        
        #line 212 "..\..\AGLGUIv2.xaml"
        /// <summary>
        /// Filled and shown only when more than one component exists; its selection handler is
        /// attached in RibbonWindowLoaded instead of in the markup.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.ComboBox cbComponents;
        
        #line default
        #line hidden
        
        
        #line 215 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.Label lblInstance;
        
        #line default
        #line hidden
        
        
        #line 218 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.StackPanel spAGLEnable;
        
        #line default
        #line hidden
        
        
        #line 220 "..\..\AGLGUIv2.xaml"
        /// <summary>
        /// Set together with rbDisabled from outside AGLEnable changes, so exactly one of the two
        /// is checked after such an event.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.RadioButton rbEnabled;
        
        #line default
        #line hidden
        
        
        #line 223 "..\..\AGLGUIv2.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification="Microsoft Code")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification="Microsoft Code")]
        internal System.Windows.Controls.RadioButton rbDisabled;
        
        #line default
        #line hidden
        
        /// <summary>
        /// Guards InitializeComponent so the markup is loaded at most once per window.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent runs first so the named elements exist before anything else touches
        /// them. The handler is subscribed before myErrors is created, which does no harm because
        /// that handler never reads the list.
        /// </summary>
        public AGLGUIv2(CalteZa.Gde.IPropertyAccess pAccess, IPopUp4 pop, ComponentChanged4Handler cch, ChangesApplied4Handler cah, OpenPopup4Handler op, Error4Handler er)
        {
            this.InitializeComponent();
            this.propAccess = pAccess;
            this.aglPopup = pop;
            this.ComponentChanged = cch;
            this.ChangesApplied = cah;
            this.Error = er;
            this.OpenPopup = op;
                       
            this.propAccess.PropertyChange += this.PropAccessPropertyChange;
            this.myErrors = new System.Collections.Generic.List<System.Windows.Controls.ValidationError>();
        }
        /// <summary>
        /// Mirrors property changes made outside this window into the bound instance, so the grid
        /// and graph show the new values through their bindings.
        /// </summary>
        private void PropAccessPropertyChange(object sender, CalteZa.Gde.PropertyChangeEventArgs data)
        {
            // Three guards: ignore echoes of ApplyHelper's own writes, ignore other components
            // (with "AGL2" on show, an event for "AGL1" is dropped), and ignore the event when
            // there is no instance to update.
            if (settingProperty || componentName != data.ComponentName || agl.Instances.Count < 1)
            {
                return;
            }

            // Only the first instance is updated, and any later entries keep their values.
            Instance inst = agl.Instances[0];

            // Change GUI when property is changed somewhere else
            if (data.PropertyName == "Threshold")
            {
                // Threshold is stored as a number and parsed from the event's string with the
                // current culture. Softening, Attack and Release below are assigned as the raw
                // strings.
                inst.Threshold = double.Parse(data.Value);
            }
            else if (data.PropertyName == "Softening")
            {
                inst.Softening = data.Value;
            }
            else if (data.PropertyName == "Attack")
            {
                inst.Attack = data.Value;
            }
            else if (data.PropertyName == "Release")
            {
                inst.Release = data.Value;
            }
            else if (data.PropertyName == "AGLEnable")
            {
                // The test ignores case by upper-casing first, so "enabled" and "Enabled" both
                // check rbEnabled. Any other value, including an empty string, checks rbDisabled.
                if (data.Value.ToUpper() == "ENABLED")
                {
                    this.rbEnabled.IsChecked = true;
                    this.rbDisabled.IsChecked = false;
                }
                else
                {
                    this.rbEnabled.IsChecked = false;
                    this.rbDisabled.IsChecked = true;
                }
                
            }
        }

        /// <summary>
        /// Gives the softening, attack and release columns one equal star share each. With 600
        /// pixels left over after the fixed columns, each gets 200.
        /// </summary>
        public void SetColumnWidth()
        {
            softeningHeader.Width = new System.Windows.Controls.DataGridLength(1, System.Windows.Controls.DataGridLengthUnitType.Star);
            attackHeader.Width = new System.Windows.Controls.DataGridLength(1, System.Windows.Controls.DataGridLengthUnitType.Star);
            releaseHeader.Width = new System.Windows.Controls.DataGridLength(1, System.Windows.Controls.DataGridLengthUnitType.Star);
        }

        /// <summary>
        /// Reloads the component specified by <para>component</para> to display.
        /// </summary>
        public void AGLReload(string component)
        {
            // The name is stored before the combo box is set. Setting SelectedValue raises
            // CbComponentSelectionChanged, and that handler then sees the same name and does not
            // start a second reload.
            componentName = component;
            cbComponents.SelectedValue = componentName;
            // The old graph is cleared before the new instance is created, because the panel is
            // handed to that instance.
            gGraphPanel.ResetGraph();
            agl = new AGLInstance(propAccess, componentName, gGraphPanel, this.aglPopup, Error);
            
            // Replacing the DataContext rebinds every bound control to the new component's
            // instance.
            this.DataContext = agl;

            this.gGraphPanel.RedrawGraph();

            if (this.ComponentChanged != null)
            {
                this.ComponentChanged(aglPopup, componentName);
            }
        }

        private void BtnCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes all edits in one pass, then optionally closes the window. When HasAnyErrors finds
        /// a message, nothing is written and the window stays open even if close was asked for; the
        /// user has already seen the error box.
        /// </summary>
        public void ApplyHelper(bool close)
        {
            //Errors in grid validation
            if (HasAnyErrors())
            {
                return;
            }

            // Raised before writing, so PropertyChange events caused by these writes for this
            // component are ignored instead of being copied back. It stays raised through
            // ChangesApplied, so changes made by that callback are ignored too.
            settingProperty = true;

            //Try to set all the properties
            AGLPropertyWriter.Run(agl, componentName, propAccess);

            if (this.ChangesApplied != null)
            {
                this.ChangesApplied(aglPopup, componentName);
            }

            settingProperty = false;

            // Closing happens only after the flag is cleared and the callback has run.
            if (close)
            {
                Close();
            }
        }

        private void BtnApplyClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ApplyHelper(false);
        }

        private void BtnApplyCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ApplyHelper(true);
        }

        /// <summary>
        /// Joins the non-empty messages of all current validation errors, shows them in one message
        /// box and reports whether there were any. For example, two errors with "Value out of
        /// range" and "" give one message line, a blank line and the closing instruction, and the
        /// method returns true.
        /// </summary>
        private bool HasAnyErrors()
        {
            System.Text.StringBuilder errorMessage = new System.Text.StringBuilder();

            foreach (System.Windows.Controls.ValidationError err in myErrors)
            {
                // An error whose content prints as empty adds nothing, so on its own it does not
                // block an apply.
                if (!string.IsNullOrEmpty(err.ErrorContent.ToString()))
                {
                    errorMessage.AppendLine(err.ErrorContent.ToString());
                }
            }

            if (!string.IsNullOrEmpty(errorMessage.ToString()))
            {
                errorMessage.AppendLine("");
                errorMessage.AppendLine("Fix all errors to continue.");
                System.Windows.MessageBox.Show(errorMessage.ToString(), "Errors found!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }

            // True only when at least one non-empty message was collected, which is the same test
            // that decides whether the box is shown.
            return !string.IsNullOrEmpty(errorMessage.ToString());
        }

        //Delegate for validation errors
        private void WindowError(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            // Added appends the error and any other action removes it, so the list follows the
            // errors the controls currently show.
            if (e.Action == System.Windows.Controls.ValidationErrorEventAction.Added)
            {
                myErrors.Add(e.Error);
            }
            else
            {
                myErrors.Remove(e.Error);
            }
        }

        private void DockingManager1ActiveWindowChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Lets one left click on an editable cell that is not in edit mode focus and select it
        /// straight away. Cells already editing, read-only cells and any sender that is not a
        /// DataGridCell are left to the grid's default handling.
        /// </summary>
        private void DataGridCellPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGridCell cell = sender as System.Windows.Controls.DataGridCell;
           
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                //Avoids issue when clicking on Read-only SlopeType cell
                if (cell.Column != null && cell.Column.Header != null && cell.Column.Header.ToString().Equals("Slope Type"))
                {
                    // The cell is matched by its header text, so renaming the "Slope Type" header
                    // would turn this early return off.
                    return;
                }

                // Focus is moved before selecting so the click lands on the cell the grid then
                // selects.
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }

               System.Windows.Controls.DataGrid dataGrid = FindVisualParent<System.Windows.Controls.DataGrid>(cell);
               if (dataGrid != null)
               {
                   // Selection follows the grid's unit: with Cell or CellOrRowHeader only the cell
                   // is selected, and with FullRow its whole row is.
                   if (dataGrid.SelectionUnit != System.Windows.Controls.DataGridSelectionUnit.FullRow)
                   {
                       if (!cell.IsSelected)
                       {
                           cell.IsSelected = true;
                       }
                   }
                   else
                   {
                       System.Windows.Controls.DataGridRow row = FindVisualParent<System.Windows.Controls.DataGridRow>(cell);
                       if (row != null && !row.IsSelected)
                       {
                           row.IsSelected = true;
                       }
                   }
               }
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element itself, so an element that is already a T is
        /// returned unchanged. It returns null when the root is reached or when a parent is not a
        /// UIElement.
        /// </summary>
        static T FindVisualParent<T>(System.Windows.UIElement element) where T : System.Windows.UIElement
        {
            System.Windows.UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent) as System.Windows.UIElement;
            }

            return null;
        }

        /// <summary>
        /// Changes the Component when the Combo Box Selection has changed.
        /// </summary>
        private void CbComponentSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Reloads only when the chosen name differs from the one on show, which also stops the
            // re-entry caused by AGLReload setting SelectedValue.
            if (this.componentName != cbComponents.SelectedItem.ToString())
            {
                this.AGLReload(cbComponents.SelectedItem.ToString());
            }
        }
        /// <summary>
        /// Fires Dynamically On Load. Populates the combobox containing AGL components.
        /// </summary>
        private void RibbonWindowLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The combo box and its label are shown only when there is more than one name. With
            // zero or one name both are collapsed and the component stays the one given to
            // AGLReload.
            var components = propAccess.GetAllComponentNames("AGL");
            if (components.Count > 1)
            {
                //show there are muliple agl instances and list them for the user
                this.cbComponents.Visibility = System.Windows.Visibility.Visible;
                this.lblInstance.Visibility = System.Windows.Visibility.Visible;
                foreach (var comp in components)
                {
                    this.cbComponents.Items.Add(comp);
                }
                // The current component is selected before the handler is attached, so this first
                // selection does not trigger a reload.
                this.cbComponents.SelectedValue = this.componentName;
                this.cbComponents.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.CbComponentSelectionChanged);
            }
            else
            {
                //single agl just hide the combo box
                this.cbComponents.Visibility = System.Windows.Visibility.Collapsed;
                this.lblInstance.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/AGLGUIv2;component/aglguiv2.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\AGLGUIv2.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Creates a delegate of the given type for the named method on this window.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Maps each connection ID from the markup to its field or event handler. ID 1 is the
            // window itself, which gets the Loaded handler and the validation error handler.
            switch (connectionId)
            {
            case 1:
            this.Loaded += new System.Windows.RoutedEventHandler(this.RibbonWindowLoaded);
            
            #line 5 "..\..\AGLGUIv2.xaml"
            // Added as a routed handler on the window, so validation errors raised by any
            // descendant control reach WindowError.
            this.AddHandler(System.Windows.Controls.Validation.ErrorEvent, new System.EventHandler<System.Windows.Controls.ValidationErrorEventArgs>(this.WindowError));
            
            #line default
            #line hidden
            return;
            case 3:
            this.dockingManager1 = ((Syncfusion.Windows.Tools.Controls.DockingManager)(target));
            
            #line 40 "..\..\AGLGUIv2.xaml"
            this.dockingManager1.ActiveWindowChanged += new System.Windows.PropertyChangedCallback(this.DockingManager1ActiveWindowChanged);
            
            #line default
            #line hidden
            return;
            case 4:
            this.dgAGL = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 5:
            this.thresholdHeader = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 6:
            this.softeningHeader = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 7:
            this.attackHeader = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 8:
            this.releaseHeader = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 9:
            this.gGraphPanel = ((GraphPanel)(target));
            return;
            case 10:
            this.btnClose = ((System.Windows.Controls.Button)(target));
            
            #line 198 "..\..\AGLGUIv2.xaml"
            this.btnClose.Click += new System.Windows.RoutedEventHandler(this.BtnCloseClick);
            
            #line default
            #line hidden
            return;
            case 11:
            this.btnApply = ((System.Windows.Controls.Button)(target));
            
            #line 201 "..\..\AGLGUIv2.xaml"
            this.btnApply.Click += new System.Windows.RoutedEventHandler(this.BtnApplyClick);
            
            #line default
            #line hidden
            return;
            case 12:
            this.btnApplyClose = ((System.Windows.Controls.Button)(target));
            
            #line 208 "..\..\AGLGUIv2.xaml"
            this.btnApplyClose.Click += new System.Windows.RoutedEventHandler(this.BtnApplyCloseClick);
            
            #line default
            #line hidden
            return;
            case 13:
            this.cbComponents = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 14:
            this.lblInstance = ((System.Windows.Controls.Label)(target));
            return;
            case 15:
            this.spAGLEnable = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 16:
            this.rbEnabled = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 17:
            this.rbDisabled = ((System.Windows.Controls.RadioButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            // ID 2 is a style. An EventSetter adds the click handler to every element that uses
            // the style, and the handler only acts on DataGridCell senders.
            switch (connectionId)
            {
            case 2:
            
            #line 64 "..\..\AGLGUIv2.xaml"
            ((System.Windows.Style)(target)).Setters.Add(new System.Windows.EventSetter(System.Windows.UIElement.PreviewMouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(this.DataGridCellPreviewMouseLeftButtonDown)));
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
