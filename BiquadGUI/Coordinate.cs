/*
 * Holds a point as both frequency and gain values and X and Y values.
 */
namespace ControlConsole
{
    public class Coordinate
    {
        public double Frequency { get; set; }

        public double Gain { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Compares only X and Y, so Frequency and Gain are ignored. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(Coordinate c)
        {
            if ((c.X == this.X) && (c.Y == this.Y))
            {
                return true;
            }

            return false;
        }
    }
}
