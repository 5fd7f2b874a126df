/*
 * Reads and writes TAS device memory over I2C using two registers. The address register at
 * PeekPokeRegister first receives a four-byte selector: zero, the memory select, the address high
 * byte and the address low byte. Data is then read from or written to the register one above it.
 * Peek reads eight bytes, rearranges them according to the memory select, turns them into a
 * fixed-point integer and keeps its text in Result. Poke writes the selector and then the caller's
 * bytes. The size helpers report byte counts per memory select, and DeviceType changes the width
 * used for DspData.
 */
using System;

namespace CalteZa.Common
{
    #region Using declarations
    
    using System;
    using Common;

	
    #endregion

    /// <summary>
    /// Peek and poke access to device memory over I2C.
    /// </summary>	
    public class TASPeeker : IPeeker
    {
        #region Members
        /// <summary>
        /// Adapter used by every read and write; each Connect overload replaces it, and the I2C
        /// property can replace it too.
        /// </summary>
        private II2C i2c;
        /// <summary>
        /// Buffer filled by Peek through a ref argument, so Data and this field are the same array
        /// until a case swaps in a rearranged copy.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Reused by every SetupAddressRegister call; its contents are overwritten before each
        /// write.
        /// </summary>
        private byte[] addressRegister;
        /// <summary>
        /// Register that takes the address selector; data moves through the next register, so with
        /// 0x06 the data register is 0x07.
        /// </summary>
        private byte peekPokeRegister = 0x06;
        private DapLongFixed longFixed;
        private DapShortFixed shortFixed;
        /// <summary>
        /// Text of the last decoded Peek; the Adc and Dac selects leave it unchanged.
        /// </summary>
        private string result;
        /// <summary>
        /// Picks the adapter in Connect() and chooses between 32-bit and 48-bit handling of DspData
        /// in the size helpers and in ByteArrayToDspDataNumber.
        /// </summary>
        private Enums.DeviceType deviceType;
        private bool doSwap;
        private bool useDoSwapFlag;

        #endregion Members		
        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public TASPeeker()
        {
            // Gives Peek and Poke an adapter before any Connect call.
            i2c = ConfigFactory.GetII2C();
            this.Data = new byte[8];
            addressRegister = new byte[4];
        }

        #endregion // Constructor		
        #region Properties

