/*
 * Loads a measured speaker frequency response from a comma-separated file and writes it,
 * optionally shifted, to a communication file. Reading or assigning points recomputes a reference
 * gain near 1 kHz, cached in normalize1KHzValue and hasNormailzeValue, which WriteToCommFile
 * subtracts from every gain when normalization is requested. File errors are not thrown to the
 * caller; they show an error box over the parent form and the method returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using ExcelDataReader;

namespace AutoEq_ns
{
    public class SpeakerResponse : ExcelReader
    {
        #region Variables declaration
        /// <summary>
        /// Largest distance in hertz from 1000 Hz at which the nearest point is still accepted as
        /// the reference.
        /// </summary>
        private const double closestNormalize1KHzValueRange = 5;    // 5 Hz as difference
        private readonly Form parent;
        private string commFile = "";
        private List<SpeakerCurvePoint> points;
        private double normalize1KHzValue;   // Default is zero
        private bool hasNormailzeValue;
        #endregion Variables declaration

        public SpeakerResponse(Form parent, string commFile)
        {
            this.parent = parent;
            this.commFile = commFile;
            points = new List<SpeakerCurvePoint>();
        }

        /// <summary>
        /// Assigning a new list recomputes the reference gain so the cached value matches the new
        /// points.
        /// </summary>
        public List<SpeakerCurvePoint> CurvePoints { get { return points; } set { points = value; CalculateNormalizeValue(); } }
        public string CommunicationFile { get { return commFile; } set { commFile = value; } }
        /// <summary>
        /// Uses the gain of an exact 1000 Hz point if one exists, otherwise the gain of the nearest
        /// point provided it lies within 5 Hz. For points at 998 Hz gain 2 and 1003 Hz gain 4, the
        /// 998 Hz point is nearest (2 Hz away) and 2 becomes the reference; if the nearest point is
        /// at 990 Hz, no reference is set and false is returned.
        /// </summary>
        public bool CalculateNormalizeValue()
        {
            hasNormailzeValue = false;
            normalize1KHzValue = 0;
            const double kHz = 1000.0;
            double temp = 0; double freqDiff = double.MaxValue;
            if (points != null && points.Count > 0)
            {
                // Seeds the search with the first point; a null or empty list leaves freqDiff at
                // MaxValue, so the fallback below cannot fire.
                temp = points[0].Gain; freqDiff = Math.Abs(points[0].Frequency - kHz);
                double difference;
                foreach (SpeakerCurvePoint p in points)
                {
                    if (p.Frequency == kHz)
                    {
                        normalize1KHzValue = p.Gain;
                        hasNormailzeValue = true;
                        break;
                    }
                    difference = Math.Abs(p.Frequency - kHz);
                    // Strict less-than keeps the earlier point when two points are equally close
                    // to 1000 Hz.
                    if (difference < freqDiff)
                    {
                        freqDiff = difference;
                        temp = p.Gain;
                    }
                }
            }
            if (!hasNormailzeValue && freqDiff <= closestNormalize1KHzValueRange)
            {
                normalize1KHzValue = temp;
                hasNormailzeValue = true;
            }
            return hasNormailzeValue;
        }
        /// <summary>
        /// Recomputes only when no reference is cached, and puts 0 in value when none can be found.
        /// </summary>
        public bool TryGetNormalizeValue(out double value)
        {
            if (hasNormailzeValue)
                value = normalize1KHzValue;
            else
                value = CalculateNormalizeValue() ? normalize1KHzValue : 0;
            return hasNormailzeValue;
        }
        public bool HasNormalizeValue { get { return hasNormailzeValue; } }
        /// <summary>
        /// Reads the comma-delimited speaker response from csv file
        /// </summary>
        /// <param name="path">The readable path of the speaker response file</param>
        /// <returns>True when the speaker response file was read successfully, false if not</returns>
        public bool ReadFromCsvFile(string path)
        {
            StreamReader reader = null;
            bool success = false;
            try
            {
                reader = new StreamReader(path);

                // The previous points are discarded before reading, so a failure partway leaves
                // only the lines read so far. Lines that do not yield two numbers, such as a
                // header, are skipped.
                points = new List<SpeakerCurvePoint>();
                string buff;
                while ((buff = reader.ReadLine()) != null)
                {
                    SpeakerCurvePoint point;
                    if (SpeakerCurvePoint.TryParse(buff, out point))
                        points.Add(point);
                }
                CalculateNormalizeValue();

                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to read speaker response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return success;
        }

        /// <summary>
        /// Writes the speaker response to the communication file.
        /// </summary>
        /// <param name="doNormalization">Do normalize 1 kHz gain value before writing. Somehow if this parameter is given the false value,
        /// CurvePoints data is not necessarily normalized afterwards. Please check if inputdata normalization is done by calling CalculateNormalizeValue method 
        /// first.</param>
        public bool WriteToCommFile(bool doNormalization)
        {
            if (points == null)
                return false;

            // Normalization is turned off when there is no reference gain, so the points are then
            // written unchanged.
            doNormalization = (!hasNormailzeValue ? false : doNormalization);

            StreamWriter writer = null;
            bool success = false;
            try
            {
                int numOfPoints = points.Count;
                writer = new StreamWriter(commFile);
                SpeakerCurvePoint point;
                for (int i = 0; i < numOfPoints; i++)
                {
                    if (doNormalization)
                        point = new SpeakerCurvePoint(points[i].Frequency, points[i].Gain - normalize1KHzValue);
                    else
                        point = points[i];

                    writer.WriteLine(point.ToString());
                }
                success = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to write speaker response data.", parent.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
