/*
 * Tests that speaker and target curves from the data files are handled correctly in AutoEq_ns,
 * each test running in the fresh work folder that WorkFolder sets up. Speaker points are read from
 * a CSV file or from Sheet1 of an XLS file and written to a communication file, either raw or
 * normalized by the gain near 1 kHz. The target curve is saved to a CSV file, loaded back, then
 * passed through its .tmp exchange file and read again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoEq_ns;
using NUnit.Framework;

namespace AutoEqns.Tests
{
    public class CurveTests : WorkFolder
    {
        /// <summary>
        /// The two cases expect 91 and 6 at 100 Hz, so normalization shifts this file's curve down
        /// by 85.
        /// </summary>
        [TestCase(false, 91.0)]
        [TestCase(true, 6.0)]
        public void SpeakerCsvGoesToTheCommunicationFile(bool normalize, double gainAt100Hz)
        {
            SpeakerResponse speaker = new SpeakerResponse(null, Path.Combine(Work, "comm.csv"));
            Assert.IsTrue(speaker.ReadFromCsvFile(DataFile("speaker.csv")));
            Assert.IsTrue(speaker.WriteToCommFile(normalize));

            string[] lines = File.ReadAllLines(Path.Combine(Work, "comm.csv"));
            // Eleven lines are the header plus ten points; lines[2] is the second point.
            Assert.AreEqual(11, lines.Length, "the header line is no point");
            Assert.AreEqual(gainAt100Hz, SpeakerCurvePoint.Parse(lines[2]).Gain, 1e-9);
        }

        [Test]
        public void RateNamesAboveFortyEightKilohertzConvert()
        {
            Assert.AreEqual(96000, SamplingRateConverter.ToInt32("Rate96"));
        }

        /// <summary>
        /// 995 Hz lies 5 Hz from 1 kHz, so its gain of 3 is taken. 990 Hz lies 10 Hz away, so no
        /// value is found and normalize comes back 0. The 100 Hz point is never a candidate.
        /// </summary>
        [TestCase(995.0, true, 3.0)]
        [TestCase(990.0, false, 0.0)]
        public void NormalizationTakesTheGainWithin5HzOf1kHz(double frequency, bool found, double value)
        {
            SpeakerResponse speaker = new SpeakerResponse(null, "");
            speaker.CurvePoints = new List<SpeakerCurvePoint> { new SpeakerCurvePoint(100, 9), new SpeakerCurvePoint(frequency, 3) };
            double normalize;
            Assert.AreEqual(found, speaker.TryGetNormalizeValue(out normalize));
            Assert.AreEqual(value, normalize);
        }

        [Test]
        public void SpeakerXlsGivesTheNumericRowsOfSheet1()
        {
            List<SpeakerCurvePoint> points = new SpeakerResponse(null, "").Read(DataFile("speaker.xls"));
            Assert.AreEqual(13, points.Count, "the header and the blank row are skipped");
            Assert.AreEqual(20.0, points[0].Frequency);
            Assert.AreEqual(82.52, points[1].Gain, 1e-9);
            Assert.AreEqual(new SpeakerCurvePoint(1000, 82.5), points[12]);
        }

        /// <summary>
        /// Read returns null for each of these: an XLS file without Sheet1, a CSV file handed to
        /// the XLS reader, and a file that does not exist.
        /// </summary>
        [TestCase("nosheet1.xls")]
        [TestCase("speaker.csv")]
        [TestCase("missing.xls")]
        public void XlsWithoutASheet1FailsToRead(string name)
        {
            Assert.IsNull(new SpeakerResponse(null, "").Read(DataFile(name)));
        }

        [Test]
        public void TargetCurveIsSavedLoadedAndExchangedWithTheDesigner()
        {
            TargetResponse target = new TargetResponse(null, Path.Combine(Work, "target.tmp"));
            // A non-default third point, so the round trips below show that an edited point
            // survives.
            target.CurveParams[2] = new TargetCurvePoint(512, 3);
            Assert.IsTrue(target.WriteToCsvFile(Path.Combine(Work, "saved.csv")));

            TargetResponse loaded = new TargetResponse(null, Path.Combine(Work, "target.tmp"));
            Assert.IsTrue(loaded.ReadFromCsvFile(Path.Combine(Work, "saved.csv")));
            Assert.AreEqual(AutoEQTargetInput.UserCurve, loaded.TargetInput);
            Assert.IsTrue(loaded.SendCurveParams());
            Assert.AreEqual("-usercurve", File.ReadLines(Path.Combine(Work, "target.tmp")).First());

            // Resetting first means the point read back at index 2 can only come from the .tmp
            // file that SendCurveParams wrote.
            loaded.ResetCurveParams();
            Assert.IsTrue(loaded.ReceiveCurveParams());
            Assert.AreEqual(AutoEQTargetInput.UserCurve, loaded.TargetInput);
            Assert.AreEqual(new TargetCurvePoint(512, 3), loaded.CurveParams[2]);
        }
    }
}
