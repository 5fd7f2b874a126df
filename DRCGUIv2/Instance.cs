namespace ControlConsole
{
    /// <summary>
    /// View model for one processing instance. Energy, Attack and Decay are held as strings so that
    /// text which is not a number can be kept and reported by the indexer.
    /// </summary>
    public class Instance : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        // INotifyPropertyChanged implementation.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Instance name.  This number corresponds to the zero based reference point of the des_inst array (first two bytes of the dev_alloc returned values).
        /// </summary>
        string instanceName;
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; OnPropertyChanged("InstanceName"); }
        }

        /// <summary>
        /// Used for milliseconds to samples conversion.
        /// </summary>
        public double Fs { get; set; }

        /// <summary>
        /// Energy tracking filter time constant.
        /// </summary>
        string energy;
        public string Energy
        {
            get { return energy; }
            set { energy = value; OnPropertyChanged("Energy"); }
        }

        /// <summary>
        /// Gain reduction attack smoothing filter time constant.
        /// </summary>
        string attack;
        public string Attack
        {
            get { return attack; }
            set { attack = value; OnPropertyChanged("Attack"); }
        }

        /// <summary>
        /// Gain reduction decay smoothing time constant.
        /// </summary>
        string decay;
        public string Decay
        {
            get { return decay; }
            set { decay = value; OnPropertyChanged("Decay"); }
        }

        /// <summary>
        /// Information used for validating the input of MS values
        /// </summary>
        public double EnergyMin { get; set; }
        /// <summary>
        /// The indexer treats these bounds as inclusive. They default to 0 until set, so an unset
        /// Min/Max pair accepts only 0.
        /// </summary>
        public double AttackMin { get; set; }
        public double DecayMin { get; set; }
        public double EnergyMax { get; set; }
        public double AttackMax { get; set; }
        public double DecayMax { get; set; }

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null reference.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        // Implementation of IDataErrorInfo.  INVALID NUMBER REPORTING.

        /// <summary>
        /// Validates the property named by columnName and returns the error message, or null when it is valid.
        /// </summary>
        /// <param name="columnName">the name of the property to validate</param>
        public string this[string columnName]
        {
            // We actually only require validation on these three properties, so any other validation request
            // should just return null.

            get
            {
                // All three properties are checked in the same order: null or empty first, then
                // the parse, then the range. The first failure is returned, and a valid value
                // falls through to null.
                if (columnName == "Energy")
                {
                    if (!string.IsNullOrEmpty(Energy))
                    {
                        double energySelect;
                        // TryParse uses the current culture, so the decimal separator it accepts
                        // follows the thread's culture.
                        if (!double.TryParse(Energy, out energySelect))
                        {
                            return string.Format("Instance{0}: {1} is not a valid number.", InstanceName, columnName);
                        }
                        else
                        {
                            // With EnergyMin 0.1 and EnergyMax 1000, "1000" passes and "1000.5" is
                            // reported.
                            if ((energySelect > EnergyMax) ||
                                (energySelect < EnergyMin))
                            {
                                return string.Format("Instance{0}: {1} milliseconds: {2} not in range: {3} to {4}.", InstanceName, columnName, energySelect, EnergyMin, EnergyMax);
                            }
                        }
                    }
                    else
                    {
                        return string.Format("Instance{0}: Value must be entered in for {1}.", InstanceName, columnName);
                    }
                }

                if (columnName == "Attack")
                {
                    if (!string.IsNullOrEmpty(Attack))
                    {
                        double attackSelect;
                        if (!double.TryParse(Attack, out attackSelect))
                        {
                            return string.Format("Instance{0}: {1} is not a valid number.", InstanceName, columnName);
                        }
                        else
                        {
                            if ((attackSelect > AttackMax) ||
                                (attackSelect < AttackMin))
                            {
                                return string.Format("Instance{0}: {1} milliseconds: {2} not in range: {3} to {4}.", InstanceName, columnName, attackSelect, AttackMin, AttackMax);
                            }
                        }
                    }
                    else
                    {
                        return string.Format("Instance{0}: Value must be entered in for {1}.", InstanceName, columnName);
                    }
                }

                if (columnName == "Decay")
                {
                    if (!string.IsNullOrEmpty(Decay))
                    {
                        double decaySelect;
                        if (!double.TryParse(Decay, out decaySelect))
                        {
                            return string.Format("Instance{0}: {1} is not a valid number.", InstanceName, columnName);
                        }
                        else
                        {
                            if ((decaySelect > DecayMax) ||
                                (decaySelect < DecayMin))
                            {
                                return string.Format("Instance{0}: {1} milliseconds: {2} not in range: {3} to {4}.", InstanceName, columnName, decaySelect, DecayMin, DecayMax);
                            }
                        }
                    }
                    else
                    {
                        return string.Format("Instance{0}: Value must be entered in for {1}.", InstanceName, columnName);
                    }
                }

                // Reached for a valid value of the three properties and for any other property
                // name. Null means no error.
                return null;
            }
        }

        /// <summary>
        /// IDataError implementation property.
        /// </summary>
        public string Error { get; set; }
    }
}
