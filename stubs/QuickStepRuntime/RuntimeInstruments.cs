/*
 * Runtime stand-in, instrument groups: traces, timers and device parameters, registered here with
 * the VISA (RuntimeVisa.cs) and S-parameter (RuntimeSnp.cs) handlers. Traces are assembled per id
 * and written to a .trace file on SendAsyncLogTrace; timers are real stopwatches; device
 * parameters are kept per control id and parameter id with a dirty flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using VelreFen.QuickStep.Common.Runtime;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime
    {
        /// <summary>
        /// Folder the .trace files are written to; a trace's subfolder name is appended.
        /// </summary>
        public string TraceFolder { get; set; } = Path.Combine(Path.GetTempPath(), "QuickStepRuntime", "Traces");

        // The message being delivered to the block, for the port and step parts of trace file names.
        private string CurrentPortId = "";
        private MessageHeader CurrentHeader = new MessageHeader();

        partial void RegisterInstruments()
        {
            RegisterTraces();
            RegisterVisa();
            RegisterSnp();
            RegisterTimers(new Dictionary<int, Stopwatch>(), "Timer", RuntimeFunctionType.DeleteTimer, RuntimeFunctionType.StartTimer,
                RuntimeFunctionType.StopTimer, RuntimeFunctionType.GetElapsedTime, RuntimeFunctionType.GetElapsedTimeMs);
            RegisterTimers(new Dictionary<int, Stopwatch>(), "TimerManual", RuntimeFunctionType.DeleteTimerManual, RuntimeFunctionType.StartTimerManual,
                RuntimeFunctionType.StopTimerManual, RuntimeFunctionType.GetElapsedTimeManual, RuntimeFunctionType.GetElapsedTimeMsManual);
            RegisterDeviceParameters();
        }

        #region Traces

        private class Trace
        {
            public string Name;
            public string UnitLine;
            public string HeaderLine;
            public readonly List<string> Comments = new List<string>();
            public readonly List<TraceColumn> Columns = new List<TraceColumn>();
        }

        private class TraceColumn
        {
            public string Header;
            public string Unit;
            public string[] Values;
        }

        private readonly Dictionary<int, Trace> Traces = new Dictionary<int, Trace>();
        private int NextTraceId;

        private Trace GetTrace(int id)
        {
            if (!Traces.TryGetValue(id, out Trace trace))
            {
                throw new Exception("Trace " + id + " does not exist");
            }
            return trace;
        }

        private void RegisterTraces()
        {
            Handlers[RuntimeFunctionType.CreateTrace] = request =>
            {
                var trace = new Trace { Name = request.String() };
                Traces[++NextTraceId] = trace;
                Print("CreateTrace '" + trace.Name + "' -> " + NextTraceId);
                return new Packer().Int(NextTraceId).ToArray();
            };
            Handlers[RuntimeFunctionType.DeleteTrace] = request =>
            {
                int id = request.Int();
                Print("DeleteTrace " + id + (Traces.Remove(id) ? "" : ": no such trace"));
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.SetTraceUnit] = request =>
            {
                Trace trace = GetTrace(request.Int());
                trace.UnitLine = request.String();
                Print("SetTraceUnit " + trace.Name + ": " + trace.UnitLine);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.SetTraceHeader] = request =>
            {
                Trace trace = GetTrace(request.Int());
                trace.HeaderLine = request.String();
                Print("SetTraceHeader " + trace.Name + ": " + trace.HeaderLine);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.AddTraceComment] = request =>
            {
                Trace trace = GetTrace(request.Int());
                trace.Comments.Add(request.String());
                Print("AddTraceComment " + trace.Name + ": " + trace.Comments.Last());
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.AddTraceColumnFromString] = request =>
            {
                Trace trace = GetTrace(request.Int());
                string input = request.String();
                AddTraceColumn(trace, input, (char)request.Byte(), request.String(), "", -1);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.AddTraceColumnFromStringWithUnitDigits] = request =>
            {
                Trace trace = GetTrace(request.Int());
                string input = System.Text.Encoding.UTF8.GetString(request.Bytes(request.Int()));
                request.Skip(1);
                char separator = (char)request.Byte();
                string header = request.String();
                AddTraceColumn(trace, input, separator, header, request.String(), request.Int());
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.SendAsyncLogTrace] = request =>
            {
                string blockId = request.String();
                request.String(); // block function name
                Trace trace = GetTrace(request.Int());
                bool appendIterationId = request.Bool();
                string folder = Path.Combine(TraceFolder, request.String());
                // TraceName_BlockName_BlockID_PortID_StepID, then _RepNum_LayerLevel_SweepId when
                // the iteration id is appended: the block name is the one it was hosted under, port
                // and step (sequence id) those of the message being delivered, if any.
                string name = string.Join("_", trace.Name, BlockId, blockId, CurrentPortId, CurrentHeader.SeqId);
                if (appendIterationId)
                {
                    name += "_" + string.Join("_", CurrentHeader.RepNumber, CurrentHeader.Layer, CurrentHeader.SweepId);
                }
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, name + ".trace");
                File.WriteAllLines(file, TraceLines(trace));
                Print("SendAsyncLogTrace " + trace.Name + " -> " + file);
                return new byte[0];
            };
        }

        /// <summary>
        /// Splits the input at the separator (a trailing separator adds no value); with digits of
        /// 0 or more, numbers are written with that many decimals.
        /// </summary>
        private void AddTraceColumn(Trace trace, string input, char separator, string header, string unit, int digits)
        {
            string[] values = input.TrimEnd(separator).Split(separator);
            if (digits >= 0)
            {
                values = values.Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
                    ? d.ToString("F" + digits, CultureInfo.InvariantCulture) : v).ToArray();
            }
            trace.Columns.Add(new TraceColumn { Header = header, Unit = unit, Values = values });
            Print("AddTraceColumn " + trace.Name + ": '" + header + "' [" + unit + "] " + values.Length + " values");
        }

        /// <summary>
        /// The unit line, the header line (each set line, else the columns' units and headers),
        /// the comment lines, then one tab-separated row per value.
        /// </summary>
        private static IEnumerable<string> TraceLines(Trace trace)
        {
            var lines = new List<string>();
            string headers = string.Join("\t", trace.Columns.Select(c => c.Header));
            string units = string.Join("\t", trace.Columns.Select(c => c.Unit));
            if (trace.UnitLine != null || units.Trim().Length > 0)
            {
                lines.Add(trace.UnitLine ?? units);
            }
            lines.Add(trace.HeaderLine ?? headers);
            lines.AddRange(trace.Comments);
            int rows = trace.Columns.Count == 0 ? 0 : trace.Columns.Max(c => c.Values.Length);
            for (int row = 0; row < rows; row++)
            {
                lines.Add(string.Join("\t", trace.Columns.Select(c => row < c.Values.Length ? c.Values[row] : "")));
            }
            return lines;
        }

        #endregion

        #region Timers

        private int NextTimerId;

        /// <summary>
        /// Registers one timer family: CreateTimer numbers its timers, CreateTimerManual takes the
        /// block's id. Start restarts from zero, elapsed times are in seconds or milliseconds.
        /// </summary>
        private void RegisterTimers(Dictionary<int, Stopwatch> timers, string kind, RuntimeFunctionType delete, RuntimeFunctionType start,
            RuntimeFunctionType stop, RuntimeFunctionType elapsed, RuntimeFunctionType elapsedMs)
        {
            Func<int, Stopwatch> find = id =>
            {
                if (!timers.TryGetValue(id, out Stopwatch timer))
                {
                    throw new Exception(kind + " " + id + " does not exist");
                }
                return timer;
            };
            Handlers[kind == "Timer" ? RuntimeFunctionType.CreateTimer : RuntimeFunctionType.CreateTimerManual] = request =>
            {
                int id = kind == "Timer" ? ++NextTimerId : request.Int();
                timers[id] = new Stopwatch();
                Print("Create" + kind + " " + id);
                return new Packer().Int(id).ToArray();
            };
            Handlers[delete] = request =>
            {
                int id = request.Int();
                Print("Delete" + kind + " " + id + (timers.Remove(id) ? "" : ": no such timer"));
                return new byte[0];
            };
            Handlers[start] = request =>
            {
                int id = request.Int();
                find(id).Restart();
                Print("Start" + kind + " " + id);
                return new byte[0];
            };
            Handlers[stop] = request =>
            {
                int id = request.Int();
                find(id).Stop();
                Print("Stop" + kind + " " + id);
                return new byte[0];
            };
            Handlers[elapsed] = request =>
            {
                int id = request.Int();
                double seconds = find(id).Elapsed.TotalSeconds;
                Print("GetElapsedTime " + kind + " " + id + ": " + seconds + " s");
                return new Packer().Double(seconds).ToArray();
            };
            Handlers[elapsedMs] = request =>
            {
                int id = request.Int();
                double ms = find(id).Elapsed.TotalMilliseconds;
                Print("GetElapsedTimeMs " + kind + " " + id + ": " + ms + " ms");
                return new Packer().Double(ms).ToArray();
            };
        }

        #endregion

        #region Device parameters

        private class DeviceParameter
        {
            public object Value;
            public bool Dirty;
        }

        private readonly Dictionary<(int, string), DeviceParameter> DeviceParameters = new Dictionary<(int, string), DeviceParameter>();

        private void RegisterDeviceParameters()
        {
            // The not-found answers are those of the standalone runtime.
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamBool, RuntimeFunctionType.GetDeviceParamBoolAndDirty,
                RuntimeFunctionType.SetDeviceParamBool, false, r => r.Bool(), (p, v) => p.Bool(v));
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamByte, RuntimeFunctionType.GetDeviceParamByteAndDirty,
                RuntimeFunctionType.SetDeviceParamByte, (byte)0, r => r.Byte(), (p, v) => p.Byte(v));
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamChar, RuntimeFunctionType.GetDeviceParamCharAndDirty,
                RuntimeFunctionType.SetDeviceParamChar, (sbyte)0, r => (sbyte)r.Byte(), (p, v) => p.Byte((byte)v));
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamCharPtr, RuntimeFunctionType.GetDeviceParamCharPtrAndDirty,
                RuntimeFunctionType.SetDeviceParamCharPtr, "Default Value", r => { r.Long(); return r.String(); }, (p, v) => p.Text(v));
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamDouble, RuntimeFunctionType.GetDeviceParamDoubleAndDirty,
                RuntimeFunctionType.SetDeviceParamDouble, -999.0, r => r.Double(), (p, v) => p.Double(v));
            RegisterDeviceParameter(RuntimeFunctionType.GetDeviceParamInt, RuntimeFunctionType.GetDeviceParamIntAndDirty,
                RuntimeFunctionType.SetDeviceParamInt, -999, r => r.Int(), (p, v) => p.Int(v));

            Handlers[RuntimeFunctionType.SetDeviceParamDirtyFlag] = request =>
            {
                int control = request.Int();
                string id = request.String();
                bool dirty = request.Bool();
                bool found = DeviceParameters.TryGetValue((control, id), out DeviceParameter parameter);
                if (found)
                {
                    parameter.Dirty = dirty;
                }
                Print("SetDeviceParamDirtyFlag " + control + "/" + id + " = " + dirty + (found ? "" : ": could not be found"));
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.GetDeviceParamDirtyFlag] = request =>
            {
                int control = request.Int();
                string id = request.String();
                bool found = DeviceParameters.TryGetValue((control, id), out DeviceParameter parameter);
                Print("GetDeviceParamDirtyFlag " + control + "/" + id + (found ? " -> " + parameter.Dirty : ": could not be found"));
                return new Packer().Bool(found && parameter.Dirty).ToArray();
            };
            Handlers[RuntimeFunctionType.SetDirtyAllParameters] = request =>
            {
                int control = request.Int();
                var ofControl = DeviceParameters.Where(p => p.Key.Item1 == control).ToList();
                ofControl.ForEach(p => p.Value.Dirty = true);
                Print("SetDirtyAllParameters " + control + ": " + ofControl.Count + " parameters");
                return new byte[0];
            };
        }

        /// <summary>
        /// Set stores the value clean; get answers the value (and with AndDirty its dirty flag, a
        /// text followed by its terminator first), or the not-found value and a clean flag.
        /// </summary>
        private void RegisterDeviceParameter<T>(RuntimeFunctionType get, RuntimeFunctionType getAndDirty, RuntimeFunctionType set,
            T notFound, Func<Request, T> read, Func<Packer, T, Packer> write)
        {
            Func<Request, bool, byte[]> answer = (request, withDirty) =>
            {
                int control = request.Int();
                string id = request.String();
                bool found = DeviceParameters.TryGetValue((control, id), out DeviceParameter parameter);
                if (found && !(parameter.Value is T))
                {
                    throw new Exception("Device parameter " + control + "/" + id + " holds a " + parameter.Value.GetType().Name + ", not a " + typeof(T).Name);
                }
                T value = found ? (T)parameter.Value : notFound;
                bool dirty = found && parameter.Dirty;
                Print((withDirty ? getAndDirty : get) + " " + control + "/" + id + (found ? " -> " + value + (dirty ? " (dirty)" : "") : ": could not be found, " + value));
                Packer reply = write(new Packer(), value);
                if (withDirty)
                {
                    reply = (value is string ? reply.Byte(0) : reply).Bool(dirty);
                }
                return reply.ToArray();
            };
            Handlers[get] = request => answer(request, false);
            Handlers[getAndDirty] = request => answer(request, true);
            Handlers[set] = request =>
            {
                int control = request.Int();
                string id = request.String();
                T value = read(request);
                DeviceParameters[(control, id)] = new DeviceParameter { Value = value };
                Print(set + " " + control + "/" + id + " = " + value);
                return new byte[0];
            };
        }

        #endregion
    }
}
