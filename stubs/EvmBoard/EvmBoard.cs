// Stand-in for the evaluation board (USB adapters and the devices on their I2C bus). It keeps a
// register memory per slave address (8-bit address, as the plug-ins give it), with the book and
// page registers as the code drives them, so what the code writes can be read back. The driver stand-ins UsbDriverWrapper (TUSB1020B adapters) and UsbHid
// (the HID adapter behind PMBus_Transport) read and write it; tests set it up and look into it.
using System.Collections.Generic;

namespace StandIns
{
    public static class EvmBoard
    {
        /// <summary>Number of TUSB1020B adapters plugged in (UsbDriverWrapper index 0..Adapters-1).</summary>
        public static int Adapters;
        /// <summary>Whether the HID adapter (PMBus_Transport) is plugged in.</summary>
        public static bool HidAttached;
        /// <summary>Board type string of each adapter, by index; SetBoardType changes it.</summary>
        public static List<string> BoardTypes = new List<string>();
        /// <summary>8-bit slave addresses that do not acknowledge (no device there).</summary>
        public static HashSet<byte> Absent = new HashSet<byte>();

        public static long SamplingRate;
        public static long FirmwareVersion;
        public static int UserId;
        public static byte Gpio;
        public static bool TcpEnabled, SpiEnabled;
        public static string TargetIP;
        public static ushort TargetPort;

        class Device
        {
            public int Book, Page;
            public Dictionary<int, byte[]> Pages = new Dictionary<int, byte[]>();
            public Dictionary<int, byte[]> Writes = new Dictionary<int, byte[]>();
            public byte[] Eeprom = new byte[0x10000];

            public byte[] Memory(int book, int page)
            {
                byte[] mem;
                if (!Pages.TryGetValue(book << 8 | page, out mem))
                {
                    mem = new byte[256];
                    Pages[book << 8 | page] = mem;
                }
                return mem;
            }

            public int Key(int reg)
            {
                return Book << 16 | Page << 8 | (reg & 0xFF);
            }
        }

        static Dictionary<byte, Device> devices = new Dictionary<byte, Device>();

        static EvmBoard()
        {
            Reset();
        }

        /// <summary>
        /// Power-on state: one TUSB1020B adapter and the HID adapter plugged in, every slave
        /// address answering, all memories zero, book 0 / page 0.
        /// </summary>
        public static void Reset()
        {
            lock (devices)
            {
                devices.Clear();
                Adapters = 1;
                HidAttached = true;
                BoardTypes = new List<string>();
                Absent = new HashSet<byte>();
                SamplingRate = 48000;
                FirmwareVersion = 0x0100;
                UserId = 0;
                Gpio = 0;
                TcpEnabled = SpiEnabled = false;
                TargetIP = "";
                TargetPort = 0;
            }
        }

        /// <summary>Board type of an adapter; "EVM" + index until SetBoardType changes it.</summary>
        public static string GetBoardType(int adapter)
        {
            while (BoardTypes.Count <= adapter)
            {
                BoardTypes.Add("EVM" + BoardTypes.Count);
            }
            return BoardTypes[adapter];
        }

        public static void SetBoardType(int adapter, string boardType)
        {
            GetBoardType(adapter);
            BoardTypes[adapter] = boardType;
        }

        static Device Slave(byte slave)
        {
            if (Absent.Contains(slave))
            {
                return null;
            }
            Device dev;
            if (!devices.TryGetValue(slave, out dev))
            {
                dev = new Device();
                devices[slave] = dev;
            }
            return dev;
        }

