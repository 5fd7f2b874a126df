/*
 * Describes one Y-axis tick by its gain and position.
 */
namespace ControlConsole
{
    using System;

    public class YTickInfo : IComparable<YTickInfo>
    {
        public double Gain { get; set; }

        public double TickLocation { get; set; }

        public int CompareTo(YTickInfo obj)
        {
            // The operands are swapped, so sorting puts larger gains first. For example, 6 comes
            // before -6.
            return obj.Gain.CompareTo(this.Gain);
        }
    }
}
