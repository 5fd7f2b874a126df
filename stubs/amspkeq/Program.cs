// Stand-in for amspkeq.exe, the outside speaker-equalizer designer that AutoEqns (007 AutoEQ.RunApp)
// runs; the real program can't be had. It takes the command line AutoEQ builds:
//   amspkeq -cmd <sampling rate> "<speaker response file>" <csv|asr> "<dump file>" "<target file>" -noprompt
// reads registeraddress.cfg from its working folder (address=0x..,0x.. and output_format=TwentyBytes
// or FourBytes), designs one peaking biquad per address so the speaker response follows the target
// curve, and writes the dump file AutoEQ.ParseRawData reads: per biquad one line "<address> <20 hex
// bytes>" (B0 B1 B2 A1 A2, each a 32-bit word, most significant byte first), or with FourBytes five
// lines "<address> <4 hex bytes>". Words are x.23 fixed point (value * 2^23, two's complement,
// saturated to the 28-bit coefficient width of the board's DSP) of
// H(z) = (B0 + B1 z^-1 + B2 z^-2) / (1 + A1 z^-1 + A2 z^-2).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace AmpSpkEq
{
    public static class Program
    {
        const int GridPoints = 240;
        const double MaxGainDb = 12.0;

        public static int Main(string[] args)
        {
            try
            {
                if (args.Length < 6 || args[0] != "-cmd")
                {
                    Console.Error.WriteLine("usage: amspkeq -cmd <rate> <speaker file> <csv|asr> <dump file> <target file> [-noprompt]");
                    return 2;
                }
                int rate = int.Parse(args[1], CultureInfo.InvariantCulture);
                List<double[]> speaker = ReadSpeaker(args[2]);
                Target target = Target.Read(args[5]);
                Config config = Config.Read(Path.Combine(Environment.CurrentDirectory, "registeraddress.cfg"));
                List<double[]> filters = Design(speaker, target, rate, config.Addresses.Count);
                WriteDump(args[4], config, filters);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("amspkeq: " + e.Message);
                return 1;
            }
        }

        /// <summary>Reads "frequency, gain" points (csv; asr: any two numbers on a line), sorted by frequency.</summary>
        static List<double[]> ReadSpeaker(string path)
        {
            var points = new List<double[]>();
            foreach (string line in File.ReadAllLines(path))
            {
                double[] n = Numbers(line);
                if (n.Length >= 2 && n[0] > 0)
                    points.Add(new[] { n[0], n[1] });
            }
            if (points.Count < 2)
                throw new InvalidDataException("The speaker response has fewer than two points.");
            points.Sort((a, b) => a[0].CompareTo(b[0]));
            return points;
        }

        static double[] Numbers(string line)
        {
            var values = new List<double>();
            foreach (string s in line.Split(new[] { ',', ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    values.Add(d);
            }
            return values.ToArray();
        }

        /// <summary>Gain in dB of a sorted curve at f, linear in log frequency, flat beyond its ends.</summary>
        internal static double Interpolate(IList<double[]> curve, double f)
        {
            if (f <= curve[0][0]) return curve[0][1];
            if (f >= curve[curve.Count - 1][0]) return curve[curve.Count - 1][1];
            int i = 1;
            while (curve[i][0] < f) i++;
            double t = Math.Log(f / curve[i - 1][0]) / Math.Log(curve[i][0] / curve[i - 1][0]);
            return curve[i - 1][1] + t * (curve[i][1] - curve[i - 1][1]);
        }

        /// <summary>
        /// Greedy design: each biquad is a peaking filter at the frequency where the remaining error
        /// (target - speaker - filters so far, level-matched) is largest, with the Q that leaves the
        /// least squared error. The first biquads therefore correct the most.
        /// </summary>
        public static List<double[]> Design(List<double[]> speaker, Target target, int rate, int count)
        {
            double fLow = Math.Max(20.0, speaker[0][0]);
            double fHigh = Math.Min(Math.Min(20000.0, rate * 0.45), speaker[speaker.Count - 1][0]);
            if (fHigh <= fLow)
                throw new InvalidDataException("The speaker response does not cover the audio band.");
            double[] freq = new double[GridPoints];
            double[] error = new double[GridPoints];
            for (int i = 0; i < GridPoints; i++)
            {
                freq[i] = fLow * Math.Pow(fHigh / fLow, i / (double)(GridPoints - 1));
                error[i] = target.Gain(freq[i]) - Interpolate(speaker, freq[i]);
            }
            // An equalizer corrects the shape, not the level: the mean offset is removed.
            double mean = error.Average();
            for (int i = 0; i < GridPoints; i++)
                error[i] -= mean;

            double maxGain = target.Clamping > 0 ? Math.Min(target.Clamping, MaxGainDb) : MaxGainDb;
            var filters = new List<double[]>();
            for (int k = 0; k < count; k++)
            {
                int peak = 0;
                for (int i = 1; i < GridPoints; i++)
                    if (Math.Abs(error[i]) > Math.Abs(error[peak])) peak = i;
                double gain = Math.Max(-maxGain, Math.Min(maxGain, error[peak]));
                double[] best = Peaking(freq[peak], 1.0, 0.0, rate);
                double bestCost = Cost(error, null, freq, rate);
                if (Math.Abs(gain) >= 0.1)
                {
                    for (double q = 0.3; q <= 12.0; q *= 1.15)
                    {
                        double[] c = Peaking(freq[peak], q, gain, rate);
                        double cost = Cost(error, c, freq, rate);
                        if (cost < bestCost) { bestCost = cost; best = c; }
                    }
                }
                for (int i = 0; i < GridPoints; i++)
                    error[i] -= ResponseDb(best, freq[i], rate);
                filters.Add(best);
            }
            return filters;
        }

        static double Cost(double[] error, double[] c, double[] freq, int rate)
        {
            double sum = 0;
            for (int i = 0; i < error.Length; i++)
            {
                double e = error[i] - (c == null ? 0 : ResponseDb(c, freq[i], rate));
                sum += e * e;
            }
            return sum;
        }

        /// <summary>Peaking equalizer biquad {b0, b1, b2, a1, a2}, normalized so a0 = 1.</summary>
        public static double[] Peaking(double f0, double q, double gainDb, int rate)
        {
            double a = Math.Pow(10, gainDb / 40);
            double w0 = 2 * Math.PI * f0 / rate;
            double alpha = Math.Sin(w0) / (2 * q);
            double cos = Math.Cos(w0);
            double a0 = 1 + alpha / a;
            return new[] { (1 + alpha * a) / a0, -2 * cos / a0, (1 - alpha * a) / a0, -2 * cos / a0, (1 - alpha / a) / a0 };
        }

        /// <summary>Magnitude in dB of a biquad at frequency f.</summary>
        public static double ResponseDb(double[] c, double f, int rate)
        {
            double w = 2 * Math.PI * f / rate;
            double c1 = Math.Cos(w), s1 = Math.Sin(w), c2 = Math.Cos(2 * w), s2 = Math.Sin(2 * w);
            double nr = c[0] + c[1] * c1 + c[2] * c2, ni = -(c[1] * s1 + c[2] * s2);
            double dr = 1 + c[3] * c1 + c[4] * c2, di = -(c[3] * s1 + c[4] * s2);
            return 10 * Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
        }

        /// <summary>x.23 fixed point word, saturated to 28 bits.</summary>
        static uint ToWord(double value)
        {
            long v = (long)Math.Round(value * (1 << 23));
            v = Math.Max(-(1L << 27), Math.Min((1L << 27) - 1, v));
            return (uint)(int)v;
        }

        static void WriteDump(string path, Config config, List<double[]> filters)
        {
            var sb = new StringBuilder();
            for (int k = 0; k < filters.Count; k++)
            {
                string tag = config.Addresses[k];
                if (config.FourBytes)
                {
                    foreach (double c in filters[k])
                        sb.Append(tag).Append(Bytes(ToWord(c))).Append('\n');
                }
                else
                {
                    sb.Append(tag);
                    foreach (double c in filters[k])
                        sb.Append(Bytes(ToWord(c)));
                    sb.Append('\n');
                }
            }
            File.WriteAllText(path, sb.ToString());
        }

        static string Bytes(uint word)
        {
            return string.Format(" {0:X2} {1:X2} {2:X2} {3:X2}", word >> 24, (word >> 16) & 0xFF, (word >> 8) & 0xFF, word & 0xFF);
        }
    }

    /// <summary>The target curve file: its kind (-zerocurve, -usercurve, -savedcurve), the gain clamping value and seven "frequency, gain" points.</summary>
    public class Target
    {
        public List<double[]> Points = new List<double[]>();
        public int Clamping;

        public static Target Read(string path)
        {
            var target = new Target();
            string[] lines = File.ReadAllLines(path);
            bool zero = lines.Length == 0 || lines[0].Trim() == "-zerocurve";
            if (lines.Length > 1)
                int.TryParse(lines[1].Trim(), out target.Clamping);
            for (int i = 2; i < lines.Length && !zero; i++)
            {
                string[] parts = lines[i].Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                double f, g;
                if (parts.Length >= 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g) && f > 0)
                    target.Points.Add(new[] { f, g });
            }
            target.Points.Sort((a, b) => a[0].CompareTo(b[0]));
            return target;
        }

        public double Gain(double f)
        {
            return Points.Count == 0 ? 0 : Program.Interpolate(Points, f);
        }
    }

    /// <summary>registeraddress.cfg: "address=0x29,0x2A,..." and "output_format=TwentyBytes|FourBytes".</summary>
    public class Config
    {
        public List<string> Addresses = new List<string>();
        public bool FourBytes;

        public static Config Read(string path)
        {
            var config = new Config();
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                if (key == "address")
                    config.Addresses.AddRange(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()));
                else if (key == "output_format")
                    config.FourBytes = value == "FourBytes";
            }
            if (config.Addresses.Count == 0)
                throw new InvalidDataException("registeraddress.cfg names no address.");
            return config;
        }
    }
}
