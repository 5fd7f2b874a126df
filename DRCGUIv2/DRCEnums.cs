/*
 * Maps an enum value to the text of its Description attribute; RegionType carries one for each of
 * its two members.
 */
using System;
using System.Xml.Serialization;
using CalteZa.Gde;
using System.Reflection;
using System.ComponentModel;

namespace ControlConsole
{
    public class DRCEnums
    {
        public enum RegionType
        {
            [DescriptionAttribute("Compression")]
            Compression,
            [DescriptionAttribute("Expansion")]
            Expansion
        }

        public static class StringEnum
        {
            /// <summary>
            /// Finds the field named after the value and returns the first Description on it, or
            /// null if there is none. For example, RegionType.Expansion gives "Expansion".
            /// </summary>
            public static string GetStringValue(Enum value)
            {
                string output = null;
                Type type = value.GetType();
                FieldInfo fi = type.GetField(value.ToString());
                DescriptionAttribute[] attrs = fi.GetCustomAttributes(typeof(DescriptionAttribute), false)
                                       as DescriptionAttribute[];
                if (attrs != null && attrs.Length > 0)
                    output = attrs[0].Description;
                return output;
            }
        }


    }
}
