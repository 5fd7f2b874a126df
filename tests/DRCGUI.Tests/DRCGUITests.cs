/*
 * Drives the DRC GUI forms against a PropertyAccess built from the TAS5548 AutoEq design setup.
 * SetUp deserializes the setup file and hands its folder and components to a new PropertyAccess,
 * so each test starts from the stored property values; TearDown disposes every form left open. The
 * tests read band instances from the component, map graph points to panel pixels, step a slider
 * through its reflected key handler, convert time constants, drive the modal time-constant dialog
 * from a Windows Forms timer and open the GUI through the console's IPopUp4 path with synthesized
 * mouse events.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalteZa.Gde;
using ControlConsole;
using DRCGUI;
using NUnit.Framework;

namespace DRCGUI.Tests
{
    [TestFixture]
    public class DRCGUITests
    {
        /// <summary>
        /// Rebuilt in SetUp, so property writes in one test do not reach the next.
        /// </summary>
        PropertyAccess pa;

        [SetUp]
        public void LoadDesign()
        {
            // The example's design setup, as GdeHost loads it.
            string setup = Path.Combine(TestContext.CurrentContext.TestDirectory, "TargetLibrary", "TAS5548", "AutoEq.ccdef");
            CCDEFStructure ccdef;
            using (FileStream stream = File.OpenRead(setup))
            {
                ccdef = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(stream);
            }
            pa = new PropertyAccess(Path.GetDirectoryName(setup), ccdef.Components);
        }

        [TearDown]
        public void CloseForms()
        {
            // ToArray takes a copy because disposing a form removes it from OpenForms while it is
            // being enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            return (T)parent.Controls.Find(name, true)[0];
        }

        // One band reads the plain names, two bands the B{n}_ ones (times in invariant culture).
        [TestCase("DRC1", 1, -40.0, 1.0, "2")]
        [TestCase("DRC2", 2, -50.0, 10.0, "2")]
        public void InstancesAreReadFromTheComponent(string component, int bands, double threshold, double attack, string ratioAbove)
        {
            // Only the component name and the property access are supplied; the other arguments
            // stay null.
            DRCGuiForm form = new DRCGuiForm(component, pa, null, null, null);
            Assert.AreEqual(bands, form.InstanceList.Count);
            DRCInstance last = form.InstanceList.GetInstance(bands - 1);
            Assert.AreEqual(threshold, last.Threshold1);
            Assert.AreEqual(attack, last.Attack);
            Assert.AreEqual(ratioAbove, last.Region2Txt);
        }

        [Test, SetCulture("de-DE")]
        public void InstancesAreReadInTheInvariantCulture()
        {
            DRCInstance first = new DRCGuiForm("DRC1", pa, null, null, null).InstanceList.GetInstance(0);
            // Under de-DE the '.' is a group separator, so a culture-dependent parse of "-0.5"
            // would give -5; the expected -0.5 shows the invariant culture is used.
            Assert.AreEqual(-0.5, first.Region2);
        }

        // Graph dB <-> panel pixels at zoom 3 with a 25 px margin: the plot's corners and back.
        [TestCase(-124, 12, 103, 64)]
        [TestCase(12, -124, 511, 472)]
        [TestCase(-40, -40, 355, 220)]
        public void CanvasMapsGraphPointsToPixels(int x, int y, int px, int py)
        {
            Canvas cnv = new Canvas();
            // With these settings the mapping is linear and flips y: px = 103 + 3 * (x + 124) and
            // py = 64 + 3 * (12 - y), so -40 dB gives 355 and 220.
            cnv.Initialize(new RightPanel(), 25, 25, 175, 175, 3, 5, 2);
            Point p = new Point(x, y);
            // The point is changed in place, and the inverse must restore it exactly, with no
            // rounding loss at these points.
            cnv.TexasToIndiaWithZoom(ref p);
            Assert.AreEqual(new Point(px, py), p);
            cnv.IndiaToTexasWithZoom(ref p);
            Assert.AreEqual(new Point(x, y), p);
        }

        // Stepping the Offset 1 slider by key reaches its Max, and its own ticks at a fractional
        // frequency paint.
        [Test, Timeout(20000)]
        public void OffsetSliderStepsToItsEnds()
        {
            DRCGuiForm form = new DRCGuiForm("DRC1", pa, null, null, null);
            form.Show();
            SliderControl slider = Find<SliderControl>(form, "sliderOffset");
            // ProcessKey is non-public, so it is called through reflection, passing the slider as
            // sender and Keys.Up.
            MethodInfo processKey = typeof(SliderControl).GetMethod("ProcessKey", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 60; i++)
            {
                processKey.Invoke(slider, new object[] { slider, Keys.Up });
            }
            // Sixty steps are more than enough to reach the end, where the text box shows -30.
            Assert.AreEqual("-30", Find<TextBox>(form, "txtOffset").Text);

            slider.LetControlDrawTheTicMark = 1;
            slider.TickFrequency = 0.5;
            // Passes if painting ticks at a fractional frequency does not throw.
            slider.Refresh();
        }

        [Test]
        public void TimeConstantsConvertBothWays()
        {
            FrmTimeConstants tc = new FrmTimeConstants(false, null);
            double value = 0, value1 = 0;
            // 10 ms gives the coefficient and its complement: the two must sum to 1.
            tc.GetValueFromMilliseconds(10, ref value, ref value1);
            Assert.AreEqual(0.002265004693079553, value, 1e-15);
            Assert.AreEqual(1, value + value1, 1e-15);
            // The coefficient converts back to 10 ms within 1e-9.
            Assert.AreEqual(10, tc.GetMillisecondsFromProperties(value), 1e-9);
        }

        // Multiband: the dialog shows attack times the band count, checks the range of the plain
        // coefficient and writes the band's B{n}_ properties.
        [Test, Timeout(20000)]
        public void TimeConstantsAreWrittenPerBand()
        {
            DRCGuiForm form = new DRCGuiForm("DRC2", pa, null, null, null);
            form.Show();
            // The dialog is modal, so PerformClick on btnTimeConstants blocks; this timer runs on
            // the UI thread inside the dialog's message loop and drives the dialog from there.
            Timer timer = new Timer { Interval = 200 };
            string shown = null, refused = null;
            timer.Tick += delegate
            {
                // A lone '.' is refused as an empty box, with a message.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                // Closing the message box returns control to the dialog, which stays open for the
                // next tick.
                if (box != null)
                {
                    refused = box.Text;
                    box.Close();
                    return;
                }
                FrmTimeConstants dlg = Application.OpenForms.OfType<FrmTimeConstants>().FirstOrDefault();
                // Ticks before the dialog is shown do nothing.
                if (dlg == null || !dlg.Visible) return;
                TextBox attack = Find<TextBox>(dlg, "txtAttack");
                // First tick records the shown attack and enters a lone '.'. BeginInvoke posts the
                // click so this handler returns before the message box's own loop starts.
                if (shown == null)
                {
                    shown = attack.Text;
                    attack.Text = ".";
                    dlg.BeginInvoke((MethodInvoker)Find<Button>(dlg, "btnOk").PerformClick);
                    return;
                }
                // Second tick stops the timer and enters 20; the OK click closes the dialog and
                // lets PerformClick below return.
                timer.Stop();
                attack.Text = "20";
                Find<Button>(dlg, "btnOk").PerformClick();
            };
            timer.Start();
            Find<Button>(form, "btnTimeConstants").PerformClick();

            Assert.AreEqual("2", shown);
            Assert.AreEqual("DRC-GUI", refused);
            // With two bands the 20 entered is written as 10 per band, and the coefficient equals
            // the one for 10 ms in TimeConstantsConvertBothWays.
            Assert.AreEqual("10", pa.GetPropertyValue("DRC2", "B1_Attack"));
            Assert.AreEqual(0.002265004693079553, double.Parse(pa.GetPropertyValue("DRC2", "B1_aa"), CultureInfo.InvariantCulture), 1e-15);
            Assert.AreEqual("10", pa.GetPropertyValue("DRC2", "B2_Attack"));
        }

        // The console's path: the setup names the popup, IPopUp4 opens it, dragging the knee 30 px
        // right (10 dB at zoom 3) and Apply write Threshold1/OFF1/k and raise ChangesApplied.
        [Test, Timeout(20000)]
        public void DraggedKneeIsAppliedThroughTheConsolePopup()
        {
            string dll;
            // The design setup names the popup DLL for component DRC1 and kind DRC, and the file
            // must exist.
            Assert.IsTrue(pa.TryGetPopupDll("DRC1", "DRC", out dll));
            Assert.AreEqual("DRCGUI.dll", Path.GetFileName(dll));
            Assert.IsTrue(File.Exists(dll));

            // The popup class is found by its interface and created with its parameterless
            // constructor.
            Type type = typeof(DRCGuiForm).Assembly.GetTypes().First(t => t.GetInterface("IPopUp4") != null);
            IPopUp4 popup = (IPopUp4)Activator.CreateInstance(type);
            string applied = null, changed = null;
            popup.ChangesApplied += delegate(IPopUp4 sender, string data) { applied = data; };
            popup.ComponentChanged += delegate(IPopUp4 sender, string data) { changed = data; };
            popup.ShowPopUp("DRC1", pa, null);
            // ShowPopUp raises ComponentChanged with the component name.
            Assert.AreEqual("DRC1", changed);

            // FrmMain is a public field of the popup, read through reflection.
            DRCGuiForm form = (DRCGuiForm)type.GetField("FrmMain").GetValue(popup);
            RightPanel rp = form.RightPanel;
            // Pt[1] is the knee point of the graph.
            Point knee = rp.MGraph.Pt[1];
            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
            // The protected mouse handlers are invoked directly to simulate a drag: 30 px right at
            // zoom 3 is 10 dB, moving Threshold1 from -40 to -30.
            typeof(RightPanel).GetMethod("OnMouseDown", bf).Invoke(rp, new object[] { new MouseEventArgs(MouseButtons.Left, 1, knee.X, knee.Y, 0) });
            typeof(RightPanel).GetMethod("OnMouseMove", bf).Invoke(rp, new object[] { new MouseEventArgs(MouseButtons.Left, 0, knee.X + 30, knee.Y, 0) });
            typeof(RightPanel).GetMethod("OnMouseUp", bf).Invoke(rp, new object[] { new MouseEventArgs(MouseButtons.Left, 1, knee.X + 30, knee.Y, 0) });
            Assert.AreEqual(-30, form.CurrentInstance.Threshold1);
            // Dragging changes only the form's instance; nothing is applied yet.
            Assert.AreEqual(null, applied);

            Find<Button>(form, "btnApply").PerformClick();
            Assert.AreEqual("DRC1", applied);
            // Apply writes Threshold1 and OFF1 to the property access and raises ChangesApplied
            // with the component name.
            Assert.AreEqual("-30", pa.GetPropertyValue("DRC1", "Threshold1"));
            Assert.AreEqual("-10", pa.GetPropertyValue("DRC1", "OFF1"));
            // The end point stayed: the slope above the knee is (-14 - -40) / (12 - -30).
            Assert.AreEqual(26.0 / 42 - 1, double.Parse(pa.GetPropertyValue("DRC1", "k2")), 1e-12);
            Assert.AreEqual("1", pa.GetPropertyValue("DRC1", "c2"));
        }
    }
}
