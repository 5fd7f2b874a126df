/*
 * Decodes one machine-code word of a DSP program into an instruction category plus its operand
 * fields, using a separate bit layout for each family of DeviceType and, on some parts, for the
 * ADC or DAC processor. Both constructors store the device and processor and then call Parse; the
 * second first builds the word by shifting an opcode to the family's field position and OR-ing in
 * the argument. Parse splits the word into opcode and argument, switches on the opcode and, for
 * some families, on further sub-selector fields. It fills only the nullable fields the chosen
 * instruction uses. GetFuncACCType maps the two function-select fields of shift, logic, square and
 * pad instructions to a category, and callers read everything through the properties.
 */
using System;
using System.Linq;
using CalteZa.Common;
using static CalteZa.Common.Enums;

namespace CalteZa.Ide
{
	/// <summary>
	/// One instance describes one decoded word; the decoded state lives in the fields below and is
	/// exposed through properties, most of them read-only.
	/// </summary>
	public class ProgramInstruction
	{

		#region ENUMS

		// instruction types
		public enum AICInstructionType
		{
			/// <summary>
			/// NOP is the first member, so it is the default value of insType and the starting
			/// value in GetFuncACCType; a word whose opcode or sub-selector has no case in Parse
			/// leaves insType at NOP on a fresh instance, so moving this member changes how
			/// unrecognised words are reported.
			/// </summary>
			NOP,			// No operation
			REPEAT,			// Repeat
			WAIT_EOF,		// Wait for end of frame
			WAIT_ISR,		// Wait for ISR Mask
			WAIT_MN,		// Wait MN 
			INPUT_COEFF,    // Input coefficients
			INPUT_DATA,     // Input data
			OUT_COEFF_RAM,	// Output coefficient
			OUT_DATA_RAM,	// Output data
			OUT_ACC,		// Output Accumulates Data
			WRITE,			// Write accumulates data in RAM
			WRITEF,			// Write accumulate fraction lsb
			ACC_INIT,		// Init and Accumulate Data
			ACC,			// Accumulate Data
			WRITECOEFF,		// Write coefficient 
			MULT,			// Multiply and Accumulate RAM
			INIT_ABS,		// Init and Accumulate Absolute value of Coefficient
			ACC_ABS,		// Accumulate Absolute Value of Coefficient
			AC_R_AC,		// Accumulate Round
			AC_F_AC,		// Accumulate Fraction
			COMPARE,		// Compare
			JUMP,			// Jump
			INT,			// Interrupt
			AC_RW_AC,		// Accumulate and Write Round
			AC_FW_AC,		// Accumulate, Fraction and Write
			MEM,			// Frame Controller Memory
			LSHIFT,			// Left Shift
			ASHIFT,			// Arithmetic Shift
			EXP,			// Normalize Exponent
			NORM,			// Normalize
			LSHIFT_DYN,		// Left Shift Dynamic
			ASHIFT_DYN,		// Arithmetic Shift Dynamic
			LSHIFT_DYNINV,	// Left Shift Dynamic Inverse
			ASHIFT_DYNINV,	// Arithmetic Dynamic Inerse
			AND_DATA,		// And with DATA
			AND_COEFF,		// Aand with Coefficient
			OR_DATA,		// Or with DATA
			OR_COEFF,		// Or with Coefficient
			XOR_DATA,		// Xor with DATA
			XOR_COEFF,		// Xor with Coefficient
			NOT,			// NOT 
			SQDATA_INIT,	// Square the value in data memory
			SQCOEFF_INIT,	// Square the calue in Coefficient memory
			SQDATA,			// Square the value in data memory and add accumulate data
			SQCOEFF,		// Square the value in coeff memory and add accumulate data
			ACC_INIT_DATAPAD, // Initialize accumulate by LLST in DataPad
			ACC_INIT_COEFFPAD, // Initialize accumulate by LLST in COEFFPad
			ACC_DATAPAD,	// Add current accumulator data to the LLST in DATAPAD
			ACC_COEFFPAD,	// Add current accumulator data to LLST in COEFFPAD
			COPY_DATAPAD,	// Copy Data from Data Memory to Data Pad Memory
			COPY_COEFFPAD,	// Copy Data from Coefficient Memory to Data Pad Memory
			ACC_SUB,		// Accumulate with Subtract
			ACC_2,			// Acc two 16 bit words
			MULT_WL,		// Multiply By word Low Part 
			MULT_WR,		// Multiply By Word Reight Part
			ACC_WL,			// Accumulate And Write Low Part
			ACC_WR,			// Accumulate and Write Right Part 
			REG_CTRL,		// Register Control
			ACC_INIT_ABS,	// Accumulate By Init Absolute
			PGAI,			// Program Gain
			PGAIM,			// Program Gain (IM)
		}

		#endregion

		#region MEMBERS


		// internal representation of the machine code instruction
		DeviceType device;
		/// <summary>
		/// Consulted only for the ADC3001, ADC3101, TSC2117, AIC36 and DAC31XX group, where ADC and
		/// DAC programs use different word layouts; for a processor value other than ADC or DAC in
		/// that group nothing is decoded.
		/// </summary>
		AICTargetProcessor proc;
		/// <summary>
		/// The opcode exactly as Parse extracted it: 5 bits wide for most families and 6 bits for
		/// the AIC3262/AIC3263/AIC3265A/AIC3266A/AIC3268/AIC3285A group (the 6-bit-opcode group
		/// below); Parse resets it to 0 for opcodes 0x05, 0x0A and 0x0B in that group and on
		/// PCM51XX.
		/// </summary>
		uint opcode;
		/// <summary>
		/// The bits below the opcode: 19 bits for the families with the opcode at bit 19, 15 bits
		/// for ADC programs, 20 bits for PCM51XX and 26 bits for the 6-bit-opcode group.
		/// </summary>
		uint argument;

		// program counter for this instruction
		uint programCounter;
		/// <summary>
		/// Parse never assigns coeffValue, shiftedValue, aicOffset or aidOffset; they change only
		/// through their property setters, and dataValue is filled by Parse only for one REG_CTRL
		/// flavor.
		/// </summary>
		int coeffValue;
		int dataValue;
		int shiftedValue;
		int aicOffset;
		int aidOffset;
		/// <summary>
		/// Width in bits of the shift field decoded with the instruction, 5 or 6 depending on
		/// family and opcode, or 0 on a fresh instance whose instruction has none; the
		/// function-select branches set 5 without setting shiftValue.
		/// </summary>
		int shiftSz;
		/// <summary>
		/// Single-bit flags decoded only in the 6-bit-opcode group: inST for WAIT_ISR, fRM, rEL and
		/// uPD for MEM, and iDspSelect for input and output words.
		/// </summary>
		uint? inST;
		uint? fRM;
		uint? rEL;
		uint? uPD;
		uint? iDspSelect;

		/// <summary>
		/// Each operand field starts null and becomes non-null only when the decoded instruction
		/// uses it, so callers can tell an absent field from one whose value is 0.
		/// </summary>
		uint? srcSelect = null;
		uint? destSelect = null;
		uint? portSelect = null;
		uint? portAddr = null;
		uint? dataAddr = null;
		uint? coefAddr = null;
		uint? shiftValue = null;
		uint? gainCoefSel = null;
		uint? storeRestore = null;
		uint? condition = null;
		uint? relJumpAmt = null;
		uint? intType = null;
		uint? frmCtrChange = null;
		uint? shiftSelect = null;
		uint? jumpMode = null;
		uint? jumpType = null;
		uint? memSelect = null;
		uint? opcodeSelect = null;
		uint? funcSel1 = null;
		uint? funcSel2 = null;
		uint? dportAddr = null;
		uint? cportAddr = null;
		/// <summary>
		/// Two-bit kind of a non-zero control word under opcode 0: 0 is REPEAT, 1 WAIT_MN, 2
		/// WAIT_EOF and 3 WAIT_ISR; it sits at bits 24-25 in the 6-bit-opcode group and at bits
		/// 16-17 on PCM51XX.
		/// </summary>
		uint? repeatWaitMode = null;
		uint? mValue = null;
		uint? nValue = null;
		uint? isrMask = null;
		uint? aic = null;
		uint? aid = null;
		uint? fc = null;
		uint? sc = null;
		uint? channel = null;
		/// <summary>
		/// Four-bit sub-kind of a REG_CTRL word (opcode 0x20), which decides which of bookVal,
		/// pageVal, regVal, dataAddr, coefAddr or dataValue Parse fills.
		/// </summary>
		uint? flavorVal = null;
		uint? bookVal = null;
		uint? pageVal = null;
		uint? regVal = null;

