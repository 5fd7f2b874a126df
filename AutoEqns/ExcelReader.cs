using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ExcelDataReader;

namespace AutoEq_ns
{
    // This class allows to (a) read column 0 and column 1 of given Excel sheet and (b) write them to a text file.
    public class ExcelReader : IDisposable
    {
        /// <summary>
        /// The first row is returned as data rather than as column names, so columns are read by
        /// index 0 and 1.
        /// </summary>
        private const string sheetName = "sheet1";

        private bool disposed;   // To detect redundant calls

        public ExcelReader()
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.disposed = true;
        }

        // This destructor will run only if the Dispose method 
        // does not get called.
        ~ExcelReader()
        {
            // Nothing is held between calls, so the finalizer has nothing to release.
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Returns a list of points, null if failed.
        /// </summary>
        public List<SpeakerCurvePoint> Read(string path)
        {
            if (!File.Exists(path))
                return null; // i.e. failed

            List<SpeakerCurvePoint> listPoints = null;
            IExcelDataReader reader = null;
            try
            {
                listPoints = new List<SpeakerCurvePoint>();

                // The sheet must be named sheet1. Otherwise OpenSheet throws and the call fails.
                reader = OpenSheet(path);
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
                    {
                        object o0 = reader.GetValue(0);
                        object o1 = reader.GetValue(1);
                        // Rows where either cell is not numeric are skipped, such as text header
                        // labels or blank rows.
                        if ((o0 is double || o0 is int) && (o1 is double || o1 is int))
                        {
                            listPoints.Add(new SpeakerCurvePoint(Convert.ToDouble(o0), Convert.ToDouble(o1))); // note, converts both int and double values
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure discards the points already collected, so callers get either the
                // full list or null.
                listPoints = null;
            }
            finally
            {
                // Closing the reader closes the file, so the same instance can run Read or
                // ReadAndWrite again.
                if (reader != null)
                    reader.Close();
            }
            return listPoints;
        }

        /// <summary>
        /// Reads data according to 'path' and then writes it into given file.
        /// Current output file format is that of Speaker Curve file (SpeakerCurveFile)
        /// </summary>
        public bool ReadAndWrite(string inputFile, string outputFile)
        {
            if (!File.Exists(inputFile))
                return false;

            IExcelDataReader reader = null;
            bool success = false;
            StreamWriter sw = null;
            try
            {
                reader = OpenSheet(inputFile);
                    
                // Create a file to write to.
                sw = new StreamWriter(outputFile);

                while (reader.Read())
                {
                    if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
                    {
                        object o0 = reader.GetValue(0);
                        object o1 = reader.GetValue(1);
                        if ((o0 is double || o0 is int) && (o1 is double || o1 is int))
                        {
                            // Write to to file.
                            SpeakerCurvePoint p = new SpeakerCurvePoint(Convert.ToDouble(o0), Convert.ToDouble(o1));
                            sw.WriteLine(p.ToString());
                        }
                    }
                }
                // This is reached only if every row was read. On an exception false is returned,
                // and lines already written stay in the output file.
                success = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                // Closing the writer flushes its buffered lines to the output file.
                if (sw != null)
                    sw.Close();
            }
            return success;
        }

        /// <summary>
        /// Opens the workbook and moves to the sheet named sheet1 (the name is matched ignoring
        /// case); throws if the workbook has no such sheet.
        /// </summary>
        private static IExcelDataReader OpenSheet(string path)
        {
            Stream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            IExcelDataReader reader;
            try
            {
                reader = ExcelReaderFactory.CreateReader(stream);
            }
            catch (Exception)
            {
                stream.Close();
                throw;
            }
            do
            {
                if (string.Equals(reader.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                    return reader;
            } while (reader.NextResult());
            reader.Close();
            throw new InvalidDataException("The workbook has no sheet named " + sheetName + ".");
        }
    }

}
