/*
 * Example test block of type Demo. DemoInterface is the static entry the sequencer runtime calls
 * (found by name as RS_Demo.DemoInterface); it routes each call to the DemoBlock instance with the
 * given block id. Main runs the block standalone, without a sequencer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Common.Structs;

namespace RS_Demo
{
    public class DemoInterface
    {
        private static readonly Dictionary<string, DemoBlock> Blocks = new Dictionary<string, DemoBlock>();

        internal static void Register(DemoBlock block)
        {
            lock (Blocks)
            {
                Blocks[block.GetBlockId()] = block;
            }
        }

        private static DemoBlock Find(string blockId)
        {
            lock (Blocks)
            {
                if (Blocks.TryGetValue(blockId, out DemoBlock block))
                {
                    return block;
                }
            }
            throw new Exception("No Demo block with id '" + blockId + "'");
        }

        /// <summary>
        /// Called for every message that arrives for a Demo block; Data points at the user data.
        /// </summary>
        public static void ReceiveMessageUserCallback(string PortId, string Command, string BlockId, string BlockType, IntPtr Data, IntPtr Replier, string Identity, out IntPtr ReplierReference)
        {
            ReplierReference = Find(BlockId).MessageArrived(PortId, Command, Data, Replier, Identity);
        }

        public static ReplyCheckBlockType CheckBlock(string BlockId)
        {
            return Find(BlockId).Check();
        }

        public static ReplyCatchType Catch(string BlockId)
        {
            return Find(BlockId).CatchError();
        }
    }

    public class DemoBlock : BlockDefinitionBase
    {
        public DemoBlock(BlockInstanceDllInfo bInfo) : base(bInfo)
        {
            DemoInterface.Register(this);
        }

        /// <summary>
        /// Logs the message, writes its text as a result and replies to it.
        /// </summary>
        internal IntPtr MessageArrived(string portId, string command, IntPtr data, IntPtr replier, string identity)
        {
            string text = data == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(data);
            SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "Message '" + command + "' on port " + portId + ": " + text);
            SendSyncLogResult(eResultFileType.RESULT, command, "", text);
            SendReplyMsg(ref replier, identity, command + " done");
            return replier;
        }

        internal ReplyCheckBlockType Check()
        {
            SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "CheckBlock");
            return new ReplyCheckBlockType { ReturnCode = 0, message = GetBlockId() + " ready" };
        }

        internal ReplyCatchType CatchError()
        {
            SendLogConsole(eLogLevel.LvlError, "Catch");
            return new ReplyCatchType { ReturnCode = 0 };
        }

        /// <summary>
        /// Runs a Demo block standalone; an optional VISA resource argument, such as
        /// TCPIP0::127.0.0.1::5025::SOCKET, is asked for its identity.
        /// </summary>
        public static int Main(string[] args)
        {
            var block = new DemoBlock(new BlockInstanceDllInfo
            {
                BlockId = "Demo1",
                BlockName = "Demo",
                BlockTypeName = "Demo",
                LogLevel = eLogLevel.Debug,
                EmulationMode = false,
                BlockExecMode = BlockExecutionMode.Standalone
            });
            block.LoadCustomerRuntime(typeof(DemoBlock).Assembly.Location);

            block.SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "Demo block started");
            block.SendSyncLogResultDouble(eResultFileType.RESULT, "Gain", "dB", 2, 12.3456);
            block.SetDeviceParamDouble(1, "Frequency", 1.5e9);
            block.SendLogExecution("Frequency " + block.GetDeviceParamDouble(1, "Frequency"));

            int timer = block.CreateTimer();
            block.StartTimer(timer);
            if (args.Length > 0)
            {
                int id = 0;
                string identity = "";
                block.VisaOpen(args[0], ref id);
                block.VisaQuery(id, "*IDN?", ref identity);
                block.SendLogConsole(eLogLevel.LOG_LEVEL_INFO, "Instrument: " + identity.Trim());
                block.VisaClose(id);
            }
            block.StopTimer(timer);
            block.SendLogExecution("Elapsed " + block.GetElapsedTimeMs(timer) + " ms");
            return 0;
        }
    }
}
