/*
 * A WPF ribbon window that keeps a group of "SystemControl" string properties, read through an
 * IPropertyAccess object, in step with controls for six GPIO channels and one more toggle. On load
 * it reads each property into its control. Boolean values are parsed with bool.Parse, and a
 * channel's three combo boxes are shown only while its toggle is not checked. User edits go out
 * through per-control handlers that set settingProperty around SetPropertyValue. Outside changes
 * come in through PropPropertyChange, which ignores them while that flag is set. The six channel
 * blocks are identical apart from the digit in their control and property names, so a change to
 * one channel has to be copied to the other five.
 */
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    public partial class GPIOControlPCM5142GUI : RibbonWindow
    {
        /// <summary>
        /// Source and sink for every value shown in the window; all reads and writes use the
        /// component name "SystemControl" and a property name built from the setting kind plus the
        /// channel digit 1 to 6.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess prop;
        /// <summary>
        /// True only while one of this window's handlers is inside SetPropertyValue.
        /// PropPropertyChange checks it so that a notification caused by the window's own write is
        /// not pushed back into the controls. That matters only if the source raises PropertyChange
        /// during the SetPropertyValue call. No try/finally surrounds those calls, so if
        /// SetPropertyValue throws, the flag stays true and later notifications are skipped.
        /// </summary>
        private bool settingProperty;

        /// <summary>
        /// The access object must be non-null, because the constructor subscribes to its
        /// PropertyChange event at once and every later handler dereferences prop.
        /// </summary>
        public GPIOControlPCM5142GUI(CalteZa.Gde.IPropertyAccess pAccess)
        {
            prop = pAccess;
            // Creates the named controls that every handler in this class reads and writes.
            InitializeComponent();
            // Subscribed after InitializeComponent so that a notification arriving from here on
            // finds the combo boxes and toggles already assigned. Controls are not filled here;
            // their first values are loaded in RibbonWindowLoaded.
            prop.PropertyChange += new CalteZa.Gde.PropertyChangeHandler(PropPropertyChange);
        }

        /// <summary>
        /// Pulls the current value of every property into the controls. For each channel it sets
        /// the toggle first, then the selections, then the visibility of the three combo boxes,
        /// which is worked out from the toggle just set. A value that is not "True" or "False"
        /// (case-insensitive, surrounding spaces allowed) makes bool.Parse throw, and a null value
        /// makes it throw too, which ends the load at that point.
        /// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            // The direction property is stored as the text of a bool, the same text that
            // TsGPIO1CheckedChanged writes back with IsChecked.ToString(), so "True" or "False"
            // round-trips between the two.
            tsGPIO1.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection1"));
            // The stored value is assigned as a string. For a selection to appear, the combo box
            // items have to compare equal to that string, which fits with the handlers storing
            // SelectedItem.ToString().
            cbOutputGPIO1.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection1");
            // Visibility rule shared by every channel: a toggle that is unchecked (or null) shows
            // the output, polarity and out-control combo boxes, and a checked toggle collapses all
            // three. For example, GPIODirection1 = "True" makes IsChecked true and hides all three
            // combo boxes.
            cbOutputGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO1.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity1");
            cbPolarityGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO1.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl1");
            cbOutControlGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // Channels 2 to 6 repeat the channel 1 sequence exactly, each with its own digit in
            // the property and control names.
            tsGPIO2.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection2"));
            cbOutputGPIO2.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection2");
            cbOutputGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO2.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity2");
            cbPolarityGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO2.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl2");
            cbOutControlGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            tsGPIO3.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection3"));
            cbOutputGPIO3.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection3");
            cbOutputGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO3.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity3");
            cbPolarityGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO3.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl3");
            cbOutControlGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            tsGPIO4.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection4"));
            cbOutputGPIO4.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection4");
            cbOutputGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO4.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity4");
            cbPolarityGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO4.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl4");
            cbOutControlGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            tsGPIO5.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection5"));
            cbOutputGPIO5.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection5");
            cbOutputGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO5.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity5");
            cbPolarityGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO5.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl5");
            cbOutControlGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            tsGPIO6.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIODirection6"));
            cbOutputGPIO6.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutSelection6");
            cbOutputGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbPolarityGPIO6.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOPolarity6");
            cbPolarityGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbOutControlGPIO6.SelectedItem = prop.GetPropertyValue("SystemControl", "GPIOOutControl6");
            cbOutControlGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // tsSPIMISO has no dependent controls, so only its checked state is restored, parsed
            // the same way as the direction values.
            tsSPIMISO.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "GPIOFunction"));
        }

        /// <summary>
        /// Applies an outside change of one property to the matching control. The property name is
        /// matched against each known name in turn. Any name not listed, and any component other
        /// than "SystemControl", leaves the window unchanged. Setting a control here can raise that
        /// control's own change handler, which writes the value back with settingProperty set, so
        /// the echoed notification is dropped instead of looping.
        /// </summary>
        private void PropPropertyChange(object sender, CalteZa.Gde.PropertyChangeEventArgs data)
        {
            // Both filters come before any name matching. The settingProperty check stops this
            // window's own writes from being reapplied while a handler is still in
            // SetPropertyValue.
            if (data.ComponentName != "SystemControl" || settingProperty)
                return;

            // Output selection, polarity and out-control values are plain strings, passed straight
            // to SelectedItem with no parsing, so an unknown value cannot throw here.
            if (data.PropertyName == "GPIOOutSelection1") {
                cbOutputGPIO1.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutSelection2") {
                cbOutputGPIO2.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutSelection3") {
                cbOutputGPIO3.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutSelection4") {
                cbOutputGPIO4.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutSelection5") {
                cbOutputGPIO5.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutSelection6") {
                cbOutputGPIO6.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity1") {
                cbPolarityGPIO1.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity2") {
                cbPolarityGPIO2.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity3") {
                cbPolarityGPIO3.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity4") {
                cbPolarityGPIO4.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity5") {
                cbPolarityGPIO5.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOPolarity6") {
                cbPolarityGPIO6.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl1") {
                cbOutControlGPIO1.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl2") {
                cbOutControlGPIO2.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl3") {
                cbOutControlGPIO3.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl4") {
                cbOutControlGPIO4.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl5") {
                cbOutControlGPIO5.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIOOutControl6") {
                cbOutControlGPIO6.SelectedItem = data.Value;
            } else if (data.PropertyName == "GPIODirection1") {
                // bool.Parse throws on anything other than "True" or "False" text, which includes
                // null, so a malformed direction value raises an exception from inside the event
                // handler.
                tsGPIO1.IsChecked = bool.Parse(data.Value);
                // Recomputed here as well as in TsGPIO1CheckedChanged, because this branch sets
                // visibility itself rather than depending on the toggle's change handler to do it.
                cbOutputGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIODirection2") {
                tsGPIO2.IsChecked = bool.Parse(data.Value);
                cbOutputGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIODirection3") {
                tsGPIO3.IsChecked = bool.Parse(data.Value);
                cbOutputGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIODirection4") {
                tsGPIO4.IsChecked = bool.Parse(data.Value);
                cbOutputGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIODirection5") {
                tsGPIO5.IsChecked = bool.Parse(data.Value);
                cbOutputGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIODirection6") {
                tsGPIO6.IsChecked = bool.Parse(data.Value);
                cbOutputGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbPolarityGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                cbOutControlGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else if (data.PropertyName == "GPIOFunction") {
                tsSPIMISO.IsChecked = bool.Parse(data.Value);
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region ToggleSwitch1

        /// <summary>
        /// Writes the toggle state to "GPIOFunction" as "True" or "False", or does nothing while
        /// the state is null.
        /// </summary>
        private void TsSpimisoCheckedChanged(object sender, RoutedEventArgs e)
        {
            // A null IsChecked (an indeterminate state) is skipped, because ToString on an empty
            // bool? would give an empty string, which bool.Parse could not read back.
            if (tsSPIMISO.IsChecked != null) {
                // The flag is set only for the length of the write, so notifications from
                // elsewhere are still applied once the call returns.
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOFunction", tsSPIMISO.IsChecked.ToString());
                settingProperty = false;
            }
        }

        #endregion

        #region ToggleSwitch2

        /// <summary>
        /// Stores channel 1's direction, then shows or hides its three combo boxes. The write
        /// happens before the visibility update, so the property source sees the new value even if
        /// one of the combo boxes has not been assigned yet.
        /// </summary>
        private void TsGPIO1CheckedChanged(object sender, RoutedEventArgs e)
        {
            // A null state writes nothing and leaves visibility as it was.
            if (tsGPIO1.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection1", tsGPIO1.IsChecked.ToString());
                settingProperty = false;

                // The null checks let this handler run while a combo box field is still
                // unassigned, which happens if the toggle raises its event during
                // InitializeComponent before the later controls exist.
                if (cbOutputGPIO1 != null) {
                    // Same rule as in RibbonWindowLoaded: unchecked shows, checked collapses.
                    cbOutputGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO1 != null) {
                    cbPolarityGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO1 != null) {
                    cbOutControlGPIO1.Visibility = (tsGPIO1.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion
        
        #region ToggleSwitch3
        
        /// <summary>
        /// Channel 2 version of TsGPIO1CheckedChanged, writing "GPIODirection2" and toggling the
        /// channel 2 combo boxes.
        /// </summary>
        private void TsGPIO2CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (tsGPIO2.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection2", tsGPIO2.IsChecked.ToString());
                settingProperty = false;

                if (cbOutputGPIO2 != null) {
                    cbOutputGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO2 != null) {
                    cbPolarityGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO2 != null) {
                    cbOutControlGPIO2.Visibility = (tsGPIO2.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion
        #region ToggleSwitch4
        
        /// <summary>
        /// Channel 3 version of the direction handler, writing "GPIODirection3".
        /// </summary>
        private void TsGPIO3CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (tsGPIO3.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection3", tsGPIO3.IsChecked.ToString());
                settingProperty = false;

                if (cbOutputGPIO3 != null) {
                    cbOutputGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO3 != null) {
                    cbPolarityGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO3 != null) {
                    cbOutControlGPIO3.Visibility = (tsGPIO3.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion
        #region ToggleSwitch5
        
        /// <summary>
        /// Channel 4 version of the direction handler, writing "GPIODirection4".
        /// </summary>
        private void TsGPIO4CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (tsGPIO4.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection4", tsGPIO4.IsChecked.ToString());
                settingProperty = false;

                if (cbOutputGPIO4 != null) {
                    cbOutputGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO4 != null) {
                    cbPolarityGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO4 != null) {
                    cbOutControlGPIO4.Visibility = (tsGPIO4.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion
        #region ToggleSwitch6
        
        /// <summary>
        /// Channel 5 version of the direction handler, writing "GPIODirection5".
        /// </summary>
        private void TsGPIO5CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (tsGPIO5.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection5", tsGPIO5.IsChecked.ToString());
                settingProperty = false;

                if (cbOutputGPIO5 != null) {
                    cbOutputGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO5 != null) {
                    cbPolarityGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO5 != null) {
                    cbOutControlGPIO5.Visibility = (tsGPIO5.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion
        #region ToggleSwitch7
        
        /// <summary>
        /// Channel 6 version of the direction handler, writing "GPIODirection6". Any new channel
        /// needs its own copy of this block and a matching branch in PropPropertyChange.
        /// </summary>
        private void TsGPIO6CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (tsGPIO6.IsChecked != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIODirection6", tsGPIO6.IsChecked.ToString());
                settingProperty = false;

                if (cbOutputGPIO6 != null) {
                    cbOutputGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbPolarityGPIO6 != null) {
                    cbPolarityGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
                if (cbOutControlGPIO6 != null) {
                    cbOutControlGPIO6.Visibility = (tsGPIO6.IsChecked != true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    
        #endregion

        #region ComboBox1
        
        /// <summary>
        /// Stores channel 1's output selection as the text of the selected item. Together with the
        /// branch in PropPropertyChange, this keeps the combo box and the property equal in both
        /// directions.
        /// </summary>
        private void CBOutputGPIO1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (null) writes nothing, so the property keeps its last value
            // instead of being set to an empty or null string.
            if (cbOutputGPIO1.SelectedItem != null) {
                // Set just before the write and cleared just after, so only the notification
                // raised by this write is ignored.
                settingProperty = true;
                // ToString is the stored form, so combo box items whose text differs from the
                // values the source sends would not match on the way back in.
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection1", cbOutputGPIO1.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region ComboBox2
        
        /// <summary>
        /// Channel 2 output selection, written to "GPIOOutSelection2".
        /// </summary>
        private void CBOutputGPIO2SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputGPIO2.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection2", cbOutputGPIO2.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region ComboBox3
        
        /// <summary>
        /// Channel 3 output selection, written to "GPIOOutSelection3".
        /// </summary>
        private void CBOutputGPIO3SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputGPIO3.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection3", cbOutputGPIO3.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region ComboBox4
        
        /// <summary>
        /// Channel 4 output selection, written to "GPIOOutSelection4".
        /// </summary>
        private void CBOutputGPIO4SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputGPIO4.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection4", cbOutputGPIO4.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region ComboBox5
        
        /// <summary>
        /// Channel 5 output selection, written to "GPIOOutSelection5".
        /// </summary>
        private void CBOutputGPIO5SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputGPIO5.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection5", cbOutputGPIO5.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region ComboBox6
        
        /// <summary>
        /// Channel 6 output selection, written to "GPIOOutSelection6".
        /// </summary>
        private void CBOutputGPIO6SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputGPIO6.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutSelection6", cbOutputGPIO6.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion

        #region PolarityComboBox1
        
        /// <summary>
        /// Stores channel 1's polarity selection as text, with the same null skip and flag handling
        /// as the output selection handlers.
        /// </summary>
        private void CBPolarityGPIO1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO1.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity1", cbPolarityGPIO1.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region PolarityComboBox2
        
        /// <summary>
        /// Channel 2 polarity, written to "GPIOPolarity2".
        /// </summary>
        private void CBPolarityGPIO2SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO2.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity2", cbPolarityGPIO2.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region PolarityComboBox3
        
        /// <summary>
        /// Channel 3 polarity, written to "GPIOPolarity3".
        /// </summary>
        private void CBPolarityGPIO3SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO3.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity3", cbPolarityGPIO3.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region PolarityComboBox4
        
        /// <summary>
        /// Channel 4 polarity, written to "GPIOPolarity4".
        /// </summary>
        private void CBPolarityGPIO4SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO4.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity4", cbPolarityGPIO4.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region PolarityComboBox5
        
        /// <summary>
        /// Channel 5 polarity, written to "GPIOPolarity5".
        /// </summary>
        private void CBPolarityGPIO5SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO5.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity5", cbPolarityGPIO5.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region PolarityComboBox6
        
        /// <summary>
        /// Channel 6 polarity, written to "GPIOPolarity6".
        /// </summary>
        private void CBPolarityGPIO6SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPolarityGPIO6.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOPolarity6", cbPolarityGPIO6.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion

        #region OutControlComboBox1
        
        /// <summary>
        /// Stores channel 1's out-control selection as text. Like the other combo box handlers, it
        /// runs even while the combo box is collapsed, since visibility does not affect selection
        /// changes made from code.
        /// </summary>
        private void CBOutControlGPIO1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO1.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl1", cbOutControlGPIO1.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region OutControlComboBox2
        
        /// <summary>
        /// Channel 2 out-control, written to "GPIOOutControl2".
        /// </summary>
        private void CBOutControlGPIO2SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO2.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl2", cbOutControlGPIO2.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region OutControlComboBox3
        
        /// <summary>
        /// Channel 3 out-control, written to "GPIOOutControl3".
        /// </summary>
        private void CBOutControlGPIO3SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO3.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl3", cbOutControlGPIO3.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region OutControlComboBox4
        
        /// <summary>
        /// Channel 4 out-control, written to "GPIOOutControl4".
        /// </summary>
        private void CBOutControlGPIO4SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO4.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl4", cbOutControlGPIO4.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region OutControlComboBox5
        
        /// <summary>
        /// Channel 5 out-control, written to "GPIOOutControl5".
        /// </summary>
        private void CBOutControlGPIO5SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO5.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl5", cbOutControlGPIO5.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
        #region OutControlComboBox6
        
        /// <summary>
        /// Channel 6 out-control, written to "GPIOOutControl6". This is the last of the eighteen
        /// combo box handlers, one per setting kind for each of the six channels.
        /// </summary>
        private void CBOutControlGPIO6SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutControlGPIO6.SelectedItem != null) {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "GPIOOutControl6", cbOutControlGPIO6.SelectedItem.ToString());
                settingProperty = false;       
            }
        }
    
        #endregion
    }
}
