/*
 * Names two tick kinds, major and minor.
 */
namespace ControlConsole
{
    public enum TickTypeEnum
    {
        MajorTick,
        MinorTick
    }
}
