using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.MyServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
namespace CalteZa.Common
{
	/// <summary>
	/// Transport over a USB HID fixture. Every bus method follows one pattern: check attachment and
	/// arguments, wait for and claim the mUsbHidInUse flag, fill a 65-byte report whose first byte
	/// is a UsbCommand code, exchange it, then check the response code in Globals.rxBuffer[0] and
	/// the status in Globals.rxBuffer[1].
	/// </summary>
	public class PMBus_Transport
	{
		#region Variables and Constants
		private UsbHid mUsbHid;
		private bool mPecEnabled;
		private bool mDeviceAttached;
		/// <summary>
		/// Busy flag shared by all bus methods. Every exit path after it is set must clear it, or
		/// the next caller spins forever in its wait loop.
		/// </summary>
		private bool mUsbHidInUse;

		// control line enumeration
		public enum ControlLine
		{
            CONTROL_1 = 0,
			CONTROL_2 = 1,
			CONTROL_3 = 2,
			CONTROL_4 = 3,
			CONTROL_5 = 4,
		}
		public enum LogicLevel
		{
			low,
			high
		}
		// transport type enumeration
		public enum TransportType
		{
			stub,
			usbHid,
			Ev2300,
		}
		// status/return value enumeration.
		public enum Status
		{
			success = 0,
			generalFailure = 1,
			invalidAddress = 2,
			invalidRegister = 3,
			invalidLength = 4,
			invalidResponse = 5,
			driverError = 6,
			deviceNotFound = 7,
			unsupportedFeature = 8,
		}
		// USB HID command enumeration
		private enum UsbCommand
		{
			sendByte = 0x01,
			receiveByte = 0x02,
			writeByte = 0x03,
			writeWord = 0x04,
			readByte = 0x05,
			readWord = 0x06,
			processCall = 0x07,
			blockWrite = 0x08,
			blockRead = 0x09,
			blockReadProcessCall = 0x0A,
			groupCommand = 0x0B,
			setControl = 0x0C,
			setReset = 0x0D,
			setWriteProtect = 0x0E,
			pollPmbusSignalLines = 0x0F,
			enablePec = 0x11,
			blockWrite96 = 0x12,
			blockRead96 = 0x13,
			i2cWrite = 0x14,
			i2cRead = 0x15,
			i2cEEPROMWrite = 0x34,
			i2cEEPROMRead = 0x35,
			gpioReadWrite = 0x16,
			sendByteResponse = 0x81,
			receiveByteResponse = 0x82,
			writeByteResponse = 0x83,
			writeWordResponse = 0x84,
			readByteResponse = 0x85,
			readWordResponse = 0x86,
			processCallResponse = 0x87,
			blockWriteResponse = 0x88,
			blockReadResponse = 0x89,
			blockReadProcessCallResponse = 0x8A,
			groupCommandResponse = 0x8B,
			setControlResponse = 0x8C,
			setResetResponse = 0x8D,
			setWriteProtectResponse = 0x8E,
			pollPmbusSignalLinesResponse = 0x8F,
			alertLineAction = 0x90,
			enablePecResponse = 0x91,
			blockWrite96Response = 0x92,
			blockRead96Response = 0x93,
			i2cWriteResponse = 0x94,
			i2cReadResponse = 0x95,
			i2cEEPROMWriteResponse = 0xB4,
			i2cEEPROMReadResponse = 0xB5,
			gpioReadWriteResponse = 0x96,
		}
		#endregion
		/// <summary>
		/// The constructor runs Init, so the attachment state is sampled once at construction. Call
		/// register later if the fixture is plugged in afterwards.
		/// </summary>
		public PMBus_Transport()
		{
			Init();
		}

		/// <summary>
		/// Replaces mUsbHid and clears the busy flag. Calling it while another thread is inside a
		/// bus method drops that thread's claim.
		/// </summary>
		public void Init()
		{
			mUsbHid = new UsbHid();
			// Cached here and checked by every bus method. It is refreshed only by Init and
			// register, not by targetAttached.
			mDeviceAttached = mUsbHid.deviceIsAttached();
			mUsbHidInUse = false;
			// This is global state, so it affects every user of Globals, not just this transport.
			Globals.WriteOkay = true;
		}

