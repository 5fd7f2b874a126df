/*
 * Holds a list of X-axis ticks and adds queries for major ticks and for a tick at a given integer
 * frequency.
 */
namespace ControlConsole
{
    using System.Collections.Generic;
    using System.Linq;

    public class XAxisTicks : List<XTickInfo>
    {
        public bool ContainsMajorTicks()
        {
            return this.Any(ti => ti.TickType == TickTypeEnum.MajorTick);
        }

        /// <summary>
        /// Builds a new list on every read, keeping major ticks in list order.
        /// </summary>
        public List<XTickInfo> MajorTicks
        {
            get
            {
                return (from ti in this
                        where ti.TickType == TickTypeEnum.MajorTick
                        select ti).ToList<XTickInfo>();
            }
        }

        /// <summary>
        /// This overload takes a frequency, unlike List's Contains, which takes a tick. It scans
        /// every entry without stopping early and returns true if any tick's Frequency matches. An
        /// empty list gives false.
        /// </summary>
        public bool Contains(int freq)
        {
            bool flag = false;
            foreach (XTickInfo xti in this)
            {
                if (xti.Frequency == freq)
                {
                    flag = true;
                }
            }

            return flag;
        }
    }
}
