/*
 * Holds a component's band and control counts, using -1 as a not-yet-set marker, so each getter
 * throws until its value is assigned. SingleControl is true for a single band without needing the
 * control count.
 */
using System;

namespace DRCGUI
{
    public class DRCComponentInfo
    {
        private int numberOfBands;
        private int numberOfControls;

        public DRCComponentInfo()
        {
            // Both counts start unset, so reading either one before it is assigned throws.
            NumberOfBands = -1;
            NumberOfControls = -1;
        }
        public int NumberOfBands
        {
            get
            {
                if (numberOfBands == -1) throw new Exception("Number of Bands has not been initialized.");
                return numberOfBands;
            }
            set { numberOfBands = value; }
        }
        public bool SingleBand
        {
            get
            {
                if (numberOfBands == -1) throw new Exception("Number of Bands has not been initialized.");
                return (numberOfBands == 1);
            }
        }
        public bool SingleControl
        {
            get
            {
                // Short-circuits, so a single band answers true even while the control count is
                // unset.
                if (SingleBand) return true;
                if (numberOfControls == -1) throw new Exception("Number of Controls has not been initialized.");
                return (numberOfControls == 1);
            }
        }
        public int NumberOfControls
        {
            get
            {
                if (numberOfControls == -1) throw new Exception("Number of Controls has not been initialized.");
                return numberOfControls;
            }
            set { numberOfControls = value; }
        }
    }
}
