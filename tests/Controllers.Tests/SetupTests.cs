using System.Collections.Generic;
using System.IO;
using System.Linq;
using ControlConsole;
using NUnit.Framework;

namespace Controllers.Tests
{
    public class SetupTests
    {
        static readonly string[] Targets = { "TAS5721", "TAS5729", "TAS5548", "TAS5760", "TAS5745", "TAS5733", "PCM5142" };

        /// <summary>Every controller the build lays out is named by a shipped setup of its target.</summary>
        [Test]
        public void EveryControllerIsNamedByItsTargetsSetup()
        {
            foreach (string target in Targets)
            {
                Board board = new Board(target);
                string dlls = Path.Combine(board.Folder, "DLLs");
                HashSet<string> named = new HashSet<string>(((IDictionary<string, CCComponent>)board.Access.GetAllComponents()).Values
                    .Where(c => !string.IsNullOrEmpty(c.PfcDll)).Select(c => c.PfcDll));
                HashSet<string> built = new HashSet<string>(Directory.GetFiles(dlls, "Pfc*.dll").Concat(Directory.GetFiles(dlls, "Renva*.dll"))
                    .Concat(Directory.GetFiles(dlls, "JalraRo.dll")).Select(Path.GetFileName));
                CollectionAssert.AreEquivalent(built, named, target);
            }
        }

        /// <summary>The console's full update runs every controller of the setup (those that don't reach the console's window).</summary>
        [TestCase("TAS5729")]
        [TestCase("TAS5548")]
        [TestCase("TAS5745")]
        [TestCase("TAS5733")]
        [TestCase("PCM5142")]
        public void FullUpdateRunsEveryController(string target)
        {
            Board board = new Board(target);
            Assert.DoesNotThrow(board.Access.FireAllPFCs);
        }
    }
}
