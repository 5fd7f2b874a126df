/*
 * Pushes a dynamics processor's settings from the property store to a device over I2C whenever a
 * property changes in run mode. Each call reads the USB type, slave address and device type from
 * the framework component and connects a new I2C handler; the changed component's own properties
 * give the register addresses, buffer lengths and values. The full-update path turns times,
 * ratios, thresholds and offsets into 32-bit fixed-point words and writes five register blocks,
 * each word sent most significant byte first. The channel-enable path writes the mux selectors and
 * per-channel control words. UpdateComponent reuses OnPropertyChanged through a sentinel property
 * name, so RegisterPropertyAccess has to run before either of them.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;
namespace ControlConsole
{
	/// <summary>
	/// A class to handle the DRC BTL BA Apps.
	/// </summary>
	public class PfcDRCDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
	{
		/// <summary>
		/// Shared by every method that talks to the property store; it stays null until
		/// RegisterPropertyAccess is called, and OnPropertyChanged dereferences it without a check.
		/// </summary>
		private IPropertyAccess pAccess = null;

		/// <summary>
		/// Register property access interface
		/// </summary>
		/// <param name="prop">IPropertyAccess</param>
		public void RegisterPropertyAccess(IPropertyAccess prop)
		{
			// Keeps the reference for all later OnPropertyChanged and UpdateComponent calls;
			// registering again replaces it.
			pAccess = prop;
		}

		/// <summary>
		/// Register resource manager interface
		/// </summary>
		public void RegisterResourceManager(IResourceManager res)
		{
		}

		/// <summary>
		/// Notifies the process flow controller of a new property value
		/// </summary>
		/// <param name="component">the name of the target component</param>
		/// <param name="property">name of the property</param>
		/// <param name="value">new value</param>
		/// <param name="runMode">True if the runPFC function has been already called</param>        
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode nothing is read and no I2C connection is opened.
            if (!runMode) return;


				// Find device
				string drcComp = pAccess.GetFrameworkComponent();

				// Find usb type
				string usbType = pAccess.GetPropertyValue(drcComp, "USBType");

				// Get Slave address
				byte slaveAddress = (byte)int.Parse(pAccess.GetPropertyValue(drcComp, "DefaultI2C"));

				// Device settings come from the framework component, not from the component passed
				// in, so every component shares the same bus settings.
				string deviceType = pAccess.GetPropertyValue(drcComp, "DeviceType");

				// I2C
				II2CHandler i2cHandler = new II2CHandler();
				// A new handler is built and connected on every call; nothing about the connection
				// is cached between calls.
				i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), slaveAddress, deviceType);

				// We only move forward if the I2C has established a connection.
				if ((i2cHandler.I2C == null) || (i2cHandler.I2C.DeviceConnect() != I2CStatus.Success))
				{
					// A null handle or a failed connect ends the call silently, with no register
					// written and nothing reported.
					return;
				}

				// Only the sentinel property and the two channel-enable names lead to writes; the
				// property's new value is read back from the store rather than taken from the
				// parameters.
				switch (property)
				{
					// Sentinel name sent by UpdateComponent; the blocks are written in this order:
					// Energy, Attack/Decay, Ratio, Threshold, Offset.
					case "%%UpdateAll%%":
						{
							// The default sample rate
							double fs = 48000;

							// Without a CurrentRate property the sample rate stays at 48000, which
							// feeds every time-constant conversion below.
							if (pAccess.HasProperty(component, "CurrentRate"))
							{
								// Update the sample rate if this component has it
								string currentRateString = pAccess.GetPropertyValue(component, "CurrentRate");
								// The rate string is first mapped to an enum value, then to its
								// numeric rate, which replaces the default.
								SampleRateSupport.SampleRate currentRate = SampleRateSupport.GetRateFromString(currentRateString);
								fs = SampleRateSupport.GetRateValue(currentRate);
							}

							// These widths set the fixed-point format for the Energy, Attack/Decay
							// and Ratio words; only the integer width is changed later, for
							// Threshold and Offset.
							int intWidth = int.Parse(pAccess.GetPropertyValue(drcComp, "CoefWidth"));
							int fracWidth = int.Parse(pAccess.GetPropertyValue(drcComp, "CoefDefaultQ"));

							#region Energy

							// Address of registers
							ushort regAddress1 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
							// Splits the 16-bit register address into its two bytes; for example
							// 0x1234 gives lsb 0x34 and msb 0x12.
							byte regAddress1_lsb = Convert.ToByte(regAddress1 & 0x00ff);
							byte regAddress1_msb = Convert.ToByte((regAddress1 & 0xff00) >> 8);

							// I2C length
							int length1 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

							// Get register value
							double val = CalculateInstance(double.Parse(pAccess.GetPropertyValue(component, "Energy0")), fs);
							// The value goes through an exact decimal string into the fixed-point
							// type, and the cast plus ToUInt yields the raw 32-bit word that is
							// sent.
							QFixed res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							uint buf = ((FixedPoint)res).ToUInt();

							// The buffer length comes from the property store, but indices 0 to 7
							// are filled, so I2CLength1 below 8 throws IndexOutOfRangeException.
							byte[] data1 = new byte[length1];

							// Big-endian packing: a word of 0x12345678 is stored as 0x12, 0x34,
							// 0x56, 0x78.
							data1[0] = (byte)((buf & 0xff000000) >> 24);
							data1[1] = (byte)((buf & 0x00ff0000) >> 16);
							data1[2] = (byte)((buf & 0x0000ff00) >> 8);
							data1[3] = (byte)((buf & 0x000000ff));

							// Get Coefficient value
							val = 1 - val;
							// The second word is the complement of the first; with fs 48000 and
							// Energy0 of 1, the first is about 0.0206 and this one about 0.9794.
							res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							buf = ((FixedPoint)res).ToUInt();

							data1[4] = (byte)((buf & 0xff000000) >> 24);
							data1[5] = (byte)((buf & 0x00ff0000) >> 16);
							data1[6] = (byte)((buf & 0x0000ff00) >> 8);
							data1[7] = (byte)((buf & 0x000000ff));

							// The returned status is overwritten by the next write and never
							// checked, so a failed block does not stop the blocks after it.
							I2CStatus status = i2cHandler.I2CWrite(regAddress1_msb, regAddress1_lsb, length1, data1);

							#endregion

							#region Attack

							// Address of registers
							ushort regAddress5 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress5"));
							byte regAddress5_lsb = Convert.ToByte(regAddress5 & 0x00ff);
							byte regAddress5_msb = Convert.ToByte((regAddress5 & 0xff00) >> 8);

							// I2C length
							int length5 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength5"));

							// Get register value
							val = CalculateInstance(double.Parse(pAccess.GetPropertyValue(component, "Attack0")), fs);
							// The attack coefficient fills the first word of a four-word block:
							// attack, 1 minus attack, decay, 1 minus decay.
							res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							buf = ((FixedPoint)res).ToUInt();

							// Sixteen bytes are filled here, so I2CLength5 must be at least 16.
							byte[] data5 = new byte[length5];

							data5[0] = (byte)((buf & 0xff000000) >> 24);
							data5[1] = (byte)((buf & 0x00ff0000) >> 16);
							data5[2] = (byte)((buf & 0x0000ff00) >> 8);
							data5[3] = (byte)((buf & 0x000000ff));

							// Get Coefficient value
							val = 1 - val;
							res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							buf = ((FixedPoint)res).ToUInt();

							data5[4] = (byte)((buf & 0xff000000) >> 24);
							data5[5] = (byte)((buf & 0x00ff0000) >> 16);
							data5[6] = (byte)((buf & 0x0000ff00) >> 8);
							data5[7] = (byte)((buf & 0x000000ff));

							// Get register value
							val = CalculateInstance(double.Parse(pAccess.GetPropertyValue(component, "Decay0")), fs);
							// The decay time uses the same conversion and sample rate as the
							// attack time, and its two words follow the attack pair in the same
							// buffer.
							res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							buf = ((FixedPoint)res).ToUInt();

							data5[8] = (byte)((buf & 0xff000000) >> 24);
							data5[9] = (byte)((buf & 0x00ff0000) >> 16);
							data5[10] = (byte)((buf & 0x0000ff00) >> 8);
							data5[11] = (byte)((buf & 0x000000ff));

							// Get Coefficient value
							val = 1 - val;
							res = new QFixed(DoubleConverter.ToExactString(val), intWidth, fracWidth);
							buf = ((FixedPoint)res).ToUInt();

							data5[12] = (byte)((buf & 0xff000000) >> 24);
							data5[13] = (byte)((buf & 0x00ff0000) >> 16);
							data5[14] = (byte)((buf & 0x0000ff00) >> 8);
							data5[15] = (byte)((buf & 0x000000ff));

							status = i2cHandler.I2CWrite(regAddress5_msb, regAddress5_lsb, length5, data5);
							#endregion

							#region Ratio
							// Address of registers
							ushort regAddress3 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
							byte regAddress3_lsb = Convert.ToByte(regAddress3 & 0x00ff);
							byte regAddress3_msb = Convert.ToByte((regAddress3 & 0xff00) >> 8);

							// I2C length
							int length3 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));

							// Get register value
							string ratioType = pAccess.GetPropertyValue(component, "RatioType0");
							// With RatioType0 equal to "0" the ratio is inverted before 1 is taken
							// away; Ratio0 of 4 gives 0.25 and then -0.75, and any other type
							// gives 3.
							double rVal = double.Parse(pAccess.GetPropertyValue(component, "Ratio0"));
							if (ratioType == "0")
							{
								rVal = 1.0 / rVal;
							}
							// Each ratio word holds the ratio minus one, so a ratio of 1 becomes
							// 0.
							double nVal = rVal - 1;
							res = new QFixed(DoubleConverter.ToExactString(nVal), intWidth, fracWidth);
							uint bufN = ((FixedPoint)res).ToUInt();

							string ratioType1 = pAccess.GetPropertyValue(component, "RatioType1");
							double rVal1 = double.Parse(pAccess.GetPropertyValue(component, "Ratio1"));
							if (ratioType1 == "0")
							{
								rVal1 = 1.0 / rVal1;
							}
							double nVal1 = rVal1 - 1;
							// The second and third ratios follow the same inversion rule, each
							// keyed on its own RatioType property.
							QFixed res1 = new QFixed(DoubleConverter.ToExactString(nVal1), intWidth, fracWidth);
							uint bufN1 = ((FixedPoint)res1).ToUInt();

							string ratioType2 = pAccess.GetPropertyValue(component, "RatioType2");
							double rVal2 = double.Parse(pAccess.GetPropertyValue(component, "Ratio2"));
							if (ratioType2 == "0")
							{
								rVal2 = 1.0 / rVal2;
							}
							double nVal2 = rVal2 - 1;
							QFixed res2 = new QFixed(DoubleConverter.ToExactString(nVal2), intWidth, fracWidth);
							uint bufN2 = ((FixedPoint)res2).ToUInt();

							// Twelve bytes are filled, holding Ratio0, Ratio1 and Ratio2 in that
							// order, so I2CLength3 must be at least 12.
							byte[] data3 = new byte[length3];
							data3[0] = (byte)((bufN & 0xff000000) >> 24);
							data3[1] = (byte)((bufN & 0x00ff0000) >> 16);
							data3[2] = (byte)((bufN & 0x0000ff00) >> 8);
							data3[3] = (byte)((bufN & 0x000000ff));
							data3[4] = (byte)((bufN1 & 0xff000000) >> 24);
							data3[5] = (byte)((bufN1 & 0x00ff0000) >> 16);
							data3[6] = (byte)((bufN1 & 0x0000ff00) >> 8);
							data3[7] = (byte)((bufN1 & 0x000000ff));
							data3[8] = (byte)((bufN2 & 0xff000000) >> 24);
							data3[9] = (byte)((bufN2 & 0x00ff0000) >> 16);
							data3[10] = (byte)((bufN2 & 0x0000ff00) >> 8);
							data3[11] = (byte)((bufN2 & 0x000000ff));

							status = i2cHandler.I2CWrite(regAddress3_msb, regAddress3_lsb, length3, data3);
							#endregion

							#region Threshold
							// From here on the Threshold and Offset words use an integer width of
							// 32 together with the CoefDefaultQ fractional width read earlier.
							intWidth = 32;

							// Address of registers
							ushort regAddress2 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
							byte regAddress2_lsb = Convert.ToByte(regAddress2 & 0x00ff);
							byte regAddress2_msb = Convert.ToByte((regAddress2 & 0xff00) >> 8);

							// I2C length
							int length2 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));

							// Get register value
							double tVal = double.Parse(pAccess.GetPropertyValue(component, "Threshold1"));
							// The threshold is divided by -6.0206; for example -12.0412 becomes
							// 2.0 and 0 stays 0.
							double nTVal = tVal / -6.0206;
							res = new QFixed(DoubleConverter.ToExactString(nTVal), intWidth, fracWidth);
							uint bufE = ((FixedPoint)res).ToUInt();

							double tVal1 = double.Parse(pAccess.GetPropertyValue(component, "Threshold2"));
							double nTVal1 = tVal1 / -6.0206;
							QFixed res3 = new QFixed(DoubleConverter.ToExactString(nTVal1), intWidth, fracWidth);
							// The second threshold is converted the same way and becomes the
							// second word of the same buffer.
							uint bufE1 = ((FixedPoint)res3).ToUInt();

							// Eight bytes are filled, so I2CLength2 must be at least 8.
							byte[] data2 = new byte[length2];
							data2[0] = (byte)((bufE & 0xff000000) >> 24);
							data2[1] = (byte)((bufE & 0x00ff0000) >> 16);
							data2[2] = (byte)((bufE & 0x0000ff00) >> 8);
							data2[3] = (byte)((bufE & 0x000000ff));
							data2[4] = (byte)((bufE1 & 0xff000000) >> 24);
							data2[5] = (byte)((bufE1 & 0x00ff0000) >> 16);
							data2[6] = (byte)((bufE1 & 0x0000ff00) >> 8);
							data2[7] = (byte)((bufE1 & 0x000000ff));

							status = i2cHandler.I2CWrite(regAddress2_msb, regAddress2_lsb, length2, data2);
							#endregion

							#region Offset
							// Address of registers
							ushort regAddress4 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
							byte regAddress4_lsb = Convert.ToByte(regAddress4 & 0x00ff);
							byte regAddress4_msb = Convert.ToByte((regAddress4 & 0xff00) >> 8);

							// I2C length
							int length4 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));

							// Get register value
							double oVal = double.Parse(pAccess.GetPropertyValue(component, "Offset1"));
							// The offset is negated, shifted by 24.0824 and divided by 6.0206; an
							// offset of 0 gives 4.0, and 6.0206 gives 3.0.
							double nOVal = (-oVal + 24.0824) / 6.0206;
							res = new QFixed(DoubleConverter.ToExactString(nOVal), intWidth, fracWidth);
							uint bufO = ((FixedPoint)res).ToUInt();

							double oVal1 = double.Parse(pAccess.GetPropertyValue(component, "Offset2"));
							double nOVal1 = (-oVal1 + 24.0824) / 6.0206;
							QFixed res4 = new QFixed(DoubleConverter.ToExactString(nOVal1), intWidth, fracWidth);
							uint bufO1 = ((FixedPoint)res4).ToUInt();

							// Eight bytes are filled, Offset1 then Offset2, so I2CLength4 must be
							// at least 8.
							byte[] data4 = new byte[length4];
							data4[0] = (byte)((bufO & 0xff000000) >> 24);
							data4[1] = (byte)((bufO & 0x00ff0000) >> 16);
							data4[2] = (byte)((bufO & 0x0000ff00) >> 8);
							data4[3] = (byte)((bufO & 0x000000ff));

							data4[4] = (byte)((bufO1 & 0xff000000) >> 24);
							data4[5] = (byte)((bufO1 & 0x00ff0000) >> 16);
							data4[6] = (byte)((bufO1 & 0x0000ff00) >> 8);
							data4[7] = (byte)((bufO1 & 0x000000ff));

							status = i2cHandler.I2CWrite(regAddress4_msb, regAddress4_lsb, length4, data4);

							#endregion

							// The five writes above run one after another in this single case; no
							// other property name writes these blocks.
							break;
						}
					// Both enable names share one handler, and the branch taken depends on the
					// component name, not on which of the two properties changed.
					case "CH7Enable":
					case "CH8Enable":
						// Address of Control Register
						ushort controlRegAddress = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress6"));
						byte controlRegAddress_lsb = Convert.ToByte(controlRegAddress & 0x00ff);
						byte controlRegAddress_msb = Convert.ToByte((controlRegAddress & 0xff00) >> 8);

						// I2C length of Control Register
						int controlLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength6"));

						// Address of Mux Register
						ushort muxRegAddress = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress7"));
						byte muxRegAddress_lsb = Convert.ToByte(muxRegAddress & 0x00ff);
						byte muxRegAddress_msb = Convert.ToByte((muxRegAddress & 0xff00) >> 8);

						// I2C length of Mux Register
						int muxLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength7"));

						// Control Value
						byte[] controlBuffer = new byte[controlLength];
						// Mux Value
						byte[] muxBuffer = new byte[muxLength];

						// Component DRC1 covers channels 1 to 7; any other component name is
						// treated as channel 8.
						if (component == "DRC1")
						{
							// StringControlToInt returns 0, 1 or 2, so each selector fits in two
							// bits of the mux word.
							int ch1Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH1Control"));
							bool ch1Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH1Enable"));

							int ch2Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH2Control"));
							bool ch2Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH2Enable"));

							int ch3Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH3Control"));
							bool ch3Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH3Enable"));

							int ch4Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH4Control"));
							bool ch4Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH4Enable"));

							int ch5Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH5Control"));
							bool ch5Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH5Enable"));

							int ch6Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH6Control"));
							bool ch6Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH6Enable"));

							int ch7Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH7Control"));
							bool ch7Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH7Enable"));

							muxBuffer[0] = 0x00;
							muxBuffer[1] = 0x00;
							// Channels 5 to 7 go in byte 2 and channels 1 to 4 in byte 3, two bits
							// each; ch1 at 2 and ch2 at 1 with the rest at 0 give byte 3 = 0x06.
							// The mux buffer needs at least 4 bytes.
							muxBuffer[2] = (byte)((ch7Control << 4) | (ch6Control << 2) | (ch5Control));
							muxBuffer[3] = (byte)((ch4Control << 6) | (ch3Control << 4) | (ch2Control << 2) | (ch1Control << 0));

							// Write Mux bits
							I2CStatus status = i2cHandler.I2CWrite(muxRegAddress_msb, muxRegAddress_lsb, muxLength, muxBuffer);

							// 8.24 Format bypass when Enabled

							// Channel 7 8.24 Format
							controlBuffer[0] = 0x00;
							// Read as two big-endian words, a disabled channel gives 0x00800000
							// then 0, and an enabled one gives 0 then 0x00800000; the control
							// buffer needs at least 8 bytes.
							controlBuffer[1] = (byte)(ch7Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch7Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);
							
							// Channel 1 8.24 Format
							controlBuffer[0] = 0x00;
							// Channel 1 is written at the control register's base address, the
							// same address the channel 7 write just above used.
							controlBuffer[1] = (byte)(ch1Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch1Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							// Each later channel moves up one in the low address byte, so channel
							// n lands at base + (n - 1); the high byte is never changed.
							controlRegAddress_lsb += 1;
							// Channel 2 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch2Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch2Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							controlRegAddress_lsb += 1;
							// Channel 3 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch3Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch3Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							controlRegAddress_lsb += 1;
							// Channel 4 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch4Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch4Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							controlRegAddress_lsb += 1;
							// Channel 5 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch5Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch5Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							controlRegAddress_lsb += 1;
							// Channel 6 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch6Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch6Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);

							// After six increments this last channel 7 write goes to base + 6.
							controlRegAddress_lsb += 1;
							// Channel 7 8.24 Format
							controlBuffer[0] = 0x00;
							controlBuffer[1] = (byte)(ch7Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch7Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Writing Control Bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);
						}
						else
						{
							// Channel 8 has only one selector, placed in the low bits of the last
							// mux byte, with the other three bytes zero.
							int ch8Control = this.StringControlToInt(pAccess.GetPropertyValue(component, "CH8Control"));	
							bool ch8Enable = bool.Parse(pAccess.GetPropertyValue(component, "CH8Enable"));

							muxBuffer[0] = 0x00;
							muxBuffer[1] = 0x00;
							muxBuffer[2] = 0x00;
							muxBuffer[3] = (byte)ch8Control;

							// Write Mux bits
							I2CStatus status = i2cHandler.I2CWrite(muxRegAddress_msb, muxRegAddress_lsb, muxLength, muxBuffer);

							// 8.24 Format when enabled
							controlBuffer[0] = 0x00;
							// Same enable pattern as the other channels, written once at the
							// control register's base address.
							controlBuffer[1] = (byte)(ch8Enable == false ? 0x80 : 0x00);
							controlBuffer[2] = 0x00;
							controlBuffer[3] = 0x00;
							controlBuffer[4] = 0x00;
							controlBuffer[5] = (byte)(ch8Enable == false ? 0x00 : 0x80);
							controlBuffer[6] = 0x00;
							controlBuffer[7] = 0x00;

							// Write Control bits
							status = i2cHandler.I2CWrite(controlRegAddress_msb, controlRegAddress_lsb, controlLength, controlBuffer);
						}
						break;
					// For any other property the I2C connection has already been opened, but no
					// register is written.
					default:
						break;
				}
		}

		#region Private Methods
		/// <summary>
		/// Turns a time value into a one-pole coefficient 1 - e^(-1/(fs*t/1000)); with fs 48000 and
		/// t of 1, fs*t/1000 is 48 and the result is about 0.0206. A t of 0 makes the exponent
		/// negative infinity, so the result is exactly 1.
		/// </summary>
		private double CalculateInstance(double timeVal, double fs)
		{
            return 1.0 - Math.Pow(Math.E, -1.0 / (fs * timeVal / 1000.0));
		}
		#endregion

		/// <summary>
		/// update the target component at once
		/// </summary>
		/// <param name="component">the name of the target Component</param>
		/// <param name="runMode">True is runPFC function is already called</param>
		public void UpdateComponent(string component, bool runMode)
		{
			// Runs the full-update path with the sentinel property; the "None" value is not used
			// by that path.
			OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
		}
        
		#region NOT USED HERE

		/// <summary>
		/// return Hex data of a property
		/// </summary>
		/// <param name="property">the name of the property</param>
		/// <param name="value">optional value that apllies to this property</param>
		/// <returns>return the Hex value of the property</returns>        
		public string GetHexValue(string component, string property, string value)
		{
			// Returns an empty string for every component, property and value.
			return string.Empty;
		}

		#endregion

		/// <summary>
		/// Maps "Pre-Volume" to 1 and "Post-Volume" to 2; any other string, including null, maps to
		/// 0.
		/// </summary>
		private int StringControlToInt(string control)
		{ 
			switch (control)
			{ 
				case "Pre-Volume":
					return (1);
				case "Post-Volume":
					return (2);
				default:
					return (0);
			}

		}
	}
}
