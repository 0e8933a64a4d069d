using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Stubs.Instrument;
using VelreFen.QuickStep.Visa;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// Traces, VISA, S-parameters, manual timers and device parameters of a block hosted by the
    /// runtime stand-in.
    /// </summary>
    public class HostedInstrumentTests
    {
        /// <summary>
        /// Builds a trace from a comment line, a header, a unit line and two columns, then logs it.
        /// The expected file has the unit line first, then the header, then the comment, then one
        /// tab-separated row per point. The expected "1.3" for 1.26 shows the data column rounded
        /// to one decimal.
        /// </summary>
        [Fact]
        public void TraceIsAssembledAndWrittenToItsFile()
        {
            // A new folder name per run keeps trace files of earlier runs out of the assertion;
            // the whole folder is deleted after the runtime is disposed.
            string folder = Path.Combine(Path.GetTempPath(), "qs-traces-" + Guid.NewGuid().ToString("N"));
            using (var runtime = Hosted.Start("Trc1"))
            {
                // The file path asserted below is built under this folder, so this test's traces
                // are expected to land here.
                runtime.TraceFolder = folder;
                BlockDefinitionBase block = runtime.Block;
                int id = block.CreateTrace("Gain");
                block.AddTraceCommentLine(id, "Sweep at 20 C");
                block.SetTraceHeaderLine(id, "Frequency\tGain");
                block.SetTraceUnitLine(id, "Hz\tdB");
                block.AddTraceColumnFromVector(id, new List<string> { "1000", "2000" }, "Freq");
                block.AddTraceColumnFromDataVector(id, new List<double> { 0.5, 1.26 }, "Gain", "dB", 1);
                // With these arguments the file is expected in a run1 subfolder, named from the
                // trace name Gain and the block id Trc1.
                block.SendAsyncLogTrace(id, true, "run1");
                block.DeleteTrace(id);
                // Once deleted, the trace id is unknown. Assert.Throws requires exactly Exception
                // here, not a subclass of it.
                Assert.Throws<Exception>(() => block.SendAsyncLogTrace(id));

                string file = Path.Combine(folder, "run1", "Gain_Trc1_Trc1__0_0_0_0.trace");
                Assert.Equal(new[] { "Hz\tdB", "Frequency\tGain", "Sweep at 20 C", "1000\t0.5", "2000\t1.3" }, File.ReadAllLines(file));
                Assert.Contains("SendAsyncLogTrace Gain -> " + file, runtime.Lines);
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Also covers a binary read handing over the data bytes and a status reset clearing a
        /// failed status.
        /// </summary>
        [Fact]
        public void VisaRequestsReachTheInstrumentThroughTheRuntime()
        {
            using (var instrument = new InstrumentServer(0))
            using (var runtime = Hosted.Start("Visa1"))
            {
                BlockDefinitionBase block = runtime.Block;
                // The SOCKET suffix makes VisaOpenConn enable the termination character and set it
                // to LF (10). Text writes therefore get a newline appended, and reads end at one.
                string resource = "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET";
                int id = 0;
                string text = "";
                // The runtime numbers connections from 1 per runtime, so this first open is
                // expected to fill id with 1.
                Assert.True(block.VisaOpen(resource, ref id) >= 0);
                Assert.True(block.VisaWrite(id, "FREQ 1E9") >= 0);
                Assert.True(block.VisaQuery(id, "FREQ?", ref text) >= 0);
                // The answer keeps its trailing LF, because the runtime returns the read text
                // unchanged up to the count VISA reports.
                Assert.Equal("1E9\n", text);

                // The binary path of VisaWrite appends no termination character, so the LF is put
                // in by hand.
                byte[] binary = Encoding.ASCII.GetBytes("VOLT 5\n");
                IntPtr data = Marshal.AllocHGlobal(binary.Length);
                Marshal.Copy(binary, 0, data, binary.Length);
                Assert.True(block.VisaWriteBinary(id, data, binary.Length) >= 0);
                Marshal.FreeHGlobal(data);
                block.VisaWrite(id, "VOLT?");
                // VisaRead only reads; the VOLT? query was sent by the separate write just before
                // it.
                Assert.True(block.VisaRead(id, ref text) >= 0);
                Assert.Equal("5\n", text);

                block.VisaWrite(id, "*IDN?");
                int size = 0;
                // data still holds the pointer freed above; VisaReadBinary is expected to replace
                // it with a new buffer and set size to the answer's length, and the test frees
                // that buffer below.
                Assert.True(block.VisaReadBinary(id, ref size, ref data) >= 0);
                Assert.Equal("VelreFen,Instrument stand-in," + instrument.Port + ",1.0\n", Marshal.PtrToStringAnsi(data, size));
                Marshal.FreeHGlobal(data);

                // This write is expected to set the instrument's error, so the SYST:ERR? query
                // behind VisaSaveErrorQueue gets an answer not starting with "0". The runtime
                // keeps such an answer.
                block.VisaWrite(id, "SYST:ERR -222,Data out of range");
                Assert.True(block.VisaSaveErrorQueue(id) >= 0);
                // Saved errors come back joined by LF and cut to at most size - 1 characters, here
                // 255, well above the 22 characters of the one error.
                block.VisaGetSavedErrors(id, ref text, 256);
                Assert.Equal("-222,Data out of range", text);
                // VisaWriteAndWait writes INIT 1 with the I/O timeout set to 1000, then queries
                // *OPC?. Afterwards it restores the former timeout, so the later reads keep their
                // own.
                block.VisaWrite(id, "*OPC 1");
                Assert.True(block.VisaWriteAndWaitTillDone(id, "INIT 1", 1000, false) >= 0);
                // The runtime splits the *OPT? answer at commas and compares each trimmed entry
                // ignoring case, so K20 matches and K99 does not.
                block.VisaWrite(id, "*OPT B10,K20");
                Assert.True(block.VisaCheckOption(id, "K20"));
                Assert.False(block.VisaCheckOption(id, "K99"));
                block.VisaGetResource(id, ref text);
                Assert.Equal(resource, text);
                ulong timeout = 0;
                // Both attribute requests hand the attribute number straight to VISA; exactly 0
                // (VI_SUCCESS) is expected from each.
                Assert.Equal(0, block.VisaSetAttr(id, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, 200));
                Assert.Equal(0, block.VisaGetAttr(id, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, ref timeout));
                Assert.Equal(200UL, timeout);

                // Nothing is waiting: the read times out and the status stays failed until reset.
                Assert.Equal(VisaStatusConstants.VI_ERROR_TMO, block.VisaRead(id, ref text));
                // Track ORs every call's status into the connection's status. Once a negative
                // status such as the timeout is in, the sign bit stays set whatever is ORed in
                // later.
                Assert.True(block.VisaGetStatus(id) < 0);
                block.VisaResetStatus(id);
                // VisaResetStatus sets the kept status to 0, and tracking starts again from there.
                Assert.Equal(0, block.VisaGetStatus(id));
                // Closing also removes the connection from the runtime's table, so this id is
                // unknown afterwards.
                Assert.Equal(0, block.VisaClose(id));
                Assert.Contains("VisaCloseConn " + resource + ", status 0", runtime.Lines);
            }
        }

        /// <summary>
        /// Writes a two-port Touchstone file with frequencies in MHz and magnitude-angle pairs in
        /// degrees. Its two rows are at 100 and 200 MHz. In Touchstone's order each row holds S11,
        /// S21, S12 and S22.
        /// </summary>
        [Fact]
        public void SParametersAreReadFromTheTouchstoneFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "qs-" + Guid.NewGuid().ToString("N") + ".s2p");
            File.WriteAllLines(file, new[] { "! S11 S21 S12 S22", "# MHz S MA R 50", "100 0.1 0 0.5 -90 0.3 45 0.2 180", "200 0.1 0 0.7 90 0.3 45 0.2 180" });
            using (var runtime = Hosted.Start("Snp1"))
            {
                BlockDefinitionBase block = runtime.Block;
                int reader = block.SnpCreateReader();
                Assert.Equal(0, block.SnpReadFile(reader, file));
                Assert.Contains("SnpReadFile " + file + ": 2 ports, 2 points", runtime.Lines);
                // A missing file is expected to give -1 rather than throw, and the reader keeps
                // the file it already read.
                Assert.Equal(-1, block.SnpReadFile(reader, file + ".missing.s2p"));
                // Frequencies are passed in Hz. Ports 1, 2 are expected to read the second pair of
                // the 100 MHz row (0.5 at -90 degrees), and ports 2, 1 the third (0.3).
                Assert.Equal(0.5, block.SnpGetAbsValue(reader, file, 100e6, 1, 2), 9);
                // -90 degrees comes back as -π/2, so phases are in radians.
                Assert.Equal(-Math.PI / 2, block.SnpGetPhase(reader, file, 100e6, 1, 2), 9);
                Assert.Equal(0.3, block.SnpGetAbsValue(reader, file, 100e6, 2, 1), 9);
                // Halfway between -0.5j and 0.7j.
                double abs = 0, phase = 0;
                // 150 MHz lies midway between the rows. The expected 0.1 at π/2 is (-0.5j + 0.7j)
                // / 2 = 0.1j, so the complex values are interpolated. Averaging magnitude and
                // angle instead would give 0.6 at 0.
                block.SnpGetComplexValue(reader, file, 150e6, 1, 2, ref abs, ref phase);
                Assert.Equal(0.1, abs, 9);
                Assert.Equal(Math.PI / 2, phase, 9);
                block.SnpDeleteSnpReader(reader);
                // After deletion the reader id is unknown, and lookups throw.
                Assert.Throws<Exception>(() => block.SnpGetAbsValue(reader, file, 100e6, 1, 2));
            }
            File.Delete(file);
        }

        /// <summary>
        /// Sleeps 50 ms between start and stop. The lower bound needs the sleep to be counted, and
        /// 5000 leaves room for a slow machine.
        /// </summary>
        [Fact]
        public void ManualTimersAreStopwatchesInTheRuntime()
        {
            using (var runtime = Hosted.Start("Tmr1"))
            {
                BlockDefinitionBase block = runtime.Block;
                // Creating a timer is expected to return the id it was given.
                Assert.Equal(7, block.CreateTimerManual(7));
                block.StartTimerManual(7);
                Thread.Sleep(50);
                block.StopTimerManual(7);
                double ms = block.GetElapsedTimeMsManual(7);
                Assert.InRange(ms, 50, 5000);
                // The seconds value must equal the milliseconds divided by 1000 to 9 decimals.
                // This also shows that the timer no longer runs after stop.
                Assert.Equal(ms / 1000, block.GetElapsedTimeManual(7), 9);
                block.DeleteTimerManual(7);
                Assert.Throws<Exception>(() => block.GetElapsedTimeManual(7));
                Assert.Contains("CreateTimerManual 7", runtime.Lines);
            }
        }

        /// <summary>
        /// Parameters are keyed by control number and name, so Points on control 2 is separate from
        /// Points on control 1.
        /// </summary>
        [Fact]
        public void DeviceParametersAreKeptPerControlWithDirtyFlags()
        {
            using (var runtime = Hosted.Start("Dev1"))
            {
                BlockDefinitionBase block = runtime.Block;
                bool dirty = true;
                string name = "";
                block.SetDeviceParamDouble(1, "Freq", 1.5e9);
                block.SetDeviceParamInt(1, "Points", 201);
                block.SetDeviceParamBool(1, "On", true);
                block.SetDeviceParamByte(1, "Mode", 200);
                block.SetDeviceParamChar(1, "Offset", -3);
                block.SetDeviceParamCharPtr(1, "Name", "sweep");
                block.SetDeviceParamInt(2, "Points", 11);
                // A value just set reads back with its dirty flag false.
                Assert.Equal(1.5e9, block.GetDeviceParamDouble(1, "Freq", ref dirty));
                Assert.False(dirty);
                Assert.Equal(201, block.GetDeviceParamInt(1, "Points"));
                Assert.True(block.GetDeviceParamBool(1, "On"));
                Assert.Equal(200, block.GetDeviceParamByte(1, "Mode"));
                // -3 set through the char setter comes back negative, so that parameter is signed.
                Assert.Equal(-3, block.GetDeviceParamChar(1, "Offset"));
                block.GetDeviceParamCharPtr(1, "Name", ref name);
                Assert.Equal("sweep", name);

                // Only control 1 is marked dirty, as the clean Points on control 2 below shows.
                block.SetDirtyAllParameters(1);
                block.GetDeviceParamCharPtr(1, "Name", ref dirty, ref name);
                Assert.True(dirty);
                Assert.Equal("sweep", name);
                Assert.False(block.GetDeviceParamDirtyFlag(2, "Points"));
                // Clearing one flag leaves the other flags of the same control set.
                block.SetDeviceParamDirtyFlag(1, "Freq", false);
                Assert.False(block.GetDeviceParamDirtyFlag(1, "Freq"));
                Assert.True(block.GetDeviceParamDirtyFlag(1, "Points"));

                // An unknown control gives -999 with a false dirty flag. The printed line names
                // the AndDirty form of the request.
                Assert.Equal(-999, block.GetDeviceParamInt(3, "Points", ref dirty));
                Assert.False(dirty);
                Assert.Contains("GetDeviceParamIntAndDirty 3/Points: could not be found, -999", runtime.Lines);
            }
        }
    }
}
