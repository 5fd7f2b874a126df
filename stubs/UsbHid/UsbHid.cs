// Stand-in for the USB HID layer of the TUSB3210 HID adapter that PMBus_Transport (040) and
// UsbEventHandler call: UsbHid (the HID device), Globals (its shared receive state) and Win32
// (the device-change message). Only the members those files call. WriteReport hands a report to
// the adapter; the adapter answers at once, as the HID read callback would: the response frame
// goes to Globals.rxBuffer and Globals.dataRxDone is set. The adapter works on the I2C bus of
// StandIns.EvmBoard (registers for 0x14/0x15, 16-bit addressed EEPROM for 0x34/0x35).
using System;
using System.Diagnostics;
using System.Windows.Forms;
using StandIns;

namespace CalteZa.Common
{
    public static class Globals
    {
        /// <summary>The last response frame of the adapter.</summary>
        public static byte[] rxBuffer = new byte[64 + 1];
        /// <summary>Set when a response frame has arrived in rxBuffer.</summary>
        public static volatile bool dataRxDone;
        public static bool WriteOkay;
    }

    public static class Win32
    {
        public const int WM_DEVICECHANGE = 0x0219;
    }

    public class UsbHid
    {
        const byte Success = 0, GeneralFailure = 1, UnsupportedFeature = 8;

        bool attached;

        public UsbHid()
        {
            attached = EvmBoard.HidAttached;
        }

        public bool deviceIsAttached()
        {
            return attached = EvmBoard.HidAttached;
        }

        /// <summary>Device arrival or removal: the attachment is looked at again.</summary>
        public void OnDeviceChange(Message m)
        {
            deviceIsAttached();
        }

        public static void HandleException(string moduleName, Exception e)
        {
            Trace.WriteLine(string.Format("{0}: {1}", moduleName, e.Message));
        }

        /// <summary>
        /// Sends one report (command code in byte 0) to the adapter. False when the adapter is not
        /// plugged in; otherwise the response is in Globals.rxBuffer.
        /// </summary>
        public bool WriteReport(byte[] report)
        {
            if (!deviceIsAttached())
            {
                return false;
            }
            byte[] rx = new byte[64 + 1];
            byte slave = report[1];
            rx[0] = (byte)(report[0] | 0x80);
            switch (report[0])
            {
                case 0x14: // i2cWrite: address, subaddress, count, data
                    rx[1] = EvmBoard.Write(slave, report[2], report, 4, report[3]) ? Success : GeneralFailure;
                    break;
                case 0x15: // i2cRead: address, subaddress, read address, count
                    rx[1] = EvmBoard.Read(slave, report[2], rx, 2, report[4]) ? Success : GeneralFailure;
                    break;
                case 0x34: // i2cEEPROMWrite: address, address MSB, LSB, count, data
                    rx[1] = EvmBoard.WriteEeprom(slave, report[2] << 8 | report[3], report, 5, report[4]) ? Success : GeneralFailure;
                    break;
                case 0x35: // i2cEEPROMRead: address, address MSB, LSB, read address, count
                    rx[1] = EvmBoard.ReadEeprom(slave, report[2] << 8 | report[3], rx, 2, report[5]) ? Success : GeneralFailure;
                    break;
                case 0x16: // gpioReadWrite: 0 sets the lines to byte 2, 1 reads them
                    if (report[1] == 0)
                    {
                        EvmBoard.Gpio = report[2];
                    }
                    rx[1] = Success;
                    rx[2] = EvmBoard.Gpio;
                    break;
                default:
                    rx[1] = UnsupportedFeature;
                    break;
            }
            Array.Copy(rx, Globals.rxBuffer, rx.Length);
            Globals.dataRxDone = true;
            return true;
        }
    }
}
