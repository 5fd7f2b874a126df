using System;
using System.IO;
using NUnit.Framework;

namespace AutoEqns.Tests
{
    /// <summary>
    /// AutoEQ works in the current directory, where its designer (amspkeq.exe) sits and its
    /// exchange files go: each test gets a fresh one.
    /// </summary>
    public abstract class WorkFolder
    {
        protected string Work;
        private string saved;

        protected static string DataFile(string name)
        {
            return Path.Combine(TestContext.CurrentContext.TestDirectory, "AutoEqnsTestData", name);
        }

        [SetUp]
        public void MakeWorkFolder()
        {
            saved = Environment.CurrentDirectory;
            Work = Path.Combine(Path.GetTempPath(), "autoeq-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Work);
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "amspkeq.exe"), Path.Combine(Work, "amspkeq.exe"));
            Environment.CurrentDirectory = Work;
        }

        [TearDown]
        public void RemoveWorkFolder()
        {
            Environment.CurrentDirectory = saved;
            Directory.Delete(Work, true);
        }
    }
}
