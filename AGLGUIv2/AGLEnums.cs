using System;
using System.ComponentModel;
using System.Reflection;

namespace ControlConsole
{
    /// <summary>
    /// Holds the enums used by the AGL editor and a helper that reads their display text.
    /// </summary>
    public class AGLEnums
    {
        #region StringEnum

        /// <summary>
        /// Useful class for getting name of enum members assigned with 
        /// DescriptionAttribute
        /// </summary>
        public static class StringEnum
        {
            /// <summary>
            /// Method for retrieving string value of enum members with 
            /// DescriptionAttribute assigned to them
            /// </summary>
            /// <param name="value">string value of enum member</param>
            /// <returns></returns>
            public static string GetStringValue(Enum value)
            {
                // Stays null when the member has no DescriptionAttribute, so callers can receive
                // null.
                string output = null;
                Type type = value.GetType();

                // Looks the member up by its name; a value that matches no declared member gives
                // no field here.
                FieldInfo fi = type.GetField(value.ToString());
                DescriptionAttribute[] attrs = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
                if (attrs != null && attrs.Length > 0)
                    output = attrs[0].Description;

                return output;
            }
        }
        #endregion

        #region RegionType
        /// <summary>
        /// The Description text equals the member name for both members.
        /// </summary>
        public enum RegionType
        {
            [Description("Compression")]
            Compression,

            [Description("Expansion")]
            Expansion
        };
        #endregion
    }
}
