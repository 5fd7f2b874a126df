using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalteZa.Common
{
    /// <summary>
    /// Thrown when a component file's .encrypt/.endencrypt sections are malformed.
    /// </summary>
    public class EncryptionSectionException : Exception
    {
        public EncryptionSectionException(string line, int lineNumber)
            : base(string.Format("Bad encryption section at line {0}: {1}", lineNumber, line))
        {
            Line = line;
            LineNumber = lineNumber;
        }

        public string Line { get; private set; }
        public int LineNumber { get; private set; }
    }

    /// <summary>
    /// Cycle counts of the miniDSP delay loop that OverlayGenerator inserts.
    /// </summary>
    public static class AssemblerOverlaySupport
    {
        /// <summary>
        /// Cycles the loop costs besides its count: acc_init and nop, then the two extra
        /// iterations (acc, jump) the jump counts in (n+2). A register pipeline phase adds a nop
        /// and a third extra iteration (n+3).
        /// </summary>
        public static int GetLoopCycles(Enums.DeviceType device)
        {
            return new MemorySupport().HasRegisterPipelinePhase(device) ? 9 : 6;
        }
    }

    /// <summary>
    /// Compares two rows by a property's value as the property's type compares it.
    /// </summary>
    public class PropertyComparer<T> : IComparer<T>
    {
        protected readonly PropertyDescriptor property;
        protected readonly ListSortDirection direction;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            this.property = property;
            this.direction = direction;
        }

        public int Compare(T x, T y)
        {
            int result = CompareValues(property.GetValue(x), property.GetValue(y));
            return direction == ListSortDirection.Ascending ? result : -result;
        }

        protected virtual int CompareValues(object x, object y)
        {
            return Comparer<object>.Default.Compare(x, y);
        }
    }

    /// <summary>
    /// Compares two rows by a property whose text is an integer (decimal or 0x hex).
    /// </summary>
    public class IntegerPropertyComparer<T> : PropertyComparer<T>
    {
        public IntegerPropertyComparer(PropertyDescriptor property, ListSortDirection direction)
            : base(property, direction)
        {
        }

        protected override int CompareValues(object x, object y)
        {
            return ToInteger(x).CompareTo(ToInteger(y));
        }

        private static long ToInteger(object value)
        {
            string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            long result;
            if (string.IsNullOrEmpty(text))
            {
                return long.MinValue;
            }
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return long.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out result) ? result : long.MinValue;
            }
            return long.TryParse(text, out result) ? result : long.MinValue;
        }
    }
}
