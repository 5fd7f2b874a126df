/*
 * Checks MemorySupport's mapping of a DSP memory address to book, page and register, its width and
 * area-size tables, and the register script that CfgWriter emits for word and byte writes. Book is
 * -1 for devices without a book register. The writer tests capture output in a StringWriter, and
 * Script strips the comment lines so that only the "w" and ">" commands are compared.
 */
using System;
using System.IO;
using System.Linq;
using CalteZa.Common;
using NUnit.Framework;
using static CalteZa.Common.Enums;

namespace Core.Tests
{
    public class MemoryTests
    {
        /// <summary>
        /// AIC3254 A coefficients fill 30 four-byte words per page from register 8. Address 255 =
        /// 8*30 + 15 gives page 8+8 = 16 and register 8 + 15*4 = 68. Address 300 fits a second run
        /// starting at page 26: 300 - 256 = 44 = 1*30 + 14 gives page 27, register 64.
        /// </summary>
        [TestCase(DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef, 255, -1, 16, 68)]
        [TestCase(DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef, 300, -1, 27, 64)]
        [TestCase(DeviceType.AIC3254, AICMemorySelect.miniDSP_D_Instr, 31, -1, 153, 12)]
        [TestCase(DeviceType.ADC3001, AICMemorySelect.miniDSP_A_Instr, 40, -1, 33, 26)]
        [TestCase(DeviceType.TSC2117, AICMemorySelect.miniDSP_D_Coef, 127, -1, 9, 126)]
        [TestCase(DeviceType.AIC3262B, AICMemorySelect.miniDSP_A_Coef, 2048, 20, 1, 8)]
        [TestCase(DeviceType.AIC3262B, AICMemorySelect.miniDSP_D_Coef, 1500, 82, 16, 112)]
        [TestCase(DeviceType.PCM51XX, AICMemorySelect.miniDSP_D_Coef, 286, -1, 63, 8)]
        public void AddressToBookPageRegister(DeviceType device, AICMemorySelect memory, int address, int book, int page, int register)
        {
            int b, p, r;
            new MemorySupport().GetBookPageAndRegister(device, address, memory, out b, out p, out r);
            Assert.AreEqual(new[] { book, page, register }, new[] { b, p, r });
        }

        [Test]
        public void AddressOutOfRangeOrMissingMemoryThrows()
        {
            int b, p, r;
            MemorySupport ms = new MemorySupport();
            // 512 lies past the AIC3254 A coefficient range, and for DAC3220 even address 0 of A
            // instruction memory throws.
            Assert.Throws<ArgumentException>(() => ms.GetBookPageAndRegister(DeviceType.AIC3254, 512, AICMemorySelect.miniDSP_A_Coef, out b, out p, out r));
            Assert.Throws<ArgumentException>(() => ms.GetBookPageAndRegister(DeviceType.DAC3220, 0, AICMemorySelect.miniDSP_A_Instr, out b, out p, out r));
        }

        [Test]
        public void MemorySizes()
        {
            MemorySupport ms = new MemorySupport();
            // The A coefficient words are 24 bits wide but stored in 32, which matches the four
            // bytes per word that CfgWriter writes.
            Assert.AreEqual(24, ms.GetMemoryWidth(DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef));
            Assert.AreEqual(32, ms.GetMemoryStoreWidth(DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef));
            Assert.AreEqual(768, ms.GetMemoryAreaSize(DeviceType.AIC3262B, AICMemorySelect.miniDSP_A_Coef, AICCoefArea.Coef0, true));
            Assert.AreEqual(256, ms.GetMemoryAreaSize(DeviceType.AIC3262B, AICMemorySelect.miniDSP_D_Coef, AICCoefArea.Coef2, true));
            // For PCM51XX, the final bool changes the coefficient area size from 256 to 1024.
            Assert.AreEqual(256, ms.GetMemoryAreaSize(DeviceType.PCM51XX, AICMemorySelect.miniDSP_D_Coef, AICCoefArea.Coef, true));
            Assert.AreEqual(1024, ms.GetMemoryAreaSize(DeviceType.PCM51XX, AICMemorySelect.miniDSP_D_Coef, AICCoefArea.Coef, false));
            // On AIC3262B, 0 and 2815 are valid but 600 is not, so the valid addresses are not one
            // run from 0, and 2816 is past the end.
            Assert.AreEqual(new[] { true, false, true, false }, new[] { 0, 600, 2815, 2816 }.Select(a => ms.IsMemoryAddressValid(DeviceType.AIC3262B, AICMemorySelect.miniDSP_A_Coef, a)).ToArray());
            Assert.AreEqual(25, ms.GetMemoryDefaultM(DeviceType.TAS3108, TASMemorySelect.DspCoef));
            Assert.AreEqual(771, ms.GetMemoryAreaSize(DeviceType.TAS3204, TASMemorySelect.DspCoef, TASArea.Low));
            Assert.IsFalse(ms.HasMemory(DeviceType.AIC3254, TASMemorySelect.DspCoef));
            // AIC3265A stores D coefficients in 24 bits, unlike AIC3254's 32.
            Assert.AreEqual(24, ms.GetMemoryStoreWidth(DeviceType.AIC3265A, AICMemorySelect.miniDSP_D_Coef));
            Assert.AreEqual(new[] { 476, 1024 }, new[] { TASArea.Hi, TASArea.Low }.Select(a => ms.GetMemoryAreaSize(DeviceType.TAS5754, TASMemorySelect.DspCoef, a)).ToArray());
            Assert.AreEqual(1, ms.GetMemoryDefaultM(DeviceType.uDSP01, uDSPMemorySelect.Coefficient));
        }

