using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// User data of a message: a count and a value, 12 bytes in native memory.
    /// </summary>
    public class Sample : IAllocatable
    {
        public int Count;
        public double Value;

        public Sample(int count, double value)
        {
            Count = count;
            Value = value;
        }

        public Sample(IntPtr data)
        {
            Count = Marshal.ReadInt32(data);
            // The double sits unaligned at offset 4, as AllocateMessage writes it. Reading it as
            // Int64 bits keeps it exact.
            Value = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(data, 4));
        }

        public int AllocateMessage(out IntPtr message)
        {
            // 12 bytes: 4 for the int, then 8 for the double.
            message = Marshal.AllocHGlobal(12);
            Marshal.WriteInt32(message, Count);
            Marshal.WriteInt64(message, 4, BitConverter.DoubleToInt64Bits(Value));
            return 12;
        }
    }

    public class HostedMessagingTests
    {
        /// <summary>
        /// Copies the reply as ANSI text before the pointer goes back to the runtime to be freed,
        /// so the returned string stays valid.
        /// </summary>
        private static string Text(BlockDefinitionBase block, IntPtr reply)
        {
            string text = Marshal.PtrToStringAnsi(reply);
            block.FreeMessageRuntime(reply);
            return text;
        }

        /// <summary>
        /// Covers synchronous sends whose reply comes back at once, and asynchronous replies
        /// collected later by port or in the order sent. It also covers replies sent for a replier
        /// handle.
        /// </summary>
        [Fact]
        public void C9_MessagesReachPortsAndRepliesComeBackWithTheirUserData()
        {
            using (var runtime = Hosted.Start("Msg1"))
            {
                BlockDefinitionBase block = runtime.Block;
                block.SendAsyncMsg("P1", "Start");
                block.SendAsyncMsgString("P1", "Note", "hello");
                Assert.Equal("Reply to Ask from P2", Text(block, block.SendSyncMsg("P2", "Ask")));
                Assert.Equal("Reply to Ask from P2: abc", Text(block, block.SendSyncMsgString("P2", "Ask", "abc")));
                // Read as UTF-8, so the non-ASCII command is expected back unchanged inside the
                // reply.
                Assert.Equal("Reply to Grüße from P4", Marshal.PtrToStringUTF8(block.SendSyncMsg("P4", "Grüße")));

                IntPtr header = IntPtr.Zero;
                // Fills a header for 4 bytes of user data and returns the size sent with it; the
                // database test expects 30 for this case.
                int size = block.PrepareData(ref header, 4);
                // StringToHGlobalAnsi adds a terminating zero, so the 4 bytes sent are x, y, z and
                // 0, logged as 78-79-7A-00.
                IntPtr user = Marshal.StringToHGlobalAnsi("xyz");
                block.SendAsyncMsgData("P3", "Data", header, user, size);
                // A data message to P2 is expected to get its user data back as the reply.
                Assert.Equal("xyz", Text(block, block.SendSyncMsgData("P2", "Data", header, user, size)));
                block.SendAsyncReplyMsgData("P3", "Data", header, user, size);
                // Both buffers are freed only after every send that uses them, including the
                // asynchronous reply to P3.
                Marshal.FreeHGlobal(header);
                Marshal.FreeHGlobal(user);

                // The answer is expected to be rebuilt from the reply's bytes, so count and value
                // must survive the round trip exactly.
                Sample answer = block.SendSyncMsgData<Sample>("P2", "Sample", new Sample(7, 2.5));
                Assert.Equal(7, answer.Count);
                Assert.Equal(2.5, answer.Value);
                block.SendAsyncMsgData("P3", "Sample", new Sample(1, 1));
                block.SendAsyncReplyMsg("P4", "Later");
                block.SendAsyncReplyMsgString("P4", "Later", "x");
                block.SendAsyncReplyMsgData("P5", "Sample", new Sample(9, -4.25));
                // Waiting by port takes the P5 reply out of turn, while the P3 and P4 replies stay
                // queued.
                Sample waited = block.WaitForAsyncReply<Sample>("P5");
                Assert.Equal(9, waited.Count);
                Assert.Equal(-4.25, waited.Value);
                // Of the two P4 replies, the one sent first is taken here.
                Assert.Equal("Reply to Later from P4", Text(block, block.WaitForAsyncReply("P4")));
                // The remaining replies come in the order they were sent: first the P3 data reply
                // from earlier, then the second P4 reply.
                Assert.Equal("xyz", Text(block, block.WaitForAnyAsyncReply()));
                Assert.Equal("Reply to Later from P4: x", Text(block, block.WaitForAnyAsyncReply()));

                // An 8-byte replier handle holding 5; each reply line in the log names it as
                // replier 5.
                IntPtr replier = Marshal.AllocHGlobal(8);
                Marshal.WriteInt64(replier, 5);
                block.SendReplyMsg(ref replier, "caller", "done");
                block.SendReplyMsgString(ref replier, "caller", "text");
                block.SendReplyMsgData(ref replier, "caller", new Sample(3, 0));
                // A database entry whose user data is set by hand; its single char 'k' is logged
                // as one byte, 6B.
                MsgDataBase reply = block.SetMsgDataBase("Msg1", 1);
                reply.UserData = new[] { 'k' };
                block.SendReply(ref replier, "caller", reply);
                Marshal.FreeHGlobal(replier);

                var lines = runtime.Lines;
                Assert.Contains("SendAsyncMsg Msg1 -> P1 Start", lines);
                Assert.Contains("SendAsyncMsgString Msg1 -> P1 Note 'hello'", lines);
                Assert.Contains("SendAsyncMsgData Msg1 -> P3 Data 4 bytes 78-79-7A-00 (rep 0 seq 0/0 sweep 0 layer 0)", lines);
                // Sample(1, 1) is count 1 as four little-endian bytes, then 1.0 as
                // 00-00-00-00-00-00-F0-3F.
                Assert.Contains("SendAsyncMsgData Msg1 -> P3 Sample 12 bytes 01-00-00-00-00-00-00-00-00-00-F0-3F (rep 0 seq 0/0 sweep 0 layer 0)", lines);
                Assert.Contains("WaitForAsyncReply Msg1 P5: reply to Sample from P5", lines);
                Assert.Contains("SendReplyMsg Msg1 replier 5 to caller: 'done'", lines);
                Assert.Contains("SendReplyMsgString Msg1 replier 5 to caller: 'text'", lines);
                // Sample(3, 0) is count 3, then the eight zero bytes of 0.0.
                Assert.Contains("SendReplyMsgData Msg1 replier 5 to caller: 12 bytes 03-00-00-00-00-00-00-00-00-00-00-00", lines);
                Assert.Contains("SendReplyMsgData Msg1 replier 5 to caller: 1 bytes 6B", lines);
                // Every queued reply has been taken, so waiting for another one throws.
                Assert.Throws<Exception>(() => block.WaitForAnyAsyncReply());
            }
        }

        /// <summary>
        /// Step context set on the block is expected in a new database entry. Repetition is 2,
        /// sequence id 3, sequence number 4 (also given by GetSequence), sweep 5 and layer 1, with
        /// 4 user bytes and -1 for both function ids.
        /// </summary>
        [Fact]
        public void C9_MessageDatabaseCarriesTheStepContextAndUserDataSize()
        {
            using (var runtime = Hosted.Start("Db1"))
            {
                BlockDefinitionBase block = runtime.Block;
                block.SetRepetitionNumber(2);
                block.SetTestStepId(3);
                block.SetTestStepNumber(4);
                block.SetSweepId(5);
                block.SetLayerLevel(1);
                MsgDataBase message = block.SetMsgDataBase("Db1", 4);
                Assert.Equal(new[] { 2, 3, 4, 4, 5, 2, 4, -1, -1, 1 }, new[] {
                    block.GetEventRepetition(message), block.GetEventSequenceId(message), block.GetEventSequenceNumber(message),
                    block.GetSequence(message), block.GetSweepId(message), block.GetRepetition(message), block.GetUserData(message).Length,
                    block.GetEventBlockFunctionId(message), block.GetBlockFunctionId(message), block.GetEventLayer(message) });

                // The complete message comes from the runtime, so it is freed through the block.
                // Its int at offset 8 is expected to hold the 4 user bytes.
                IntPtr complete = block.GetCompleteMessage(message);
                Assert.Equal(4, Marshal.ReadInt32(complete, 8));
                Assert.Equal(5, block.GetStructsize(IntPtr.Add(complete, 25)));
                block.FreeMessageRuntime(complete);

                IntPtr prepared = IntPtr.Zero;
                // For 4 user bytes the prepared size is 30, and the header is expected to start
                // with the repetition number 2.
                Assert.Equal(30, block.PrepareData(ref prepared, 4));
                Assert.Equal(2, Marshal.ReadInt32(prepared));
                Marshal.FreeHGlobal(prepared);
            }
        }

        [Fact]
        public void C10_SequencerControlIsSentAndDebugWaitsAskOnConsole()
        {
            // Three empty lines on standard input answer the breakpoint prompts; finally restores
            // the real input even when an assertion fails.
            TextReader input = Console.In;
            Console.SetIn(new StringReader("\n\n\n"));
            try
            {
                // ConsoleCapture is disposed after the runtime, so it keeps collecting console
                // output while the runtime shuts down.
                using (var console = new ConsoleCapture())
                using (var runtime = Hosted.Start("Ctl1"))
                {
                    BlockDefinitionBase block = runtime.Block;
                    block.SequencerAbort(Phase.RUN);
                    block.SendAsyncReplyMsg("P1", "Later");
                    // WaitAll collects the one pending P1 reply, so WaitForAnyAsyncReply finds
                    // nothing.
                    block.WaitAll();
                    Assert.Throws<Exception>(() => block.WaitForAnyAsyncReply());
                    // GetTempFileName creates the file, so the first copy finds it; after the file
                    // is deleted, the same copy is expected to fail.
                    string commandFile = Path.GetTempFileName();
                    Assert.True(block.RemoteCopy(commandFile, "127.0.0.1", "/tmp/target"));
                    File.Delete(commandFile);
                    Assert.False(block.RemoteCopy(commandFile, "127.0.0.1", "/tmp/target"));
                    block.SendSyncSetDutFolderName("DUT_42");
                    block.CreateUserBlockCs("Sub1", "Sub", "Demo", eLogLevel.Debug, "<bdf/>", new IntPtr(0x1F), 2);
                    // An unknown block type throws with a message naming it. The request is still
                    // logged, as the CreateUserBlockCsTest line below shows.
                    var missing = Assert.Throws<Exception>(() => block.CreateUserBlockCsTest("Sub2", "Sub", "Nothing", eLogLevel.HIGH, "", IntPtr.Zero, 0));
                    Assert.Equal("Block type 'Nothing' is not in the block library", missing.Message);
                    // WaitDebug prompts and the two WaitDebugOnce calls prompt once between them,
                    // so two prompts are expected in all.
                    block.WaitDebug();
                    block.WaitDebugOnce();
                    block.WaitDebugOnce();

                    var lines = runtime.Lines;
                    Assert.Contains("SequencerAbort Ctl1 phase RUN", lines);
                    Assert.Contains("WaitAll Ctl1: 1 pending replies collected", lines);
                    Assert.Contains("RemoteCopy Ctl1 " + commandFile + " to 127.0.0.1 /tmp/target = True", lines);
                    Assert.Contains("RemoteCopy Ctl1 " + commandFile + " to 127.0.0.1 /tmp/target = False", lines);
                    Assert.Contains("CreateUserBlockCs Ctl1: Sub1 'Sub' Demo Debug '<bdf/>' callback 0x1F affinity 2", lines);
                    Assert.Contains("CreateUserBlockCsTest Ctl1: Sub2 'Sub' Nothing HIGH '' callback 0x0 affinity 0", lines);
                    Assert.Contains("SetDutFolderName Ctl1 'DUT_42'", lines);
                    // Only lines that start with the breakpoint text for block Ctl1 are counted.
                    string[] prompts = console.Text.Split('\n').Where(l => l.StartsWith("Breakpoint in Block Ctl1: ")).ToArray();
                    Assert.Equal(2, prompts.Length);
                }
            }
            finally
            {
                Console.SetIn(input);
            }
        }
    }
}
