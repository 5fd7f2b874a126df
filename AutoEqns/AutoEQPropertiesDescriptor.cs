/*
 * Carries the settings and loaded data of one equalization setup: filter count and addresses, raw
 * filter text, input file paths and format, a normalization flag, and the speaker and target
 * response objects.
 */
namespace AutoEq_ns
{
    public class AutoEQPropertiesDescriptor
    {
        public int NumberOfSelectedFilters = AutoEQ.NumberOfFilters;
        public string SpeakerResponseFile = "";
		public SpeakerResponseFileFormat SpeakerResponseFileFormat = SpeakerResponseFileFormat.CSV;
        public string TargetResponseFile = "";
        public string FiltersRawData = "";
        public string[] FiltersDefaultAddress;
        public string[] FiltersAddress;
        public bool NormalizeSpeakerResponse;
        public SpeakerResponse SpeakerResponseData;
        public TargetResponse TargetResponseData;
    }
}
