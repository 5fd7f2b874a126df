/*
 * Plain mutable record of a target's settings: a device type that starts as Enums.DeviceType.None,
 * book and page bytes, adaptive flags and coefficient buffer selections for the ADC, the DAC and
 * two DAC coefficient sets, and ADC/DAC running flags. No property validates its value or depends
 * on another.
 */
using System;
using Common;

namespace CalteZa.Common
{
    public class TargetState
    {
        /// <summary>
        /// Starts at None, so a new instance reports no device until Device is set.
        /// </summary>
        private Enums.DeviceType device = Enums.DeviceType.None;

        public Enums.DeviceType Device
        {
            get { return device; }
            set { device = value; }
        }

        public System.Byte Book { get; set; }
        public System.Byte Page { get; set; }

        public bool AdcAdaptive { get; set; }
        public bool DacAdaptive { get; set; }
        public bool DacCoef1Adaptive { get; set; }
        public bool DacCoef2Adaptive { get; set; }


        public Enums.AICCoefBuffer AdcBufferSelection { get; set; }
        public Enums.AICCoefBuffer DacBufferSelection { get; set; }
        public Enums.AICCoefBuffer DacCoef1BufferSelection { get; set; }
        public Enums.AICCoefBuffer DacCoef2BufferSelection { get; set; }



        public bool AdcRunning { get; set; }
        public bool DacRunning { get; set; }

      
    }
}
