// Stand-in for FilterDataWrapper, the outside wrapper around the MATLAB speaker-tuning calculation
// that ScriptingCC.MatlabSmartAmp calls (the real library and its runtime can't be had). Only the
// members the console calls: the constructor with the MATLABINIT value and MatlabSmartAmp. It
// checks the inputs as the calculation reads them (numbers in the caller's culture, a sampling
// rate, a folder for the plots) and returns the error text, empty when every input is usable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class FilterDataWrapper
{
    private readonly int init;

    public FilterDataWrapper(int init)
    {
        this.init = init;
    }

    public string MatlabSmartAmp(string[] td_str, string[] td_alignment_str, string[] td_BassLift_str, string[] td_morphing_str,
        string[] spkrData_str, string[] spkrData_Xmax_str, string[] spkrData_ThermalLimit_str, string[] spkrData_Thermal_str,
        string sampling_rate, string version_number, string pngPath, string target, string culture)
    {
        CultureInfo ci = string.IsNullOrEmpty(culture) ? CultureInfo.InvariantCulture : new CultureInfo(culture);
        List<string> errors = new List<string>();
        CheckNumbers("td", td_str, ci, errors);
        CheckNumbers("td_alignment", td_alignment_str, ci, errors);
        CheckNumbers("td_BassLift", td_BassLift_str, ci, errors);
        CheckNumbers("td_morphing", td_morphing_str, ci, errors);
        CheckNumbers("spkrData", spkrData_str, ci, errors);
        CheckNumbers("spkrData_Xmax", spkrData_Xmax_str, ci, errors);
        CheckNumbers("spkrData_ThermalLimit", spkrData_ThermalLimit_str, ci, errors);
        CheckNumbers("spkrData_Thermal", spkrData_Thermal_str, ci, errors);
        double fs;
        if (!double.TryParse(sampling_rate, NumberStyles.Float, ci, out fs) || fs <= 0)
        {
            errors.Add(string.Format("sampling_rate: '{0}' is not a sampling rate", sampling_rate));
        }
        if (!string.IsNullOrEmpty(pngPath) && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(pngPath)) ?? pngPath))
        {
            errors.Add(string.Format("pngPath: folder of '{0}' does not exist", pngPath));
        }
        return string.Join("\n", errors);
    }

    private static void CheckNumbers(string name, string[] values, CultureInfo ci, List<string> errors)
    {
        for (int i = 0; i < values.Length; i++)
        {
            double d;
            if (!double.TryParse(values[i], NumberStyles.Float, ci, out d))
            {
                errors.Add(string.Format("{0}[{1}]: '{2}' is not a number", name, i, values[i]));
            }
        }
    }
}
