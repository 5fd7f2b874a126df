/*
 * A WPF user control that shows one gain value in the numeric box txtValue and reports each
 * non-null edit to subscribers of PropertyChange as the property "Ch1_dB", formatted as an exact
 * string. Init stores the property-access object, instance name and tab name, then reads the
 * component's GangList property into a list and sets the starting gain. pAccess must be assigned
 * before InitGangList runs, because that method reads from it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using CalteZa.Gde;
using CalteZa.Common;
using System.Windows.Threading;
using Syncfusion.Windows.Shared;

namespace ControlConsole
{
  /// <summary>
  /// Carries one property change as plain text: which instance changed, which property, and the new
  /// value.
  /// </summary>
  public class FixedGainPropertyChangeEventArgs : EventArgs
  {
    public string InstanceName { get; internal set; }
    public string PropertyName { get; internal set; }
    public string NewValue { get; internal set; }

    public FixedGainPropertyChangeEventArgs(string instanceName, string propertyName, string newValue)
    {
      InstanceName = instanceName;
      PropertyName = propertyName;
      NewValue = newValue;
    }
  }

  /// <summary>
  /// Interaction logic for FixedGainControl.xaml
  /// </summary>
  public partial class FixedGainControl : UserControl
  {
    public delegate void FixedGainPropertyChangeHandler(object sender, FixedGainPropertyChangeEventArgs data);

    /// <summary>
    /// This is the event definition for the property change event
    /// This event definition is required to allow the plugin to support group
    /// editing feature in control console.Other plugin's can optionaly have event defintion to get property change event notifications
    /// </summary>
    public event FixedGainPropertyChangeHandler PropertyChange;
    /// <summary>
    /// Always passes this control as the sender, whatever sender argument is given, and does
    /// nothing when there are no subscribers.
    /// </summary>
    protected void OnPropertyChange(object sender, FixedGainPropertyChangeEventArgs data)
    {
      if (PropertyChange != null)
        PropertyChange(this, data);
    }

    public string InstanceName { get; set; }
    public int PropValue { get; set; }

    IPropertyAccess pAccess;
    /// <summary>
    /// Filled by InitGangList and never cleared, so a second Init call appends the same entries
    /// again.
    /// </summary>
    private List<string> gangList = new List<string>();

    
    
    /// <summary>
    /// plugin constructor
    /// </summary>
    public FixedGainControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// RegisterPropertyAccess must stay before InitGangList, which calls
    /// pAccess.TryGetPropertyValue.
    /// </summary>
    public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger,double gain)
    {
      // Registering for property change event
      RegisterPropertyAccess(propAccess);

      InstanceName = component;
      tabName = tab;
      InitGangList(component);
      txtValue.Value = gain;
    }

    public void SetGain(double gainv)
    {
      txtValue.Value = gainv;
    }

    public void RegisterPropertyAccess(IPropertyAccess propAccess)
    {
      pAccess = propAccess;
    }

    string popUpDll;
    string popUpText;
    string helpFile;
    string tabName;

    public void LaunchPopUpGui()
    {
      
    }

    private void TxtValueLostFocus(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// The focus call is queued on the dispatcher at Render priority, so it runs after the box
    /// becomes visible rather than inside the visibility change.
    /// </summary>
    private void TxtValueIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (txtValue.Visibility == Visibility.Visible)
      {
        // always puts the cursor in the textbox once it is shown
        txtValue.Dispatcher.BeginInvoke(new Action(() => Keyboard.Focus(txtValue)),
          System.Windows.Threading.DispatcherPriority.Render, null);
      }
    }

    private void TxtValueKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
    }

    /// <summary>
    /// When the box is cleared its value is null, and no event is raised.
    /// </summary>
    private void TxtValueValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      try
      {
      if (txtValue.Value != null)
      {
        OnPropertyChange(this, new FixedGainPropertyChangeEventArgs(InstanceName, "Ch1_dB", CalteZa.Common.DoubleConverter.ToExactString((double)txtValue.Value)));
      }
      }
      catch (Exception )
      {
      }
    }

    private void InitGangList(string component)
    {
      string gangs;

      // If GangList is absent, the list stays empty.
      if (pAccess.TryGetPropertyValue(component, "GangList", out gangs))
      {
        // Empty tokens are kept, so "A,,B" yields three entries: "A", "", and "B".
        string[] tokens = gangs.Split(new char[] { ',' });
        foreach (string token in tokens)
        {
          gangList.Add(token);
        }
      }
    }
  }
}
