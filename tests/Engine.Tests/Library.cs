/*
 * Builds in-memory component libraries for the engine tests, in the form PropertyAccess takes:
 * named properties, components whose properties are keyed by name, a Framework component, and a
 * sorted dictionary keyed by instance id.
 */
using System.IO;
using CalteZa.Common;
using ControlConsole;
using NUnit.Framework;

namespace Engine.Tests
{
    /// <summary>
    /// Builds component libraries the way a setup file holds them.
    /// </summary>
    static class Library
    {
        /// <summary>
        /// This is the test assembly's own file, so a component that names it as its PfcDll or
        /// popup DLL loads the recording classes defined in these tests.
        /// </summary>
        public static string TestDll
        {
            get { return typeof(Library).Assembly.Location; }
        }

        public static string Dir
        {
            get { return TestContext.CurrentContext.TestDirectory; }
        }

        /// <summary>
        /// qSize 62 and qValue 31 are defaults; the fixed-point cases pass their own widths.
        /// </summary>
        public static CCProperty Prop(string name, CCProperty.PropType type, string value, int qSize = 62, int qValue = 31)
        {
            return new CCProperty { Name = name, Type = type, QSize = qSize, QValue = qValue, Value = value };
        }

        public static CCComponent Comp(string id, string name, string pfcDll, params CCProperty[] props)
        {
            CCComponent c = new CCComponent { InstanceId = id, ComponentName = name, PfcDll = pfcDll };
            foreach (CCProperty p in props)
            {
                // Properties are keyed by name, so a later property with the same name replaces an
                // earlier one.
                c.PropertyList[p.Name] = p;
            }
            return c;
        }

        /// <summary>
        /// These are the four Framework properties; deviceType is the value that the popup and
        /// setup tests vary.
        /// </summary>
        public static CCComponent Framework(string deviceType)
        {
            return Comp("Framework", "Framework", null,
                Prop("USBType", CCProperty.PropType.String, "TAS_TUSB3210"),
                Prop("DefaultI2C", CCProperty.PropType.Int, "84"),
                Prop("DeviceType", CCProperty.PropType.String, deviceType),
                Prop("SampleRate", CCProperty.PropType.String, "48kHz"));
        }

        public static SerializableSortedDictionary<string, CCComponent> Of(params CCComponent[] comps)
        {
            SerializableSortedDictionary<string, CCComponent> lib = new SerializableSortedDictionary<string, CCComponent>();
            foreach (CCComponent c in comps)
            {
                // Keyed by InstanceId, so a second component with the same id replaces the first.
                lib[c.InstanceId] = c;
            }
            return lib;
        }
    }
}
