/*
 * Checks the lookups in Enums and SampleRateSupport. These cover device, family and board names to
 * values and back, default I2C addresses, and sample-rate descriptions, hertz and strings.
 */
using System;
using System.Linq;
using CalteZa.Common;
using NUnit.Framework;
using static CalteZa.Common.Enums;
using static CalteZa.Common.SampleRateSupport;

namespace Core.Tests
{
    public class EnumsTests
    {
        [TestCase("aic3262", DeviceType.AIC3262D, "AIC3262D")]
        [TestCase("PCM5142", DeviceType.PCM51XX, "PCM51XX")]
        [TestCase("PCM3070", DeviceType.AIC3254, "AIC3254")]
        [TestCase("none", DeviceType.None, "NONE")]
        public void DeviceNames(string text, DeviceType device, string name)
        {
            // Lookup ignores case and folds some parts into another type: PCM5142 becomes PCM51XX
            // and PCM3070 becomes AIC3254. The name read back is the type's name, not the input.
            Assert.AreEqual(device, DeviceTypeFromString(text));
            Assert.AreEqual(name, DeviceTypeToString(device));
        }

        [Test]
        public void UnknownDeviceNameThrows()
        {
            // An unknown device name throws rather than falling back to None.
            Assert.Throws<ArgumentException>(() => DeviceTypeFromString("TAS9999"));
        }

        // Every family's devices map back to the family, read back by name, and have a board.
        [TestCase(TargetType.AIC3xxx, "AIC3xxx", USBType.AIC_TUSB1020B)]
        [TestCase(TargetType.TAS570x, "TAS570x", USBType.TAS_TUSB3210)]
        [TestCase(TargetType.uDSP, "uDSP", USBType.None)]
        public void FamiliesAndBoards(TargetType target, string name, USBType usb)
        {
            // Upper-casing the name shows that the family lookup ignores case.
            Assert.AreEqual(target, TargetTypeFromString(name.ToUpper()));
            Assert.AreEqual(name, TargetTypeToString(target));
            foreach (DeviceType d in GetDeviceTypes(target))
            {
                Assert.AreEqual(target, GetTargetType(d), d.ToString());
                Assert.AreEqual(d, DeviceTypeFromString(DeviceTypeToString(d)));
                // One board type serves a whole family, and uDSP devices have none.
                Assert.AreEqual(usb, GetUSBType(d), d.ToString());
            }
        }

        [Test]
        public void BoardNamesAndDefaults()
        {
            Assert.AreEqual("TAS_TUSB1020B", USBTypeToString(GetUSBType(DeviceType.TAS5754)));
            // TAS3210 and HydraBoard read back under the names of other board types. The text
            // "serial" maps to None instead of throwing.
            Assert.AreEqual("TAS_TUSB3210", USBTypeToString(USBType.TAS3210));
            Assert.AreEqual("AIC_TUSB1020B", USBTypeToString(USBType.HydraBoard));
            Assert.AreEqual(USBType.AIC_TUSB1020B, USBTypeFromString("aic_tusb1020b"));
            Assert.AreEqual(USBType.None, USBTypeFromString("serial"));
            Assert.AreEqual(new byte[] { 0x30, 0x68, 0x98, 0xFF }, new[] { DeviceType.AIC3254, DeviceType.TAS5754, DeviceType.PCM51XX, DeviceType.uDSP01 }.Select(GetDefaultI2CSlaveAddress).ToArray());
            // The TAS3152 default address needs the increment bit; 0x99 does not.
            Assert.IsTrue(TargetNeedsIncrementBit(GetDefaultI2CSlaveAddress(DeviceType.TAS3152)));
            Assert.IsFalse(TargetNeedsIncrementBit(0x99));
        }

        [TestCase(SampleRate.Rate8, "8kHz", 8000)]
        [TestCase(SampleRate.Rate44, "44.1kHz", 44100)]
        [TestCase(SampleRate.Rate48, "48kHz", 48000)]
        [TestCase(SampleRate.Rate176, "176.4kHz", 176400)]
        public void SampleRateNames(SampleRate rate, string description, int hertz)
        {
            Assert.AreEqual(description, SampleRateSupport.GetEnumDescription(rate));
            // Both classes' GetEnumDescription give the same description.
            Assert.AreEqual(description, Enums.GetEnumDescription(rate));
            Assert.AreEqual(hertz, GetRateValue(rate));
            Assert.AreEqual(rate, GetRateFromLong(hertz));
            // Round trips through hertz and through the rate's string form both end at the same
            // enum value.
            Assert.AreEqual(rate, GetRateFromString(GetStringFromRate(rate)));
        }

        [Test]
        public void RateAllHasNoValue()
        {
            Assert.AreEqual("RateAll", SampleRateSupport.GetEnumDescription(SampleRate.RateAll));
            // RateAll has a description but no hertz value, and the text rate8 is not parsed to a
            // rate. Both throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => GetRateValue(SampleRate.RateAll));
            Assert.Throws<NotImplementedException>(() => GetRateFromString("rate8"));
        }
    }
}
