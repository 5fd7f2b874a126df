using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace AutoEq_ns
{
    // This class allows to (a) read column 0 and column 1 of given Excel sheet and (b) write them to a text file.
    public class ExcelReader : IDisposable
    {
        private const string dbProvider = "Microsoft.Jet.OLEDB.4.0";
        /// <summary>
        /// With HDR=NO the first row is returned as data rather than as column names, so columns
        /// are read by index 0 and 1.
        /// </summary>
        private const string connStringExtendedProperties = "Excel 8.0;HDR=NO;";

        private System.Data.OleDb.OleDbConnection conn;
        private System.Data.OleDb.OleDbCommand cmd;

        private bool disposed;   // To detect redundant calls

        public ExcelReader()
        {
            conn = new System.Data.OleDb.OleDbConnection();
            cmd = conn.CreateCommand();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    cmd.Dispose();
                }
            }
            this.disposed = true;
        }

        // This destructor will run only if the Dispose method 
        // does not get called.
        ~ExcelReader()
        {
            // Only managed objects are held, so the finalizer has nothing to release.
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
            OleDbDataReader reader = null;
            try
            {
                listPoints = new List<SpeakerCurvePoint>();

                conn.ConnectionString = "provider=" + dbProvider + "; data source='" + path + "'; Extended Properties='" + connStringExtendedProperties + "'";
                conn.Open();

                // The sheet must be named sheet1. Otherwise the query throws and the call fails.
                cmd.CommandText = "SELECT * FROM [sheet1$];";
                reader = cmd.ExecuteReader();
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
                if (reader != null)
                    reader.Close();
                // The connection is only closed, not disposed, so the same instance can run Read
                // or ReadAndWrite again. The connection string can be changed only while the
                // connection is closed.
                if (conn != null)
                    conn.Close();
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

            OleDbDataReader reader = null;
            bool success = false;
            StreamWriter sw = null;
            try
            {
                conn.ConnectionString = "provider=" + dbProvider + "; data source='" + inputFile + "'; Extended Properties='" + connStringExtendedProperties + "'";
                conn.Open();

                cmd.CommandText = "SELECT * FROM [sheet1$];";
                reader = cmd.ExecuteReader();
                    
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
                if (conn != null)
                    conn.Close();
            }
            return success;
        }
    }

}
