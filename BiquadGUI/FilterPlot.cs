/*
 * Groups a named plot's frequency and Y-axis value arrays with a visibility flag and an IInstance
 * reference.
 */
namespace ControlConsole
{
    using System.Windows;

    public class FilterPlot
    {
        public string Name { get; set; }

        public int[] FrequencyValues { get; set; }

        public double[] YAxisValues { get; set; }

        public bool Visible { get; set; }

        public IInstance Instance { get; set; }
    }
}
