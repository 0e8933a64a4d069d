/*
 * Hosts a block assembly inside the current process and connects it to a sequencing runtime
 * through two messaging channels. A worker thread answers incoming block calls on one channel,
 * while the block's own requests to the runtime go out over the other. The constructor finds and
 * loads the block DLL, binds the static callback and query members of its interface type, opens
 * both channels and starts the worker running ExecuteBlockFunction. Every outgoing method follows
 * one sequence: pack a function id and arguments, write them, read a reply whose first byte flags
 * success, decode the payload, then call FreeChannelMemory. StopCommunicationChannels announces
 * the stop, disposes both channels and joins the worker.
 */
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common.Marshaler;
using VelreFen.QuickStep.Common.Structs;
using VelreFen.QuickStep.CommunicationChannel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace VelreFen.QuickStep.Common.Runtime
{
    /// <summary>
    /// Answers every RuntimeWrapperBase member either locally or with one request/reply exchange on
    /// RuntimeChannel. Incoming calls are served on a separate thread over BlockFuncChannel, so the
    /// block's outgoing requests and the runtime's incoming calls travel on different channels.
    /// </summary>
    class RuntimeWrapperComChannel : RuntimeWrapperBase
    {
        /// <summary>
        /// Block identity, cached once in the constructor; the id also names the worker thread, and
        /// the name appears in error texts sent back to the runtime.
        /// </summary>
        private String BlockId;
        /// <summary>
        /// Block type name; it serves as the DLL file name and as both the namespace suffix and the
        /// name prefix of the interface type looked up in that DLL.
        /// </summary>
        private String BlockType;
        private String BlockName;
        /// <summary>
        /// Reply-pattern channel on which the worker thread receives block calls and sends exactly
        /// one reply for each request it reads.
        /// </summary>
        private CommunicationChannel.CommunicationChannel BlockFuncChannel;
        /// <summary>
        /// Request-pattern channel used by the public methods: each call writes one request, reads
        /// one reply and then releases the reply memory with FreeChannelMemory before the next
        /// exchange.
        /// </summary>
        private CommunicationChannel.CommunicationChannel RuntimeChannel;
        /// <summary>
        /// Worker thread running ExecuteBlockFunction; StopCommunicationChannels and the finalizer
        /// both wait for it with Join.
        /// </summary>
        private Thread RuntimeThread;
        /// <summary>
        /// Set by WaitDebugOnce after its first prompt, so later calls on the same instance show
        /// nothing.
        /// </summary>
        private Boolean WaitDebugHitted;
        /// <summary>
        /// Interface type found in the block assembly; its public static CheckBlock and Catch
        /// members are invoked by name whenever the matching query arrives.
        /// </summary>
        private Type InterfaceType;
        /// <summary>
        /// Public static ReceiveMessageUserCallback of InterfaceType, invoked through reflection
        /// with eight arguments for every MessageArrived call.
        /// </summary>
        private MethodInfo callBackMethod;

        //========================================================================================

        [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        //========================================================================================

        public RuntimeWrapperComChannel(IBlockDefinitionBase blockDefBase, String endpointBlockFunc, String endpointRuntimeBlock) : base(blockDefBase)
        {
            // The identity values are read first because the DLL path below is built from
            // BlockType and the thread name from BlockId.
            BlockId = GetBlockId();
            BlockName = GetBlockName();
            BlockType = GetBlockType();

            // The user block library takes precedence; the standard block library is probed only
            // when no DLL of this type exists in the user library. For type Foo the first file
            // tried is the user library path followed by Foo.dll.
            String fullPath = QSPath.GetUserBlockLibraryPath() + BlockType + ".dll";

            if (File.Exists(fullPath) == false)
            {
                fullPath = QSPath.GetBlockLibraryPath() + BlockType + ".dll";
            }

            // When neither library holds the DLL the constructor fails here, before the assembly
            // is loaded and before any channel or thread exists, so nothing has to be released.
            if (File.Exists(fullPath) == false)
            {
                throw new Exception("Could not found block of type '" + BlockType + "' neither in user block library nor in block library");
            }

            // STA_1206 - code change for remote blocks and dll instances 
            Assembly assembly = Assembly.LoadFile(fullPath);
            // The block assembly must contain a type named RS_ followed by the block type, a dot,
            // the block type again and the suffix Interface; for type Foo that is
            // RS_Foo.FooInterface.
            InterfaceType = assembly.GetType("RS_" + BlockType + "." + BlockType + "Interface");
            // get the method info
            callBackMethod = InterfaceType.GetMethod("ReceiveMessageUserCallback", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static);

            // STA_3597 - try this way first, in case more than one instance of the same block is running
            BlockFuncChannel = new CommunicationChannel.CommunicationChannel(endpointBlockFunc, CommunicationChannel.CommunicationChannel.Pattern.Reply, CommunicationChannel.CommunicationChannel.DirectionType.Receive, -1);
            // Both channels exist before the thread starts because ExecuteBlockFunction reads
            // BlockFuncChannel at once. BlockFuncChannel uses the reply pattern for incoming
            // calls; RuntimeChannel uses the request pattern for the block's own requests.
            RuntimeChannel = new CommunicationChannel.CommunicationChannel(endpointRuntimeBlock, CommunicationChannel.CommunicationChannel.Pattern.Request, CommunicationChannel.CommunicationChannel.DirectionType.Receive, -1);

            // Starting the worker is the last step, so every field it reads is already assigned
            // when it runs.
            RuntimeThread = new Thread(ExecuteBlockFunction);
            // The thread name joins the block id with a fixed suffix, which tells apart the
            // workers of several block instances in a debugger.
            RuntimeThread.Name = BlockId + "_RuntimeWrapperComChan";
            RuntimeThread.Start();
        }

        //========================================================================================

        ~RuntimeWrapperComChannel()
        {
            // Blocks finalization until the worker thread has returned from ExecuteBlockFunction;
            // a constructor that failed before starting the worker left no thread to wait for.
            RuntimeThread?.Join();
        }

        //========================================================================================

        public override void StopCommunicationChannels()
        {
            // The Stopped request is sent and its answer awaited while RuntimeChannel still works;
            // the channels are disposed only after the runtime has acknowledged the stop.
            StopThreadRunner();

            // free communication channel memory is done inside thread, sync. with channel read

            BlockFuncChannel.Dispose();
            RuntimeChannel.Dispose();

            // Waits for ExecuteBlockFunction to end; inside its loop the exit flag changes only in
            // the NoMessage case.
            RuntimeThread.Join();
        }

        //========================================================================================
        //========================================================================================

        public void ExecuteBlockFunction() // not static, need clone object of BlockBase
        {
            // send / receive buffers, used for communication channel
            IntPtr replyData = IntPtr.Zero;
            // functionData receives the pointer to each incoming message; replyData and
            // replyDataSize describe the unmanaged reply that the chosen case builds, and both are
            // overwritten on every pass.
            IntPtr functionData = IntPtr.Zero;
            int replyDataSize = 0;

            // Cursor that walks through the message payload and is advanced past each field as it
            // is read.
            IntPtr dataSendFunction = IntPtr.Zero;

            // The loop keeps running while this flag is false; only the NoMessage case sets it to
            // true.
            Boolean StopThread = false;

            // Each pass serves one request: read, dispatch on the function type, build a reply,
            // write it, release the incoming channel memory and free the reply buffer. Exceptions
            // raised inside the pass become error replies, so one malformed request does not end
            // the loop.
            while (StopThread == false)
            {
                try
                {
                    // block and wait blocking message
                    int messageSize = ReadBlockFunctionData(ref functionData);
                    // messageSize holds the byte count returned by ReadData and bounds every later read
                    // of this message. A message too short for the two-byte function type, for
                    // example a single byte, throws here and is answered with the generic error
                    // text.
                    CheckMessageBounds(functionData, sizeof(short), functionData, messageSize);

                    // get type of message sent by portmanager
                    BlockCallFunctionType functionType = (BlockCallFunctionType)Marshal.ReadInt16(functionData);
                    dataSendFunction = IntPtr.Add(functionData, 4);

                    // Each case must leave replyData pointing at an HGlobal buffer of
                    // replyDataSize bytes, because the code after the try block writes and frees
                    // it unconditionally.
                    switch (functionType)
                    {
                        case BlockCallFunctionType.MessageArrived:
                            {
                                // Four zero-terminated strings lead the payload: port id, command,
                                // sender block id and sender block type. After each read the
                                // cursor moves by the string's byte length plus the terminator; a
                                // port id P1 advances it by 3.
                                String PortId = ReadTerminatedString(dataSendFunction, functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, Encoding.UTF8.GetByteCount(PortId) + 1);
                                String RcvCommand = ReadTerminatedString(dataSendFunction, functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, Encoding.UTF8.GetByteCount(RcvCommand) + 1);
                                String TempBlockId = ReadTerminatedString(dataSendFunction, functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, Encoding.UTF8.GetByteCount(TempBlockId) + 1);
                                String TempBlockType = ReadTerminatedString(dataSendFunction, functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, Encoding.UTF8.GetByteCount(TempBlockType) + 1);
                                // The whole fixed MsgDataBase layout must lie inside the received
                                // bytes before it is marshaled into a managed struct.
                                CheckMessageBounds(dataSendFunction, Marshal.SizeOf(typeof(MsgDataBase)), functionData, messageSize);
                                MsgDataBase data = (MsgDataBase)Marshal.PtrToStructure(dataSendFunction, typeof(MsgDataBase));
                                // The header's repetition, step id, step number, layer and sweep
                                // are copied into the block definition, so anything the callback
                                // sends or logs carries the caller's context; SetMsgDataBase reads
                                // these values back.
                                BlockDefBase.SetRepetitionNumber(data.RepNumber);
                                BlockDefBase.SetTestStepId(data.SeqId);
                                BlockDefBase.SetTestStepNumber(data.SeqNumber);
                                BlockDefBase.SetLayerLevel(data.Layer);
                                BlockDefBase.SetSweepId(data.SweepId);
                                // userData points one byte before the end of the fixed
                                // MsgDataBase layout and is handed to the callback as its fifth
                                // argument.
                                IntPtr userData = dataSendFunction + Marshal.SizeOf(data) - 1;
                                // StructSize from the header gives the length of the header span;
                                // the whole span is bounds-checked and then skipped. A StructSize
                                // that reaches past the received byte count makes the request fail
                                // with the generic error reply.
                                CheckMessageBounds(dataSendFunction, data.StructSize, functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, data.StructSize);
                                // replier marks the slot right after the header span and is
                                // passed to the callback as its sixth argument; the cursor then
                                // skips one pointer width, 4 bytes in a 32-bit process and 8 in a
                                // 64-bit one.
                                IntPtr replier = dataSendFunction;
                                CheckMessageBounds(dataSendFunction, Marshal.SizeOf(replier), functionData, messageSize);
                                dataSendFunction = IntPtr.Add(dataSendFunction, Marshal.SizeOf(replier));
                                // The identity string is the last field; it gets the same bounds
                                // and terminator checks as the leading strings.
                                String Identity = ReadTerminatedString(dataSendFunction, functionData, messageSize);
                                // ReplyIdentity starts at zero; reflection writes the callback's
                                // out value into the argument array, from which it is read back
                                // before the second reply byte is built.
                                IntPtr ReplyIdentity = IntPtr.Zero;

                                // callback from interface
                                Object[] callBackArgs = new Object[] { PortId, RcvCommand, TempBlockId, TempBlockType, userData, replier, Identity, ReplyIdentity };
                                callBackMethod.Invoke(null, callBackArgs);
                                ReplyIdentity = (IntPtr)callBackArgs[7];

                                // The success reply is two bytes: a true status byte, then a flag
                                // that is true only when ReplyIdentity is non-zero.
                                replyDataSize = sizeof(Boolean) + sizeof(Boolean);
                                replyData = Marshal.AllocHGlobal(replyDataSize);
                                IntPtr tempPointer = replyData;
                                byte[] _temp;
                                // BitConverter.GetBytes on a Boolean yields one byte, 1 for true
                                // and 0 for false, so each copy fills exactly one slot and the
                                // cursor moves by 1.
                                _temp = BitConverter.GetBytes(true);
                                Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                                tempPointer = IntPtr.Add(tempPointer, 1);
                                _temp = BitConverter.GetBytes(ReplyIdentity != IntPtr.Zero);
                                Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                            }
                            break;

                        case BlockCallFunctionType.BlockQueryCheck:
                            {
                                // A check query carries only the target block id as a
                                // zero-terminated string right after the 4-byte header.
                                String RcvBlockId = ReadTerminatedString(dataSendFunction, functionData, messageSize);

                                try
                                {
                                    // CheckBlock is resolved by name on every query as a public
                                    // static member. A missing member, or an exception thrown
                                    // inside it, lands in the catch below; reflection wraps
                                    // exceptions thrown by the block, which is why the handler
                                    // prefers InnerException.
                                    ReplyCheckBlockType msg = (ReplyCheckBlockType)InterfaceType.InvokeMember("CheckBlock",
                                                                                                              BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static,
                                                                                                              null, null, new object[] { RcvBlockId });

                                    // The returned ReplyCheckBlockType is marshaled into a
                                    // temporary unmanaged buffer of its marshaled size so its
                                    // bytes can be copied behind the fixed part of a fresh
                                    // header, where its UserData starts.
                                    int base_size = Marshal.SizeOf(typeof(ReplyCheckBlockType));
                                    IntPtr pReply = Marshal.AllocHGlobal(base_size);
                                    Marshal.StructureToPtr(msg, pReply, false);

                                    // The header is sized for the reply: StructSize is
                                    // SizeOf(MsgDataBase) plus base_size minus one, so a 12-byte
                                    // reply makes it 11 bytes longer than the bare header.
                                    MsgDataBase databaseExtra = SetMsgDataBaseCheckBlock(base_size);

                                    // The header is marshaled into a second buffer of StructSize
                                    // bytes that becomes the body of the reply; the reply bytes
                                    // then fill it from UserData on.
                                    IntPtr pUsrData = Marshal.AllocHGlobal(databaseExtra.StructSize);
                                    Marshal.StructureToPtr(databaseExtra, pUsrData, false);
                                    CopyMemory(IntPtr.Add(pUsrData, Marshal.SizeOf(typeof(MsgDataBase)) - 1), pReply, (uint)base_size);
                                    // The temporary buffer is released as soon as its bytes have
                                    // been copied.
                                    Marshal.FreeHGlobal(pReply);

                                    // 1 byte return code + sizeof msg base size
                                    replyDataSize = sizeof(byte) + (databaseExtra.StructSize);
                                    // Reply layout: one status byte, then the StructSize bytes of
                                    // the marshaled header, for a total of StructSize + 1 bytes.
                                    replyData = Marshal.AllocHGlobal(replyDataSize);
                                    IntPtr tempPointer = replyData;

                                    // first packet is always return code as byte.
                                    byte[] _temp;
                                    _temp = BitConverter.GetBytes(true);
                                    Marshal.Copy(_temp, 0, tempPointer, _temp.Length);

                                    // The header bytes start directly after the status byte.
                                    tempPointer = IntPtr.Add(tempPointer, 1);

                                    // 2nd Message database as byte.
                                    _temp = new byte[databaseExtra.StructSize];
                                    // The marshaled header is staged in a managed array before it
                                    // lands in the reply buffer; both copies move StructSize
                                    // bytes.
                                    Marshal.Copy(pUsrData, _temp, 0, databaseExtra.StructSize);
                                    Marshal.Copy(_temp, 0, tempPointer, databaseExtra.StructSize);

                                    // Only the staging buffer is freed here; replyData stays alive
                                    // until it has been written at the end of the pass.
                                    Marshal.FreeHGlobal(pUsrData);
                                }
                                catch (Exception Ex)
                                {
                                    // The text names the block and takes the message of the
                                    // exception thrown inside the invoked member when reflection
                                    // wrapped it, otherwise the message of the exception itself.
                                    string errMsg = "Exception in block '" + BlockName + "' during CheckBlock: " + (Ex.InnerException ?? Ex).Message;

                                    // Error reply layout: a false status byte, the UTF-8 text and
                                    // a zero terminator. For the text abc the reply is 1 + 3 + 1 =
                                    // 5 bytes.
                                    replyDataSize = sizeof(byte) + Encoding.UTF8.GetByteCount(errMsg) + 1;
                                    replyData = Marshal.AllocHGlobal(replyDataSize);
                                    IntPtr tempPointer = replyData;
                                    byte[] _temp;
                                    _temp = BitConverter.GetBytes(false);
                                    Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                                    tempPointer = IntPtr.Add(tempPointer, 1);
                                    // The array is one byte longer than the encoded text; GetBytes
                                    // leaves that last element at zero, which supplies the
                                    // terminator.
                                    _temp = new byte[Encoding.UTF8.GetByteCount(errMsg) + 1];
                                    Encoding.UTF8.GetBytes(errMsg, 0, errMsg.Length, _temp, 0);
                                    Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                                }
                            }
                            break;

                        case BlockCallFunctionType.BlockQueryCatchError:
                            {
                                // A catch query likewise carries only the block id string.
                                String RcvBlockId = ReadTerminatedString(dataSendFunction, functionData, messageSize);

                                try
                                {
                                    // Catch is invoked for its effect on the block; its return
                                    // value plays no part in the reply built below.
                                    ReplyCatchType msg = (ReplyCatchType)InterfaceType.InvokeMember("Catch",
                                                                                             BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static,
                                                                                             null, null, new object[] { RcvBlockId });
                                }
                                catch (Exception Ex)
                                {
                                    string errMsg = "Exception in block '" + BlockName + "' during Catch: " + (Ex.InnerException ?? Ex).Message;
                                    // An exception from Catch is reported to the runtime console
                                    // at error level over RuntimeChannel instead of being
                                    // returned, so the reply below is sent in either case.
                                    SendLogConsole(eLogLevel.LvlError, errMsg);
                                }

                                // The catch reply has no status byte: it consists only of a
                                // MsgDataBase at the runtime layer whose StructSize is the bare
                                // header size.
                                MsgDataBase databaseExtra = SetMsgDataBaseCatch();

                                // copy struct to char array to send via communication channel
                                IntPtr pUsrData = Marshal.AllocHGlobal(databaseExtra.StructSize);
                                Marshal.StructureToPtr(databaseExtra, pUsrData, false);

                                // sizeof message database
                                replyDataSize = databaseExtra.StructSize;
                                // replyData aliases pUsrData, so the FreeHGlobal at the end of the
                                // pass releases this buffer once it has been written.
                                replyData = pUsrData;
                            }
                            break;

                        case BlockCallFunctionType.NoMessage:
                            // A two-byte buffer is allocated for the stop request; its contents
                            // are not filled in, but a reply still goes out so the request and
                            // reply exchange on the channel completes before the loop ends.
                            replyDataSize = 2;
                            replyData = Marshal.AllocHGlobal(replyDataSize);
                            // Setting the flag ends the loop only after the reply below has been
                            // written and the memory released.
                            StopThread = true;
                            break;

                        default:
                            // An unknown function type raises a plain exception; since it carries
                            // no InnerException, the catch below replaces its text with the
                            // generic message.
                            throw new Exception(String.Format("Block '{0}'receivedData not recognized: '{1}'. RuntimeWrapperComChannel waked up sporadically", GetBlockName(), functionType));
                    }
                }
                catch (Exception Ex)
                {
                    string errMsg;
                    // Only an inner exception's message reaches the runtime. Any exception without
                    // one, including the bounds and terminator checks and channel failures raised
                    // while reading, is reported with the fixed generic text.
                    if (Ex.InnerException != null)
                    {
                        errMsg = Ex.InnerException.Message;
                    }
                    else
                    {
                        errMsg = "Some Exception occures in the RuntimeWrapperComChannelCs";
                    }
                    // Same layout as the CheckBlock error reply: a false status byte, the UTF-8
                    // text, then a terminator from the zero-filled last array element.
                    replyDataSize = sizeof(byte) + Encoding.UTF8.GetByteCount(errMsg) + 1;
                    replyData = Marshal.AllocHGlobal(replyDataSize);
                    IntPtr tempPointer = replyData;
                    byte[] _temp;
                    _temp = BitConverter.GetBytes(false);
                    Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                    tempPointer = IntPtr.Add(tempPointer, 1);
                    _temp = new byte[Encoding.UTF8.GetByteCount(errMsg) + 1];
                    Encoding.UTF8.GetBytes(errMsg, 0, errMsg.Length, _temp, 0);
                    Marshal.Copy(_temp, 0, tempPointer, _temp.Length);
                }

                // we receive the data in C++ using SHARED_VECTOR, so we have to free manually
                WriteBlockFunctionReplyData(replyData, (uint)replyDataSize);
                // The incoming message memory is released only after the reply has been written,
                // because functionData and the strings read from it point into that memory for the
                // whole pass.
                BlockFuncChannel.FreeChannelMemory();

                // Every path reaching this line leaves replyData on an HGlobal buffer, including
                // the catch-query alias, so one FreeHGlobal per pass covers all cases.
                Marshal.FreeHGlobal(replyData);
            }
        }

        //========================================================================================
        /// <summary> Read resply from Portmanager </summary>
        private int ReadRuntimeExecutionData(ref IntPtr runtimeData)
        {
            // Blocks until the runtime answers the last request; a zero or negative size becomes a
            // CommunicationChannelException before any byte is read.
            int recvSize = RuntimeChannel.ReadData(ref runtimeData);
            CheckCommunicationChannelFunctionErrors(RuntimeChannel, recvSize);

            // read exception bit, 1 no exception, 0 exception
            byte[] _temp = new byte[1];
            Marshal.Copy(runtimeData, _temp, 0, 1);
            bool noException = BitConverter.ToBoolean(_temp, 0);
            // The status byte is consumed and runtimeData is moved past it, so every caller
            // receives a pointer to the payload alone.
            runtimeData = IntPtr.Add(runtimeData, 1);

            if (noException == true)
            {
                // The returned length excludes the status byte; a 5-byte reply carrying one int
                // returns 4.
                return recvSize - 1;
            }
            else // error handling
            {
                // On failure the text is copied without the status byte and without the trailing
                // terminator. A reply of a zero status byte, the letters bad and a terminator is 5
                // bytes and yields the 3-byte message bad.
                _temp = new byte[recvSize - 1 - 1];
                Marshal.Copy(runtimeData, _temp, 0, recvSize - 1 - 1);
                throw new Exception(System.Text.Encoding.UTF8.GetString(_temp));
            }
        }

        //========================================================================================

        private void WriteRuntimeExecutionFunction(byte[] data)
        {
            // Writes one request; a zero or negative written size becomes a
            // CommunicationChannelException carrying the channel's own error text.
            int size = RuntimeChannel.WriteData(data);
            CheckCommunicationChannelFunctionErrors(RuntimeChannel, size);
        }

        //========================================================================================
        /// <summary> Ensures that a range lies within the received message </summary>
        private static void CheckMessageBounds(IntPtr position, int length, IntPtr messageStart, int messageSize)
        {
            // Offsets are measured from the start of the received message in 64-bit arithmetic. A
            // range passes when it starts at or after the start and ends at or before messageSize:
            // position 10 with length 8 in a 16-byte message ends at 18 and throws, while length 6
            // ends at 16 and passes.
            long offset = position.ToInt64() - messageStart.ToInt64();
            if (length < 0 || offset < 0 || offset + length > messageSize)
            {
                throw new Exception("Received message is shorter than its announced content");
            }
        }

        //========================================================================================
        /// <summary> Reads a zero terminated string that lies within the received message </summary>
        private static String ReadTerminatedString(IntPtr position, IntPtr messageStart, int messageSize)
        {
            // The string must start inside the message; an offset equal to messageSize already
            // fails, because not even a terminator could follow.
            long offset = position.ToInt64() - messageStart.ToInt64();
            if (offset < 0 || offset >= messageSize)
            {
                throw new Exception("Received message is shorter than its announced content");
            }
            // available caps the scan so it never reads past the received bytes.
            int available = (int)(messageSize - offset);
            int length = 0;
            // In a 7-byte message whose string starts at offset 4 with the bytes B, 1 and zero,
            // available is 3 and the scan stops at length 2.
            while (length < available && Marshal.ReadByte(position, length) != 0)
            {
                ++length;
            }
            // Reaching the end without a zero byte means the string has no terminator inside the
            // message; it is rejected rather than read beyond the buffer.
            if (length == available)
            {
                throw new Exception("Received message contains an unterminated string");
            }
            // Exactly length bytes are decoded as UTF-8, the encoding the strings are sent in, so
            // the callers' UTF-8 byte count of the result steps over the same bytes; the
            // terminator is not part of the result.
            byte[] bytes = new byte[length];
            Marshal.Copy(position, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        //========================================================================================
        /// <summary> Read resply from Portmanager </summary>
        private int ReadBlockFunctionData(ref IntPtr functionData)
        {
            // Blocks until the runtime sends the next block call; the byte count is checked and
            // then returned unchanged as the size of the message.
            int messageSize = BlockFuncChannel.ReadData(ref functionData);
            CheckCommunicationChannelFunctionErrors(BlockFuncChannel, messageSize);

            return messageSize;
        }

        //========================================================================================

        private void WriteBlockFunctionReplyData(IntPtr replyData, ulong replyDataSize)
        {
            // Sends the reply for the current request; the size travels as an unsigned 64-bit
            // count.
            int size = BlockFuncChannel.WriteData(replyData, replyDataSize);
            CheckCommunicationChannelFunctionErrors(BlockFuncChannel, size);
        }

        //========================================================================================

        private void CheckCommunicationChannelFunctionErrors(CommunicationChannel.CommunicationChannel channel, int returnedSizeCheck)
        {
            // Zero or a negative value from a read or write means the channel failed; any positive
            // count passes through untouched.
            if (returnedSizeCheck <= 0) //Error in Communication Channel
            {
                // The error text is fetched into a 255-byte unmanaged buffer, with len passed by
                // reference as its capacity.
                UInt64 len = 255;
                IntPtr errmsgBuffer = Marshal.AllocHGlobal((int)len);
                int tempretlen = channel.GetChannelOption(CommunicationChannel.CommunicationChannel.Options.Error, errmsgBuffer, ref len);
                // The buffer is decoded as an ANSI string up to its first zero byte and released
                // before the exception is thrown.
                string errmsg = Marshal.PtrToStringAnsi(errmsgBuffer);
                Marshal.FreeHGlobal(errmsgBuffer);
                // A negative result from the option query replaces whatever was decoded with a
                // fixed message.
                if (tempretlen < 0)
                {
                    //Error occurred during Read/Write Data in Communication Channel but error message was too big to retrieve it
                    errmsg = "Error occurred during Read/Write Data in Communication Channel but error message was too big to retrieve it";
                }
                // Every failure path ends in this exception type; the worker loop turns it into an
                // error reply, while the request methods pass it up to their callers.
                throw new CommunicationChannelException(errmsg);
            }
        }

        /// <summary>
        ///  Set the thread to end mode
        /// </summary>
        private void StopThreadRunner()
        {
            // set runtime callback method in ENDING MODE
            RuntimeFunctionType func = RuntimeFunctionType.Stopped;

            // The stop request holds only the Stopped function id, converted as an int, with no
            // block id.
            byte[] dataStopRcv = new byte[sizeof(RuntimeFunctionType)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(dataStopRcv, ref bufferIndex, (int)func);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(dataStopRcv);

            IntPtr retval = IntPtr.Zero;
            // Waiting for the reply makes the stop synchronous: the method returns only after the
            // runtime has answered, and an error reply throws from here.
            ReadRuntimeExecutionData(ref retval);

            // The reply memory must be released before the channels are disposed in
            // StopCommunicationChannels.
            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Send request to runtime </summary>
        private void RequestDataFromRuntime(RuntimeFunctionType func)
        {
            // Request layout shared by many calls: the function id as an int, then the block id as
            // UTF-8 with a zero terminator. For a block id Blk7 the buffer is
            // sizeof(RuntimeFunctionType) + 4 + 1 bytes.
            String BlockId = GetBlockId();
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);

            // Only the write happens here; the caller must read the reply and call
            // FreeChannelMemory before the next request on RuntimeChannel.
            WriteRuntimeExecutionFunction(data);
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override string GetBlockTypeName()
        {
            // Round trip: request with the block id, read the payload, decode it, then release the
            // channel memory.
            RequestDataFromRuntime(RuntimeFunctionType.GetBlockTypeName);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // All recvSize payload bytes are copied and decoded as UTF-8.
            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            String retVal = Encoding.UTF8.GetString(temp);

            // The channel memory is released only after the payload has been copied into the
            // managed array, since valueFromRuntime points into that memory.
            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override string GetTestProcedureName()
        {
            // This request holds only the function id; no block id is sent.
            RuntimeFunctionType func = RuntimeFunctionType.GetTestProcedure;
            byte[] data = new byte[sizeof(RuntimeFunctionType)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The payload is decoded in full as UTF-8 before the channel memory is released.
            String retVal = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetGlobalScpiDebugLevel()
        {
            // The level request carries the block id through RequestDataFromRuntime.
            RequestDataFromRuntime(RuntimeFunctionType.GetGlobalScpiDebugLevel);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The level is the first four bytes of the payload read as an int; the payload size is
            // not needed for that.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetGlobalScpiDebugLevel(eScpiDebugLevel Level)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetGlobalScpiDebugLevel;
            String BlockId = GetBlockId();
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eScpiDebugLevel)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)Level);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // The reply carries no data, but reading it completes the exchange, and an error reply
            // throws here instead of being lost.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override eLogLevel GetGlobalLogLevel()
        {
            RequestDataFromRuntime(RuntimeFunctionType.GetGlobalLogLevel);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The int is read from the first four payload bytes.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            // The cast to eLogLevel does no range check, so any value the runtime sends is
            // returned as is.
            return (eLogLevel)retVal;
        }

        //==============================================================================
        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetBlockLogLevel(eLogLevel Level)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetBlockLogLevel;
            String BlockId = GetBlockId();
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eLogLevel)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)Level);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Reading the reply keeps the request and reply sequence on RuntimeChannel in step for
            // the next call.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override bool GetForceCommand()
        {
            RequestDataFromRuntime(RuntimeFunctionType.GetForceCommand);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // Only the first payload byte matters: any non-zero byte reads as true.
            bool retVal = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetForceCommand(bool forceCommand)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetForceCommand;
            String BlockId = GetBlockId();
            // Layout: function id, block id with terminator, then one byte for the flag.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(Boolean)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            // The flag is written last into the slot reserved by sizeof(Boolean).
            MessageMarshaler.Convert(data, ref bufferIndex, forceCommand);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override string GetFirmwareVersion()
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetFirmwareVersion;
            String BlockId = GetBlockId();
            // Same request layout as RequestDataFromRuntime, built inline here.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The version text is the whole payload decoded as UTF-8.
            String retVal = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetFirmwareVersion(String Version)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetFirmwareVersion;
            String BlockId = GetBlockId();
            // Two strings follow the function id, each with its own terminator; a block id B and
            // version 1.2 take 2 + 4 bytes.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(Version) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, Version);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override String GetPath(eQuickStepPath path)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetPath;
            // The path selector is sent as an int right after the function id; no block id is
            // included.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)path);
            WriteRuntimeExecutionFunction(data);

            // request path from runtime				
            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // One byte fewer than the payload is decoded, so the last byte of the reply is left
            // out of the string; a 6-byte payload gives a 5-byte path.
            String retVal = Encoding.UTF8.GetString(temp, 0, recvSize - 1);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override MsgDataBase SetMsgDataBase(String blockId, int size)
        {
            // Builds a header carrying the block's current repetition, step, layer and sweep, so
            // outgoing messages inherit the context last stored by a MessageArrived call.
            MsgDataBase msgDataBase = new MsgDataBase();
            msgDataBase.RepNumber = BlockDefBase.GetRepetitionNumber();
            msgDataBase.SeqId = BlockDefBase.GetTestStepId();
            msgDataBase.SeqNumber = BlockDefBase.GetTestStepNumber();
            msgDataBase.SweepId = BlockDefBase.GetSweepId();
            msgDataBase.Layer = (byte)BlockDefBase.GetLayerLevel();
            // StructSize is the fixed header size plus the user payload; with 16 user bytes it is
            // SizeOf(MsgDataBase) + 16.
            msgDataBase.StructSize = Marshal.SizeOf(typeof(MsgDataBase)) + size;
            msgDataBase.BlockFunctionId = -1;
            // UserData always has at least one element: a size of 0 still yields a one-element
            // array.
            msgDataBase.UserData = new char[(size == 0) ? 1 : size];

            return msgDataBase;
        }

        //========================================================================================

        public MsgDataBase SetMsgDataBase(int size)
        {
            // Produces a header whose context values and StructSize are all zero; only UserData is
            // sized, with the same one-element minimum.
            MsgDataBase msgDataBase = new MsgDataBase();
            msgDataBase.RepNumber = 0;
            msgDataBase.SeqId = 0;
            msgDataBase.SeqNumber = 0;
            msgDataBase.SweepId = 0;
            msgDataBase.Layer = 0;
            msgDataBase.StructSize = 0;
            msgDataBase.BlockFunctionId = -1;
            msgDataBase.UserData = new char[(size == 0) ? 1 : size];

            return msgDataBase;
        }

        //==============================================================================

        public MsgDataBase SetMsgDataBaseCheckBlock(int size)
        {
            // Header for CheckBlock replies: repetition and sequence fixed at 1, sweep 0, block
            // layer, and a StructSize one byte less than the header plus size.
            MsgDataBase msgDataBase = new MsgDataBase();
            msgDataBase.RepNumber = 1;
            msgDataBase.SeqId = 1;
            msgDataBase.SeqNumber = 1;
            msgDataBase.SweepId = 0;
            msgDataBase.Layer = (byte)eLayerLevel.Block;
            // With a 12-byte reply StructSize is SizeOf(MsgDataBase) + 11.
            msgDataBase.StructSize = Marshal.SizeOf(typeof(MsgDataBase)) + size - 1;
            msgDataBase.BlockFunctionId = -1;
            msgDataBase.UserData = new char[(size == 0) ? 1 : size];

            return msgDataBase;
        }

        //==============================================================================

        public MsgDataBase SetMsgDataBaseCatch()
        {
            // Header for catch replies: the same fixed context but at the runtime layer, with only
            // the one-element UserData, so StructSize equals the bare header size.
            MsgDataBase msgDataBase = new MsgDataBase();
            msgDataBase.RepNumber = 1;
            msgDataBase.SeqId = 1;
            msgDataBase.SeqNumber = 1;
            msgDataBase.SweepId = 0;
            msgDataBase.Layer = (byte)eLayerLevel.Runtime;
            msgDataBase.StructSize = Marshal.SizeOf(typeof(MsgDataBase));
            msgDataBase.BlockFunctionId = -1;
            msgDataBase.UserData = new char[1];

            return msgDataBase;
        }

        //========================================================================================

        public override int PrepareData(ref IntPtr pDataBase, int userDatasize)
        {
            // Allocates unmanaged memory of StructSize bytes and marshals the header into it; the
            // caller owns pDataBase and releases it with FreeHGlobal, as the IAllocatable send
            // methods do after writing.
            MsgDataBase database = SetMsgDataBase(GetBlockId(), userDatasize);
            pDataBase = Marshal.AllocHGlobal(database.StructSize);
            Marshal.StructureToPtr(database, pDataBase, false);
            // The returned size counts the header plus the user payload and is what the send
            // methods use to size their buffers.
            return database.StructSize;
        }

        //========================================================================================
        /// <summary> Prepare message data to send, overwritten from RuntimeWrapperBase </summary>
        public override int PrepareData<T>(ref String Msg, ref IntPtr pDataBase, ref IntPtr pUserData)
        {
            // Only computes a size, SizeOf(T) plus the character count of Msg; none of the
            // pointers is touched. A 20-byte T and a 5-character message give 25.
            return Marshal.SizeOf(typeof(T)) + Msg.Length;
        }

        //========================================================================================

        /// <summary> Not Needed for QS (oly for QSLab) </summary>
        public override int GetStructsize(IntPtr ptr)
        {
            // Reads the 32-bit value stored 8 bytes before ptr and subtracts SizeOf(MsgDataBase) -
            // 1; a stored value of SizeOf(MsgDataBase) + 15 gives 16.
            return (int)(Marshal.ReadInt32(IntPtr.Add(ptr, -8)) - (Marshal.SizeOf(typeof(MsgDataBase)) - 1));       // pointer not supported by Marshaler
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendReply(ref IntPtr Replier, String Identity, Object Msg)
        {
            IntPtr pReply = Marshal.AllocHGlobal(Marshal.SizeOf(Msg));
            Marshal.StructureToPtr(Msg, pReply, false); // convert data
            // The message header comes first, the user data after it: sent as SendReplyMsgData.
            SendReplyMsgData(ref Replier, Identity, pReply, IntPtr.Add(pReply, Marshal.SizeOf(typeof(MsgDataBase)) - 1), Marshal.SizeOf(Msg) + 1);
            Marshal.FreeHGlobal(pReply);
        }

        //========================================================================================

        /// <summary> Not Needed for QS (oly for QSLab) </summary>
        public override void FreeMessageRuntime(IntPtr UserData)
        {
            // Releases HGlobal memory such as the buffers returned by SendSyncMsg,
            // WaitForAsyncReply or GetCompleteMessage.
            Marshal.FreeHGlobal(UserData); // free memory
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendLogExecution(String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendLogExecution;
            String BlockId = GetBlockId();
            // The log text follows the block id, each with a terminator; sizes count UTF-8 bytes,
            // so a character that encodes to two bytes adds two.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Waiting for the acknowledgement means the log line has been accepted by the runtime
            // before the method returns.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendLogConsole(eLogLevel LogLvl, String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendLogConsole;
            String BlockId = GetBlockId();
            // The log level sits between block id and text as an int; sizeof(eLogLevel) reserves
            // its slot.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eLogLevel) + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)LogLvl);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // As with the other log calls, an error reply from the runtime surfaces here as an
            // exception.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendLogConsole(eLogLevel LogLvl, eLogColor Color, String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendLogConsoleColored;
            String BlockId = GetBlockId();
            // The colored form adds the color as a second int after the level and uses its own
            // function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eLogLevel) + sizeof(eLogColor) + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)LogLvl);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)Color);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogConsole(eLogLevel logLvl, String text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogConsole;
            String BlockId = GetBlockId();
            // Same layout as the plain console log, sent under the SendSyncLogConsole function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eLogLevel) + Encoding.UTF8.GetByteCount(text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)logLvl);
            MessageMarshaler.Convert(data, ref bufferIndex, text);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogConsole(eLogLevel logLvl, eLogColor color, String text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogConsoleWithColor;
            String BlockId = GetBlockId();
            // Same layout as the colored console log, sent under the SendSyncLogConsoleWithColor
            // function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eLogLevel) + sizeof(eLogColor) + Encoding.UTF8.GetByteCount(text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)logLvl);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)color);
            MessageMarshaler.Convert(data, ref bufferIndex, text);

            // remove blocking read in QS
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogResultString;
            String BlockId = GetBlockId();
            // The block function name from the base class travels with every result, placed after
            // the result file type.
            String BlockFunctionName = GetBlockFunctionName();
            // Layout: function id, block id, file type as int, function name, column, unit and
            // result, each string UTF-8 with a terminator. With an empty name, column, unit and
            // result, the four strings add 4 bytes, one terminator each.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + Encoding.UTF8.GetByteCount(Result) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            // Same layout as the sync string result; only the function id differs.
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncLogResultString;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + Encoding.UTF8.GetByteCount(Result) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        //========================================================================================

        // STA_1662  - Reading double with 2 digits after comma
        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogResultDouble;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // Numeric results replace the result string with the decimal places as an int and the
            // raw 8-byte double, neither of them terminated.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(int) + sizeof(double)];

            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, DecimalPlaces);
            // The double is written last, filling the sizeof(double) slot at the end of the
            // buffer.
            MessageMarshaler.Convert(data, ref bufferIndex, dResult);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncLogResultDouble;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // Same layout as the sync double result under the async function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(int) + sizeof(double)];

            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, DecimalPlaces);
            MessageMarshaler.Convert(data, ref bufferIndex, dResult);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogResultInt;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // The int result takes four bytes where the string variants carry a terminated result
            // text.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(int)];

            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncLogResultInt;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // Same layout as the sync int result under the async function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(int)];

            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncLogResultByte;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // The byte variant reserves a single byte for the result.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(byte)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncLogResultByte;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // Same layout as the sync byte result under the async function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(eResultFileType) + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + Encoding.UTF8.GetByteCount(Column) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(byte)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)eType);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, Column);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Result);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double SendSyncGetPathLoss(String PathId, double Frequency, double Level)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SyncGetPathLoss;
            String BlockId = GetBlockId();
            // The path id string is followed by frequency and level as two raw doubles.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PathId) + 1 + sizeof(double) + sizeof(double)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PathId);
            MessageMarshaler.Convert(data, ref bufferIndex, Frequency);
            MessageMarshaler.Convert(data, ref bufferIndex, Level);

            WriteRuntimeExecutionFunction(data);

            // request path from runtime				
            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The payload is an 8-byte double; BitConverter reads the first eight bytes of the
            // copied array.
            double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr WaitForAsyncReply(String PortId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.WaitForAsyncReplyPortId;
            String BlockId = GetBlockId();
            // Sends block id and port id under WaitForAsyncReplyPortId; the call returns only when
            // the runtime answers.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            WriteRuntimeExecutionFunction(data);

            // request path from runtime				
            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // The result is new HGlobal memory that the caller must release, for example with
            // FreeMessageRuntime. Its length is the payload size minus SizeOf(MsgDataBase) minus
            // 1, so a payload of SizeOf(MsgDataBase) + 41 bytes gives a 40-byte buffer.
            IntPtr retval = Marshal.AllocHGlobal(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            // The copy starts 25 bytes into the payload and moves the bytes out of channel memory,
            // so the result remains valid after FreeChannelMemory.
            CopyMemory(retval, IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1), (uint)(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1));

            RuntimeChannel.FreeChannelMemory();

            return retval;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override R WaitForAsyncReply<R>(String portId)
        {
            String blockId = GetBlockId();

            RuntimeFunctionType func = RuntimeFunctionType.WaitForAsyncReplyPortId;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(blockId) + 1 + Encoding.UTF8.GetByteCount(portId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, blockId);
            MessageMarshaler.Convert(data, ref bufferIndex, portId);
            WriteRuntimeExecutionFunction(data);

            // request path from runtime				
            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // R is built through a constructor that takes one IntPtr, given a pointer 25 bytes
            // into the payload; Activator throws MissingMethodException when R has no such
            // constructor.
            IntPtr ptrDatabase = IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            object retval = Activator.CreateInstance(typeof(R), ptrDatabase);

            // The instance has already been constructed from the payload when the channel memory
            // is released here.
            RuntimeChannel.FreeChannelMemory();

            return (R)retval;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr WaitForAnyAsyncReply()
        {
            RuntimeFunctionType func = RuntimeFunctionType.WaitForAsyncReply;
            String BlockId = GetBlockId();
            // Same request as the port-specific wait but without a port id, sent under
            // WaitForAsyncReply.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            WriteRuntimeExecutionFunction(data);

            // request path from runtime				
            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // The same length and offset rule as WaitForAsyncReply applies, and the caller owns
            // the returned buffer.
            IntPtr retval = Marshal.AllocHGlobal(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            CopyMemory(retval, IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1), (uint)(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1));

            RuntimeChannel.FreeChannelMemory();

            return retval;
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int CreateTrace(String TraceName)
        {
            RuntimeFunctionType func = RuntimeFunctionType.CreateTrace;
            // The trace name is the only argument; no block id is sent.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(TraceName) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, TraceName);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);
            // The first payload int is the trace id that the other trace calls use to address this
            // trace.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void DeleteTrace(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.DeleteTrace;
            // Trace calls address a trace by the int id from CreateTrace rather than by block id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetTraceUnitLine(int Id, String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetTraceUnit;
            // Layout: function id, trace id, then the text with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetTraceHeaderLine(int Id, String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetTraceHeader;
            // Same layout as SetTraceUnitLine under the SetTraceHeader function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceCommentLine(int Id, String Text)
        {
            RuntimeFunctionType func = RuntimeFunctionType.AddTraceComment;
            // Same layout again, under the AddTraceComment function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Text) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            MessageMarshaler.Convert(data, ref bufferIndex, Text);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceColumnFromVector(int Id, List<String> StringVector, String Header = "") // set default parameter for Header
        {
            // The strings are joined with semicolons and sent as one column; the items 1, 2 and 3
            // become 1;2;3 with no trailing separator.
            AddTraceColumnFromString(Id, String.Join(";", StringVector.ToArray()), ';', Header);
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceColumnFromVector(int Id, List<String> StringVector, String Header, String Unit, int Digit)
        {
            // With unit and digit count the joined string goes to the extended overload.
            AddTraceColumnFromString(Id, String.Join(";", StringVector.ToArray()), ';', Header, Unit, Digit);
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceColumnFromDataVector<T>(int Id, List<T> DataVector, String Header, String Unit, int Digit)
        {
            // Each element's ToString is followed by a semicolon, so the items 1 and 2 give 1;2;
            // with a trailing separator, unlike the string-list overloads.
            String temp = "";
            foreach (T d in DataVector) // third lines with data
            {
                String str = d.ToString();
                // The string grows by concatenation, copying the accumulated text on every
                // element.
                temp = temp + str + ";";
            }
            AddTraceColumnFromString(Id, temp, ';', Header, Unit, Digit);
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceColumnFromString(int Id, String InputString, char Separator, String Header = "") // set default parameter for Header
        {
            RuntimeFunctionType func = RuntimeFunctionType.AddTraceColumnFromString;
            // Layout: function id, trace id, input with terminator, one byte for the separator,
            // then the header with terminator; an empty header still adds one terminator byte.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(InputString) + 1 + 1 + Encoding.UTF8.GetByteCount(Header) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            MessageMarshaler.Convert(data, ref bufferIndex, InputString);
            MessageMarshaler.Convert(data, ref bufferIndex, Separator);
            MessageMarshaler.Convert(data, ref bufferIndex, Header);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void AddTraceColumnFromString(int Id, String InputString, char Separator, String Header, String Unit, int Digit)
        {
            RuntimeFunctionType func = RuntimeFunctionType.AddTraceColumnFromStringWithUnitDigits;
            // The UTF-8 byte count of the input, without terminator, is sent as an int ahead of
            // the input itself; for 1;2;3 that count is 5.
            int inputStringLength = Encoding.UTF8.GetByteCount(InputString);
            // Buffer: function id, trace id, input length, input with terminator, one separator
            // byte, header and unit each with terminator, and the digit count as an int.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int) + Encoding.UTF8.GetByteCount(InputString) + 1 + 1 + Encoding.UTF8.GetByteCount(Header) + 1 + Encoding.UTF8.GetByteCount(Unit) + 1 + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            MessageMarshaler.Convert(data, ref bufferIndex, inputStringLength);
            MessageMarshaler.Convert(data, ref bufferIndex, InputString);
            MessageMarshaler.Convert(data, ref bufferIndex, Separator);
            MessageMarshaler.Convert(data, ref bufferIndex, Header);
            MessageMarshaler.Convert(data, ref bufferIndex, Unit);
            MessageMarshaler.Convert(data, ref bufferIndex, Digit);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override void SendAsyncLogTrace(int TraceId, bool appendIterationId, string subfolderName)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncLogTrace;
            String BlockId = GetBlockId();
            String BlockFunctionName = GetBlockFunctionName();
            // Layout: block id, function name, trace id, one byte for appendIterationId, then the
            // subfolder name, each string with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(BlockFunctionName) + 1 + sizeof(int) + sizeof(bool) + Encoding.UTF8.GetByteCount(subfolderName) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockFunctionName);
            MessageMarshaler.Convert(data, ref bufferIndex, TraceId);
            MessageMarshaler.Convert(data, ref bufferIndex, appendIterationId);
            MessageMarshaler.Convert(data, ref bufferIndex, subfolderName);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaOpenConn(string resourceString, ref int Id, UInt32 timeout = 2000)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaOpenConn;
            String BlockId = GetBlockId();

            // The resource string comes before the block id in this request, and the timeout
            // follows as a 32-bit int.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(resourceString) + 1 + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, resourceString);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            // The unchecked cast wraps a timeout above int.MaxValue to a negative int.
            MessageMarshaler.Convert(data, ref bufferIndex, (int)timeout);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);
            // The reply holds two ints: the status code first, then the connection id that is
            // written to Id.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            valueFromRuntime = IntPtr.Add(valueFromRuntime, sizeof(int));
            Id = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaReadConn(int visaConnId, ref String readStr, int readLength)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaRead;
            // Connection id and requested read length follow the function id as two ints.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, readLength);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The reply is a status int followed by a zero-terminated string.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);
            // The string length is found by scanning for the zero byte; only the bytes before it
            // are decoded as UTF-8.
            int it = 0;
            while (Marshal.ReadByte(valueFromRuntime, it) != 0)        // marshaler does not support pointer
            {
                ++it;
            }
            byte[] temp = new byte[it];
            Marshal.Copy(valueFromRuntime, temp, 0, it);
            readStr = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaCloseConn(int visaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaCloseConn;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The status code is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaWriteConn(int VisaConnId, String WriteStr)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaWrite;
            // Buffer: function id, connection id, a length slot, then the text with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int) + Encoding.UTF8.GetByteCount(WriteStr) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            // Text writes put -1 in the length slot; the binary variant below puts the real byte
            // count there under the same VisaWrite function id.
            MessageMarshaler.Convert(data, ref bufferIndex, -1);
            MessageMarshaler.Convert(data, ref bufferIndex, WriteStr);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The write status is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);

            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        public override int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaWrite;
            // The binary payload is copied raw from WriteStr, WriteLength bytes with no
            // terminator, and the length slot carries WriteLength.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int) + WriteLength];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, WriteLength);
            MessageMarshaler.Convert(data, ref bufferIndex, WriteStr, WriteLength);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // As in the text write, the status is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);

            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaGetStatus(int VisaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaSpollConn;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The status value is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaQueryConn(int VisaConnId, String WriteStr, ref String readStr, int readLength)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaQuery;
            // Layout: connection id, command text with terminator, then the read length as an int.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(WriteStr) + 1 + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, WriteStr);
            MessageMarshaler.Convert(data, ref bufferIndex, readLength);

            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);


            // The reply layout matches VisaReadConn: a status int, then zero-terminated text
            // decoded as UTF-8.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);

            int it = 0;
            while (Marshal.ReadByte(valueFromRuntime, it) != 0)        // marshaler does not support pointer
            {
                ++it;
            }
            byte[] temp = new byte[it];
            Marshal.Copy(valueFromRuntime, temp, 0, it);
            readStr = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void VisaResetStatus(int VisaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaResetStatus;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override IntPtr VisaReadConnBinary(int visaConnId, ref int sizeData, ref int status)
        {
            // Two round trips: the available byte count first, then the data. A count of 0 returns
            // IntPtr.Zero at once and leaves status unchanged.
            sizeData = VisaGetBufferSizeBinary(visaConnId);
            if (sizeData == 0)
            {
                return IntPtr.Zero;
            }
            // The buffer is two bytes larger than the reported size; it is returned to the caller,
            // who releases it with FreeHGlobal.
            IntPtr readBuffer = Marshal.AllocHGlobal(sizeData + 2);

            // status receives the first int of the second reply.
            status = VisaGetBufferBinary(visaConnId, readBuffer, sizeData);

            return readBuffer;
        }

        //========================================================================================

        private int VisaGetBufferSizeBinary(int VisaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetAvailableData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The available byte count is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        private int VisaGetBufferBinary(int VisaConnId, IntPtr readBuffer, int BufferSize)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetAvailableUntilTerminationChar;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            // Connection id and the size from VisaGetBufferSizeBinary are sent as two ints.
            MessageMarshaler.Convert(data, ref bufferIndex, BufferSize);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);
            // The BufferSize data bytes after the status int are copied into readBuffer before the
            // reply memory is freed.
            CopyMemory(readBuffer, valueFromRuntime, (uint)BufferSize);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaSaveErrorQueue(int VisaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.WriteSaveErrorQueue;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The status code is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaWriteAndWaitTillDone(int VisaConnId, String WriteStr, int TimeoutmSec, bool WaitForever)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaWriteAndWait;
            // Layout: connection id, command with terminator, timeout in milliseconds as an int,
            // and one byte for WaitForever.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(WriteStr) + 1 + sizeof(int) + sizeof(byte)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, WriteStr);
            MessageMarshaler.Convert(data, ref bufferIndex, TimeoutmSec);
            MessageMarshaler.Convert(data, ref bufferIndex, WaitForever);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The status code is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override Boolean VisaCheckOption(int visaConnId /* conn_id */, String option /* char _FAR * */)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaCheckOption;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(option) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, option);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // Only the first payload byte is read; any non-zero value gives true.
            byte[] temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            Boolean retVal = BitConverter.ToBoolean(temp, 0);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaReadUntilBufferEmpty(int VisaConnId, ref String readStr)
        {
            // Two requests: the first asks how many bytes are available, the second fetches
            // exactly that many; the status of the second is returned.
            int bufferSize = VisaGetBufferSize(VisaConnId);
            return VisaGetBuffer(VisaConnId, ref readStr, bufferSize);
        }

        //========================================================================================

        private int VisaGetBufferSize(int visaConnId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetAvailableUntilEndCharacter;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The available byte count is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        private int VisaGetBuffer(int visaConnId, ref String readStr, int bufferSize)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetAvailableUntilEndCharacter2;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, bufferSize);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);
            // Exactly bufferSize bytes after the status int are decoded, including any zero bytes
            // among them; a size of 0 yields an empty string.
            byte[] temp = new byte[bufferSize];
            Marshal.Copy(valueFromRuntime, temp, 0, bufferSize);
            readStr = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void VisaGetResource(int visaConnId, ref String address)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetResource;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // The whole payload is decoded as the resource address.
            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            address = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void VisaGetSavedErrors(int visaConnId, ref String buf , int bufsz)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaGetErrorQueue;
            // bufsz is passed to the runtime after the connection id; whatever payload comes back
            // is decoded in full into buf.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, visaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, bufsz);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            buf = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaConnGetAttr(int VisaConnId, UInt32 attrName, ref UInt64 attrValue)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaConnGetAttr;
            // The attribute name travels as a 32-bit int.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)attrName);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);
            // Only 32 bits of the value are read; widening the signed int to ulong sign-extends,
            // so -1 becomes UInt64.MaxValue.
            attrValue = (ulong)Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int VisaConnSetAttr(int VisaConnId, UInt32 attrName, UInt64 attrValue)
        {
            RuntimeFunctionType func = RuntimeFunctionType.VisaConnSetAttr;
            // The value is sent as a 64-bit long, while VisaConnGetAttr reads back only 32 bits.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + sizeof(int) + sizeof(long)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, VisaConnId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)attrName);
            MessageMarshaler.Convert(data, ref bufferIndex, (long)attrValue);

            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int SnpCreateReader()
        {
            RuntimeFunctionType func = RuntimeFunctionType.SnpCreateReader;
            // Only the function id is sent; no block id travels with Snp requests.
            byte[] data = new byte[sizeof(RuntimeFunctionType)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);
            // The first payload int is the reader id that addresses this reader in the later Snp
            // calls.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SnpDeleteSnpReader(int ReaderId)
        {
            // Deleting sends only the reader id; the reply carries no data.
            RuntimeFunctionType func = RuntimeFunctionType.SnpDeleteReader;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, ReaderId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double SnpGetAbsValue(int ReaderId, String Path, double frequency_Hz, int Port1, int Port2)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SnpGetAbsValue;
            // Layout: reader id, path with terminator, frequency in Hz as a double, then both port
            // numbers as ints.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Path) + 1 + sizeof(double) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, ReaderId);
            MessageMarshaler.Convert(data, ref bufferIndex, Path);
            MessageMarshaler.Convert(data, ref bufferIndex, frequency_Hz);
            MessageMarshaler.Convert(data, ref bufferIndex, Port1);
            MessageMarshaler.Convert(data, ref bufferIndex, Port2);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The magnitude is the first eight payload bytes as a double.
            double retVal = BitConverter.ToDouble(temp, 0);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SnpGetComplexValue(int ReaderId, String Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SnpGetComplexValue;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Path) + 1 + sizeof(double) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, ReaderId);
            MessageMarshaler.Convert(data, ref bufferIndex, Path);
            MessageMarshaler.Convert(data, ref bufferIndex, frequency_Hz);
            MessageMarshaler.Convert(data, ref bufferIndex, Port1);
            MessageMarshaler.Convert(data, ref bufferIndex, Port2);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The complex value arrives as two consecutive doubles: magnitude at offset 0, phase
            // at offset 8.
            byte[] temp = new byte[8];
            Marshal.Copy(valueFromRuntime, temp, 0, 8);
            ValueAbs = BitConverter.ToDouble(temp, 0);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 8);

            temp = new byte[8];
            Marshal.Copy(valueFromRuntime, temp, 0, 8);
            ValuePhase = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double SnpGetPhase(int ReaderId, String Path, double frequency_Hz, int Port1, int Port2)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SnpGetPhase;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Path) + 1 + sizeof(double) + sizeof(int) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, ReaderId);
            MessageMarshaler.Convert(data, ref bufferIndex, Path);
            MessageMarshaler.Convert(data, ref bufferIndex, frequency_Hz);
            MessageMarshaler.Convert(data, ref bufferIndex, Port1);
            MessageMarshaler.Convert(data, ref bufferIndex, Port2);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The phase is the first eight payload bytes as a double.
            double retVal = BitConverter.ToDouble(temp, 0);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int SnpReadFile(int ReaderId, String Path)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SnpReadFile;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(Path) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, ReaderId);
            MessageMarshaler.Convert(data, ref bufferIndex, Path);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The status is the first int of the reply.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            RuntimeChannel.FreeChannelMemory();
            return retVal;
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int CreateTimer()
        {
            RuntimeFunctionType func = RuntimeFunctionType.CreateTimer;
            // Only the function id is sent; the runtime assigns the timer.
            byte[] data = new byte[sizeof(RuntimeFunctionType)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);
            // The new timer id is the first int of the reply; it addresses the timer in the other
            // timer calls.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int CreateTimerManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.CreateTimerManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            // The caller supplies the id for a manual timer, and the runtime still answers with an
            // int that is returned.
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void DeleteTimer(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.DeleteTimer;
            // Timer calls send only the function id and the timer id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void DeleteTimerManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.DeleteTimerManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double GetElapsedTime(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetElapsedTime;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The elapsed time is the first eight payload bytes read as a double.
            double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double GetElapsedTimeManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetElapsedTimeManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // Decoded like GetElapsedTime, under the manual-timer function id.
            double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double GetElapsedTimeMs(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetElapsedTimeMs;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // Decoded like GetElapsedTime, under the GetElapsedTimeMs function id.
            double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override double GetElapsedTimeMsManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetElapsedTimeMsManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // Decoded like GetElapsedTime, under the GetElapsedTimeMsManual function id.
            double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void StartTimer(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.StartTimer;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Starting a timer needs no reply data; the read only confirms the request or throws
            // on an error reply.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void StartTimerManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.StartTimerManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Same exchange as StartTimer under the manual-timer function id.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void StopTimer(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.StopTimer;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Same exchange as StartTimer under the StopTimer function id.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void StopTimerManual(int Id)
        {
            RuntimeFunctionType func = RuntimeFunctionType.StopTimerManual;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, Id);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            // Same exchange as StartTimer under the StopTimerManual function id.
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamBool;
            // Device parameter requests share one layout: function id, device control id as an
            // int, then the parameter id with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The Boolean value is read from the first payload byte; any non-zero byte is true.
            Boolean retVal = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //=============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamBoolAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // In the AndDirty replies the value comes first and the dirty flag sits in the byte
            // right after it.
            byte[] temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            Boolean retVal = BitConverter.ToBoolean(temp, 0);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 1);

            temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        public override byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamByte;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The byte value is the first payload byte.
            byte retVal = Marshal.ReadByte(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //=============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamByteAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The value is one byte, so the dirty flag is read at offset 1.
            byte retVal = Marshal.ReadByte(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 1);

            Byte[] temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        public override SByte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamChar;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The raw byte is reinterpreted as signed, so 0xFF becomes -1.
            SByte retVal = (SByte)Marshal.ReadByte(valueFromRuntime); // cut first bit

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override SByte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamCharAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // As above the byte is read as signed, and the dirty flag follows at offset 1.
            SByte retVal = (SByte)Marshal.ReadByte(valueFromRuntime); // cut first bit
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 1);

            Byte[] temp = new Byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref string Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamCharPtr;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The whole payload is decoded as the parameter's text.
            Value = Encoding.UTF8.GetString(temp);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref bool IsDirty, ref string Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamCharPtrAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // Reply layout: text, terminator, dirty byte. The text is the payload minus those last
            // two bytes, so a 4-byte payload holding a, b, zero and the flag gives ab.
            byte[] temp = new byte[recvSize - 1 - 1];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize - 1 - 1);
            Value = Encoding.UTF8.GetString(temp);

            // recvSize - 1 is the offset of the final byte, the dirty flag; in the 4-byte example
            // that is offset 3.
            valueFromRuntime = IntPtr.Add(valueFromRuntime, recvSize - 1);
            temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();
        }

        //=============================================================================

        public override Boolean GetDeviceParamDirtyFlag(int DeviceControlId, String DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamDirtyFlag;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The dirty flag is the first payload byte.
            Boolean retVal = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        public override Double GetDeviceParamDouble(int DeviceControlId, String DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamDouble;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The value is the first eight payload bytes read as a double.
            Double retVal = BitConverter.ToDouble(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //=============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override Double GetDeviceParamDouble(int DeviceControlId, String DeviceParameterId, ref Boolean IsDirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamDoubleAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The double takes eight bytes, so the dirty flag is read at offset 8.
            byte[] temp = new byte[8];
            Marshal.Copy(valueFromRuntime, temp, 0, 8);
            Double retVal = BitConverter.ToDouble(temp, 0);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 8);
            temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        public override int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamInt;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The value is the first four payload bytes read as an int.
            int retVal = Marshal.ReadInt32(valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //=============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetDeviceParamInt(int DeviceControlId, String DeviceParameterId, ref Boolean IsDirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.GetDeviceParamIntAndDirty;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // The int takes four bytes and the dirty flag follows at offset 4.
            int retVal = Marshal.ReadInt32(valueFromRuntime);
            valueFromRuntime = IntPtr.Add(valueFromRuntime, 4);

            Byte[] temp = new byte[1];
            Marshal.Copy(valueFromRuntime, temp, 0, 1);
            IsDirty = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================

        public override void SetDeviceParamBool(int DeviceControlId, string DeviceParameterId, bool Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamBool;
            // Set requests extend the shared device-parameter layout with the value; a bool takes
            // one byte.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(Boolean)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override void SetDeviceParamByte(int DeviceControlId, string DeviceParameterId, byte Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamByte;
            // The byte value takes one byte after the parameter id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(byte)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override void SetDeviceParamChar(int DeviceControlId, string DeviceParameterId, SByte Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamChar;
            // The signed value also takes one byte after the parameter id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(byte)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, string Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamCharPtr;
            // The text length is sent as a 64-bit count that includes the terminator; for the
            // value on it is 3.
            long size = Encoding.UTF8.GetByteCount(Value) + 1;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(long) + Encoding.UTF8.GetByteCount(Value) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, size);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetDeviceParamDirtyFlag(int DeviceControlId, String DeviceParameterId, Boolean Dirty)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamDirtyFlag;
            // The dirty flag takes one byte after the parameter id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(Boolean)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Dirty);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override void SetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, double Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamDouble;
            // The double value takes eight bytes after the parameter id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(double)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        public override void SetDeviceParamInt(int DeviceControlId, string DeviceParameterId, int Value)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDeviceParamInt;
            // The int value takes four bytes after the parameter id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int) + Encoding.UTF8.GetByteCount(DeviceParameterId) + 1 + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceParameterId);
            MessageMarshaler.Convert(data, ref bufferIndex, Value);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SetDirtyAllParameters(int DeviceControlId)
        {
            RuntimeFunctionType func = RuntimeFunctionType.SetDirtyAllParameters;
            // Addresses every parameter of one device control, so only the control id follows the
            // function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, DeviceControlId);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SequencerAbort(Phase phase)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.CallSequencerAbort;
            // The phase is sent as an int after the block id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + sizeof(int)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)phase);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void WaitAll()
        {
            // Sent under WaitForAsyncReplyNone with only the block id; the method returns once the
            // runtime answers.
            RuntimeFunctionType func = RuntimeFunctionType.WaitForAsyncReplyNone;
            String BlockId = GetBlockId();
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void WaitDebug()
        {
            // Shows the current process id and the block name through ShowMessageBox, so a
            // debugger can be attached to this process before the block continues.
            int pid = Process.GetCurrentProcess().Id;

            QSForms.ShowMessageBox("Please attach to the process QuickStepBlockSurrogate.exe (ID:" + pid + ") now.",
                                   "Breakpoint in Block " + GetBlockName());
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void WaitDebugOnce()
        {
            // The flag belongs to this instance and is never reset, so only the first call on this
            // wrapper shows the prompt.
            if (WaitDebugHitted == false)
            {
                int pid = Process.GetCurrentProcess().Id;

                QSForms.ShowMessageBox("Please attach to the process QuickStepBlockSurrogate.exe (ID:" + pid + ") now.",
                                       "Breakpoint in Block " + GetBlockName());

                WaitDebugHitted = true;
            }
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void CreateUserBlockCsTest(String BlockId, String BlockName, String TypeName, eLogLevel LogLvl, String XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity)
        {
            CreateUserBlock(RuntimeFunctionType.CreateUserBlockCsTest, BlockId, BlockName, TypeName, LogLvl, XmlBdfString, ReceiveCallback, CoreAffinity);
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void CreateUserBlockCs(String BlockId, String BlockName, String TypeName, eLogLevel LogLvl, String XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity)
        {
            CreateUserBlock(RuntimeFunctionType.CreateUserBlockCs, BlockId, BlockName, TypeName, LogLvl, XmlBdfString, CallbackInterface, CoreAffinity);
        }

        //========================================================================================

        /// <summary> Asks the runtime to create a user block; an error answer throws with the runtime's text </summary>
        private void CreateUserBlock(RuntimeFunctionType func, String BlockId, String BlockName, String TypeName, eLogLevel LogLvl, String XmlBdfString, IntPtr Callback, uint CoreAffinity)
        {
            String OwnBlockId = GetBlockId();
            // Layout: own block id, new block id, name and type name (terminated strings), the
            // level as an int, the BDF string, the callback pointer in pointer-size bytes and the
            // core affinity.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(OwnBlockId) + 1 + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(BlockName) + 1 + Encoding.UTF8.GetByteCount(TypeName) + 1 + sizeof(eLogLevel) + Encoding.UTF8.GetByteCount(XmlBdfString) + 1 + IntPtr.Size + sizeof(uint)];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, OwnBlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockName);
            MessageMarshaler.Convert(data, ref bufferIndex, TypeName);
            MessageMarshaler.Convert(data, ref bufferIndex, (int)LogLvl);
            MessageMarshaler.Convert(data, ref bufferIndex, XmlBdfString);
            byte[] callbackBytes = IntPtr.Size == 8 ? BitConverter.GetBytes(Callback.ToInt64()) : BitConverter.GetBytes(Callback.ToInt32());
            Buffer.BlockCopy(callbackBytes, 0, data, bufferIndex, IntPtr.Size);
            bufferIndex += IntPtr.Size;
            MessageMarshaler.Convert(data, ref bufferIndex, CoreAffinity);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override ICustomerRuntime LoadCustomerRuntime(String CustomerRuntimeFullPath)
        {
            // Always throws; the message includes the current method name taken through
            // reflection.
            throw new Exception("The executed method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " is not supported QuickStep environment. Please do not use this function in DLL mode.");
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override bool RemoteCopy(String CommandFilePath, String IpAddress, String TargetFilePath)
        {
            RuntimeFunctionType func = RuntimeFunctionType.RemoteCopy;
            String BlockId = GetBlockId();
            // Layout: block id, command file path, address and target path, each UTF-8 with a
            // terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(CommandFilePath) + 1 + Encoding.UTF8.GetByteCount(IpAddress) + 1 + Encoding.UTF8.GetByteCount(TargetFilePath) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, CommandFilePath);
            MessageMarshaler.Convert(data, ref bufferIndex, IpAddress);
            MessageMarshaler.Convert(data, ref bufferIndex, TargetFilePath);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            byte[] temp = new byte[recvSize];
            Marshal.Copy(valueFromRuntime, temp, 0, recvSize);
            // The result is the first payload byte; any non-zero value is true.
            bool retVal = BitConverter.ToBoolean(temp, 0);

            RuntimeChannel.FreeChannelMemory();

            return retVal;
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr GetCompleteMessage(MsgDataBase CompleteMessage)
        {
            // The header is marshaled into new HGlobal memory of its marshaled size; the caller
            // owns it and can release it with FreeMessageRuntime.
            IntPtr ptrCompleteMessage = Marshal.AllocHGlobal(Marshal.SizeOf(CompleteMessage));
            Marshal.StructureToPtr(CompleteMessage, ptrCompleteMessage, false);

            return ptrCompleteMessage;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override char[] GetUserData(MsgDataBase CompleteMessage)
        {
            // The returned array is the one referenced by the header, so element changes are
            // visible through every copy of the header.
            return CompleteMessage.UserData;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetEventRepetition(MsgDataBase CompleteMessage)
        {
            // GetEventRepetition and GetRepetition both read RepNumber.
            return CompleteMessage.RepNumber;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetEventSequenceId(MsgDataBase CompleteMessage)
        {
            // This getter returns SeqId, whereas GetEventSequenceNumber and GetSequence return
            // SeqNumber.
            return CompleteMessage.SeqId;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetEventSequenceNumber(MsgDataBase CompleteMessage)
        {
            return CompleteMessage.SeqNumber;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetEventBlockFunctionId(MsgDataBase CompleteMessage)
        {
            // Headers built locally in this class carry -1 here.
            return CompleteMessage.BlockFunctionId;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetEventLayer(MsgDataBase CompleteMessage)
        {
            // Layer is stored as a byte in the header and is widened to int on return.
            return CompleteMessage.Layer;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetRepetition(MsgDataBase CompleteMessage)
        {
            return CompleteMessage.RepNumber;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetSequence(MsgDataBase CompleteMessage)
        {
            return CompleteMessage.SeqNumber;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetBlockFunctionId(MsgDataBase CompleteMessage)
        {
            return CompleteMessage.BlockFunctionId;
        }

        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override int GetSweepId(MsgDataBase CompleteMessage)
        {
            return CompleteMessage.SweepId;
        }

        //==============================================================================
        //==============================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncMsg(String PortId, String Command)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncMsg;
            // Port message layout: block id, port id and command, each UTF-8 with a terminator,
            // sent under SendAsyncMsg.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncMsgData(String PortId, String Command, IntPtr MessageData, IntPtr UserData, int size)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncMsgData;
            // The buffer ends with size bytes reserved for the header and the user data.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);

            // getting data base and what's left to send go to a buffer
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            // With size equal to SizeOf(MsgDataBase) + n, as PrepareData returns, the header copy
            // takes SizeOf(MsgDataBase) - 1 bytes and the user copy n bytes, so one trailing byte
            // of the buffer stays zero; n = 16 gives the header part, 16 user bytes, then the
            // zero.
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(MessageData, data, bufferIndex, sizeMessageData);
            // bufferIndex is not advanced after the header copy, so the user data offset is added
            // directly in this copy.
            Marshal.Copy(UserData, data, bufferIndex + sizeMessageData, sizeDataBuffer);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncMsgString(String PortId, String Command, String Data)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncMsgString;
            // Layout: block id, port id, command and data, each UTF-8 with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + Encoding.UTF8.GetByteCount(Data) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            MessageMarshaler.Convert(data, ref bufferIndex, Data);

            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncReplyMsg(String PortId, String Command)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncReplyMsg;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncReplyMsgData(String PortId, String Command, IntPtr MessageData, IntPtr UserData, int size)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncReplyMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            // getting data base and what's left to send go to a buffer
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            // Same split as SendAsyncMsgData: SizeOf(MsgDataBase) - 1 header bytes, then size
            // minus that minus one bytes of user data.
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(MessageData, data, bufferIndex, sizeMessageData);
            Marshal.Copy(UserData, data, bufferIndex + sizeMessageData, sizeDataBuffer);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncReplyMsgString(String PortId, String Command, String Data)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncReplyMsgString;
            // Layout: block id, port id, command and data, each UTF-8 with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + Encoding.UTF8.GetByteCount(Data) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            MessageMarshaler.Convert(data, ref bufferIndex, Data);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendReplyMsgString(ref IntPtr Replier, String Identity, String ReplyMsg)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendReplyMsgString;
            // The replier handle is embedded after the block id: the pointer-size value that
            // Replier points at in the incoming message is copied, not the pointer itself.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Marshal.SizeOf(Replier) + 1 + Encoding.UTF8.GetByteCount(Identity) + 1 + Encoding.UTF8.GetByteCount(ReplyMsg) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            // Marshal.SizeOf on an IntPtr gives the pointer width, 4 or 8 bytes depending on the
            // process.
            MessageMarshaler.Convert(data, ref bufferIndex, Replier, Marshal.SizeOf(Replier));
            MessageMarshaler.Convert(data, ref bufferIndex, Identity);
            MessageMarshaler.Convert(data, ref bufferIndex, ReplyMsg);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }


        //========================================================================================
        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr SendSyncMsg(String PortId, String Command)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncMsg;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // get data
            IntPtr retval = Marshal.AllocHGlobal(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            // The result is copied from 25 bytes into the payload into new HGlobal memory the
            // caller owns; its length is the payload size minus SizeOf(MsgDataBase) minus 1.
            CopyMemory(retval, IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1), (uint)(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1));

            RuntimeChannel.FreeChannelMemory();

            return retval;
        }

        //========================================================================================
        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr SendSyncMsgData(String PortId, String Command, IntPtr MessageData, IntPtr UserData, int size)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            // getting data base and what's left to send go to a buffer
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            // With size as returned by PrepareData the user copy covers exactly the user payload,
            // as in SendAsyncMsgData.
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(MessageData, data, bufferIndex, sizeMessageData);
            Marshal.Copy(UserData, data, bufferIndex + sizeMessageData, sizeDataBuffer);
            WriteRuntimeExecutionFunction(data);

            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // get data
            IntPtr retval = Marshal.AllocHGlobal(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            // The copy offset, the length rule and caller ownership match SendSyncMsg.
            CopyMemory(retval, IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1), (uint)(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1));

            RuntimeChannel.FreeChannelMemory();

            return retval;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override IntPtr SendSyncMsgString(String PortId, String Command, String Data)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncMsgString;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(PortId) + 1 + Encoding.UTF8.GetByteCount(Command) + 1 + Encoding.UTF8.GetByteCount(Data) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, PortId);
            MessageMarshaler.Convert(data, ref bufferIndex, Command);
            MessageMarshaler.Convert(data, ref bufferIndex, Data);
            WriteRuntimeExecutionFunction(data);


            IntPtr valueFromRuntime = IntPtr.Zero;
            int recvSize = ReadRuntimeExecutionData(ref valueFromRuntime);

            // The result buffer follows the same rule as SendSyncMsg: new HGlobal memory, copied
            // from 25 bytes into the payload.
            IntPtr retval = Marshal.AllocHGlobal(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            CopyMemory(retval, IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1), (uint)(recvSize - Marshal.SizeOf(typeof(MsgDataBase)) - 1));

            RuntimeChannel.FreeChannelMemory();

            return retval;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendSyncSetDutFolderName(String folderName)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SCPISyncSetFolderName;
            // The folder name follows the block id under the SCPISyncSetFolderName function id.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(folderName) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, folderName);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendReplyMsg(ref IntPtr Replier, String Identity, String ReplyMsg)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendReplyMsg;
            // Layout: block id, the replier handle as raw pointer-size bytes, identity and reply
            // text, each string with a terminator.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Marshal.SizeOf(Replier) + 1 + Encoding.UTF8.GetByteCount(Identity) + 1 + Encoding.UTF8.GetByteCount(ReplyMsg) + 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, Replier, Marshal.SizeOf(Replier));
            MessageMarshaler.Convert(data, ref bufferIndex, Identity);
            MessageMarshaler.Convert(data, ref bufferIndex, ReplyMsg);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendReplyMsgData(ref IntPtr Replier, String Identity, IntPtr MessageData, IntPtr UserData, int size)
        {
            String BlockId = GetBlockId();
            RuntimeFunctionType func = RuntimeFunctionType.SendReplyMsgData;
            // After the replier handle come the identity with terminator and size - 1 bytes for
            // header and user data.
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Marshal.SizeOf(Replier) + Encoding.UTF8.GetByteCount(Identity) + 1 + size - 1];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, Replier, Marshal.SizeOf(Replier));
            MessageMarshaler.Convert(data, ref bufferIndex, Identity);

            // getting data base and what's left to send go to a buffer    
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            // SizeOf(MsgDataBase) - 1 header bytes plus size - SizeOf(MsgDataBase) user bytes add
            // up to size - 1, which fills the reserved tail exactly.
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(MessageData, data, bufferIndex, sizeMessageData);
            Marshal.Copy(UserData, data, bufferIndex + sizeMessageData, sizeDataBuffer);
            WriteRuntimeExecutionFunction(data);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncReplyMsgData(String portId, String command, IAllocatable userData)
        {
            String BlockId = GetBlockId();

            // create data which should be written
            IntPtr completeMsg = IntPtr.Zero;
            IntPtr userDataPart = IntPtr.Zero;
            // AllocateMessage hands out the serialized user data in an unmanaged buffer and
            // returns its length; PrepareData then allocates a header sized for it. Both buffers
            // belong to this method and are freed after the write.
            int sizeOfUserData = userData.AllocateMessage(out userDataPart);
            // size is SizeOf(MsgDataBase) + sizeOfUserData, so the copies below leave one zero
            // byte at the end of the buffer, as in the pointer-based overload.
            int size = PrepareData(ref completeMsg, sizeOfUserData);

            // send data to runtime
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncReplyMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(portId) + 1 + Encoding.UTF8.GetByteCount(command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, portId);
            MessageMarshaler.Convert(data, ref bufferIndex, command);

            // getting data base
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            Marshal.Copy(completeMsg, data, bufferIndex, sizeMessageData);
            // Here the cursor is advanced explicitly before the user data copy.
            bufferIndex += sizeMessageData;

            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(userDataPart, data, bufferIndex, sizeDataBuffer);

            WriteRuntimeExecutionFunction(data);

            // free memory
            Marshal.FreeHGlobal(completeMsg);
            // Both unmanaged buffers are released before the reply is read, since their bytes were
            // already copied into data and written.
            Marshal.FreeHGlobal(userDataPart);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendReplyMsgData(ref IntPtr replier, String identity, IAllocatable userData)
        {
            String BlockId = GetBlockId();

            // create data which should be written
            IntPtr completeMsg = IntPtr.Zero;
            IntPtr userDataPart = IntPtr.Zero;
            int sizeOfUserData = userData.AllocateMessage(out userDataPart);
            // Subtracting one makes size equal to SizeOf(MsgDataBase) - 1 + sizeOfUserData, so the
            // two copies fill the buffer exactly; with 16 user bytes the header part is
            // SizeOf(MsgDataBase) - 1 bytes.
            int size = PrepareData(ref completeMsg, sizeOfUserData) - 1;

            // send data to runtime
            RuntimeFunctionType func = RuntimeFunctionType.SendReplyMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Marshal.SizeOf(replier) + Encoding.UTF8.GetByteCount(identity) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, replier, Marshal.SizeOf(replier));
            MessageMarshaler.Convert(data, ref bufferIndex, identity);

            // size - sizeOfUserData is the header part, SizeOf(MsgDataBase) - 1 bytes, followed
            // directly by the user bytes.
            Marshal.Copy(completeMsg, data, bufferIndex, size - sizeOfUserData);
            bufferIndex += size - sizeOfUserData;
            Marshal.Copy(userDataPart, data, bufferIndex, sizeOfUserData);

            WriteRuntimeExecutionFunction(data);

            // free memory
            Marshal.FreeHGlobal(completeMsg);
            // Each pointer is cleared right after its buffer is released.
            completeMsg = IntPtr.Zero;
            Marshal.FreeHGlobal(userDataPart);
            userDataPart = IntPtr.Zero;

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override R SendSyncMsgData<R>(String portId, String command, IAllocatable userData)
        {
            String BlockId = GetBlockId();

            // create data which should be written
            IntPtr completeMsg = IntPtr.Zero;
            IntPtr userDataPart = IntPtr.Zero;
            int sizeOfUserData = userData.AllocateMessage(out userDataPart);
            // Packing matches SendAsyncReplyMsgData: header bytes, user bytes, one trailing zero
            // byte.
            int size = PrepareData(ref completeMsg, sizeOfUserData);

            // send data to runtime
            RuntimeFunctionType func = RuntimeFunctionType.SendSyncMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(portId) + 1 + Encoding.UTF8.GetByteCount(command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, portId);
            MessageMarshaler.Convert(data, ref bufferIndex, command);
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            Marshal.Copy(completeMsg, data, bufferIndex, sizeMessageData);
            bufferIndex += sizeMessageData;
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(userDataPart, data, bufferIndex, sizeDataBuffer);
            WriteRuntimeExecutionFunction(data);

            // free memory
            Marshal.FreeHGlobal(completeMsg);
            // Both buffers are released before the runtime's answer is awaited.
            Marshal.FreeHGlobal(userDataPart);

            IntPtr valueFromRuntime = IntPtr.Zero;
            ReadRuntimeExecutionData(ref valueFromRuntime);

            // R is constructed from a pointer 25 bytes into the payload, as in WaitForAsyncReply<R>,
            // before FreeChannelMemory; its constructor must take a single IntPtr, otherwise
            // Activator throws MissingMethodException.
            IntPtr ptrDatabase = IntPtr.Add(valueFromRuntime, Marshal.SizeOf(typeof(MsgDataBase)) - 1);
            object retval = Activator.CreateInstance(typeof(R), ptrDatabase);

            RuntimeChannel.FreeChannelMemory();

            return (R)retval;
        }

        //========================================================================================

        /// <summary> Overwritten from RuntimeWrapperBase </summary>
        public override void SendAsyncMsgData(String portId, String command, IAllocatable userData)
        {
            String BlockId = GetBlockId();

            // create data which should be written
            IntPtr completeMsg = IntPtr.Zero;
            IntPtr userDataPart = IntPtr.Zero;
            int sizeOfUserData = userData.AllocateMessage(out userDataPart);
            // Same packing as the async reply variant, sent under the SendAsyncMsgData function
            // id.
            int size = PrepareData(ref completeMsg, sizeOfUserData);

            // send data to runtime
            RuntimeFunctionType func = RuntimeFunctionType.SendAsyncMsgData;
            byte[] data = new byte[sizeof(RuntimeFunctionType) + Encoding.UTF8.GetByteCount(BlockId) + 1 + Encoding.UTF8.GetByteCount(portId) + 1 + Encoding.UTF8.GetByteCount(command) + 1 + size];
            int bufferIndex = 0;
            MessageMarshaler.Convert(data, ref bufferIndex, (int)func);
            MessageMarshaler.Convert(data, ref bufferIndex, BlockId);
            MessageMarshaler.Convert(data, ref bufferIndex, portId);
            MessageMarshaler.Convert(data, ref bufferIndex, command);
            int sizeMessageData = Marshal.SizeOf(typeof(MsgDataBase)) - 1;
            Marshal.Copy(completeMsg, data, bufferIndex, sizeMessageData);
            bufferIndex += sizeMessageData;
            int sizeDataBuffer = size - sizeMessageData - 1;
            Marshal.Copy(userDataPart, data, bufferIndex, sizeDataBuffer);
            WriteRuntimeExecutionFunction(data);

            // free memory
            Marshal.FreeHGlobal(completeMsg);
            // As in the other IAllocatable senders, both buffers are released right after the
            // write.
            Marshal.FreeHGlobal(userDataPart);

            IntPtr retval = IntPtr.Zero;
            ReadRuntimeExecutionData(ref retval);

            RuntimeChannel.FreeChannelMemory();
        }

        //========================================================================================

        private delegate void CallbackPointer(String BlockId, String PortId, String Command, String BlockFuncInstanceName, IntPtr Data, IntPtr Replier, String Identity, out IntPtr ReplierReference);

        private delegate Object CatchPointer(String BlockId);

        private delegate Object CheckBlockPointer(String BlockId);
    }
}
