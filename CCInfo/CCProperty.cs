/*
 * Stores one typed, bindable setting that serializes to XML: a name, a PropType, the QSize and
 * QValue integers, and value, min, max and delta kept as strings. Setting Value, Min, Max or Delta
 * passes the text through ConvertLocalNumber, which for any type but String rewrites decimal marks
 * to the current culture. The Type in force at that moment therefore decides whether the text is
 * changed. Every setter then raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;


namespace ControlConsole
{
    [Serializable]
    [XmlRoot("property")]
    public class CCProperty : INotifyPropertyChanged
    {
        public enum PropType { String, Int, Float, QFixed, DapShort, DapLong, Boolean };
        
        private string name;
        private PropType type;
        private int qSize = 32;
        private int qValue = 31;
        private string propValue;
        private string min;
        private string max;
        private string delta;

        /// <summary>
        /// Matches the text case-insensitively, so "float" and "Float" both give Float; any
        /// unmatched text falls back to String, and a null argument throws at ToUpper.
        /// </summary>
        public static PropType StringToPropType(string propType)
        {
            PropType type = PropType.String;

            switch (propType.ToUpper())
            {
                case "STRING":
                    type = PropType.String;
                    break;
                case "INT":
                    type = PropType.Int;
                    break;
                case "FLOAT":
                    type = PropType.Float;
                    break;
                case "QFIXED":
                    type = PropType.QFixed;
                    break;
                case "DAPSHORT":
                    type = PropType.DapShort;
                    break;
                case "DAPLONG":
                    type = PropType.DapLong;
                    break;
                case "BOOLEAN":
                    type = PropType.Boolean;
                    break;
            }
            return type;
        }


        /// <summary>
        /// Overrides the field initializers, so an object made here, as XmlSerializer does, starts
        /// with QSize 62 and QValue 31, while the other constructors start from 32 and 31 before
        /// assigning their arguments.
        /// </summary>
        public CCProperty()
        {
            qSize = 62;
            qValue = 31;
        }

        public CCProperty(PropType type, int sz, int qVal)
        {
            Type = type; QSize = sz; QValue = qVal;
        }

        public CCProperty(PropType type, int sz, int qVal, string min, string max)
        {
            // Type is assigned first so that Min and Max are converted under the given type rather
            // than the default String.
            Type = type; QSize = sz; QValue = qVal; Min = min; Max = max;
        }


        [Browsable(false)]
        [XmlElement("name")]
        public string Name	
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        [XmlElement("qsize")]
        public int QSize
        {
            get { return qSize; }
            set { qSize = value; OnPropertyChanged("QSize"); }
        }

        [XmlElement("qvalue")]
        public int QValue
        {
            get { return qValue; }
            set { qValue = value; OnPropertyChanged("QValue"); }
        }

        [XmlElement("type")]
        [Browsable(false)]
        public PropType Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged("Type"); }
        }

        [XmlElement("value")]
        public string Value
        {
            get { return propValue; }
            // During XML loading elements are applied in file order; the serializer writes type
            // before value, so its own output converts correctly, but a file listing value first
            // stores it unconverted.
            set { propValue = ConvertLocalNumber(value); OnPropertyChanged("Value"); }
        }

        [XmlElement("min")]
        public string Min
        {
            get { return min; }
            set { min = ConvertLocalNumber(value); OnPropertyChanged("Min"); }
        }

        [XmlElement("max")]
        public string Max
        {
            get { return max; }
            set { max = ConvertLocalNumber(value); OnPropertyChanged("Max"); }
        }

        [XmlElement("delta")]
        public string Delta
        {
            get { return delta; }
            set { delta = ConvertLocalNumber(value); OnPropertyChanged("Delta"); }
        }

        private string ConvertLocalNumber(string val)
        {
            if (type == PropType.String)
                return val;
            // Replaces every dot or comma, so under a comma-decimal culture "1.5" becomes "1,5"
            // and "1,000.5" becomes "1,000,5"; a null value for a non-String type makes
            // Regex.Replace throw.
            return Regex.Replace(val, "[.,]", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
