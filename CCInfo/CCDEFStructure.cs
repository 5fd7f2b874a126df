/*
 * Describes a whole console definition for XML storage and data binding: product identity and
 * version, device and folder names, whether to connect automatically, the tab list, allowed
 * connect modes and a sorted library of CCComponent objects keyed by string. Each setter raises
 * PropertyChanged after storing its value. XmlSerializer builds the object through the
 * parameterless constructor and then assigns only the elements it finds, so any element missing
 * from a file keeps the defaults set here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using CalteZa.Common;

namespace ControlConsole
{
    [Serializable]
    [XmlRoot("structure")]
    public class CCDEFStructure: INotifyPropertyChanged
    {
        /// <summary>
        /// These defaults survive a load when their element is absent: version "0.00", product type
        /// "INTERNAL" and automatic connection on; product is filled in by the constructor.
        /// </summary>
        private string version = "0.00";
        private string product;
        private string folderName = string.Empty;
        private string deviceName = string.Empty;
        private string productUrl = string.Empty;
        private string productType = "INTERNAL";
        private bool autoConnect = true;

        private ObservableCollection<ControlConsoleTabInfoStructure> demoGUITabInfoList;
        private SerializableSortedDictionary<string, CCComponent> components;
        private List<string> connectModes;

        /// <summary>
        /// Product is assigned here and the three collections are created empty, so a new or partly
        /// loaded definition never exposes a null collection.
        /// </summary>
        public CCDEFStructure()
        {
            product = "ControlConsole";

            demoGUITabInfoList = new ObservableCollection<ControlConsoleTabInfoStructure>();
            connectModes = new List<string>();
            components = new SerializableSortedDictionary<string, CCComponent>();
        }

        [XmlElement("product")]
        public string Product
        {
            get { return product; }
            set { product = value; OnPropertyChanged("Product"); }
        }

        [XmlElement("version")]
        public string Version
        {
            get { return version; }
            set { version = value; OnPropertyChanged("Version"); }
        }

        [XmlElement("autoconnect")]
        public bool AutoConnect
        {
            get { return autoConnect; }
            set { autoConnect = value; OnPropertyChanged("AutoConnect"); }
        }

        [XmlElement("deviceName")]
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; OnPropertyChanged("DeviceName"); }
        }

        [XmlElement("productType")]
        public string ProductType
        {
            get { return productType; }
            set { productType = value; OnPropertyChanged("ProductType"); }
        }

        [XmlElement("folderName")]
        public string FolderName
        {
            get { return folderName; }
            set { folderName = value; OnPropertyChanged("FolderName"); }
        }

        [XmlElement("product_url")]
        public string ProductUrl
        {
            get { return productUrl; }
            set { productUrl = value; OnPropertyChanged("ProductUrl"); }
        }

        [XmlArray("demoguitabinfo_list")]
        [XmlArrayItem("demoguitabinfo")]
        public ObservableCollection<ControlConsoleTabInfoStructure> DemoGUITabInfoList
        {
            get { return demoGUITabInfoList; }
            // Fires only when the collection object is replaced; adding or removing tabs is
            // reported by the ObservableCollection's own CollectionChanged event instead.
            set { demoGUITabInfoList = value; OnPropertyChanged("DemoGUITabInfoList"); }
        }

        [XmlArray("connect_modes")]
        [XmlArrayItem("mode")]
        public List<string> ConnectModes
        {
            get { return connectModes; }
            // A List raises no change events, so a mode added to the existing list goes unnoticed
            // by bindings; only assigning a new list notifies.
            set { connectModes = value; OnPropertyChanged("ConnectModes"); }
        }

        [XmlElement("ComponentLibrary")]
        public SerializableSortedDictionary<string, CCComponent> Components
        {
            get { return components; }
            set { components = value; OnPropertyChanged("Components"); }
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
