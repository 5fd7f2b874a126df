/*
 * Holds YTickInfo entries and adds no members beyond List<T>.
 */
namespace ControlConsole
{
    using System.Collections.Generic;

    public class YAxisTicks : List<YTickInfo>
    {
    }
}
