using System;
namespace CalteZa.Common
{
	/// <summary>
	/// Holds all the FWIDs of all supported EVMs
	/// Can create a new default file
	/// </summary>
	public class FWIDStrings
	{
		FWIDData fwidData;
		string fwidBaseName = "FWID";

		public FWIDStrings(string path)
		{
			fwidData = new FWIDData();
			// A missing or unreadable file leaves the dictionary empty, and the user is warned
			// instead of getting an exception.
			if (!ReadData(path)) {
				// This shouldn't happen, but better safe than sorry
				System.Windows.Forms.MessageBox.Show("FWID.xml file MISSING, Re-install software",
					"I/O Error",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Hand );
			}
		}

		/// <summary>
		/// Leaves the dictionary empty and reads no file, so no warning is shown; used before
		/// writing a default file.
		/// </summary>
		public FWIDStrings()
		{
			fwidData = new FWIDData();
		}

		// The constructor for FWIDStrings class will read the data
		// and throw a messagebox when data doesn't exist.
		// Since we want this class to be able to test the validity of
		// the FWID.xml, we add TestFile method.
		public bool TestFile(string path)
		{
			// Reads the file without the message box, returning false if it is missing or cannot
			// be parsed; on success it replaces the current data.
			return ReadData(path);
		}

		/// <summary>
		/// Create a new FWIDStrings and save it
		/// </summary>
		/// <param name="path"></param>
		public void CreateFIWDStringFile(string path)
		{
			// The defaults are added to the current dictionary before saving, so this should run
			// on an instance that has not read a file yet.
			CreateDefault();
			SaveData(path);
		}

		/// <summary>
		/// Managing access to the data area.
		/// </summary>
        public SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList> fwidStrings
		{
			get 
			{ 
				return fwidData.fwidDict; 
			}
			set
			{
				fwidData.fwidDict = value;		
			}
		}

		/// <summary>
		/// Do the reading from the XML file.
		/// </summary>
		/// <returns></returns>
		bool ReadData(string path)
		{
			bool success = false;
            // The file name is always "FWID.xml" inside the given folder, so the same folder works
            // for both reading and saving.
            string fileStreamPath = path + "\\" + fwidBaseName + ".xml";

			System.IO.FileStream stream;
			try
			{
				stream = new System.IO.FileStream(fileStreamPath, System.IO.FileMode.Open);
			}
			catch(Exception)
			{
				// A missing folder, missing file or locked file all end here, so the caller cannot
				// tell these cases apart; the current dictionary is left as it was.
				return success;
			}

			System.Xml.Serialization.XmlSerializer serialiser = 
                          new System.Xml.Serialization.XmlSerializer(typeof(SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList>));

			try
			{
				// Only on successful deserialisation is the dictionary replaced; a malformed file
				// throws InvalidOperationException and the previous contents are kept.
				fwidStrings = (SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList>)serialiser.Deserialize(stream);
				success = true;
			}
			catch(InvalidOperationException)
			{
				return success;
			}
			finally
			{
				// Runs on both success and failure so the file handle is released before
				// returning.
				stream.Close();
			}

			return success;
		}

		/// <summary>
		/// Saves the fwidStrings to the chosed file
		/// </summary>
		/// <param name="path"></param>
		void SaveData(string path)
		{
			string fileStreamPath = path + "\\" + fwidBaseName + ".xml";
			
			// Create an instance of the XmlSerializer specifying type.
			System.Xml.Serialization.XmlSerializer serializer = 
                          new System.Xml.Serialization.XmlSerializer(typeof(SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList>));

			// Create a FileStream to write with.
			System.IO.Stream stream;

			try
			{
				// FileMode.Create truncates an existing file, so the default list overwrites
				// whatever was saved before.
				stream = new System.IO.FileStream(fileStreamPath, System.IO.FileMode.Create);
			}
			catch(Exception)
			{
				return;
			}

			// Serialize the fwidStrings, and close the stream.
			serializer.Serialize(stream, fwidStrings);
			stream.Close();
		}

		/// <summary>
		/// Stores a default set of FWIDs
		/// </summary>
		void CreateDefault()
		{
            System.Collections.ArrayList aic3254 = new System.Collections.ArrayList();
            System.Collections.ArrayList aic36 = new System.Collections.ArrayList();
            System.Collections.ArrayList tsc2117 = new System.Collections.ArrayList();
            System.Collections.ArrayList aic3262 = new System.Collections.ArrayList();
            System.Collections.ArrayList adc3001 = new System.Collections.ArrayList();
            System.Collections.ArrayList adc3101 = new System.Collections.ArrayList();
            System.Collections.ArrayList dac31xx = new System.Collections.ArrayList();


            // sorry for the hard coding, but there is no other way for enum and resource
            // correspondence
            aic3254.Add("FWIDTLV320AIC3254EVM-K");
            aic3254.Add("FWIDTLV320AIC3254EVM-U");
			aic3254.Add("FWIDPCM1870_1774EVM-U");
            aic3254.Add("FWIDPCM9210EVM-U");

            adc3001.Add("FWIDTLV320ADC3001EVM-K");

            adc3101.Add("FWIDTLV320ADC3101EVM-K");

            aic36.Add("FWIDTLV320AIC36EVM-K");

            tsc2117.Add("FWIDTLV320AIC3100EVM-U");
            tsc2117.Add("FWIDTLV320AIC3110EVM-U");
            tsc2117.Add("FWIDTLV320AIC3111EVM-K");
            tsc2117.Add("FWIDTLV320AIC3111EVM-U");
			tsc2117.Add("FWIDTLV320AIC3120EVM-U");
            tsc2117.Add("FWIDTLV320AIC3010EVM-P");

            aic3262.Add("FWIDTLV320AIC3262EVM-U");
            aic3262.Add("FWIDTLV320AIC3255EVM-U");

            dac31xx.Add("FWIDTLV320DAC3101EVM-U");
            dac31xx.Add("FWIDTLV320DAC3120EVM-U");
            dac31xx.Add("FWIDTLV320DAC32EVM-K");


            // Dictionary Add throws on a duplicate key, so calling this twice on the same instance
            // fails; it expects an empty dictionary.
            fwidData.fwidDict.Add(Enums.DeviceType.AIC3254, aic3254);
            fwidData.fwidDict.Add(Enums.DeviceType.ADC3001, adc3001);
            fwidData.fwidDict.Add(Enums.DeviceType.ADC3101, adc3101);
            fwidData.fwidDict.Add(Enums.DeviceType.AIC36, aic36);
            fwidData.fwidDict.Add(Enums.DeviceType.TSC2117, tsc2117);
            fwidData.fwidDict.Add(Enums.DeviceType.DAC31XX, dac31xx);
            // AIC3262A and AIC3262B share one list object in memory, so adding to one also changes
            // the other until the data is saved and read back.
            fwidData.fwidDict.Add(Enums.DeviceType.AIC3262A, aic3262);
            fwidData.fwidDict.Add(Enums.DeviceType.AIC3262B, aic3262);
		}

		/// <summary>
		/// Structure that allows saving of the data as XML
		/// </summary>
		[Serializable()]
		public class FWIDData
		{
			public SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList> fwidDict = new SerializableDictionary<Enums.DeviceType, System.Collections.ArrayList>();
		}

	}
}
