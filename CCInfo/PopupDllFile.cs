/*
 * Plain XML record for one popup entry in a component's popup_dll_files list, holding an id, a DLL
 * path and text; unlike the other classes here, its setters raise no change notification.
 */
using System;
using System.Xml.Serialization;

namespace ControlConsole
{
    [Serializable]
    [XmlRoot("popup_dll_file")]
    public class PopupDllFile
    {
        private string id;
        private string popupComponent;
        private string popupDLL;
        private string popupText;
        public PopupDllFile()
        {
        }
        [XmlElement("id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [XmlElement("popup_dll")]
        public string PopupDll
        {
            get { return popupDLL; }
            set { popupDLL = value; }
        }
        [XmlElement("popup_text")]
        public string PopupText
        {
            get { return popupText; }
            set { popupText = value; }
        }

    }
}
