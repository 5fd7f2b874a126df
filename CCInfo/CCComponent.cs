/*
 * Holds one component's settings as an XML-serializable, bindable object: name, instance id, DLL
 * and help file paths, popup entries and a sorted map of CCProperty values keyed by string. Each
 * scalar setter stores the value and then raises PropertyChanged with the property's name, so
 * bound views refresh after every assignment, even one that leaves the value unchanged. Replacing
 * PopupDlls or PropertyList raises no notification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using CalteZa.Common;

namespace ControlConsole
{
    [Serializable]
    [XmlRoot("component")]
    public class CCComponent : INotifyPropertyChanged
    {
        private string componentName;
        private string instanceId;
        private string pfcDLL;
        private string helpFile;
        private string popupDLL;
        private string popupText;
        private ObservableCollection<PopupDllFile> popupDLLs;

        private SerializableSortedDictionary<string, CCProperty> propertyList;

        /// <summary>
        /// Both collections start empty rather than null, so code that reads or adds to them right
        /// after construction needs no null check; this includes XmlSerializer, which builds
        /// objects through this constructor.
        /// </summary>
        public CCComponent()
        {
            popupDLLs = new ObservableCollection<PopupDllFile>();
            PropertyList = new SerializableSortedDictionary<string, CCProperty>();
        }

        [XmlElement("component_name")]
        public string ComponentName
        {
            get { return componentName; }
            set { componentName = value; OnPropertyChanged("ComponentName"); }
        }

        [XmlElement("instance_id")]
        public string InstanceId
        {
            get { return instanceId; }
            set { instanceId = value; OnPropertyChanged("InstanceId"); }
        }

        [XmlElement("pfc_dll_file")]
        public string PfcDll
        {
            get { return pfcDLL; }
            set { pfcDLL = value; OnPropertyChanged("PfcDll"); }
        }

        [XmlElement("help_file")]
        public string HelpFile
        {
            get { return helpFile; }
            set { helpFile = value; OnPropertyChanged("HelpFile"); }
        }

        [XmlElement("popup_dll_file")]
        public string PopupDll
        {
            get { return popupDLL; }
            set { popupDLL = value; OnPropertyChanged("PopupDll"); }
        }

        [XmlArray("popup_dll_files")]
        [XmlArrayItem("popup_dll_file")]
        public ObservableCollection<PopupDllFile> PopupDlls
        {
            get { return popupDLLs; }
            set { popupDLLs = value; }
        }
        [XmlElement("popup_text")]
        public string PopupText
        {
            get { return popupText; }
            set { popupText = value; OnPropertyChanged("PopupText"); }
        }

        /// <summary>
        /// Has no XmlElement attribute, so the serializer writes it under its member name
        /// PropertyList.
        /// </summary>
        public SerializableSortedDictionary<string, CCProperty> PropertyList
        {
            get { return propertyList; }
            set { propertyList = value; }    
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
