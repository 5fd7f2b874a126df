/*
 * Checks that ControlConsoleHelper takes the folder of the tested assembly as its install folder
 * and falls back to it for the app-data project. It also checks that the My Documents project is
 * empty and the version strings and project name.
 */
using System.IO;
using ControlConsole;
using NUnit.Framework;

namespace Engine.Tests
{
    public class HelperTests
    {
        [Test]
        public void FoldersFallBackToTheInstallFolderAndNamesCarryTheVersion()
        {
            string install = Path.GetDirectoryName(typeof(ControlConsoleStaticHelper).Assembly.Location);
            ControlConsoleHelper helper = new ControlConsoleHelper();
            Assert.AreEqual(install, helper.GetInstallDirectory());
            // No registry key names a data folder on this machine.
            Assert.AreEqual("", helper.GetMyDocumentsProject());
            Assert.AreEqual(install, helper.GetAppDataProject());
            // ProjectName joins the product name to the short Version.
            Assert.AreEqual(new[] { "1.16", "1.16.35470", "PurePath Console 1.16" },
                new[] { ControlConsoleStaticHelper.Version, ControlConsoleStaticHelper.FullVersion, helper.ProjectName });
        }
    }
}
