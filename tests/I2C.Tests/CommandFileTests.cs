/*
 * Runs command scripts through the II2CCommandFile plug-in that ConfigFactory picks, feeding the
 * script text from a StringReader. The board and factory are static, so SetUp resets them, and the
 * product is saved and restored; setting Shadowbrook switches the plug-in to the TAS syntax with
 * W, X and D lines. A trace listener added in SetUp collects messages so tests can look for a
 * reported invalid line.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CalteZa.Common;
using CalteZa.Utilities;
using NUnit.Framework;
using StandIns;
using static CalteZa.Common.Enums;

namespace I2C.Tests
{
    /// <summary>
    /// Command files run by the plug-in ConfigFactory picks for the product, against the board.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class CommandFileTests
    {
        BuildConfig.ProductType product;
        StringWriter trace;
        /// <summary>
        /// Added in SetUp and removed in TearDown, so one test's messages do not reach another
        /// test's writer.
        /// </summary>
        TextWriterTraceListener listener;

        [SetUp]
        public void SetUp()
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
            product = BuildConfig.Product;
            trace = new StringWriter();
            listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
        }

        [TearDown]
        public void TearDown()
        {
            Trace.Listeners.Remove(listener);
            BuildConfig.Product = product;
        }

        static II2CCommandFile Run(string script)
        {
            II2CCommandFile file = ConfigFactory.GetI2CCommandFile();
            file.CommandFile = new StringReader(script);
            // Execute reads the script from CommandFile line by line.
            file.Execute();
            return file;
        }

        [Test]
        public void AicScriptWritesTheDevice()
        {
            // Connects an AIC3254 first, then marks 0x32 absent before the script runs.
            ConfigFactory.GetII2C(DeviceType.AIC3254).Connect();
            EvmBoard.Absent.Add(0x32);
            Run("t 32 1\n" +
                "w 30 10 55\n" +
                "# page 1\n" +
                "i i2cfast\n" +
                "w 30 00 01\n" +
                "w 30 05 AA BB\n" +
                "> CC\n" +
                "m 30 05 0F 3C\n" +
                "r 30 06 1 BB\n" +
                "r 30 05 0A 8E BB CC\n" +
                "d 1\n");

            // The expected 0x8E equals (0xAA & ~0x3C) | (0x0F & 0x3C): only the 0x3C bits of the
            // AA written at 0x05 change.
            Assert.AreEqual(0x8E, EvmBoard.Register(0x30, 0, 1, 0x05));
            Assert.AreEqual(0xBB, EvmBoard.Register(0x30, 0, 1, 0x06));
            // The > line continues the previous write, placing CC after AA BB at 0x07.
            Assert.AreEqual(0xCC, EvmBoard.Register(0x30, 0, 1, 0x07));
            // Both r lines match the registers, so no invalid line is reported.
            StringAssert.DoesNotContain("invalid", trace.ToString());
            // The 55 written before the page change is expected not to be at page 0, register
            // 0x10.
            Assert.AreEqual(0, EvmBoard.Register(0x30, 0, 0, 0x10));
        }

        [Test]
        public void AicContinuationLinesLongerThanTheBufferAreWritten()
        {
            ConfigFactory.GetII2C(DeviceType.AIC3254).Connect();
            // Seventy continuation bytes follow AA at 0x10, so the last lands at 0x10 + 70.
            Run("w 30 00 01\nw 30 10 AA\n> " + string.Join(" ", System.Linq.Enumerable.Repeat("BB", 70)) + "\n");
            StringAssert.DoesNotContain("invalid", trace.ToString());
            Assert.AreEqual(0xBB, EvmBoard.Register(0x30, 0, 1, 0x10 + 70));
        }

        /// <summary>
        /// An unknown command and a read that does not match are both reported with the line number
        /// and its text.
        /// </summary>
        [TestCase("w 30 00 01\nq 30 05\n", "Line 2 is invalid: q 30 05")]
        [TestCase("w 30 00 01\nr 30 05 1 01\n", "Line 2 is invalid: r 30 05 1 01")]
        public void AicScriptReportsTheBadLine(string script, string message)
        {
            ConfigFactory.GetII2C(DeviceType.AIC3254).Connect();
            Run(script);
            StringAssert.Contains(message, trace.ToString());
        }

        [Test]
        public void TasScriptWritesTheDevice()
        {
            BuildConfig.Product = BuildConfig.ProductType.Shadowbrook;
            // X10 writes its bytes at subaddress 0x10; 0506 without a space still gives two bytes,
            // 5 and 6.
            II2CCommandFile file = Run("W 0\nX10 01 02 03 04\nD 0\nX11 AB\nX12 0506\n");

            CollectionAssert.AreEqual(new byte[] { 1, 2, 3, 4 }, EvmBoard.Subaddress(0x68, 0x10));
            CollectionAssert.AreEqual(new byte[] { 0xAB }, EvmBoard.Subaddress(0x68, 0x11));
            CollectionAssert.AreEqual(new byte[] { 5, 6 }, EvmBoard.Subaddress(0x68, 0x12));
            StringAssert.Contains("(0x10):  01 02 03 04", file.Output);
        }

        [TestCase(false, "Slave load data failed at Line 3, Memory type 7")]
        [TestCase(true, "Slave load data failed at Line 1. Could not Write")]
        public void TasSlaveDownloadReportsTheFailingLine(bool deviceAbsent, string message)
        {
            BuildConfig.Product = BuildConfig.ProductType.Shadowbrook;
            if (deviceAbsent)
            {
                EvmBoard.Absent.Add(0x68);
            }
            II2CCommandFile file = ConfigFactory.GetI2CCommandFile();
            file.CommandFile = new StringReader(
                "X04 00 00 00 00 00 00 00 00\n" +
                "X02 00 00 00 01 00 00 00 00\n" +
                "X04 00 00 07 00 00 00 00 00\n");
            object[] args = { "", DeviceType.TAS3108 };
            // SlaveDownloadExecute is called through reflection; its message is a by-reference
            // argument, which reflection writes back into args[0].
            object ok = file.GetType().GetMethod("SlaveDownloadExecute").Invoke(file, args);

            Assert.IsFalse((bool)ok);
            // With the device present the third line fails on memory type 7; absent, the first
            // line cannot be written.
            Assert.AreEqual(message, args[0]);
        }
    }
}
