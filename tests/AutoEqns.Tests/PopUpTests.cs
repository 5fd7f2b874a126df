/*
 * Tests the AutoEq popup the way a user would drive it. Each test resets EvmBoard, clears the
 * dialog's shared property collection and loads the TAS5548 setup into a run-mode PropertyAccess.
 * It then shows the popup while a timer hands each newly visible window to a callback that clicks
 * buttons in it or closes it. After ShowPopUp returns, the tests check which windows opened, which
 * properties were written back and, over I2C, which bytes the board holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using AutoEq_ns;
using CalteZa.Common;
using ControlConsole;
using NUnit.Framework;
using StandIns;

namespace AutoEqns.Tests
{
    /// <summary>
    /// The popup started as its host starts it (examples/GdeHost): the shipped AutoEq setup in
    /// PropertyAccess, run mode, BiQuadFilter.Register and ShowPopUp; the windows it opens are
    /// driven by a timer, as a user would click them. Needs a display (xvfb-run).
    /// </summary>
    public class PopUpTests : WorkFolder
    {
        private PropertyAccess access;
        /// <summary>
        /// Filled by ShowPopUp in the order the windows appear, and read by the asserts after it
        /// returns.
        /// </summary>
        private List<Form> opened;

        [SetUp]
        public void LoadSetup()
        {
            EvmBoard.Reset();
            // The collection is static, so without this clear the descriptor set by
            // DrawAndWriteSendTheSelectedBiquadsToTheBoard would carry over into the next test.
            AutoEQGUIForm.ExtendedPropertiesCollection.Clear();
            string folder = Path.Combine(TestContext.CurrentContext.TestDirectory, "TargetLibrary", "TAS5548");
            CCDEFStructure setup;
            using (FileStream stream = File.OpenRead(Path.Combine(folder, "AutoEq.ccdef")))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(stream);
            }
            access = new PropertyAccess(folder, setup.Components);
            access.RunMode = true;
        }

        /// <summary>Register and ShowPopUp; each window that opens is handed to onOpen once.</summary>
        private void ShowPopUp(string component, Action<Form> onOpen)
        {
            opened = new List<Form>();
            BiQuadFilter popup = new BiQuadFilter();
            // The timer skips the parent form, so only windows the popup opens are counted.
            using (Form parent = new Form())
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form that stays open over several 100 ms ticks is still handed over
                        // only once.
                        if (form != parent && form.Visible && !opened.Contains(form))
                        {
                            opened.Add(form);
                            // Queued, so the timer keeps ticking while onOpen opens a modal window.
                            form.BeginInvoke(new Action(() => onOpen(form)));
                        }
                    }
                };
                // Started before Register and ShowPopUp, so that windows opened during those calls
                // are found.
                timer.Start();
                popup.Register(component, access, parent);
                popup.ShowPopUp();
            }
        }

        /// <summary>
        /// Find also searches nested controls, and the first match is clicked; a name with no match
        /// throws at [0].
        /// </summary>
        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        [Test]
        public void DisabledComponentOpensNothing()
        {
            // Every window is closed without a click; AutoEq2 should open just one window, a
            // message.
            ShowPopUp("AutoEq2", form => form.Close());
            Assert.AreEqual(1, opened.Count);
            Assert.IsNotInstanceOf<AutoEQGUIForm>(opened[0], "only the message that AutoEq is disabled");
        }

        [Test]
        public void DrawAndWriteSendTheSelectedBiquadsToTheBoard()
        {
            // The component's state as the dialog keeps it once a speaker file was loaded: three
            // of the seven filters selected.
            SpeakerResponse speaker = new SpeakerResponse(null, new AutoEQ().CurrentDirectory + "AutoEQSpeakerComm.csv");
            speaker.ReadFromCsvFile(DataFile("speaker.csv"));
            // Only the first address differs from its default, 0x61 against 0x51, as if it had
            // been edited in the dialog.
            AutoEQGUIForm.ExtendedPropertiesCollection["AutoEq1"] = new AutoEQPropertiesDescriptor
            {
                SpeakerResponseFile = DataFile("speaker.csv"),
                SpeakerResponseData = speaker,
                TargetResponseData = new TargetResponse(null, new AutoEQ().CurrentDirectory + "AutoEQTargetComm.tmp"),
                NumberOfSelectedFilters = 3,
                FiltersDefaultAddress = new[] { "51", "52", "53", "54", "55", "56", "57" },
                FiltersAddress = new[] { "61", "52", "53", "54", "55", "56", "57" },
            };
            string filters = null;
            ShowPopUp("AutoEq1", form =>
            {
                if (form is AutoEQGUIForm)
                {
                    // The text is captured after Draw and before Write, in the order a user would
                    // click.
                    Click(form, "drawButton");
                    filters = form.Controls.Find("filtersTextBox", true)[0].Text;
                    Click(form, "writeButton");
                    Click(form, "closeButton");
                }
                else
                {
                    // Any other window, such as the message shown after writing, is closed.
                    form.Close();
                }
            });

            Assert.AreEqual(2, opened.Count, "the dialog and the message that the filters were written");
            string[] lines = filters.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.AreEqual(3, lines.Length);
            // "97" is 0x61 in decimal.
            Assert.AreEqual("97", access.GetPropertyValue("AutoEq1", "I2CAddress1"), "the edited address 0x61");
            // Only three filters are selected, so the fourth is expected to stay "Off".
            Assert.AreEqual("Off", access.GetPropertyValue("AutoEq1", "Inst4_I2C_Write"));
            II2C i2c = ConfigFactory.GetII2C(Enums.USBType.TAS_TUSB1020B, 54, "TAS5548");
            for (int i = 0; i < 3; i++)
            {
                string[] bytes = lines[i].Split(' ');
                Assert.AreEqual(new[] { "0x61", "0x52", "0x53" }[i], bytes[0]);
                byte[] data = new byte[20];
                // The board is read at 0x61 for the first filter and at 0x52 and 0x53 for the
                // others, 20 bytes each.
                Assert.AreEqual(I2CStatus.success, i2c.Read((byte)(i == 0 ? 0x61 : 0x51 + i), 20, ref data));
                // BitConverter gives uppercase bytes joined by '-', so each line must hold its 20
                // bytes after the address in that same hex form.
                Assert.AreEqual(string.Join("-", bytes.Skip(1)), BitConverter.ToString(data));
            }
        }
    }
}
