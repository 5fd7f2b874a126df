using System;
using System.ComponentModel;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// Static methods for generic object/type utilties for .NET
    /// </summary>
    public sealed class SDS_TypeUtils
    {
        /// <summary>
        /// Given an enum value will return an associated string if the 
        /// Enum has a Description annotation for the value.  OTherwise 
        /// will call the Tostring method on the object and return that
        /// </summary>
        /// <param name="value"> Enum data type. Always cast to object</param>
        /// <returns> String associated to the Enum, or if no description
        /// tag was used to describe the value then the ToString method value
        /// is returned.</returns>
        public static string GetEnumDescription(object value)
        {
            // A null value returns the empty string.
            string enumName = String.Empty;
            if (value != null)
            {
                Type valueType = value.GetType();
                try
                {
                    //value may not be an int, use this to look up its type	
                    enumName = Enum.GetName(valueType, value);
                    FieldInfo fi = valueType.GetField(enumName);
                    object[] attrArray =
                        fi.GetCustomAttributes(
                                typeof(DescriptionAttribute), false);

                    DescriptionAttribute dnAttribute = null;
                    if (attrArray.Length > 0)
                    {
                        // Only the first Description attribute is used.
                        dnAttribute = (DescriptionAttribute)attrArray[0];
                    }
                    if (dnAttribute != null)
                    {
                        enumName = dnAttribute.Description;
                    }
                }
                catch (ArgumentNullException)
                {
                    enumName = String.Empty;
                }
                catch (ArgumentException)
                {
                    enumName = value.ToString();
                }
            }
            return enumName;
        }
    }
}
