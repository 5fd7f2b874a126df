/*
 * Holds one filter's names, its instance object and whether it is plotted.
 */
namespace ControlConsole
{
    public class BiquadGraphInfo
    {
        public string ComponentName { get; set; }
        public string InstanceName { get; set; }
        public IInstance Filter { get; set; }
        public bool IsGraphed { get; set; }
    }
}
