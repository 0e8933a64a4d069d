/*
 * Runtime stand-in, S-parameter group: a reader holds the Touchstone (.sNp) files read through
 * it, by path; a value request reads the named file first if the reader has not read it yet.
 * Values are S(Port2, Port1) at the requested frequency, linearly interpolated between the
 * file's frequency points: abs value as magnitude, phase in radians within [-pi, pi].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using VelreFen.QuickStep.Common.Runtime;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime
    {
        private class Touchstone
        {
            public int Ports;
            public readonly List<double> Frequencies = new List<double>();
            // Per frequency point, S(row, column) at index (row - 1) * Ports + column - 1.
            public readonly List<Complex[]> Values = new List<Complex[]>();
        }

        private readonly Dictionary<int, Dictionary<string, Touchstone>> SnpReaders = new Dictionary<int, Dictionary<string, Touchstone>>();
        private int NextSnpReaderId;

        private Dictionary<string, Touchstone> SnpReader(int id)
        {
            if (!SnpReaders.TryGetValue(id, out Dictionary<string, Touchstone> reader))
            {
                throw new Exception("Snp reader " + id + " does not exist");
            }
            return reader;
        }

        /// <summary>
        /// Reads a Touchstone file: the port count from its .sNp extension, the frequency unit and
        /// the data format (MA, DB or RI) from its option line, comments after '!'. A two-port
        /// file lists S11 S21 S12 S22, others row by row.
        /// </summary>
        private static Touchstone ReadTouchstone(string path)
        {
            Match extension = Regex.Match(Path.GetExtension(path), @"^\.s(\d+)p$", RegexOptions.IgnoreCase);
            if (!extension.Success)
            {
                throw new FormatException(path + " is not named as a Touchstone .sNp file");
            }
            var file = new Touchstone { Ports = int.Parse(extension.Groups[1].Value) };
            double unit = 1e9;
            string format = "MA";
            var numbers = new List<double>();
            foreach (string line in File.ReadLines(path).Select(l => l.Split('!')[0].Trim()).Where(l => l.Length > 0))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (line.StartsWith("#"))
                {
                    foreach (string word in words.Select(w => w.ToUpperInvariant()))
                    {
                        unit = word == "HZ" ? 1 : word == "KHZ" ? 1e3 : word == "MHZ" ? 1e6 : word == "GHZ" ? 1e9 : unit;
                        format = word == "MA" || word == "DB" || word == "RI" ? word : format;
                    }
                    continue;
                }
                numbers.AddRange(words.Select(w => double.Parse(w, NumberStyles.Float, CultureInfo.InvariantCulture)));
            }
            int n = file.Ports;
            int perPoint = 1 + 2 * n * n;
            if (numbers.Count == 0 || numbers.Count % perPoint != 0)
            {
                throw new FormatException(path + " holds " + numbers.Count + " numbers, not whole points of " + perPoint);
            }
            for (int point = 0; point < numbers.Count; point += perPoint)
            {
                file.Frequencies.Add(numbers[point] * unit);
                var values = new Complex[n * n];
                for (int i = 0; i < n * n; i++)
                {
                    double a = numbers[point + 1 + 2 * i];
                    double b = numbers[point + 2 + 2 * i];
                    Complex value = format == "RI" ? new Complex(a, b)
                        : Complex.FromPolarCoordinates(format == "DB" ? Math.Pow(10, a / 20) : a, b * Math.PI / 180);
                    values[n == 2 ? (i % 2) * 2 + i / 2 : i] = value;
                }
                file.Values.Add(values);
            }
            return file;
        }

        /// <summary>
        /// Decodes reader id, path, frequency and ports of a value request and answers S(Port2, Port1).
        /// </summary>
        private Complex SnpValue(Request request, out string description)
        {
            Dictionary<string, Touchstone> reader = SnpReader(request.Int());
            string path = request.String();
            double frequency = request.Double();
            int port1 = request.Int();
            int port2 = request.Int();
            if (!reader.TryGetValue(path, out Touchstone file))
            {
                file = reader[path] = ReadTouchstone(path);
            }
            if (port1 < 1 || port2 < 1 || port1 > file.Ports || port2 > file.Ports)
            {
                throw new Exception("Ports " + port1 + " and " + port2 + " are not both in 1.." + file.Ports);
            }
            int above = file.Frequencies.FindIndex(f => f >= frequency);
            if (above < 0 || frequency < file.Frequencies[0])
            {
                throw new Exception(frequency + " Hz is outside " + file.Frequencies[0] + " to " + file.Frequencies.Last() + " Hz of " + path);
            }
            int index = (port2 - 1) * file.Ports + port1 - 1;
            Complex value = file.Values[above][index];
            if (file.Frequencies[above] > frequency)
            {
                double share = (frequency - file.Frequencies[above - 1]) / (file.Frequencies[above] - file.Frequencies[above - 1]);
                value = file.Values[above - 1][index] + share * (value - file.Values[above - 1][index]);
            }
            description = Path.GetFileName(path) + " S" + port2 + port1 + " at " + frequency + " Hz";
            return value;
        }

        private void RegisterSnp()
        {
            Handlers[RuntimeFunctionType.SnpCreateReader] = request =>
            {
                SnpReaders[++NextSnpReaderId] = new Dictionary<string, Touchstone>();
                Print("SnpCreateReader -> " + NextSnpReaderId);
                return new Packer().Int(NextSnpReaderId).ToArray();
            };
            Handlers[RuntimeFunctionType.SnpDeleteReader] = request =>
            {
                int id = request.Int();
                Print("SnpDeleteReader " + id + (SnpReaders.Remove(id) ? "" : ": no such reader"));
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.SnpReadFile] = request =>
            {
                // 0 when the file was read, -1 when it could not be.
                Dictionary<string, Touchstone> reader = SnpReader(request.Int());
                string path = request.String();
                try
                {
                    reader[path] = ReadTouchstone(path);
                    Print("SnpReadFile " + path + ": " + reader[path].Ports + " ports, " + reader[path].Frequencies.Count + " points");
                    return new Packer().Int(0).ToArray();
                }
                catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
                {
                    Print("SnpReadFile " + path + " failed: " + e.Message);
                    return new Packer().Int(-1).ToArray();
                }
            };
            Handlers[RuntimeFunctionType.SnpGetAbsValue] = request =>
            {
                double abs = SnpValue(request, out string description).Magnitude;
                Print("SnpGetAbsValue " + description + " -> " + abs);
                return new Packer().Double(abs).ToArray();
            };
            Handlers[RuntimeFunctionType.SnpGetPhase] = request =>
            {
                double phase = SnpValue(request, out string description).Phase;
                Print("SnpGetPhase " + description + " -> " + phase + " rad");
                return new Packer().Double(phase).ToArray();
            };
            Handlers[RuntimeFunctionType.SnpGetComplexValue] = request =>
            {
                Complex value = SnpValue(request, out string description);
                Print("SnpGetComplexValue " + description + " -> " + value.Magnitude + ", " + value.Phase + " rad");
                return new Packer().Double(value.Magnitude).Double(value.Phase).ToArray();
            };
        }
    }
}
