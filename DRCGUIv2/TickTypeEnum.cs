/*
 * Defines two tick kinds, major and minor, fixed at integer values 0 and 1.
 */
namespace ControlConsole {
    
    
    public enum TickTypeEnum {
        
        MajorTick = 0,
        
        MinorTick = 1,
    }
}
