/*
 * Describes one console tab: its name, the DLL path that supplies it, a position and a checked
 * flag, each setter raising PropertyChanged. CompareTo lets sorting code order tabs by Position.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ControlConsole
{
    [Serializable]
    [XmlRoot("structure")]
    public class ControlConsoleTabInfoStructure : IComparable, INotifyPropertyChanged
    {
        private int position;
        private string tabDLLPath;
        private string tabName;
        private bool isChecked;

        public ControlConsoleTabInfoStructure()
        {
        }

        [XmlElement("tabName")]
        public string TabName
        {
            get { return tabName; }
            set { tabName = value; OnPropertyChanged("TabName"); }
        }

        [XmlElement("position")]
        public int Position
        {
            get { return position; }
            set { position = value; OnPropertyChanged("Position"); }
        }

        [XmlElement("tabdllpath")]
        public string TabDLLPath
        {
            get { return tabDLLPath; }
            set { tabDLLPath = value; OnPropertyChanged("TabDLLPath"); }
        }

        [XmlElement("ischecked")]
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary>
        /// Returns -1, 1 or 0 for a smaller, larger or equal Position, so tabs at positions 3 and 1
        /// sort as 1 then 3, and tabs sharing a position compare as equal. The cast throws
        /// InvalidCastException for any other type, and a null argument throws when its Position is
        /// read.
        /// </summary>
        public int CompareTo(object obj)
        {
            int returnResult = 0;
            ControlConsoleTabInfoStructure objStructureToCompareWith = (ControlConsoleTabInfoStructure)obj;
            
            if (this.Position < objStructureToCompareWith.Position)
            {
                returnResult = -1;
            }
            else if (this.Position > objStructureToCompareWith.Position)
            {
                returnResult = 1;
            }
            
            return returnResult;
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
