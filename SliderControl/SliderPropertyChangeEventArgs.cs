/*
 * Carries the property name, component instance name and new display value raised by
 * SliderControl's PropertyChange event; the setters are internal, so only this assembly can change
 * them after construction.
 */
using System;

namespace ControlConsole
{
    public class SliderPropertyChangeEventArgs : EventArgs
    {
        #region Public Properties
        public string PropertyName { get; internal set; }
        public string InstanceName { get; internal set; }
        public double NewValue { get; internal set; }
        #endregion

        #region Constructors
        public SliderPropertyChangeEventArgs(string propertyName, string instanceName, double newValue)
        {
            PropertyName = propertyName;
            InstanceName = instanceName;
            NewValue = newValue;
        }
        #endregion
    }
}
