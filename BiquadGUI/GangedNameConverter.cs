/*
 * Converts a filter instance into the name shown for it in a binding. Scalar instances and
 * ungrouped biquads show their component name. Ganged biquads show the BiquadSelectionName
 * property if it is set, otherwise a merged form of ActiveGangList. The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CalteZa.Gde;

namespace ControlConsole
{
    public class GangedNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //base name to return
            if (!(value is BiquadInstance))
                return (value as ScalarInstance).ComponentName;

            BiquadInstance instance = (BiquadInstance)value;
            IPropertyAccess propAccess = instance.propAccess;

            if (IsBiquadGanged(instance.ComponentName, propAccess))
                return GetGangedName(propAccess, instance.ComponentName);
            else
                return instance.ComponentName;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion IValueConverter Members

        /// <summary>
        /// A missing IsGanged property counts as false; a present one must parse as a boolean.
        /// </summary>
        private bool IsBiquadGanged(string bqName, IPropertyAccess propAccess)
        {
            string isGanged = string.Empty;
            if (propAccess.TryGetPropertyValue(bqName, "IsGanged", out isGanged))
                return bool.Parse(isGanged);
            else
                return false;
        }

        private string GetGangedName(IPropertyAccess pAccess, string component)
        {
            string name;
            
            if (pAccess.TryGetPropertyValue(component, "BiquadSelectionName", out name))
            {
                return name;
            }

            /***TRY OUT BASIC STRING SUBTRACTION***/

            name = pAccess.GetPropertyValue(component, "ActiveGangList");
            // Only the first two '/'-separated names are merged: their shared leading characters
            // are kept once, then each remainder follows. For example, "EQ_L/EQ_R" becomes
            // "EQ_L/R".
            String[] listsToCombine = name.Split('/');

            int smallestArraySize;

            if (listsToCombine[0].Length < listsToCombine[1].Length)
            {
                smallestArraySize = listsToCombine[0].Length;
            }
            else
            {
                smallestArraySize = listsToCombine[1].Length;
            }

            String result = String.Empty;

            //DO NOT CHANGE TO FOR(int i = 0; ...)
            int j = 0;
            for (; j < smallestArraySize; j++)
            {
                if (listsToCombine[0][j] != listsToCombine[1][j])
                    break;
                result += listsToCombine[0][j];
            }

            // If one name is a prefix of the other, j equals its length and its remainder is
            // empty; for example, "EQ/EQ2" becomes "EQ/2".
            result += listsToCombine[0].Substring(j, listsToCombine[0].Length - j);
            result += "/" + listsToCombine[1].Substring(j, listsToCombine[1].Length - j);

            return result;
        }
    }
}
