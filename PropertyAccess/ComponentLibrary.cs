/*
 * Turns a directory of component folders into an in-memory dictionary of CCComponent objects. The
 * ComponentLibrary directory constructor walks each subfolder and asks one shared ComponentFactory
 * to Build it. Build reads <FactoryPath>/<id>/<id>.xml, drops marker lines and XML-deserializes
 * the rest, leaving the result in Component. The library reads Component back before the next
 * Build overwrites it. The second ComponentLibrary constructor skips disk access and wraps an
 * existing dictionary.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using CalteZa.Common;

namespace ControlConsole
{
    /// <summary>
    /// ccComponentFactory: This class creates CCComponents from definition files
    /// </summary>
    public class ComponentFactory
    {
        #region Private Data

        /// <summary>
        /// Holds the result of the latest Build only; each call replaces it, so read it before
        /// building again.
        /// </summary>
        CCComponent component;
 
        #endregion

        #region Constructor
        public ComponentFactory(string p)
        {
            FactoryPath = p;
        }
        #endregion

        #region Public Properties

        public string FactoryPath
        {
            get;
            set;
        }

        public CCComponent Component
        {
            get
            {
                return component;
            }
            set
            {
                component = value;
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Any failure in the filtered read, including a deserialization error, is retried by
        /// deserializing the unfiltered file directly; an exception from that second attempt
        /// propagates to the caller and Component keeps its previous value.
        /// </summary>
        public void Build(string componentId)
        {
            XmlSerializer ser = new XmlSerializer(typeof(CCComponent));

            string compDir = System.IO.Path.Combine(FactoryPath, componentId);
            // ChangeExtension replaces only a trailing extension, so id "Mixer" gives "Mixer.xml"
            // but "Eq.v2" gives "Eq.xml"; the folder itself keeps the full id.
            string xmlFile = System.IO.Path.ChangeExtension(componentId, ".xml");
           
            DecryptingStreamReader reader = new DecryptingStreamReader(System.IO.Path.Combine(compDir, xmlFile));

            try
            {                
                StringWriter writer = new StringWriter();
                string s;
                // Kept lines are rewritten with WriteLine, so the buffered text gets a newline
                // after every line, including the last.
                while ((s = reader.ReadLine()) != null)
                {
                    // Strip Encrypt Tags.  Not useful without Encryption.
                    if (!(s.StartsWith(".encrypt") || s.StartsWith(".endencrypt") || s.StartsWith(".sync")))
                    {
                        writer.WriteLine(s);
                    }
                }
                reader.Close();
                writer.Close();

                StringReader volReader = new StringReader(writer.ToString());
                // Deserializes from the filtered in-memory text, not from the file.
                component = (CCComponent)ser.Deserialize(volReader);
                volReader.Close();
            }
            catch (Exception)
            {
                // Old Style components
                FileStream fs = new FileStream(System.IO.Path.Combine(compDir, xmlFile), FileMode.Open, FileAccess.Read);
                component = (CCComponent)ser.Deserialize(fs);
                fs.Close();
            }
        }
        #endregion

    }

    /// <summary>
    /// ccComponentLibrary: This class is the library that contains CCComponents 
    /// </summary>
    public class ComponentLibrary
    {

        #region Private Data

        SerializableSortedDictionary<string, CCComponent> components;
        
        string componentLibraryDir;

        #endregion

        #region Constructor
        public ComponentLibrary(string dir)
        {
            components = new SerializableSortedDictionary<string, CCComponent>();
            
            componentLibraryDir = dir;
            DeserializeComponents();
        }

        /// <summary>
        /// Uses the given dictionary as it is; componentLibraryDir stays null and nothing is read
        /// from disk.
        /// </summary>
        public ComponentLibrary(SerializableSortedDictionary<string, CCComponent> compLib)
        {
            components = compLib;           
        }

        #endregion

        #region Public Properties

        public SerializableSortedDictionary<string, CCComponent> Components
        {
            get
            {
                return components;
            }
            set
            {
                components = value;
            }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Builds one component for each folder of the library directory, from its
        /// &lt;id&gt;/&lt;id&gt;.xml, keyed by the folder name. A missing directory gives an empty
        /// library.
        /// </summary>
        private void DeserializeComponents()
        {
            if (!Directory.Exists(componentLibraryDir))
            {
                return;
            }

            ComponentFactory factory = new ComponentFactory(componentLibraryDir);
            foreach (string compDir in Directory.GetDirectories(componentLibraryDir))
            {
                string componentId = Path.GetFileName(compDir);
                factory.Build(componentId);
                // Keys are folder names, not InstanceId values from the XML; the indexer stores
                // the factory's current Component under that name.
                components[componentId] = factory.Component;
            }
        }

        #endregion
    }
}