		/// <summary>
		/// Category chosen by Parse or GetFuncACCType; branches that recognise nothing leave it
		/// unchanged.
		/// </summary>
		AICInstructionType insType;

		#endregion



		/// <summary>
		/// Constructor from a machine code word
		/// </summary>
		public ProgramInstruction(DeviceType device, AICTargetProcessor processor, uint instr)
		{
			this.device = device;
			proc = processor;
			// Parse switches on device and, for some parts, on proc, so both have to be assigned
			// before this call.
			Parse(instr);
			// Only this constructor sets the marker; the opcode-and-argument constructor leaves
			// programCounter at its default of 0.
			programCounter = 0xFFFFFFFF; // 32-bit invalid number
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		public ProgramInstruction(DeviceType device, AICTargetProcessor processor, uint opcode, uint argument)
		{
			// Stays 0 for a device outside the listed families, and then Parse is not called at
			// all, so opcode, argument and insType keep their defaults of 0, 0 and NOP.
			uint machineCode = 0;
			this.device = device;
			proc = processor;

			switch (device)
			{
				case DeviceType.AIC3254:
				case DeviceType.AIC3253:
				case DeviceType.AIC3256:
				case DeviceType.DAC3220:
					// The opcode moves to bit 19 and the argument is OR-ed in without masking, so
					// the argument has to fit in 19 bits or its upper bits land in the opcode
					// field that Parse reads back. Example: opcode 0x11 and argument 0x405 give
					// 0x880405, from which Parse recovers opcode 0x11 and argument 0x405.
					machineCode = opcode << 19;
					machineCode |= argument;
					Parse(machineCode);   // decode the machine code (check SLAS509 for AIC3254 or SBAS381 for DAC3220)
					break;
				case DeviceType.ADC3001:
				case DeviceType.ADC3101:
				case DeviceType.TSC2117:
				case DeviceType.AIC36:
				case DeviceType.DAC31XX:
					// These parts carry two program types, so the opcode position depends on proc:
					// bit 15 for ADC and bit 19 for DAC, matching the argument widths Parse uses
					// for each; any other proc value leaves the word undecoded.
					switch(proc)
					{
						case AICTargetProcessor.ADC:
							machineCode = opcode << 15;
							machineCode |= argument;
							Parse(machineCode);
							break;
						case AICTargetProcessor.DAC:
							machineCode = opcode << 19;
							machineCode |= argument;
							Parse(machineCode);
							break;
					}
					break;
				case DeviceType.AIC3262A:
				case DeviceType.AIC3262B:
				case DeviceType.AIC3262D:
				case DeviceType.AIC3263:
				case DeviceType.AIC3266A:
				case DeviceType.AIC3268:
				case DeviceType.AIC3265A:
				case DeviceType.AIC3285A:
					// The 6-bit opcode goes to bit 26, so it has to be below 0x40 to survive the
					// shift, and the argument has to fit in 26 bits. Example: opcode 0x20 becomes
					// 0x80000000.
					machineCode = opcode << 26;
					machineCode |= argument;
					Parse(machineCode);
					break;
				case DeviceType.PCM51XX:
					// PCM51XX keeps the opcode at bit 20, leaving a 20-bit argument.
					machineCode = opcode << 20;
					machineCode |= argument;
					Parse(machineCode);
					break;
				default :
					break;
			}

		}


		#region PROPERTIES

		/// <summary>
		/// Returns the value Parse stored, which is 0 for the opcodes Parse zeroes, not necessarily
		/// the value passed to the constructor.
		/// </summary>
		public uint Opcode
		{
			get { return opcode; }
		}

		/// <summary>
		/// Like Opcode, this is the masked field Parse stored, and it reads 0 for words Parse
		/// zeroes.
		/// </summary>
		public uint Argument
		{
			get { return argument; }
		}

		/// <summary>
		/// Gets or Sets the actual location in the program (execution).
		/// </summary>
		public uint ProgramCounter
		{
			// The machine-word constructor sets this to 0xFFFFFFFF to mean no location has been
			// assigned yet, and the setter is the only other thing that changes it.
			get { return programCounter; }
			set { programCounter = value; }
		}

		/// <summary>
		/// For output words, 0 selects the data-memory form (dataAddr) and 1 the coefficient form
		/// (coefAddr); in the ADC/DAC group it is fixed at 0 because only the data form is decoded
		/// there.
		/// </summary>
		public uint? SrcSelect
		{
			get { return srcSelect; }
		}

		/// <summary>
		/// NOP covers both genuine no-op words and words Parse did not recognise on a fresh
		/// instance.
		/// </summary>
		public AICInstructionType InsType
		{
			get { return insType; }
		}

		/// <summary>
		/// For input words, 0 routes the address to dataAddr and 1 to coefAddr; the ADC/DAC group
		/// fixes it at 0.
		/// </summary>
		public uint? DestSelect
		{
			get { return destSelect; }
		}

		/// <summary>
		/// Single bit 24 of input, output and OUT_ACC words, decoded only in the 6-bit-opcode
		/// group.
		/// </summary>
		public uint? PortSelect
		{
			get { return portSelect; }
		}

		/// <summary>
		/// Port field whose width depends on family and opcode: 6 or 7 bits for input and output, 5
		/// bits for INT words, and the low 6 bits for output sub-operations under opcodes 0x16 and
		/// 0x17.
		/// </summary>
		public uint? PortAddr
		{
			get { return portAddr; }
		}

		/// <summary>
		/// Data-memory address, 10 bits wide in the 19-bit and PCM51XX layouts, 8 bits for ADC
		/// programs and 13 bits in the 6-bit-opcode group.
		/// </summary>
		public uint? DataAddr
		{
			get { return dataAddr; }
		}

		/// <summary>
		/// Coefficient-memory address, 9 bits in the 19-bit layouts, 7 bits for ADC programs, 10
		/// bits on PCM51XX and 13 bits in the 6-bit-opcode group.
		/// </summary>
		public uint? CoefAddr
		{
			get { return coefAddr; }
		}

		/// <summary>
		/// The raw unsigned field, without sign handling; ShiftSz gives the width it was read with.
		/// </summary>
		public uint? ShiftValue
		{
			get { return shiftValue; }
		}

		/// <summary>
		/// Three-bit selection read for PGAI and PGAIM words just above the shift or data-address
		/// field.
		/// </summary>
		public uint? GainCoefSel
		{
			get { return gainCoefSel; }
		}

		/// <summary>
		/// Two-bit field read only for JUMP words; it is left null for ADC programs, DAC programs
		/// of the ADC/DAC group, and devices other than DAC3220 that have no such field decoded.
		/// </summary>
		public uint? StoreRestore
		{
			get { return storeRestore; }
		}

		/// <summary>
		/// Jump condition, 5 bits wide in most layouts and 6 bits (bits 13-18) in the 6-bit-opcode
		/// group.
		/// </summary>
		public uint? Condition
		{
			get { return condition; }
		}

		/// <summary>
		/// Unsigned relative amount whose width is 9 bits for ADC programs, 10 bits in most 19-bit
		/// and PCM51XX words, 12 bits on DAC3220 and 13 bits in the 6-bit-opcode group; no sign is
		/// applied here.
		/// </summary>
		public uint? RelJumpAmt
		{
			get { return relJumpAmt; }
		}

		/// <summary>
		/// Two-bit interrupt kind, read only for INT words.
		/// </summary>
		public uint? IntType
		{
			get { return intType; }
		}

		/// <summary>
		/// Low address bits of a MEM word: 8, 10 or 13 bits depending on the layout.
		/// </summary>
		public uint? FrmCtrChange
		{
			get { return frmCtrChange; }
		}

		/// <summary>
		/// Four-bit field read only for WRITE and WRITECOEFF words in the 6-bit-opcode group and on
		/// PCM51XX, and for the WRITE sub-operation of opcode 0x16.
		/// </summary>
		public uint? ShiftSelect
		{
			get { return shiftSelect; }
		}

		/// <summary>
		/// One-bit fields of JUMP words, decoded only in the 6-bit-opcode group (bits 24 and 25)
		/// and on PCM51XX (bits 17 and 18).
		/// </summary>
		public uint? JumpMode
		{
			get { return jumpMode; }
		}

		public uint? JumpType
		{
			get { return jumpType; }
		}

		/// <summary>
		/// Bit 21 of a JUMP word, decoded only in the 6-bit-opcode group.
		/// </summary>
		public uint? MemSelect
		{
			get { return memSelect; }
		}

		/// <summary>
		/// Second-level opcode at bits 20-25 for words with top-level opcode 0x16, 0x17 or 0x18.
		/// </summary>
		public uint? OpcodeSelect
		{
			get { return opcodeSelect; }
		}

		/// <summary>
		/// Function group selector: bits 20-23 for top-level opcode 0x19, bits 7-10 for the 0x19
		/// sub-operation of opcodes 0x16 and 0x17, and bits 15-18 on PCM51XX.
		/// </summary>
		public uint? FuncSel1
		{
			get { return funcSel1; }
		}

		/// <summary>
		/// Function selector inside a group, 5 bits wide; read beside FuncSel1 in each of those
		/// layouts.
		/// </summary>
		public uint? FuncSel2
		{
			get { return funcSel2; }
		}

		/// <summary>
		/// Seven-bit port field filled by the opcode 0x16 and 0x18 groups; unlike most operands it
		/// also has a setter.
		/// </summary>
		public uint? DportAddr
		{
			get { return dportAddr; }
			set { dportAddr = value; }
		}

		/// <summary>
		/// Seven-bit port field at bits 13-19, filled by the opcode 0x17 and 0x18 groups; it also
		/// has a setter.
		/// </summary>
		public uint? CportAddr
		{
			get { return cportAddr; }
			set { cportAddr = value; }
		}

		/// <summary>
		/// Seven-bit count from REPEAT and WAIT_MN control words.
		/// </summary>
		public uint? MValue
		{
			get { return mValue; }
		}

		/// <summary>
		/// Five-bit count from REPEAT and WAIT_MN control words.
		/// </summary>
		public uint? NValue
		{
			get { return nValue; }
		}

		/// <summary>
		/// Low 16 bits of a WAIT_ISR control word.
		/// </summary>
		public uint? IsrMask
		{
			get { return isrMask; }
		}

		/// <summary>
		/// Single bit 2 of a REPEAT control word; AID is bit 1 of the same word.
		/// </summary>
		public uint? AIC
		{
			get { return aic; }
		}

		public uint? AID
		{
			get { return aid; }
		}

		/// <summary>
		/// Non-null only for a non-zero word under opcode 0 in the 6-bit-opcode group or on
		/// PCM51XX.
		/// </summary>
		public uint? RepeatWaitMode
		{
			get { return repeatWaitMode; }
		}

		/// <summary>
		/// Single bits of MEM words: bit 25 (Fc) and bit 24 (Sc) in the 6-bit-opcode group, bits 17
		/// and 16 on PCM51XX.
		/// </summary>
		public uint? Fc
		{
			get { return fc; }
		}

		public uint? Sc
		{
			get { return sc; }
		}

		/// <summary>
		/// Three bits at 13-15 of a MEM word, decoded only in the 6-bit-opcode group.
		/// </summary>
		public uint? Channel
		{
			get { return channel; }
		}

		/// <summary>
		/// Only the setter changes this value; Parse does not read or write it.
		/// </summary>
		public int CoeffValue
		{
			get { return coeffValue; }
			set { coeffValue = value; }
		}

		/// <summary>
		/// Parse fills this only for REG_CTRL flavor 5, with the low 8 bits, so values from
		/// decoding range 0..255.
		/// </summary>
		public int DataValue
		{
			get { return dataValue; }
			set { dataValue = value; }
		}

		/// <summary>
		/// Settable value that Parse neither reads nor writes, like AicOffset and AidOffset.
		/// </summary>
		public int ShiftedValue
		{
			get { return shiftedValue; }
			set { shiftedValue = value; }
		}

		public int AicOffset
		{
			get { return aicOffset; }
			set { aicOffset = value; }
		}

		public int AidOffset
		{
			get { return aidOffset; }
			set { aidOffset = value; }
		}

		/// <summary>
		/// Read-only, set by Parse to 5 or 6 beside a shift or function field; 0 on a fresh
		/// instance without one.
		/// </summary>
		public int ShiftSz
		{
			get { return shiftSz; }
		}

		/// <summary>
		/// Four-bit REG_CTRL sub-kind; BookVal and PageVal are filled only when it is 0.
		/// </summary>
		public uint? FlavorVal
		{
			get { return flavorVal; }
		}

		public uint? BookVal
		{
			get { return bookVal; }
		}

		public uint? PageVal
		{
			get { return pageVal; }
		}

		/// <summary>
		/// Eight bits at 13-20 of REG_CTRL words of flavors 3, 4, 5 and 8.
		/// </summary>
		public uint? RegVal
		{
			get { return regVal; }
		}

		/// <summary>
		/// Bit 23 of a WAIT_ISR word in the 6-bit-opcode group.
		/// </summary>
		public uint? InST
		{
			get { return inST; }
		}

		/// <summary>
		/// Bits 23, 22 and 21 of a MEM word in the 6-bit-opcode group, exposed by FRM, REL and UPD.
		/// </summary>
		public uint? FRM
		{
			get { return fRM; }
		}

		public uint? REL
		{
			get { return rEL; }
		}

		public uint? UPD
		{
			get { return uPD; }
		}

		/// <summary>
		/// Bit 23 of input, output and OUT_ACC words in the 6-bit-opcode group.
		/// </summary>
		public uint? IDspSelect
		{
			get { return iDspSelect; }
		}

		#endregion


		#region METHODS

		/// <summary>
		/// Decoding starts with the device switch, and a device outside the listed families leaves
		/// every field untouched. Each branch assigns only the fields of the instruction it
		/// recognises and clears nothing, so when Parse is called again on the same instance,
		/// fields from the earlier word stay set, and insType keeps its old value if the new opcode
		/// has no case.
		/// </summary>
		public void Parse(uint instr)
		{
			switch (device)
			{ 
				case DeviceType.AIC3254:
				case DeviceType.AIC3253:
				case DeviceType.AIC3256:
				case DeviceType.DAC3220:
					// Five-bit opcode at bits 19-23 and a 19-bit argument; bits above 23 are
					// ignored. Example: the word 0x90C05 yields opcode 0x01 and argument 0x10C05.
					opcode = (instr >> 19) & 0x1F;
					argument = instr & 0x7FFFF;

					// Every one of the 32 opcode values has a case here, so insType is assigned
					// for each word of these devices.
					switch (opcode)
					{
						// Opcode 0 and 0x16 through 0x1A all decode as NOP without reading the
						// argument; other families give 0x1A its own meaning.
						case 0x00:
						case 0x16:
						case 0x17:
						case 0x18:
						case 0x19:
						case 0x1A:
							insType = AICInstructionType.NOP;
							break;

						case 0x01:
							// Bit 16 picks the memory and bits 10-15 the port. With argument
							// 0x10C05, destSelect is 1, portAddr is 3 and the low 10 bits give
							// coefAddr 5, so the word decodes as INPUT_COEFF.
							destSelect = SDS_NumUtils.BitExtract(argument, 16, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							if (destSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.INPUT_DATA;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.INPUT_COEFF;
							}
							break;

						case 0x02:
							// Same field positions as the input case, with bit 16 choosing whether
							// the low 10 bits are a data or coefficient address.
							srcSelect = SDS_NumUtils.BitExtract(argument, 16, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							if (srcSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.OUT_DATA_RAM;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.OUT_COEFF_RAM;
							}
							break;

						case 0x03:
							// The 6-bit shift occupies bits 0-5; bits 6-9 are not decoded for this
							// opcode.
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							insType = AICInstructionType.OUT_ACC;
							break;
						case 0x04:
							// WRITE and WRITEF share a layout: a 6-bit shift at bits 10-15 above a
							// 10-bit data address.
							shiftValue = SDS_NumUtils.BitExtract(argument, 10, 6);
							shiftSz = 6;
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.WRITE;
							break;
						case 0x05:
							shiftValue = SDS_NumUtils.BitExtract(argument, 10, 6);
							shiftSz = 6;
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.WRITEF;
							break;
						case 0x06:
							// Opcodes 0x06 to 0x1F that carry two addresses share one layout, a
							// 9-bit coefficient address at bits 10-18 over a 10-bit data address,
							// and differ only in insType. Example: argument (7 << 10) | 20 gives
							// coefAddr 7 and dataAddr 20.
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_INIT;
							break;
						case 0x07:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC;
							break;
						case 0x0C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_INIT_ABS;
							break;
						case 0x0D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_ABS;
							break;
						case 0x0E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_R_AC;
							break;
						case 0x0F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_F_AC;
							break;
						case 0x10:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.COMPARE;
							break;
						case 0x13:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_RW_AC;
							break;
						case 0x14:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_FW_AC;
							break;
						case 0x1B:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_2;
							break;
						case 0x1C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.MULT_WL;
							break;
						case 0x1D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.MULT_WR;
							break;
						case 0x1E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_WL;
							break;
						case 0x1F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_WR;
							break;

						case 0x08:
							// WRITECOEFF and MULT put the coefficient address at bits 10-18 and a
							// 6-bit shift in bits 0-5.
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							insType = AICInstructionType.WRITECOEFF;
							break;
						case 0x09:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							insType = AICInstructionType.MULT;
							break;
						case 0x0A:
							// PGAI reads a 3-bit selection at bits 10-12 with a 6-bit shift; PGAIM
							// below keeps the selection and replaces the shift with a 10-bit data
							// address.
							gainCoefSel = SDS_NumUtils.BitExtract(argument, 10, 3);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							insType = AICInstructionType.PGAI;
							break;
						case 0x0B:
							gainCoefSel = SDS_NumUtils.BitExtract(argument, 10, 3);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.PGAIM;
							break;
						case 0x11:
							// No parity for AIC3254
							if(DeviceType.DAC3220 == device)
							{ 
								// Jump layout: store/restore at bits 15-16, a 5-bit condition at
								// bits 10-14 and the low 10 bits of the relative amount.
								storeRestore = SDS_NumUtils.BitExtract(argument, 15, 2);
								condition = SDS_NumUtils.BitExtract(argument, 10, 5);
								relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 10);

								// Bits 17-18 are added as the upper bits of the jump amount
								uint PATempVal;
								PATempVal = SDS_NumUtils.BitExtract(argument, 17, 2);
								// Example: bits 17-18 equal to 2 and low bits equal to 5 give 2 <<
								// 10 = 2048, so relJumpAmt becomes 2053; the addition acts as an
								// OR because the low part stays below 1024.
								PATempVal = (PATempVal & 0x0003) << 10;
								relJumpAmt += PATempVal;
							}
							else
							{
								// The other devices of this group leave bits 17-18 unread, so
								// their jump amount stays within 0..1023.
								storeRestore = SDS_NumUtils.BitExtract(argument, 15, 2);
								condition = SDS_NumUtils.BitExtract(argument, 10, 5);
								relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 10);
							}
							insType = AICInstructionType.JUMP;
							break;
						case 0x12:
							// Two-bit interrupt kind at bits 15-16 and a 5-bit port at bits 10-14.
							intType = SDS_NumUtils.BitExtract(argument, 15, 2);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 5);
							insType = AICInstructionType.INT;
							break;
						case 0x15:
							// MEM carries only the low 10 bits.
							frmCtrChange = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.MEM;
							break;
					}
					break;
				case DeviceType.ADC3101:
				case DeviceType.ADC3001:
				case DeviceType.TSC2117:
				case DeviceType.AIC36:
				case DeviceType.DAC31XX:
					switch(proc)
					{
						case AICTargetProcessor.ADC:
							// ADC programs have the opcode at bits 15-19 and a 15-bit argument.
							// Example: opcode 0x06 with argument (3 << 8) | 0x10 forms the word
							// 0x30310, which decodes as ACC_INIT with coefAddr 3 and dataAddr
							// 0x10.
							opcode = (instr >> 15) & 0x1F;
							argument = instr & 0x7FFF;

							// As with the 19-bit layout, all 32 opcode values have a case, so
							// insType is assigned for each ADC word.
							switch (opcode)
							{
								case 0x00:
								case 0x16:
								case 0x17:
								case 0x18:
								case 0x19:
								case 0x1A:
									insType = AICInstructionType.NOP;
									break;

								case 0x01:
									// Only the data-memory form is decoded here: destSelect is
									// fixed at 0 and the port comes from bits 8-14 above an 8-bit
									// data address.
									destSelect = 0;
									portAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.INPUT_DATA;
									break;

								case 0x02:
									srcSelect = 0;
									// The output port is read from bits 8-13, over an 8-bit data
									// address.
									portAddr = SDS_NumUtils.BitExtract(argument, 8, 6);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.OUT_DATA_RAM;
									break;

								case 0x03:
									// Port at bits 8-14 with a 6-bit shift at bits 0-5.
									portAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.OUT_ACC;
									break;
								case 0x04:
									// WRITE and WRITEF use a 6-bit shift at bits 8-13 above the
									// 8-bit data address.
									shiftValue = SDS_NumUtils.BitExtract(argument, 8, 6);
									shiftSz = 6;
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.WRITE;
									break;
								case 0x05:
									shiftValue = SDS_NumUtils.BitExtract(argument, 8, 6);
									shiftSz = 6;
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.WRITEF;
									break;
								case 0x06:
									// Two-address arithmetic words use a 7-bit coefficient address
									// at bits 8-14 over an 8-bit data address.
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_INIT;
									break;
								case 0x07:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC;
									break;
								case 0x0C:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_INIT_ABS;
									break;
								case 0x0D:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_ABS;
									break;
								case 0x0E:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.AC_R_AC;
									break;
								case 0x0F:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.AC_F_AC;
									break;
								case 0x10:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.COMPARE;
									break;
								case 0x13:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.AC_RW_AC;
									break;
								case 0x14:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.AC_FW_AC;
									break;
								case 0x1B:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_2;
									break;
								case 0x1C:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.MULT_WL;
									break;
								case 0x1D:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.MULT_WR;
									break;
								case 0x1E:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_WL;
									break;
								case 0x1F:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.ACC_WR;
									break;

								case 0x08:
									// Coefficient address at bits 8-14 with the 6-bit shift in
									// bits 0-5.
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.WRITECOEFF;
									break;
								case 0x09:
									coefAddr = SDS_NumUtils.BitExtract(argument, 8, 7);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.MULT;
									break;
								case 0x0A:
									// Three-bit gain selection at bits 8-10.
									gainCoefSel = SDS_NumUtils.BitExtract(argument, 8, 3);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.PGAI;
									break;
								case 0x0B:
									gainCoefSel = SDS_NumUtils.BitExtract(argument, 8, 3);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 8);
									shiftSz = 6;
									insType = AICInstructionType.PGAIM;
									break;
								case 0x11:
									// ADC jumps have a 5-bit condition at bits 9-13 and a 9-bit
									// relative amount, with no store/restore field.
									condition = SDS_NumUtils.BitExtract(argument, 9, 5);
									relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 9);
									insType = AICInstructionType.JUMP;
									break;
								case 0x12:
									// Interrupt kind at bits 13-14 and a 5-bit port at bits 8-12.
									intType = SDS_NumUtils.BitExtract(argument, 13, 2);
									portAddr = SDS_NumUtils.BitExtract(argument, 8, 5);
									insType = AICInstructionType.INT;
									break;
								case 0x15:
									// MEM uses the low 8 bits.
									frmCtrChange = SDS_NumUtils.BitExtract(argument, 0, 8);
									insType = AICInstructionType.MEM;
									break;
							}
							break;
						case AICTargetProcessor.DAC:
							// DAC programs of these parts reuse the 19-bit layout; the differences
							// are 7-bit port fields at bits 10-16, fixed select bits of 0 and no
							// store/restore in jumps.
							opcode = (instr >> 19) & 0x1F;
							argument = instr & 0x7FFFF;

							// All 32 opcode values have a case here too.
							switch (opcode)
							{
								case 0x00:
								case 0x16:
								case 0x17:
								case 0x18:
								case 0x19:
								case 0x1A:
									insType = AICInstructionType.NOP;
									break;

								case 0x01:
									// Data-memory form only, with a 7-bit port at bits 10-16.
									destSelect = 0;
									portAddr = SDS_NumUtils.BitExtract(argument, 10, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.INPUT_DATA;
									break;

								case 0x02:
									srcSelect = 0;
									portAddr = SDS_NumUtils.BitExtract(argument, 10, 7);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.OUT_DATA_RAM;
									break;

								case 0x03:
									portAddr = SDS_NumUtils.BitExtract(argument, 10, 7);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.OUT_ACC;
									break;
								case 0x04:
									shiftValue = SDS_NumUtils.BitExtract(argument, 10, 6);
									shiftSz = 6;
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.WRITE;
									break;
								case 0x05:
									shiftValue = SDS_NumUtils.BitExtract(argument, 10, 6);
									shiftSz = 6;
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.WRITEF;
									break;
								case 0x06:
									// Two-address arithmetic words match the 19-bit layout above:
									// coefficient address at bits 10-18, data address at bits 0-9.
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_INIT;
									break;
								case 0x07:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC;
									break;
								case 0x0C:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_INIT_ABS;
									break;
								case 0x0D:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_ABS;
									break;
								case 0x0E:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.AC_R_AC;
									break;
								case 0x0F:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.AC_F_AC;
									break;
								case 0x10:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.COMPARE;
									break;
								case 0x13:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.AC_RW_AC;
									break;
								case 0x14:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.AC_FW_AC;
									break;
								case 0x1B:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_2;
									break;
								case 0x1C:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.MULT_WL;
									break;
								case 0x1D:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.MULT_WR;
									break;
								case 0x1E:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_WL;
									break;
								case 0x1F:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.ACC_WR;
									break;

								case 0x08:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.WRITECOEFF;
									break;
								case 0x09:
									coefAddr = SDS_NumUtils.BitExtract(argument, 10, 9);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.MULT;
									break;
								case 0x0A:
									gainCoefSel = SDS_NumUtils.BitExtract(argument, 10, 3);
									shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
									shiftSz = 6;
									insType = AICInstructionType.PGAI;
									break;
								case 0x0B:
									gainCoefSel = SDS_NumUtils.BitExtract(argument, 10, 3);
									dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.PGAIM;
									break;
								case 0x11:
									// Condition at bits 10-14 and a 10-bit relative amount; bits
									// 15 and above are not read.
									condition = SDS_NumUtils.BitExtract(argument, 10, 5);
									relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.JUMP;
									break;
								case 0x12:
									intType = SDS_NumUtils.BitExtract(argument, 15, 2);
									portAddr = SDS_NumUtils.BitExtract(argument, 10, 5);
									insType = AICInstructionType.INT;
									break;
								case 0x15:
									frmCtrChange = SDS_NumUtils.BitExtract(argument, 0, 10);
									insType = AICInstructionType.MEM;
									break;
							}
							break;
					}
					break;
				case DeviceType.AIC3262A:
				case DeviceType.AIC3262B:
				case DeviceType.AIC3262D:
				case DeviceType.AIC3263:
				case DeviceType.AIC3266A:
				case DeviceType.AIC3268:
				case DeviceType.AIC3265A:
				case DeviceType.AIC3285A:

					// Six-bit opcode at bits 26-31 and a 26-bit argument, so values up to 0x3F can
					// appear; only some have cases, and any other leaves insType unchanged.
					opcode = (instr >> 26) & 0x3F;
					argument = instr & 0x3FFFFFF;

					switch(opcode)
					{
						// These three opcodes are reduced to opcode 0 and argument 0 without
						// assigning insType, so Opcode and Argument read back as 0 rather than the
						// word's own fields.
						case 0x05:
						case 0x0A:
						case 0x0B:
							opcode = 0x00;
							argument = 0x00;
							break;

						case 0x00://--------------TRCTRL---------------ADC/DAC
							{
								// An all-zero argument under opcode 0 is the NOP; any other value
								// is a control word whose kind sits in bits 24-25.
								if (argument == 0)
								{
									insType = AICInstructionType.NOP;
								}
								else
								{
									repeatWaitMode = SDS_NumUtils.BitExtract(argument, 24, 2);

									// RepeatWaitMode was assigned on the line above, so Value
									// cannot throw here, and all four 2-bit values have a case.
									switch (RepeatWaitMode.Value)
									{
										case 0x00:
											// Example: argument (5 << 13) | (2 << 3) | 4 gives
											// mode 0, aid 0, aic 1, nValue 2 and mValue 5.
											aid = SDS_NumUtils.BitExtract(argument, 1, 1);
											aic = SDS_NumUtils.BitExtract(argument, 2, 1);
											nValue = SDS_NumUtils.BitExtract(argument, 3, 5);
											mValue = SDS_NumUtils.BitExtract(argument, 13, 7);
											insType = AICInstructionType.REPEAT;
											break;
										case 0x01:
											nValue = SDS_NumUtils.BitExtract(argument, 3, 5);
											mValue = SDS_NumUtils.BitExtract(argument, 13, 7);
											insType = AICInstructionType.WAIT_MN;
											break;
										case 0x02:
											insType = AICInstructionType.WAIT_EOF;
											break;
										case 0x03:
											// WAIT_ISR takes a 16-bit mask from bits 0-15 plus the
											// inST bit 23.
											isrMask = SDS_NumUtils.BitExtract(argument, 0, 16);
											insType = AICInstructionType.WAIT_ISR;
											inST = SDS_NumUtils.BitExtract(argument, 23, 1);
											break;
									}
								}
								break;
							}
						case 0x06:
							// Two-address arithmetic words here hold a 13-bit coefficient address
							// at bits 13-25 over a 13-bit data address, and 0x1A is ACC_SUB rather
							// than NOP. Example: the word 0x18020020 gives opcode 6, argument
							// 0x20020, coefAddr 0x10 and dataAddr 0x20.
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_INIT;
							break;
						case 0x07:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC;
							break;
						case 0x0C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_INIT_ABS;
							break;
						case 0x0D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_ABS;
							break;
						case 0x0E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.AC_R_AC;
							break;
						case 0x0F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.AC_F_AC;
							break;
						case 0x10:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.COMPARE;
							break;
						case 0x13:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.AC_RW_AC;
							break;
						case 0x14:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.AC_FW_AC;
							break;
						case 0x1B:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_2;
							break;
						case 0x1C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.MULT_WL;
							break;
						case 0x1D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.MULT_WR;
							break;
						case 0x1E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_WL;
							break;
						case 0x1F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_WR;
							break;
						case 0x1A:
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							insType = AICInstructionType.ACC_SUB;
							break;
						case 0x01://--------------INPUT---------------DAC
							// Bit 25 picks data or coefficient memory, bit 24 is portSelect, bit
							// 23 iDspSelect and bits 13-18 the port; the 13-bit address in bits
							// 0-12 goes to dataAddr or coefAddr according to bit 25.
							destSelect = SDS_NumUtils.BitExtract(argument, 25, 1);
							portSelect = SDS_NumUtils.BitExtract(argument, 24, 1);
							iDspSelect = SDS_NumUtils.BitExtract(argument, 23, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 13, 6);
							if (destSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
								insType = AICInstructionType.INPUT_DATA;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
								insType = AICInstructionType.INPUT_COEFF;
							}
							break;
						case 0x02://--------------OUT---------------DAC
							// Same field positions as the input case, with bit 25 choosing where
							// the 13-bit address goes.
							srcSelect = SDS_NumUtils.BitExtract(argument, 25, 1);
							portSelect = SDS_NumUtils.BitExtract(argument, 24, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 13, 6);
							iDspSelect = SDS_NumUtils.BitExtract(argument, 23, 1);
							if (srcSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
								insType = AICInstructionType.OUT_DATA_RAM;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
								insType = AICInstructionType.OUT_COEFF_RAM;
							}
							break;
						case 0x03:
							// Port flags and port as in the output case, with a 5-bit shift in
							// bits 0-4.
							portSelect = SDS_NumUtils.BitExtract(argument, 24, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 13, 6);
							iDspSelect = SDS_NumUtils.BitExtract(argument, 23, 1);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
							shiftSz = 5;
							insType = AICInstructionType.OUT_ACC;
							break;
						case 0x04:
							// WRITE reads a 5-bit shift at bits 13-17, a 13-bit data address at
							// bits 0-12 and shiftSelect at bits 20-23.
							shiftValue = SDS_NumUtils.BitExtract(argument, 13, 5);
							shiftSz = 5;
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
							shiftSelect = SDS_NumUtils.BitExtract(argument, 20, 4);
							insType = AICInstructionType.WRITE;
							break;
						case 0x08:
							// WRITECOEFF places the 5-bit shift in bits 0-4, shiftSelect at bits
							// 7-10 and a 13-bit coefficient address at bits 13-25.
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
							shiftSz = 5;
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							shiftSelect = SDS_NumUtils.BitExtract(argument, 7, 4);
							insType = AICInstructionType.WRITECOEFF;
							break;
						case 0x09:
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
							shiftSz = 5;
							coefAddr = SDS_NumUtils.BitExtract(argument, 13, 13);
							insType = AICInstructionType.MULT;
							break;
						case 0x11:
							// Jump fields from low to high: 13-bit amount, 6-bit condition at
							// 13-18, memSelect bit 21, store/restore bits 22-23, jumpMode bit 24
							// and jumpType bit 25.
							relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 13);
							condition = SDS_NumUtils.BitExtract(argument, 13, 6);
							memSelect = SDS_NumUtils.BitExtract(argument, 21, 1);
							storeRestore = SDS_NumUtils.BitExtract(argument, 22, 2);
							jumpMode = SDS_NumUtils.BitExtract(argument, 24, 1);
							jumpType = SDS_NumUtils.BitExtract(argument, 25, 1);
							insType = AICInstructionType.JUMP;
							break;
						case 0x15:
							// MEM carries a 13-bit value, a 3-bit channel at bits 13-15 and single
							// flags at bits 21 to 25.
							frmCtrChange = SDS_NumUtils.BitExtract(argument, 0, 13);
							channel = SDS_NumUtils.BitExtract(argument, 13, 3);
							fc = SDS_NumUtils.BitExtract(argument, 25, 1);
							sc = SDS_NumUtils.BitExtract(argument, 24, 1);
							fRM = SDS_NumUtils.BitExtract(argument, 23, 1);
							rEL = SDS_NumUtils.BitExtract(argument, 22, 1);
							uPD = SDS_NumUtils.BitExtract(argument, 21, 1);
							insType = AICInstructionType.MEM;
							break;
						case 0x12:
							// Interrupt kind at bits 24-25 and a 6-bit port at bits 13-18.
							intType = SDS_NumUtils.BitExtract(argument, 24, 2);
							portAddr = SDS_NumUtils.BitExtract(argument, 13, 6);
							insType = AICInstructionType.INT;
							break;
						case 0x16://----------------DAC func-------------------ADC/DAC
							{
								// Opcode 0x16 carries a second opcode in bits 20-25; the rest
								// usually holds a 13-bit coefficient address at bits 0-12 and a
								// 7-bit dportAddr at bits 13-19. Sub-selectors listed with a bare
								// break, or not listed at all, leave insType unchanged.
								opcodeSelect = SDS_NumUtils.BitExtract(argument, 20, 6);

								switch (opcodeSelect.Value)
								{
									case 0x00:
									case 0x16:
									case 0x17:
									case 0x18:
										break;

									case 0x06:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_INIT;
										break;
									case 0x07:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC;
										break;
									// Sub-selector 0x0C maps to ACC_INIT_ABS here, as in the 0x17
									// and 0x18 groups and plain opcode 0x0C.
									case 0x0C:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_INIT_ABS;
										break;
									case 0x0D:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_ABS;
										break;
									case 0x0E:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_R_AC;
										break;
									case 0x0F:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_F_AC;
										break;
									case 0x10:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.COMPARE;
										break;
									case 0x13:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_RW_AC;
										break;
									case 0x14:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_FW_AC;
										break;
									case 0x1B:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_2;
										break;
									case 0x1C:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.MULT_WL;
										break;
									case 0x1D:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.MULT_WR;
										break;
									case 0x1E:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_WL;
										break;
									case 0x1F:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_WR;
										break;
									case 0x1A:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_SUB;
										break;

									case 0x02:
										// This output form reads a 6-bit port from bits 0-5 and
										// srcSelect from bit 12 but decodes no memory address.
										portAddr = SDS_NumUtils.BitExtract(argument, 0, 6);
										srcSelect = SDS_NumUtils.BitExtract(argument, 12, 1);
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.OUT_DATA_RAM;
										break;

									case 0x04:
										// This WRITE form reads its 5-bit shift and shiftSelect
										// from the same positions as WRITECOEFF above, with
										// dportAddr instead of an address.
										shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
										shiftSz = 5;
										dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										shiftSelect = SDS_NumUtils.BitExtract(argument, 7, 4);
										insType = AICInstructionType.WRITE;
										break;
									case 0x19:
										{
											// Function words under this sub-selector keep funcSel1
											// at bits 7-10 and funcSel2 at bits 0-4, unlike
											// top-level opcode 0x19, and decode no memory address.
											// Example: funcSel1 3 with funcSel2 4 maps to
											// XOR_DATA.
											funcSel1 = SDS_NumUtils.BitExtract(argument, 7, 4);
											funcSel2 = SDS_NumUtils.BitExtract(argument, 0, 5);
											shiftSz = 5;
											dportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);

											insType = this.GetFuncACCType(funcSel1.Value, funcSel2.Value);
											break;
										}
								}
								break;
							}
						case 0x17://--------------BOTH ADC AND DAC////////////////////////
							{
								// The 0x17 group mirrors 0x16 but reads a 13-bit data address at
								// bits 0-12 and a 7-bit cportAddr at bits 13-19; it has no WRITE
								// form, and it adds a MULT form.
								opcodeSelect = SDS_NumUtils.BitExtract(argument, 20, 6);

								switch (opcodeSelect.Value)
								{
									case 0x00:
									case 0x04:
									case 0x05:
									case 0x08:
									case 0x0A:
									case 0x0B:
									case 0x11:
									case 0x12:
									case 0x15:
									case 0x16:
									case 0x17:
									case 0x18:
										break;

									case 0x06:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_INIT;
										break;
									case 0x07:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC;
										break;
									case 0x0C:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_INIT_ABS;
										break;
									case 0x0D:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_ABS;
										break;
									case 0x0E:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_R_AC;
										break;
									case 0x0F:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_F_AC;
										break;
									case 0x10:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.COMPARE;
										break;
									case 0x13:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_RW_AC;
										break;
									case 0x14:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.AC_FW_AC;
										break;
									case 0x1B:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_2;
										break;
									case 0x1C:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.MULT_WL;
										break;
									case 0x1D:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.MULT_WR;
										break;
									case 0x1E:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_WL;
										break;
									case 0x1F:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_WR;
										break;
									case 0x1A:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.ACC_SUB;
										break;

									case 0x02:
										portAddr = SDS_NumUtils.BitExtract(argument, 0, 6);
										srcSelect = SDS_NumUtils.BitExtract(argument, 12, 1);
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.OUT_DATA_RAM;
										break;

									case 0x09:
										// This MULT form reads only a 5-bit shift and cportAddr,
										// with no coefficient address.
										shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
										shiftSz = 5;
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										insType = AICInstructionType.MULT;
										break;
									case 0x19:
										{
											// Same function-select layout as under opcode 0x16,
											// but cportAddr is read instead of dportAddr.
											funcSel1 = SDS_NumUtils.BitExtract(argument, 7, 4);
											funcSel2 = SDS_NumUtils.BitExtract(argument, 0, 5);
											shiftSz = 5;
											cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);

											insType = this.GetFuncACCType(funcSel1.Value, funcSel2.Value);
											break;
										}
								}
								break;
							}
						case 0x18://--------------ADC func-------------------ADC/DAC
							{
								// The 0x18 group reads two port fields and no memory address:
								// cportAddr at bits 13-19 and dportAddr in the low 7 bits.
								opcodeSelect = SDS_NumUtils.BitExtract(argument, 20, 6);

								switch (opcodeSelect.Value)
								{
									case 0x00:
									case 0x04:
									case 0x05:
									case 0x08:
									case 0x09:
									case 0x0A:
									case 0x0B:
									case 0x11:
									case 0x12:
									case 0x16:
									case 0x17:
									case 0x18:
									case 0x19:
										break;

									case 0x06:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_INIT;
										break;
									case 0x07:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC;
										break;
									case 0x0C:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_INIT_ABS;
										break;
									case 0x0D:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_ABS;
										break;
									case 0x0E:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.AC_R_AC;
										break;
									case 0x0F:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.AC_F_AC;
										break;
									case 0x10:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.COMPARE;
										break;
									case 0x13:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.AC_RW_AC;
										break;
									case 0x14:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.AC_FW_AC;
										break;
									case 0x1B:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_2;
										break;
									case 0x1C:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.MULT_WL;
										break;
									case 0x1D:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.MULT_WR;
										break;
									case 0x1E:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_WL;
										break;
									case 0x1F:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_WR;
										break;
									case 0x1A:
										cportAddr = SDS_NumUtils.BitExtract(argument, 13, 7);
										dportAddr = SDS_NumUtils.BitExtract(argument, 0, 7);
										insType = AICInstructionType.ACC_SUB;
										break;
								}
								break;
							}
						case 0x19://--------------DAC func lsb-------------------ADC/DAC
							{
								// Top-level opcode 0x19 holds funcSel1 at bits 20-23, funcSel2 at
								// bits 13-17 and, for logic, square and pad operations, a 13-bit
								// address at bits 0-12. Example: argument (3 << 20) | (5 << 13) |
								// 9 decodes as XOR_COEFF with coefAddr 9.
								funcSel1 = SDS_NumUtils.BitExtract(argument, 20, 4);
								funcSel2 = SDS_NumUtils.BitExtract(argument, 13, 5);
								shiftSz = 5;

								// This switch repeats the mapping in GetFuncACCType but also
								// decodes the address each operation needs, which that method does
								// not.
								switch (funcSel1.Value)
								{
									// Selector values 0 and 1 give fixed shift types and ignore
									// funcSel2.
									case 0x00:
										insType = AICInstructionType.LSHIFT;
										break;
									case 0x01:
										insType = AICInstructionType.ASHIFT;
										break;

									case 0x02:
										switch (funcSel2.Value)
										{
											case 0x00:
												insType = AICInstructionType.EXP;
												break;
											case 0x01:
												insType = AICInstructionType.NORM;
												break;
											case 0x02:
												insType = AICInstructionType.LSHIFT_DYN;
												break;
											case 0x03:
												insType = AICInstructionType.ASHIFT_DYN;
												break;
											case 0x04:
												insType = AICInstructionType.LSHIFT_DYNINV;
												break;
											case 0x05:
												insType = AICInstructionType.ASHIFT_DYNINV;
												break;
										}
										break;

									case 0x03:
										switch (funcSel2.Value)
										{
											// Even funcSel2 values read a data address and odd
											// ones a coefficient address; value 6 (NOT) reads no
											// address.
											case 0x00:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.AND_DATA;
												break;
											case 0x01:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.AND_COEFF;
												break;
											case 0x02:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.OR_DATA;
												break;
											case 0x03:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.OR_COEFF;
												break;
											case 0x04:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.XOR_DATA;
												break;
											case 0x05:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.XOR_COEFF;
												break;
											case 0x06:
												insType = AICInstructionType.NOT;
												break;
										}
										break;
									case 0x04:
										switch (funcSel2.Value)
										{
											// The same even-for-data, odd-for-coefficient rule
											// covers values 0 to 7 here.
											case 0x00:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.SQDATA_INIT;
												break;
											case 0x01:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.SQCOEFF_INIT;
												break;
											case 0x02:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.SQDATA;
												break;
											case 0x03:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.SQCOEFF;
												break;
											case 0x04:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.ACC_INIT_DATAPAD;
												break;
											case 0x05:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.ACC_INIT_COEFFPAD;
												break;
											case 0x06:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.ACC_DATAPAD;
												break;
											case 0x07:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.ACC_COEFFPAD;
												break;
										}
										break;
									case 0x05:
										switch (funcSel2.Value)
										{
											// Value 0 reads a data address and value 1 a
											// coefficient address; nothing else has a case.
											case 0x00:
												dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.COPY_DATAPAD;
												break;
											case 0x01:
												coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
												insType = AICInstructionType.COPY_COEFFPAD;
												break;
										}
										break;
								}
								break;
							}
						case 0x20://--------------FLAVOR CHANGE-CODE---------------ADC/DAC
							{ 
								// Opcode 0x20 exists only in this 6-bit layout. insType is
								// REG_CTRL for every flavor, including flavors that decode no
								// further field or have no case.
								flavorVal = SDS_NumUtils.BitExtract(argument, 22, 4);
								insType = AICInstructionType.REG_CTRL;

								switch (flavorVal.Value)
								{
									case 0x00:
										// Example: argument (4 << 13) | 2 with flavor 0 gives
										// bookVal 4 and pageVal 2; bits 7-12 are not read.
										bookVal = SDS_NumUtils.BitExtract(argument, 13, 8);
										pageVal = SDS_NumUtils.BitExtract(argument, 0, 7);
										break;
									case 0x01:
									case 0x02:
										break;
									case 0x03:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										regVal = SDS_NumUtils.BitExtract(argument, 13, 8);
										break;
									case 0x04:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										regVal = SDS_NumUtils.BitExtract(argument, 13, 8);
										break;
									case 0x05:
										// The 8-bit field is cast to int, so dataValue lands in
										// 0..255.
										dataValue = (int)SDS_NumUtils.BitExtract(argument, 0, 8);
										regVal = SDS_NumUtils.BitExtract(argument, 13, 8);
										break;
									case 0x06:
									case 0x07:
										break;
									case 0x08:
										regVal = SDS_NumUtils.BitExtract(argument, 13, 8);
										break;
									case 0x09:
										dataAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										break;
									case 0x0A:
										coefAddr = SDS_NumUtils.BitExtract(argument, 0, 13);
										break;
								}
								break;
							}
					}
					break;
				case DeviceType.PCM51XX:

					// PCM51XX has a 5-bit opcode at bits 20-24 and a 20-bit argument; bits 25-31
					// are ignored.
					opcode = (instr >> 20) & 0x1F;
					argument = instr & 0xFFFFF;

					// All 32 opcode values have a case, though 0x16-0x18 and 0x05, 0x0A and 0x0B
					// assign no insType.
					switch (opcode)
					{
						// These three opcodes decode nothing, so insType stays as it was, NOP on a
						// fresh instance; 0x19 and 0x1A have their own meanings here.
						case 0x16:
						case 0x17:
						case 0x18:
							break;

						case 0x00:
							if (argument == 0)
							{
								insType = AICInstructionType.NOP;
							}
							else
							{
								// A non-zero control word takes its kind from bits 16-17.
								repeatWaitMode = SDS_NumUtils.BitExtract(argument, 16, 2);

								switch (RepeatWaitMode.Value)
								{
									case 0x00:
										// REPEAT keeps nValue at bits 3-7 and mValue at bits
										// 10-16.
										aid = SDS_NumUtils.BitExtract(argument, 1, 1);
										aic = SDS_NumUtils.BitExtract(argument, 2, 1);
										nValue = SDS_NumUtils.BitExtract(argument, 3, 5);
										mValue = SDS_NumUtils.BitExtract(argument, 10, 7);
										insType = AICInstructionType.REPEAT;
										break;
									case 0x01:
										// WAIT_MN reads its counts from different positions than
										// REPEAT: nValue at bits 2-6 and mValue at bits 8-14.
										nValue = SDS_NumUtils.BitExtract(argument, 2, 5);
										mValue = SDS_NumUtils.BitExtract(argument, 8, 7);
										insType = AICInstructionType.WAIT_MN;
										break;
									case 0x02:
										insType = AICInstructionType.WAIT_EOF;
										break;
									case 0x03:
										isrMask = SDS_NumUtils.BitExtract(argument, 0, 16);
										insType = AICInstructionType.WAIT_ISR;
										break;
								}
							}
							break;

						case 0x05:
						case 0x0A:
						case 0x0B://no parity bits occupied
							opcode = 0x00;
							argument = 0x00;
							break;

						case 0x06:
							// Two-address arithmetic words use a 10-bit coefficient address at
							// bits 10-19 over a 10-bit data address; 0x1A is ACC_SUB.
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_INIT;
							break;
						case 0x07:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC;
							break;
						case 0x0C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_INIT_ABS;
							break;
						case 0x0D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_ABS;
							break;
						case 0x0E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_R_AC;
							break;
						case 0x0F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_F_AC;
							break;
						case 0x10:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.COMPARE;
							break;
						case 0x13:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_RW_AC;
							break;
						case 0x14:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.AC_FW_AC;
							break;
						case 0x1B:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_2;
							break;
						case 0x1C:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.MULT_WL;
							break;
						case 0x1D:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.MULT_WR;
							break;
						case 0x1E:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_WL;
							break;
						case 0x1F:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_WR;
							break;
						case 0x1A:
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							insType = AICInstructionType.ACC_SUB;
							break;

						case 0x01:
							// Input and output words follow the same layout as the 19-bit
							// families: select bit 16, port bits 10-15 and a 10-bit address.
							destSelect = SDS_NumUtils.BitExtract(argument, 16, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							if (destSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.INPUT_DATA;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.INPUT_COEFF;
							}
							break;

						case 0x02:
							srcSelect = SDS_NumUtils.BitExtract(argument, 16, 1);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							if (srcSelect == 0)
							{
								dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.OUT_DATA_RAM;
							}
							else
							{
								coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
								insType = AICInstructionType.OUT_COEFF_RAM;
							}
							break;

						case 0x03:
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 6);
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							insType = AICInstructionType.OUT_ACC;
							break;
						case 0x04:
							// WRITE reads a 10-bit data address, a 5-bit shift at bits 10-14 and
							// shiftSelect at bits 15-18.
							dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
							shiftValue = SDS_NumUtils.BitExtract(argument, 10, 5);
							shiftSz = 5;
							shiftSelect = SDS_NumUtils.BitExtract(argument, 15, 4);
							insType = AICInstructionType.WRITE;
							break;
						case 0x08:
							// WRITECOEFF places the 5-bit shift in bits 0-4, shiftSelect at bits
							// 5-8 and the coefficient address from bit 10.
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 5);
							shiftSz = 5;
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 10);
							shiftSelect = SDS_NumUtils.BitExtract(argument, 5, 4);
							insType = AICInstructionType.WRITECOEFF;
							break;
						case 0x09:
							// MULT uses a 6-bit shift, unlike WRITECOEFF's 5 bits, and reads the
							// coefficient address from bit 10 upward.
							shiftValue = SDS_NumUtils.BitExtract(argument, 0, 6);
							shiftSz = 6;
							coefAddr = SDS_NumUtils.BitExtract(argument, 10, 13);
							insType = AICInstructionType.MULT;
							break;
						case 0x11:
							// Jump fields: 10-bit amount, condition at 10-14, store/restore at
							// 15-16, jumpMode bit 17 and jumpType bit 18.
							relJumpAmt = SDS_NumUtils.BitExtract(argument, 0, 10);
							condition = SDS_NumUtils.BitExtract(argument, 10, 5);
							storeRestore = SDS_NumUtils.BitExtract(argument, 15, 2);
							jumpMode = SDS_NumUtils.BitExtract(argument, 17, 1);
							jumpType = SDS_NumUtils.BitExtract(argument, 18, 1);
							insType = AICInstructionType.JUMP;
							break;
						case 0x15:
							// MEM reads the low 10 bits plus the fc flag at bit 17 and sc flag at
							// bit 16.
							frmCtrChange = SDS_NumUtils.BitExtract(argument, 0, 10);
							fc = SDS_NumUtils.BitExtract(argument, 17, 1);
							sc = SDS_NumUtils.BitExtract(argument, 16, 1);
							insType = AICInstructionType.MEM;
							break;
						case 0x12:
							intType = SDS_NumUtils.BitExtract(argument, 15, 2);
							portAddr = SDS_NumUtils.BitExtract(argument, 10, 5);
							insType = AICInstructionType.INT;
							break;
						case 0x19:
							// Function words here hold funcSel1 at bits 15-18, funcSel2 at bits
							// 10-14 and a 10-bit address in bits 0-9, following the same even/odd
							// data/coefficient rule as the 6-bit layout.
							funcSel1 = SDS_NumUtils.BitExtract(argument, 15, 4);
							funcSel2 = SDS_NumUtils.BitExtract(argument, 10, 5);
							shiftSz = 5;

							switch (funcSel1.Value)
							{
								case 0x00:
									insType = AICInstructionType.LSHIFT;
									break;
								case 0x01:
									insType = AICInstructionType.ASHIFT;
									break;

								case 0x02:
									switch (funcSel2.Value)
									{
										case 0x00:
											insType = AICInstructionType.EXP;
											break;
										case 0x01:
											insType = AICInstructionType.NORM;
											break;
										case 0x02:
											insType = AICInstructionType.LSHIFT_DYN;
											break;
										case 0x03:
											insType = AICInstructionType.ASHIFT_DYN;
											break;
										case 0x04:
											insType = AICInstructionType.LSHIFT_DYNINV;
											break;
										case 0x05:
											insType = AICInstructionType.ASHIFT_DYNINV;
											break;
									}
									break;

								case 0x03:
									switch (funcSel2.Value)
									{
										case 0x00:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.AND_DATA;
											break;
										case 0x01:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.AND_COEFF;
											break;
										case 0x02:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.OR_DATA;
											break;
										case 0x03:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.OR_COEFF;
											break;
										case 0x04:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.XOR_DATA;
											break;
										case 0x05:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.XOR_COEFF;
											break;
										case 0x06:
											insType = AICInstructionType.NOT;
											break;
									}
									break;
								case 0x04:
									switch (funcSel2.Value)
									{
										case 0x00:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.SQDATA_INIT;
											break;
										case 0x01:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.SQCOEFF_INIT;
											break;
										case 0x02:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.SQDATA;
											break;
										case 0x03:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.SQCOEFF;
											break;
										case 0x04:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.ACC_INIT_DATAPAD;
											break;
										case 0x05:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.ACC_INIT_COEFFPAD;
											break;
										case 0x06:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.ACC_DATAPAD;
											break;
										case 0x07:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.ACC_COEFFPAD;
											break;
									}
									break;
								case 0x05:
									switch (funcSel2.Value)
									{
										case 0x00:
											dataAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.COPY_DATAPAD;
											break;
										case 0x01:
											coefAddr = SDS_NumUtils.BitExtract(argument, 0, 10);
											insType = AICInstructionType.COPY_COEFFPAD;
											break;
									}
									break;
							}
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Maps a function-group pair to a category without decoding any address, for the opcode
		/// 0x16 and 0x17 sub-operations. funcSel1 0 or 1 gives a fixed shift type, 2 to 5 consult
		/// funcSel2, and any pair without a case returns NOP. Example: (4, 5) returns
		/// ACC_INIT_COEFFPAD, and (2, 9) returns NOP.
		/// </summary>
		private AICInstructionType GetFuncACCType(uint funcSel1, uint funcSel2)
		{
			// NOP doubles as the result for unmatched pairs, so a caller cannot tell a no-match
			// from a real NOP by the return value.
			AICInstructionType ret = AICInstructionType.NOP;

			switch (funcSel1)
			{
				case 0x00:
					ret = AICInstructionType.LSHIFT;
					break;
				case 0x01:
					ret = AICInstructionType.ASHIFT;
					break;

				case 0x02:
					// Group 2 covers the exponent, normalise and dynamic shift operations for
					// funcSel2 0 to 5.
					switch (funcSel2)
					{
						case 0x00:
							ret = AICInstructionType.EXP;
							break;
						case 0x01:
							ret = AICInstructionType.NORM;
							break;
						case 0x02:
							ret = AICInstructionType.LSHIFT_DYN;
							break;
						case 0x03:
							ret = AICInstructionType.ASHIFT_DYN;
							break;
						case 0x04:
							ret = AICInstructionType.LSHIFT_DYNINV;
							break;
						case 0x05:
							ret = AICInstructionType.ASHIFT_DYNINV;
							break;
					}
					break;

				case 0x03:
					// Even funcSel2 values give the data-memory forms and odd values the
					// coefficient forms, with 6 as NOT; Parse's own 0x19 decoding uses the same
					// assignment.
					switch (funcSel2)
					{
						case 0x00:
							ret = AICInstructionType.AND_DATA;
							break;
						case 0x02:
							ret = AICInstructionType.OR_DATA;
							break;
						case 0x04:
							ret = AICInstructionType.XOR_DATA;
							break;

						case 0x01:
							ret = AICInstructionType.AND_COEFF;
							break;
						case 0x03:
							ret = AICInstructionType.OR_COEFF;
							break;
						case 0x05:
							ret = AICInstructionType.XOR_COEFF;
							break;
						case 0x06:
							ret = AICInstructionType.NOT;
							break;
					}
					break;
				case 0x04:
					// Group 4 follows the same even-data, odd-coefficient rule for values 0 to 7.
					switch (funcSel2)
					{
						case 0x00:
							ret = AICInstructionType.SQDATA_INIT;
							break;
						case 0x02:
							ret = AICInstructionType.SQDATA;
							break;
						case 0x04:
							ret = AICInstructionType.ACC_INIT_DATAPAD;
							break;
						case 0x06:
							ret = AICInstructionType.ACC_DATAPAD;
							break;

						case 0x01:
							ret = AICInstructionType.SQCOEFF_INIT;
							break;
						case 0x03:
							ret = AICInstructionType.SQCOEFF;
							break;
						case 0x05:
							ret = AICInstructionType.ACC_INIT_COEFFPAD;
							break;
						case 0x07:
							ret = AICInstructionType.ACC_COEFFPAD;
							break;
					}
					break;
				case 0x05:
					// Group 5 has only the two copy operations, 0 for data and 1 for coefficient.
					switch (funcSel2)
					{
						case 0x00:
							ret = AICInstructionType.COPY_DATAPAD;
							break;
						case 0x01:
							ret = AICInstructionType.COPY_COEFFPAD;
							break;
					}
					break;
			}
			return ret;
		}

		#endregion
	}
}
