/*
 * Checks that PopUpGUIManager loads a component's popup from the DLL named in its popup entry,
 * here this test assembly, and passes each popup event on to the tab support. RecordingPopUp
 * stores itself in a static field when shown, so the test can reach the instance that the manager
 * created. RaiseAll fires its events in a fixed order. TabSupport logs each call as text, so the
 * whole sequence can be compared at once.
 */
using System.Collections.Generic;
using CalteZa.Common;
using CalteZa.Gde;
using ControlConsole;
using NUnit.Framework;
using PT = ControlConsole.CCProperty.PropType;

namespace Engine.Tests
{
    /// <summary>
    /// The popup PopUpGUIManager loads from this DLL when a component's popup entry names it.
    /// </summary>
    public class RecordingPopUp : IPopUp4
    {
        /// <summary>
        /// Static because the manager creates the popup itself; the test clears it before opening
        /// so a stale instance can't pass.
        /// </summary>
        public static RecordingPopUp Shown;
        public List<string> Instances = new List<string>();

        public event PopupClosing4Handler PopupClosing;
        public event ComponentChanged4Handler ComponentChanged;
        public event Error4Handler Error;
        public event ChangesApplied4Handler ChangesApplied;
        public event RunConfig4Handler RunConfig;
        public event OpenPopup4Handler OpenPopup;

        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            Shown = this;
            Instances.Add(instanceName);
        }

        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper) { }
        public void Apply() { }
        /// <summary>
        /// Closing raises PopupClosing with BQNone, which reaches the tab as the last
        /// SelectedComponent call.
        /// </summary>
        public void ClosePopUp() { PopupClosing(this, "BQNone"); }

        public void RaiseAll(IPropertyAccess pAccess)
        {
            // The events are raised without null checks, so handlers must be attached before this
            // runs.
            ComponentChanged(this, "BQ1");
            ChangesApplied(this, "BQ1");
            Error(this, "bad coefficient");
            RunConfig(this, "TAS570x", "setup.cfg");
            OpenPopup(this, "BQ", "BQ2", pAccess);
        }
    }

    public class PopUpTests
    {
        class TabSupport : ITabCallSupport
        {
            public List<string> Calls = new List<string>();

            public bool SendCallToTab(string tabName, string call, ref object value)
            {
                // A call with a null value ends in ":", as in "Registers:Refresh:".
                Calls.Add(tabName + ":" + call + ":" + value);
                return true;
            }

            public void DisplayError(string error) { Calls.Add("Error:" + error); }
            public void ExecuteFile(string file) { Calls.Add("Execute:" + file); }
        }

        static CCComponent Filter(string id)
        {
            CCComponent c = Library.Comp(id, "Biquad", null, Library.Prop("Gain", PT.Float, "1"));
            c.PopupDlls.Add(new PopupDllFile { Id = "BQ", PopupDll = Library.TestDll, PopupText = "Biquad" });
            return c;
        }

        /// <summary>
        /// For TAS5721, ChangesApplied sends a register refresh; for PCM51XX none is sent, and the
        /// null is dropped from the expected list.
        /// </summary>
        [TestCase("TAS5721", "Registers:Refresh:")]
        [TestCase("PCM51XX", null)]
        public void PopupIsLoadedByItsDllAndItsEventsReachTheTab(string deviceType, string refresh)
        {
            PropertyAccess pa = new PropertyAccess(Library.Dir, Library.Of(Library.Framework(deviceType), Filter("BQ1"), Filter("BQ2")));
            string dll;
            Assert.IsTrue(pa.TryGetPopupDll("BQ1", "BQ", out dll));
            Assert.AreEqual(Library.TestDll, dll);

            TabSupport tabs = new TabSupport();
            PopUpGUIManager manager = new PopUpGUIManager(tabs, new ControlConsoleHelper(), pa);
            RecordingPopUp.Shown = null;
            manager.OpenPopUpGui("BQ", "BQ1", "TAS5721xx Process Flow");
            RecordingPopUp popup = RecordingPopUp.Shown;
            Assert.IsNotNull(popup);

            popup.RaiseAll(pa);
            manager.ClosePopups();
            // ComponentChanged selects BQ1 in the tab named when opening, Error and RunConfig go
            // to DisplayError and ExecuteFile, and OpenPopup adds no tab call.
            List<string> expected = new List<string> { "TAS5721xx Process Flow:SelectedComponent:BQ1", refresh, "Error:bad coefficient",
                "Execute:setup.cfg", "TAS5721xx Process Flow:SelectedComponent:BQNone" };
            expected.Remove(null);
            Assert.AreEqual(expected, tabs.Calls);
            // The popup asked for another component: the one loaded popup shows it.
            Assert.AreEqual(new[] { "BQ1", "BQ2" }, popup.Instances);
        }
    }
}
