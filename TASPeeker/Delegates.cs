namespace CalteZa.Common
{
    /// <summary>
    /// Handlers a peeker raises when the adaptive mode of the ADC or DAC processor changes.
    /// </summary>
    public static class Delegates
    {
        public delegate void ADCAdaptiveModeChange(bool adaptive);
        public delegate void DACAdaptiveModeChange(bool adaptive);
    }
}
