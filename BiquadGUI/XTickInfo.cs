/*
 * Describes one X-axis tick by its frequency, position and type, and orders ticks by ascending
 * frequency.
 */
namespace ControlConsole
{
    using System;

    public class XTickInfo : IComparable<XTickInfo>
    {
        public int Frequency { get; set; }

        public double LogFreq
        {
            get
            {
                // For example, 1000 gives 3. Zero gives negative infinity, and a negative
                // frequency gives NaN.
                return Math.Log10(Frequency);
            }
        }

        public double TickLocation { get; set; }

        public TickTypeEnum TickType { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(XTickInfo obj)
        {
            return this.Frequency.CompareTo(obj.Frequency);
        }
    }
}
