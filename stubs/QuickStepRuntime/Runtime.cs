/*
 * Stand-in for the QuickStep sequencer runtime, the host program that loads a block and talks to
 * it over two channels. It binds the runtime endpoint (Reply: the block's requests) and the
 * block-call endpoint (Request: calls into the block), loads the block DLL from the block library
 * with Assembly.LoadFile and constructs the block in CommunicationChannel mode. Each request is
 * answered on a thread of its own, one decoded line printed per request; every answer is computed
 * from the request or from what the block set earlier. The handlers of the function groups live
 * in the partial files beside this one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Common.Runtime;
using Channel = VelreFen.QuickStep.CommunicationChannel.CommunicationChannel;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime : IDisposable
    {
        private readonly Channel RuntimeChannel;
        private readonly Channel BlockCallChannel;
        private readonly Thread ServeThread;
        private readonly Dictionary<RuntimeFunctionType, Func<Request, byte[]>> Handlers = new Dictionary<RuntimeFunctionType, Func<Request, byte[]>>();
        private readonly List<string> lines = new List<string>();
        private long NextReplier;

        public string RuntimeEndpoint { get; }
        public string BlockCallEndpoint { get; }
        public string BlockType { get; private set; }
        public string BlockId { get; private set; }
        /// <summary>
        /// The hosted block, a BlockDefinitionBase subclass from the loaded block DLL.
        /// </summary>
        public BlockDefinitionBase Block { get; private set; }

        /// <summary>
        /// Every decoded line printed so far, in order.
        /// </summary>
        public List<string> Lines
        {
            get { lock (lines) { return lines.ToList(); } }
        }

        public Runtime(string runtimeEndpoint, string blockCallEndpoint)
        {
            RuntimeEndpoint = runtimeEndpoint;
            BlockCallEndpoint = blockCallEndpoint;
            RuntimeChannel = new Channel(runtimeEndpoint, Channel.Pattern.Reply, Channel.DirectionType.Send, -1);
            BlockCallChannel = new Channel(blockCallEndpoint, Channel.Pattern.Request, Channel.DirectionType.Send, -1);
            Handlers[RuntimeFunctionType.Stopped] = Stopped;
            RegisterSettings();
            RegisterInstruments();
            RegisterMessaging();
            ServeThread = new Thread(Serve) { IsBackground = true, Name = "QuickStepRuntime" };
            ServeThread.Start();
        }

        partial void RegisterSettings();
        partial void RegisterInstruments();
        partial void RegisterMessaging();

        /// <summary>
        /// Does the host's part: loads the block DLL of the given type from the block library (the
        /// user block library first, like the wrapper) and constructs its block class.
        /// </summary>
        public BlockDefinitionBase Host(string blockType, string blockId, eLogLevel logLevel = eLogLevel.Debug, bool emulation = false)
        {
            BlockType = blockType;
            BlockId = blockId;
            string fullPath = BlockDllPath(blockType);
            Type type = Assembly.LoadFile(fullPath).GetTypes().First(t => typeof(BlockDefinitionBase).IsAssignableFrom(t));
            var info = new BlockInstanceDllInfo
            {
                BlockId = blockId,
                BlockName = blockId,
                BlockTypeName = blockType,
                EndpointBlockFunc = BlockCallEndpoint,
                EndpointRuntime = RuntimeEndpoint,
                LogLevel = logLevel,
                EmulationMode = emulation,
                BlockExecMode = BlockExecutionMode.CommunicationChannel
            };
            Print("Host " + blockType + " block " + blockId + " from " + fullPath);
            Block = (BlockDefinitionBase)Activator.CreateInstance(type, info);
            return Block;
        }

        /// <summary>
        /// Path of a block type's DLL: in the user block library when it is there, else in the
        /// block library.
        /// </summary>
        private static string BlockDllPath(string blockType)
        {
            string fullPath = QSPath.GetUserBlockLibraryPath() + blockType + ".dll";
            return File.Exists(fullPath) ? fullPath : QSPath.GetBlockLibraryPath() + blockType + ".dll";
        }

        #region Block calls

        /// <summary>
        /// Header values of a message sent to the block.
        /// </summary>
        public class MessageHeader
        {
            public int RepNumber;
            public int SeqId;
            public int SeqNumber;
            public int SweepId;
            public byte Layer;
        }

        /// <summary>
        /// Sends MessageArrived; returns true when the block answered that it replied.
        /// </summary>
        public bool SendMessage(string portId, string command, string userData, MessageHeader header = null, string identity = "runtime")
        {
            header = header ?? new MessageHeader();
            CurrentPortId = portId;
            CurrentHeader = header;
            byte[] user = Encoding.UTF8.GetBytes(userData ?? "");
            long replier = Interlocked.Increment(ref NextReplier);
            var data = new Packer().Int((int)BlockCallFunctionType.MessageArrived)
                .String(portId).String(command).String(BlockId).String(BlockType)
                .Int(header.RepNumber).Int(header.SeqId).Int(header.SeqNumber).Int(header.SweepId).Byte(header.Layer)
                .Int(Marshal.SizeOf(typeof(MsgDataBase)) + user.Length).Int(-1).Bytes(user).Byte(0)
                .Long(replier).String(identity).ToArray();
            Print("MessageArrived " + portId + " " + command + " '" + userData + "' replier " + replier);
            Request reply = CallBlock(data);
            return reply.Bool();
        }

        /// <summary>
        /// Sends a CheckBlock query for the hosted block or the given block id; returns the user
        /// data of the reply header, which holds the block's ReplyCheckBlockType.
        /// </summary>
        public byte[] CheckBlock(string blockId = null)
        {
            blockId = blockId ?? BlockId;
            Print("CheckBlock " + blockId);
            Request reply = CallBlock(new Packer().Int((int)BlockCallFunctionType.BlockQueryCheck).String(blockId).ToArray());
            reply.Skip(Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            return reply.Rest();
        }

        /// <summary>
        /// Sends a Catch query for the hosted block or the given block id; the reply is a bare
        /// message header.
        /// </summary>
        public void Catch(string blockId = null)
        {
            blockId = blockId ?? BlockId;
            Print("Catch " + blockId);
            WriteBlockCall(new Packer().Int((int)BlockCallFunctionType.BlockQueryCatchError).String(blockId).ToArray());
            byte[] reply = ReadBlockCall();
            Print("Catch answered with a " + reply.Length + " byte header");
        }

        /// <summary>
        /// Asks the block to stop; it sends Stopped, which this runtime answers after ending the
        /// block's worker with NoMessage.
        /// </summary>
        public void Stop()
        {
            Block?.StopCommunicationChannels();
            Block = null;
        }

        /// <summary>
        /// Writes a block call and reads its answer; a false status byte throws with the block's
        /// error text.
        /// </summary>
        private Request CallBlock(byte[] data)
        {
            WriteBlockCall(data);
            var reply = new Request(ReadBlockCall());
            if (!reply.Bool())
            {
                string error = reply.String();
                Print("Block error: " + error);
                throw new Exception(error);
            }
            return reply;
        }

        private void WriteBlockCall(byte[] data)
        {
            if (BlockCallChannel.WriteData(data) <= 0)
            {
                throw new Exception("Block call could not be sent");
            }
        }

        private byte[] ReadBlockCall()
        {
            IntPtr memory = IntPtr.Zero;
            int size = BlockCallChannel.ReadData(ref memory);
            if (size <= 0)
            {
                throw new Exception("Block call was not answered");
            }
            byte[] reply = new byte[size];
            Marshal.Copy(memory, reply, 0, size);
            BlockCallChannel.FreeChannelMemory();
            return reply;
        }

        #endregion

        #region Serving the block's requests

        private void Serve()
        {
            bool stopped = false;
            while (!stopped)
            {
                IntPtr memory = IntPtr.Zero;
                int size = RuntimeChannel.ReadData(ref memory);
                if (size <= 0)
                {
                    return;
                }
                byte[] data = new byte[size];
                Marshal.Copy(memory, data, 0, size);
                RuntimeChannel.FreeChannelMemory();

                var request = new Request(data);
                var func = (RuntimeFunctionType)request.Int();
                byte[] reply;
                try
                {
                    if (!Handlers.TryGetValue(func, out Func<Request, byte[]> handler))
                    {
                        throw new Exception("Function " + func + " is not served");
                    }
                    reply = new Packer().Bool(true).Bytes(handler(request)).ToArray();
                }
                catch (Exception e)
                {
                    Print(func + " failed: " + e.Message);
                    reply = new Packer().Bool(false).String(e.Message).ToArray();
                }
                stopped = func == RuntimeFunctionType.Stopped;
                RuntimeChannel.WriteData(reply);
            }
        }

        /// <summary>
        /// The block stops: its worker ends on NoMessage before Stopped is answered.
        /// </summary>
        private byte[] Stopped(Request request)
        {
            Print("Stopped");
            WriteBlockCall(new Packer().Int((int)BlockCallFunctionType.NoMessage).ToArray());
            Print("NoMessage answered with " + ReadBlockCall().Length + " bytes");
            return new byte[0];
        }

        #endregion

        /// <summary>
        /// Prints one decoded line and keeps it for Lines.
        /// </summary>
        public void Print(string line)
        {
            lock (lines)
            {
                lines.Add(line);
            }
            Console.WriteLine("Runtime: " + line);
        }

        public void Dispose()
        {
            Stop();
            RuntimeChannel.Dispose();
            BlockCallChannel.Dispose();
        }
    }

    /// <summary>
    /// Reads the fields of a request or reply one after another.
    /// </summary>
    public class Request
    {
        private readonly byte[] Data;
        private int Index;

        public Request(byte[] data)
        {
            Data = data;
        }

        public int Remaining => Data.Length - Index;
        public int Int() { Index += 4; return BitConverter.ToInt32(Data, Index - 4); }
        public long Long() { Index += 8; return BitConverter.ToInt64(Data, Index - 8); }
        public double Double() { Index += 8; return BitConverter.ToDouble(Data, Index - 8); }
        public bool Bool() { return Data[Index++] != 0; }
        public byte Byte() { return Data[Index++]; }
        public void Skip(int count) { Index += count; }

        public byte[] Bytes(int count)
        {
            byte[] bytes = new byte[count];
            Array.Copy(Data, Index, bytes, 0, count);
            Index += count;
            return bytes;
        }

        public byte[] Rest()
        {
            return Bytes(Remaining);
        }

        /// <summary>
        /// A zero terminated UTF-8 string.
        /// </summary>
        public string String()
        {
            int end = Array.IndexOf(Data, (byte)0, Index);
            end = end < 0 ? Data.Length : end;
            string text = Encoding.UTF8.GetString(Data, Index, end - Index);
            Index = Math.Min(end + 1, Data.Length);
            return text;
        }
    }

    /// <summary>
    /// Builds a request or reply field by field, in the byte order of the machine.
    /// </summary>
    public class Packer
    {
        private readonly MemoryStream Stream = new MemoryStream();

        public Packer Int(int value) { return Bytes(BitConverter.GetBytes(value)); }
        public Packer Long(long value) { return Bytes(BitConverter.GetBytes(value)); }
        public Packer Double(double value) { return Bytes(BitConverter.GetBytes(value)); }
        public Packer Bool(bool value) { return Byte((byte)(value ? 1 : 0)); }
        public Packer Byte(byte value) { Stream.WriteByte(value); return this; }
        public Packer Bytes(byte[] value) { Stream.Write(value, 0, value.Length); return this; }
        /// <summary>
        /// UTF-8 text without a terminator.
        /// </summary>
        public Packer Text(string value) { return Bytes(Encoding.UTF8.GetBytes(value)); }
        /// <summary>
        /// UTF-8 text with a zero terminator.
        /// </summary>
        public Packer String(string value) { return Text(value).Byte(0); }
        public byte[] ToArray() { return Stream.ToArray(); }
    }
}
