/*
 * Defines the XML-serializable snapshot of a biquad component: its name plus lists of biquad and
 * scalar instance settings. Each property maps to a fixed element name through its XmlElement or
 * XmlArray attribute. Renaming a property therefore keeps saved files readable, but changing an
 * attribute string does not. Field initializers supply the values a new object holds until
 * deserialization overwrites the elements that are present.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ControlConsole
{
    [Serializable(), XmlRoot("BiquadStructure")]
    public class BiquadStructure
    {
        private string componentName;
        private List<BiquadInstanceStructure> biquadInstances;
        private List<ScalarInstanceStructure> scalarInstances;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. It also starts both lists
        /// empty, so a new object serializes with empty arrays rather than omitting them.
        /// </summary>
        public BiquadStructure()
        {
            biquadInstances = new List<BiquadInstanceStructure>();
            scalarInstances = new List<ScalarInstanceStructure>();
        }

        [XmlElement("componentName")]
        public string ComponentName
        {
            get { return componentName; }
            set { componentName = value; }
        }

        /// <summary>
        /// Items are written as biquadInstance elements inside a biquadInstances element.
        /// </summary>
        [XmlArray("biquadInstances")]
        [XmlArrayItem("biquadInstance", typeof(BiquadInstanceStructure))]
        public List<BiquadInstanceStructure> BiquadInstances
        {
            get { return biquadInstances; }
            set { biquadInstances = value; }
        }

        [XmlArray("scalarInstances")]
        [XmlArrayItem("scalarInstance", typeof(ScalarInstanceStructure))]
        public List<ScalarInstanceStructure> ScalarInstances
        {
            get { return scalarInstances; }
            set { scalarInstances = value; }
        }
    }

    [Serializable(), XmlRoot("BiquadInstanceStructure")]
    public class BiquadInstanceStructure
    {
        private double gain;
        /// <summary>
        /// Defaults describe instance "1", graphed, with filter type "All Pass", Fc and bandwidth
        /// of 1000, and Q, ripple and scale of 1; gain starts at 0.
        /// </summary>
        private string instanceName = "1";
        private int instance = 1;
        private bool isGraphed = true;
        private string filterType = "All Pass";
        private string filterSubType = "ButterWorth 1";
        private int fc = 1000;
        private int bandwidth = 1000;
        private double q = 1;
        private double ripple = 1;
        private double scale = 1f;
        /// <summary>
        /// With B0 = 1 and all other coefficients 0, the transfer function is exactly 1, so a new
        /// instance plots as 0 dB and 0° in BiquadGrapher.
        /// </summary>
        private FilterCoefficients parameters = new FilterCoefficients()
        {
            A1 = 0,
            A2 = 0,
            B0 = 1,
            B1 = 0,
            B2 = 0
        };

        [XmlElement("instanceName")]
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        [XmlElement("instance")]
        public int Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        [XmlElement("isGraphed")]
        public bool IsGraphed
        {
            get { return isGraphed; }
            set { isGraphed = value; }
        }

        [XmlElement("filterType")]
        public string FilterType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        [XmlElement("filterSubType")]
        public string FilterSubType
        {
            get { return filterSubType; }
            set { filterSubType = value; }
        }

        [XmlElement("fc")]
        public int Fc
        {
            get { return fc; }
            set { fc = value; }
        }

        [XmlElement("gain")]
        public double Gain
        {
            get { return gain; }
            set { gain = value; }
        }

        [XmlElement("bandwidth")]
        public int Bandwidth
        {
            get { return bandwidth; }
            set { bandwidth = value; }
        }

        [XmlElement("q")]
        public double Q
        {
            get { return q; }
            set { q = value; }
        }

        [XmlElement("ripple")]
        public double Ripple
        {
            get { return ripple; }
            set { ripple = value; }
        }

        [XmlElement("scale")]
        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        [XmlElement("Parameters")]
        public FilterCoefficients Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }
    }

    /// <summary>
    /// Uses the same serialization scheme for scalar instances. Unlike the biquad class,
    /// instanceName starts null and instance starts at 0, while isGraphed and scale default to true
    /// and 1.
    /// </summary>
    [Serializable(), XmlRoot("ScalarInstanceStructure")]
    public class ScalarInstanceStructure
    {
        private string instanceName;
        private int instance;
        private bool isGraphed = true;
        private double scale = 1f;

        [XmlElement("instanceName")]
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        [XmlElement("instance")]
        public int Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        [XmlElement("isGraphed")]
        public bool IsGraphed
        {
            get { return isGraphed; }
            set { isGraphed = value; }
        }

        [XmlElement("scale")]
        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }
    }
}
