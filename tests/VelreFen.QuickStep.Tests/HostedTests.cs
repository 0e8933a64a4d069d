/*
 * Exercises a Demo block started through Hosted.Start. That call returns a Runtime which records
 * each call it receives as a text line in Lines and exposes the hosted block through Block. Calls
 * go both ways. SendMessage, CheckBlock and Catch go from the runtime into the block, while logs,
 * results, path loss requests and settings go from the block back to the runtime, where the
 * recorded lines are asserted. Disposing the runtime stops the block, so checks on shutdown lines
 * must run after the using block ends. One test builds a block whose type cannot be found
 * anywhere.
 */
using System;
using System.Text;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Stubs.QuickStepRuntime;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// Jobs C1 to C3: a Demo block hosted by the runtime stand-in in communication-channel mode.
    /// </summary>
    public class HostedTests
    {
        [Fact]
        public void RuntimeCallsReachTheBlockAndStopEndsIt()
        {
            // The variable is declared outside the using so that Lines can still be read after
            // Dispose has stopped the block.
            Runtime runtime = Hosted.Start("Demo11");
            using (runtime)
            {
                // Each header field gets a different number, so the getters in the next assertion
                // can only match if each one reads its own field.
                var header = new Runtime.MessageHeader { RepNumber = 3, SeqId = 4, SeqNumber = 5, SweepId = 6, Layer = 1 };
                // SendMessage returns true, and the block answers by logging the port, message
                // name and payload at info level, which the runtime records as a LogConsole line.
                Assert.True(runtime.SendMessage("P1", "Measure", "hello", header, "caller"));
                Assert.Contains("LogConsole Demo11 LOG_LEVEL_INFO: Message 'Measure' on port P1: hello", runtime.Lines);
                Assert.Equal(new[] { 3, 4, 5, 6, 1 }, new[] { runtime.Block.GetRepetitionNumber(), runtime.Block.GetTestStepId(),
                    runtime.Block.GetTestStepNumber(), runtime.Block.GetSweepId(), runtime.Block.GetLayerLevel() });

                // The CheckBlock answer is read as a four-byte Int32 status (0 here) followed by
                // ASCII text padded with zero bytes, which TrimEnd strips.
                byte[] check = runtime.CheckBlock();
                Assert.Equal(0, BitConverter.ToInt32(check, 0));
                Assert.Equal("Demo11 ready", Encoding.ASCII.GetString(check, 4, check.Length - 4).TrimEnd('\0'));
                // For an unknown block id, the block's error comes back as an exception whose
                // message names the block and the phase in which it failed.
                var error = Assert.Throws<Exception>(() => runtime.CheckBlock("Nobody"));
                Assert.Equal("Exception in block 'Demo11' during CheckBlock: No Demo block with id 'Nobody'", error.Message);

                // Catch does not throw; it reports through a LvlError log line. For an unknown id,
                // that line carries the same wrapped message as the CheckBlock failure.
                runtime.Catch();
                Assert.Contains("LogConsole Demo11 LvlError: Catch", runtime.Lines);
                runtime.Catch("Nobody");
                Assert.Contains("LogConsole Demo11 LvlError: Exception in block 'Demo11' during Catch: No Demo block with id 'Nobody'", runtime.Lines);
            }
            // After Dispose, the last two recorded lines are the stop notice and then the 2-byte
            // answer to a NoMessage exchange, read in that order by GetRange(Count - 2, 2).
            Assert.Equal(new[] { "Stopped", "NoMessage answered with 2 bytes" }, runtime.Lines.GetRange(runtime.Lines.Count - 2, 2));
        }

        [Fact]
        public void MissingBlockTypeFailsTheConstructionAndItsFinalizerRunsQuietly()
        {
            // Construction throws when the type name is found in neither library, and the message
            // is matched word for word.
            var error = Assert.Throws<Exception>(() => new BlockDefinitionBase(new BlockInstanceDllInfo
            {
                BlockId = "Missing1",
                BlockTypeName = "Missing",
                BlockExecMode = BlockExecutionMode.CommunicationChannel
            }));
            Assert.Equal("Could not found block of type 'Missing' neither in user block library nor in block library", error.Message);
            // The half-built wrapper is finalized; a throwing finalizer would end the test process.
            GC.Collect();
            // WaitForPendingFinalizers blocks until the finalizer of the partly built object has
            // run, so a failure there would show up during this test.
            GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void LogsResultsAndPathLossGoToTheRuntime()
        {
            using (Runtime runtime = Hosted.Start("Demo12"))
            {
                var block = runtime.Block;
                block.SendLogConsole(eLogLevel.HIGH, "plain");
                block.SendLogConsole(eLogLevel.Debug, eLogColor.GREEN, "green");
                block.SendSyncLogConsole(eLogLevel.LOG_LEVEL_INFO, "sync");
                block.SendSyncLogConsole(eLogLevel.LvlError, eLogColor.RED, "sync red");
                block.SendLogExecution("executed");
                block.SendSyncLogResult(eResultFileType.RESULT, "Name", "", "dut");
                block.SendAsyncLogResult(eResultFileType.RESULT, "Mode", "", "fast");
                // Double results are printed with the given number of digits: 12.3456 at 2 digits
                // shows 12.35, and 0.26 at 1 digit shows 0.3.
                block.SendSyncLogResultDouble(eResultFileType.RESULT, "Gain", "dB", 2, 12.3456);
                block.SendAsyncLogResultDouble(eResultFileType.RESULT, "Loss", "dB", 1, 0.26);
                block.SendSyncLogResultInt(eResultFileType.RESULT, "Count", "", -7);
                block.SendAsyncLogResultInt(eResultFileType.RESULT, "Steps", "", 9);
                block.SendSyncLogResultByte(eResultFileType.RESULT, "Flag", "", 200);
                block.SendAsyncLogResultByte(eResultFileType.RESULT, "Bits", "", 3);
                // PathLosses is keyed by path name. A path with no entry, such as RF2, makes
                // SendSyncGetPathLoss throw.
                runtime.PathLosses["RF1"] = 1.75;
                // The frequency 1e9 is recorded as 1000000000 Hz, and the power as -10 dBm.
                Assert.Equal(1.75, block.SendSyncGetPathLoss("RF1", 1e9, -10));
                Assert.Equal("No path loss for path 'RF2'", Assert.Throws<Exception>(() => block.SendSyncGetPathLoss("RF2", 1e9, -10)).Message);

                // Results with an empty unit end in a trailing space, because the unit is written
                // after a separating space.
                Assert.Equal(new[]
                {
                    "LogConsole Demo12 HIGH: plain",
                    "LogConsole Demo12 Debug GREEN: green",
                    "SyncLogConsole Demo12 LOG_LEVEL_INFO: sync",
                    "SyncLogConsole Demo12 LvlError RED: sync red",
                    "LogExecution Demo12: executed",
                    "SyncLogResult Demo12 RESULT /Name = dut ",
                    "AsyncLogResult Demo12 RESULT /Mode = fast ",
                    "SyncLogResult Demo12 RESULT /Gain = 12.35 dB",
                    "AsyncLogResult Demo12 RESULT /Loss = 0.3 dB",
                    "SyncLogResult Demo12 RESULT /Count = -7 ",
                    "AsyncLogResult Demo12 RESULT /Steps = 9 ",
                    "SyncLogResult Demo12 RESULT /Flag = 200 ",
                    "AsyncLogResult Demo12 RESULT /Bits = 3 ",
                    "SyncGetPathLoss Demo12 RF1 at 1000000000 Hz, -10 dBm = 1.75 dB"
                }, runtime.Lines.GetRange(1, 14));
            }
        }

        [Fact]
        public void SettingsComeFromTheRuntimeAndKeepWhatTheBlockSet()
        {
            using (Runtime runtime = Hosted.Start("Demo13"))
            {
                var block = runtime.Block;
                // These values are set after the block has started, yet the block's getters return
                // them, so they are not taken once at start.
                runtime.TestProcedureName = "Procedure A";
                runtime.GlobalLogLevel = eLogLevel.Verbose;
                runtime.Paths[eQuickStepPath.BIN_Folder] = "/opt/qs/bin/";

                Assert.Equal("Demo", block.GetBlockTypeName());
                Assert.Equal("Procedure A", block.GetTestProcedureName());
                Assert.Equal(eLogLevel.Verbose, block.GetGlobalLogLevel());
                Assert.Equal("/opt/qs/bin/", block.GetPath(eQuickStepPath.BIN_Folder));

                // The cast passes the raw value 2 through eScpiDebugLevel, and the getter gives it
                // back as the number 2.
                block.SetGlobalScpiDebugLevel((eScpiDebugLevel)2);
                Assert.Equal(2, block.GetGlobalScpiDebugLevel());
                // Both level changes reach the runtime, each as its own SetBlockLogLevel line.
                block.SetBlockLogLevel(eLogLevel.Verbose);
                block.SetBlockLogLevel(eLogLevel.HIGH);
                Assert.Contains("SetBlockLogLevel Demo13 Verbose", runtime.Lines);
                Assert.Contains("SetBlockLogLevel Demo13 HIGH", runtime.Lines);
                // Force command and firmware version read back exactly what the block set.
                block.SetForceCommand(true);
                Assert.True(block.GetForceCommand());
                block.SetFirmwareVersion("2.1.0");
                Assert.Equal("2.1.0", block.GetFirmwareVersion());
            }
        }
    }
}
