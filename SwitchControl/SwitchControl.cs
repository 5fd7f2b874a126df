using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Property Change Event Args For SwitchControl
    /// </summary>
    public class SwitchPropertyChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new SwitchPropertyChangeEventArgs using the name of the instance (e.g. h1), the name of the property, and the 
        /// new value
        /// </summary>
        /// 
        /// <remarks>
        /// <list type="description">
        /// <item><term>instanceName</term>
        /// <description>Name of a GUI instance (not of a control)</description></item>
        /// <item><term>propertyName</term>
        /// <description>Name of a property (e.g. textValue)</description></item>
        /// <item><term>newValue</term>
        /// <description>The new switch position as an integer.</description></item>
        /// </list>
        /// </remarks>
        public SwitchPropertyChangeEventArgs(string instanceName, string propertyName, int newValue)
        {
            InstanceName = instanceName;
            PropertyName = propertyName;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the instance name of the GUI.
        /// </summary>
        /// <value>The instance name.</value>
        public string InstanceName { get; internal set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; internal set; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public int NewValue { get; internal set; }
    }

    /// <summary>
    /// Interaction logic for SwitchControl.xaml
    /// </summary>
    public partial class SwitchControl : UserControl
    {
        /// <summary>
        /// A PropertyChangHandler takes a new value and an entire PropertyChangeEventArgs and processes the event
        /// </summary>
        /// <param name="sender">Object that raised the PropertyChange</param>
        /// <param name="data">Property Change Event Arguments</param>
        public delegate void SwitchPropertyChangeHandler(object sender, SwitchPropertyChangeEventArgs data);

        /// <summary>
        /// Gets or sets the name of the instance
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the property
        /// </summary>
        public string PropName { get; set; }

        /// <summary>
        /// Gets or sets the current value of the property
        /// </summary>
        public int PropValue { get; set; }

        private int minVal = 1;

        private int maxVal;

        private IPropertyAccess pAccess;

        private string imageFile;

        private bool reverse;

        private bool settingProperty;

        /// <summary>
        /// Initializes a new instance of the SwitchControl class.
        /// </summary>
        public SwitchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lookup and set values, set event handlers
        /// </summary>
        /// <param name="componentDir">Current component directory</param>
        /// <param name="component">name of the instance</param>
        /// <param name="propName">String name of the property</param>
        /// <param name="iFile">Image filename format</param>
        /// <param name="propAccess">Property Access</param>
        /// <param name="rev">True will invert images</param>
        public void Init(string componentDir, string component, string propName, string iFile, IPropertyAccess propAccess, bool rev)
        {
            InstanceName = component;
            PropName = propName;

            pAccess = propAccess;
            reverse = rev;

            var minValue = pAccess.GetPropertyMin(InstanceName, PropName);
            // Min, max and value must all parse as integers or Init throws before any subscription
            // is made.
            minVal = int.Parse(minValue);
            var maxValue = pAccess.GetPropertyMax(InstanceName, PropName);
            maxVal = int.Parse(maxValue);

            imageFile = Path.Combine(componentDir, iFile);
            PropValue = int.Parse(pAccess.GetPropertyValue(InstanceName, PropName));

            int curVal;
            if (reverse)
            {
                // The picture index runs opposite to the value when reversed. Example: maxVal 3,
                // value 1 selects image 2.
                curVal = Math.Abs(maxVal) - PropValue;
            }
            else
            {
                // Offsetting by |minVal| makes a negative minimum start at image 0. Example:
                // minVal -2, value -2 selects image 0.
                curVal = Math.Abs(minVal) + PropValue;
            }

            // imageFile is a format string whose {0} receives the picture index; Uri needs the
            // combined path to be absolute.
            pcbSwitchImage.Source = new BitmapImage(new Uri(string.Format(imageFile, curVal)));

            // Pushes the read value straight back and notifies listeners, so listeners see the
            // starting position.
            SetPropertyValue();
            // Subscribing last keeps the write-back above from arriving here as an external
            // change.
            pAccess.PropertyChange += PAccessPropertyChange;
        }

        // External Changes
        private void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // The flag filters the echo of our own write; the name checks drop changes to other
            // instances or properties.
            if ((settingProperty) || (data.ComponentName != InstanceName) || (data.PropertyName != PropName)) return; // ignore my own events

            SetValue(int.Parse(data.Value));
        }
        /// <summary>
        /// Sets the property value.
        /// </summary>
        public void SetPropertyValue()
        {
            int curVal;
            if (reverse)
            {
                curVal = Math.Abs(maxVal) - PropValue;
            }
            else
            {
                curVal = Math.Abs(minVal) + PropValue;
            }

            pcbSwitchImage.Source = new BitmapImage(new Uri(string.Format(imageFile, curVal)));

            // The flag is only cleared on a normal return; if the setter throws, the flag stays
            // set and later external changes are ignored.
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, PropName, PropValue.ToString());
            settingProperty = false;

            // Property was changed internally but we still need to send events to e.g. other widgets
            OnPropertyChange(this, new SwitchPropertyChangeEventArgs(InstanceName, PropName, PropValue));
        }

        /// <summary>
        /// Update the image and set the property value
        /// </summary>
        /// <param name="newValue">New value</param>
        public void SetValue(int newValue)
        {
            // Skipping an unchanged value stops an external change that matches the current state
            // from being written back again.
            if (PropValue == newValue) return;

            PropValue = newValue;

            int curVal;
            if (reverse)
            {
                curVal = Math.Abs(maxVal) - PropValue;
            }
            else
            {
                curVal = Math.Abs(minVal) + PropValue;
            }

            pcbSwitchImage.Source = new BitmapImage(new Uri(string.Format(imageFile, curVal)));
            
            // Repeats the image update above before writing and notifying.
            SetPropertyValue();
        }

        private void PcbSwitchImageClick(Object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(this);
            // Each position owns an equal horizontal band of the control's height, one per value
            // 0..maxVal. Example: ActualHeight 120, maxVal 3 gives slices of 30. A maxVal of -1 divides
            // by zero.
            int imageSlice = Convert.ToInt32(ActualHeight) / (maxVal + 1);
            // Adding one slice to the truncated click and flooring to a band boundary maps a click
            // at y=0..29 to 30 and y=30..59 to 60 when the slice is 30.
            int yAdjust = (int)p.Y + imageSlice;
            int adjustedY = (yAdjust / imageSlice) * imageSlice;

            if (reverse)
            {
                // Reversed switches count from the bottom: band 1 yields maxVal, band maxVal+1
                // yields 0.
                PropValue = maxVal - ((adjustedY / imageSlice) - 1);
            }
            else
            {
                // The rounded boundary divided by the slice is the 1-based band number;
                // subtracting one gives the 0-based position.
                PropValue = (adjustedY / imageSlice) - 1;
            }

            SetPropertyValue();
        }

        /// <summary>
        /// Client registers here to listen for a property change event
        /// </summary>
        public event SwitchPropertyChangeHandler PropertyChange;

        /// <summary>
        /// Fire off an event to waiting handlers
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="data">Property Change Event Arguments</param>
        protected void OnPropertyChange(Object sender, SwitchPropertyChangeEventArgs data)
        {
            // Raising with no subscribers would throw NullReferenceException.
            if (PropertyChange != null)
            {
                PropertyChange(this, data);
            }
        }
    }
}
