extern alias AGL;
extern alias DRC;
using NUnit.Framework;

namespace Popups.Tests
{
    /// <summary>
    /// The rules the AGL and DRC grids validate through IDataErrorInfo (the XAML bindings ask the
    /// row objects with ValidatesOnDataErrors): ranges, number and empty checks, the DRC slope
    /// limits and the neighbour check a region hands to its DRC instance.
    /// </summary>
    public class ValidationTests
    {
        [TestCase("Threshold", "0.5", "Threshold dB: 0.5 not in range: -40 to 0.")]
        [TestCase("Threshold", "-41", "Threshold dB: -41 not in range: -40 to 0.")]
        [TestCase("Softening", "1000.5", "Softening milliseconds: 1000.5 not in range: 1 to 1000.")]
        [TestCase("Attack", "0.5", "Attack V/milliseconds: 0.5 not in range: 1 to 1000.")]
        [TestCase("Release", "slow", "Release is not a valid number.")]
        [TestCase("Release", "", "Value must be entered for Release.")]
        [TestCase("Softening", "1", null)]
        public void AglCell(string column, string text, string error)
        {
            var inst = new AGL::ControlConsole.Instance
            {
                ThresholdMin = -40, ThresholdMax = 0, SofteningMin = 1, SofteningMax = 1000,
                AttackMin = 1, AttackMax = 1000, ReleaseMin = 1, ReleaseMax = 1000,
                Softening = "10", Attack = "10", Release = "100"
            };
            switch (column)
            {
                case "Threshold": inst.Threshold = double.Parse(text); break;
                case "Softening": inst.Softening = text; break;
                case "Attack": inst.Attack = text; break;
                case "Release": inst.Release = text; break;
            }
            Assert.That(inst[column], Is.EqualTo(error));
        }

        [TestCase("Energy", "1000.5", "Instance0: Energy milliseconds: 1000.5 not in range: 0.1 to 1000.")]
        [TestCase("Attack", "x", "Instance0: Attack is not a valid number.")]
        [TestCase("Decay", "", "Instance0: Value must be entered in for Decay.")]
        [TestCase("Decay", "0.1", null)]
        public void DrcTimeConstant(string column, string text, string error)
        {
            var inst = new DRC::ControlConsole.Instance
            {
                InstanceName = "0", EnergyMin = 0.1, EnergyMax = 1000, AttackMin = 0.1, AttackMax = 1000,
                DecayMin = 0.1, DecayMax = 1000, Energy = "0.1", Attack = "0.1", Decay = "100"
            };
            switch (column)
            {
                case "Energy": inst.Energy = text; break;
                case "Attack": inst.Attack = text; break;
                case "Decay": inst.Decay = text; break;
            }
            Assert.That(inst[column], Is.EqualTo(error));
        }

        // A compression ratio is checked as its inverse slope, within -4 to just under 4; only a
        // slope in range goes on to the DRC instance's neighbour check, under the region's name.
        [TestCase("Compression", 0.25, "Ratio", "Region1: Slope = 4 It should be between -4 and 3.9")]
        [TestCase("Expansion", 4.0, "Ratio", "Region1: Slope = 4 It should be between -4 and 3.9")]
        [TestCase("Expansion", -4.0, "Ratio", "Region1: Ratio of region 1 checked")]
        [TestCase("Compression", 2.0, "Ratio", "Region1: Ratio of region 1 checked")]
        [TestCase("Compression", 0.25, "Offset", "Region1: Offset of region 1 checked")]
        public void DrcRegion(string type, double ratio, string column, string error)
        {
            var region = new DRC::ControlConsole.Region { RegionName = "Region1", Instance = 1, RType = type, Ratio = ratio };
            region.PropertyOffsetRatioChange += (sender, e) => string.Format("{0} of region {1} checked", e.PropertyName, e.Instance);
            Assert.That(region[column], Does.StartWith(error));
        }
    }
}
