/*
 * Holds the settings of one DRC instance, read once in the constructor from a GDE component
 * through IPropertyAccess. Each value is fetched as a string by property name and then parsed. The
 * name is either bare or prefixed with "B" and the instance number. sharedCoeffs makes that choice
 * for the thresholds, offsets, region and offset-type values, and singleInstance makes it for the
 * timing values. The second threshold and second offset copy the first ones, and each region also
 * gets a display string. After construction, every value except InstanceNumber is a plain
 * read/write property with no range checks.
 */
using System;
using System.Windows.Forms;
using CalteZa.Gde;

namespace DRCGUI
{
    /// <summary>
    /// DRC GUI instance class
    /// </summary>
    public class DRCInstance
    {
        /// <summary>
        /// Set before the try block, so it keeps its value even when reading the properties fails.
        /// It is the number used to build "B{n}_" property names.
        /// </summary>
        private int instanceNumber;
        public int InstanceNumber
        {
            get
            {
                return instanceNumber;
            }
        }

        /// <summary>
        /// Read from one property. The constructor always sets Threshold2 equal to it, but the two
        /// can differ later because each has its own setter.
        /// </summary>
        private double threshold1;
        public double Threshold1
        {
            get
            {
                return threshold1;
            }
            set
            {
                threshold1 = value;
            }
        }

        private double threshold2;
        public double Threshold2
        {
            get
            {
                return threshold2;
            }
            set
            {
                threshold2 = value;
            }
        }

        private double offset1;
        public double Offset1
        {
            get
            {
                return offset1;
            }
            set
            {
                offset1 = value;
            }
        }

        private double offset2;
        public double Offset2
        {
            get
            {
                return offset2;
            }
            set
            {
                offset2 = value;
            }
        }
      
        /// <summary>
        /// Parsed as an integer. Only the value 1 changes how Region0Txt is computed. Any other
        /// value, including 0, takes the k + 1 branch.
        /// </summary>
        private int expansionCompression0;
        public int ExpansionCompression0
        {
            get
            {                 
                return expansionCompression0;
            }
            set 
            {
                expansionCompression0 = value;                
            }

        }

        /// <summary>
        /// The working k0 value. It starts equal to Region0GDE but can be changed on its own
        /// through its setter.
        /// </summary>
        private double region0;
        public double Region0
        {
            get
            {
                return region0;
            }
            set
            {
                region0 = value;
            }
        }
        /// <summary>
        /// Keeps the k0 value exactly as read from the component, next to Region0, which may be
        /// edited later.
        /// </summary>
        private double region0GDE;
        public double Region0GDE
        {
            get
            {
                return region0GDE;  
            }
            set
            {
                region0GDE = value;
            }

        }
        private int expansionCompression1;
        public int ExpansionCompression1
        {
            get
            {
                return expansionCompression1;  
            }
            set
            {
                expansionCompression1 = value;
            }

        }
        private double region1;
        public double Region1
        {
            get
            {
                return region1;
            }
            set
            {
                region1 = value;    
            }
        }

        private double region1GDE;
        public double Region1GDE
        {
            get
            {
                return region1GDE;  
            }
            set
            {
                region1GDE = value;
            }

        }
        private int expansionCompression2;
        public int ExpansionCompression2
        {
            get
            {
                return expansionCompression2;
            }
            set
            {
                expansionCompression2 = value;
            }

        }

        private double region2;
        public double Region2
        {
            get
            {
                return region2;
            }
            set
            {
                region2 = value;
            }
        }

        private double region2GDE;
        public double Region2GDE
        {
            get
            {
                return region2GDE;  
            }
            set
            {
                region2GDE = value;
            }

        }