        /// <summary>
        /// A register write. The register address increments per byte; a write starting at register 0
        /// selects the page, one at register 0x7F of page 0 the book (a longer write passing them
        /// fills a subaddress register, below); at 0x98-0x9E (the devices that need it) bit 7 of the
        /// register address is the increment flag. Register 1 of a page other than 0 swaps the
        /// adaptive coefficient buffers as a miniDSP does. The bytes of the write are also kept
        /// whole under its first register, as a subaddress register of the TAS devices holds them.
        /// Returns false when no device acknowledges.
        /// </summary>
        public static bool Write(byte slave, int reg, byte[] data, int offset, int count)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                if (dev == null)
                {
                    return false;
                }
                if (slave >= 0x98 && slave <= 0x9E)
                {
                    reg &= 0x7F;
                }
                byte[] whole = new byte[count];
                System.Array.Copy(data, offset, whole, 0, count);
                dev.Writes[dev.Key(reg)] = whole;
                for (int i = 0; i < count; i++, reg++)
                {
                    byte value = data[offset + i];
                    if (i == 0 && (reg & 0xFF) == 0)
                    {
                        dev.Page = value;
                    }
                    else if (i == 0 && (reg & 0xFF) == 0x7F && dev.Page == 0)
                    {
                        dev.Book = value;
                    }
                    else if ((reg & 0xFF) == 1 && dev.Page != 0 && (value & 0x05) == 0x05)
                    {
                        // Adaptive coefficient control (register 1 of a coefficient page): the
                        // switch bit 0, written with adaptive mode (bit 2) on, swaps the buffers:
                        // bit 1 (buffer in use) toggles and bit 0 clears itself.
                        value = (byte)((value ^ 0x02) & ~0x01);
                    }
                    dev.Memory(dev.Book, dev.Page)[reg & 0xFF] = value;
                }
                return true;
            }
        }

        /// <summary>
        /// A register read at the current book and page; register 0 reads the page. A read of
        /// several bytes from a register last written with several bytes gets that write whole
        /// (a subaddress register); otherwise the bytes of the following registers.
        /// </summary>
        public static bool Read(byte slave, int reg, byte[] data, int offset, int count)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                if (dev == null)
                {
                    return false;
                }
                if (slave >= 0x98 && slave <= 0x9E)
                {
                    reg &= 0x7F;
                }
                byte[] whole;
                if (count > 1 && dev.Writes.TryGetValue(dev.Key(reg), out whole) && whole.Length > 1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        data[offset + i] = (i < whole.Length) ? whole[i] : (byte)0;
                    }
                    return true;
                }
                for (int i = 0; i < count; i++, reg++)
                {
                    data[offset + i] = ((reg & 0xFF) == 0) ? (byte)dev.Page : dev.Memory(dev.Book, dev.Page)[reg & 0xFF];
                }
                return true;
            }
        }

        /// <summary>EEPROM behind a slave address, 16-bit addressed.</summary>
        public static bool WriteEeprom(byte slave, int address, byte[] data, int offset, int count)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                if (dev == null)
                {
                    return false;
                }
                for (int i = 0; i < count; i++)
                {
                    dev.Eeprom[(address + i) & 0xFFFF] = data[offset + i];
                }
                return true;
            }
        }

        public static bool ReadEeprom(byte slave, int address, byte[] data, int offset, int count)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                if (dev == null)
                {
                    return false;
                }
                for (int i = 0; i < count; i++)
                {
                    data[offset + i] = dev.Eeprom[(address + i) & 0xFFFF];
                }
                return true;
            }
        }

        /// <summary>A register of a slave at a given book and page, for a test to look at.</summary>
        public static byte Register(byte slave, int book, int page, int reg)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                return (reg == 0) ? (byte)dev.Page : dev.Memory(book, page)[reg];
            }
        }

        /// <summary>The bytes of the last write to a register at the current book and page (empty if none).</summary>
        public static byte[] Subaddress(byte slave, byte subaddress)
        {
            lock (devices)
            {
                Device dev = Slave(slave);
                byte[] value;
                return dev.Writes.TryGetValue(dev.Key(subaddress), out value) ? (byte[])value.Clone() : new byte[0];
            }
        }

        /// <summary>Current book and page of a slave.</summary>
        public static int Book(byte slave) { lock (devices) { return Slave(slave).Book; } }
        public static int Page(byte slave) { lock (devices) { return Slave(slave).Page; } }
    }
}
