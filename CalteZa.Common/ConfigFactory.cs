using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CalteZa.Common
{
    /// <summary>
    /// This static class serves as a factory and lookup mechanism to find dynamically loaded
    /// types that support the II2C, IPeeker and II2CCommandFile interfaces.
    /// The created instances are cached per USB type and device.
    /// </summary>
    public static class ConfigFactory
    {
        static string configDir = string.Empty;

        static Dictionary<string, string> tas_usb3210_interfaceMap = new Dictionary<string, string>();
        static Dictionary<string, string> aic_usb1020b_interfaceMap = new Dictionary<string, string>();
        static Dictionary<string, string> tas_usb1020b_interfaceMap = new Dictionary<string, string>();

        /// <summary>
        /// SingletonType does not override Equals or GetHashCode, so keys compare by reference. The
        /// TryGet helpers therefore scan entries and compare Usb and DeviceType by value instead of
        /// using a key lookup.
        /// </summary>
        static Dictionary<SingletonType, II2C> singletonII2C = new Dictionary<SingletonType, II2C>();
        static II2C lastSingletonII2C = null;

        static Dictionary<SingletonType, IPeeker> singletonIPeeker = new Dictionary<SingletonType, IPeeker>();
        static IPeeker lastSingletonIPeeker = null;

        /// <summary>
        /// Static class initialization.
        /// </summary>
        static ConfigFactory()
        {
            // The plug-in DLLs are resolved next to this assembly, not the working directory.
            Assembly assembly = Assembly.GetAssembly(typeof(ConfigFactory));

            // Locate the configuration files
            configDir = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);

            // Fill the tas_usb3210_interfaceMap table
            tas_usb3210_interfaceMap.Add("II2C", "TASI2C.dll");
            tas_usb3210_interfaceMap.Add("IPeeker", "TASPeeker.dll");

            // Fill the aic_usb1020b_interfaceMap table
            aic_usb1020b_interfaceMap.Add("II2C", "AICI2C.dll");
            aic_usb1020b_interfaceMap.Add("IPeeker", "AICPeeker.dll");

            // Fill the tas_usb1020b_interfaceMap table
            tas_usb1020b_interfaceMap.Add("II2C", "TAS1020I2C.dll");
            tas_usb1020b_interfaceMap.Add("IPeeker", "TASPeeker.dll");
        }

        /// <summary>
        /// Reset it so it doesn't hold last loaded config
        /// </summary>
        public static void Reset()
        {
            singletonII2C.Clear();
            lastSingletonII2C = null;

            singletonIPeeker.Clear();
            lastSingletonIPeeker = null;
        }

        /// <summary>
        /// Dynamically load the assembly that implements the given interface for a USB type.
        /// </summary>
        internal static Assembly LoadAndStart(string interfaceName, Enums.USBType usb)
        {
            Dictionary<string, string> interfaceMap;
            switch (usb)
            {
                case Enums.USBType.TAS3210:
                    // Setting the environment variable to exactly "1" makes TAS3210 boards load
                    // the TUSB1020B TAS plug-ins instead of the 3210 ones.
                    interfaceMap = (Environment.GetEnvironmentVariable("SUPPORT_TAS3x0x_TUSB1020B") == "1") ? tas_usb1020b_interfaceMap : tas_usb3210_interfaceMap;
                    break;
                case Enums.USBType.TUSB1020B_AIC3xxx:
                    interfaceMap = aic_usb1020b_interfaceMap;
                    break;
                case Enums.USBType.TUSB1020B_TAS3xxx:
                    interfaceMap = tas_usb1020b_interfaceMap;
                    break;
                default:
                    // For unknown USB types no plug-in is loaded, and callers return null.
                    return null;
            }
            // An interface name missing from the map also yields null rather than an exception.
            if (interfaceMap.ContainsKey(interfaceName))
            {
                string filePathName = Path.Combine(configDir, interfaceMap[interfaceName]);
                // Assemblies loaded here stay in the AppDomain. Reset only drops the cached
                // instances, not the loaded plug-ins.
                Assembly dynamicAssembly = Assembly.LoadFrom(filePathName);

                return dynamicAssembly;
            }
            return null;
        }

        /// <summary>
        /// Locate the single instance of a singleton-typed II2C.
        /// </summary>
        private static bool TryGetII2C(Enums.USBType usb, string deviceString, out II2C i2C)
        {
            i2C = null;
            // Matches only on USB type and device string. One II2C is returned per pair, whatever
            // its address.
            foreach (var item in singletonII2C)
            {
                if (item.Key.DeviceType == deviceString && item.Key.Usb == usb)
                {
                    i2C = item.Value;
                    // Every cache hit reconnects the controller before the cached instance is
                    // handed back.
                    i2C.ControllerConnect();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Locate the single instance of a singleton-typed II2C based on a given address.
        /// </summary>
        private static bool TryGetII2C(Enums.USBType usb, string deviceString, byte i2Caddr, out II2C i2C)
        {
            i2C = null;
            foreach (var item in singletonII2C)
            {
                // Unlike the other overload, this also requires a matching I2C address, so the
                // same device string at two addresses is looked up separately.
                if (item.Key.DeviceType == deviceString && item.Key.Usb == usb && item.Value.I2CDeviceAddress == i2Caddr)
                {
                    i2C = item.Value;
                    i2C.ControllerConnect();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Locate the single instance of a singleton-typed IPeeker.
        /// </summary>
        private static bool TryGetIPeeker(Enums.USBType usb, string deviceString, out IPeeker ipeeker)
        {
            ipeeker = null;
            foreach (var item in singletonIPeeker)
            {
                if (item.Key.DeviceType == deviceString && item.Key.Usb == usb)
                {
                    ipeeker = item.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Locate the single instance of a singleton-typed IPeeker based on a given address.
        /// </summary>
        private static bool TryGetIPeeker(Enums.USBType usb, string deviceString, byte i2Caddr, out IPeeker ipeeker)
        {
            ipeeker = null;
            foreach (var item in singletonIPeeker)
            {
                if (item.Key.DeviceType == deviceString && item.Key.Usb == usb && item.Value.I2C != null && item.Value.I2C.I2CDeviceAddress == i2Caddr)
                {
                    ipeeker = item.Value;
                    return true;
                }
            }
            return false;
        }

        #region II2C
        /// <summary>
        /// Returns the last singleton instance of II2C.
        /// </summary>
        public static II2C GetII2C()
        {
            return lastSingletonII2C;
        }

        /// <summary>
        /// Gets the singleton II2C.
        /// </summary>
        public static II2C GetII2C(Enums.DeviceType dev)
        {
            Enums.USBType usb = Enums.GetUSBType(dev);

            // The out argument writes lastSingletonII2C directly, so a cache miss leaves it null
            // until a new instance is created below.
            if (TryGetII2C(usb, Enums.DeviceTypeToString(dev), out lastSingletonII2C))
            {
                return lastSingletonII2C; // return if we found one of the same type
            }
            else
            {
                Assembly assembly = LoadAndStart("II2C", usb);
                if (assembly != null)
                {
                    try
                    {
                        // Walk through each type in the assembly
                        foreach (Type type in assembly.GetTypes())
                        {
                            // Only look at types implementing II2C
                            if (type.GetInterface("II2C") != null)
                            {
                                // The first public type implementing II2C that CreateInstance can
                                // build is used. Any further implementing types in the DLL are
                                // ignored.
                                II2C obj = assembly.CreateInstance(type.FullName) as II2C;
                                if (obj != null)
                                {
                                    obj.DeviceType = dev;
                                    obj.I2CDeviceAddress = Enums.GetDefaultI2CSlaveAddress(dev);
                                    obj.DeviceString = Enums.DeviceTypeToString(dev);
                                    // Each Add uses a new SingletonType, so the dictionary never
                                    // rejects it as a duplicate. The TryGet scan returns the first
                                    // matching entry.
                                    singletonII2C.Add(new SingletonType(usb, Enums.DeviceTypeToString(dev)), obj);
                                    lastSingletonII2C = obj;
                                    // The nested GetII2C call goes through TryGetII2C, which calls
                                    // ControllerConnect on this object and assigns it to
                                    // lastSingletonII2C again.
                                    GetIPeeker(dev);
                                    return lastSingletonII2C;
                                }
                            }
                        }
                    }
                    catch (TargetInvocationException exception)
                    {
                        Exception inner = exception.InnerException;

                        throw new Exception(inner.Message);
                    }
                }
            }
            return null;
        }

		public static II2C GetII2C(Enums.USBType usb, byte i2Caddr, string deviceString)
		{
			if (TryGetII2C(usb, deviceString, i2Caddr, out lastSingletonII2C))
			{
				return lastSingletonII2C; // return if we found one of the same type
			}
			else
			{
				Assembly assembly = LoadAndStart("II2C", usb);
				if (assembly != null)
				{
					try
					{
						// Walk through each type in the assembly
						foreach (Type type in assembly.GetTypes())
						{
							// Only look at types implementing II2C
							if (type.GetInterface("II2C") != null)
							{
								II2C obj = assembly.CreateInstance(type.FullName) as II2C;
								if (obj != null)
								{
									// The device type starts as unknown so that it stays defined
									// if the string cannot be parsed below.
									obj.DeviceType = Enums.DeviceType.TUSB_Unknown;
									obj.I2CDeviceAddress = i2Caddr;
									obj.DeviceString = deviceString;
									try
									{
										// Device strings that DeviceTypeFromString rejects leave
										// the device type as TUSB_Unknown instead of failing
										// creation.
										obj.DeviceType = Enums.DeviceTypeFromString(deviceString);
									}
									catch (Exception)
									{
										obj.DeviceType = Enums.DeviceType.TUSB_Unknown;
									}

									singletonII2C.Add(new SingletonType(usb, deviceString), obj);
									lastSingletonII2C = obj;
									GetIPeeker(usb, i2Caddr, deviceString);
									return lastSingletonII2C;
								}
							}
						}
					}
					catch (TargetInvocationException exception)
					{
						Exception inner = exception.InnerException;

						throw new Exception(inner.Message);
					}
				}
			}
			return null;
		}

		#endregion

		#region IPeaker
		/// <summary>
		/// Returns the last singleton instance of IPeeker.
		/// </summary>
		public static IPeeker GetIPeeker()
        {
            return lastSingletonIPeeker;
        }

        public static IPeeker GetIPeeker(Enums.DeviceType dev)
        {
            Enums.USBType usb = Enums.GetUSBType(dev);

            if (TryGetIPeeker(usb, Enums.DeviceTypeToString(dev), out lastSingletonIPeeker))
            {
                return lastSingletonIPeeker; // return if we found one of the same type
            }
            else
            {
                Assembly assembly = LoadAndStart("IPeeker", usb);
                if (assembly != null)
                {
                    try
                    {
                        // Walk through each type in the assembly
                        foreach (Type type in assembly.GetTypes())
                        {
                            // Only look at types implementing IPeeker
                            if (type.GetInterface("IPeeker") != null)
                            {
                                IPeeker obj = assembly.CreateInstance(type.FullName) as IPeeker;
                                if (obj != null)
                                {
                                    obj.DeviceType = dev;
                                    // The II2C for the same device is taken from the cache or
                                    // created here, so the peeker and bus object are shared per
                                    // device.
                                    obj.I2C = GetII2C(dev);
                                    if (TryGetIPeeker(usb, Enums.DeviceTypeToString(dev), out lastSingletonIPeeker))
                                    {
                                        return lastSingletonIPeeker;
                                    }
                                    singletonIPeeker.Add(new SingletonType(usb, Enums.DeviceTypeToString(dev)), obj);
                                    lastSingletonIPeeker = obj;
                                    return lastSingletonIPeeker;
                                }
                            }
                        }
                    }
                    catch (TargetInvocationException exception)
                    {
                        Exception inner = exception.InnerException;

                        throw new Exception(inner.Message);
                    }
                }
            }
            return null;
        }
		public static IPeeker GetIPeeker(Enums.USBType usb, byte i2Caddr, string deviceString)
		{
			// This lookup also requires a matching I2C address on the peeker's bus object.
			if (TryGetIPeeker(usb, deviceString, i2Caddr, out lastSingletonIPeeker))
			{
				return lastSingletonIPeeker; // return if we found one of the same type
			}
			else
			{
				Assembly assembly = LoadAndStart("IPeeker", usb);
				if (assembly != null)
				{
					try
					{
						// Walk through each type in the assembly
						foreach (Type type in assembly.GetTypes())
						{
							// Only look at types implementing IPeeker
							if (type.GetInterface("IPeeker") != null)
							{
								IPeeker obj = assembly.CreateInstance(type.FullName) as IPeeker;
								if (obj != null)
								{
									// This call caches and returns the II2C for this address
									// before the peeker is cached. Its own nested GetIPeeker call
									// can add a peeker entry first.
									obj.I2C = GetII2C(usb, i2Caddr, deviceString);
									if (TryGetIPeeker(usb, deviceString, i2Caddr, out lastSingletonIPeeker))
									{
										return lastSingletonIPeeker;
									}
									try
									{
										obj.DeviceType = Enums.DeviceTypeFromString(deviceString);
									}
									catch (Exception)
									{
										obj.I2C.DeviceType = Enums.DeviceType.TUSB_Unknown;
									}
									singletonIPeeker.Add(new SingletonType(usb, deviceString), obj);
									lastSingletonIPeeker = obj;
									return lastSingletonIPeeker;
								}
							}
						}
					}
					catch (TargetInvocationException exception)
					{
						Exception inner = exception.InnerException;

						throw new Exception(inner.Message);
					}
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Get I2C command file
		/// </summary>
		public static II2CCommandFile GetI2CCommandFile()
        {
            // The product chosen at build time decides which command-file handler DLL is loaded
            // from the configuration directory.
            string filePathName = Path.Combine(configDir, 
				Utilities.BuildConfig.Product == Utilities.BuildConfig.ProductType.Shadowbrook? 
				"TASI2CCommandFile.dll" : "AICI2CCommandFile.dll");

			Assembly dynamicAssembly = Assembly.LoadFrom(filePathName);
            try
            {
                // Walk through each type in the new assembly
                foreach (Type type in dynamicAssembly.GetTypes())
                {
                    // Only look at types implementing II2CCommandFile
                    if (type.GetInterface("II2CCommandFile") != null)
                    {
                        // Unlike the other getters, a command-file handler is created fresh on
                        // every call and never cached.
                        II2CCommandFile obj = dynamicAssembly.CreateInstance(type.FullName) as II2CCommandFile;
                        return obj;
                    }
                }
            }
            catch (TargetInvocationException exception)
            {
                Exception inner = exception.InnerException;

                throw new Exception(inner.Message);
            }
            return null;
        }
    }

    /// <summary>
    /// Key for identifying singleton instances in the dictionaries of singleton
    /// interfaces: the USB type together with the device string.
    /// </summary>
    public class SingletonType
    {
        /// <summary>
        /// The parameterless constructor leaves Usb at its default value and DeviceType null.
        /// </summary>
        public SingletonType() { }
        public SingletonType(Enums.USBType usb, string devicetype)
        {
            Usb = usb;
            DeviceType = devicetype;
        }
        public Enums.USBType Usb { get; set; }
        public string DeviceType { get; set; }
    };
}
