using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using System.Xml.Serialization;
using ControlConsole;
using NUnit.Framework;

namespace Setups.Tests
{
    public class SetupTests
    {
        /// <summary>
        /// The install folder (bin/), which the console's setups name their tab DLLs relative to.
        /// </summary>
        static string AppDir
        {
            get { return Path.GetDirectoryName(typeof(SetupTests).Assembly.Location); }
        }

        static IEnumerable<string> Setups()
        {
            return Directory.GetFiles(Path.Combine(AppDir, "TargetLibrary"), "*.ccdef", SearchOption.AllDirectories)
                .Select(f => f.Substring(AppDir.Length + 1)).OrderBy(f => f);
        }

        [TestCaseSource(nameof(Setups))]
        public void ShippedSetupLoadsWithTheTabsAndControllersTheBuildLaysOut(string setupFile)
        {
            string file = Path.Combine(AppDir, setupFile);
            string targetDir = Path.GetDirectoryName(file);
            CCDEFStructure setup;
            // As ControlConsoleSetup reads a setup file, then LoadSetupXml builds its PropertyAccess.
            using (XmlTextReader reader = new XmlTextReader(File.OpenRead(file)) { XmlResolver = null })
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(reader);
            }
            Assert.AreEqual(Path.GetFileName(targetDir), setup.FolderName);
            PropertyAccess pa = new PropertyAccess(targetDir, setup.Components);
            Assert.AreEqual("Framework", pa.GetFrameworkComponent());

            foreach (CCComponent c in setup.Components.Values.Where(c => !string.IsNullOrEmpty(c.PfcDll)))
            {
                FileAssert.Exists(Path.Combine(targetDir, "DLLs", c.PfcDll), c.InstanceId);
            }

            List<string> named = new List<string>();
            foreach (ControlConsoleTabInfoStructure tab in setup.DemoGUITabInfoList)
            {
                // Setups are written on Windows: their paths are relative to the install folder, with
                // backslashes.
                string dll = Path.GetFullPath(Path.Combine(AppDir, tab.TabDLLPath.Replace('\\', Path.DirectorySeparatorChar)));
                FileAssert.Exists(dll, tab.TabName);
                Assert.AreEqual(targetDir, Path.GetDirectoryName(dll), tab.TabName);
                Assert.IsTrue(HasUserTabType(dll), "{0} has no type implementing IUserTabControl", tab.TabDLLPath);
                // LoadSetupXml stops the whole load at a tab of another version than the console's.
                FileVersionInfo v = FileVersionInfo.GetVersionInfo(dll);
                Assert.AreEqual(ControlConsoleStaticHelper.Version, v.FileMajorPart + "." + v.FileMinorPart, tab.TabName);
                named.Add(dll);
            }

            // The console also loads, as tabs, the DLLs of the target folder its setup doesn't name.
            if (Path.GetFileName(file) == "DefaultSetup.ccdef")
            {
                CollectionAssert.IsSubsetOf(Directory.GetFiles(targetDir, "*.dll"), named);
            }
        }

        /// <summary>
        /// Whether the DLL defines a public class implementing ControlConsole.IUserTabControl of
        /// PopUpGUIManager, the type the console casts the tab it creates to.
        /// </summary>
        static bool HasUserTabType(string dll)
        {
            using (PEReader pe = new PEReader(File.OpenRead(dll)))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle h in md.TypeDefinitions)
                {
                    TypeDefinition t = md.GetTypeDefinition(h);
                    if ((t.Attributes & TypeAttributes.VisibilityMask) != TypeAttributes.Public || (t.Attributes & TypeAttributes.Abstract) != 0)
                        continue;
                    foreach (InterfaceImplementationHandle ih in t.GetInterfaceImplementations())
                    {
                        EntityHandle i = md.GetInterfaceImplementation(ih).Interface;
                        if (i.Kind != HandleKind.TypeReference)
                            continue;
                        TypeReference r = md.GetTypeReference((TypeReferenceHandle)i);
                        if (md.GetString(r.Namespace) == "ControlConsole" && md.GetString(r.Name) == "IUserTabControl"
                            && r.ResolutionScope.Kind == HandleKind.AssemblyReference
                            && md.GetString(md.GetAssemblyReference((AssemblyReferenceHandle)r.ResolutionScope).Name) == "PopUpGUIManager")
                            return true;
                    }
                }
            }
            return false;
        }
    }
}
