using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ControlConsole
{
    /// <summary>
    /// One recently opened setup file: Name is the file name shown, Description its full path.
    /// </summary>
    public class MRUFolderdetails : INotifyPropertyChanged
    {
        private DateTime dateModified = DateTime.Now;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// When the file was last opened; the list is sorted on it, newest first.
        /// </summary>
        public DateTime DateModified
        {
            get { return this.dateModified; }
            set
            {
                this.dateModified = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DateModified"));
                }
            }
        }
    }

    /// <summary>
    /// The recent files list shared by the main window and the target selection's RecentView.
    /// It is kept between runs in the user's application data folder.
    /// </summary>
    public class MRUData
    {
        public MRUData()
        {
            this.Files = new ObservableCollection<MRUFolderdetails>();
        }

        public ObservableCollection<MRUFolderdetails> Files { get; set; }

        /// <summary>
        /// Orders the files newest first, in place, so views bound to Files follow.
        /// </summary>
        public void SortCollection()
        {
            var sorted = this.Files.OrderByDescending(f => f.DateModified).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                this.Files.Move(this.Files.IndexOf(sorted[i]), i);
            }
        }

        /// <summary>
        /// Puts a file at the top of the list, once.
        /// </summary>
        public void Add(string fileName)
        {
            var entry = this.Files.FirstOrDefault(f => string.Equals(f.Description, fileName, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                entry = new MRUFolderdetails { Name = Path.GetFileName(fileName), Description = fileName };
                this.Files.Add(entry);
            }

            entry.DateModified = DateTime.Now;
            this.SortCollection();
        }

        public static MRUData Load(string fileName)
        {
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return (MRUData)new XmlSerializer(typeof(MRUData)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return new MRUData();
            }
        }

        public void Save(string fileName)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                using (var stream = File.Create(fileName))
                {
                    new XmlSerializer(typeof(MRUData)).Serialize(stream, this);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