        //For Decay Calculations
        private int offsetType;
        public int OffsetType
        {
            get
            {
                return offsetType;
            }
            set
            {
                offsetType = value;
            }
        }

       
        /// <summary>
        /// These six coefficients and the Decay, Attack and Energy values below are read with names
        /// chosen by singleInstance, not by sharedCoeffs.
        /// </summary>
        private double aE;
        public double AE
        {
            get
            {
                return aE;
            }
            set
            {
                aE = value;
            }
        }
        private double ae1;
        public double Ae1
        {
            get
            {
                return ae1;
            }
            set
            {
                ae1 = value;
            }
        }
        private double aA;
        public double AA
        {
            get
            {
                return aA;
            }
            set
            {
                aA = value;
            }
        }
        private double aa1;
        public double Aa1
        {
            get
            {
                return aa1;
            }
            set
            {
                aa1 = value;
            }
        }
        private double aD;
        public double AD
        {
            get
            {
                return aD;
            }
            set
            {
                aD = value;
            }
        }
        private double ad1;
        public double Ad1
        {
            get
            {
                return ad1;
            }
            set
            {
                ad1 = value;
            }
        }
        private double decay;
        public double Decay
        {
            get
            {
                return decay;
            }
            set
            {
                decay = value;
            }
        }
        private double attack;
        public double Attack
        {
            get
            {
                return attack;
            }
            set
            {
                attack = value;
            }
        }
        private double energy;
        public double Energy
        {
            get
            {
                return energy;
            }
            set
            {
                energy = value;
            }
        }
        private double mT1;
        public double MT1
        {
            get
            {
                return mT1;
            }
            set
            {
                mT1 = value;
            }
        }
        private double mT2;
        public double MT2
        {
            get
            {
                return mT2;
            }
            set
            {
                mT2 = value;
            }
        }
        /// <summary>
        /// Display form of Region0, built once in the constructor. Setting Region0 afterwards does
        /// not refresh it.
        /// </summary>
        private string region0Txt;
        public string Region0Txt
        {
            get
            {
                return region0Txt;
            }
            set
            {
                region0Txt = value;
            }
        }
        private string region1Txt;
        public string Region1Txt
        {
            get
            {
                return region1Txt;
            }
            set
            {
                region1Txt = value;
            }
        }
        private string region2Txt;
        public string Region2Txt
        {
            get
            {
                return region2Txt;
            }
            set
            {
                region2Txt = value;
            }
        }
        /// <summary>
        /// Holds only "Enabled" or "Disabled" after a complete read, whatever case the component
        /// used.
        /// </summary>
        private string drcEnable;
        public string DRCEnable
        {
            get
            {
                return drcEnable;
            }
            set
            {
                drcEnable = value;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="num">instance number</param>
        public DRCInstance(int num, string componentName, IPropertyAccess propAccess, bool sharedCoeffs, bool singleInstance)
        {
            // Done outside the try block, so InstanceNumber is valid even if a later property read
            // throws.
            instanceNumber = num;

            // Only the timing names below depend on this flag. Thresholds, offsets and regions
            // depend on sharedCoeffs instead.
            bool isMultiInstance = !singleInstance;

            try
            {
                string fullName;
                string propValue;
               
                // Example: with num = 2, a false sharedCoeffs reads "B2_Threshold1" and a true one
                // reads "Threshold1". "DRCEnable" below always uses the bare name.
                fullName = (sharedCoeffs) ? "Threshold1" : string.Format("B{0}_Threshold1", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                // Parsed with the invariant culture, like the timing values below, so the decimal
                // separator is always a point whatever the regional settings are.
                Threshold1 = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);
                // Enable/Disable Functionality
                propValue = propAccess.GetPropertyValue(componentName, "DRCEnable");
                // The comparison ignores case because of ToUpper. Any other text, such as "On",
                // falls into the Disabled branch.
                if (propValue.ToUpper() == "ENABLED")
                {
                    DRCEnable = "Enabled";
                }
                else
                {
                    DRCEnable = "Disabled";
                }

                // Current versions of DRC do not have independent thresholds 

                Threshold2 = Threshold1;

                // The offset follows the same naming rule as the threshold, and Offset2 is then
                // copied from it.
                fullName = (sharedCoeffs) ? "OFF1" : string.Format("B{0}_OFF1", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Offset1 = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                // Current versions of DRC do not have independent offsets

                Offset2 = Offset1;

                fullName = (sharedCoeffs) ? "c0" : string.Format("B{0}_c0", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                // Parsed before k0 on purpose, because Region0Txt depends on this value. int.Parse
                // uses no explicit culture, unlike the double values.
                expansionCompression0 = int.Parse(propValue); 

                fullName = (sharedCoeffs) ? "k0" : string.Format("B{0}_k0", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);

                // The chained assignment stores the same parsed value in Region0 and region0GDE.
                // region0 must be set here before the next line reads it.
                Region0 = region0GDE = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);
                // Example: with k0 = 3, a c0 of 1 gives 1 / (3 + 1), shown as "0.25", and any
                // other c0 gives "4". The text is formatted with the current culture. A k0 of -1
                // with c0 = 1 divides by zero, which for doubles gives infinity rather than an
                // exception.
                Region0Txt = (expansionCompression0 == 1) ? (1 / (region0 + 1)).ToString() : (region0 + 1).ToString();

                fullName = (sharedCoeffs) ? "c1" : string.Format("B{0}_c1", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                expansionCompression1 = int.Parse(propValue);

                fullName = (sharedCoeffs) ? "k1" : string.Format("B{0}_k1", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                // Same pattern as region 0, using the c1 value read just before.
                Region1 = region1GDE = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);
                Region1Txt = (expansionCompression1 == 1) ? (1 / (region1 + 1)).ToString() : (region1 + 1).ToString();
                
                fullName = (sharedCoeffs) ? "c2" : string.Format("B{0}_c2", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                expansionCompression2 = int.Parse(propValue);

                fullName = (sharedCoeffs) ? "k2" : string.Format("B{0}_k2", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                // Same pattern again for region 2 with c2.
                Region2 = region2GDE = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);
                Region2Txt = (expansionCompression2 == 1) ? (1 / (region2 + 1)).ToString() : (region2 + 1).ToString();

                fullName = (sharedCoeffs) ? "OffsetType" : string.Format("B{0}_OffsetType", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                // Uses the sharedCoeffs naming rule, unlike the timing values that follow it.
                OffsetType = int.Parse(propValue);

                // Example: with num = 2, a true singleInstance reads "ae" and a false one reads
                // "B2_ae". The "1_" names below follow the same rule.
                fullName = (!isMultiInstance) ? "ae" : string.Format("B{0}_ae", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                AE = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "1_ae" : string.Format("B{0}_1_ae", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Ae1 = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "aa" : string.Format("B{0}_aa", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                AA = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "1_aa" : string.Format("B{0}_1_aa", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Aa1 = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "ad" : string.Format("B{0}_ad", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                AD = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "1_ad" : string.Format("B{0}_1_ad", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Ad1 = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "Decay" : string.Format("B{0}_Decay", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Decay = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "Attack" : string.Format("B{0}_Attack", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Attack = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                fullName = (!isMultiInstance) ? "Energy" : string.Format("B{0}_Energy", num);
                propValue = propAccess.GetPropertyValue(componentName, fullName);
                Energy = double.Parse(propValue, System.Globalization.NumberFormatInfo.InvariantInfo);

                // MT1 and MT2 are not read from the component. They always start at zero.
                MT1 = (double)0;
                MT2 = (double)0;
            }
            catch (Exception e)
            {
                // Any failure, such as a missing property, unparsable text or a null DRCEnable
                // value, is only shown in a message box. The constructor then returns normally.
                // Every value after the failing read keeps its default of 0, or null for the
                // strings. A half-filled instance looks the same to callers as a complete one.
                System.Windows.Forms.MessageBox.Show(e.Message, "DRC-GUI");
            }

        }
    }
}