        [Test]
        public void CfgWriterWithAutoIncrementSelectsPageAfterBook()
        {
            CfgWriter cw = new CfgWriter();
            cw.SetAutoIncFlag(true);
            StringWriter sw = new StringWriter();
            cw.WriteWord(sw, DeviceType.AIC3262B, AICMemorySelect.miniDSP_A_Coef, 2048, 0x010203, null);
            // IsSubsetOf only checks that both lines are present, the book select 0x14 (20) and
            // the page 1 select; their order and the other lines are not compared.
            CollectionAssert.IsSubsetOf(new[] { "w 30 7f 14", "w 30 00 01" }, Script(sw));
        }

        private static string[] Script(StringWriter sw)
        {
            // Splits on Environment.NewLine and drops blank lines and lines starting with #, so
            // text passed as a comment to WriteWord stays out of the comparison.
            return sw.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Where(l => !l.StartsWith("#")).ToArray();
        }

        [Test]
        public void CfgWriterWritesWordsWithPageSelectsAndContinuations()
        {
            CfgWriter cw = new CfgWriter();
            StringWriter sw = new StringWriter();
            cw.WriteWord(sw, DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef, 0, 0x123456, "first");
            cw.WriteWord(sw, DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef, 1, 0x7FFFFF, null);
            cw.WriteWord(sw, DeviceType.AIC3254, AICMemorySelect.miniDSP_A_Coef, 30, 1, null);
            // 0x123456 is written high byte first with a trailing 00, as 12 34 56 00. The first
            // byte is a "w" to register 8 after a register-0 write selects page 8, and the other
            // bytes are ">" continuations. Word 1 follows with no new select, while address 30
            // starts page 9 at register 8 again.
            Assert.AreEqual(new[] {
                "w 30 00 08", "w 30 08 12", "> 34", "> 56", "> 00", "> 7f", "> ff", "> ff", "> 00",
                "w 30 00 09", "w 30 08 00", "> 00", "> 01", "> 00" }, Script(sw));
            // The comment text is written into the script on a # line.
            StringAssert.Contains("#    first", sw.ToString());
        }

        [Test]
        public void CfgWriterSelectsBookOnTypeC()
        {
            CfgWriter cw = new CfgWriter();
            StringWriter sw = new StringWriter();
            cw.WriteWord(sw, DeviceType.AIC3262B, AICMemorySelect.miniDSP_A_Coef, 2048, 0x010203, null);
            cw.WriteByte(sw, DeviceType.AIC3262B, 0, 1, 0x10, 0xAA, "reg");
            // A book select takes three writes: page 0, the book into register 0x7f (0x14 = 20
            // here), then the page. The byte write to book 0, page 1 repeats that sequence before
            // writing 0xaa to register 0x10.
            Assert.AreEqual(new[] {
                "w 30 00 00", "w 30 7f 14", "w 30 00 01", "w 30 08 01", "> 02", "> 03", "> 00",
                "w 30 00 00", "w 30 7f 00", "w 30 00 01", "w 30 10 aa" }, Script(sw));
        }
    }
}
