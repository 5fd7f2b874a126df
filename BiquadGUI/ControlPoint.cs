/*
 * Pairs a point position with an integer index.
 */
namespace ControlConsole
{
    using System;
    using System.Windows;

    public class ControlPoint
    {
        public Point Center { get; set; }

        public int Index { get; set; }
    }
}
