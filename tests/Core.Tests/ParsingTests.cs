/*
 * Checks SDS_NumUtils parsing of decimal, 0x hex and b-suffix binary text, together with its bit
 * extraction and version comparison. It also covers the I2C address file reader and the default
 * and column sorts of I2COverviewBindingListView. The last two classes inherit fixtures from the
 * code under test, so NUnit runs the tests that those fixtures define.
 */
using System;
using System.IO;
using System.Linq;
using CalteZa.Common;
using NUnit.Framework;

namespace Core.Tests
{
    public class ParsingTests
    {
        /// <summary>
        /// 0xFFFFFFFF wraps to -1 in an int. A trailing b or B marks binary, a leading space is
        /// accepted, and a failed parse leaves 0 in the out value.
        /// </summary>
        [TestCase("42", true, 42)]
        [TestCase("-7", true, -7)]
        [TestCase("0x1B", true, 27)]
        [TestCase("0X1b", true, 27)]
        [TestCase("0xFFFFFFFF", true, -1)]
        [TestCase("101b", true, 5)]
        [TestCase(" 1100B", true, 12)]
        [TestCase("102b", false, 0)]
        [TestCase("12a", false, 0)]
        public void IntHexOrBinaryText(string text, bool ok, int value)
        {
            int result;
            Assert.AreEqual(ok, SDS_NumUtils.TryParseIntOrHexOrBinary(text, out result));
            Assert.AreEqual(value, result);
        }

        [Test]
        public void NumberHelpers()
        {
            long big;
            // The long overload accepts hex wider than 32 bits.
            Assert.IsTrue(SDS_NumUtils.TryParseIntOrHex(" 0x100000000", out big));
            Assert.AreEqual(0x100000000L, big);
            Assert.AreEqual(16, SDS_NumUtils.ParseIntOrHex32("0x10"));
            short word;
            Assert.IsTrue(SDS_NumUtils.TryParseIntOrHex("0X1F", out word));
            Assert.AreEqual(31, word);
            Assert.IsTrue(SDS_NumUtils.TryParseHex("0XFF", out big));
            Assert.AreEqual(255, big);
            Assert.Throws<FormatException>(() => SDS_NumUtils.ParseIntOrHex32("zz"));
            // 0xABCD shifted right by 4 gives 0xABC, and its low 8 bits are 0xBC. A full 32-bit
            // field works, but a field from bit 28 with 8 bits runs past bit 31 and throws.
            Assert.AreEqual(0xBCu, SDS_NumUtils.BitExtract(0xABCD, 4, 8));
            Assert.AreEqual(0xFFFFFFFFu, SDS_NumUtils.BitExtract(0xFFFFFFFF, 0, 32));
            Assert.Throws<ArgumentException>(() => SDS_NumUtils.BitExtract(1, 28, 8));
            // The parts compare as numbers, so 10 beats 9. The -2 for "1.2" against a four-part
            // version shows that the result is not limited to -1, 0 and 1.
            Assert.AreEqual(1, SDS_NumUtils.CompareVersionStrings("1.2.10.0", "1.2.9.9"));
            Assert.AreEqual(-2, SDS_NumUtils.CompareVersionStrings("1.2", "1.2.9.9"));
        }

        [Test]
        public void AddressFileFillsTable()
        {
            string text = "# I2C addresses\n12 0x0C 5\n0x20 7\n33 9\n13 0x0D 6\n14 0x0F 8\n";
            I2CAddressTable table = new I2CAddressFileReader(new StringReader(text)).GetI2CAddressTable();
            // The # line is skipped. The last line names 14 and 0x0F, which disagree, and neither
            // entry takes its 8; entries that are not set read 4.
            Assert.AreEqual(new[] { 5, 7, 9, 6, 4, 4 }, new[] { table[12], table[0x20], table[33], table[13], table[14], table[15] });
            // Index 300 makes the constructor itself throw a plain Exception, which is the exact
            // type Assert.Throws requires.
            Assert.Throws<Exception>(() => new I2CAddressFileReader(new StringReader("300 5")));
        }
    }

    public class I2COverviewTests
    {
        private static I2CRow Row(string processor, string address)
        {
            return new I2CRow { Processor = processor, I2CAddress = address, CoefBlockStart = address };
        }

        [Test]
        public void DefaultSortComparesNumbersAsIntegers()
        {
            I2COverviewBindingListView<I2CRow> rows = new I2COverviewBindingListView<I2CRow> { Row("DAC", "0x10"), Row("ADC", "9"), Row("DAC", "0x2"), Row("ADC", "") };
            rows.ApplyDefaultSort(CalteZa.Common.Enums.TargetType.AIC3x);
            // For AIC3x, addresses sort by integer value whether written in hex or decimal, with
            // the empty address first: "", 2, 9, 16.
            Assert.AreEqual(new[] { "", "0x2", "9", "0x10" }, rows.Select(r => r.I2CAddress).ToArray());
            rows.ApplyDefaultSort(CalteZa.Common.Enums.TargetType.AIC3xxx);
            // For AIC3xxx, the rows fall into processor order first, ADC before DAC, and then by
            // address: ADC "", ADC 9, DAC 2, DAC 16.
            Assert.AreEqual(new[] { "", "9", "0x2", "0x10" }, rows.Select(r => r.I2CAddress).ToArray());
            ((System.ComponentModel.IBindingList)rows).ApplySort(System.ComponentModel.TypeDescriptor.GetProperties(typeof(I2CRow))["I2CAddress"], System.ComponentModel.ListSortDirection.Descending);
            // The descending column sort through IBindingList also compares numerically (16, 9, 2,
            // empty) and ignores the processor.
            Assert.AreEqual(new[] { "0x10", "9", "0x2", "" }, rows.Select(r => r.I2CAddress).ToArray());
        }
    }

    /// <summary>The code's own fixture of the command-line switches (014 Arguments.cs).</summary>
    public class ArgumentsTests : Arguments.ArgumentsTestFixture
    {
    }

    /// <summary>The code's own fixture of the firmware image picker (033 USBFirmwarePicker.cs).</summary>
    public class USBFirmwarePickerTests : USBFirmwarePicker.USBFirmwarePickerTestFixture
    {
    }
}
