/*
 * Expands component library zip archives into per-archive folders under a cache directory,
 * extracting again only when needed, and records archive names in static lists. BuildCache walks
 * the top-level files of the library directory and skips three known names. It extracts each zip
 * whose folder is missing, is older than the zip or is forced, then stamps the folder's times to
 * now. Non-zip files and archives that do not produce their expected folder are returned as
 * warning strings rather than thrown. Nothing in this class clears the static lists, so they grow
 * across calls.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using CalteZa.Common;

namespace CalteZa.Gde
{
    public sealed class CacheManager
    {
        #region Static Properties

        public static string ComponentLibraryDir
        {
            get;
            set;
        }
        /// <summary>
        /// Read by BuildCache to check whether a cached user component's zip still exists in the
        /// user library.
        /// </summary>
        public static string UserComponentLibraryDir 
        { 
            get; 
            set; 
        }

        #endregion
        #region Static Methods
        /// <returns>a string list of problems or warnings</returns>
        public static List<string> BuildCache(String directoryName, String libraryDir, String cacheDir, bool forceOverwrite)
        {
            // Problems are only collected as text; the method returns normally in every shown
            // path.
            List<string> listOfProblems = new List<string>();

            if (!Directory.Exists(libraryDir))
            {
                // A missing library directory gives an empty list, with no warning.
                return listOfProblems;
            }

            #region PASS 1, Expand any library zip files to appropriate directory

            String cacheChildDir;
            foreach (String file in Directory.GetFiles(libraryDir))
            {
                //skip these "files"
                if (Path.GetFileName(file) == "revision.txt" ||
                    Path.GetFileName(file) == "DeviceAliases.xml" ||
                    Path.GetFileName(file) == "FWID.xml")
                {
                    continue;
                }
                if (Path.GetExtension(file) == ".zip")
                {
                    // The zip is extracted into cacheDir itself, so for "Foo.zip" the archive must
                    // create cacheDir/Foo.
                    cacheChildDir = Path.Combine(cacheDir, Path.GetFileNameWithoutExtension(file));

                    #region Add Component zip name to list

                    // The Contains check keeps each name once in this list, even over repeated
                    // calls.
                    if (!CacheManager.ComponentZipList.Contains(Path.GetFileNameWithoutExtension(file)))
                    {
                        CacheManager.ComponentZipList.Add(Path.GetFileNameWithoutExtension(file));
                    }
                    #endregion

                    #region Force known doscrepancies
                    if (forceOverwrite == false)
                    {
                        // The marker shows the folder came from the user library; if that zip is
                        // gone there, the folder is extracted again from this library. The
                        // parameter stays true for every later zip in this call.
                        if ((File.Exists(Path.Combine(cacheChildDir, "usercomponent.txt"))) && (!File.Exists(Path.Combine(UserComponentLibraryDir, Path.GetFileName(file)))))
                        {
                            forceOverwrite = true;
                            File.Delete(Path.Combine(cacheChildDir, "usercomponent.txt"));
                        }
                    }

                    #endregion



                    // A zip newer than its folder's creation time is extracted again.
                    if (forceOverwrite || !Directory.Exists(cacheChildDir) || File.GetLastWriteTime(file) > Directory.GetCreationTime(cacheChildDir))
                    {
                        SDS_Debug.Print("Expanding Component {0} to {1}", file, cacheDir);
                        SDS_FileUtils.ExtractZipToDir(file, cacheDir);
                        if (Directory.Exists(cacheChildDir))
                        {
                            try
                            {
                                // This is a case-insensitive substring test on the directory name
                                // that marks folders extracted from the user library.
                                if ((directoryName.ToUpper().Contains("USERCOMPONENTLIBRARY")) && !File.Exists(Path.Combine(cacheChildDir, "usercomponent.txt")))
                                {
                                    File.Create(Path.Combine(cacheChildDir, "usercomponent.txt")).Dispose();
                                }

                                Directory.SetLastWriteTime(cacheChildDir, DateTime.Now);
                                // Resetting the creation time makes the test above compare the zip
                                // against this extraction.
                                Directory.SetCreationTime(cacheChildDir, DateTime.Now);
                            }
                            catch
                            {
                                SDS_Debug.Print(string.Format("Modification date and creation time could not be changed for the directory:\n{0}", cacheChildDir));
                                // If the timestamps fail, the zip is not added to the updated list
                                // and no warning is returned.
                                continue;
                            }

                            #region Add updated zipped Component file names to list
                            // Unlike ComponentZipList, this list has no duplicate check.
                            UpdatedComponentZipList.Add(Path.GetFileNameWithoutExtension(file));
                            #endregion

                        }
                        else
                        {
                            listOfProblems.Add(String.Format("Warning:  {0} file did not extract to expected directory {1}", Path.GetFileName(file), cacheChildDir));
                        }
                    }
                }
                else
                {
                    listOfProblems.Add(String.Format("Warning:  {0} directory {1} contains non-zip file {2}", directoryName, libraryDir, Path.GetFileName(file)));
                }
            }
            #endregion

        return listOfProblems;
        }
        #endregion
        #region Static parameters

        public static List<string> ComponentZipList = new List<string>();
        public static List<string> UpdatedComponentZipList = new List<string>();
        public static List<string> ObsoleteComponentList = new List<string>();
        #endregion
    }
}
