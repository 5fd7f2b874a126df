/*
 * Keeps the target curve as a fixed array of frequency and gain points, plus a mode telling
 * whether it is the zero curve, a user curve or a saved curve. SendCurveParams and
 * ReceiveCurveParams exchange a communication file laid out as the mode token, a gain clamping
 * line, then one "frequency, gain" line per filter. ReadFromCsvFile and WriteToCsvFile handle only
 * the point lines. Each file method reports errors with a message box over the parent form and
 * returns false instead of throwing.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace AutoEq_ns
{
    public class TargetResponse
    {
        /// <summary>
        /// Size of the curveParams array; the file loops run to AutoEQ.NumberOfFilters, which must
        /// not exceed this count, or indexing throws and the operation reports failure.
        /// </summary>
        public const int CurveParamsCount = 7;
        private readonly Form parent;
        private readonly string commFile = "";
        private AutoEQTargetInput targetInput;
        private TargetCurvePoint[] curveParams;
        /// <summary>
        /// Starts at 0 and changes only when ReceiveCurveParams reads it; SendCurveParams writes it
        /// back as the second line.
        /// </summary>
        private int gainClampingValue;

        public TargetResponse(Form parent, string commFile)
        {
            this.parent = parent;
            this.commFile = commFile;
            // Ensures curveParams exists before any read or write indexes into it.
            ResetCurveParams();
        }

        public AutoEQTargetInput TargetInput { get { return targetInput; } set { targetInput = value; } }
        public string CommunicationFile { get { return commFile; } }
        public TargetCurvePoint[] CurveParams { get { return curveParams; } }
        public void ResetCurveParams()
        {
            // Seven points from 80 Hz to 20 kHz, each with 0 gain, matching the zero-curve mode
            // set below.
            curveParams = new TargetCurvePoint[CurveParamsCount] {  
                                                new TargetCurvePoint(80, 0),
                                                new TargetCurvePoint(200, 0), 
                                                new TargetCurvePoint(512,0),
                                                new TargetCurvePoint(1280,0),
                                                new TargetCurvePoint(3200,0),
                                                new TargetCurvePoint(8000,0),
                                                new TargetCurvePoint(20000,0) 
                                        };
            targetInput = AutoEQTargetInput.ZeroCurve;
        }
        public bool SendCurveParams()
        {
            StreamWriter writer = null;
            bool success = false;
            try
            {
                writer = new StreamWriter(commFile);
                string inputStringValue = "";
                // A mode outside the three listed cases writes an empty first line.
                switch (targetInput)
                {
                    case AutoEQTargetInput.ZeroCurve: inputStringValue = AutoEQTargetInputString.ZeroCurve; break;
                    case AutoEQTargetInput.UserCurve: inputStringValue = AutoEQTargetInputString.UserCurve; break;
                    case AutoEQTargetInput.SavedCurve: inputStringValue = AutoEQTargetInputString.SavedCurve; break;
                }
                writer.WriteLine(inputStringValue);
                writer.WriteLine(gainClampingValue.ToString());
                for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
                {
                    writer.WriteLine(curveParams[i].ToString());
                }
                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to send target response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return success;
        }
        public bool ReceiveCurveParams()
        {
            StreamReader reader = null;
            bool success = false;
            try
            {
                reader = new StreamReader(commFile);
                string value = reader.ReadLine();
                if (value == null)
                    throw new Exception("File is empty.");

                // An unrecognized first line leaves targetInput unchanged rather than failing.
                if (value == AutoEQTargetInputString.ZeroCurve)
                    targetInput = AutoEQTargetInput.ZeroCurve;
                else if (value == AutoEQTargetInputString.UserCurve)
                    targetInput = AutoEQTargetInput.UserCurve;
                else if (value == AutoEQTargetInputString.SavedCurve)
                    targetInput = AutoEQTargetInput.SavedCurve;

                value = reader.ReadLine();
                // A missing line gives null, which Convert.ToInt32 turns into 0; non-numeric text
                // throws, and the whole receive reports failure.
                gainClampingValue = Convert.ToInt32(value);

                for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
                {
                    value = reader.ReadLine();
                    if (value == null)
                        throw new Exception("File is empty or does not have complete data.");
                    // Entries are replaced one by one, so with a short file the earlier points are
                    // already overwritten when the error is reported.
                    curveParams[i] = TargetCurvePoint.Parse(value);
                }
                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to receive target response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return success;
        }
        public bool ReadFromCsvFile(string path)
        {
            StreamReader reader = null;
            bool success = false;
            try
            {
                reader = new StreamReader(path);

                for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
                {
                    string value = reader.ReadLine();
                    if (value == null)
                        throw new Exception("File is empty or does not have complete data.");
                    curveParams[i] = TargetCurvePoint.Parse(value);
                }
                // The mode becomes UserCurve only after every point line was read; the gain
                // clamping value is left as it was.
                targetInput = AutoEQTargetInput.UserCurve;
                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to read target response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return success;
        }
        public bool WriteToCsvFile(string path)
        {
            StreamWriter writer = null;
            bool success = false;
            try
            {
                // Writes only the point lines, in the same form ReadFromCsvFile accepts,
                // overwriting any existing file.
                writer = new StreamWriter(path);
                for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
                {
                    writer.WriteLine(curveParams[i].ToString());
                }
                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to write target response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return success;
        }
   }
}
