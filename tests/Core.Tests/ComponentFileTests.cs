/*
 * Tests the encrypted-section writer and reader, the expansion of component zips into the cache,
 * and the FWID string file. Each test runs in a fresh temp folder that is created before it and
 * deleted after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CalteZa.Common;
using CalteZa.Gde;
using ICSharpCode.SharpZipLib.Zip;
using NUnit.Framework;
using static CalteZa.Common.Enums;

namespace Core.Tests
{
    public class ComponentFileTests
    {
        /// <summary>
        /// Text placed inside the .encrypt(...) directive as the section's key.
        /// </summary>
        private const string Key = "Q29tcG9uZW50S2V5MDEyMzQ1Njc4OWFi";
        private string dir;

        [SetUp]
        public void MakeDir()
        {
            // A GUID in the name keeps each test's folder apart from every other test and from
            // earlier runs.
            dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        [TearDown]
        public void RemoveDir()
        {
            // Windows won't delete a folder that is the process's current directory, so the
            // current directory is moved out of dir first.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(dir, true);
        }

        [Test]
        public void EncryptedSectionReadsBack()
        {
            MemoryStream ms = new MemoryStream();
            EncryptingStreamWriter points = new EncryptingStreamWriter(ms);
            foreach (string line in new[] { "; gain block", ".encrypt(" + Key + ")", "coef_a = 0x400000", "coef_b = 0x200000", ".endencrypt", "tail" })
            {
                points.WriteLine(line);
            }
            points.Flush();
            string written = Encoding.ASCII.GetString(ms.ToArray());
            // The section's plain lines must not appear in the written bytes, while text after
            // .endencrypt stays readable.
            StringAssert.DoesNotContain("coef_a", written);
            StringAssert.Contains("tail", written);

            DecryptingStreamReader reader = new DecryptingStreamReader(new MemoryStream(ms.ToArray()));
            List<string> lines = new List<string>();
            for (string l = reader.ReadLine(); l != null; l = reader.ReadLine())
            {
                lines.Add(l);
            }
            Assert.AreEqual(new[] { "; gain block", ".encrypt(" + Key + ")", "coef_a = 0x400000", "coef_b = 0x200000", ".endencrypt" }, lines.GetRange(0, 5));
            // After the section, the reader yields one extra line starting with .sync(, then
            // resumes with the plain tail.
            StringAssert.StartsWith(".sync(", lines[5]);
            Assert.AreEqual("tail", lines[6]);
        }

        [Test]
        public void LastEncryptedLineWithoutLineBreakReadsBack()
        {
            MemoryStream ms = new MemoryStream();
            EncryptingStreamWriter points = new EncryptingStreamWriter(ms);
            points.Write(".encrypt(" + Key + ")\r\ncoef_a = 1");
            // "coef_a = 1" has no line break, so .endencrypt follows it directly in what is
            // written. The reader still returns the two as separate lines.
            points.WriteLine(".endencrypt");
            points.Flush();
            DecryptingStreamReader reader = new DecryptingStreamReader(new MemoryStream(ms.ToArray()));
            Assert.AreEqual(new[] { ".encrypt(" + Key + ")", "coef_a = 1", ".endencrypt" }, new[] { reader.ReadLine(), reader.ReadLine(), reader.ReadLine() });
            string file = Path.Combine(dir, "points.txt");
            using (EncryptingStreamWriter disposed = new EncryptingStreamWriter(file))
            {
                disposed.WriteLine("hello");
            }
            // Plain text outside any section reaches the file unchanged, and disposing the writer
            // flushes it.
            Assert.AreEqual("hello\r\n", File.ReadAllText(file));
        }

        [Test]
        public void MalformedEncryptLineThrowsEncryptionSectionException()
        {
            EncryptionSectionException e = Assert.Throws<EncryptionSectionException>(() => new EncryptingStreamWriter(new MemoryStream()).WriteLine(".encrypt(not base64!)"));
            // The writer and the reader both count lines from 1. A closing .endencrypt with no
            // open section throws ArgumentException instead.
            Assert.AreEqual(1, e.LineNumber);
            DecryptingStreamReader reader = new DecryptingStreamReader(new MemoryStream(Encoding.ASCII.GetBytes("x\r\n.encrypt()\r\n")));
            Assert.AreEqual(2, Assert.Throws<EncryptionSectionException>(() => reader.ReadLine()).LineNumber);
            Assert.Throws<ArgumentException>(() => new EncryptingStreamWriter(new MemoryStream()).WriteLine(".endencrypt"));
        }

        [Test]
        public void ComponentZipExpandsIntoCache()
        {
            string library = Path.Combine(dir, "ComponentLibrary");
            string cache = Path.Combine(dir, "Cache");
            Directory.CreateDirectory(library);
            string zip = Path.Combine(library, "Biquad.zip");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
            {
                zs.PutNextEntry(new ZipEntry("Biquad/Biquad.xml"));
                byte[] data = Encoding.ASCII.GetBytes("<component/>");
                zs.Write(data, 0, data.Length);
                // This entry's path climbs above the extraction folder, and the test later checks
                // that no outside.txt appears in dir.
                zs.PutNextEntry(new ZipEntry("../outside.txt"));
            }
            File.WriteAllText(Path.Combine(library, "notes.txt"), "x");
            File.WriteAllText(Path.Combine(library, "FWID.xml"), "x");
            // This is a static setting, so it is pointed inside this test's folder before
            // BuildCache runs.
            CacheManager.UserComponentLibraryDir = Path.Combine(dir, "UserComponentLibrary");

            List<string> problems = CacheManager.BuildCache("ComponentLibrary", library, cache, false);

            Assert.AreEqual("<component/>", File.ReadAllText(Path.Combine(cache, "Biquad", "Biquad.xml")));
            Assert.IsFalse(File.Exists(Path.Combine(dir, "outside.txt")));
            // Of the two loose files, only notes.txt is reported as a problem; FWID.xml passes
            // without one.
            Assert.AreEqual(1, problems.Count);
            StringAssert.Contains("non-zip file notes.txt", problems[0]);
            CollectionAssert.Contains(CacheManager.ComponentZipList, "Biquad");
            CollectionAssert.Contains(CacheManager.UpdatedComponentZipList, "Biquad");
        }

        [Test]
        public void FwidFileRoundTrips()
        {
            new FWIDStrings().CreateFIWDStringFile(dir);
            FWIDStrings read = new FWIDStrings();
            Assert.IsTrue(read.TestFile(dir));
            // The written file holds eight device entries, and AIC3262B is checked for holding two
            // strings.
            Assert.AreEqual(8, read.fwidStrings.Count);
            Assert.AreEqual("FWIDTLV320ADC3101EVM-K", read.fwidStrings[DeviceType.ADC3101][0]);
            Assert.AreEqual(2, read.fwidStrings[DeviceType.AIC3262B].Count);
        }

    }
}
