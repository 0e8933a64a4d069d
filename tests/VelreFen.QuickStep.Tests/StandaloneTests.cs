/*
 * Covers BlockDefinitionBase in Standalone execution mode, where output goes to the console and
 * ConsoleCapture collects it. MakeBlock builds a Demo block for each test. Most tests then call
 * LoadCustomerRuntime with a file path: it returns an EventPluginRuntime when that file holds such
 * a type, and a plain CustomerRuntimeBase otherwise. The tests check log filtering by block level,
 * result printing, timers, typed device parameters with dirty flags, and VISA access to an
 * InstrumentServer on a local TCP port and in emulation. They also check the exception thrown by
 * members the standalone block does not support.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Common.Runtime;
using VelreFen.QuickStep.Stubs.Instrument;
using VelreFen.QuickStep.Visa;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// Plug-in runtime found by LoadCustomerRuntime in this assembly: execution logs become events.
    /// </summary>
    public class EventPluginRuntime : CustomerRuntimeBase
    {
        /// <summary>
        /// Passes the block straight to the base class.
        /// </summary>
        public EventPluginRuntime(IBlockDefinitionBase blockDefBase) : base(blockDefBase)
        {
        }

        /// <summary>
        /// Execution logs are not printed here. They are raised as an EXECUTION event, which
        /// reaches handlers added with AddLoggingEventHandler.
        /// </summary>
        public override void SendLogExecution(string Text)
        {
            onRuntimeEvent(EventType.EXECUTION, Text);
        }
    }

    public class StandaloneTests
    {
        // A file without any plug-in type, so LoadCustomerRuntime falls back to CustomerRuntimeBase.
        private static readonly string NoPlugin = typeof(Assert).Assembly.Location;

        /// <summary>
        /// Builds a standalone Demo block whose name is the id followed by "Name". The log level
        /// defaults to LOG_LEVEL_INFO and emulation stays off unless the caller asks for it.
        /// </summary>
        internal static BlockDefinitionBase MakeBlock(string blockId, eLogLevel level = eLogLevel.LOG_LEVEL_INFO, bool emulation = false)
        {
            return new BlockDefinitionBase(new BlockInstanceDllInfo
            {
                BlockId = blockId,
                BlockName = blockId + "Name",
                BlockTypeName = "Demo",
                LogLevel = level,
                EmulationMode = emulation,
                BlockExecMode = BlockExecutionMode.Standalone
            });
        }

        [Fact]
        public void BlockCreatedStandaloneAnnouncesItsMode()
        {
            using (var console = new ConsoleCapture())
            {
                // The mode notice is printed by construction alone, before any runtime is loaded.
                MakeBlock("Blk1");
                Assert.Contains("Blk1 runs in Standalone Mode.", console.Text);
            }
        }

        [Fact]
        public void LogsPassTheBlockLevelWhichCanBeChanged()
        {
            using (var console = new ConsoleCapture())
            {
                // At block level HIGH, LvlError messages pass and LOG_LEVEL_INFO messages are held
                // back, while execution logs appear anyway.
                var block = MakeBlock("Log1", eLogLevel.HIGH);
                block.LoadCustomerRuntime(NoPlugin);
                block.SendLogConsole(eLogLevel.LvlError, "error shown");
                block.SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "info hidden");
                block.SendLogExecution("execution shown");
                // Once the level is lowered to LOG_LEVEL_INFO, info, RESULT and TRACE messages all
                // appear, each prefixed with "BlockID: Log1; ".
                block.SetBlockLogLevel(eLogLevel.LOG_LEVEL_INFO);
                block.SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "info shown");
                block.SendLogConsole(eLogLevel.RESULT, "result shown");
                block.SendLogConsole(eLogLevel.TRACE, "trace shown");
                Assert.Contains("BlockID: Log1; result shown", console.Text);
                Assert.Contains("BlockID: Log1; trace shown", console.Text);
                Assert.Contains("BlockID: Log1; error shown", console.Text);
                Assert.DoesNotContain("info hidden", console.Text);
                Assert.Contains("BlockID: Log1; execution shown", console.Text);
                Assert.Contains("BlockID: Log1; info shown", console.Text);
            }
        }

        [Fact]
        public void PluginRuntimeIsLoadedAndRaisesItsEventsElseTheBaseIsUsed()
        {
            var texts = new List<string>();
            var block = MakeBlock("Plug1");
            // The path given is this test assembly, so the EventPluginRuntime defined above is
            // found, created and returned.
            var plugin = (CustomerRuntimeBase)block.LoadCustomerRuntime(typeof(EventPluginRuntime).Assembly.Location);
            // The handler receives plain event args, which are cast to LogEventArgs to read the
            // logged text.
            plugin.AddLoggingEventHandler((sender, e) => texts.Add(((CustomerRuntimeBase.LogEventArgs)e).LogText));
            // The block forwards SendLogExecution to the loaded plug-in, whose override raises the
            // event, so texts gets exactly one entry.
            block.SendLogExecution("to the plug-in");
            Assert.Equal("EventPluginRuntime", plugin.GetType().Name);
            Assert.Equal(new[] { "to the plug-in" }, texts);

            using (var console = new ConsoleCapture())
            {
                // NoPlugin holds no such type, so a CustomerRuntimeBase itself is returned and a
                // notice naming the searched path is printed.
                var fallback = MakeBlock("Plug2").LoadCustomerRuntime(NoPlugin);
                Assert.Equal(typeof(CustomerRuntimeBase), fallback.GetType());
                Assert.Contains("No client´s implemented Runtime '" + NoPlugin + "' found.", console.Text);
            }
        }

        [Fact]
        public void ResultsArePrintedRoundedAndAsyncFormsAsTheRuntimeDoesThem()
        {
            using (var console = new ConsoleCapture())
            {
                var block = MakeBlock("Res1");
                block.LoadCustomerRuntime(NoPlugin);
                block.SendSyncLogResult(eResultFileType.RESULT, "Supply", "V", "3.3");
                // 2.5 at 0 digits prints as "2", so a midpoint rounds to the even neighbour.
                // Assertions use Contains, so the printed order does not matter.
                block.SendSyncLogResultDouble(eResultFileType.RESULT, "Gain", "dB", 0, 2.5);
                // Async double results are printed too: 1.2345 at 2 digits shows 1.23.
                block.SendAsyncLogResultDouble(eResultFileType.RESULT, "Gain", "dB", 2, 1.2345);
                block.SendSyncLogResultInt(eResultFileType.RESULT, "Count", "pcs", 7);
                // An empty unit leaves a trailing space after the value.
                block.SendSyncLogResultByte(eResultFileType.RESULT, "Flags", "", 255);
                // The async text result is not printed as a value; the base runtime prints only a
                // notice asking for an own implementation.
                block.SendAsyncLogResult(eResultFileType.RESULT, "Supply", "V", "3.3");
                Assert.Contains("BlockID: Res1; RESULT: 3.3 V", console.Text);
                Assert.Contains("RESULT: 2 dB", console.Text);
                Assert.Contains("RESULT: 1.23 dB", console.Text);
                Assert.Contains("RESULT: 7 pcs", console.Text);
                Assert.Contains("RESULT: 255 ", console.Text);
                Assert.Contains("Please write your own implementation forSendAsyncLogResult.", console.Text);
            }
        }

        [Fact]
        public void BlockAndPluginTimersMeasureUntilStopped()
        {
            var block = MakeBlock("Tim1");
            var runtime = block.LoadCustomerRuntime(NoPlugin);
            // Block timers and runtime timers are created separately. Each CreateTimer returns a
            // handle that the Start, Stop and Get calls take.
            int own = block.CreateTimer(), plugin = runtime.CreateTimer();
            block.StartTimer(own);
            runtime.StartTimer(plugin);
            // The 50 ms sleep sets the lower bound for both readings, and 5000 ms leaves room for
            // a slow machine.
            Thread.Sleep(50);
            block.StopTimer(own);
            runtime.StopTimer(plugin);
            double ownMs = block.GetElapsedTimeMs(own), pluginMs = runtime.GetElapsedTimeMs(plugin);
            // The extra sleep after stopping shows that a stopped timer keeps its value, since the
            // later read equals the earlier one.
            Thread.Sleep(20);
            Assert.InRange(ownMs, 50, 5000);
            Assert.InRange(pluginMs, 50, 5000);
            Assert.Equal(ownMs, block.GetElapsedTimeMs(own));
            // GetElapsedTime is in seconds, equal to the milliseconds divided by 1000 to 9 decimal
            // places.
            Assert.Equal(pluginMs / 1000, runtime.GetElapsedTime(plugin), 9);
        }

        [Fact]
        public void DeviceParametersAreStoredTypedWithDirtyFlagsPerControl()
        {
            using (var console = new ConsoleCapture())
            {
                var block = MakeBlock("Dev1");
                block.LoadCustomerRuntime(NoPlugin);
                string name = "";
                // Parameters are keyed by control number and name, and each type is read back by
                // its matching getter.
                block.SetDeviceParamDouble(1, "Freq", 1.5e9);
                block.SetDeviceParamInt(1, "Count", 3);
                block.SetDeviceParamByte(1, "Mask", 0xA5);
                block.SetDeviceParamBool(2, "On", true);
                block.SetDeviceParamCharPtr(2, "Name", "amp");
                // The text getter hands back its value through the ref argument.
                block.GetDeviceParamCharPtr(2, "Name", ref name);
                Assert.Equal(1.5e9, block.GetDeviceParamDouble(1, "Freq"));
                Assert.Equal(3, block.GetDeviceParamInt(1, "Count"));
                Assert.Equal(0xA5, block.GetDeviceParamByte(1, "Mask"));
                Assert.True(block.GetDeviceParamBool(2, "On"));
                Assert.Equal("amp", name);

                // For an unknown name, the double getter returns -999 and prints a notice, and the
                // bool getter returns false.
                Assert.Equal(-999, block.GetDeviceParamDouble(1, "Missing"));
                Assert.False(block.GetDeviceParamBool(1, "Missing"));
                Assert.Contains("Device Parameter Missing could not be found. '-999' was returned.", console.Text);

                // SetDirtyAllParameters marks only the parameters of control 1, so "On" under
                // control 2 stays clean.
                block.SetDirtyAllParameters(1);
                Assert.True(block.GetDeviceParamDirtyFlag(1, "Freq"));
                Assert.False(block.GetDeviceParamDirtyFlag(2, "On"));
                bool dirty = false;
                // The overload with ref dirty reports the flag, still returns the stored value,
                // and prints a notice.
                Assert.Equal(1.5e9, block.GetDeviceParamDouble(1, "Freq", ref dirty));
                Assert.True(dirty);
                Assert.Contains("Device Parameter Freq was dirty. Original Value was returned.", console.Text);
                // Storing a new value clears that parameter's dirty flag. The flag can also be set
                // directly for a single parameter.
                block.SetDeviceParamDouble(1, "Freq", 2e9);
                block.SetDeviceParamDirtyFlag(2, "On", true);
                Assert.False(block.GetDeviceParamDirtyFlag(1, "Freq"));
                Assert.True(block.GetDeviceParamDirtyFlag(2, "On"));
            }
        }

        [Fact]
        public void VisaReachesTheInstrumentAndEmulationAnswersWithTheCallersValues()
        {
            // Port 0 lets the system choose a free port, which is read back through Port.
            using (var server = new InstrumentServer(0))
            using (new ConsoleCapture())
            {
                var block = MakeBlock("Visa1");
                block.LoadCustomerRuntime(NoPlugin);
                int id = 0;
                string reply = "";
                ulong attr = 0;
                // A raw TCP socket resource. A successful open returns a non-negative status and a
                // session id other than 0.
                Assert.True(block.VisaOpen("TCPIP0::127.0.0.1::" + server.Port + "::SOCKET", ref id) >= 0);
                Assert.NotEqual(0, id);
                // The value written with HEADER comes back from the query with the instrument's
                // trailing newline, "42\n".
                block.VisaWrite(id, "HEADER 42");
                Assert.True(block.VisaQuery(id, "HEADER?", ref reply) >= 0);
                Assert.Equal("42\n", reply);
                // Without the termination character a read ends at the count.
                block.VisaSetAttr(id, (uint)VisaStatusConstants.VI_ATTR_TERMCHAR_EN, 0);
                // The termination character still reads as 10 after termination is disabled; only
                // its use was switched off.
                block.VisaGetAttr(id, (uint)VisaStatusConstants.VI_ATTR_TERMCHAR, ref attr);
                Assert.Equal(10ul, attr);
                block.VisaWrite(id, "*IDN?\n");
                // With termination off, the read stops at 8 characters of the identity answer.
                block.VisaRead(id, ref reply, 8);
                Assert.Equal("VelreFen", reply);
                // That cut-short read leaves a status other than 0, and VisaResetStatus sets it
                // back to 0.
                Assert.NotEqual(0, block.VisaGetStatus(id));
                block.VisaResetStatus(id);
                Assert.Equal(0, block.VisaGetStatus(id));
                Assert.True(block.VisaClose(id) >= 0);

                // In emulation no connection is used, even on the closed session. The query
                // returns 0 and the caller's emulated answer, and the getters return the default
                // value passed as their last argument.
                block.SetEmulationMode(true);
                Assert.Equal(0, block.VisaQuery(id, "*IDN?", ref reply, 1024, "emulated"));
                Assert.Equal("emulated", reply);
                block.VisaGetAttr(id, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, ref attr, 7);
                Assert.Equal(7ul, attr);
                Assert.Equal(5, block.VisaGetStatus(id, 5));
            }
        }

        [Fact]
        public void VisaOpenTakesTheCallersTimeoutAndReportsARefusedConnection()
        {
            using (var server = new InstrumentServer(0))
            using (new ConsoleCapture())
            {
                var block = MakeBlock("Visa2");
                block.LoadCustomerRuntime(NoPlugin);
                int id = 0;
                string reply = "";
                // The "/300" suffix gives the session a 300 ms timeout, so a 16-byte read with no
                // answer returns VI_ERROR_TMO within the measured range.
                block.VisaOpen("TCPIP0::127.0.0.1::" + server.Port + "::SOCKET/300", ref id);
                var watch = Stopwatch.StartNew();
                Assert.Equal(VisaStatusConstants.VI_ERROR_TMO, block.VisaRead(id, ref reply, 16));
                Assert.InRange(watch.ElapsedMilliseconds, 250, 1500);
                block.VisaClose(id);
                // Disposing the server closes its port, so opening it again is refused, and
                // VisaOpen throws instead of returning a status.
                server.Dispose();
                var e = Assert.Throws<Exception>(() => block.VisaOpen("TCPIP0::127.0.0.1::" + server.Port + "::SOCKET", ref id));
                Assert.StartsWith("The Given Session or Object Reference is invalid.", e.Message);
            }
        }

        [Fact]
        public void SettingsAnswerAndHostOnlyMembersThrowNamingTheMethod()
        {
            var block = MakeBlock("Set1");
            block.LoadCustomerRuntime(NoPlugin);
            // These settings are answered without a host. The force command keeps its set value,
            // the BIN folder is the assembly directory from Utility, and the SCPI debug level is
            // 0.
            block.SetForceCommand(true);
            Assert.True(block.GetForceCommand());
            Assert.Equal(Utility.GetAssemblyDirectory(), block.GetPath(eQuickStepPath.BIN_Folder));
            Assert.Equal(0, block.GetGlobalScpiDebugLevel());

            // Each entry maps a method name to a call. Each call must throw a message starting
            // with that name followed by the DLL-mode notice. Here SendAsyncLogResultInt throws,
            // while SendAsyncLogResultDouble printed a result in the results test.
            var calls = new Dictionary<string, Action>
            {
                ["SetGlobalScpiDebugLevel"] = () => block.SetGlobalScpiDebugLevel(eScpiDebugLevel.OFF),
                ["GetTestProcedureName"] = () => block.GetTestProcedureName(),
                ["CreateTrace"] = () => block.CreateTrace("T"),
                ["SendAsyncLogResultInt"] = () => block.SendAsyncLogResultInt(eResultFileType.RESULT, "C", "", 1),
            };
            foreach (var call in calls)
            {
                var e = Assert.Throws<Exception>(call.Value);
                Assert.StartsWith("The executed method " + call.Key + " is currently not supported in DLL mode", e.Message);
            }
        }
    }
}