        /// <summary>
        /// Device type used in software. It could be 
        /// TAS3XXX or TAS5XXX device.
        /// </summary>
        public Enums.DeviceType DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                deviceType = value;
            }
        }

        public byte PeekPokeRegister
        {
            get
            {
                return peekPokeRegister;
            }
	
            set
            {
                peekPokeRegister = value;
            }
        }

        /// <summary>
        /// Data value returned through a Peek. Data is in byte array which 
        /// has 8-bytes if return type is 32-bit, 4-bytes if return type is 
        /// 8-bit withn 28-bit mask, 8-bytes if return type is 28-bit with 
        /// 28-bit mask. Type casting should be used in realtime software to 
        /// read proper values from this array.
        /// </summary>
        public byte[] Data
        {
            set
            {
                data = value;
            }

            get
            {
                return data;
            }
        }

        public string Result
        {
            get
            {
                return result;
            }
            set 
            {
                result = value;
            }
            
        }

        /// <summary>
        /// I2C interface for device
        /// </summary>
        public II2C I2C
        {
            get
            {
                return i2c;
            }

            set
            {
                i2c = value;
            }
        }
        #endregion // Properties
        #region Methods
        /// <summary>
        /// Device connection method. Host interface is determined 
        /// by user as USBType. Device type is automatically found.
        /// </summary>		
        /// <returns>true if connected to target</returns>
        public bool Connect()
        {
                // DeviceType must be set before calling, because it selects which adapter is
                // created.
                i2c = ConfigFactory.GetII2C(deviceType);

            I2CStatus status = i2c.Connect();
            return (status == I2CStatus.Success);
        }

        public bool Connect(string boardFWID)
        {
            return false;
        }

        /// <summary>
        /// Device connection method. Host interface passed in 
        /// deviceString is used at connection.
        /// </summary>
        /// <param name="usb">USB type, TAS3103, FX2 or other</param>
        /// <param name="i2caddr">I2C address of the device</param>
        /// <param name="deviceString">Device string. Get from 
        /// DeviceConnected method available in IHWAdapter interface</param>
        /// <returns>true if connected to target</returns>
        public bool Connect(Enums.USBType usb, byte i2caddr, string deviceString)
        {
            // Replaces any adapter made earlier, including the one from the constructor.
            i2c = ConfigFactory.GetII2C(usb, i2caddr, deviceString);
            I2CStatus status = i2c.Connect();
            return (status == I2CStatus.Success);
        }

        public bool Peek(uint address, byte memorySelect)
        {
            // The selector must be written first; the following read returns data for the address
            // just selected.
            SetupAddressRegister(address, memorySelect);
            this.Data = new byte[8];
            
            // Reads eight bytes from the data register into the field directly.
            I2CStatus ret = i2c.Read((byte)(peekPokeRegister + 1), Data.Length, ref data);
            // On failure, Result keeps the text of the previous Peek.
            if (ret != I2CStatus.Success)
                return false;

            switch (memorySelect)
            {

                // Bytes 4..7 are copied in reverse into a zeroed buffer, and the conversion
                // reverses them again. On a little-endian host the net value is d4 | d5<<8 |
                // d6<<16 | d7<<24, so byte 4 is least significant here, unlike the coefficient
                // case. Data now exposes this rearranged buffer.
                case (byte)Enums.TASMemorySelect.DspMicroProg:

                    byte[] temp = new byte[8];

                    temp[4] = data[7];
                    temp[5] = data[6];
                    temp[6] = data[5];
                    temp[7] = data[4];

                    data = temp;

                    int micro_dsp = ByteArrayToDspMicroProgNumber(data);
                    
                    shortFixed = new DapShortFixed(micro_dsp);
                    result = shortFixed.ToString();

                    break;
                // Bytes 4..7 are read big-endian and sign-extended from 28 bits, so no
                // rearrangement is needed first.
                case (byte)Enums.TASMemorySelect.DspMiniDSPCoef:
                case (byte)Enums.TASMemorySelect.DspForegroundCoef:
                    int data_dsp = ByteArrayToDspCoefNumber(data);
                    
                    shortFixed = new DapShortFixed(data_dsp);
                    result = shortFixed.ToString();

                    break;

                // Same rearrangement as DspMicroProg, but the value is not sign-extended
                // afterwards.
                case (byte)Enums.TASMemorySelect.DspMicroIX:
                case (byte)Enums.TASMemorySelect.DspMicroDX:

                    byte[] temp_mix = new byte[8];

                    temp_mix[4] = data[7];
                    temp_mix[5] = data[6];
                    temp_mix[6] = data[5];
                    temp_mix[7] = data[4];

                    data = temp_mix;

                    int microI = ByteArrayToMicroIXNumber(data);
                    

                    shortFixed = new DapShortFixed(microI);
                    result = shortFixed.ToString();

                    
                    
                    break;

                case (byte)Enums.TASMemorySelect.DspMiniDSPHi:                
                    // since buffer is changing order here, swap the values of buffer1, 2, and 3
                    data[7] = data[5];

                    data[6] = data[4];

                    data[5] = data[3];

                    data[4] = 0;
                    data[3] = 0;

                    // The mask in the conversion keeps bytes 5..7 big-endian, so raw bytes 3..5 of
                    // 0x01 0x02 0x03 give 0x010203.
                    int data_dsp_hi = ByteArrayToDspHiDataNumber(data);
                    

                    shortFixed = new DapShortFixed(data_dsp_hi);
                    result = shortFixed.ToString();

                    break;
                // All eight bytes are read big-endian and then sign-extended to the width that
                // suits DeviceType.
                case (byte)Enums.TASMemorySelect.DspData:
                    long dsp = ByteArrayToDspDataNumber(data);
                    
                    longFixed = new DapLongFixed(dsp);
                    result = longFixed.ToString();

                    break;

                // All eight bytes are read big-endian without masking or sign extension.
                case (byte)Enums.TASMemorySelect.DspIRAM:
                    long iram = ByteArrayToDspIRAMNumber(data);
                    

                    longFixed = new DapLongFixed(iram);
                    result = longFixed.ToString();

                    break;

                // Bytes 3..5 are read as an unsigned 24-bit value in place.
                case (byte)Enums.TASMemorySelect.DspDelay:
                    int delay = ByteArrayToDspDelayNumber(data);
                    

                    shortFixed = new DapShortFixed(delay);
                    result = shortFixed.ToString();
                    
                    break;
                
                case (byte)Enums.TASMemorySelect.DspFIRCoefAdap:
                    int firCoef = ByteArrayToDspFIRCoefNumber(data);
                    

                    shortFixed = new DapShortFixed(firCoef);
                    result = shortFixed.ToString();

                    break;
                case (byte)Enums.TASMemorySelect.DspFIRData:
                    int firData = ByteArrayToDspFIRDataNumber(data);
                    

                    shortFixed = new DapShortFixed(firData);
                    result = shortFixed.ToString();

                    break;
                // For the Adc and Dac selects the read still succeeds, but nothing is decoded.
                case (byte)Enums.TASMemorySelect.AdcFine:
                    break;

                case (byte)Enums.TASMemorySelect.AdcCoaese:
                    break;

                case (byte)Enums.TASMemorySelect.DacFine:
                    break;
                case (byte)Enums.TASMemorySelect.DacCoaese:
                    break;

                case (byte)Enums.TASMemorySelect.AdcOld:
                    break;
                case (byte)Enums.TASMemorySelect.DacOld:
                    break;
            }

            // True reflects only the I2C read status; an unrecognised select also returns true.
            return true;
        }

        /// <summary>
        /// Poke method writes data to the corresponding address location
        /// of memory. Type of data should be byte array and memory select 
        /// should be both passed in parameters.
        /// </summary>
        /// <param name="address">Address to be written</param>
        /// <param name="pokeData">Data to be written, it is a byte array</param>
        /// <param name="memorySelect">Memory select of the write</param>
        public void Poke(uint address, byte[] pokeData, byte memorySelect)
        {
            // The selector is written before the data, and the data is written as given, using its
            // full length.
            SetupAddressRegister(address, memorySelect);

            // TAS3103 related parsing issue
            if (memorySelect == (byte)Enums.TASMemorySelect.DspDelay)
            {
                // This changes the caller's array, which must have at least six bytes. For
                // example, [a,b,c,0,0,0] becomes [0,0,0,a,b,c], matching where Peek reads delay
                // values. The moves run before the zeroing so that no source byte is lost.
                pokeData[3] = pokeData[0];
                pokeData[4] = pokeData[1];
                pokeData[5] = pokeData[2];
                pokeData[2] = pokeData[1] = pokeData[0] = 0;
            }
                i2c.Write((byte)(peekPokeRegister + 1), pokeData.Length, pokeData);

        }

        /// <summary>
        /// Poke with the auto write state of the adapter; the TAS adapters have no write-state
        /// timer, so it is the same as Poke.
        /// </summary>
        public void Poke(bool autoWriteState, uint address, byte[] pokeData, byte memorySelect)
        {
            // autoWriteState is ignored.
            Poke(address, pokeData, memorySelect);
        }

        /// <summary>
        /// A pending buffer swap; TAS devices have no adaptive coefficient buffers, so Swap only
        /// clears it.
        /// </summary>
        public bool DoSwap
        {
            get
            {
                return doSwap;
            }

            set
            {
                doSwap = value;
            }
        }

        public bool UseDoSwapFlag
        {
            get
            {
                return useDoSwapFlag;
            }

            set
            {
                useDoSwapFlag = value;
            }
        }

        /// <summary>
        /// Swaps the coefficient buffers; TAS devices have a single buffer, so there is nothing
        /// to swap.
        /// </summary>
        public void Swap()
        {
            // Clears any pending swap request without touching the device.
            doSwap = false;
        }

        /// <summary>
        /// Rebuilds the cached target state; TAS devices keep no buffer or adaptive state.
        /// </summary>
        public void SetState()
        {
        }
        
        #region Utility methods
        /// <summary>
        /// Returns the number of data bytes per select. DspData is 4 bytes on TAS3003 and 6
        /// elsewhere, in line with the 32-bit and 48-bit sign extension in
        /// ByteArrayToDspDataNumber; unknown selects return 8.
        /// </summary>
        public int GetByteSize(byte sel)
        {
            switch ((Enums.TASMemorySelect)sel)
            {
                case Enums.TASMemorySelect.DspMicroProg:
                case Enums.TASMemorySelect.DspMiniDSPCoef:
                case Enums.TASMemorySelect.DspMicroIX:
                case Enums.TASMemorySelect.DspMicroDX:
                case Enums.TASMemorySelect.DspForegroundCoef:
                    return 4;

                case Enums.TASMemorySelect.DspData:
                    return (DeviceType == Enums.DeviceType.TAS3003) ? 4 : 6;

                case Enums.TASMemorySelect.DspIRAM:
                    return 7;

                case Enums.TASMemorySelect.DspDelay:
                case Enums.TASMemorySelect.DspMiniDSPHi:
                case Enums.TASMemorySelect.DspFIRCoefAdap:
                case Enums.TASMemorySelect.DspFIRData:
                    return 3;

                case Enums.TASMemorySelect.AdcFine:
                case Enums.TASMemorySelect.AdcCoaese:
                case Enums.TASMemorySelect.DacFine:
                case Enums.TASMemorySelect.DacCoaese:
                case Enums.TASMemorySelect.AdcOld:
                case Enums.TASMemorySelect.DacOld:
                default:
                    return 8;
            }
        }

        /// <summary>
        /// For most selects this is twice GetByteSize, for example 3→6, 7→14 and 8→16. The four
        /// 4-byte coefficient and index selects return 7 instead of 8, and DspMicroProg falls
        /// through to the DspData case.
        /// </summary>
        public int GetByteSizeForMask(byte sel)
        {
            switch ((Enums.TASMemorySelect)sel)
            {
                case Enums.TASMemorySelect.DspMiniDSPHi:
                case Enums.TASMemorySelect.DspDelay:

                case Enums.TASMemorySelect.DspFIRCoefAdap:
                case Enums.TASMemorySelect.DspFIRData:
                    return 6;

                case Enums.TASMemorySelect.DspMicroIX:
                case Enums.TASMemorySelect.DspMicroDX:
                case Enums.TASMemorySelect.DspForegroundCoef:
                case Enums.TASMemorySelect.DspMiniDSPCoef:
                    return 7;

                case Enums.TASMemorySelect.DspMicroProg:

                case Enums.TASMemorySelect.DspData:
                    return (DeviceType == Enums.DeviceType.TAS3003) ? 8 : 12;

                case Enums.TASMemorySelect.DspIRAM:

                    return 14;

                case Enums.TASMemorySelect.AdcFine:
                case Enums.TASMemorySelect.AdcCoaese:
                case Enums.TASMemorySelect.DacFine:
                case Enums.TASMemorySelect.DacCoaese:
                case Enums.TASMemorySelect.AdcOld:
                case Enums.TASMemorySelect.DacOld:
                default:
                    return 16;
            }
        }

        // MiniDSP Delay Value
        public int ByteArrayToDspDelayNumber(byte[] d)
        {
            // Builds an unsigned big-endian value from bytes 3..5, so 0x12 0x34 0x56 gives
            // 0x123456; bytes 0..2 and 6..7 are ignored.
            int num = 0;
            num |= d[3] << 16;
            num |= d[4] << 8;
            num |= d[5];

            return num;
        }

        // DSPData8.24
        public long ByteArrayToDspDataNumber(byte[] d)
        {
            // CopyTo throws if d is longer than eight bytes; the reverse makes BitConverter read
            // big-endian on a little-endian host.
            byte[] temp = new byte[8];
            d.CopyTo(temp, 0);
            Array.Reverse(temp);
            long val = BitConverter.ToInt64(temp, 0);

            if (DeviceType != Enums.DeviceType.TAS3003)
            {
                // This sign-extends from 48 bits. For example, 0x0000800000000000 becomes
                // 0xFFFF800000000000, which is negative; on TAS3003 the same is done from 32 bits.
                val <<= 16;
                val >>= 16;
            }
            else
            {
                val <<= 32;
                val >>= 32;
            }

            return val;
        }

        // TAS3103 - 13.11
        public int ByteArrayToDspHiDataNumber(byte[] d)
        {
            byte[] temp = new byte[8];
            d.CopyTo(temp, 0);
            Array.Reverse(temp);
            // Reads the first four bytes of the reversed buffer, which are the original bytes
            // 7..4.
            int val = BitConverter.ToInt32(temp, 0);
            val &= 0xFFFFFF;

            return val;
        }

        // DSP IRAM is 55 bits 
        public long ByteArrayToDspIRAMNumber(byte[] d)
        {
            byte[] temp = new byte[8];
            
            d.CopyTo(temp, 0);
            Array.Reverse(temp);
            
            // The full 64 bits are returned with no sign extension, so a set top bit in byte 0
            // makes the value negative.
            long val = BitConverter.ToInt64(temp, 0);

            return val;
        }

        // MicroProg Data Value
        public int ByteArrayToDspMicroProgNumber(byte[] d)
        {
            // Only bytes 4..7 are used; bytes 0..3 are ignored.
            byte[] temp = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                temp[i] = d[i + 4];
            }

            Array.Reverse(temp);

            int val = BitConverter.ToInt32(temp, 0);
            

            return val;
        }

        // 1.19
        public int ByteArrayToDspCoefNumber(byte[] d)
        {
            byte[] temp = new byte[4];
            
            for (int i = 0; i < 4; i++)
            {
                temp[i] = d[i + 4];
            }

            Array.Reverse(temp);
            
            int val = BitConverter.ToInt32(temp, 0);
            
            // This sign-extends from 28 bits: 0x08000000 shifts to 0x80000000 and back to
            // 0xF8000000, which is negative.
            val <<= 4;
            val >>= 4;

            return val; 
        }

        // 5.19
        public int ByteArrayToMicroIXNumber(byte[] d)
        {
            // reverse the bytes 1st
            byte[] temp = new byte[4];
            

            for (int i = 0; i < 4; i++)
            {
                temp[i] = d[i + 4];
            }
            Array.Reverse(temp);
            
            // No sign extension is applied here, unlike ByteArrayToDspCoefNumber.
            int val = BitConverter.ToInt32(temp, 0);

            

            return val; 
        }

        public int ByteArrayToDspFIRDataNumber(byte[] d)
        {
            // Uses the same 24-bit big-endian layout from bytes 3..5 as the delay conversion.
            int num = 0;
            num |= d[3] << 16;
            num |= d[4] << 8;
            num |= d[5];

            return num;
        }

        public int ByteArrayToDspFIRCoefNumber(byte[] d)
        {
            // Uses the same 24-bit big-endian layout from bytes 3..5 as the delay conversion.
            int num = 0;
            num |= d[3] << 16;
            num |= d[4] << 8;
            num |= d[5];

            return num;
        }
        #endregion

        public void Reset()
        {
            // Passes the reset to the current adapter, so a later Connect that replaces the
            // adapter also changes which target this reaches.
            i2c.ResetTarget();
        }

        private void SetupAddressRegister(uint address, byte memorySelect)
        {
            addressRegister[0] = 0;
            addressRegister[1] = memorySelect;
            // Convert.ToByte throws OverflowException when the address is above 0xFFFF, because
            // address >> 8 then exceeds 255.
            addressRegister[2] = Convert.ToByte(address >> 8);
            addressRegister[3] = Convert.ToByte(address & 0xFF);

            // Writes to PeekPokeRegister itself; Peek and Poke then use the register one above it.
            i2c.Write(PeekPokeRegister, addressRegister.Length, addressRegister);
        }

        public event Delegates.ADCAdaptiveModeChange AdcAdaptiveMode;

        public event Delegates.DACAdaptiveModeChange DacAdaptiveMode;

        public int SetTargetIP(bool EnableTCPCommunication, string TargetIPAddress, ushort TargetIPPort)
        {
            return (int)Enums.HostStatus.Success;
        }

        public int SetTargetIP(bool enableTCPCommunication, bool enableSPICommunication, string targetIPAddress, ushort targetIPPort)
        {
            return (int)Enums.HostStatus.Success;
        }

       
        #endregion
    }	// end class TASPeeker
}
