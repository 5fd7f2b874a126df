namespace CalteZa.Common
{
    /// <summary>
    /// Reads and writes DSP memory of a target through its II2C; implemented by the AICPeeker and
    /// TASPeeker plug-ins that ConfigFactory loads.
    /// </summary>
    public interface IPeeker
    {
        Enums.DeviceType DeviceType { get; set; }
        II2C I2C { get; set; }
        byte[] Data { get; }
        string Result { get; }
        bool DoSwap { get; set; }
        bool UseDoSwapFlag { get; }

        bool Peek(uint address, byte memorySelect);
        void Poke(bool autoWriteState, uint address, byte[] pokeData, byte memorySelect);
        void Swap();
        void SetState();
    }

    /// <summary>
    /// Runs an I2C command script; implemented by the AICI2CCommandFile and TASI2CCommandFile plug-ins.
    /// </summary>
    public interface II2CCommandFile
    {
        System.IO.TextReader CommandFile { get; set; }
        string Output { get; }
        void Execute();
    }

    /// <summary>
    /// One transfer on the bus, as II2C.LoggingChange reports it: the register address, the
    /// bytes and 'r', 'w' or 'S' (slave address set).
    /// </summary>
    public class LoggingChangeEventArgs : System.EventArgs
    {
        public LoggingChangeEventArgs(byte address, byte[] data, int length, char readWrite)
        {
            Address = address;
            Data = data;
            ReadWrite = readWrite;
        }

        public byte Address { get; private set; }
        public byte[] Data { get; private set; }
        public char ReadWrite { get; private set; }
    }
}
