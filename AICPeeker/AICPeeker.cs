/*
 * Reads and writes a target device's memories over I2C by linear address, turning each address
 * into a book, page and register and selecting book and page only when the cached values differ.
 * Coefficient writes to an area in adaptive mode are also queued in static per-process lists. Swap
 * asks the device to switch coefficient buffers through the control register, waits for
 * confirmation, then SynchronizeCoeffData replays the queue so both buffers match. Running and
 * adaptive flags, buffer selections, book and page are cached in i2c.targetState; SetState and the
 * state queries fill that cache, and Poke and Swap act on it. Most device accesses are serialized
 * across processes by one named mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Reflection;

namespace CalteZa.Common
{
    public class AICPeeker : IPeeker
    {
        /// <summary>
        /// Name of a machine-wide mutex opened by most device methods below, so that processes
        /// sharing the device cannot interleave book, page and register accesses. A mutex is
        /// reentrant for the thread that owns it, so Swap can call SwapCoeffBuffers and
        /// SynchronizeCoeffData while it already holds it; each acquisition is released once in its
        /// own finally block.
        /// </summary>
        const string MutexId = @"Global\{PPS}";

        /// <summary>
        /// Pending coefficient writes, one list per adaptive area: ADC, the single DAC area, and
        /// the two DAC areas of Type C devices. They are static, so every instance in the process
        /// shares them, while the mutex only orders access between processes. Each entry holds a
        /// copy of the poked bytes and the linear address, and SynchronizeCoeffData empties a list
        /// after replaying it.
        /// </summary>
        private static List<PokeDataItem> adcPokesPending = new List<PokeDataItem>();
        private static List<PokeDataItem> dacPokesPending = new List<PokeDataItem>();
        private static List<PokeDataItem> dac1PokesPending = new List<PokeDataItem>();
        private static List<PokeDataItem> dac2PokesPending = new List<PokeDataItem>();

        /// <summary>
        /// Set only while SynchronizeCoeffData replays queued writes, so that the PrivatePoke calls
        /// made by the replay are not queued again; the finally block clears it even when the
        /// replay throws.
        /// </summary>
        private static bool synchronizing = false;
        /// <summary>
        /// Cleared at the start of each SwapCoeffBuffers call and set only after the device
        /// confirms the swap; Swap reads it straight after each call to decide whether to replay
        /// the queued writes.
        /// </summary>
        private bool swapCompleted = false;
        private II2C i2c;
        private II2CCommandFile I2CCommandFile;
        private byte[] data;
        /// <summary>
        /// Holds the array passed to the last poke made in test mode (the same reference, not a
        /// copy); Peek in test mode returns it in place of the bytes read from the device.
        /// </summary>
        private byte[] testData;
        private string result;
        private MemorySupport memorySupport = new MemorySupport();
        /// <summary>
        /// Static, so the folder found by the most recent constructor call is used by all instances
        /// to locate Gde.exe and the enable and disable command files.
        /// </summary>
        private static string peekerDir;
        private Enums.DeviceType deviceType;

        /// <summary>
        /// This value represents whether DoSwap() should be called by the App or
        /// if it is called by the Peeker/Poker.
        ///
        /// When triggering the swap by DoSwap() in the App, it means, that the
        /// processor needs to have special handling before toggling the appropriate
        /// swap bit.
        /// When doSwap is set to false, it means that synchronizing the adaptive
        /// filters was not requested so no additional preperation for the transition
        /// is needed.
        /// </summary>
        private static bool doSwap = false;

        /// <summary>
        /// Setting this flag is used to force the swap trigger to set true
        /// </summary>
        private static bool useDoSwapFlag = false;

        /// <summary>
        /// Public Constructor
        /// </summary>
        public AICPeeker()
        {
            // Default connection objects from the factory; the Connect overloads replace i2c with
            // one built for the chosen device or USB settings.
            this.i2c = ConfigFactory.GetII2C();
            this.I2CCommandFile = ConfigFactory.GetI2CCommandFile();

            Assembly executingAssembly = Assembly.GetAssembly(typeof(AICPeeker));
            // Location of the assembly holding this class, so the command files and Gde.exe are
            // looked up beside it rather than in the working directory.
            AICPeeker.peekerDir = Path.GetDirectoryName(executingAssembly.Location);
            string gdePath = Path.Combine(AICPeeker.peekerDir, "Gde.exe");
            // The flag is only ever set to true here, never back to false by the constructor;
            // being static, one instance finding the file turns it on for all instances until the
            // UseDoSwapFlag setter changes it.
            if (File.Exists(gdePath))
            {
                AICPeeker.useDoSwapFlag = true;
            }
        }

        public Enums.DeviceType DeviceType
        {
            get
            {
                return this.deviceType;
            }
            set
            {
                this.deviceType = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        public string Result
        {
            set
            {
                this.result = value;
            }
            get
            {
                return this.result;
            }
        }

        /// <summary>
        /// Reads and writes the static field, so a value set through one instance is seen by every
        /// other instance in the process.
        /// </summary>
        public bool DoSwap
        {
            get
            {
                return AICPeeker.doSwap;
            }
            set
            {
                AICPeeker.doSwap = value;
            }
        }

        public bool UseDoSwapFlag
        {
            get
            {
                return AICPeeker.useDoSwapFlag;
            }
            set
            {
                AICPeeker.useDoSwapFlag = value;
            }
        }

        public II2C I2C
        {
            get
            {
                return this.i2c;
            }
            set
            {
                this.i2c = value;
            }
        }
        public bool Connect()
        {
            // Builds the connection from the current DeviceType, so DeviceType has to be set
            // before this call; the cached state that Poke and Swap rely on comes from
            // i2c.targetState, which SetState fills from the device.
            this.i2c = ConfigFactory.GetII2C(this.deviceType);
            I2CStatus status = this.i2c.Connect();
            return status == I2CStatus.Success;
        }

        public bool Connect(string boardFWID)
        {
            this.i2c = ConfigFactory.GetII2C(this.deviceType);
            I2CStatus status = this.i2c.Connect(boardFWID);
            return status == I2CStatus.Success;
        }

        public bool Connect(Enums.USBType usb, byte i2caddr, string deviceString)
        {
            // Uses the given USB type, I2C address and device string instead of DeviceType, then
            // connects with no argument.
            this.i2c = ConfigFactory.GetII2C(usb, i2caddr, deviceString);
            I2CStatus status = this.i2c.Connect();
            return status == I2CStatus.Success;
        }

        /// <summary>
        /// Fixup memory selects for use with IP drivers that dont use all the memory selects
        /// </summary>
        /// <param name="inMemSelect"></param>
        /// <returns>Returns a new memory select if need be</returns>
        private static byte FixupMemorySelect(byte inMemSelect)
        {
            // Primary and secondary coefficient selects fold into the plain ADC_COEFF or DAC_COEFF
            // select, so range checks and address mapping only ever see the plain one. For
            // example, DAC_COEFF_SECONDARY becomes DAC_COEFF, and every other value, including
            // ADC_REG, is returned unchanged.
            switch ((Enums.AICMemorySelect)inMemSelect)
            {
                case (Enums.AICMemorySelect.ADC_COEFF_SECONDARY):
                case (Enums.AICMemorySelect.ADC_COEFF_PRIMARY):
                    return (byte)Enums.AICMemorySelect.ADC_COEFF;

                case (Enums.AICMemorySelect.DAC_COEFF_SECONDARY):
                case (Enums.AICMemorySelect.DAC_COEFF_PRIMARY):
                    return (byte)Enums.AICMemorySelect.DAC_COEFF;

                case Enums.AICMemorySelect.ADC_REG:
                case Enums.AICMemorySelect.ADC_COEFF:
                default:
                    return inMemSelect;
            }

        }

        public bool Peek(uint address, byte memorySelect)
        {
            // WaitOne without a timeout blocks until the mutex is free. An AbandonedMutexException
            // still hands ownership to this thread, so weAquired is set to true and the finally
            // block releases it.
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return false;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    // Folded before the checks below, so a primary or secondary coefficient select
                    // is checked against the same ranges as the plain select.
                    memorySelect = FixupMemorySelect(memorySelect);

                    // Type C devices have fixed gaps in their address ranges. For ADC_COEFF, 0x900
                    // passes while 0x300 throws. Selects not named here, such as register memory,
                    // are not range-checked on this path.
                    if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
                    {
                        if (memorySelect == (byte)Enums.AICMemorySelect.ADC_PROG)
                        {
                            if (address > 0x3FF)
                            {
                                throw new ArgumentException("Peek failed, address must not exceed 0x3FF");
                            }
                        }
                        else if (memorySelect == (byte)Enums.AICMemorySelect.ADC_COEFF)
                        {
                            if ((address > 0x1FF && address < 0x800) || address > 0xAFF)
                            {
                                throw new ArgumentException("Peek failed, address must be in the ranges 0x0 - 0x1FF or 0x800 - 0xAFF");
                            }
                        }
                        else if (memorySelect == (byte)Enums.AICMemorySelect.DAC_PROG)
                        {
                            if (address > 0x9FF)
                            {
                                throw new ArgumentException("Peek failed, address must not exceed 0x9FF");
                            }
                        }
                        else if (memorySelect == (byte)Enums.AICMemorySelect.DAC_COEFF)
                        {
                            if ((address > 0x1FF && address < 0x400) || (address > 0x5FF && address < 0x800) || address > 0xBFF)
                            {
                                throw new ArgumentException("Peek failed, address must be in the ranges 0x0 - 0x1FF, 0x400 - 0x5FF or 0x800 - 0xBFF");
                            }
                        }
                    }
                    else
                    {
                        // Other devices have one contiguous range per memory, with the maximum
                        // taken from MemorySupport for this device and memory.
                        if (address > this.memorySupport.GetMemoryMaxAddress(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect))
                        {
                            throw new ArgumentException("Peek failed, address must not exceed " + this.memorySupport.GetMemoryMaxAddress(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect) + ".");
                        }
                    }

                    int intAddress = Convert.ToInt32(address);
                    int reg, book, page;
                    // Get the device's book, page, register from the linear address
                    // Set page and books based on supplied address
                    this.memorySupport.GetBookPageAndRegister(this.i2c.targetState.Device, intAddress, (Enums.AICMemorySelect)memorySelect, out book, out page, out reg);
                    this.SetMemoryBook(book);
                    this.SetMemoryPage(page);

                    // MSB Aligned Support
                    int numOfByteForWord = this.memorySupport.GetMemoryStoreWidth(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect) / 8;
                    this.Data = new byte[numOfByteForWord];
                    int index = 0;
                    for (int i = reg; i < reg + numOfByteForWord; i++)
                    {
                        byte regs = (byte)i;
                        byte[] dataRead = new byte[1];
                        // One register per Read call, and each byte goes into Data in register
                        // order, so Data[0] comes from the lowest register.
                        this.i2c.Read(regs, 1, ref dataRead);
                        this.Data[index] = dataRead[0];
                        index++;
                    }

                    // MSB-aligned memory keeps the word in the upper bytes, so the first three
                    // bytes shift right by one and a zero goes in front: a read of A,B,C,D becomes
                    // 0,A,B,C. The copy needs Data to hold at least four bytes.
                    if (this.memorySupport.IsMemoryMSBAligned(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect))
                    {
                        byte[] MSB_AlignedData = new byte[4];
                        //Left Justify data
                        for (int index1 = 1; index1 < 4; index1++)
                        {
                            MSB_AlignedData[index1] = this.Data[index1 - 1];
                        }
                        Array.Copy(MSB_AlignedData, this.Data, MSB_AlignedData.Length);
                    }

                    // In test mode the bytes from the last poke replace what was read, which lets
                    // a peek echo the preceding poke.
                    if (this.i2c.TestMode && this.testData != null)
                    {
                        this.Data = this.testData;
                    }
                }
                catch (ArgumentException ex)
                {
                    // Range errors are only logged: the method still returns true, and Data keeps
                    // its earlier contents when the check fails before the read.
                    SDS_Debug.Print(ex.Message);
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return true;
        }

        // Write Mask or Data to the device
        public void Poke(bool autoWriteState, uint address, byte[] pokeData, byte memorySelect)
        {
            // The mutex is held for the whole write, including any page changes inside it.
            // Exceptions from PrivatePoke, such as range errors, reach the caller after the
            // finally block has released the mutex.
            using (Mutex hw = new Mutex(false, MutexId))
            {
                SDS_Debug.Print(String.Format("Poke (autoWrite={0}, addr={1})", autoWriteState, address));

                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    this.PrivatePoke(autoWriteState, address, pokeData, memorySelect);
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }

            }
        }

        /// <summary>
        /// Does the work of Poke without taking the mutex, so callers must already hold it;
        /// SynchronizeCoeffData also calls it to replay queued writes into the other buffer.
        /// </summary>
        private void PrivatePoke(bool autoWriteState, uint address, byte[] pokeData, byte memorySelect)
        {
            memorySelect = FixupMemorySelect(memorySelect);

            if (this.i2c.TestMode)
            {
                // Stores the caller's array itself, so changes the caller makes to it later show
                // up in the next test-mode Peek.
                this.testData = pokeData;
            }

            if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
            {
                if (memorySelect == (byte)Enums.AICMemorySelect.ADC_PROG)
                {
                    if (address > 0x3FF)
                    {
                        throw new ArgumentException("Poke failed, address must not exceed 0x3FF");
                    }
                }
                else if (memorySelect == (byte)Enums.AICMemorySelect.ADC_COEFF)
                {
                    if ((address > 0x1FF && address < 0x800) || address > 0xAFF)
                    {
                        throw new ArgumentException("Poke failed, address must be in the ranges 0x0 - 0x1FF or 0x800 - 0xAFF");
                    }
                }
                else if (memorySelect == (byte)Enums.AICMemorySelect.DAC_PROG)
                {
                    if (address > 0x9FF)
                    {
                        throw new ArgumentException("Poke failed, address must not exceed 0x9FF");
                    }
                }
                else if (memorySelect == (byte)Enums.AICMemorySelect.DAC_COEFF)
                {
                    if ((address > 0x1FF && address < 0x400) || (address > 0x5FF && address < 0x800) || address > 0xBFF)
                    {
                        throw new ArgumentException("Poke failed, address must be in the ranges 0x0 - 0x1FF, 0x400 - 0x5FF or 0x800 - 0xBFF");
                    }
                }
            }
            else
            {
                if (address > this.memorySupport.GetMemoryMaxAddress(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect))
                {
                    throw new ArgumentException("Poke failed, address must not exceed " + this.memorySupport.GetMemoryMaxAddress(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect) + ".");
                }
            }

            int intAddress = Convert.ToInt32(address);

            // Coefficient writes to an adaptive area are queued for the replay after the next
            // buffer swap. During that replay, synchronizing is true and nothing is queued.
            if (!AICPeeker.synchronizing)
            {
                // A copy, so the queued bytes stay as poked even if the caller reuses the array
                // before the swap.
                byte[] tempData = (byte[])pokeData.Clone();
                if (memorySelect == (byte)Enums.AICMemorySelect.ADC_COEFF)
                {
                    if (this.i2c.targetState.AdcAdaptive)
                    {
                        AICPeeker.adcPokesPending.Add(new PokeDataItem(address, tempData));
                        this.i2c.ResetTimer();
                    }
                }
                else if (memorySelect == (byte)Enums.AICMemorySelect.DAC_COEFF)
                {
                    // On Type C devices the same write can be queued in both DAC lists when both
                    // areas are adaptive, and it is then replayed once for each area.
                    if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
                    {
                        if (this.i2c.targetState.DacCoef1Adaptive)
                        {
                            AICPeeker.dac1PokesPending.Add(new PokeDataItem(address, tempData));
                            this.i2c.ResetTimer();
                        }
                        if (this.i2c.targetState.DacCoef2Adaptive)
                        {
                            AICPeeker.dac2PokesPending.Add(new PokeDataItem(address, tempData));
                            this.i2c.ResetTimer();
                        }
                    }
                    else
                    {
                        if (this.i2c.targetState.DacAdaptive)
                        {
                            SDS_Debug.Print(String.Format("Adding Poke (addr={1}) to PokesPending", autoWriteState, address));
                            AICPeeker.dacPokesPending.Add(new PokeDataItem(address, tempData));
                            this.i2c.ResetTimer();
                        }
                    }
                }
            }

            // Never shorter than the bytes of one chunk, since a chunk holds at most the whole
            // input; after each flush it is refilled from index 0.
            byte[] writeData = new byte[pokeData.Length];
            int writeCount = 0;
            int dataIndex = 0;
            int book, page, reg;


            //Set page and books based on supplied address
            this.memorySupport.GetBookPageAndRegister(this.i2c.targetState.Device, intAddress, (Enums.AICMemorySelect)memorySelect, out book, out page, out reg);
            this.SetMemoryBook(book);
            this.SetMemoryPage(page);

            // Number of words = input bytes / bytes per word, with integer division, so a trailing
            // partial word is not written. With 4-byte words, 12 bytes at address 10 give words at
            // addresses 10, 11 and 12.
            int numOfBytesForWord = this.memorySupport.GetMemoryStoreWidth(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect) / 8;
            int bytesOfData = pokeData.GetLength(0);
            for (uint dataAddress = (uint)intAddress; dataAddress < (uint)intAddress + bytesOfData / numOfBytesForWord; dataAddress++)
            {
                int wordAddress, wordBook, wordPage;

                //Get the book/page/register based on the dataAddress that we are in (supports memory wrapping)
                this.memorySupport.GetBookPageAndRegister(this.i2c.targetState.Device, (int)dataAddress, (Enums.AICMemorySelect)memorySelect, out wordBook, out wordPage, out wordAddress);

                //If we are on a new page
                if ((wordBook != book) || (wordPage != page))
                {
                    //Send the data and reset
                    this.i2c.Write(autoWriteState, (byte)reg, writeCount, writeData);
                    writeCount = 0;

                    //Set new page
                    this.SetMemoryBook(wordBook);
                    this.SetMemoryPage(wordPage);

                    book = wordBook;
                    page = wordPage;
                    reg = wordAddress;
                }

                //Do not overflow data in/out
                if (writeCount >= (63 - 7))
                {
                    //Send the data and reset
                    this.i2c.Write(autoWriteState, (byte)reg, writeCount, writeData);
                    writeCount = 0;
                    reg = wordAddress;
                }

                for (int j = 0; j < numOfBytesForWord; j++)
                {
                    // MSB Aligned Data Support
                    if (this.memorySupport.IsMemoryMSBAligned(this.i2c.targetState.Device, (Enums.AICMemorySelect)memorySelect))
                    {
                        // Reverses the layout Peek produces: poke bytes 0,A,B,C are written as
                        // A,B,C,0, taking bytes 1 to 3 of the word and writing zero as the fourth.
                        if (j % 4 == 3)
                        {
                            writeData[writeCount + j] = 0;
                        }
                        else
                        {
                            writeData[writeCount + j] = pokeData[dataIndex + j + 1];
                        }
                    }
                    else
                    {
                        writeData[writeCount + j] = pokeData[dataIndex + j];
                    }

                }
                writeCount += numOfBytesForWord;
                dataIndex += numOfBytesForWord;
            }

            // Sends whatever is left after the loop; nothing is written when the input held less
            // than one full word.
            if (writeCount > 0)
            {
                this.i2c.Write(autoWriteState, (byte)reg, writeCount, writeData);
            }
        }

        // Auto writing when poked
        public void Poke(uint address, byte[] pokeData, byte memorySelect)
        {
            // Same as the four-argument Poke with auto-write on.
            this.Poke(true, address, pokeData, memorySelect);
        }

        /// <summary>
        /// This method is provided specifically for the Coef adaptive mode read/write sequence.
        /// </summary>
        /// <returns>One of the Enums.AICCoefBuffer values</returns>
        public Enums.AICCoefBuffer GetCurrentControlBuffer(Enums.AICTargetProcessor tp, Enums.AICCoefArea coefArea)
        {
            // Stays zero if the read below throws, which gives Secondary as the result.
            byte[] deviceData = new byte[1];
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            // If the mutex is not acquired, the cached selection is returned
                            // without touching the device.
                            switch (tp)
                            {
                                case Enums.AICTargetProcessor.ADC:
                                    return this.i2c.targetState.AdcBufferSelection;

                                case Enums.AICTargetProcessor.DAC:
                                    switch (coefArea)
                                    {
                                        case Enums.AICCoefArea.Single:
                                            return this.i2c.targetState.DacBufferSelection;

                                        case Enums.AICCoefArea.CoefA:
                                            return this.i2c.targetState.DacCoef1BufferSelection;

                                        case Enums.AICCoefArea.CoefB:
                                            return this.i2c.targetState.DacCoef2BufferSelection;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    try
                    {
                        int book, page, reg;
                        // Selects the coefficient control page for this processor and area and
                        // reads register 1, whose 0x02 bit gives the buffer in use.
                        this.memorySupport.GetCoefControlBookPageAndRegister(this.i2c.targetState.Device, tp, coefArea, out book, out page, out reg);
                        this.SetMemoryBook(book);
                        this.SetMemoryPage(page);
                        this.i2c.I2CLoggingComment = "//Read device data to determine buffer";
                        this.i2c.Read((byte)1, 1, ref deviceData);
                    }
                    catch (ArgumentException ax)
                    {
                        SDS_Debug.Print(ax.Message);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }

            // Bit 0x02 set means Primary. For example, a register value of 0x06 gives Primary and
            // 0x05 gives Secondary.
            if ((deviceData[0] & 0x02) == 2)
            {
                return Enums.AICCoefBuffer.Primary;
            }
            else
            {
                return Enums.AICCoefBuffer.Secondary;
            }


        }

        /// <summary>
        /// Swaps all active processors
        /// </summary>
        public void Swap()
        {
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    // An area is swapped only when it is cached as adaptive and has queued writes,
                    // and its writes are replayed only if the swap was confirmed, so a failed swap
                    // leaves the queue for the next call.
                    if (this.i2c.targetState.AdcAdaptive && AICPeeker.adcPokesPending.Count > 0)
                    {
                        this.SwapCoeffBuffers(Enums.AICTargetProcessor.ADC, Enums.AICCoefArea.Dual);
                        if (this.swapCompleted)
                            this.SynchronizeCoeffData(Enums.AICTargetProcessor.ADC);
                    }

                    if (this.i2c.targetState.DacAdaptive && AICPeeker.dacPokesPending.Count > 0)
                    {
                        this.SwapCoeffBuffers(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.Dual);
                        if (this.swapCompleted)
                            this.SynchronizeCoeffData(Enums.AICTargetProcessor.DAC);
                    }

                    if (this.i2c.targetState.DacCoef1Adaptive && Enums.IsMiniDSPTypeC(this.i2c.targetState.Device) && AICPeeker.dac1PokesPending.Count > 0)
                    {
                        this.SwapCoeffBuffers(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefA);
                        if (this.swapCompleted && !(this.i2c.targetState.DacCoef2Adaptive && AICPeeker.dac2PokesPending.Count > 0))
                            this.SynchronizeCoeffData(Enums.AICTargetProcessor.DAC);
                    }

                    if (this.i2c.targetState.DacCoef2Adaptive && Enums.IsMiniDSPTypeC(this.i2c.targetState.Device) && AICPeeker.dac2PokesPending.Count > 0)
                    {
                        this.SwapCoeffBuffers(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefB);
                        if (this.swapCompleted)
                            this.SynchronizeCoeffData(Enums.AICTargetProcessor.DAC);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Called just after a SwapCoeffBuffer is performed, sets the "scratch" coeff buffer of the target to the same values the "released"
        /// buffer has.
        /// </summary>
        /// <param name="tp"></param>
        public void SynchronizeCoeffData(Enums.AICTargetProcessor tp)
        {
            // Replays the queued writes for one processor without auto-write, so that after a swap
            // the buffer now free for writing gets the same changes as the one now in use.
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    // Set before the replay so that the PrivatePoke calls below do not add the
                    // replayed writes back onto the lists being iterated.
                    AICPeeker.synchronizing = true;
                    SDS_Debug.Print(String.Format("Synchronizing Coef Buffers\nADC:  {0}\nDAC:  {1}\nDAC1:  {2}\nDAC2:  {3}\n",
                        AICPeeker.adcPokesPending.Count, AICPeeker.dacPokesPending.Count, AICPeeker.dac1PokesPending.Count, AICPeeker.dac2PokesPending.Count));
                    if (tp == Enums.AICTargetProcessor.ADC)
                    {
                        foreach (PokeDataItem temp in AICPeeker.adcPokesPending)
                        {
                            // The select names the buffer opposite the cached selection, but
                            // FixupMemorySelect turns both choices into ADC_COEFF, so each write
                            // goes to the same linear address as the original poke.
                            this.PrivatePoke(false, temp.address, temp.data, (byte)(this.i2c.targetState.AdcBufferSelection == Enums.AICCoefBuffer.Primary ? (int)Enums.AICMemorySelect.ADC_COEFF_SECONDARY : (int)Enums.AICMemorySelect.ADC_COEFF_PRIMARY));
                        }
                        AICPeeker.adcPokesPending.Clear();
                    }
                    else
                    {
                        // Type C devices keep separate pending lists and buffer selections for the
                        // two DAC areas. Both areas are replayed, so Swap calls this only after
                        // every area with queued writes has been swapped.
                        if (Enums.IsMiniDSPTypeC(this.I2C.targetState.Device))
                        {
                            foreach (PokeDataItem temp in AICPeeker.dac1PokesPending)
                            {
                                this.PrivatePoke(false, temp.address, temp.data, (byte)(this.i2c.targetState.DacCoef1BufferSelection == Enums.AICCoefBuffer.Primary ? (int)Enums.AICMemorySelect.DAC_COEFF_SECONDARY : (int)Enums.AICMemorySelect.DAC_COEFF_PRIMARY));
                            }
                            AICPeeker.dac1PokesPending.Clear();

                            foreach (PokeDataItem temp in AICPeeker.dac2PokesPending)
                            {
                                this.PrivatePoke(false, temp.address, temp.data, (byte)(this.i2c.targetState.DacCoef2BufferSelection == Enums.AICCoefBuffer.Primary ? (int)Enums.AICMemorySelect.DAC_COEFF_SECONDARY : (int)Enums.AICMemorySelect.DAC_COEFF_PRIMARY));
                            }
                            AICPeeker.dac2PokesPending.Clear();
                        }
                        else
                        {
                            foreach (PokeDataItem temp in AICPeeker.dacPokesPending)
                            {
                                this.PrivatePoke(false, temp.address, temp.data, (byte)(this.i2c.targetState.DacBufferSelection == Enums.AICCoefBuffer.Primary ? (int)Enums.AICMemorySelect.DAC_COEFF_SECONDARY : (int)Enums.AICMemorySelect.DAC_COEFF_PRIMARY));
                            }
                            AICPeeker.dacPokesPending.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SDS_Debug.Print(String.Format("Exception while synchronizing: {0}", ex.Message));
                    // Rethrows after logging, so a failing write reaches the caller; the lists not
                    // yet cleared keep their entries.
                    throw;
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                    // Cleared even on failure, so later pokes go back to being queued.
                    AICPeeker.synchronizing = false;
                    SDS_Debug.Print(String.Format("Finished synchronizing Coef Buffers"));
                }
            }
        }

        /// <summary>
        /// Requests the specified processor to swap its adaptive coeff buffer
        /// </summary>
        /// <param name="tp">target processor</param>
        /// <param name="coefArea"> coef buffer area for processor</param>
        /// <returns></returns>
        public void SwapCoeffBuffers(Enums.AICTargetProcessor tp, Enums.AICCoefArea coefArea)
        {
            // Cleared before the mutex wait, so any early return or logged error leaves it false
            // for Swap.
            this.swapCompleted = false;
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    try
                    {
                        // The cached running flags are checked, not the device, so SetState or
                        // StartProcessors has to have filled them first. Otherwise the
                        // ArgumentException is only logged and no swap happens.
                        if (((!this.i2c.targetState.AdcRunning) && (tp == Enums.AICTargetProcessor.ADC)) ||
                            ((!this.i2c.targetState.DacRunning) && (tp == Enums.AICTargetProcessor.DAC)))
                        {
                            throw new ArgumentException(String.Format("Processor {0} not in adaptive mode or processors not started.", tp));
                        }

                        int book, page, reg;
                        this.memorySupport.GetCoefControlBookPageAndRegister(this.i2c.targetState.Device, tp, coefArea, out book, out page, out reg);
                        this.SetMemoryBook(book);
                        this.SetMemoryPage(page);
                        byte[] deviceData = new byte[1];
                        this.i2c.I2CLoggingComment = "//Read device data for swap";
                        bool immediateReRead;
                        // A zero control value is read again after 100 ms. With the count starting
                        // at 10, that is at most 11 reads, about one second, before the swap is
                        // refused.
                        int numAttempts = 10;
                        I2CStatus result;
                        do
                        {
                            immediateReRead = false;

                            // Reads register 1 on the control page just selected; an unsuccessful
                            // read throws, and the error is only logged below.
                            result = this.i2c.Read((byte)1, 1, ref deviceData);
                            if (result != I2CStatus.Success)
                            {
                                throw new ArgumentException(String.Format("Unexpected adaptive register value: {0}", deviceData[0]));
                            }
                            else if (deviceData[0] == 0)
                            {
                                immediateReRead = true;
                                byte[] page_test;
                                byte[] test_data;
                                page_test = new byte[1];
                                test_data = new byte[1];
                                this.i2c.Read((byte)0, 1, ref page_test);
                                SDS_Debug.Print(String.Format("**** Attempt to swap in page {0} - failed with swap bit as zero", page_test[0]));
                                this.i2c.Read((byte)1, 1, ref test_data);
                                SDS_Debug.Print(String.Format("**** Trying Again, value is {0}", test_data[0]));
                                Thread.Sleep(100);
                            }
                        } while (immediateReRead && numAttempts-- > 0);

                        if (deviceData[0] == 0)
                        {
                            throw new ArgumentException(String.Format("Swap bit unexpected value: {0}", deviceData[0]));
                        }

                        // Bit 0x01 requests the swap; the other bits are written back unchanged.
                        deviceData[0] |= 0x01;
                        this.i2c.I2CLoggingComment = String.Format("//Swapping {0} buffer", tp);
                        I2CStatus writeResult = this.i2c.Write(false, (byte)1, 1, deviceData);

                        // Polls every 100 ms for at most six reads, until a successful non-zero
                        // read shows bit 0x01 cleared, which means the device has done the swap.
                        int swapAttempts = 0;
                        bool swapVerified = false;
                        do
                        {
                            Thread.Sleep(100);
                            this.i2c.I2CLoggingComment = "//Check to make sure swap happened";
                            try
                            {
                                writeResult = this.i2c.Read((byte)1, 1, ref deviceData);
                                //Make sure we actually got something in device data.
                                if (writeResult != I2CStatus.Success || deviceData[0] == 0)
                                {
                                    SDS_Debug.Print("Swapping buffers...  Unsuccessful read");
                                }
                                else if ((deviceData[0] & 0x1) == 0)
                                {
                                    swapVerified = true;
                                }
                            }
                            catch (ArgumentException)
                            {
                                SDS_Debug.Print("Swapping buffers...  Exception --- Bailing");
                                // Leaves with swapCompleted still false; the outer finally still
                                // releases the mutex.
                                return;
                            }
                        } while (swapAttempts++ < 5 && swapVerified == false);

                        if (swapVerified == false)
                        {
                            // Not an ArgumentException, so it escapes the logging catch and
                            // reaches the caller after the mutex is released.
                            throw new SystemException("MiniDSP failed to change adaptive buffer, pending bit remains set, reset target.");
                        }

                        // The last value read now shows the new buffer, so the cached adaptive
                        // flag and buffer selection for this area are updated from it.
                        this.CheckForAdaptiveState(tp, coefArea, deviceData);
                        this.swapCompleted = true;
                    }
                    catch (ArgumentException aex)
                    {
                        SDS_Debug.Print(aex.Message);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// This information is stored in the TargetState object in II2C.  Note that there are separate
        /// buffer selections for DAC1 and DAC2, to support cross-channel DRCs.
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="coefArea"></param>
        /// <param name="deviceData"></param>
        private void CheckForAdaptiveState(Enums.AICTargetProcessor tp, Enums.AICCoefArea coefArea, byte[] deviceData)
        {
            //Coef Control Register - bit 3 = Adaptive Mode , bit 2 = Swap buffer, bit 1 = pending
            switch (tp)
            {
                // Bit 0x04 sets the adaptive flag and bit 0x02 picks Primary over Secondary. For
                // example, 0x06 gives adaptive on and Primary.
                case Enums.AICTargetProcessor.ADC:
                    this.i2c.targetState.AdcAdaptive = (deviceData[0] & 0x04) == 0 ? false : true;
                    this.i2c.targetState.AdcBufferSelection = (deviceData[0] & 0x02) == 0x02 ? Enums.AICCoefBuffer.Primary : Enums.AICCoefBuffer.Secondary;
                    break;
                case Enums.AICTargetProcessor.DAC:
                    switch (coefArea)
                    {
                        // Dual and Single both update the single DAC area's cache; CoefA and CoefB
                        // have their own flags for Type C devices.
                        case Enums.AICCoefArea.Dual:
                        case Enums.AICCoefArea.Single:
                            this.i2c.targetState.DacAdaptive = (deviceData[0] & 0x04) == 0 ? false : true;
                            this.i2c.targetState.DacBufferSelection = (deviceData[0] & 0x02) == 0x02 ? Enums.AICCoefBuffer.Primary : Enums.AICCoefBuffer.Secondary;
                            break;
                        case Enums.AICCoefArea.CoefA:
                            this.i2c.targetState.DacCoef1Adaptive = (deviceData[0] & 0x04) == 0 ? false : true;
                            this.i2c.targetState.DacCoef1BufferSelection = (deviceData[0] & 0x02) == 0x02 ? Enums.AICCoefBuffer.Primary : Enums.AICCoefBuffer.Secondary;
                            break;
                        case Enums.AICCoefArea.CoefB:
                            this.i2c.targetState.DacCoef2Adaptive = (deviceData[0] & 0x04) == 0 ? false : true;
                            this.i2c.targetState.DacCoef2BufferSelection = (deviceData[0] & 0x02) == 0x02 ? Enums.AICCoefBuffer.Primary : Enums.AICCoefBuffer.Secondary;
                            break;
                    }
                    break;
            }
        }

        // Calculates how many bytes it takes to hold the result from the GUI
        public int GetByteSize(byte sel)
        {
            Enums.AICMemorySelect target = (Enums.AICMemorySelect)sel;
            // Rounds bits up to whole bytes: 24 bits give 3 bytes and 28 bits give 4.
            int bits = this.memorySupport.GetMemoryWidth(this.i2c.targetState.Device, target);
            int bytes = (bits + 7) / 8;
            return bytes;
        }

        // Calculates how many bytes it takes to hold the result from the GUI
        public int GetByteSizeForMask(byte sel)
        {
            Enums.AICMemorySelect target = (Enums.AICMemorySelect)sel;
            int bits = this.memorySupport.GetMemoryWidth(this.i2c.targetState.Device, target);
            // Rounds bits up to groups of four: 24 bits give 6 and 28 bits give 7.
            int bytes = (bits + 3) / 4;
            return bytes;
        }

        /// <summary>
        /// Converts bytes 4 to 7 of the array into a sign extended 28 bit integer
        /// </summary>
        /// <param name="d">The byte array</param>
        /// <returns>The integer from the byte array</returns>
        public int ByteArrayToDspCoefNumber(byte[] d)
        {
            //Convert To set
            byte[] tempArray = new byte[4];
            // Needs at least eight bytes. Bytes 4 to 7 are reversed so byte 4 becomes the most
            // significant once BitConverter reads them on a little-endian host. The shift left
            // then arithmetic shift right by 4 extends bit 27 as the sign: bytes 0x08,0,0,0 give
            // 0x08000000, then 0x80000000, then 0xF8000000, which is -134217728.
            for (int i = 0; i < 4; i++)
            {
                tempArray[i] = d[i + 4];
            }
            Array.Reverse(tempArray);
            int temp = BitConverter.ToInt32(tempArray, 0);
            temp = temp << 4;
            temp = temp >> 4;
            return temp;
        }

        public bool GetProcessorState()
        {
            // Short-circuits: when the ADC reports running, the DAC is not queried and its cached
            // running flag is left as it was.
            return this.GetADCProcessorState() || this.GetDACProcessorState();
        }

        public void SetState()
        {
            // Only processors this device has are queried. GetAdaptiveMode also writes the same
            // cached fields through CheckForAdaptiveState, so its read wins when the two reads
            // differ.
            if (this.memorySupport.HasProcessor(this.i2c.targetState.Device, Enums.AICTargetProcessor.ADC))
            {
                this.i2c.targetState.AdcBufferSelection = this.GetCurrentControlBuffer(Enums.AICTargetProcessor.ADC, Enums.AICCoefArea.Dual);
                this.i2c.targetState.AdcAdaptive = this.GetAdaptiveMode(Enums.AICTargetProcessor.ADC, Enums.AICCoefArea.Dual);
            }
            if (this.memorySupport.HasProcessor(this.i2c.targetState.Device, Enums.AICTargetProcessor.DAC))
            {
                if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
                {
                    this.i2c.targetState.DacCoef1BufferSelection = this.GetCurrentControlBuffer(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefA);
                    this.i2c.targetState.DacCoef1Adaptive = this.GetAdaptiveMode(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefA);
                    this.i2c.targetState.DacCoef2BufferSelection = this.GetCurrentControlBuffer(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefB);
                    this.i2c.targetState.DacCoef2Adaptive = this.GetAdaptiveMode(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.CoefB);
                }
                else
                {
                    this.i2c.targetState.DacBufferSelection = this.GetCurrentControlBuffer(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.Dual);
                    this.i2c.targetState.DacAdaptive = this.GetAdaptiveMode(Enums.AICTargetProcessor.DAC, Enums.AICCoefArea.Dual);
                }
            }
            // Running flags are read last; both queries also store the flag themselves, and the
            // assignments here repeat that.
            this.i2c.targetState.AdcRunning = this.GetADCProcessorState();
            this.i2c.targetState.DacRunning = this.GetDACProcessorState();
        }

        public bool GetADCProcessorState()
        {
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return false;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    bool retVal = false;
                    byte book = 0;
                    byte page = 0;
                    // The run flags sit on book 0, page 0, so both are selected first, changing
                    // the cached book and page for later calls.
                    this.SetMemoryBook(book);
                    this.SetMemoryPage(page);
                    this.i2c.I2CLoggingComment = "//Check processor state";
                    if (this.i2c.targetState.Device != Enums.DeviceType.AIC3256)
                    {
                        //Set the root instruction page and read the run flags
                        byte reg = 81;
                        byte[] deviceData = new byte[1];
                        this.i2c.Read(reg, 1, ref deviceData);
                        // Either of the top two bits (0xC0) of register 81 means running. A device
                        // without an ADC processor is also counted as running. The AIC3256 skips
                        // this read, so it always reports false.
                        if ((deviceData[0] & 0xC0) > 0 || !this.memorySupport.HasProcessor(this.i2c.targetState.Device, Enums.AICTargetProcessor.ADC))
                        {
                            retVal = true;
                        }
                    }
                    // Test mode always reports not running and stores false in the cache.
                    if (!retVal || this.i2c.TestMode)
                    {
                        this.i2c.targetState.AdcRunning = false;
                        return false;
                    }
                    else
                    {
                        this.i2c.targetState.AdcRunning = true;
                    }

                }
                catch (ArgumentException ax)
                {
                    SDS_Debug.Print(ax.Message);
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return true;
        }

        public bool GetDACProcessorState()
        {
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return false;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    bool retVal = false;
                    byte book = 0;
                    byte page = 0;
                    this.SetMemoryBook(book);
                    this.SetMemoryPage(page);
                    this.i2c.I2CLoggingComment = "//Check processor state";
                    if (this.i2c.targetState.Device == Enums.DeviceType.AIC3256)
                    {
                        //AIC3256 reads the miniDSP Instruction Control register
                        byte reg = 0x02; //Register 2
                        byte[] deviceData = new byte[1];
                        // For the AIC3256 the value read is not inspected, so this path reports
                        // running unless test mode is on.
                        this.i2c.Read(reg, 1, ref deviceData);
                        retVal = true;
                    }
                    else
                    {
                        //Set the root instruction page and read the run flags
                        byte reg = 63; //Offset of register 0x3F
                        byte[] deviceData = new byte[1];
                        this.i2c.Read(reg, 1, ref deviceData);
                        // Same test as the ADC query, on register 63: either of the bits 0xC0 set,
                        // or no DAC processor, counts as running.
                        if ((deviceData[0] & 0xC0) > 0 || !this.memorySupport.HasProcessor(this.i2c.targetState.Device, Enums.AICTargetProcessor.DAC))
                        {
                            retVal = true;
                        }
                    }
                    if (!retVal || this.i2c.TestMode)
                    {
                        this.i2c.targetState.DacRunning = false;
                        return false;
                    }
                    else
                    {
                        this.i2c.targetState.DacRunning = true;
                    }
                }
                catch (ArgumentException ax)
                {
                    SDS_Debug.Print(ax.Message);
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return true;
        }

        public bool StartProcessors(ref string fileName)
        {
            // The file name comes from the device type, such as enableAIC3256.cfg for an AIC3256,
            // and is looked up beside the assembly. If it is missing, the name is returned through
            // fileName and nothing is sent.
            string commandFileLocation = Path.Combine(AICPeeker.peekerDir, String.Format("enable{0}.cfg", this.i2c.targetState.Device));
            if (!File.Exists(commandFileLocation))
            {
                fileName = Path.GetFileName(commandFileLocation);
                return false;
            }
            StreamReader commandFile = File.OpenText(commandFileLocation);
            this.I2CCommandFile.CommandFile = commandFile;
            this.I2CCommandFile.Execute();
            this.I2CCommandFile.CommandFile.Close();
            // Both running flags are set once the file has been executed, without reading the
            // device.
            this.i2c.targetState.AdcRunning = true;
            this.i2c.targetState.DacRunning = true;
            return true;
        }

        public bool StopProcessors(ref string fileName)
        {
            // Mirror of StartProcessors, using the disable file and clearing both running flags.
            string commandFileLocation = Path.Combine(AICPeeker.peekerDir, String.Format("disable{0}.cfg", this.i2c.targetState.Device));
            if (!File.Exists(commandFileLocation))
            {
                fileName = Path.GetFileName(commandFileLocation);
                return false;
            }
            StreamReader commandFile = File.OpenText(commandFileLocation);
            this.I2CCommandFile.CommandFile = commandFile;
            this.I2CCommandFile.Execute();
            this.I2CCommandFile.CommandFile.Close();
            this.i2c.targetState.AdcRunning = false;
            this.i2c.targetState.DacRunning = false;
            return true;
        }

        public bool IsAdaptiveEnabled(Enums.AICTargetProcessor tp)
        {
            // Reads only the cache, with no device access. On Type C devices the DAC counts as
            // adaptive when either of its two areas is.
            if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
            {
                if (tp == Enums.AICTargetProcessor.ADC)
                {
                    return this.i2c.targetState.AdcAdaptive;
                }
                else //Must be DAC
                {
                    return this.i2c.targetState.DacCoef1Adaptive || this.i2c.targetState.DacCoef2Adaptive;
                }
            }
            else
            {
                if (tp == Enums.AICTargetProcessor.ADC)
                {
                    return this.i2c.targetState.AdcAdaptive;
                }
                else //Must be DAC
                {
                    return this.i2c.targetState.DacAdaptive;
                }
            }

        }

        /// <summary>
        /// Returns whether or not an adaptive mode is enabled (instead of returning just the state of a single target's member).
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public bool GetAdaptiveMode(Enums.AICTargetProcessor tp, Enums.AICCoefArea coefArea)
        {
            bool adaptiveModeActive = false;
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return false;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }

                    /*The book/page/register will be different depending on the device family:
                     * 1st Gen -- Processor book page** and register 1
                     * 2nd Gen -- Root instruction page, register 63 +2 (proc)or+21(coefArea)
                     * 
                     * ** Page, for ADC, will always be 0.  For DAC, the Section map defines the page*/
                    int book, page, reg;
                    // The book, page and register come from MemorySupport for the device,
                    // processor and area, as the comment above describes, and only book and page
                    // are applied; the read below always uses register 1.
                    this.memorySupport.GetCoefControlBookPageAndRegister(this.i2c.targetState.Device, tp, coefArea, out book, out page, out reg);
                    this.SetMemoryBook(book);
                    this.SetMemoryPage(page);
                    /*Bit 2 of the coef control register is adaptive mode READ ONLY - Bit 1 of the register is write only*/
                    byte[] deviceData = new byte[1];
                    this.i2c.I2CLoggingComment = "//Read device data to determine if Adaptive Mode enabled";
                    this.i2c.Read((byte)0x01, 1, ref deviceData);
                    // Bit 0x04 of the control value is the adaptive flag. The same value also
                    // refreshes the cached flag and buffer selection for this area.
                    adaptiveModeActive = (deviceData[0] & 0x04) == 0 ? false : true;
                    this.CheckForAdaptiveState(tp, coefArea, deviceData);
                }
                catch (ArgumentException ax)
                {
                    SDS_Debug.Print(ax.Message);
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return adaptiveModeActive;
        }

        public void SetAdaptiveMode(Enums.AICTargetProcessor tp, Enums.AICCoefArea coefArea, bool active)
        {
            using (Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }
                    try
                    {
                        /*The book/page/register will be different depending on the device family:
                         * 1st Gen -- Processor book page** and register 1
                         * 2nd Gen -- Root instruction page, register 63 +2 (proc)or+21(coefArea)
                         * 
                         * ** Page, for ADC, will always be 0.  For DAC, the Section map defines the page*/
                        int book, page, reg;
                        byte[] deviceData = new byte[1];
                        this.memorySupport.GetCoefControlBookPageAndRegister(this.i2c.targetState.Device, tp, coefArea, out book, out page, out reg);
                        this.SetMemoryBook(book);
                        this.SetMemoryPage(page);
                        /*Bit 2 of the coef control register is adaptive mode READ ONLY - Bit 1 of the register is write only*/
                        byte[] tempData = new byte[1];
                        // Reads the control value first, so only bit 0x04 changes and the other
                        // bits are written back as read (0xfb clears just that bit).
                        this.i2c.Read((byte)0x01, 1, ref tempData);
                        if (active)
                        {
                            deviceData[0] = (byte)(tempData[0] | 0x04);
                        }
                        else
                        {
                            tempData[0] = (byte)(tempData[0] & 0xfb);
                            deviceData[0] = tempData[0];
                        }

                        this.i2c.Write(false, (byte)0x01, 1, deviceData);
                        int numAttempts = 0;
                        // When enabling from a value without the bit, polls register 1 every 100
                        // ms, at most ten times, and stops once bit 0x04 reads set. If the bit was
                        // already set, the loop is skipped. When disabling, tempData already has
                        // the bit clear, so the loop keeps reading until ten attempts pass or the
                        // bit reads set.
                        while (numAttempts++ < 10 && ((tempData[0] & 0x04) == 0))
                        {
                            Thread.Sleep(100);
                            try
                            {
                                this.i2c.Read((byte)0x01, 1, ref tempData);
                                if (active && ((tempData[0] & 0x04) != 0))
                                {
                                    break;
                                }
                            }
                            catch (ArgumentException)
                            {
                                // A failed read clears the cached adaptive flag for the processor
                                // (on Type C devices, both DAC areas whatever coefArea was) and
                                // returns without updating the buffer selection.
                                switch (tp)
                                {
                                    case Enums.AICTargetProcessor.ADC:
                                        this.i2c.targetState.AdcAdaptive = false;
                                        break;
                                    case Enums.AICTargetProcessor.DAC:
                                        if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device))
                                        {
                                            this.i2c.targetState.DacCoef1Adaptive = false;
                                            this.i2c.targetState.DacCoef2Adaptive = false;
                                        }
                                        else
                                        {
                                            this.i2c.targetState.DacAdaptive = false;
                                        }
                                        break;
                                }
                                return;
                            }
                        }
                        // Updates the cache from the last value read, or from the locally changed
                        // value when no read was made in the loop.
                        this.CheckForAdaptiveState(tp, coefArea, tempData);
                    }
                    catch (ArgumentException ax)
                    {
                        SDS_Debug.Print(ax.Message);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
        }

