/*
 * Works out which USB firmware image file fits a device type and a sample rate, and records that
 * file's path together with the rate value it runs at. The four public entry points take the rate
 * as a display string, an enum, an enum name, or a firmware version number plus a rate. Each of
 * them ends in GetFirmware, which builds the path under the executable's UsbFirmware\image folder
 * and sets the StrPath and FlowRate state. Callers read those two properties after a call returns
 * true, and each later call replaces them. A nested NUnit fixture exercises every entry point and
 * every rate.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CalteZa.Utilities;


namespace CalteZa.Common
{
    /// <summary>
    /// Holds the result of the last firmware lookup. Make one call, then read FlowRate and StrPath
    /// before making another.
    /// </summary>
    public class USBFirmwarePicker
    {
        /// <summary>
        /// Rate value of the image last chosen, taken from SampleRateSupport.GetRateValue. It stays
        /// 0 until a lookup succeeds, and a failed lookup leaves the previous value in place.
        /// </summary>
        private int flowRate;
        /// <summary>
        /// Full path of the image last chosen. A failed GetFirmware still overwrites this with the
        /// bare image directory, so read it only after a true result.
        /// </summary>
        private string strPath = "";

        /// <summary>
        /// Display strings accepted by GetFirmwarefromStringRate. Matching is exact and
        /// case-sensitive, so "8KHZ" or "44.1 kHz" is rejected.
        /// </summary>
        private const string SAMPLE_8KHZ     = "8kHz";
        private const string SAMPLE_11KHZ    = "11kHz";
        private const string SAMPLE_16KHZ    = "16kHz";
        private const string SAMPLE_22KHZ    = "22kHz";
        private const string SAMPLE_24KHZ    = "24kHz";
        private const string SAMPLE_32KHZ    = "32kHz";
        private const string SAMPLE_44_1KHZ  =  "44.1kHz";
        private const string SAMPLE_48KHZ    =  "48kHz";
        private const string SAMPLE_88_2KHZ  =  "88.2kHz";
        private const string SAMPLE_96KHZ    =  "96kHz";
        private const string SAMPLE_176_4KHZ =  "176.4kHz";
        private const string SAMPLE_192KHZ   =  "192kHz";
        

        public USBFirmwarePicker()
        {
        }

        /// <summary>
        /// Valid only after a successful lookup. Rates above 48 kHz report the 48 kHz value here,
        /// not the rate that was asked for.
        /// </summary>
        public int FlowRate
        {
            get { return flowRate; }
        }

        /// <summary>
        /// Read this straight after a call that returned true. The lookup does not check that the
        /// file exists; only the ignored CheckFile tests do.
        /// </summary>
        public string StrPath
        {
            get { return strPath; }
        }

        /// <summary>
        /// Turns a display string into a SampleRate, then calls GetFirmware. An unknown string, an
        /// empty one or null reaches the default case and returns false without touching FlowRate
        /// or StrPath. For example, AIC3254 with "44.1kHz" and useLatest false selects
        /// USB-miniEVM0204_441KHZ.BIN.
        /// </summary>
        public bool GetFirmwarefromStringRate(Enums.DeviceType processor, string rate, bool useLatest)
        {
            bool ret = true;
            // The Rate44 start value only satisfies definite assignment. It is never passed on,
            // because any unmatched string sets ret to false first.
            SampleRateSupport.SampleRate _rate = SampleRateSupport.SampleRate.Rate44;

            switch (rate)
            {
                case SAMPLE_8KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate8;
                    break;
                case SAMPLE_11KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate11;
                    break;
                case SAMPLE_16KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate16;
                    break;
                case SAMPLE_22KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate22;
                    break;
                case SAMPLE_24KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate24;
                    break;
                case SAMPLE_32KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate32;
                    break;
                case SAMPLE_44_1KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate44;
                    break;
                case SAMPLE_48KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate48;
                    break;
                case SAMPLE_88_2KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate88;
                    break;
                case SAMPLE_96KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate96;
                    break;
                case SAMPLE_176_4KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate176;
                    break;
                case SAMPLE_192KHZ:
                    _rate = SampleRateSupport.SampleRate.Rate192;
                    break;
                default:
                    ret = false;
                    break;
            }

            // GetFirmware runs only for a recognised string, so a rejected string leaves the
            // previous lookup state unchanged.
            if (ret)
            {
                ret = GetFirmware(processor, _rate, useLatest);
            }
            return ret;
        }

        /// <summary>
        /// Pass-through for callers that already hold the enum. A rate that GetFirmware has no case
        /// for, such as RateAll in the tests, returns false.
        /// </summary>
        public bool GetFirmwarefromRate(Enums.DeviceType processor, SampleRateSupport.SampleRate rate, bool useLatest)
        {
            bool ret = GetFirmware(processor, rate, useLatest);

            return ret;
        }

        /// <summary>
        /// Picks the device from a firmware version number instead of a device type; the mapping is
        /// in GetFirmwarewVersionwithVersion.
        /// </summary>
        public bool GetFirmwarefromRateandVersion(long fwver, SampleRateSupport.SampleRate rate, bool useLatest)
        {
            bool ret = GetFirmwarewVersionwithVersion(fwver, rate, useLatest);

            return ret;
        }

        /// <summary>
        /// The string is converted by SampleRateSupport.GetRateFromString, so it uses that method's
        /// names (the tests pass "Rate8") rather than the display strings above. Whatever that
        /// method returns for an unknown name decides this result.
        /// </summary>
        public bool GetFirmwarefromRateName(Enums.DeviceType processor, string rate, bool useLatest)
        {
            SampleRateSupport.SampleRate _rate = SampleRateSupport.GetRateFromString(rate);

            bool ret = GetFirmware(processor, _rate, useLatest);

            return ret;
        }
 
        /// <summary>
        /// Maps a firmware version number to a device type and then calls GetFirmware.
        /// </summary>
        bool GetFirmwarewVersionwithVersion(long fwver, SampleRateSupport.SampleRate rate, bool useLatest)
        {
            bool bRet = false;
            Enums.DeviceType processorid = Enums.DeviceType.AIC3254;

            // Only 0x0221 and 0x0353 select PCM51XX. Every other number, including 0, falls back
            // to AIC3254, so this step never fails by itself.
            switch (fwver)
			{
                case 0x0221:
                case 0x0353:
                    processorid = Enums.DeviceType.PCM51XX;
					break;
				default:
					processorid = Enums.DeviceType.AIC3254;
					break;
            }

            bRet = GetFirmware(processorid, rate, useLatest);

            return bRet;
        }

        /// <summary>
        /// Core lookup behind every entry point. It picks a file-name prefix for the device, builds
        /// the image directory, then picks the file suffix and FlowRate from the rate. It returns
        /// false only when the rate has no case. It returns true without checking that the file is
        /// on disk.
        /// </summary>
        bool GetFirmware(Enums.DeviceType processor, SampleRateSupport.SampleRate rate, bool useLatest)
        {
            string strProcessor = "";
            bool bRet = true;
            string strFileName = "";

            // PCM51XX always uses "0353", whatever useLatest says. Every other device type uses
            // "303" when useLatest is true and "0204" otherwise.
            switch (processor)
            {
                case Enums.DeviceType.PCM51XX:
                    strProcessor = "0353";
                    break;
                default:
                    strProcessor = useLatest? "303": "0204";
                    break;
            }

            // The path is resolved from the directory of the executable that started the process,
            // not from the current directory. Under a test runner, the images have to sit beside
            // that runner.
            strPath = Application.ExecutablePath;
            strPath = Path.GetDirectoryName(strPath);
            strPath = Path.Combine(strPath, "UsbFirmware");
            strPath = Path.Combine(strPath, "image");

            // Each case joins the prefix with a rate suffix. The 11, 22 and 44 kHz suffixes are
            // written as 11025KHZ, 2205KHZ and 441KHZ, so check the real file names before
            // changing any suffix.
            switch (rate)
            {
                case SampleRateSupport.SampleRate.Rate8:
                    strFileName = "USB-miniEVM" + strProcessor + "_8KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate8);
                    break;
                case SampleRateSupport.SampleRate.Rate11:
                    strFileName = "USB-miniEVM" + strProcessor + "_11025KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate11);
                    break;
                case SampleRateSupport.SampleRate.Rate16:
                    strFileName = "USB-miniEVM" + strProcessor + "_16KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate16);
                    break;
                case SampleRateSupport.SampleRate.Rate22:
                    strFileName = "USB-miniEVM" + strProcessor + "_2205KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate22);
                    break;
                case SampleRateSupport.SampleRate.Rate24:
                    strFileName = "USB-miniEVM" + strProcessor + "_24KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate24);
                    break;
                case SampleRateSupport.SampleRate.Rate32:
                    strFileName = "USB-miniEVM" + strProcessor + "_32KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate32);
                    break;
                case SampleRateSupport.SampleRate.Rate44:
                    strFileName = "USB-miniEVM" + strProcessor + "_441KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate44);
                    break;
                // All rates from 48 kHz upward share the 48 kHz image, and FlowRate reports the 48
                // kHz value. For example, PCM51XX at Rate96 gives USB-miniEVM0353_48KHZ.BIN.
                case SampleRateSupport.SampleRate.Rate48:
                case SampleRateSupport.SampleRate.Rate88:
                case SampleRateSupport.SampleRate.Rate96:
                case SampleRateSupport.SampleRate.Rate176:
                case SampleRateSupport.SampleRate.Rate192:
                    strFileName = "USB-miniEVM" + strProcessor + "_48KHZ.BIN";
                    strPath = Path.Combine(strPath, strFileName);
                    flowRate = SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate48);
                    break;
                // Any other enum value, for example RateAll, fails here. By this point strPath
                // already holds the image directory.
                default:
                    bRet = false;
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// NUnit fixture covering the public entry points. Most tests check only the true/false
        /// result, not the path that was built.
        /// </summary>
        [NUnit.Framework.TestFixture]
        public class USBFirmwarePickerTestFixture
        {

            /// <summary>
            /// Recreated by Setup before each test, so state left in StrPath or FlowRate never
            /// carries over from one test to the next.
            /// </summary>
            public USBFirmwarePicker picker = null;

            [NUnit.Framework.SetUp]
            public void Setup()
            {
                picker = new USBFirmwarePicker();
            }

            [NUnit.Framework.Test]
            public void StringRate()
            {
                // "unk" is not one of the display strings, so the call fails before GetFirmware
                // runs.
                NUnit.Framework.Assert.IsFalse(picker.GetFirmwarefromStringRate(Enums.DeviceType.AIC3254, "unk", false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromStringRate(Enums.DeviceType.AIC3254, "8kHz", false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromStringRate(Enums.DeviceType.PCM51XX, "8kHz", false));
            }

            [NUnit.Framework.Test]
            public void EnumRate()
            {
                // RateAll has no case in GetFirmware, which is how the default branch returning
                // false gets exercised.
                NUnit.Framework.Assert.IsFalse(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.RateAll, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate8, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate8, false));
            }

            [NUnit.Framework.Test]
            public void NameRate()
            {
                // Enum member names go through GetRateFromString, unlike the display strings in
                // StringRate.
                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRateName(Enums.DeviceType.AIC3254, "Rate8", false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRateName(Enums.DeviceType.PCM51XX, "Rate8", false));
            }

            [NUnit.Framework.Test]
            public void CheckRate_Std()
            {
                // Every rate must succeed for the default device. Rates from 48 kHz upward pass
                // because they map to the 48 kHz image.
                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate8, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate11, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate16, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate22, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate24, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate32, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate44, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate48, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate88, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate96, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate176, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate192, false));
            }

            [NUnit.Framework.Test]
            public void CheckRate_PCM51XX()
            {
                // Outside a V4QP build the test returns early and counts as passed without
                // checking anything.
                if (BuildConfig.Product != BuildConfig.ProductType.V4QP)
                    return;

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate8, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate11, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate16, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate22, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate24, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate32, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate44, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate48, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate88, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate96, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate176, false));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate192, false));
            }

            /// <summary>
            /// Ignored because it needs the image files on disk. It checks that each path built for
            /// AIC3254 names an existing file.
            /// </summary>
            [NUnit.Framework.Ignore("Needs the firmware image files beside the test program")]
            [NUnit.Framework.Test]
            public void CheckFile_Std()
            {
                // Runs its checks only in a V2EVM build; any other product returns at once.
                if (BuildConfig.Product != BuildConfig.ProductType.V2EVM)
                    return;

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate8, false));
                // StrPath is read right after each call because the next call overwrites it.
                String path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate11, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate16, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate22, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate24, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate32, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate44, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate48, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate88, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate96, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate176, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.AIC3254, SampleRateSupport.SampleRate.Rate192, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));
            }

            [NUnit.Framework.Ignore("Needs the firmware image files beside the test program")]
            [NUnit.Framework.Test]
            public void CheckFile_PCM51XX()
            {
                // Runs its checks only in a V4QP build, matching CheckRate_PCM51XX.
                if (BuildConfig.Product != BuildConfig.ProductType.V4QP)
                    return;

                // Every path here starts with the 0353 prefix, and rates from 48 kHz up resolve to
                // the same 48 kHz file.
                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate8, false));
                String path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate11, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate16, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate22, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate24, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate32, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate44, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate48, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate88, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate96, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate176, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));

                NUnit.Framework.Assert.IsTrue(picker.GetFirmwarefromRate(Enums.DeviceType.PCM51XX, SampleRateSupport.SampleRate.Rate192, false));
                path = picker.StrPath;
                NUnit.Framework.Assert.IsTrue(File.Exists(path));
            }
        }
    }
}
