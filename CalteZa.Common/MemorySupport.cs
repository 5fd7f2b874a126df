/*
 * Holds per-device tables that describe the memories of four processor families (uDSP, sCPU, the
 * miniDSP memories under the AIC names, and TAS) and answers lookups against them. The first
 * MemorySupport construction fills a set of static two-level dictionaries, keyed first by
 * Enums.DeviceType and then by a family-specific memory selector. They hold logical widths,
 * default Q values, stored widths, address widths, and inclusive physical and user-allocation
 * maxima, and every later instance reuses them. The getters are overloaded on the selector's enum
 * type and throw ArgumentException for unknown devices or memories; the AIC and TAS paths also
 * treat a stored -1 as absent. Higher-level methods combine these lookups to validate addresses,
 * size coefficient areas and turn an address into a book, page and register.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CalteZa.Common
{
    /// <summary>
    /// This class contains data about various device memories
    /// </summary>
    public class MemorySupport
    {
        // All widths, default Q sizes and M values are in bits
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryWidth;
        /// <summary>
        /// Default Q per uDSP memory, the number of fractional bits in its fixed-point words.
        /// GetMemoryDefaultM subtracts it from uDSPMemoryWidth to get M, so a 24-bit word with Q 23
        /// has M 1. Instruction holds -1 on every uDSP device, and the uDSP getters return that -1
        /// as it is rather than throwing.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryDefaultQ;
        /// <summary>
        /// Bits a word takes when stored, as opposed to its logical width in uDSPMemoryWidth. For
        /// every uDSP device filled here the two tables agree entry for entry, while the AIC and
        /// TAS tables often store words wider than their logical width.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryStoreWidth;
        /// <summary>
        /// Address bits per uDSP memory. For every uDSP entry the inclusive maximum in
        /// uDSPMemoryMaxAddress equals 2^width - 1: 11 bits give 2047, 13 bits give 8191.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryAddressWidth;
        // Max addresses are inclusive
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryMaxAddress;
        /// <summary>
        /// Highest address open to user allocation, inclusive. For the uDSP devices it equals the
        /// physical maximum. In the AIC tables it can sit below the physical maximum, which leaves
        /// a top slice that the user checks reject but IsMemoryAddressValid still accepts.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>> uDSPMemoryMaxUserAllocationAddress;
        /// <summary>
        /// Accumulator width in bits, keyed by device alone with no memory selector. GetAccWidth
        /// reads it for every device other than sCPU.
        /// </summary>
        private static Dictionary<Enums.DeviceType, int> uDSPAccWidth;

        /// <summary>
        /// sCPU counterparts of the uDSP tables, keyed by Enums.sCPUMemorySelect. The constructor
        /// fills only the Coefficient and Data keys, so any other selector value makes the sCPU
        /// getters throw.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryWidth;
        /// <summary>
        /// Both sCPU default Q entries are -1. The sCPU GetMemoryDefaultQ and GetMemoryDefaultM
        /// return this value without throwing.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryDefaultQ;
        /// <summary>
        /// Stored width equals logical width for both sCPU memories: 6 bits for Coefficient and 8
        /// for Data.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryStoreWidth;
        /// <summary>
        /// 12 address bits for Coefficient and 8 for Data, which match the inclusive maxima 4095
        /// and 255 in sCPUMemoryMaxAddress.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryAddressWidth;
        // Max addresses are inclusive
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryMaxAddress;
        /// <summary>
        /// The sCPU user-allocation maxima equal the physical maxima, so the whole of each sCPU
        /// memory is open to allocation.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>> sCPUMemoryMaxUserAllocationAddress;
        /// <summary>
        /// One accumulator width for the sCPU device. GetAccWidth reads it only when the device is
        /// Enums.DeviceType.sCPU.
        /// </summary>
        private static Dictionary<Enums.DeviceType, int> sCPUAccWidth;

        /// <summary>
        /// miniDSP tables keyed by Enums.AICMemorySelect, covering the instruction, coefficient and
        /// data memories of the A side and the D side. A value of -1 marks a memory the device
        /// lacks; HasMemory and every AIC getter test for it. Several devices are added with one
        /// shared inner dictionary object, so a change made through one device key is seen by every
        /// device that shares that object.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryWidth;
        /// <summary>
        /// Instruction memories hold -1, so the AIC GetMemoryDefaultQ and GetMemoryDefaultM throw
        /// for them. Coefficient and data memories hold values such as 23 and 29, or 15 and 22 to
        /// 25 on the narrower devices.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryDefaultQ;
        /// <summary>
        /// Bits each word occupies in storage, often wider than its logical width. AIC3254
        /// coefficients, for example, are 24 bits wide but stored in 32, and TSC2117 A-side
        /// instructions are 20 bits wide but stored in 24.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryStoreWidth;
        /// <summary>
        /// Address bits per miniDSP memory. They do not always match the maxima: the AIC3262 group
        /// has 13 bits on every memory, yet its maxima stay well below 8191.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryAddressWidth;
        // Max addresses are inclusive
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryMaxAddress;
        /// <summary>
        /// Inclusive upper limit for user allocation. For several devices it sits below the
        /// physical maximum, such as AIC3254 A_Data with 895 against 1023. IsMemoryUserAddressValid
        /// and IsMemoryAddressAccessible reject the addresses above this limit, while
        /// IsMemoryAddressValid accepts them.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>> AICMemoryMaxUserAllocationAddress;
        private static Dictionary<Enums.DeviceType, int> AICAccWidth;

        /// <summary>
        /// TAS tables keyed by Enums.TASMemorySelect. An entry of -1 marks a memory the device
        /// lacks, such as BIQUAD_COEF on TAS3108 or UniversalAddress on TAS5754, and HasMemory
        /// reports those memories as absent.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryWidth;
        /// <summary>
        /// TAS default Q values. EEPROMCoef is -1 on every TAS device, and Param is -1 on every
        /// device except TAS3108, so the TAS Q and M getters throw for those memories.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryDefaultQ;
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryStoreWidth;
        /// <summary>
        /// Not every memory has a key here. TAS3108 has no EEPROMCoef or Param entry, so
        /// GetMemoryAddressWidth throws ArgumentException for them even though HasMemory reports
        /// them present.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryAddressWidth;
        // Max addresses are inclusive
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryMaxAddress;
        /// <summary>
        /// TAS user-allocation maxima. No device has an EEPROMCoef or Param key here, so
        /// IsMemoryUserAddressValid and IsMemoryAddressAccessible throw for those memories, while
        /// IsMemoryAddressValid can still answer for EEPROMCoef.
        /// </summary>
        private static Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>> TASMemoryMaxUserAllocationAddress;
        private static Dictionary<Enums.DeviceType, int> TASAccWidth;

        /// <summary>
        /// Static guard shared by all instances. The first constructor sets it and fills every
        /// table, and later constructors skip the whole body. The static
        /// GetHomeAudioDAP_JumpTableInfo does not depend on it; the instance methods can only run
        /// after some constructor has run.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// Every instance reads the same static tables, so constructing another MemorySupport costs
        /// only the flag test. Dictionary.Add throws ArgumentException on a repeated key, so
        /// listing a device twice under one table would stop the fill at that Add.
        /// </summary>
        public MemorySupport()
        {
            if (!initialized)
            {
                initialized = true;

                // The outer dictionaries are created first. Each device block below then builds
                // its inner dictionaries and adds them under the device key, one table at a time.
                uDSPMemoryWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPMemoryDefaultQ = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPMemoryStoreWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPMemoryAddressWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPMemoryMaxAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPMemoryMaxUserAllocationAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.uDSPMemorySelect, int>>();
                uDSPAccWidth = new Dictionary<Enums.DeviceType, int>();
            
                sCPUMemoryWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUMemoryDefaultQ = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUMemoryStoreWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUMemoryAddressWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUMemoryMaxAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUMemoryMaxUserAllocationAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.sCPUMemorySelect, int>>();
                sCPUAccWidth = new Dictionary<Enums.DeviceType, int>();


                AICMemoryWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICMemoryDefaultQ = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICMemoryStoreWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICMemoryAddressWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICMemoryMaxAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICMemoryMaxUserAllocationAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.AICMemorySelect, int>>();
                AICAccWidth = new Dictionary<Enums.DeviceType, int>();


                TASMemoryWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASMemoryDefaultQ = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASMemoryStoreWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASMemoryAddressWidth = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASMemoryMaxAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASMemoryMaxUserAllocationAddress = new Dictionary<Enums.DeviceType, Dictionary<Enums.TASMemorySelect, int>>();
                TASAccWidth = new Dictionary<Enums.DeviceType, int>();


                // All widths, default Q sizes and M values are in bits
                // uDSP Device
                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryWidth = new Dictionary<Enums.uDSPMemorySelect,int>();
                // uDSP01 has 27-bit instruction words and 32-bit coefficient and data words. With
                // the default Q of 31 below, GetMemoryDefaultM gives 32 - 31 = 1 for Data as well
                // as Coefficient.
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Instruction, 27);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Coefficient, 32);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Data, 32);
                uDSPMemoryWidth.Add(Enums.DeviceType.uDSP01, uTempMemoryWidth);

                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryDefaultQ = new Dictionary<Enums.uDSPMemorySelect,int>();
                // -1 for Instruction means the memory has no default Q. The uDSP GetMemoryDefaultQ
                // returns that -1 unchanged, and GetMemoryDefaultM passes it through instead of
                // subtracting it from the width.
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Instruction, -1);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Coefficient, 31);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Data, 31);
                uDSPMemoryDefaultQ.Add(Enums.DeviceType.uDSP01, uTempMemoryDefaultQ);

                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryStoreWidth = new Dictionary<Enums.uDSPMemorySelect,int>();
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Instruction, 27);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Coefficient, 32);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Data, 32);
                uDSPMemoryStoreWidth.Add(Enums.DeviceType.uDSP01, uTempMemoryStoreWidth);

                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryAddressWidth = new Dictionary<Enums.uDSPMemorySelect,int>();
                // 11 address bits give 2^11 = 2048 instruction words, hence the inclusive maximum
                // 2047 below; 10 bits give 1024 words and the maximum 1023 for Coefficient and
                // Data.
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Instruction, 11);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Coefficient, 10);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Data, 10);
                uDSPMemoryAddressWidth.Add(Enums.DeviceType.uDSP01, uTempMemoryAddressWidth);

                // Max addresses are inclusive
                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryMaxAddress = new Dictionary<Enums.uDSPMemorySelect,int>();
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Instruction, 2047);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Coefficient, 1023);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Data, 1023);
                uDSPMemoryMaxAddress.Add(Enums.DeviceType.uDSP01, uTempMemoryMaxAddress);

                // Max addresses are inclusive
                Dictionary<Enums.uDSPMemorySelect, int> uTempMemoryMaxUserAllocationAddress = new Dictionary<Enums.uDSPMemorySelect,int>();
                // The user-allocation limits repeat the physical maxima, so IsMemoryAddressValid
                // and the uDSP user limit agree for every uDSP01 address.
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Instruction, 2047);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Coefficient, 1023);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Data, 1023);
                uDSPMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.uDSP01, uTempMemoryMaxUserAllocationAddress);

                // uDSP01 has a 68-bit accumulator. GetAccWidth returns this value for the device.
                uDSPAccWidth.Add(Enums.DeviceType.uDSP01, 68);

                // All widths, default Q sizes and M values are in bits
                // uDSP Device
                uTempMemoryWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Instruction, 27);
                // uDSP02 keeps uDSP01's instruction width and address layout but narrows
                // coefficient and data words to 24 bits. With the default Q of 23 below, M is 24 -
                // 23 = 1.
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Coefficient, 24);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Data, 24);
                uDSPMemoryWidth.Add(Enums.DeviceType.uDSP02, uTempMemoryWidth);

                uTempMemoryDefaultQ = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Instruction, -1);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Coefficient, 23);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Data, 23);
                uDSPMemoryDefaultQ.Add(Enums.DeviceType.uDSP02, uTempMemoryDefaultQ);

                uTempMemoryStoreWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Instruction, 27);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Coefficient, 24);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Data, 24);
                uDSPMemoryStoreWidth.Add(Enums.DeviceType.uDSP02, uTempMemoryStoreWidth);

                uTempMemoryAddressWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Instruction, 11);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Coefficient, 10);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Data, 10);
                uDSPMemoryAddressWidth.Add(Enums.DeviceType.uDSP02, uTempMemoryAddressWidth);

                // Max addresses are inclusive
                uTempMemoryMaxAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Instruction, 2047);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Coefficient, 1023);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Data, 1023);
                uDSPMemoryMaxAddress.Add(Enums.DeviceType.uDSP02, uTempMemoryMaxAddress);

                // Max addresses are inclusive
                uTempMemoryMaxUserAllocationAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Instruction, 2047);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Coefficient, 1023);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Data, 1023);
                uDSPMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.uDSP02, uTempMemoryMaxUserAllocationAddress);

                // uDSP02 has a 52-bit accumulator, against 68 bits for uDSP01 and uDSP03.
                uDSPAccWidth.Add(Enums.DeviceType.uDSP02, 52);

                // All widths, default Q sizes and M values are in bits
                // uDSP Device
                uTempMemoryWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                // uDSP03 widens instructions to 32 bits and enlarges all three memories. The
                // address widths below are 14, 13 and 12 bits, which give the maxima 16383, 8191
                // and 4095.
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Instruction, 32);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Coefficient, 32);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Data, 32);
                uDSPMemoryWidth.Add(Enums.DeviceType.uDSP03, uTempMemoryWidth);

                uTempMemoryDefaultQ = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Instruction, -1);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Coefficient, 31);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Data, 31);
                uDSPMemoryDefaultQ.Add(Enums.DeviceType.uDSP03, uTempMemoryDefaultQ);

                uTempMemoryStoreWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Instruction, 32);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Coefficient, 32);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Data, 32);
                uDSPMemoryStoreWidth.Add(Enums.DeviceType.uDSP03, uTempMemoryStoreWidth);

                uTempMemoryAddressWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Instruction, 14);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Coefficient, 13);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Data, 12);
                uDSPMemoryAddressWidth.Add(Enums.DeviceType.uDSP03, uTempMemoryAddressWidth);

                // Max addresses are inclusive
                uTempMemoryMaxAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                // Each maximum is 2^width - 1 for the address widths just above, for example 2^12
                // - 1 = 4095 for Data.
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Instruction, 16383);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Coefficient, 8191);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Data, 4095);
                uDSPMemoryMaxAddress.Add(Enums.DeviceType.uDSP03, uTempMemoryMaxAddress);

                // Max addresses are inclusive
                uTempMemoryMaxUserAllocationAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Instruction, 16383);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Coefficient, 8191);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Data, 4095);
                uDSPMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.uDSP03, uTempMemoryMaxUserAllocationAddress);

                uDSPAccWidth.Add(Enums.DeviceType.uDSP03, 68);

                // All widths, default Q sizes and M values are in bits
                // uDSP Device
                uTempMemoryWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                // uDSP04 combines uDSP03's 32-bit instructions and address spaces with uDSP02's
                // 24-bit coefficient and data words and its 52-bit accumulator.
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Instruction, 32);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Coefficient, 24);
                uTempMemoryWidth.Add(Enums.uDSPMemorySelect.Data, 24);
                uDSPMemoryWidth.Add(Enums.DeviceType.uDSP04, uTempMemoryWidth);

                uTempMemoryDefaultQ = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Instruction, -1);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Coefficient, 23);
                uTempMemoryDefaultQ.Add(Enums.uDSPMemorySelect.Data, 23);
                uDSPMemoryDefaultQ.Add(Enums.DeviceType.uDSP04, uTempMemoryDefaultQ);

                uTempMemoryStoreWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Instruction, 32);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Coefficient, 24);
                uTempMemoryStoreWidth.Add(Enums.uDSPMemorySelect.Data, 24);
                uDSPMemoryStoreWidth.Add(Enums.DeviceType.uDSP04, uTempMemoryStoreWidth);

                uTempMemoryAddressWidth = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Instruction, 14);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Coefficient, 13);
                uTempMemoryAddressWidth.Add(Enums.uDSPMemorySelect.Data, 12);
                uDSPMemoryAddressWidth.Add(Enums.DeviceType.uDSP04, uTempMemoryAddressWidth);

                // Max addresses are inclusive
                uTempMemoryMaxAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Instruction, 16383);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Coefficient, 8191);
                uTempMemoryMaxAddress.Add(Enums.uDSPMemorySelect.Data, 4095);
                uDSPMemoryMaxAddress.Add(Enums.DeviceType.uDSP04, uTempMemoryMaxAddress);

                // Max addresses are inclusive
                uTempMemoryMaxUserAllocationAddress = new Dictionary<Enums.uDSPMemorySelect, int>();
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Instruction, 16383);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Coefficient, 8191);
                uTempMemoryMaxUserAllocationAddress.Add(Enums.uDSPMemorySelect.Data, 4095);
                uDSPMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.uDSP04, uTempMemoryMaxUserAllocationAddress);

                uDSPAccWidth.Add(Enums.DeviceType.uDSP04, 52);



                // sCPU has only Coefficient and Data memories, with 6-bit and 8-bit words. Asking
                // any sCPU getter for another selector throws ArgumentException, because no key
                // exists for it.
                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryWidth1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                tempsCPUMemoryWidth1.Add(Enums.sCPUMemorySelect.Coefficient, 6);
                tempsCPUMemoryWidth1.Add(Enums.sCPUMemorySelect.Data, 8);
                sCPUMemoryWidth.Add(Enums.DeviceType.sCPU, tempsCPUMemoryWidth1);

                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryDefaultQ1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                // Both default Q entries are -1. The sCPU GetMemoryDefaultQ and GetMemoryDefaultM
                // therefore return -1 for either memory.
                tempsCPUMemoryDefaultQ1.Add(Enums.sCPUMemorySelect.Coefficient, -1);
                tempsCPUMemoryDefaultQ1.Add(Enums.sCPUMemorySelect.Data, -1);
                sCPUMemoryDefaultQ.Add(Enums.DeviceType.sCPU, tempsCPUMemoryDefaultQ1);

                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryStoreWidth1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                tempsCPUMemoryStoreWidth1.Add(Enums.sCPUMemorySelect.Coefficient, 6);
                tempsCPUMemoryStoreWidth1.Add(Enums.sCPUMemorySelect.Data, 8);
                sCPUMemoryStoreWidth.Add(Enums.DeviceType.sCPU, tempsCPUMemoryStoreWidth1);

                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryAddressWidth1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                tempsCPUMemoryAddressWidth1.Add(Enums.sCPUMemorySelect.Coefficient, 12);
                tempsCPUMemoryAddressWidth1.Add(Enums.sCPUMemorySelect.Data, 8);
                sCPUMemoryAddressWidth.Add(Enums.DeviceType.sCPU, tempsCPUMemoryAddressWidth1);

                // Max addresses are inclusive
                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryMaxAddress1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                // 12 and 8 address bits give the inclusive maxima 4095 and 255, so
                // IsMemoryAddressValid accepts Data addresses 0 to 255.
                tempsCPUMemoryMaxAddress1.Add(Enums.sCPUMemorySelect.Coefficient, 4095);
                tempsCPUMemoryMaxAddress1.Add(Enums.sCPUMemorySelect.Data, 255);
                sCPUMemoryMaxAddress.Add(Enums.DeviceType.sCPU, tempsCPUMemoryMaxAddress1);

                // Max addresses are inclusive
                Dictionary<Enums.sCPUMemorySelect, int> tempsCPUMemoryMaxUserAllocationAddress1 = new Dictionary<Enums.sCPUMemorySelect, int>();
                tempsCPUMemoryMaxUserAllocationAddress1.Add(Enums.sCPUMemorySelect.Coefficient, 4095);
                tempsCPUMemoryMaxUserAllocationAddress1.Add(Enums.sCPUMemorySelect.Data, 255);
                sCPUMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.sCPU, tempsCPUMemoryMaxUserAllocationAddress1);

                // sCPU has an 8-bit accumulator, the only entry in sCPUAccWidth.
                sCPUAccWidth.Add(Enums.DeviceType.sCPU, 8);








                
                /* AIC3254, AIC3253, AIC3256 */
                Dictionary<Enums.AICMemorySelect, int> tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // One inner dictionary per table serves AIC3254, AIC3253 and AIC3256. The same
                // object is added under all three keys, so these devices always report identical
                // values. Instruction and coefficient words are 24 bits and data words are 32.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3254, tempmemwidth);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3253, tempmemwidth);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3256, tempmemwidth);

                Dictionary<Enums.AICMemorySelect, int> tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                // Default Q is 23 for coefficients and 29 for data. With widths 24 and 32,
                // GetMemoryDefaultM returns 24 - 23 = 1 and 32 - 29 = 3, and M is 3 for data on
                // both sides.
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3254, tempdefq);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3253, tempdefq);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3256, tempdefq);

                Dictionary<Enums.AICMemorySelect, int> tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // Every memory of these three devices is stored in 32 bits, even where the logical
                // width is 24.
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3254, tempstrwidth);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3253, tempstrwidth);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3256, tempstrwidth);

                Dictionary<Enums.AICMemorySelect, int> tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // 10, 9 and 10 address bits match the physical maxima 1023, 511 and 1023 below, on
                // both the A side and the D side.
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3254, tempadrwidth);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3253, tempadrwidth);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3256, tempadrwidth);

                Dictionary<Enums.AICMemorySelect, int> tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3254, tempmaxadr);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3253, tempmaxadr);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3256, tempmaxadr);

                Dictionary<Enums.AICMemorySelect, int> tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                // The user maxima trim the top of three memories: A_Data stops at 895 of 1023,
                // D_Coef at 508 of 511 and D_Data at 893 of 1023. IsMemoryUserAddressValid rejects
                // an A_Data address of 900, while IsMemoryAddressValid accepts it.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 895);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 508);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 893);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3254, tempmaxuseradr);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3253, tempmaxuseradr);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3256, tempmaxuseradr);



                /* DAC3220 */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // DAC3220 has only the D-side processor. Every A-side entry in each table is -1,
                // so HasMemory returns false for those memories and the getters throw. Its D side
                // matches AIC3254 except for a larger instruction space.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.DAC3220, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.DAC3220, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.DAC3220, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                // 12 instruction address bits give the maximum of 4095 below, against 1023 on
                // AIC3254; coefficient and data addressing stay the same.
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 12);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.DAC3220, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 4095);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.DAC3220, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 4095);
                // The D-side user limits 508 and 893 repeat AIC3254's, while instruction
                // allocation may use the full 4095.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 508);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 893);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.DAC3220, tempmaxuseradr);



                /* AIC3262, AIC3263, AIC3266, AIC3268 */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3262A, AIC3262B and AIC3262D share one inner dictionary per table.
                // Instructions widen to 32 bits while coefficients stay at 24 and data at 32.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3262A, tempmemwidth);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3262B, tempmemwidth);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3262D, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3262A, tempdefq);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3262B, tempdefq);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3262D, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3262A, tempstrwidth);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3262B, tempstrwidth);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3262D, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // All six memories use 13 address bits, although the maxima below stay under the
                // 8191 that 13 bits would allow.
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3262A, tempadrwidth);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3262B, tempadrwidth);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3262D, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                // The coefficient maxima span several separate areas. For devices that
                // Enums.IsMiniDSPTypeC accepts, IsMemoryAddressValid and IsMemoryUserAddressValid
                // test membership in the areas from GetMemoryAreaMinAddress and GetMemoryAreaSize,
                // not just this bound.
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3262A, tempmaxadr);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3262B, tempmaxadr);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3262D, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                // The user maxima equal the physical maxima for this group, so the user checks
                // reject nothing more than the physical and area checks do.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3262A, tempmaxuseradr);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3262B, tempmaxuseradr);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3262D, tempmaxuseradr);

                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3266A gets its own dictionaries holding the same values as the AIC3262 group.
                // Because they are separate objects, changing one of them does not affect the
                // AIC3262 devices.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3266A, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3266A, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3266A, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3266A, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3266A, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3266A, tempmaxuseradr);

                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3263 repeats the AIC3262 values in dictionaries of its own.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3263, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3263, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3263, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3263, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3263, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3263, tempmaxuseradr);

                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3268 also repeats the AIC3262 values in its own dictionaries.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3268, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3268, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3268, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3268, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3268, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 1535);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3268, tempmaxuseradr);



                /* AIC3265, AIC3285 */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3265A follows the AIC3262 values except for its 24-bit stored coefficient
                // widths and an A-side instruction maximum of 2047.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3265A, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3265A, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                // For AIC3265A, the stored widths of the coefficient memories differ from the 32
                // bits used elsewhere in the family: A_Coef and D_Coef are both stored in 24 bits.
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3265A, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3265A, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                // A_Instr reaches 2047 here against 1535 in the AIC3262 group; all other maxima
                // match that group.
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 2047);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3265A, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 2047);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 3071);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 3071);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 2559);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3265A, tempmaxuseradr);


                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC3285A keeps AIC3265A's word widths and 24-bit stored coefficients but has the
                // largest address spaces in the miniDSP tables.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.AIC3285A, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 29);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC3285A, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC3285A, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 13);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 13);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC3285A, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                // Both instruction spaces reach 8191, the full 13-bit range. A_Data 2175, D_Coef
                // 2687 and D_Data 4095 also differ from the rest of the family.
                // IsMemoryAddressValid checks this maximum before any area test, so D_Coef
                // addresses above 2687 are rejected here.
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 8191);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 2175);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 8191);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 2687);     // this is the absolute max, but there are unused gaps, see below
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 4095);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC3285A, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 8191);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 2815);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 2175);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 8191);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 2687);   // this is the absolute max, but there are unused gaps, see below
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 4095);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC3285A, tempmaxuseradr);



                /* TSC2117 Area A */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // TSC2117 uses narrower words than the AIC families: 20-bit A-side and 24-bit
                // D-side instructions, 16-bit coefficients, and 24-bit A-side against 28-bit
                // D-side data.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 20);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryWidth.Add(Enums.DeviceType.TSC2117, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                // Q 15 on 16-bit coefficients gives M 1. Data Q 22 on 24 bits gives M 2 and Q 25
                // on 28 bits gives M 3, the same numbers that GetAccumlatorMValue returns for ADC
                // and DAC on this device.
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 22);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 25);
                AICMemoryDefaultQ.Add(Enums.DeviceType.TSC2117, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryStoreWidth.Add(Enums.DeviceType.TSC2117, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // The A side has 9, 7 and 8 address bits, which would allow 511, 127 and 255, but
                // the A_Instr maximum below is 383, less than the 9-bit range.
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 7);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 8);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.TSC2117, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 383);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 255);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.TSC2117, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 383);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                // A_Data user allocation stops at 254, one below the physical 255. D_Data stops at
                // 893, as on AIC3254.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 254);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 893);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TSC2117, tempmaxuseradr);



                /* AIC36 Area A */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // AIC36 repeats TSC2117's tables except that A_Instr reaches 511, the full 9-bit
                // range.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 20);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryWidth.Add(Enums.DeviceType.AIC36, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 22);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 25);
                AICMemoryDefaultQ.Add(Enums.DeviceType.AIC36, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryStoreWidth.Add(Enums.DeviceType.AIC36, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 7);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 8);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.AIC36, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 255);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.AIC36, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 254);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 893);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.AIC36, tempmaxuseradr);



                /* ADC3001/2 */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // ADC3001 and ADC3101 share one dictionary per table and have only the A-side
                // processor. Every D-side entry is -1, so HasMemory reports the D side absent and
                // GetBookPageAndRegister rejects it.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 20);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryWidth.Add(Enums.DeviceType.ADC3001, tempmemwidth);
                AICMemoryWidth.Add(Enums.DeviceType.ADC3101, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, 22);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryDefaultQ.Add(Enums.DeviceType.ADC3001, tempdefq);
                AICMemoryDefaultQ.Add(Enums.DeviceType.ADC3101, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryStoreWidth.Add(Enums.DeviceType.ADC3001, tempstrwidth);
                AICMemoryStoreWidth.Add(Enums.DeviceType.ADC3101, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 7);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, 8);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryAddressWidth.Add(Enums.DeviceType.ADC3001, tempadrwidth);
                AICMemoryAddressWidth.Add(Enums.DeviceType.ADC3101, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 255);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryMaxAddress.Add(Enums.DeviceType.ADC3001, tempmaxadr);
                AICMemoryMaxAddress.Add(Enums.DeviceType.ADC3101, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, 127);
                // A_Data user allocation stops at 254 of 255, as on TSC2117.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, 254);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, -1);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.ADC3001, tempmaxuseradr);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.ADC3101, tempmaxuseradr);

                /* DAC31XX */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                // DAC31XX carries TSC2117's D-side values, with 24-bit instructions, 16-bit
                // coefficients and 28-bit data, and has no A side.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryWidth.Add(Enums.DeviceType.DAC31XX, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 15);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 25);
                AICMemoryDefaultQ.Add(Enums.DeviceType.DAC31XX, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 24);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 16);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 28);
                AICMemoryStoreWidth.Add(Enums.DeviceType.DAC31XX, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 9);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.DAC31XX, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.DAC31XX, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 1023);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 511);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 893);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.DAC31XX, tempmaxuseradr);


                /* PCM51XX */
                tempmemwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                // PCM51XX has only a D side. It has 25-bit instructions, 24-bit coefficients and
                // 32-bit data, and all three are stored in 32 bits.
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 25);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 24);
                tempmemwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryWidth.Add(Enums.DeviceType.PCM51XX, tempmemwidth);

                tempdefq = new Dictionary<Enums.AICMemorySelect, int>();
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Instr, -1);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 23);
                tempdefq.Add(Enums.AICMemorySelect.miniDSP_D_Data, 29);
                AICMemoryDefaultQ.Add(Enums.DeviceType.PCM51XX, tempdefq);

                tempstrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 32);
                tempstrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 32);
                AICMemoryStoreWidth.Add(Enums.DeviceType.PCM51XX, tempstrwidth);

                tempadrwidth = new Dictionary<Enums.AICMemorySelect, int>();
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 10);
                tempadrwidth.Add(Enums.AICMemorySelect.miniDSP_D_Data, 10);
                AICMemoryAddressWidth.Add(Enums.DeviceType.PCM51XX, tempadrwidth);

                tempmaxadr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                // The instruction space reaches 4095 and coefficients 1023. GetMemoryMaxRAMAddress
                // caps D_Instr and D_Coef at 511 for this device, and GetMemoryAreaSize uses that
                // cap in adaptive mode.
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 4095);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 1023);
                tempmaxadr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 1023);
                AICMemoryMaxAddress.Add(Enums.DeviceType.PCM51XX, tempmaxadr);

                tempmaxuseradr = new Dictionary<Enums.AICMemorySelect, int>();
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Instr, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Coef, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_A_Data, -1);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Instr, 4095);
                // The user limits, 1007 for D_Coef and 511 for D_Data, sit below the physical
                // 1023. GetMemoryMaxFcIndexedAddress adds 2 to the D_Data limit, giving 513.
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Coef, 1007);
                tempmaxuseradr.Add(Enums.AICMemorySelect.miniDSP_D_Data, 511);
                AICMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.PCM51XX, tempmaxuseradr);

                /* TAS3108/3204/3208/3308/5754 */
                Dictionary<Enums.TASMemorySelect, int> temptasmemwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // TAS3108 has 48-bit DSP coefficients and Param words, 28-bit data stored in 32
                // bits, and 56-bit EEPROM coefficients. Its BIQUAD memories are -1, so HasMemory
                // reports them absent.
                temptasmemwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasmemwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasmemwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasmemwidth.Add(Enums.TASMemorySelect.Param, 48);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryWidth.Add(Enums.DeviceType.TAS3108, temptasmemwidth);

                Dictionary<Enums.TASMemorySelect, int> temptasdefq = new Dictionary<Enums.TASMemorySelect, int>();
                // Default Q is 23 for most memories, and EEPROMCoef has none. A 48-bit DspCoef
                // word with Q 23 gives GetMemoryDefaultM 48 - 23 = 25.
                temptasdefq.Add(Enums.TASMemorySelect.DspCoef, 23);
                temptasdefq.Add(Enums.TASMemorySelect.DspData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.EEPROMCoef, -1);
                temptasdefq.Add(Enums.TASMemorySelect.Param, 23);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalAddress, 23);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryDefaultQ.Add(Enums.DeviceType.TAS3108, temptasdefq);

                Dictionary<Enums.TASMemorySelect, int> temptasstrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasstrwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasstrwidth.Add(Enums.TASMemorySelect.DspData, 32);
                temptasstrwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasstrwidth.Add(Enums.TASMemorySelect.Param, 48);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryStoreWidth.Add(Enums.DeviceType.TAS3108, temptasstrwidth);

                Dictionary<Enums.TASMemorySelect, int> temptasadrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasadrwidth.Add(Enums.TASMemorySelect.DspCoef, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.DspData, 10);
                // The universal memories have address width 0 here and maximum 0 below. The
                // getters compare only with -1, so they return 0 for these memories rather than
                // throwing.
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 0);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalData, 0);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryAddressWidth.Add(Enums.DeviceType.TAS3108, temptasadrwidth);

                Dictionary<Enums.TASMemorySelect, int> temptasmaxadr = new Dictionary<Enums.TASMemorySelect, int>();
                // Both DSP memories end at 1023, and EEPROMCoef reaches 3071. The BIQUAD entries
                // are 0 here but -1 in the user table, so GetMemoryMaxAddress returns 0 for them
                // while GetMemoryMaxUserAllocationAddress throws.
                temptasmaxadr.Add(Enums.TASMemorySelect.DspCoef, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.EEPROMCoef, 3071);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalAddress, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalData, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 0);
                TASMemoryMaxAddress.Add(Enums.DeviceType.TAS3108, temptasmaxadr);

                Dictionary<Enums.TASMemorySelect, int> temptasmaxuseradr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspCoef, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalAddress, 0);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalData, 0);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TAS3108, temptasmaxuseradr);



                temptasmemwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // TAS3204 differs from TAS3108 in several ways: Param is 24 bits with no default
                // Q, DspCoef ends at 770, EEPROMCoef reaches 3327, and the universal memories are
                // addressable.
                temptasmemwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasmemwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasmemwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasmemwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryWidth.Add(Enums.DeviceType.TAS3204, temptasmemwidth);

                temptasdefq = new Dictionary<Enums.TASMemorySelect, int>();
                temptasdefq.Add(Enums.TASMemorySelect.DspCoef, 23);
                temptasdefq.Add(Enums.TASMemorySelect.DspData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.EEPROMCoef, -1);
                temptasdefq.Add(Enums.TASMemorySelect.Param, -1);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalAddress, 23);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryDefaultQ.Add(Enums.DeviceType.TAS3204, temptasdefq);

                temptasstrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasstrwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasstrwidth.Add(Enums.TASMemorySelect.DspData, 32);
                temptasstrwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasstrwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryStoreWidth.Add(Enums.DeviceType.TAS3204, temptasstrwidth);

                temptasadrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasadrwidth.Add(Enums.TASMemorySelect.DspCoef, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.DspData, 10);
                // The universal memories get 10 and 8 address bits, with maxima 1023 and 223
                // below; 223 is within the 8-bit range of 255.
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalData, 8);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryAddressWidth.Add(Enums.DeviceType.TAS3204, temptasadrwidth);

                temptasmaxadr = new Dictionary<Enums.TASMemorySelect, int>();
                // DspCoef ends at 770, although 10 address bits would allow 1023.
                // IsMemoryAddressValid, the user check and GetMemoryAreaSize (771 words) all use
                // this bound.
                temptasmaxadr.Add(Enums.TASMemorySelect.DspCoef, 770);
                temptasmaxadr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.EEPROMCoef, 3327);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 0);
                TASMemoryMaxAddress.Add(Enums.DeviceType.TAS3204, temptasmaxadr);

                temptasmaxuseradr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspCoef, 770);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TAS3204, temptasmaxuseradr);




                temptasmemwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // TAS3208 repeats TAS3204's values in dictionaries of its own.
                temptasmemwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasmemwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasmemwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasmemwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryWidth.Add(Enums.DeviceType.TAS3208, temptasmemwidth);

                temptasdefq = new Dictionary<Enums.TASMemorySelect, int>();
                temptasdefq.Add(Enums.TASMemorySelect.DspCoef, 23);
                temptasdefq.Add(Enums.TASMemorySelect.DspData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.EEPROMCoef, -1);
                temptasdefq.Add(Enums.TASMemorySelect.Param, -1);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalAddress, 23);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryDefaultQ.Add(Enums.DeviceType.TAS3208, temptasdefq);

                temptasstrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasstrwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasstrwidth.Add(Enums.TASMemorySelect.DspData, 32);
                temptasstrwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasstrwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryStoreWidth.Add(Enums.DeviceType.TAS3208, temptasstrwidth);

                temptasadrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasadrwidth.Add(Enums.TASMemorySelect.DspCoef, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.DspData, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalData, 8);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryAddressWidth.Add(Enums.DeviceType.TAS3208, temptasadrwidth);

                temptasmaxadr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxadr.Add(Enums.TASMemorySelect.DspCoef, 770);
                temptasmaxadr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.EEPROMCoef, 3327);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 0);
                TASMemoryMaxAddress.Add(Enums.DeviceType.TAS3208, temptasmaxadr);

                temptasmaxuseradr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspCoef, 770);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TAS3208, temptasmaxuseradr);




                temptasmemwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // TAS3308 matches TAS3208 except that DspCoef reaches the full 1023 in both the
                // physical and the user table.
                temptasmemwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasmemwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasmemwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasmemwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryWidth.Add(Enums.DeviceType.TAS3308, temptasmemwidth);

                temptasdefq = new Dictionary<Enums.TASMemorySelect, int>();
                temptasdefq.Add(Enums.TASMemorySelect.DspCoef, 23);
                temptasdefq.Add(Enums.TASMemorySelect.DspData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.EEPROMCoef, -1);
                temptasdefq.Add(Enums.TASMemorySelect.Param, -1);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalAddress, 23);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryDefaultQ.Add(Enums.DeviceType.TAS3308, temptasdefq);

                temptasstrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasstrwidth.Add(Enums.TASMemorySelect.DspCoef, 48);
                temptasstrwidth.Add(Enums.TASMemorySelect.DspData, 32);
                temptasstrwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasstrwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalData, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryStoreWidth.Add(Enums.DeviceType.TAS3308, temptasstrwidth);

                temptasadrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasadrwidth.Add(Enums.TASMemorySelect.DspCoef, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.DspData, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalAddress, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalData, 8);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryAddressWidth.Add(Enums.DeviceType.TAS3308, temptasadrwidth);

                temptasmaxadr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxadr.Add(Enums.TASMemorySelect.DspCoef, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.EEPROMCoef, 3327);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 0);
                TASMemoryMaxAddress.Add(Enums.DeviceType.TAS3308, temptasmaxadr);

                temptasmaxuseradr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspCoef, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspData, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalAddress, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalData, 223);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_COEF, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, -1);
                TASMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TAS3308, temptasmaxuseradr);



                temptasmemwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // TAS5754 has 32-bit DSP coefficients, no universal memories, and BIQUAD memories
                // that are 24 bits wide with default Q 23.
                temptasmemwidth.Add(Enums.TASMemorySelect.DspCoef, 32);
                temptasmemwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasmemwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasmemwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalAddress, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.UniversalData, -1);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, 24);
                temptasmemwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 24);
                TASMemoryWidth.Add(Enums.DeviceType.TAS5754, temptasmemwidth);

                temptasdefq = new Dictionary<Enums.TASMemorySelect, int>();
                temptasdefq.Add(Enums.TASMemorySelect.DspCoef, 23);
                temptasdefq.Add(Enums.TASMemorySelect.DspData, 23);
                temptasdefq.Add(Enums.TASMemorySelect.EEPROMCoef, -1);
                temptasdefq.Add(Enums.TASMemorySelect.Param, -1);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalAddress, -1);
                temptasdefq.Add(Enums.TASMemorySelect.UniversalData, -1);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_COEF, 23);
                temptasdefq.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 23);
                TASMemoryDefaultQ.Add(Enums.DeviceType.TAS5754, temptasdefq);

                temptasstrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                temptasstrwidth.Add(Enums.TASMemorySelect.DspCoef, 32);
                // DspData is stored in 28 bits here, the same as its width, while the other TAS
                // devices store it in 32.
                temptasstrwidth.Add(Enums.TASMemorySelect.DspData, 28);
                temptasstrwidth.Add(Enums.TASMemorySelect.EEPROMCoef, 56);
                temptasstrwidth.Add(Enums.TASMemorySelect.Param, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalAddress, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.UniversalData, -1);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, 24);
                temptasstrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 24);
                TASMemoryStoreWidth.Add(Enums.DeviceType.TAS5754, temptasstrwidth);

                temptasadrwidth = new Dictionary<Enums.TASMemorySelect, int>();
                // The DSP memories have 11 address bits. Their 1499 maxima below split into a Low
                // area from 0 to 1023 and a Hi area from 1024 to 1499 in GetMemoryAreaMinAddress
                // and GetMemoryAreaSize.
                temptasadrwidth.Add(Enums.TASMemorySelect.DspCoef, 11);
                temptasadrwidth.Add(Enums.TASMemorySelect.DspData, 11);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalAddress, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.UniversalData, -1);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_COEF, 10);
                temptasadrwidth.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 8);
                TASMemoryAddressWidth.Add(Enums.DeviceType.TAS5754, temptasadrwidth);

                temptasmaxadr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxadr.Add(Enums.TASMemorySelect.DspCoef, 1499);
                temptasmaxadr.Add(Enums.TASMemorySelect.DspData, 1499);
                temptasmaxadr.Add(Enums.TASMemorySelect.EEPROMCoef, 3071);
                // The universal entries are 0 here but -1 in the user table. As with the BIQUAD
                // entries of the other TAS devices, GetMemoryMaxAddress returns 0 while the
                // user-allocation getter throws.
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalAddress, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.UniversalData, 0);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 1023);
                temptasmaxadr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 1023);
                TASMemoryMaxAddress.Add(Enums.DeviceType.TAS5754, temptasmaxadr);

                temptasmaxuseradr = new Dictionary<Enums.TASMemorySelect, int>();
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspCoef, 1499);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.DspData, 1499);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalAddress, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.UniversalData, -1);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_COEF, 1023);
                temptasmaxuseradr.Add(Enums.TASMemorySelect.BIQUAD_ADDR, 1023);
                TASMemoryMaxUserAllocationAddress.Add(Enums.DeviceType.TAS5754, temptasmaxuseradr);
            }
        }
        /// <summary>
        /// Static, so it needs no instance and reads none of the tables. It returns a fixed number
        /// per TAS device: 14 for TAS3108 and TAS3204, and 16 for TAS3208, TAS3308 and TAS5754. Any
        /// other device throws System.Exception rather than ArgumentException, so a caller that
        /// catches only ArgumentException will not catch it.
        /// </summary>
        public static int GetHomeAudioDAP_JumpTableInfo(Enums.DeviceType dev)
        {
            switch (dev)
            {
                case Enums.DeviceType.TAS3108:
                case Enums.DeviceType.TAS3204:
                    return 14;
                case Enums.DeviceType.TAS3208:
                case Enums.DeviceType.TAS3308:
                case Enums.DeviceType.TAS5754:
                    return 16;
                default:
                    throw new System.Exception("No Jump Table info for Device:  " + dev);
            }
        }

        /// <summary>
        /// Reports absence by returning false instead of throwing. This covers an unknown device, a
        /// missing memory key and a stored width of -1. It reads only TASMemoryWidth, so a memory
        /// can be present here yet have no key in another table, as with TAS3108 EEPROMCoef and its
        /// address width.
        /// </summary>
        public bool HasMemory(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryWidth.ContainsKey(device))
            {
                return false;
            }
            // The short-circuit OR matters: when the key is missing, the -1 comparison is never
            // evaluated, so the indexer cannot throw KeyNotFoundException.
            if (!TASMemoryWidth[device].ContainsKey(memtype) || (TASMemoryWidth[device][memtype] == -1))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the same two tests as HasMemory but throws ArgumentException. The two messages tell
        /// an unknown device apart from a memory the device lacks.
        /// </summary>
        public int GetMemoryWidth(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryWidth[device].ContainsKey(memtype) || (TASMemoryWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return TASMemoryWidth[device][memtype];
        }
        /// <summary>
        /// A stored -1 means no default Q, so EEPROMCoef, and Param on every device except TAS3108,
        /// throw here. For example, TAS3108 DspCoef returns 23.
        /// </summary>
        public int GetMemoryDefaultQ(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryDefaultQ.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryDefaultQ[device].ContainsKey(memtype) || (TASMemoryDefaultQ[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }

            return TASMemoryDefaultQ[device][memtype];
        }
        /// <summary>
        /// The checks use the default-Q table, and the result then subtracts the Q value from
        /// TASMemoryWidth. For example, TAS5754 DspCoef gives 32 - 23 = 9 and TAS3108 DspData gives
        /// 28 - 23 = 5.
        /// </summary>
        public int GetMemoryDefaultM(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryDefaultQ.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryDefaultQ[device].ContainsKey(memtype) || (TASMemoryDefaultQ[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }

            return TASMemoryWidth[device][memtype] - TASMemoryDefaultQ[device][memtype];
        }
        /// <summary>
        /// TAS3108 DspData is 28 bits wide but stored in 32, so this returns 32 where
        /// GetMemoryWidth returns 28. On TAS5754 both return 28.
        /// </summary>
        public int GetMemoryStoreWidth(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryStoreWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryStoreWidth[device].ContainsKey(memtype) || (TASMemoryStoreWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return TASMemoryStoreWidth[device][memtype];
        }
        /// <summary>
        /// Returns 0 without error for TAS3108's universal memories, because only a stored -1
        /// triggers the exception.
        /// </summary>
        public int GetMemoryAddressWidth(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryAddressWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryAddressWidth[device].ContainsKey(memtype) || (TASMemoryAddressWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return TASMemoryAddressWidth[device][memtype];
        }
        /// <summary>
        /// Reads with the indexer and turns the KeyNotFoundException from an unknown device or
        /// memory into ArgumentException. A missing key and a stored -1 give the same message,
        /// unlike the other getters, which say "not handled" for an unknown device.
        /// </summary>
        public int GetMemoryMaxAddress(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {

            int maxaddress = -1;
            try
            {
                maxaddress = TASMemoryMaxAddress[device][memtype];
            }
            catch (KeyNotFoundException)
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            // No TAS maximum is stored as -1, so in practice only a missing key throws here. A
            // stored 0 is returned as a valid maximum.
            if (maxaddress == -1)
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return maxaddress;
        }
        /// <summary>
        /// Compares against the inclusive maximum only. TAS3204 DspCoef accepts 770 and rejects
        /// 771. An unknown device or absent memory throws from GetMemoryMaxAddress rather than
        /// returning false.
        /// </summary>
        public bool IsMemoryAddressValid(Enums.DeviceType device, Enums.TASMemorySelect memtype, int address)
        {
            int Max_Addr = GetMemoryMaxAddress(device, memtype);
            if (address > Max_Addr)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same comparison against the user-allocation maximum. It throws for EEPROMCoef
        /// and Param, and for TAS3108 BIQUAD, because that table has no usable entry for them.
        /// </summary>
        public bool IsMemoryUserAddressValid(Enums.DeviceType device, Enums.TASMemorySelect memtype, int address)
        {
            int Max_Addr = GetMemoryMaxUserAllocationAddress(device, memtype);
            if (address > Max_Addr)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// An address passes only if it lies within both the user-allocation limit and the physical
        /// limit. The user table is consulted first, so its exceptions, such as the one for
        /// EEPROMCoef, come before any physical check.
        /// </summary>
        public bool IsMemoryAddressAccessible(Enums.DeviceType device, Enums.TASMemorySelect memtype, int address)
        {
            // When reading directly from Memory, the controller has a 1024 end address limit even if there are other 1024 address spaces immediately before from 1024-2047 where device directly maps
            int Max_User_Addr = GetMemoryMaxUserAllocationAddress(device, memtype);
            if (address > Max_User_Addr)
            {
                return false;
            }
            return IsMemoryAddressValid(device, memtype, address);
        }
        /// <summary>
        /// The BIQUAD entries of TAS3108 through TAS3308 and the universal entries of TAS5754 are
        /// -1 here, so they throw even though GetMemoryMaxAddress returns 0 for them.
        /// </summary>
        public int GetMemoryMaxUserAllocationAddress(Enums.DeviceType device, Enums.TASMemorySelect memtype)
        {
            if (!TASMemoryMaxUserAllocationAddress.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!TASMemoryMaxUserAllocationAddress[device].ContainsKey(memtype) || (TASMemoryMaxUserAllocationAddress[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return TASMemoryMaxUserAllocationAddress[device][memtype];
        }

        /// <summary>
        /// Only TAS5754 splits memories into areas. Its DspCoef and DspData place the Low area at 0
        /// and the Hi area at 1024. Every other device or memory returns 0 for any area, and an
        /// area other than Hi or Low throws only for the two TAS5754 DSP memories.
        /// </summary>
        public int GetMemoryAreaMinAddress(Enums.DeviceType device, Enums.TASMemorySelect memtype, Enums.TASArea area)
        {
            if (Enums.DeviceType.TAS5754 != device)
            {
                return 0;
            }

            switch (memtype)
            {
                case Enums.TASMemorySelect.DspCoef:
                    switch (area)
                    {
                        case Enums.TASArea.Hi:
                            return 1024;
                        case Enums.TASArea.Low:
                            return 0;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaMinAddress: Invalid choice for device {0} : {1}", device, area));
                    }
                case Enums.TASMemorySelect.DspData:
                    switch (area)
                    {
                        case Enums.TASArea.Hi:
                            return 1024;
                        case Enums.TASArea.Low:
                            return 0;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaMinAddress: Invalid choice for device {0} : {1}", device, area));
                    }
                default:
                    return 0;    // Always has Low and Hi
            }
        }

        /// <summary>
        /// Word count of one area. For devices other than TAS5754 the area is ignored and the
        /// result is max + 1; for example, TAS3204 DspCoef gives 770 + 1 = 771 and TAS3108
        /// BIQUAD_COEF gives 0 + 1 = 1. The table is indexed directly, so an unknown device or
        /// memory surfaces as KeyNotFoundException.
        /// </summary>
        public int GetMemoryAreaSize(Enums.DeviceType device, Enums.TASMemorySelect memtype, Enums.TASArea area)
        {
            if (Enums.DeviceType.TAS5754 != device)
            {
                return TASMemoryMaxAddress[device][memtype] + 1; // Always the whole thing
            }

            switch (memtype)
            {
                case Enums.TASMemorySelect.DspCoef:
                    switch (area)
                    {
                        case Enums.TASArea.Hi:
                            // TAS5754 DspCoef and DspData report a Hi area running from 1024
                            // (from GetMemoryAreaMinAddress) up to the inclusive maximum, and a
                            // Low area of size 1024 starting at 0.
                            return TASMemoryMaxAddress[device][memtype] + 1 - 1024;
                        case Enums.TASArea.Low:
                            // The Low area always holds 1024 words, addresses 0 to 1023, and ends
                            // where the Hi area begins.
                            return 1024;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaSize: Invalid choice for device {0} : {1}", device, area));
                    }
                case Enums.TASMemorySelect.DspData:
                    switch (area)
                    {
                        case Enums.TASArea.Hi:
                            // TAS5754 DspData Hi gives 1499 + 1 - 1024 = 476 words, addresses 1024
                            // to 1499, the same as DspCoef.
                            return TASMemoryMaxAddress[device][memtype] + 1 - 1024;
                        case Enums.TASArea.Low:
                            return 1024;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaSize: Invalid choice for device {0} : {1}", device, area));
                    }
                default:
                    // The other TAS5754 memories return the whole space for any area: BIQUAD_COEF
                    // gives 1024 and EEPROMCoef 3072.
                    return TASMemoryMaxAddress[device][memtype] + 1; // Always the whole thing
            }
        }

        /* miniDSP */
        public bool HasMemory(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            // Runs the same three-way test as the TAS overload, against AICMemoryWidth.
            // HasProcessor relies on it for Dec32 and Mart.
            if (!AICMemoryWidth.ContainsKey(device))
            {
                return false;
            }
            if (!AICMemoryWidth[device].ContainsKey(memtype) || (AICMemoryWidth[device][memtype] == -1))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Throws for a -1 width, which is how a memory on the missing side of a DAC-only or
        /// ADC-only device reports its absence.
        /// </summary>
        public int GetMemoryWidth(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryWidth[device].ContainsKey(memtype) || (AICMemoryWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return AICMemoryWidth[device][memtype];
        }
        /// <summary>
        /// Maps the processor to its data memory: ADC selects the A side and any other processor,
        /// DAC included, selects the D side. TSC2117 gives 24 for ADC and 28 for DAC; ADC3001 with
        /// DAC throws because its D_Data width is -1.
        /// </summary>
        public int GetDataMemoryWidth(Enums.DeviceType device, Enums.AICTargetProcessor proc)
        {
            Enums.AICMemorySelect memType =
                (Enums.AICTargetProcessor.ADC == proc) ?
                Enums.AICMemorySelect.miniDSP_A_Data :
                Enums.AICMemorySelect.miniDSP_D_Data;

            return GetMemoryWidth(device, memType);
        }
        /// <summary>
        /// Uses the same mapping for coefficient memory. AIC3254 gives 24 for either processor, and
        /// DAC31XX gives 16 for DAC and throws for ADC.
        /// </summary>
        public int GetCoefMemoryWidth(Enums.DeviceType device, Enums.AICTargetProcessor proc)
        {
            Enums.AICMemorySelect memType =
                (Enums.AICTargetProcessor.ADC == proc) ?
                Enums.AICMemorySelect.miniDSP_A_Coef :
                Enums.AICMemorySelect.miniDSP_D_Coef;

            return GetMemoryWidth(device, memType);
        }
        /// <summary>
        /// Instruction memories throw here because their Q is -1. For example, PCM51XX D_Data
        /// returns 29.
        /// </summary>
        public int GetMemoryDefaultQ(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryDefaultQ.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryDefaultQ[device].ContainsKey(memtype) || (AICMemoryDefaultQ[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }

            return AICMemoryDefaultQ[device][memtype];
        }
        /// <summary>
        /// Width minus default Q. AIC3254 D_Data gives 32 - 29 = 3 and TSC2117 A_Coef gives 16 - 15
        /// = 1. The validity checks use the Q table, so instruction memories throw.
        /// </summary>
        public int GetMemoryDefaultM(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryDefaultQ.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryDefaultQ[device].ContainsKey(memtype) || (AICMemoryDefaultQ[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }

            return AICMemoryWidth[device][memtype] - AICMemoryDefaultQ[device][memtype];
        }
        /// <summary>
        /// Returns the stored width, for example 32 for AIC3254 coefficients, whose logical width
        /// is 24, and 24 for AIC3265A coefficients.
        /// </summary>
        public int GetMemoryStoreWidth(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryStoreWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryStoreWidth[device].ContainsKey(memtype) || (AICMemoryStoreWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return AICMemoryStoreWidth[device][memtype];
        }
        /// <summary>
        /// Returns the address bits as stored; for example, every AIC3262-group memory returns 13
        /// whatever its maximum.
        /// </summary>
        public int GetMemoryAddressWidth(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryAddressWidth.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryAddressWidth[device].ContainsKey(memtype) || (AICMemoryAddressWidth[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            return AICMemoryAddressWidth[device][memtype];
        }
        /// <summary>
        /// Only devices that Enums.IsMiniDSPTypeC accepts have coefficient areas; all other devices
        /// return 0 for any memory or area. A_Coef places Coef0 at 2048 and Coef1 at 0, and D_Coef
        /// adds Coef2 at 1024. An unlisted area throws only for these two coefficient memories.
        /// </summary>
        public int GetMemoryAreaMinAddress(Enums.DeviceType device, Enums.AICMemorySelect memtype, Enums.AICCoefArea area)
        {
            if (!Enums.IsMiniDSPTypeC(device))
            {
                return 0;
            }

            switch (memtype)
            {
                case Enums.AICMemorySelect.miniDSP_A_Coef:
                    switch (area)
                    {
                        case Enums.AICCoefArea.Coef0:
                            return 2048;
                        case Enums.AICCoefArea.Coef1:
                            return 0;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaMinAddress: Invalid choice for device {0} : {1}", device, area));
                    }
                case Enums.AICMemorySelect.miniDSP_D_Coef:
                    switch (area)
                    {
                        case Enums.AICCoefArea.Coef0:
                            return 2048;
                        case Enums.AICCoefArea.Coef1:
                            return 0;
                        case Enums.AICCoefArea.Coef2:
                            return 1024;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaMinAddress: Invalid choice for device {0} : {1}", device, area));
                    }
                default:
                    return 0; // Always has Coef1
            }
        }
        /// <summary>
        /// Word count of one area, halved when adaptive is true. Devices outside type C ignore the
        /// area: PCM51XX D_Coef gives 1023 + 1 = 1024, or (511 + 1) / 2 = 256 in adaptive mode
        /// through GetMemoryMaxRAMAddress. The non-adaptive path indexes the table directly, so an
        /// unknown device raises KeyNotFoundException.
        /// </summary>
        public int GetMemoryAreaSize(Enums.DeviceType device, Enums.AICMemorySelect memtype, Enums.AICCoefArea area, bool adaptive)
        {
            int sz;
            if (!Enums.IsMiniDSPTypeC(device))
            {
                if (adaptive)
                {
                    sz = GetMemoryMaxRAMAddress(device, memtype) + 1; // Always the whole thing
                }
                else
                {
                    sz = AICMemoryMaxAddress[device][memtype] + 1; // Always the whole thing
                }


                if (adaptive)
                {
                    return sz / 2;
                }
                else
                {
                    return sz;
                }
            }

            switch (memtype)
            {
                case Enums.AICMemorySelect.miniDSP_A_Coef:
                    switch (area)
                    {
                        case Enums.AICCoefArea.Coef0:
                            // Coef0 returns immediately, so adaptive mode never halves it.
                            // Starting at 2048, its 768 words cover 2048 to 2815, which matches
                            // the A_Coef maximum in the AIC3262 tables.
                            return 768;
                        case Enums.AICCoefArea.Coef1:
                            // Coef1 falls through to the adaptive test at the end: 512 words, or
                            // 256 when adaptive is true.
                            sz = 512;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaSize: Invalid choice for device {0} : {1}", device, area));
                    }
                    break;
                case Enums.AICMemorySelect.miniDSP_D_Coef:
                    switch (area)
                    {
                        case Enums.AICCoefArea.Coef0:
                            // The D_Coef Coef0 area covers 1024 words from 2048 to 3071 and, like
                            // the A-side Coef0, is never halved.
                            return 1024;
                        case Enums.AICCoefArea.Coef1:
                            sz = 512;
                            break;
                        case Enums.AICCoefArea.Coef2:
                            // Coef2 sits at 1024 and holds 512 words, addresses 1024 to 1535, or
                            // 256 when adaptive is true.
                            sz = 512;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("GetMemoryAreaSize: Invalid choice for device {0} : {1}", device, area));
                    }
                    break;
                default:
                    // Other memories on type-C devices take the whole space; a memory whose
                    // maximum is 1023 gives 1024 words, or 512 in adaptive mode.
                    sz = AICMemoryMaxAddress[device][memtype] + 1; // Always the whole thing
                    break;
            }

            if (adaptive)
            {
                return sz / 2;
            }
            else
            {
                return sz;
            }
        }

        /// <summary>
        /// Converts a missing key into ArgumentException and treats a stored -1 the same way. For
        /// example, DAC3220 A_Instr throws, while D_Instr returns 4095.
        /// </summary>
        public int GetMemoryMaxAddress(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            int maxaddress = -1;
            try
            {
                maxaddress = AICMemoryMaxAddress[device][memtype];
            }
            catch (KeyNotFoundException)
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            if (maxaddress == -1)
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return maxaddress;
        }

        /// <summary>
        /// After the maximum check, type-C coefficient memories accept only addresses inside their
        /// areas, computed with adaptive false so the full sizes apply. A_Coef accepts [2048, 2816)
        /// or [0, 512), so 1000 is rejected and 2815 accepted. Every other case returns true once
        /// the address is within the maximum.
        /// </summary>
        public bool IsMemoryAddressValid(Enums.DeviceType device, Enums.AICMemorySelect memtype, int address)
        {
            int Max_Addr = GetMemoryMaxAddress(device, memtype);
            if (address > Max_Addr)
            {
                return false;
            }

            if (Enums.IsMiniDSPTypeC(device) && Enums.AICMemorySelect.miniDSP_A_Coef == memtype)
            {
                return
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef0, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef1, false)));
            }
            else if (Enums.IsMiniDSPTypeC(device) && Enums.AICMemorySelect.miniDSP_D_Coef == memtype)
            {
                // D_Coef accepts [2048, 3072), [1024, 1536) or [0, 512). Addresses 700 and 1600
                // fall in the gaps between areas and are rejected.
                return
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef0, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef2) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef2) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef2, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef1, false)));
            }

            return true;
        }
        /// <summary>
        /// Applies the same area test as IsMemoryAddressValid, bounded instead by the
        /// user-allocation maximum. AIC3254 A_Data 900 passes IsMemoryAddressValid but fails here,
        /// because the limit is 895.
        /// </summary>
        public bool IsMemoryUserAddressValid(Enums.DeviceType device, Enums.AICMemorySelect memtype, int address)
        {
            int Max_Addr = GetMemoryMaxUserAllocationAddress(device, memtype);
            if (address > Max_Addr)
            {
                return false;
            }

            if (Enums.IsMiniDSPTypeC(device) && Enums.AICMemorySelect.miniDSP_A_Coef == memtype)
            {
                return
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef0, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef1, false)));
            }
            else if (Enums.IsMiniDSPTypeC(device) && Enums.AICMemorySelect.miniDSP_D_Coef == memtype)
            {
                return
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef0) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef0, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef2) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef2) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef2, false)))
                    ||
                    (address >= GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) && address < (GetMemoryAreaMinAddress(device, memtype, Enums.AICCoefArea.Coef1) + GetMemoryAreaSize(device, memtype, Enums.AICCoefArea.Coef1, false)));
            }

            return true;
        }
        /// <summary>
        /// Checks the user maximum first, then a coefficient rule for devices that
        /// Enums.IsMiniDSPTypeB accepts, and finally IsMemoryAddressValid with its area test. An
        /// address must pass all three to count as accessible.
        /// </summary>
        public bool IsMemoryAddressAccessible(Enums.DeviceType device, Enums.AICMemorySelect memtype, int address)
        {
            int Max_User_Addr = GetMemoryMaxUserAllocationAddress(device, memtype);
            if (address > Max_User_Addr)
            {
                return false;
            }

            if (Enums.AICMemorySelect.miniDSP_D_Coef == memtype || Enums.AICMemorySelect.miniDSP_A_Coef == memtype)
            {
                if (Enums.IsMiniDSPTypeB(device))
                {
                    // On type-B devices, coefficient addresses that are multiples of 64, including
                    // 0, count as not accessible: 63 and 65 pass, while 64 and 128 do not.
                    if ((address % 64) == 0)
                    {
                        return false;
                    }
                }
            }

            return IsMemoryAddressValid(device, memtype, address);
        }
        /// <summary>
        /// Answers from the device class and memory alone, without reading the tables. Type A gives
        /// true for instruction and coefficient memories on both sides, type C only for coefficient
        /// memories, and any other device false. Data memories are never reported as MSB-aligned.
        /// </summary>
        public bool IsMemoryMSBAligned(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (Enums.IsMiniDSPTypeA(device))
            {
                return ((memtype == Enums.AICMemorySelect.miniDSP_A_Instr)
                    || (memtype == Enums.AICMemorySelect.miniDSP_A_Coef)
                     || (memtype == Enums.AICMemorySelect.miniDSP_D_Instr)
                     || (memtype == Enums.AICMemorySelect.miniDSP_D_Coef)
                           );
            }

            if (Enums.IsMiniDSPTypeC(device))
            {
                return ((memtype == Enums.AICMemorySelect.miniDSP_A_Coef)
                     || (memtype == Enums.AICMemorySelect.miniDSP_D_Coef)
                           );
            }

            return false;
        }
        /// <summary>
        /// Returns true for every device passed in.
        /// </summary>
        public bool IsMultiByteI2CSupported(Enums.DeviceType device)
        {
            return true;
        }
        /// <summary>
        /// True for TSC2117 alone, and false even for AIC36, whose tables otherwise nearly match
        /// TSC2117's.
        /// </summary>
        public bool HasLowCoefMemBug(Enums.DeviceType device)
        {
            return device == Enums.DeviceType.TSC2117;
        }
        /// <summary>
        /// Returns the user limit, for example 893 for AIC3254 D_Data, where GetMemoryMaxAddress
        /// gives 1023. A -1 entry on the missing side of a device throws.
        /// </summary>
        public int GetMemoryMaxUserAllocationAddress(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            if (!AICMemoryMaxUserAllocationAddress.ContainsKey(device))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!AICMemoryMaxUserAllocationAddress[device].ContainsKey(memtype) || (AICMemoryMaxUserAllocationAddress[device][memtype] == -1))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }

            // This is useful for the file import\export max address allocation checks, but not so usefull for writing to device
            return AICMemoryMaxUserAllocationAddress[device][memtype];
        }
        /// <summary>
        /// Caps PCM51XX D_Instr and D_Coef at 511, below their physical maxima of 4095 and 1023.
        /// Every other device or memory, PCM51XX D_Data included, falls through to
        /// GetMemoryMaxAddress and its exceptions. GetMemoryAreaSize calls this in adaptive mode.
        /// </summary>
        public int GetMemoryMaxRAMAddress(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            switch (device)
            {
                case Enums.DeviceType.PCM51XX:
                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_D_Instr:
                            return 511;
                        case Enums.AICMemorySelect.miniDSP_D_Coef:
                            return 511;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Otherwise, return the max like normal
            return GetMemoryMaxAddress(device, memtype);
        }
        /// <summary>
        /// For D_Data on the listed devices the result is the user maximum plus 2: AIC3254 gives
        /// 893 + 2 = 895 and PCM51XX 511 + 2 = 513. Other devices and memories return the user
        /// maximum unchanged, and memories without a user entry throw.
        /// </summary>
        public int GetMemoryMaxFcIndexedAddress(Enums.DeviceType device, Enums.AICMemorySelect memtype)
        {
            // Return the max address the Fc is capable of
            switch (memtype)
            {
                case Enums.AICMemorySelect.miniDSP_D_Data:
                    switch (device)
                    {
                        case Enums.DeviceType.AIC3254:
                        case Enums.DeviceType.TSC2117:
                        case Enums.DeviceType.AIC36:
                        case Enums.DeviceType.AIC3253:
                        case Enums.DeviceType.AIC3256:
                        case Enums.DeviceType.DAC31XX:
                        case Enums.DeviceType.DAC3220:
                        case Enums.DeviceType.PCM51XX:
                            return GetMemoryMaxUserAllocationAddress(device, memtype) + 2; // Has index range -2...+1 in it's opearations
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            return GetMemoryMaxUserAllocationAddress(device, memtype);
        }
        /// <summary>
        /// Dec32 and Mart are answered from the memory tables. Devices with both sides return true
        /// for any other processor value, ADC-only and DAC-only devices compare against their
        /// single processor, and unlisted devices return false instead of throwing.
        /// </summary>
        public bool HasProcessor(Enums.DeviceType device, Enums.AICTargetProcessor processor)
        {
            // Dec32 and Mart are there only where their memory is described.
            if (processor == Enums.AICTargetProcessor.Dec32 || processor == Enums.AICTargetProcessor.Mart)
            {
                // The constructor adds no Dec32 or Mart key to AICMemoryWidth, so with the tables
                // as filled this returns false for every device.
                return HasMemory(device, processor == Enums.AICTargetProcessor.Dec32 ? Enums.AICMemorySelect.Dec32 : Enums.AICMemorySelect.Mart);
            }
            switch (device)
            {
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    return (Enums.AICTargetProcessor.ADC == processor);
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    return true;
                case Enums.DeviceType.DAC31XX:
                case Enums.DeviceType.DAC3220:
                case Enums.DeviceType.PCM51XX:
                    return (Enums.AICTargetProcessor.DAC == processor);
                default:
                    return false;
            }
        }
        /// <summary>
        /// Three groups. The AIC devices listed first, with DAC3220 and PCM51XX, give 3 for either
        /// processor. TSC2117, AIC36 and DAC31XX give 3 for DAC and 2 for any other processor. The
        /// ADC devices give 2, and unknown devices throw.
        /// </summary>
        public int GetAccumlatorMValue(Enums.DeviceType device, Enums.AICTargetProcessor processor)
        {
            switch (device)
            {
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                case Enums.DeviceType.DAC3220:
                case Enums.DeviceType.PCM51XX:
                    return 3;
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.DAC31XX:
                    return (Enums.AICTargetProcessor.DAC == processor) ? 3 : 2;
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    return 2;
                default:
                    throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
        }
        /// <summary>
        /// Grouped as in GetAccumlatorMValue: 52 for the first group, 40 for DAC and 37 otherwise
        /// for TSC2117, AIC36 and DAC31XX, and 37 for the ADC devices.
        /// </summary>
        public int GetAccumlatorQValue(Enums.DeviceType device, Enums.AICTargetProcessor processor)
        {
            switch (device)
            {
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                case Enums.DeviceType.DAC3220:
                case Enums.DeviceType.PCM51XX:
                    return 52;
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.DAC31XX:
                    return (Enums.AICTargetProcessor.DAC == processor) ? 40 : 37;
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    return 37;
                default:
                    throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
        }
        /// <summary>
        /// The dual-processor AIC devices allow adaptive mode on either processor. TSC2117, AIC36
        /// and the DAC-only devices allow it only for DAC, and the ADC devices never. A caller
        /// passing adaptive to GetMemoryAreaSize gets halved sizes for every area except the type-C
        /// Coef0 areas.
        /// </summary>
        public bool SupportsAdaptiveMode(Enums.DeviceType device, Enums.AICTargetProcessor processor)
        {
            switch (device)
            {
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    return true;
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.DAC31XX:
                case Enums.DeviceType.DAC3220:
                case Enums.DeviceType.PCM51XX:
                    return (Enums.AICTargetProcessor.DAC == processor);
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    return false;
                default:
                    throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
        }
        /// <summary>
        /// Converts a memory address into the book, page and register that hold it. Each device and
        /// memory supplies entries per page, registers per entry, a first page, a first register,
        /// and sometimes a rebased offset. The shared tail then does the division; a book of -1
        /// means the device is addressed by page alone.
        /// </summary>
        public void GetBookPageAndRegister(Enums.DeviceType device, int address, Enums.AICMemorySelect memtype, out int book, out int page, out int register)
        {
            // Only the upper bound is checked here. A memory the device lacks throws from
            // GetMemoryMaxAddress before the switch runs.
            if (address > GetMemoryMaxAddress(device, memtype))
            {
                throw new System.ArgumentException(String.Format("Memory {0} address {1} out of range for device {2}", memtype, address, device));
            }

            int entriesPerPage;
            int regsPerEntry;
            int offset;
            int pageOffset;
            int regOffset;

            switch (device)
            {
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    // For example, A_Instr address 100 gives page 100 / 32 + 32 = 35 and register
                    // (100 % 32) * 3 + 2 = 14. A_Coef packs 64 two-register entries per page,
                    // starting at page 4.
                    offset = address;
                    book = -1; // Only pages for these devices

                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_A_Instr:
                            entriesPerPage = 32;
                            regsPerEntry = 3;
                            pageOffset = 32;
                            regOffset = 2;
                            break;
                        case Enums.AICMemorySelect.miniDSP_A_Coef:
                            entriesPerPage = 64;
                            regsPerEntry = 2;
                            pageOffset = 4;
                            regOffset = 0;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid memory type give for {0} device: {1}", device, memtype));
                    }
                    break;
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.DAC3220:
                    offset = address;
                    book = -1;
                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_A_Instr:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 80;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_A_Coef:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            // Coefficient addresses from 256 upward restart at page 26, with the
                            // offset rebased to zero. Address 300 gives offset 44, page 44 / 30 +
                            // 26 = 27 and register (44 % 30) * 4 + 8 = 64. Address 29 lands on
                            // page 8, register 124, and address 30 starts page 9 at register 8.
                            if (address < 256)
                            {
                                pageOffset = 8;
                            }
                            else
                            {
                                pageOffset = 26;
                                offset = address - 256;
                            }
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Instr:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 152;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Coef:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            // D_Coef uses the same split at 256: pages from 44 below it and from
                            // 62 above it.
                            if (address < 256)
                            {
                                pageOffset = 44;
                            }
                            else
                            {
                                pageOffset = 62;
                                offset = address - 256;
                            }
                            regOffset = 8;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid memory type give for {0} device: {1}", device, memtype));
                    }
                    break;
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.DAC31XX:
                    // The D side repeats the A-side packing with other first pages: instructions
                    // start at page 64 and coefficients at page 8.
                    offset = address;
                    book = -1;
                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_A_Instr:
                            entriesPerPage = 32;
                            regsPerEntry = 3;
                            pageOffset = 32;
                            regOffset = 2;
                            break;
                        case Enums.AICMemorySelect.miniDSP_A_Coef:
                            entriesPerPage = 64;
                            regsPerEntry = 2;
                            pageOffset = 4;
                            regOffset = 0;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Instr:
                            entriesPerPage = 32;
                            regsPerEntry = 3;
                            pageOffset = 64;
                            regOffset = 2;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Coef:
                            entriesPerPage = 64;
                            regsPerEntry = 2;
                            pageOffset = 8;
                            regOffset = 0;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid memory type give for {0} device: {1}", device, memtype));
                    }
                    break;
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    // These devices pick a book per memory, and every memory starts at page 1,
                    // register 8, with 30 four-register entries per page.
                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_A_Instr:
                            offset = address;
                            book = 100;
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 1;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_A_Coef:
                            // A_Coef addresses above 2047 go to book 20 with the offset rebased at
                            // 2048, and lower addresses go to book 40.
                            // GetCoefControlBookPageAndRegister uses the same books for Coef0 and
                            // Coef1.
                            if (address > 2047)
                            {
                                offset = address - 2048;
                                book = 20;
                            }
                            else
                            {
                                offset = address;
                                book = 40;
                            }
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 1;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Instr:
                            offset = address;
                            book = 120;
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 1;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Coef:
                            // D_Coef splits three ways: above 2047 into book 60, from 1024 to 2047
                            // into book 82, and below 1024 into book 80. Address 1500 gives offset
                            // 476 in book 82, page 476 / 30 + 1 = 16 and register (476 % 30) * 4 +
                            // 8 = 112.
                            if (address > 2047)
                            {
                                offset = address - 2048;
                                book = 60;
                            }
                            else if (address > 1023)
                            {
                                offset = address - 1024;
                                book = 82;
                            }
                            else
                            {
                                offset = address;
                                book = 80;
                            }
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 1;
                            regOffset = 8;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid memory type give for {0} device: {1}", device, memtype));
                    }
                    break;
                case Enums.DeviceType.PCM51XX:
                    // PCM51XX reuses the AIC3254 D-side layout: instructions start at page 152,
                    // and coefficients split at 256 between pages 44 and 62.
                    offset = address;
                    book = -1;
                    switch (memtype)
                    {
                        case Enums.AICMemorySelect.miniDSP_D_Instr:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            pageOffset = 152;
                            regOffset = 8;
                            break;
                        case Enums.AICMemorySelect.miniDSP_D_Coef:
                            entriesPerPage = 30;
                            regsPerEntry = 4;
                            if (address < 256)
                            {
                                pageOffset = 44;
                            }
                            else
                            {
                                pageOffset = 62;
                                offset = address - 256;
                            }
                            regOffset = 8;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid memory type give for {0} device: {1}", device, memtype));
                    }
                    break;
                default:
                    throw new System.ArgumentException(String.Format("Invalid device type given: {0}", device));
            }

            // For example, AIC3262 D_Instr address 65 gives page 65 / 30 + 1 = 3 and register (65
            // % 30) * 4 + 8 = 28, in book 120.
            page = (offset / entriesPerPage) + pageOffset;
            register = (offset % entriesPerPage) * regsPerEntry + regOffset;
        }

        /// <summary>
        /// Returns the book and page where a processor's coefficient control sits; register is 1 on
        /// every successful return. The pages and books match those of the coefficient memory in
        /// GetBookPageAndRegister: AIC3254 pages 8 and 44, TSC2117 pages 4 and 8, AIC3262-group
        /// books 20, 40, 60, 80 and 82.
        /// </summary>
        public void GetCoefControlBookPageAndRegister(Enums.DeviceType device, Enums.AICTargetProcessor tp, Enums.AICCoefArea coefarea, out int book, out int page, out int register)
        {
            book = -1;
            register = 1;

            switch (device)
            {
                // The ADC devices accept only the ADC processor, and the coefficient area plays no
                // part for them.
                case Enums.DeviceType.ADC3001:
                case Enums.DeviceType.ADC3101:
                    switch (tp)
                    {
                        case Enums.AICTargetProcessor.ADC:
                            page = 4;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid processor given for {0} device: {1}", device, tp));
                    }
                    break;
                case Enums.DeviceType.AIC3254:
                case Enums.DeviceType.AIC3253:
                case Enums.DeviceType.AIC3256:
                case Enums.DeviceType.DAC3220:
                    book = -1;
                    switch (tp)
                    {
                        case Enums.AICTargetProcessor.ADC:
                            page = 8;
                            break;
                        case Enums.AICTargetProcessor.DAC:
                            page = 44;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid processor given for {0} device: {1}", device, tp));
                    }
                    break;
                case Enums.DeviceType.TSC2117:
                case Enums.DeviceType.AIC36:
                case Enums.DeviceType.DAC31XX:
                    switch (tp)
                    {
                        case Enums.AICTargetProcessor.ADC:
                            page = 4;
                            break;
                        case Enums.AICTargetProcessor.DAC:
                            page = 8;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid processor given for {0} device: {1}", device, tp));
                    }
                    break;
                case Enums.DeviceType.PCM51XX:
                    switch (tp)
                    {
                        case Enums.AICTargetProcessor.DAC:
                            page = 44;
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid processor given for {0} device: {1}", device, tp));
                    }
                    break;
                case Enums.DeviceType.AIC3262A:
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    // Page 0, with the book chosen by processor and area. Coef maps to the same
                    // book as Coef1, and Coef2 exists only on the DAC side.
                    page = 0;
                    switch (tp)
                    {
                        case Enums.AICTargetProcessor.ADC:
                            switch (coefarea)
                            {
                                case Enums.AICCoefArea.Coef0:
                                    book = 20;
                                    break;
                                case Enums.AICCoefArea.Coef: // same as Coef1
                                case Enums.AICCoefArea.Coef1:
                                    book = 40;
                                    break;
                                default:
                                    throw new System.ArgumentException(String.Format("Invalid coef area for {0} device: {1}", device, coefarea));
                            }
                            break;
                        case Enums.AICTargetProcessor.DAC:
                            switch (coefarea)
                            {
                                case Enums.AICCoefArea.Coef0:
                                    book = 60;
                                    break;
                                case Enums.AICCoefArea.Coef: // same as Coef1
                                case Enums.AICCoefArea.Coef1:
                                    book = 80;
                                    break;
                                case Enums.AICCoefArea.Coef2:
                                    book = 82;
                                    break;
                                default:
                                    throw new System.ArgumentException(String.Format("Invalid coef area for {0} device: {1}", device, coefarea));
                            }
                            break;
                        default:
                            throw new System.ArgumentException(String.Format("Invalid processor given for {0} device: {1}", device, tp));
                    }
                    break;
                default:
                    throw new System.ArgumentException(String.Format("Invalid device type given: {0}", device));
            }
        }
        /// <summary>
        /// On the listed devices the result is 64 for ADC and 128 for any other processor. AIC3262A
        /// is not listed, so like every other device it returns 0.
        /// </summary>
        public int GetCROMSize(Enums.DeviceType device, Enums.AICTargetProcessor target)
        {
            switch (device)
            {
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    return (Enums.AICTargetProcessor.ADC == target) ? 64 : 128;
                default:
                    return 0; // No CROM
            }
        }

        /// <summary>
        /// True for the same device list as GetCROMSize, so AIC3262A is excluded here as well.
        /// </summary>
        public bool HasRegisterPipelinePhase(Enums.DeviceType device)
        {
            switch (device)
            {
                case Enums.DeviceType.AIC3262B:
                case Enums.DeviceType.AIC3262D:
                case Enums.DeviceType.AIC3263:
                case Enums.DeviceType.AIC3266A:
                case Enums.DeviceType.AIC3268:
                case Enums.DeviceType.AIC3265A:
                case Enums.DeviceType.AIC3285A:
                    return true;
                default:
                    return false;    // No pipeline
            }
        }

        /* NEW uDSP device path */
        public int GetMemoryWidth(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            // The uDSP getters look up each level with TryGetValue and do not treat -1 specially:
            // whatever the table holds is returned.
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Returns -1 for Instruction instead of throwing, unlike the AIC and TAS overloads, so
        /// callers must check for -1 themselves.
        /// </summary>
        public int GetMemoryDefaultQ(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryDefaultQ.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// This reads the default Q table and returns the width minus the default Q. For example,
        /// uDSP01 Coefficient gives 1, and Instruction gives -1.
        /// </summary>
        public int GetMemoryDefaultM(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryDefaultQ.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }
            // Keeps -1 as -1 so that a missing Q is never turned into a width. Otherwise it calls
            // GetMemoryWidth; for example, uDSP04 Data gives 24 - 23 = 1.
            return (retval == -1) ? -1 : GetMemoryWidth(device, memtype) - retval;
        }
        /// <summary>
        /// Returns the stored width, which for the uDSP devices equals GetMemoryWidth for every
        /// memory.
        /// </summary>
        public int GetMemoryStoreWidth(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryStoreWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Returns the address bits; for example, uDSP03 Instruction gives 14, which matches its
        /// maximum of 16383.
        /// </summary>
        public int GetMemoryAddressWidth(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryAddressWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// An unknown device gives the "does not exist" message here rather than "not handled".
        /// </summary>
        public int GetMemoryMaxAddress(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryMaxAddress.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Upper bound only: uDSP03 Data accepts 4095 and rejects 4096. An unknown device or memory
        /// throws instead of returning false.
        /// </summary>
        public bool IsMemoryAddressValid(Enums.DeviceType device, Enums.uDSPMemorySelect memtype, int address)
        {
            bool retval = true;
            int Max_Addr = GetMemoryMaxAddress(device, memtype);
            if (address > Max_Addr)
            {
                retval = false;
            }
            return retval;
        }
        /// <summary>
        /// For every uDSP device filled here this returns the same value as GetMemoryMaxAddress.
        /// </summary>
        public int GetMemoryMaxUserAllocationAddress(Enums.DeviceType device, Enums.uDSPMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.uDSPMemorySelect, int> typeWidthDict;
            if (!uDSPMemoryMaxUserAllocationAddress.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Branches on the device. sCPU reads sCPUAccWidth and gets 8; every other device reads
        /// uDSPAccWidth, so uDSP01 gives 68 and uDSP02 52, while an AIC or TAS device throws "not
        /// handled".
        /// </summary>
        public int GetAccWidth(Enums.DeviceType device)
        {
            int retval = -1;
            if (device == Enums.DeviceType.sCPU)
            {
                if (!sCPUAccWidth.TryGetValue(device, out retval))
                {
                    throw new System.ArgumentException(String.Format("Device {0} not handled", device));
                }
            }
            else
            {
                if (!uDSPAccWidth.TryGetValue(device, out retval))
                {
                    throw new System.ArgumentException(String.Format("Device {0} not handled", device));
                }
            }
            return retval;
        }
        /* End NEW uDSP device path */

        /* NEW sCPU device path */
        public int GetMemoryWidth(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            // The sCPU getters follow the uDSP pattern. With only sCPU in these tables, any other
            // device throws "not handled"; Coefficient gives 6 and Data 8.
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Returns -1 for both sCPU memories without throwing.
        /// </summary>
        public int GetMemoryDefaultQ(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryDefaultQ.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Reads the same sCPUMemoryDefaultQ entry as GetMemoryDefaultQ and returns it directly,
        /// with no width subtraction. With the data filled here, both memories give -1.
        /// </summary>
        public int GetMemoryDefaultM(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryDefaultQ.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not have a default Q value on device {1}", memtype, device));
            }
            return retval;
        }
        public int GetMemoryStoreWidth(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryStoreWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Returns 12 for Coefficient and 8 for Data.
        /// </summary>
        public int GetMemoryAddressWidth(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryAddressWidth.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// An unknown device gives the "does not exist" message, as in the uDSP version.
        /// </summary>
        public int GetMemoryMaxAddress(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryMaxAddress.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /// <summary>
        /// Upper bound only: Data accepts up to 255 and Coefficient up to 4095.
        /// </summary>
        public bool IsMemoryAddressValid(Enums.DeviceType device, Enums.sCPUMemorySelect memtype, int address)
        {
            bool retval = true;
            int Max_Addr = GetMemoryMaxAddress(device, memtype);
            if (address > Max_Addr)
            {
                retval = false;
            }
            return retval;
        }
        /// <summary>
        /// Equals the physical maximum for both sCPU memories, 4095 and 255.
        /// </summary>
        public int GetMemoryMaxUserAllocationAddress(Enums.DeviceType device, Enums.sCPUMemorySelect memtype)
        {
            int retval = -1;
            Dictionary<Enums.sCPUMemorySelect, int> typeWidthDict;
            if (!sCPUMemoryMaxUserAllocationAddress.TryGetValue(device, out typeWidthDict))
            {
                throw new System.ArgumentException(String.Format("Device {0} not handled", device));
            }
            if (!typeWidthDict.TryGetValue(memtype, out retval))
            {
                throw new System.ArgumentException(String.Format("Memory {0} does not exist on device {1}", memtype, device));
            }
            return retval;
        }
        /* End NEW sCPU device path */
    }
}
