/*
 * Runs AutoEQ's designer end to end in the work folder that holds amspkeq.exe. PrepareDraw writes
 * the normalized speaker curve and the default target to their exchange files, gives their names
 * to AutoEQ, and assigns the seven filters the addresses 0x29 upward. ShowDialog then runs the
 * design, RawData holds one line per biquad, and ParseRawData splits those lines into coefficient
 * words.
 */
using System;
using System.IO;
using System.Linq;
using AutoEq_ns;
using NUnit.Framework;

namespace AutoEqns.Tests
{
    public class DrawTests : WorkFolder
    {
        /// <summary>The exchange files and addresses the form hands AutoEQ before Draw.</summary>
        private AutoEQ PrepareDraw(string speakerFile)
        {
            AutoEQ autoEQ = new AutoEQ();
            SpeakerResponse speaker = new SpeakerResponse(null, autoEQ.CurrentDirectory + "AutoEQSpeakerComm.csv");
            speaker.ReadFromCsvFile(DataFile(speakerFile));
            speaker.WriteToCommFile(true);
            TargetResponse target = new TargetResponse(null, autoEQ.CurrentDirectory + "AutoEQTargetComm.tmp");
            target.SendCurveParams();
            autoEQ.SpeakerResponseFile = speaker.CommunicationFile;
            autoEQ.TargetResponseFile = target.CommunicationFile;
            // Addresses go in as bare lowercase hex, e.g. i = 2 gives "2b", which RawData later
            // shows as "0x2B".
            for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
                autoEQ.SetHexAddress(i, (0x29 + i).ToString("x"));
            return autoEQ;
        }

        [Test]
        public void DrawRunsTheDesignerAndParsesOneBiquadPerAddress()
        {
            AutoEQ autoEQ = PrepareDraw("speaker.csv");
            Assert.IsTrue(autoEQ.ShowDialog());

            string[] lines = autoEQ.RawData.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.AreEqual(7, lines.Length);
            Assert.AreEqual("0x2B", lines[2].Split(' ')[0]);
            Assert.IsFalse(File.Exists(Path.Combine(Work, "dump.tmp")), "AutoEQ deletes the dump it read");

            Assert.IsTrue(autoEQ.ParseRawData(7));
            // The speaker's largest deviation is +6 dB at 100 Hz: the first biquad cuts it.
            double[] c = Enumerable.Range(0, 5).Select(j => (int)Convert.ToUInt32(autoEQ.GetData(0, j), 16) / 8388608.0).ToArray();
            // c holds each coefficient word read as a signed 32-bit value over 2^23. The section
            // must cut 100 Hz by more than 4 dB yet stay within 0.5 dB of flat at 10 kHz.
            Assert.Less(GainDb(c, 100, 48000), -4.0);
            Assert.AreEqual(0.0, GainDb(c, 10000, 48000), 0.5);
        }

        [Test]
        public void DrawWithNoUsableSpeakerPointsGivesNoFilters()
        {
            AutoEQ autoEQ = PrepareDraw("nopoints.csv");
            Assert.IsFalse(autoEQ.ShowDialog());
            Assert.AreEqual("", autoEQ.RawData);
        }

        private static double GainDb(double[] c, double f, int rate)
        {
            // z here is e^(-jωT), i.e. z^-1. The feedback terms are added in the denominator,
            // unlike FilterTests.H, which subtracts A1 and A2.
            System.Numerics.Complex z = System.Numerics.Complex.FromPolarCoordinates(1, -2 * Math.PI * f / rate);
            return 20 * Math.Log10(((c[0] + c[1] * z + c[2] * z * z) / (1 + c[3] * z + c[4] * z * z)).Magnitude);
        }
    }
}