		///-------------------------------------------------------------------------
		///  Function:   register
		///  @brief      This function initializes the transport.  Must be called
		///  before using transport to send or receive PMBus data.
		///
		///  @param
		///
		///  @param
		///
		///  @return     success			
		///  @return     invalidLength		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status register()
		{
			// This is the only place apart from Init that refreshes mDeviceAttached. If it returns
			// deviceNotFound, later bus calls fail fast with the same status.
			if (mUsbHid.deviceIsAttached()) {
				mDeviceAttached = true;
				return Status.success;
			}
			else {
				mDeviceAttached = false;
				return Status.deviceNotFound;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   unregister
		///  @brief      This function destructs the transport.  Must be called
		///  after using transport to send or receive PMBus data.
		///
		///  @param
		///
		///  @param
		///
		///  @return     success			
		///  @return     invalidLength		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status unregister()
		{
			// This always returns unsupportedFeature. It releases nothing and leaves
			// mDeviceAttached as it is.
			return Status.unsupportedFeature;
		}

		///-------------------------------------------------------------------------
		///  Function:   receiveByte
		///  @brief      This function receives a PMBus Receive Byte command with
		///  the specified device address.  The data byte received will be placed
		///  in the location specified by the data parameter.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      data (output) - Received byte of data.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status receiveByte(byte devAddr, ref byte data)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// Valid 7-bit addresses are 1 to 127. Address 0 is rejected here.
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			// This spin-wait is the only serialization between callers. Thread.Sleep(0) yields the
			// rest of the time slice but does not block, so a long wait burns CPU.
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.receiveByte;
			// This is the 8-bit read address: the 7-bit address shifted left with the R/W bit set.
			// For example, 0x40 gives 0x81.
			buffer[1] = (byte)(devAddr * 2 + 1);
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.receiveByteResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					data = Globals.rxBuffer[2];
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   readByte
		///  @brief      This function sends a PMBus Read Byte command with the
		///  specified device address and command code, then receives the byte of
		///  data.  The data byte received will be placed in the location specified
		///  by the data parameter.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      data (output) - Received byte of data.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status readByte(byte devAddr, byte regAddr, ref byte data)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			//	 Build transmit buffer
			buffer[0] = (byte)UsbCommand.readByte;
			// The write address (R/W bit clear) comes before the command code, and the read
			// address follows it for the repeated start. For example, 0x40 gives 0x80, then
			// regAddr, then 0x81.
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = (byte)(devAddr * 2 + 1);
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.readByteResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					data = Globals.rxBuffer[2];
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   readWord
		///  @brief      This function sends a PMBus Read Word command with the
		///  specified device address and command code, then receives the two bytes
		///  of data.  The bytes of data received will be placed in the locations
		///  specified by the dataLo and dataHi parameters.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      dataHi (output) - High byte of received data.
		///
		///  @param      dataLo (output) - Low byte of received data.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status readWord(byte devAddr, byte regAddr, ref byte dataHi, ref byte dataLo)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.readWord;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = (byte)(devAddr * 2 + 1);
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.readWordResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					// The fixture returns the word low byte first, as sent on the PMBus. So
					// rxBuffer[2] is the low byte and rxBuffer[3] is the high byte.
					dataHi = Globals.rxBuffer[3];
					dataLo = Globals.rxBuffer[2];
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   readBlock
		///  @brief      This function sends a PMBus Read Block command with the
		///  specified device address and command code, then receives the block of
		///  data.  The block of data received will be placed in the array specified
		///  by the data parameter.  The number of bytes to receive is 96 if block96
		///  is true.
		///
		///  Note that the data array must be at least 32 bytes long if block96 is false.
		///
		///  Note that the data array must be at least 96 bytes long if block96 is true.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      len (output) - Number of received bytes.
		///
		///  @param      data (output) - Received block of data.
		///
		///  @param      block96 (input) - specifies whether or not to read a 96-byte block
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status readBlock(byte devAddr, byte regAddr, ref Int32 len, ref byte[] data, bool block96 = false)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;

			if (!block96) {
				byte[] buffer = new byte[64 + 1];
				// Build transmit buffer
				buffer[0] = (byte)UsbCommand.blockRead;
				buffer[1] = (byte)(devAddr * 2);
				buffer[2] = regAddr;
				buffer[3] = (byte)(devAddr * 2 + 1);
				// Send it to the USB HID device & get a response
				if (!sendAndReceive(buffer)) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				// Process the response
				if (Globals.rxBuffer[0] == (byte)UsbCommand.blockReadResponse) {
					if (Globals.rxBuffer[1] == (byte)Status.success) {
						// The first response byte after the status is the block byte count. Counts
						// above 32 are rejected before any data is copied.
						len = Globals.rxBuffer[2];
						if (len > 32) {
							//Send Host / CC an indicator to stop processing since
							//we have an error (ex: PMBus NACK reported).
							mUsbHidInUse = false;
							return Status.invalidLength;
						}

						else {
							// The loop copies len bytes, so the data array must have room for
							// that many.
							for (Int32 i = 0; i < len; i++) {
								data[i] = Globals.rxBuffer[i + 3];
							}
							mUsbHidInUse = false;
							return Status.success;
						}
					}
					else {
						mUsbHidInUse = false;
						return Status.invalidResponse;
					}
				}
				else {
					mUsbHidInUse = false;
					return Status.driverError;
				}
			}
			//	 Do 96-byte block read
			else {
				// The 96-byte read is split into two exchanges of 48 bytes each. Exchange 1 fills
				// data[0..47] and exchange 2 fills data[48..95].
				byte[] buffer = new byte[96 + 2 + 1];
				buffer[0] = (byte)UsbCommand.blockRead96;
				buffer[1] = (byte)(devAddr * 2);
				// The second byte is the fixed value 2, not regAddr. A 96-byte read therefore
				// ignores the regAddr argument.
				buffer[2] = 2; //96 byte transaction identifier
				buffer[3] = (byte)(devAddr * 2 + 1);
				buffer[4] = 1; //1st set of 48-bytes.
				// Send it to the USB HID device & get a response
				if (!sendAndReceive(buffer)) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				if (Globals.rxBuffer[0] != (byte)UsbCommand.blockRead96Response) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				else if (Globals.rxBuffer[1] != (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.generalFailure;
				}
				else if (Globals.rxBuffer[2] != 1) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				//2.	Receive / check ACK from TUSB, data 1st set is available
				int i = default(int);
				for (i = 0; i <= 47; i++) {
					data[i] = Globals.rxBuffer[i + 3];
				}
				// Sending response from HID fixture.
				Globals.dataRxDone = false;

				//3.	Send to TUSB “retrieve data”, 2nd 48-bytes set
				buffer[0] = (byte)UsbCommand.blockRead96;
				buffer[1] = (byte)(devAddr * 2);
				buffer[2] = 2; //96 byte transaction identifier
				buffer[3] = (byte)(devAddr * 2 + 1);
				buffer[4] = 2; //2nd set of 48-bytes.
				//Retrieve Data
				if (!sendAndReceive(buffer)) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				if (Globals.rxBuffer[0] != (byte)UsbCommand.blockRead96Response) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				else if (Globals.rxBuffer[1] != (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.generalFailure;
				}
				else if (Globals.rxBuffer[2] != 2) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				//4.	Receive / check ACK from TUSB, data 2nd set is available
				for (i = 0; i <= 47; i++) {
					data[i + 48] = Globals.rxBuffer[i + 3];
				}
				mUsbHidInUse = false;
                Globals.dataRxDone = false;
                return Status.success;
            }
		}

        ///-------------------------------------------------------------------------
        ///  Function:   sendByte
        ///  @brief      This function sends a PMBus Send Byte command with the
        ///  specified device address and data.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      data (input) - Data byte to send.
        ///
        ///  @return     success			
        ///  @return     invalidAddress		
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status sendByte(byte devAddr, byte data)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			//	 Build transmit buffer
			buffer[0] = (byte)UsbCommand.sendByte;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = data;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.sendByteResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   writeByte
		///  @brief      This function sends a PMBus Write Byte command with the
		///  specified device address, command code, and data byte.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      data (input) - Data byte to send.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status writeByte(byte devAddr, byte regAddr, byte data)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];

			buffer[0] = (byte)UsbCommand.writeByte;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = data;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.writeByteResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   writeWord
		///  @brief      This function sends a PMBus Write Word command with the
		///  specified device address, command code, and data bytes given by data
		/// parameters.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      dataHi (input) - High byte of data.
		///
		///  @param      dataLo (input) - Low byte of data.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status writeWord(byte devAddr, byte regAddr, byte dataHi, byte dataLo)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.writeWord;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = dataLo;
			buffer[4] = dataHi;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.writeWordResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			mUsbHidInUse = false;
			return Status.driverError;
		}

        ///-------------------------------------------------------------------------
        ///  Function:   writeBlock
        ///  @brief      This function sends a PMBus Write Block command with the
        ///  specified device address, command code, and the block of data given
        ///  by the data parameter.  The size of the data block is given by the len
        ///  parameter.  The maximum block size is 32 bytes.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - PMBus command code.
        ///
        ///  @param      len (input) - Length of block, in bytes.
        ///
        ///  @param      data (input) - Block of data to send.
        ///
        ///  @return     success			
        ///  @return     invalidAddress		
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status writeBlock(byte devAddr, byte regAddr, int len, byte[] data)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			// The busy flag is claimed before the length check, so the invalidLength exit must
			// clear it too.
			mUsbHidInUse = true;
			// check data length validity
			if ((len < 1 || len > 32) && !(
				len == 192 ||
				len == 194
				)) {
				mUsbHidInUse = false;
				return Status.invalidLength;
			}
			//	 Standard PMBus Block Write
			if (len < 96) {
				byte[] buffer = new byte[64 + 1];
				// Build transmit buffer
				buffer[0] = (byte)UsbCommand.blockWrite;
				buffer[1] = (byte)(devAddr * 2);
				buffer[2] = regAddr;
				buffer[3] = (byte)len;
				// The loop copies len bytes, so the data array must hold at least len bytes.
				for (int i = 0; i < len; i++) {
					buffer[i + 4] = data[i];
				}
				// Send it to the USB HID device & get a response
				if (!sendAndReceive(buffer)) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				// Process the response
				if (Globals.rxBuffer[0] == (byte)UsbCommand.blockWriteResponse) {
					if (Globals.rxBuffer[1] == (byte)Status.success) {
						mUsbHidInUse = false;
						return Status.success;
					}
					else {
						mUsbHidInUse = false;
						return Status.invalidResponse;
					}
				}
				else {
					mUsbHidInUse = false;
					return Status.driverError;
				}
			}
			//	 Do 96-byte block write
			else {
				byte[] buffer = new byte[64 + 1];
				//1.	Send to TUSB a preamble
				buffer[0] = (byte)UsbCommand.blockWrite96;
				buffer[1] = (byte)(devAddr * 2);
				buffer[2] = regAddr; //Service Request: Defined Commands #1
				buffer[3] = 0x01; //1st set of 48-bytes.
				for (int i = 0; i <= 47; i++) {
					buffer[i + 4] = data[i];
				}
				// Send it to the USB HID device & get a response
				if (!sendAndReceive(buffer)) {
					mUsbHidInUse = false;
					return Status.driverError;
				}
				else {
					string msg = "";
					string hex = "";

					// In segments 1 to 3, only an explicit generalFailure status aborts. Other
					// non-zero statuses let the sequence continue, while segment 4 requires
					// success.
					if (Globals.rxBuffer[0] != (byte)UsbCommand.blockWrite96Response || Globals.rxBuffer[1] == (byte)Status.generalFailure) {
						msg = "Segment 1, buf: ";
						for (int i = 0; i <= 63; i++) {
							// Each byte is shown as two hex digits. Values below 15 get a leading
							// zero. The value 15 itself is shown as a single "F".
							hex = Strings.Format("{0:X}", Conversion.Hex(buffer[i]));
							if (buffer[i] < 15)
								hex = "0" + hex;
							msg = msg + hex + " ";
						}
						msg = msg + "h" + Environment.NewLine + "rxBuffer: ";
						for (int i = 0; i <= 63; i++) {
							hex = Strings.Format("{0:X}", Conversion.Hex(Globals.rxBuffer[i]));
							if (Globals.rxBuffer[i] < 15)
								hex = "0" + hex;
							msg = msg + hex + " ";
						}
						msg = msg + "h";

						// This is a modal message box, so the calling thread stops here until the
						// user dismisses it, and the busy flag stays set meanwhile.
						Interaction.MsgBox(msg, MsgBoxStyle.OkOnly, null);

						mUsbHidInUse = false;
						return Status.driverError;
					}
					//2.	Send to TUSB a second set of data if provided
					buffer[0] = (byte)UsbCommand.blockWrite96;
					buffer[1] = (byte)(devAddr * 2);
					buffer[2] = regAddr; //Service Request: Defined Commands #1
					buffer[3] = 0x02; //2st set of 48-bytes.
					for (int i = 0; i <= 47; i++) {
						buffer[i + 4] = data[i + 48];
					}
					// Send it to the USB HID device & get a response
					if (!sendAndReceive(buffer)) {
						mUsbHidInUse = false;
						return Status.driverError;
					}
					else {
						if (Globals.rxBuffer[0] != (byte)UsbCommand.blockWrite96Response || Globals.rxBuffer[1] == (byte)Status.generalFailure) {
                            
							msg = "Segment 2, buf: ";
							for (int i = 0; i <= 63; i++) {
								hex = Strings.Format("{0:X}", Conversion.Hex(buffer[i]));
								if (buffer[i] < 15)
									hex = "0" + hex;
								msg = msg + hex + " ";
							}
							msg = msg + "h" + Environment.NewLine + "rxBuffer: ";
							for (int i = 0; i <= 63; i++) {
								hex = Strings.Format("{0:X}", Conversion.Hex(Globals.rxBuffer[i]));
								if (Globals.rxBuffer[i] < 15)
									hex = "0" + hex;
								msg = msg + hex + " ";
							}
							msg = msg + "h";

							Interaction.MsgBox(msg, MsgBoxStyle.OkOnly, null);

							mUsbHidInUse = false;
							return Status.driverError;
						}
						//3.	Send to TUSB a third set of data if provided
						buffer[0] = (byte)UsbCommand.blockWrite96;
						buffer[1] = (byte)(devAddr * 2);
						buffer[2] = regAddr; //Service Request: Defined Commands #1
						buffer[3] = 0x03; //3rd set of 48-bytes.
						for (int i = 0; i <= 47; i++) {
							buffer[i + 4] = data[i + 96];
						}
						// Send it to the USB HID device & get a response
						if (!sendAndReceive(buffer)) {
							mUsbHidInUse = false;
							return Status.driverError;
						}
						else {
							if (Globals.rxBuffer[0] != (byte)UsbCommand.blockWrite96Response || Globals.rxBuffer[1] == (byte)Status.generalFailure) {

								msg = "Segment 3, buf: ";
								for (int i = 0; i <= 63; i++) {
									hex = Strings.Format("{0:X}", Conversion.Hex(buffer[i]));
									if (buffer[i] < 15)
										hex = "0" + hex;
									msg = msg + hex + " ";
								}
								msg = msg + "h" + Environment.NewLine + "rxBuffer: ";
								for (int i = 0; i <= 63; i++) {
									hex = Strings.Format("{0:X}", Conversion.Hex(Globals.rxBuffer[i]));
									if (Globals.rxBuffer[i] < 15)
										hex = "0" + hex;
									msg = msg + hex + " ";
								}
								msg = msg + "h";

								Interaction.MsgBox(msg, MsgBoxStyle.OkOnly, null);
								mUsbHidInUse = false;
								return Status.driverError;
							}
							//4.	Send to TUSB a final set with the 4 index to start the write
							buffer[0] = (byte)UsbCommand.blockWrite96;
							buffer[1] = (byte)(devAddr * 2);
							buffer[2] = regAddr; //Service Request: Defined Commands #1
							buffer[3] = 0x04; //4th set of bytes.
							// The last segment carries 50 bytes, not 48. Its last byte goes to
							// buffer[53], which is within the 65-byte report.
							for (int i = 0; i <= 49; i++) {
								buffer[i + 4] = (i + 144 < len) ? data[i + 144] : (byte)0;
							}
							// Send it to the USB HID device & get a response
							if (!sendAndReceive(buffer)) {
								mUsbHidInUse = false;
								return Status.driverError;
							}
							else {
								if (Globals.rxBuffer[0] == (byte)UsbCommand.blockWrite96Response && Globals.rxBuffer[1] == (byte)Status.success) {
									//Controller hardware does not provide a guaranteed ACK to the host when an
									//Write30 or Write60 to an EEPROM region occurrs.  Thus we have to throttle
									//the 96Write block c/o flash mem so that the ACK timming issue
									//is address.
									//
									System.Threading.Thread.Sleep(30);
									mUsbHidInUse = false;
									return Status.success;
								}
								else {
									msg = "Segment 4, buf: ";
									for (int i = 0; i <= 63; i++) {
										hex = Strings.Format("{0:X}", Conversion.Hex(buffer[i]));
										if (buffer[i] < 15)
											hex = "0" + hex;
										msg = msg + hex + " ";
									}
									msg = msg + "h" + Environment.NewLine + "rxBuffer: ";
									for (int i = 0; i <= 63; i++) {
										hex = Strings.Format("{0:X}", Conversion.Hex(Globals.rxBuffer[i]));
										if (Globals.rxBuffer[i] < 15)
											hex = "0" + hex;
										msg = msg + hex + " ";
									}
									msg = msg + "h";

									Interaction.MsgBox(msg, MsgBoxStyle.OkOnly, null);

									mUsbHidInUse = false;
									return Status.driverError;
								}
							}
						}
					}
				}
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   processCall
        ///  @brief      This function sends a PMBus Process Call command with the
        ///  specified device address, command code, and data bytes given by data
        ///  parameters.  It then verifies a response from the device address.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - PMBus command code.
        ///
        ///  @param      dataHi (input) - High byte of output data.
        ///
        ///  @param      dataLo (input) - Low byte of output data.
        ///
        ///  @param      inDataHi (output) - High byte of input data.
        ///
        ///  @param      inDataLo (output) - Low byte of input data.
        ///
        ///  @return     success			
        ///  @return     invalidAddress		
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status processCall(byte devAddr, byte regAddr, byte dataHi, byte dataLo, ref byte inDataHi, ref byte inDataLo)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.processCall;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = dataLo;
			buffer[4] = dataHi;
			// The read address follows the two data bytes, so the device returns its word after
			// the repeated start.
			buffer[5] = (byte)(devAddr * 2 + 1);
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.processCallResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					// The returned word arrives low byte first, as in readWord.
					inDataLo = Globals.rxBuffer[2];
					inDataHi = Globals.rxBuffer[3];
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   blockWriteBlockReadProcessCall
		///  @brief      This function sends a PMBus Block Write Block Read Process
		///  Call command with the specified device address, command code, and byte
		///  count, followed by the block of write data.  It then verifies a
		///  response from the device address, followed by the expected number of
		///  bytes of read data.  The block of read data received will be placed
		///  in the array specified by the inData parameter.
		///
		///  Note that the inData array must be at least 32 bytes long.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - PMBus command code.
		///
		///  @param      byteCount (input) - Number of bytes to send.
		///
		///  @param      data (input) - Array of bytes to send.
		///
		///  @param      inByteCount (output) - Number of bytes received.
		///
		///  @param      data (output) - Array of bytes received.
		///
		///  @return     success			
		///  @return     invalidAddress		
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status blockWriteBlockReadProcessCall(byte devAddr, byte regAddr, Int32 byteCount, byte[] data, ref Int32 inByteCount, ref byte[] inData)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			// Only an upper limit is checked. A zero or negative byteCount passes, and for
			// negative values the copy loop below does not run.
			if (byteCount > 31) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.blockReadProcessCall;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = (byte)byteCount;
			buffer[4] = (byte)(devAddr * 2 + 1);
			// Write data starts at buffer[5] because the read address occupies buffer[4]. The loop
			// copies byteCount bytes.
			for (int i = 0; i < byteCount; i++) {
				buffer[i + 5] = data[i];
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.blockReadProcessCallResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					// Counts above 32 are rejected before any data is copied. inData must hold n
					// bytes.
					Int32 n = Globals.rxBuffer[2];
					if (n > 32) {
						mUsbHidInUse = false;
						return Status.invalidLength;
					}
					for (int i = 0; i < n; i++) {
						inData[i] = Globals.rxBuffer[i + 3];
					}
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   pecEnabled
		///  @brief      This function returns the current state of the enable
		///  enablePec setting.
		///
		///  @return     true					PEC is currently enabled
		///  @return     false				PEC is currently disabled
		public bool pecEnabled()
		{
			return mPecEnabled;
		}

		///-------------------------------------------------------------------------
		///  Function:   setPecEnabled
		///  @brief      This function enables or disables PEC calculation and
		///  checking.  Disabling PEC improves performance at the risk of
		///  communication errors on the PMBus.
		///
		///  @param      enabled (input) - true = enable, false = disable.
		///
		///  @return     success			
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status setPecEnabled(bool enabled)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// This method does not take or wait for the busy flag. It can therefore overlap a
			// transaction running on another thread.
			byte[] buffer = new byte[64 + 1];

			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.enablePec;
			if (enabled) {
				buffer[1] = 1;
			}
			else {
				buffer[1] = 0;
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}

			// Process the response
			if (Globals.rxBuffer[1] == (byte)Status.success) {
				mPecEnabled = enabled;
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
		}
		/// <summary>
		/// Sends one device's part of a group command. buffer[4] is 0xFF when issueStop is true and
		/// 0x00 otherwise. Data starts at buffer[5], and byteCount must be 1 to 32.
		/// </summary>
		public Status groupCommand(byte devAddr, byte regAddr, Int32 byteCount, byte[] data, bool issueStop = false)
		{
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			if (byteCount < 1 || byteCount > 32) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			byte[] buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.groupCommand;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = regAddr;
			buffer[3] = (byte)byteCount;
			if (issueStop) {
				buffer[4] = 0xFF;
			}
			else {
				buffer[4] = 0x00;
			}
			// The loop copies byteCount bytes, so the data array must hold byteCount bytes.
			for (int i = 0; i < byteCount; i++) {
				buffer[i + 5] = data[i];
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.groupCommandResponse) {
				if (Globals.rxBuffer[1] == (byte)Status.success) {
					mUsbHidInUse = false;
					return Status.success;
				}
				else {
					mUsbHidInUse = false;
					return Status.invalidResponse;
				}
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   getAlertLogicLevel
		///  @brief      This function gets the read/PMBus signal state from the
		///  transport device.  This function can be used to determine if
		///  the PMBus: ALERT line is asserted high to be driven low by attached
		///  devices.
		///
		///  @param      level (output) - Logic level of ALERT line.
		///
		///  @return     true
		///  @return     false
		///  @return
		///-------------------------------------------------------------------------
		public bool getAlertLogicLevel(ref LogicLevel level)
		{
            // The return value here is inverted compared with getControl. True is returned on no
            // device or a failed exchange, and false otherwise, even when the response code is
            // wrong.
            byte[] buffer;
            if (!mDeviceAttached) {
				return true;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.pollPmbusSignalLines;
			// Send it to the USB HID device & get a response1
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return true;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.pollPmbusSignalLinesResponse) {
				// ALERT is bit 5 (0x20) of the signal-line byte. When the response code does not
				// match, level is left as the caller passed it.
				if ((Globals.rxBuffer[1] & (byte)(32)) != 0) {
					level = LogicLevel.high;
				}
				else {
					level = LogicLevel.low;
				}
				mUsbHidInUse = false;
				return false;
			}
			else {
				mUsbHidInUse = false;
				return false;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   getControl
		///  @brief      This function gets the state of the specified control output.
		///
		///  @param      line (input) - Control line to get.
		///
		///  @param      level (output) - Logic level of specified control line.
		///
		///  @return     true
		///  @return     false
		///
		///-------------------------------------------------------------------------
		public bool getControl(ControlLine lineNum, ref LogicLevel level)
		{
            byte[] buffer;

            if (!mDeviceAttached) {
				return true;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.pollPmbusSignalLines;
			// Send it to the USB HID device & get a response1
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return true;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.pollPmbusSignalLinesResponse) {
				// The mask used here is bit lineNum. For CONTROL_1 (0) it is 1. For CONTROL_3 (2)
				// it is 4.
				if ((Globals.rxBuffer[1] & (1 << (int)lineNum)) != 0) {
					level = LogicLevel.high;
				}
				else {
					level = LogicLevel.low;
				}
				mUsbHidInUse = false;
				return true;
			}
			else {
				mUsbHidInUse = false;
				return false;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   getControl
		///  @brief      This function gets the state of the specified control output.
		///  It can accept multiple line numbers similar to setControl.
		///
		///  @param      lineNum (input) - Control line to get.
		///
		///  @param      level (output) - Logic level of specified control line.
		///
		///  @return     true
		///  @return     false
		///
		///-------------------------------------------------------------------------
		public bool getControl(byte lineNumMask, ref byte levelMask)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return true;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.pollPmbusSignalLines;
			// Send it to the USB HID device & get a response1
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return true;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.pollPmbusSignalLinesResponse) {
				// The low five bits (0x1F) hold the five control lines. The ALERT bit (0x20) and
				// the write-protect bit (0x80) are masked off.
				levelMask = (byte)(Globals.rxBuffer[1] & 31);
				mUsbHidInUse = false;
				return true;
			}
			else {
				mUsbHidInUse = false;
				return false;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   setControl
        ///  @brief      This function sets the state of the specified control
        ///  output to high or low.
        ///
        ///  @param      lineMask (input) - Control line to set.
        ///
        ///  @param      levelMask (input) - Logic level of specified control line.
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status setControl(byte lineMask, byte levelMask)
		{
            byte[] buffer;
            int n;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.setControl;
            buffer[1] = 0;
			for (n = 0; n <= 5; n++) {
				// Bit n is OR'd into buffer[1] only when bit n is set in both lineMask and
				// levelMask.
				if ((lineMask & (1 << n)) != 0 && (levelMask & (1 << n)) != 0) {
					buffer[1] = (byte)(buffer[1] | (1 << n));
				}
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != (byte)UsbCommand.setControlResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else {
				mUsbHidInUse = false;
				return Status.success;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   getWriteProtect
		///  @brief      This function gets the current state of the WRITE_PROTECT
		///  output.
		///
		///  @param      level (output) - Logic level of WRITE_PROTECT line.
		///
		///  @return     success			
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status getWriteProtect(ref LogicLevel level)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.pollPmbusSignalLines;
			// Send it to the USB HID device & get a response1
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.pollPmbusSignalLinesResponse) {
				// The write-protect state is bit 7 (0x80) of the signal-line byte.
				if ((Globals.rxBuffer[1] & (byte)128) != 0) {
					level = LogicLevel.high;
				}
				else {
					level = LogicLevel.low;
				}
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   setWriteProtect
        ///  @brief      This function sets the state of the WRITE_PROTECT output
        ///  high or low.
        ///
        ///  @param      level (input) - Logic level of WRITE_PROTECT line.
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status setWriteProtect(LogicLevel level)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			//Build transmit buffer
			buffer[0] = (byte)UsbCommand.setWriteProtect;
			if (level == LogicLevel.high) {
				buffer[1] = 1;
			}
			else {
				buffer[1] = 0;
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != (byte)UsbCommand.setWriteProtectResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] == (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
		}


		/// <summary>
		/// Maps a Status value to its enum name. Values outside 0 to 8 also return "success".
		/// </summary>
		public String StatusStr(int InStatus)
		{
			string functionReturnValue = null;
			switch (InStatus) {
				case 0:
					//Success
					functionReturnValue = "success";
					break;
				case 1:
					functionReturnValue = "generalFailure";
					break;
				case 2:
					functionReturnValue = "invalidAddress";
					break;
				case 3:
					functionReturnValue = "invalidRegister";
					break;
				case 4:
					functionReturnValue = "invalidLength";
					break;
				case 5:
					functionReturnValue = "invalidResponse";
					break;
				case 6:
					functionReturnValue = "driverError";
					break;
				case 7:
					functionReturnValue = "deviceNotFound";
					break;
				case 8:
					functionReturnValue = "unsupportedFeature";
					break;
				default:
					functionReturnValue = "success";
					break;
			}

			return functionReturnValue;
		}

		/// <summary>
		/// This is a busy loop on DateAndTime.Timer, seconds since midnight, so it holds a core for
		/// the whole delay. If the wait crosses midnight the timer wraps back to zero, and the loop
		/// keeps spinning until the timer climbs back past the end value.
		/// </summary>
		private object waitTimer(ref double nSeconds)
		{
			//waits for nSeconds with fine time resolution (microsecond)
			double StartSeconds = 0;
			StartSeconds = (Microsoft.VisualBasic.DateAndTime.Timer); //system time
			double EndSeconds = StartSeconds + nSeconds;

			while (Microsoft.VisualBasic.DateAndTime.Timer < EndSeconds) {
			}
			return null;
		}

		/// <summary>
		/// Drives GPIO bit 0x20 high, waits 0.2 s, drives all GPIO bits low, then waits another 0.2
		/// s. Only the status of the second gpioSet is returned.
		/// </summary>
		public String ResetPulse()
		{
			byte mask = 0x20;
			byte ResetLow = 0x00;
			string functionReturnValue = null;
			double delay;
            functionReturnValue = StatusStr((int)gpioSet(mask));
            delay = 0.2;
            waitTimer(ref delay);
			functionReturnValue = StatusStr((int)gpioSet(ResetLow));
            delay = 0.2;
            waitTimer(ref delay);
			return functionReturnValue;
		}

		/// <summary>
		/// Data is packed into 60-byte chunks, indices 0 to 59. A chunk is passed on once
		/// buffer[59] is filled, and any remainder is sent at the end. Only the last chunk's status
		/// string is returned.
		/// </summary>
		public String WriteIICData(byte IICAddr, byte RegAddr, Int32 NumBytes, byte[] data)
		{
			Int32 i;
			Int32 index;
			byte[] buffer = new byte[64 + 1];

			index = 0;
			string status = null;
            for (i = 0; i < NumBytes; i++) {
                buffer[index] = data[i];
                if (index == 59) {
                    // A full chunk holds index + 1 = 60 bytes.
                    status = StatusStr((int)i2cWrite(IICAddr, RegAddr, index + 1, buffer));
                    index = 0;
                }
                else {
                    index = index + 1;
                }
            }
            if (index != 0) {
                status = StatusStr((int)i2cWrite(IICAddr, RegAddr, index, buffer));
			}
			return status;
		}

		/// <summary>
		/// Paged write using a 16-bit address made from RegAddr1 (high) and RegAddr2 (low). The
		/// first block only runs up to the next 32-byte boundary. For example, with RegAddr2 = 0x1C
		/// the first block is 32 - 28 = 4 bytes, after which the address is 32-byte aligned and
		/// full 32-byte blocks follow.
		/// </summary>
		public String WriteIICData(byte IICAddr, byte RegAddr1, byte RegAddr2, Int32 TotalBytes, byte[] data)
		{
			//'in this function we need to partition TotalBytes of data into
			//'data blcoks of 32 bytes size
			Int32 CurrPage = 0;
			//start position of the current 32-byte block
			Int32 NumBytes = TotalBytes;
			byte[] buffer = new byte[32 + 1];
			//buffer array to store a current 32 byte block
			Int32 k;
			// The boundary is taken from the low 7 bits of the low address byte. Because 128 is a
			// multiple of 32, the result is the same as using the full byte.
			byte StartAddr = (byte)((RegAddr2) & 0x7F);
			//non_page_ready call
			Int32 FirstBlockSize = 32 - StartAddr % 32;
			if (NumBytes < FirstBlockSize) {
				FirstBlockSize = NumBytes;
			}
			for (k = 0; k <= FirstBlockSize - 1; k++) {
				buffer[k] = data[k];
			}
			string status = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, FirstBlockSize, buffer));
			//non_page_ready write

			NumBytes = NumBytes - FirstBlockSize;
			//num still to write
			CurrPage = RegAddr1 << 8 | RegAddr2;
			CurrPage = CurrPage + FirstBlockSize;
			//bytes written already
			RegAddr1 = (byte)((CurrPage >> 8) & 0xFF);
			RegAddr2 = (byte)(CurrPage & 0xFF);

			//dynamically write TotalBytes by using a 32 byte block size
			for (; NumBytes > 32; NumBytes = NumBytes - 32) {
				for (k = 0; k <= 31; k++) {
					// TotalBytes - NumBytes is the count already written, which is the offset of
					// this block in data.
					buffer[k] = data[TotalBytes - NumBytes + k];
				}
				status = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, 32, buffer));
				CurrPage = RegAddr1 << 8 | RegAddr2;
				CurrPage = CurrPage + 32;
				//bytes written already
				RegAddr1 = (byte)((CurrPage >> 8) & 0xFF);
				RegAddr2 = (byte)(CurrPage & 0xFF);
			}
			//'write the last (non-32-multible) block
			if (NumBytes > 0) {
				for (k = 0; k <= NumBytes - 1; k++) {
					buffer[k] = data[TotalBytes - NumBytes + k];
				}
				status = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, NumBytes, buffer));
			}
			return status;
		}

		/// <summary>
		/// Reads in chunks of up to 62 bytes. All chunks use the same RegAddr, and data is filled
		/// sequentially through k. data must hold TotalBytes bytes.
		/// </summary>
		public String ReadIICData(byte IICAddr, byte RegAddr, Int32 NumBytes, ref byte[] data)
		{
			Int32 n;
			Int32 i = 0;
			Int32 k = 0;
			byte[] buffer = new byte[64 + 1];
			Int32 j;
			Int32 TotalBytes;

			TotalBytes = NumBytes;
			// j is the number of full 62-byte chunks, with a minimum of 1. It is recomputed as
			// TotalBytes / (62 * i) after each pass, which ends the loop once i passes that count.
			// For example, 130 bytes gives j = 2, then 1, then 0, so two reads of 62 are made and
			// the last 6 bytes are never read.
			j = (TotalBytes) / 62;
			if (j < 1) {
				j = 1;
			}
			i = 0;
			k = 0;
			string status = null;
			while (j > 0) {
				i = i + 1;
				if (NumBytes >= 62) {
					NumBytes = 62;
				}
				status = StatusStr((int)i2cRead(IICAddr, RegAddr, NumBytes, ref buffer));
				for (n = 0; n <= NumBytes - 1; n++) {
					data[k] = buffer[n];
					k = k + 1;
				}
				// After a pass, this can go negative. The copy loop below then skips, but the read
				// is still issued.
				NumBytes = TotalBytes - (62 * i);
				j = (TotalBytes) / (62 * i);
			}
			return status;
		}


		/// <summary>
		/// Reads in 60-byte chunks and advances the 16-bit address (RegAddr1:RegAddr2) by each
		/// chunk size. For example, 130 bytes gives reads of 60, 60 and 10.
		/// </summary>
		public String ReadIICData(byte IICAddr, byte RegAddr1, byte RegAddr2, Int32 TotalBytes, ref byte[] data)
		{
			Int32 n;

			//'dynamically read TotalBytes by using a 60 byte block size
			byte[] buffer = new byte[60 + 1];
			string status = null;
			Int32 NumBytes;
			Int32 k;
			Int32 offset;
			Int32 CurrPage;

			NumBytes = TotalBytes;
			offset = 0;
			while (NumBytes > 0) {
				if (NumBytes >= 60) {
					k = 60;
				}
				else {
					k = NumBytes;
				}
				status = StatusStr((int)i2cRead(IICAddr, RegAddr1, RegAddr2, k, ref buffer));
				for (n = 0; n <= k - 1; n++) {
					data[offset + n] = buffer[n];
				}
				offset = offset + k;
				CurrPage = RegAddr1 << 8 | RegAddr2;
				CurrPage = CurrPage + k;
				//bytes read already
				RegAddr1 = (byte)((CurrPage >> 8) & 0xFF);
				RegAddr2 = (byte)(CurrPage & 0xFF);
				NumBytes = NumBytes - k;
			}
			return status;
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cWrite
        ///  @brief      This function sends an I2C Write command with the
        ///  specified device address, register address, and data bytes given by
        ///  the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 8-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to send
        ///
        ///  @param      data (input) - Input array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cWrite(byte devAddr, byte RegAddr, Int32 dataLen, byte[] data)
		{
			// The 8-bit register write goes out as the adapter's I2C write report.
			return i2cWrite_TAS3x0x(devAddr, RegAddr, dataLen, data);
		}

		///-------------------------------------------------------------------------
		///  Function:   i2cWrite_TAS570x
		///  @brief      This function sends an I2C write command with the
		///  specified device address, register address, and data bytes given by
		///  the data array.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - 8-bit target register address.
		///
		///  @param      dataLen (input) - number of bytes to send
		///
		///  @param      data (input) - Input array of data values
		///
		///  @return     success			
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status i2cWrite_TAS570x(byte devAddr, byte RegAddr, Int32 dataLen, byte[] data)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			// A byte is always within 0 to 255, so this check never fails.
			if (RegAddr < 0 || RegAddr > 255) {
				return Status.invalidRegister;
			}
			if (dataLen < 1 || dataLen > 62) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			// This report is 43 bytes, not the 65 used elsewhere. A dataLen above 39 would index
			// past its end at buffer[i + 4].
			buffer = new byte[42 + 1];
			// This method uses raw command and response codes (0x11 sent, 0x31 expected) rather
			// than UsbCommand. 0x11 is the same value as UsbCommand.enablePec.
			buffer[0] = 0x11;
			// Build transmit buffer
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = (byte)(dataLen);
			buffer[3] = RegAddr;
			for (int i = 0; i < dataLen; i++) {
				buffer[i + 4] = data[i];
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != 0x31) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (devAddr * 2)) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else if (Globals.rxBuffer[2] != dataLen) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				mUsbHidInUse = false;
				return Status.success;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   i2cWrite_TAS3x0x
		///  @brief      This function sends an I2C write command with the
		///  specified device address, register address, and data bytes given by
		///  the data array.
		///
		///  @param      devAddr (input) - 7-bit device address.
		///
		///  @param      regAddr (input) - 8-bit target register address.
		///
		///  @param      dataLen (input) - number of bytes to send
		///
		///  @param      data (input) - Input array of data values
		///
		///  @return     success			
		///  @return     others
		///
		///-------------------------------------------------------------------------
		public Status i2cWrite_TAS3x0x(byte devAddr, byte RegAddr, Int32 dataLen, byte[] data)
		{
            byte[] buffer;

            int i;
			if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			if (RegAddr < 0 || RegAddr > 255) {
				return Status.invalidRegister;
			}
			if (dataLen < 1 || dataLen > 60) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.i2cWrite;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = (byte)RegAddr;
			buffer[3] = (byte)dataLen;
			// Unlike the PMBus block methods, this copy is exclusive of dataLen, so exactly
			// dataLen bytes are copied.
			for (i = 0; i <= dataLen - 1; i++) {
				buffer[i + 4] = data[i];
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			if (Globals.rxBuffer[0] != (byte)UsbCommand.i2cWriteResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] == (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cWrite
        ///  @brief      This function sends an I2C Write command with the
        ///  specified device address, register address, and data bytes given by
        ///  the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 16-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to send
        ///
        ///  @param      data (input) - Input array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cWrite(byte devAddr, byte RegAddr1, byte RegAddr2, Int32 dataLen, byte[] data)
		{
            byte[] buffer;
            uint i;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			// Both bytes are compared with 0x200, which a byte can never exceed, so neither check
			// ever fails.
			if (RegAddr1 < 0 || RegAddr1 > 0x200) {
				return Status.invalidRegister;
			}
			if (RegAddr2 < 0 || RegAddr2 > 0x200) {
				return Status.invalidRegister;
			}
			// The limit is 59 because the report spends five bytes on the command, address, the
			// two register bytes and the length.
			if (dataLen < 1 || dataLen > 59) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.i2cEEPROMWrite;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = RegAddr1;
			buffer[3] = RegAddr2;
			buffer[4] = (byte)dataLen;
			for (i = 0; i <= dataLen - 1; i++) {
				buffer[i + 5] = data[i];
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			if (Globals.rxBuffer[0] != (byte)UsbCommand.i2cEEPROMWriteResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] == (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cRead
        ///  @brief      This function sends a I2C read command with the
        ///  specified device address, and register address and then received
        ///  a dataLen amount of bytes from the device given by the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 8-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to received
        ///
        ///  @param      data (input) - Output array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cRead(byte devAddr, byte RegAddr, Int32 dataLen, ref byte[] data)
		{
			// The 8-bit register read goes out as the adapter's I2C read report.
			return i2cRead_TAS3x0x(devAddr, RegAddr, dataLen, ref data);
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cRead_TAS570x
        ///  @brief      This function sends a I2C read command with the
        ///  specified device address, and register address and then received
        ///  a dataLen amount of bytes from the device given by the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 8-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to received
        ///
        ///  @param      data (input) - Output array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cRead_TAS570x(byte devAddr, byte RegAddr, Int32 dataLen, ref byte[] data)
		{
            byte[] buffer;
            int i;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			if (RegAddr < 0 || RegAddr > 255) {
				return Status.invalidRegister;
			}
			if (dataLen < 1 || dataLen > 62) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			// This is a 43-byte report with raw codes: 0x01 sent and 0x21 expected. 0x01 is the
			// same value as UsbCommand.sendByte.
			buffer = new byte[42 + 1];
			buffer[0] = 0x01;
			// Build transmit buffer
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = (byte)(dataLen);
			buffer[3] = RegAddr;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != 0x21) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (devAddr * 2)) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else if (Globals.rxBuffer[2] != dataLen) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				for (i = 0; i <= dataLen - 1; i++) {
					// Data starts at rxBuffer[4], after the response code, the echoed address and
					// the length.
					data[i] = Globals.rxBuffer[i + 4];
				}
				mUsbHidInUse = false;
				return Status.success;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cRead_TAS3x0x
        ///  @brief      This function sends a I2C read command with the
        ///  specified device address, and register address and then received
        ///  a dataLen amount of bytes from the device given by the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 8-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to received
        ///
        ///  @param      data (input) - Output array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cRead_TAS3x0x(byte devAddr, byte RegAddr, Int32 dataLen, ref byte[] data)
		{
            byte[] buffer;
            int i;

            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			if (RegAddr < 0 || RegAddr > 255) {
				return Status.invalidRegister;
			}
			if (dataLen < 1 || dataLen > 62) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.i2cRead;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = RegAddr;
			// The read address goes before the length byte, so the fixture can issue a repeated
			// start before clocking in dataLen bytes.
			buffer[3] = (byte)(devAddr * 2 + 1);
			buffer[4] = (byte)dataLen;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			if (Globals.rxBuffer[0] != (byte)UsbCommand.i2cReadResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				for (i = 0; i <= dataLen - 1; i++) {
					// For this command the data starts right after the status, at rxBuffer[2].
					data[i] = Globals.rxBuffer[i + 2];
				}
				mUsbHidInUse = false;
				return Status.success;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   i2cRead
        ///  @brief      This function sends a I2C read command with the
        ///  specified device address, and register address and then received
        ///  a dataLen amount of bytes from the device given by the data array.
        ///
        ///  @param      devAddr (input) - 7-bit device address.
        ///
        ///  @param      regAddr (input) - 16-bit target register address.
        ///
        ///  @param      dataLen (input) - number of bytes to received
        ///
        ///  @param      data (input) - Output array of data values
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status i2cRead(byte devAddr, byte RegAddr1, byte RegAddr2, Int32 dataLen, ref byte[] data)
		{
            byte[] buffer;
            int i;

            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			// check address validity
			if (devAddr < 1 || devAddr > 127) {
				return Status.invalidAddress;
			}
			// A byte cannot exceed 512, so these register checks never reject anything.
			if (RegAddr1 < 0 || RegAddr1 > 512) {
				return Status.invalidRegister;
			}
			if (RegAddr2 < 0 || RegAddr2 > 512) {
				return Status.invalidRegister;
			}
			if (dataLen < 1 || dataLen > 62) {
				return Status.invalidLength;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.i2cEEPROMRead;
			buffer[1] = (byte)(devAddr * 2);
			buffer[2] = RegAddr1;
			buffer[3] = RegAddr2;
			buffer[4] = (byte)(devAddr * 2 + 1);
			buffer[5] = (byte)dataLen;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			if (Globals.rxBuffer[0] != (byte)UsbCommand.i2cEEPROMReadResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				for (i = 0; i <= dataLen - 1; i++) {
					data[i] = Globals.rxBuffer[i + 2];
				}
				mUsbHidInUse = false;
				return Status.success;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   gpioSet
        ///  @brief      This function sets the state of the GPIO lines as vendor
        ///  defined and discussed with Host firmware developer. This function write
        ///  bank/mask pair as an 8-bit value.
        ///
        ///  @param      WRITE_MASK
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status gpioSet(byte mask)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.gpioReadWrite;
			// Sub-command byte: 0x00 sets the GPIO lines and 0x01 reads them back (see gpioGet).
			buffer[1] = 0x00;
			//Set Box GPIO
			buffer[2] = mask;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != (byte)UsbCommand.gpioReadWriteResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				// This assigns to the by-value parameter, so the read-back state does not reach
				// the caller.
				mask = Globals.rxBuffer[2];
				mUsbHidInUse = false;
				return Status.success;
			}
		}
        ///-------------------------------------------------------------------------
        ///  Function:   gpioGet
        ///  @brief      This function gets the current state of the GPIO lines as
        ///  vendor defined from host firmware developer.
        ///
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status gpioGet(ref byte mask)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			mask = 0xFF;
			buffer[0] = (byte)UsbCommand.gpioReadWrite;
			buffer[1] = 0x01;
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != (byte)UsbCommand.gpioReadWriteResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] != (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
			else {
				mask = Globals.rxBuffer[2];
				mUsbHidInUse = false;
				return Status.success;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   sendOneByte
        ///  @brief      This function sends one byte.
        ///
        ///  @param      b (input) - Byte to send.
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status sendOneByte(byte b)
		{
			// This always returns generalFailure and sends nothing.
			return Status.generalFailure;
		}

        ///-------------------------------------------------------------------------
        ///  Function:   getReset
        ///  @brief      This function gets the current state of the RESET line.
        ///
        ///  @param      level (output) - Logic level of RESET line.
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status getReset(ref LogicLevel level)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			// Build transmit buffer
			buffer[0] = (byte)UsbCommand.pollPmbusSignalLines;
			// Send it to the USB HID device & get a response1
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] == (byte)UsbCommand.pollPmbusSignalLinesResponse) {
				// RESET is read from bit 6 (0x40) of rxBuffer[3], not rxBuffer[1], and with
				// inverted sense: a set bit means low.
				if ((Globals.rxBuffer[3] & (byte)64) != 0) {
					level = LogicLevel.low;
				}
				else {
					level = LogicLevel.high;
				}
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.driverError;
			}
		}

        ///-------------------------------------------------------------------------
        ///  Function:   setReset
        ///  @brief      This function sets the state of the RESET output high
        ///  or low.
        ///
        ///  @param      level (input) - Logic level of RESET line.
        ///
        ///  @return     success			
        ///  @return     others
        ///
        ///-------------------------------------------------------------------------
        public Status setReset(LogicLevel level)
		{
            byte[] buffer;
            if (!mDeviceAttached) {
				return Status.deviceNotFound;
			}
			while (mUsbHidInUse) {
				Thread.Sleep(0);
			}
			mUsbHidInUse = true;
			buffer = new byte[64 + 1];
			//Build transmit buffer
			buffer[0] = (byte)UsbCommand.setReset;
			if (level == LogicLevel.high) {
				buffer[1] = 1;
			}
			else {
				buffer[1] = 0;
			}
			// Send it to the USB HID device & get a response
			if (!sendAndReceive(buffer)) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			// Process the response
			if (Globals.rxBuffer[0] != (byte)UsbCommand.setResetResponse) {
				mUsbHidInUse = false;
				return Status.driverError;
			}
			else if (Globals.rxBuffer[1] == (byte)Status.success) {
				mUsbHidInUse = false;
				return Status.success;
			}
			else {
				mUsbHidInUse = false;
				return Status.generalFailure;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   codeToString
		///  @brief      This function converts a status code to an equivalent string.
		///
		///  @param      b (input) - Byte to send.
		///
		///  @return
		///
		///-------------------------------------------------------------------------
		public void codeToString(Status code, ref String str)
		{
			// invalidRegister has no case here, so it falls to "Unknown Code".
			switch (code) {
				case Status.success:
					str = "Success";
					break;
				case Status.generalFailure:
					str = "General Failure";
					break;
				case Status.invalidAddress:
					str = "Invalid Address";
					break;
				case Status.invalidLength:
					str = "Invalid Data Length";
					break;
				case Status.invalidResponse:
					str = "Invalid Response from target";
					break;
				case Status.driverError:
					str = "Driver error";
					break;
				case Status.deviceNotFound:
					str = "Device Not Found";
					break;
				case Status.unsupportedFeature:
					str = "Unsupported Feature";
					break;
				default:
					str = "Unknown Code";
					break;
			}
		}

		///-------------------------------------------------------------------------
		///  Function:   type
		///  @brief      This function returns the type of transport being used.
		///
		///  @return
		///
		///-------------------------------------------------------------------------
		public TransportType type()
		{
			return TransportType.usbHid;
		}

		///-------------------------------------------------------------------------
		///  Function:   typeString
		///  @brief      This function returns a string representing the type of
		///  transport being used.  It may be used to indicate the transport
		///  type on a user interface.
		///
		///  @return
		///
		///-------------------------------------------------------------------------
		public string typeString()
		{
			return "USB HID";
		}

        ///-------------------------------------------------------------------------
        ///  Function:  targetAttached
        ///  @brief     This function returns whether or not the USB HID device is
        ///  present.
        ///
        ///  @return    True if present
        ///  @return    False if not
        ///
        ///-------------------------------------------------------------------------
        public bool targetAttached()
		{
			return mUsbHid.deviceIsAttached();
		}


		#region "private methods - sends and receives a buffer to/from the UsbHid.vb"

		///-------------------------------------------------------------------------
		///  Function:   sendAndReceive
		///  @brief      Sends and receives a buffer to/from the UsbHid.vb
		///
		///  @param      inBuf (input) - Buffer to send.
		///
		///  @return      True and Globals.rxBuffer contains the response.
		///  @return      False
		///
		///-------------------------------------------------------------------------
		private bool sendAndReceive(byte[] inBuf)
		{
			// Sends the report, then waits until the HID layer has put the response in
			// Globals.rxBuffer and set Globals.dataRxDone; the flag is cleared for the next call.
			Globals.dataRxDone = false;
			if (!mUsbHid.WriteReport(inBuf)) {
				return false;
			}
			while (!Globals.dataRxDone) {
                System.Threading.Thread.Sleep(0);
			}
            Globals.dataRxDone = false;
            return true;
		}
		#endregion

	}
}