public int SetTargetIP(bool enableTCPCommunication, bool enableSPICommunication, string targetIPAddress, ushort targetIPPort)
        {
            // Passes straight to the connection object without taking the mutex.
            return this.I2C.SetTargetIP(enableTCPCommunication, enableSPICommunication, targetIPAddress, targetIPPort);
        }

        public void SetMemoryBook(int book)
        {
            SDS_Debug.Print(String.Format("SetMemoryBook (book={0})", book));

            // Page
            byte[] pageByte = new byte[1];
            // Book
            byte[] bookByte = new byte[1];

            if (Enums.IsMiniDSPTypeC(this.i2c.targetState.Device) && book != -1)
            {
                // Only Type C devices get book writes, and -1 skips them; other devices return
                // without touching the device. Here pageByte carries the book number and bookByte
                // carries zero.
                pageByte[0] = (byte)book;
                bookByte[0] = 0;

                // Book swtiching used only on MiniDSP TX
                if (this.i2c.targetState.Book == book)
                {
                    return;
                }

                // Set the Page to 0
                this.i2c.I2CLoggingComment = String.Format("//Setting Page: 0x{0:x}", bookByte[0]);
                // Page 0 is written before the book, and the cached page becomes 0, so the
                // SetMemoryPage call that callers make next writes any non-zero page again.
                if (this.i2c.Write(false, 0, 1, bookByte) == I2CStatus.Success)
                {
                    // Up the page interally
                    this.i2c.targetState.Page = 0;
                }

                // Set the Book
                this.i2c.I2CLoggingComment = String.Format("//Setting Book: 0x{0:x}", pageByte[0]);
                // The cached book is updated only when the write succeeds, so a failed write is
                // tried again on the next call for that book.
                if (this.i2c.Write(false, 0x7F, 1, pageByte) == I2CStatus.Success)
                {
                    // Store the new Book
                    this.i2c.targetState.Book = (byte)book;
                }
            }
        }

        public void SetMemoryPage(int page)
        {
            SDS_Debug.Print(String.Format("SetMemoryPage (page={0})", page));
            byte[] pageByte = new byte[1];
            pageByte[0] = (byte)page;
            // I2CPage is updated even when the page write is skipped, so the connection always
            // knows the intended page.
            this.i2c.I2CPage = page;
            // Skips the write when the cached page already matches. The cache is only correct if
            // every page change goes through this method or SetMemoryBook.
            if (this.i2c.targetState.Page == page)
            {
                return;
            }
            this.i2c.I2CLoggingComment = String.Format("//Setting Page: 0x{0:x}", pageByte[0]);
            this.i2c.Write(false, 0, 1, pageByte);
            // The cache is updated whether or not the write succeeded.
            this.i2c.targetState.Page = (byte)page;
        }

        public int GetStartingCoefPage(Enums.AICTargetProcessor tp)
        {
            Enums.AICMemorySelect memSelect = (tp == Enums.AICTargetProcessor.ADC) ? Enums.AICMemorySelect.ADC_COEFF : Enums.AICMemorySelect.DAC_COEFF;
            int book, page, reg;
            // Maps linear address 0 of the ADC or DAC coefficient memory and returns only its
            // page, without touching the device.
            this.memorySupport.GetBookPageAndRegister(this.i2c.targetState.Device, 0, memSelect, out book, out page, out reg);
            return page;
        }

        public long GetBoardSamplingRate()
        {
            return this.i2c.GetBoardSamplingRate();
        }

        public bool ProgramEEPROM(int nFlowSampleRate, string strPath)
        {
            bool status = this.i2c.ProgramEEPROM(nFlowSampleRate, strPath);
            // Waits two seconds after programming, whatever the result, before returning the
            // status.
            System.Threading.Thread.Sleep(2000);//Delay to allow the ADC/DAC chip to settle, Sometimes when programming 
            return status;
        }

        public bool SetBoardType(byte[] asciiCode)
        {
            bool ok = false;
            using(Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return false;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }

                    try
                    {
                        // The board type write runs under the mutex; an ArgumentException is
                        // logged and the method returns false.
                        ok = this.i2c.SetBoardType(asciiCode);
                    }
                    catch (ArgumentException ex)
                    {
                        SDS_Debug.Print(ex.Message);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return ok;
        }

        public string GetBoardType()
        {
            string boardType = "";
            using(Mutex hw = new Mutex(false, MutexId))
            {
                bool weAquired = false;
                try
                {
                    try
                    {
                        weAquired = hw.WaitOne();
                        if (!weAquired)
                        {
                            return "";
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        weAquired = true;
                    }

                    try
                    {
                        // Read under the mutex; an empty string is returned when the mutex is not
                        // acquired or the read throws an ArgumentException.
                        boardType = this.i2c.GetBoardType();
                    }
                    catch (ArgumentException ex)
                    {
                        SDS_Debug.Print(ex.Message);
                    }
                }
                finally
                {
                    if (weAquired)
                    {
                        hw.ReleaseMutex();
                    }
                }
            }
            return boardType;
        }
    }
}
