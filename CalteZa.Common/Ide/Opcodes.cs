/*
 * Named unsigned opcode constants numbered 0 through 32. Values 5, 10, 11 and 22 to 26 each carry
 * two names, a reserved one and an operation one. The constants are interchangeable, but a switch
 * may use only one name per value, because C# rejects duplicate case labels.
 */
namespace CalteZa.Ide
{
	public static class Opcodes
	{
		public const uint opNop = 0;
		public const uint opInput = 1;
		public const uint opOutRam = 2;
		public const uint opOutAcc = 3;
		public const uint opWrite = 4;
        public const uint opWriteF = 5;
        /// <summary>
        /// Same value as opWriteF. Comparisons match either name.
        /// </summary>
        public const uint opReserved5 = 5;
		public const uint opAccInit = 6;
		public const uint opAcc = 7;
		public const uint opWriteCoeff = 8;
		public const uint opMult = 9;
		public const uint opPGAI = 10;
		public const uint opReserved10 = 10;
		public const uint opPGAIM = 11;
		public const uint opReserved11 = 11;
		public const uint opInitAbs = 12;
		public const uint opAccAbs = 13;
		public const uint opAcRAc = 14;
		public const uint opAcFAc = 15;
		public const uint opCompare = 16;
		public const uint opJump = 17;
		public const uint opInt = 18;
		public const uint opAcRWAc = 19;
		public const uint opAcFWAc = 20;
		public const uint opShiftFC = 21;
		/// <summary>
		/// From here to 26, each reserved name shares its number with the operation name on the
		/// next line.
		/// </summary>
		public const uint opReserved16 = 22;
		public const uint opDport = 22;
		public const uint opReserved17 = 23;
		public const uint opCport = 23;
		public const uint opReserved18 = 24;
		public const uint opCportDport = 24;
		public const uint opReserved19 = 25;
		public const uint opFuncAcc = 25;
		public const uint opReserved1a = 26;
		public const uint opAccSub = 26;
		public const uint opAcc2 = 27;
		public const uint opMultWL = 28;
		public const uint opMultWR = 29;
		public const uint opAccWL = 30;
		public const uint opAccWR = 31;
        public const uint opRegCtrl = 32;
    }
}
