namespace ControlConsole
{
    /// <summary>
    /// Used for output windows kind
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// Informational
        /// </summary>
        Info,

        /// <summary>
        /// Warning type
        /// </summary>
        Warn,

        /// <summary>
        /// Error type
        /// </summary>
        Error
    }
} 
