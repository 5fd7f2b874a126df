/*
 * Turns property changes on schematic components into I2C register writes, and keeps the linked
 * volume properties of the volume configuration in step. OnPropertyChanged first syncs the
 * Vol1_Value..Vol4_Value slots, the Channel volumes and the Vol1..Vol4 components whenever the
 * component is the volume configuration. Then, only in run mode, it opens a new I2C connection
 * from framework properties and encodes the value according to the component. The i2CAddresses
 * list is shared state: UpdateVolumeConfigurations replaces it for each configuration, and
 * GetI2CAddress reads it when a volume slot is written. GetHexValue repeats the same encodings but
 * returns them as a hyphenated hex string instead of writing them, and UpdateComponent replays a
 * component's current value through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using CalteZa;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
	public class PfcVolume_TI_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
	{
		/// <summary>
		/// Set by RegisterPropertyAccess; every other method dereferences it, so it must be
		/// registered before any change or hex request arrives.
		/// </summary>
		private IPropertyAccess pAccess;
		/// <summary>
		/// Device address for each of the four volume slots Vol1..Vol4, by index; the starting
		/// values equal those chosen for configuration 0.
		/// </summary>
		List<int> i2CAddresses = new List<int>() { 8, 9, 9, 8 };
		/// <summary>
		/// Volume for each slot, rebuilt from the Channel volumes by UpdateVolumeConfigurations and
		/// pushed to the Vol1..Vol4 components.
		/// </summary>
		List<int> volumeValues = new List<int>() { 48, 48, 48, 48 };

		public void RegisterPropertyAccess(IPropertyAccess prop)
		{
			pAccess = prop;
		}

		public void RegisterResourceManager(IResourceManager res)
		{
		}

		public void OnPropertyChanged(string component, string property, string value, bool runMode)
		{
			if (component.ToLower() == "volumeconfiguration")
			{
				// Update alias components icons and properties on the form.
				// Update them while in and out of run mode
				string configValue = value;
				// When a volume slot changed, value holds a volume, so the current configuration
				// is read from the component; int.Parse throws if it is not a whole number.
				if (property != "VolumeConfiguration")
				{
					configValue = pAccess.GetPropertyValue(component, "VolumeConfiguration");
				}
				int configVal = int.Parse(configValue);
				
				switch (property)
				{
					case "VolumeConfiguration":
						UpdateVolumeConfigurations(component, configVal);
						break;
					case "Vol1_Value":
					case "Vol2_Value":
					case "Vol3_Value":
					case "Vol4_Value":
						UpdateVolumeProperties(component, configVal, property, value);
						break;
				}
			}

			// Zero-filled buffer of four bytes; each branch below fills it from index 0, and the
			// write length decides how many bytes are sent.
			byte[] data = new byte[4];
			// Outside run mode only the property syncing above happens; nothing reaches the
			// hardware.
			if (!runMode) { return; }

			string frameworkComponent = pAccess.GetFrameworkComponent();
			string USBDongle = pAccess.GetPropertyValue(frameworkComponent, "USBType");
			string tempAddress = pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C");
			// Parsed as int and then truncated to its low byte, so 300 would become 44.
			byte devAddress = (byte)int.Parse(tempAddress);
			string deviceName = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");
			II2CHandler i2CHandler = new II2CHandler();
			i2CHandler.I2C = CalteZa.Common.ConfigFactory.GetII2C(Enums.USBTypeFromString(USBDongle),
				devAddress, deviceName);
			// The null check short-circuits, so DeviceConnect is never called on a missing
			// handler; on any failure the change is dropped without a write.
			if (i2CHandler.I2C == null || i2CHandler.I2C.DeviceConnect() != I2CStatus.I2C_PASS)
			{
				// Unable to connect to device.  Do nothing.
				return;
			}

			// Matched case-sensitively here, unlike the lower-cased check above, so only the exact
			// spelling "VolumeConfiguration" reaches its write branch.
			switch (component)
			{
				case "VolumeConfiguration":
					if (property == "VolumeConfiguration")
					{
						byte i2CAddr = 0x0e;
						int length = 1;

						int configVal = int.Parse(value);
						// Keeps the two low configuration bits in bits 5 and 6 over the fixed
						// 0x91, e.g. configuration 2 gives 0x91 | 0x40 = 0xD1; a value of 4 wraps
						// to 0 and gives 0x91.
						int value_0x74 = 0x91 | ((configVal & 0x03) << 5);
						data[0] = (byte)(value_0x74);

						i2CHandler.I2C.Write(i2CAddr, length, data);
					}
					else
					{
						// The slot value is read back from the property store rather than taken
						// from the value argument; if it cannot be read, nothing is written.
						if (!pAccess.TryGetPropertyValue(component, property, out string volValue))
						{ return; }

						uint volume = uint.Parse(volValue);
						// Only the low byte is sent, so 300 goes out as 44.
						data[0] = (byte)(volume & 0x000000FF);

						// The address comes from the shared slot list, so it depends on the last
						// configuration applied, e.g. Vol3_Value under configuration 1 goes to
						// address 10.
						byte volAddress = (byte)GetI2CAddress(property);
						int volLength = 1;
						if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string volLengthText))
						{
							volLength = int.Parse(volLengthText);
						}

						i2CHandler.I2C.Write(volAddress, volLength, data);
					}
					break;
				case "Pre Output":
					{
						byte i2CAddr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
						int length = 4;
						if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string tLen))
						{
							length = int.Parse(tLen);
						}

						// Converts a dB value to linear gain with 17 fractional bits: 0 dB gives
						// 2^17 = 131072, sent big-endian as 00 02 00 00.
						uint intValue = (uint)(int)(Math.Pow(10, int.Parse(value) / 20.0) * Math.Pow(2, 17));

						// Bytes are packed most significant first; a shorter I2CLength1 sends only
						// the leading bytes of this order.
						data[0] = (byte)((intValue & 0xFF000000) >> 24);
						data[1] = (byte)((intValue & 0x00FF0000) >> 16);
						data[2] = (byte)((intValue & 0x0000FF00) >> 8);
						data[3] = (byte)(intValue & 0x000000FF);

						i2CHandler.I2C.Write(i2CAddr, length, data);
                    }
					break;
				case "Post Output":
					{
						byte i2CAddr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
						int length = 4;
						if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string tLen))
						{
							length = int.Parse(tLen);
						}

						// Same dB conversion with 23 fractional bits, so 0 dB gives 0x00800000,
						// sent as 00 80 00 00.
						uint intValue = (uint)(Math.Pow(10, int.Parse(value) / 20.0) * Math.Pow(2, 23));

						data[0] = (byte)((intValue & 0xFF000000) >> 24);
						data[1] = (byte)((intValue & 0x00FF0000) >> 16);
						data[2] = (byte)((intValue & 0x0000FF00) >> 8);
						data[3] = (byte)(intValue & 0x000000FF);

						i2CHandler.I2C.Write(i2CAddr, length, data);
					}
					break;
				case "Master":
					{
						byte addr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
						int length = 4;
						if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string tLen))
						{
							length = int.Parse(tLen);
						}

						// Mute is matched case-insensitively; any other property on this component
						// is treated as a volume in dB.
						if (property.ToUpper() == "MUTE")
						{
							bool bVal = bool.Parse(value);

							if (bVal)
							{
								// 0xFF is the code written for mute.
								data[0] = 0xFF;
							}
							else
							{
								// Clearing mute sends the stored volume byte again.
								if (!pAccess.TryGetPropertyValue(component, "Volume", out string muteVol)) { return; }
								// Clearing mute uses the stored Volume property, since value here
								// is only the boolean text.
								double mVal = double.Parse(muteVol) * 2;
								// Same mapping as the volume branch below; see the worked numbers
								// there.
								uint mInt = Math.Min(uint.Parse((256 - (Math.Abs(-208) + mVal)).ToString()), 0xFF);
								data[0] = (byte)(mInt & 0x000000FF);
							}
						}
						else   // This is a volume
						{
							// Code is 256 - (208 + 2*dB): 0 dB gives 48 (0x30), +24 dB gives 0,
							// -10 dB gives 68, and -104 dB gives 256, which Math.Min caps at 0xFF.
							// The result is parsed back through its text, so it must be a whole
							// number that is not negative: the volume has to be a multiple of 0.5
							// no higher than 24, or uint.Parse throws.
							double tVal = double.Parse(value) * 2;

							// set the lowest level to -104: it takes the last code, 0xFF, instead of
							// wrapping to 0x00 (+24 dB)
							uint intValue = Math.Min(uint.Parse((256 - (Math.Abs(-208) + tVal)).ToString()), 0xFF);

							data[0] = (byte)(intValue & 0x000000FF);
						}

						i2CHandler.I2C.Write(addr, length, data);
					}
					break;


				default:

					// Generic registers write the stored property value, not the value argument;
					// if the read fails, nothing is written.
					if (!pAccess.TryGetPropertyValue(component, property, out string tValue))
					{ return; }

					byte address;

					string transAddress = pAccess.GetPropertyValue(component, "I2CAddress1");
					address = byte.Parse(transAddress);


					// Four bytes are written unless the component sets I2CLength1.
					int length1 = 4;

					if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string tempLength))
					{
						length1 = int.Parse(tempLength);
					}

					uint value1 = uint.Parse(tValue);
					int i = 0;

					// Packs the low length1 bytes of the value most significant first, e.g. length
					// 2 and 0x1234 give data[0] = 0x12 and data[1] = 0x34; a length of 1 or less
					// sends only the low byte.
					if (length1 > 3) { data[i++] = (byte)((value1 & 0xFF000000) >> 24); }
					if (length1 > 2) { data[i++] = (byte)((value1 & 0x00FF0000) >> 16); }
					if (length1 > 1) { data[i++] = (byte)((value1 & 0x0000FF00) >> 8); }
					data[i] = (byte)(value1 & 0x000000FF);

					i2CHandler.I2C.Write(address, length1, data);
					break;
			}
		}

		// Helper method for updating volume components when the configuration drop-down is changed.
		private void UpdateVolumeConfigurations(string component, int configVal)
		{
			//Update component properties
			pAccess.BeginComponentUpdates();
			// Any exception ends the remaining steps silently: properties already set stay
			// changed, and finally still closes the update batch.
			try
			{
				// All three Channel volumes must parse as integers before any slot is changed.
				string chan1Volume = pAccess.GetPropertyValue(component, "Channel1_Volume");
				int chan1Value = int.Parse(chan1Volume);
				string chan2Volume = pAccess.GetPropertyValue(component, "Channel2_Volume");
				int chan2Value = int.Parse(chan2Volume);
				string chan3Volume = pAccess.GetPropertyValue(component, "Channel3_Volume");
				int chan3Value = int.Parse(chan3Volume);

				// Each configuration maps the four slots to channels and addresses, with a shared
				// channel appearing in two slots; a value outside 0-3 leaves the lists as they
				// were, but they are still pushed below.
				switch (configVal)
				{
					case 0: //2.0
						pAccess.SetPropertyValue(component, "Vol1_Value", chan1Volume);
						pAccess.SetPropertyValue(component, "Vol2_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol3_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol4_Value", chan1Volume);
						i2CAddresses = new List<int>() { 8, 9, 9, 8 };
						volumeValues = new List<int>() { chan1Value, chan2Value, chan2Value, chan1Value };
						break;
					case 1: //2.1L
						pAccess.SetPropertyValue(component, "Vol1_Value", chan1Volume);
						pAccess.SetPropertyValue(component, "Vol2_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol3_Value", chan3Volume);
						pAccess.SetPropertyValue(component, "Vol4_Value", chan1Volume);
						i2CAddresses = new List<int>() { 8, 9, 10, 8 };
						volumeValues = new List<int>() { chan1Value, chan2Value, chan3Value, chan1Value };
						break;
					case 2: //2.1H
						pAccess.SetPropertyValue(component, "Vol1_Value", chan1Volume);
						pAccess.SetPropertyValue(component, "Vol2_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol3_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol4_Value", chan3Volume);
						i2CAddresses = new List<int>() { 8, 9, 9, 10 };
						volumeValues = new List<int>() { chan1Value, chan2Value, chan2Value, chan3Value };
						break;
					case 3: //2.2
						pAccess.SetPropertyValue(component, "Vol1_Value", chan1Volume);
						pAccess.SetPropertyValue(component, "Vol2_Value", chan2Volume);
						pAccess.SetPropertyValue(component, "Vol3_Value", chan3Volume);
						pAccess.SetPropertyValue(component, "Vol4_Value", chan3Volume);
						i2CAddresses = new List<int>() { 8, 9, 10, 10 };
						volumeValues = new List<int>() { chan1Value, chan2Value, chan3Value, chan3Value };
						break;
				}

				// Update the connections model
				pAccess.SetPropertyValue("Vol1", "Volume", volumeValues[0].ToString());

				pAccess.SetPropertyValue("Vol2", "Volume", volumeValues[1].ToString());

				pAccess.SetPropertyValue("Vol3", "Volume", volumeValues[2].ToString());

				pAccess.SetPropertyValue("Vol4", "Volume", volumeValues[3].ToString());

				pAccess.SetPropertyValue("Vol1", "I2CAddress1", i2CAddresses[0].ToString());

				pAccess.SetPropertyValue("Vol2", "I2CAddress1", i2CAddresses[1].ToString());

				pAccess.SetPropertyValue("Vol3", "I2CAddress1", i2CAddresses[2].ToString());

				pAccess.SetPropertyValue("Vol4", "I2CAddress1", i2CAddresses[3].ToString());
				
			}
			catch (Exception)
			{
			}
			finally
			{
				pAccess.EndComponentUpdates();
			}
		}

		// Helper method for updating volume components when the value property is changed.
		private void UpdateVolumeProperties(string component, int configVal, string propName, string propVal)
		{
			// A slot change is copied to the Channel volume it reads from and to any slot sharing
			// that channel in the current configuration. Slots 1 and 4 share a channel in
			// configurations 0 and 1, slots 2 and 3 in 0 and 2, and slots 3 and 4 in 3.
			switch (propName)
			{
				case "Vol1_Value":
					pAccess.BeginComponentUpdates();
					try
					{
						pAccess.SetPropertyValue("Vol1", "Volume", propVal);
						pAccess.SetPropertyValue(component, "Channel1_Volume", propVal);
						if (configVal == 0 || configVal == 1)
						{
							UpdateAliasProperties(component, "Vol4", "Vol4_Value", propVal);
						}
						
					}
					catch (Exception)
					{
					}
					finally
					{
						pAccess.EndComponentUpdates();
					}
					break;
				case "Vol2_Value":
					pAccess.BeginComponentUpdates();
					try
					{
						pAccess.SetPropertyValue("Vol2", "Volume", propVal);
						pAccess.SetPropertyValue(component, "Channel2_Volume", propVal);
						if (configVal == 0 || configVal == 2)
						{
							UpdateAliasProperties(component, "Vol3", "Vol3_Value", propVal);
						}
						
					}
					catch (Exception)
					{
					}
					finally
					{
						pAccess.EndComponentUpdates();
					}
					break;
				case "Vol3_Value":
					pAccess.BeginComponentUpdates();
					try
					{
						pAccess.SetPropertyValue("Vol3", "Volume", propVal);
						if (configVal == 0 || configVal == 2)
						{
							pAccess.SetPropertyValue(component, "Channel2_Volume", propVal);
							UpdateAliasProperties(component, "Vol2", "Vol2_Value", propVal);
						}
						else if (configVal == 3)
						{
							pAccess.SetPropertyValue(component, "Channel3_Volume", propVal);
							UpdateAliasProperties(component, "Vol4", "Vol4_Value", propVal);
						}
						else
						{
							// Configuration 1 (or any other value) gives slot 3 its own channel,
							// so only that channel is updated.
							pAccess.SetPropertyValue(component, "Channel3_Volume", propVal);
						}
						
					}
					catch (Exception)
					{
					}
					finally
					{
						pAccess.EndComponentUpdates();
					}
					break;
				case "Vol4_Value":
					pAccess.BeginComponentUpdates();
					try
					{
						pAccess.SetPropertyValue("Vol4", "Volume", propVal);
						if (configVal == 0 || configVal == 1)
						{
							pAccess.SetPropertyValue(component, "Channel1_Volume", propVal);
							UpdateAliasProperties(component, "Vol1", "Vol1_Value", propVal);
						}
						else if (configVal == 3)
						{
							pAccess.SetPropertyValue(component, "Channel3_Volume", propVal);
							UpdateAliasProperties(component, "Vol3", "Vol3_Value", propVal);
						}
						else
						{
							// Configuration 2 (or any other value) gives slot 4 its own channel,
							// so only that channel is updated.
							pAccess.SetPropertyValue(component, "Channel3_Volume", propVal);
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						pAccess.EndComponentUpdates();
					}
					break;
			}
		}

		// Helper method for updating alias components so their artwork matches the selected configuration.
		private void UpdateAliasProperties(string component, string aliasComp, string propName, string propValue)
		{
			// Sets the partner slot on the configuration component and the Volume on its matching
			// component.
			pAccess.SetPropertyValue(component, propName, propValue);
			pAccess.SetPropertyValue(aliasComp, "Volume", propValue);
		}

		// Helper method for getting the correct I2CAddress to use for the volume component.
		private int GetI2CAddress(string propName)
		{
			// Uses the first four characters lower-cased, e.g. "Vol3_Value" gives "vol3" and index
			// 2; a name shorter than four characters or one that does not match falls back to slot
			// 1's address.
			string volume = propName.Length > 3 ? propName.Substring(0, 4).ToLower() : string.Empty;

			switch (volume)
			{
				case "vol1":
					return this.i2CAddresses[0];
				case "vol2":
					return this.i2CAddresses[1];
				case "vol3":
					return this.i2CAddresses[2];
				case "vol4":
					return this.i2CAddresses[3];
				default:
					return this.i2CAddresses[0];
			}
		}

		/// <summary>
		/// Replays the stored value as if it had just changed, which runs the same syncing and, in
		/// run mode, the same write; a component without the expected property is skipped.
		/// </summary>
		public void UpdateComponent(string component, bool runMode)
		{
			if (component.ToLower() == "volumeconfiguration")
			{
				if (pAccess.HasProperty(component, "VolumeConfiguration"))
				{
					string value = pAccess.GetPropertyValue(component, "VolumeConfiguration");
					OnPropertyChanged(component, "VolumeConfiguration", value, runMode);
				}
			}
			else
			{
				if (pAccess.HasProperty(component, "Volume"))
				{
					string value = pAccess.GetPropertyValue(component, "Volume");
					OnPropertyChanged(component, "Volume", value, runMode);
				}
			}
		}

		/// <summary>
		/// GetHexValue(string component)
		/// </summary>
		/// <param name="component">The name of hardware in the schematic. e.g. Vol1, Vol2, etc.</param>
		/// <returns>A hex string representing the value used by this hardware.</returns>
		public string GetHexValue(string component, string property, string valVolume)
		{
			uint intValue;
			// The encodings below mirror OnPropertyChanged, and the results are hyphen-separated
			// bytes from BitConverter, e.g. "00-80-00-00" for 0 dB on Post Output.
			if (component == "VolumeConfiguration")
			{
				byte[] data_0x74 = new byte[1];
				if (property == "VolumeConfiguration")
				{
					int configVal = int.Parse(valVolume);
					int value_0x74 = 0x91 | ((configVal & 0x03) << 5);
					data_0x74[0] = (byte)(value_0x74);
				}
				else
				{
					intValue = uint.Parse(valVolume);
					data_0x74[0] = (byte)(intValue & 0x000000FF);
				}

				return BitConverter.ToString(data_0x74);
			}
			else if (component == "Pre Output")
			{
				byte[] data = new byte[4];
				intValue = (uint)(int)(Math.Pow(10, int.Parse(valVolume) / 20.0) * Math.Pow(2, 17));

				data[0] = (byte)((intValue & 0xFF000000) >> 24);
				data[1] = (byte)((intValue & 0x00FF0000) >> 16);
				data[2] = (byte)((intValue & 0x0000FF00) >> 8);
				data[3] = (byte)(intValue & 0x000000FF);

				return BitConverter.ToString(data);
			}
			else if (component == "Post Output")
			{
				byte[] data = new byte[4];
				intValue = (uint)(Math.Pow(10, int.Parse(valVolume) / 20.0) * Math.Pow(2, 23));

				data[0] = (byte)((intValue & 0xFF000000) >> 24);
				data[1] = (byte)((intValue & 0x00FF0000) >> 16);
				data[2] = (byte)((intValue & 0x0000FF00) >> 8);
				data[3] = (byte)(intValue & 0x000000FF);

				return BitConverter.ToString(data);
			}
			else if (component == "Master")
			{
				byte[] data = new byte[1];

				// The mute state is read from the stored Mute property; if it cannot be read, an
				// empty string is returned.
				if(!pAccess.TryGetPropertyValue(component, "Mute", out string muteState)) { return string.Empty; }
				if (bool.Parse(muteState))
				{
					data[0] = 0xFF;
					return BitConverter.ToString(data);
				}
				else
				{
					double tVal = double.Parse(valVolume) * 2;
					intValue = Math.Min(uint.Parse((256 - (Math.Abs(-208) + tVal)).ToString()), 0xFF);
					data[0] = (byte)(intValue & 0x000000FF);
					return BitConverter.ToString(data);
				}
			}
			else
			{
				int length = 4;
				if (pAccess.TryGetPropertyValue(component, "I2CLength1", out string tLen))
				{ length = int.Parse(tLen); }
				// Unlike the write path, this buffer has exactly length bytes, so the string shows
				// only the bytes that would be sent, e.g. length 1 and value 300 gives "2C".
				byte[] data = new byte[length];

				intValue = uint.Parse(valVolume);

				int i = 0;
				if (length > 3) { data[i++] = (byte)((intValue & 0xFF000000) >> 24); }
				if (length > 2) { data[i++] = (byte)((intValue & 0x00FF0000) >> 16); }
				if (length > 1) { data[i++] = (byte)((intValue & 0x0000FF00) >> 8); }
				data[i] = (byte)(intValue & 0x000000FF);

				return BitConverter.ToString(data);
			}

		}
	}
}
