/*
 * Part of the QuickStep sequencer runtime stand-in: the messaging and framework requests. Messages
 * to ports are printed. A sync send is answered at once with a reply message built from the
 * request; an async send that asks for a reply leaves that reply pending on its port until a wait
 * collects it. A reply message is packed like the block's own data messages, the 25-byte header,
 * the user data and the zero byte that ends the StructSize span, plus one closing zero byte, so
 * the wrapper's copy of payload length - SizeOf(MsgDataBase) - 1 bytes from offset 25 is exactly
 * the user data. Text messages are answered with "Reply to <command> from <port>" and their data,
 * terminated; data messages with the user data they sent. Sequencer abort and the DUT folder
 * name are printed and acknowledged; a remote copy is answered true when its command file exists
 * here, and a user block creation is acknowledged when the block library holds the type's DLL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common.Runtime;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime
    {
        /// <summary>
        /// A message the block sent to a port, decoded from its request.
        /// </summary>
        private class PortMessage
        {
            public string BlockId;
            public string PortId;
            public string Command;
            public MessageHeader Header = new MessageHeader();
            public byte[] UserData;
            public string Text;
        }

        /// <summary>
        /// Replies of async sends that asked for one, oldest first, until a wait collects them.
        /// </summary>
        private readonly List<PortMessage> PendingReplies = new List<PortMessage>();

        partial void RegisterMessaging()
        {
            Handlers[RuntimeFunctionType.SendAsyncMsg] = request => SendAsync(request, "SendAsyncMsg", false, false, false);
            Handlers[RuntimeFunctionType.SendAsyncMsgData] = request => SendAsync(request, "SendAsyncMsgData", true, false, false);
            Handlers[RuntimeFunctionType.SendAsyncMsgString] = request => SendAsync(request, "SendAsyncMsgString", false, true, false);
            Handlers[RuntimeFunctionType.SendAsyncReplyMsg] = request => SendAsync(request, "SendAsyncReplyMsg", false, false, true);
            Handlers[RuntimeFunctionType.SendAsyncReplyMsgData] = request => SendAsync(request, "SendAsyncReplyMsgData", true, false, true);
            Handlers[RuntimeFunctionType.SendAsyncReplyMsgString] = request => SendAsync(request, "SendAsyncReplyMsgString", false, true, true);
            Handlers[RuntimeFunctionType.SendSyncMsg] = request => ReplyMessage(Send(request, "SendSyncMsg", false, false));
            Handlers[RuntimeFunctionType.SendSyncMsgData] = request => ReplyMessage(Send(request, "SendSyncMsgData", true, false));
            Handlers[RuntimeFunctionType.SendSyncMsgString] = request => ReplyMessage(Send(request, "SendSyncMsgString", false, true));
            Handlers[RuntimeFunctionType.SendReplyMsg] = request => Reply(request, "SendReplyMsg", false);
            Handlers[RuntimeFunctionType.SendReplyMsgString] = request => Reply(request, "SendReplyMsgString", false);
            Handlers[RuntimeFunctionType.SendReplyMsgData] = request => Reply(request, "SendReplyMsgData", true);
            Handlers[RuntimeFunctionType.WaitForAsyncReplyPortId] = WaitForPort;
            Handlers[RuntimeFunctionType.WaitForAsyncReply] = WaitForAny;
            Handlers[RuntimeFunctionType.WaitForAsyncReplyNone] = WaitAll;
            Handlers[RuntimeFunctionType.CallSequencerAbort] = SequencerAbort;
            Handlers[RuntimeFunctionType.RemoteCopy] = RemoteCopy;
            Handlers[RuntimeFunctionType.SCPISyncSetFolderName] = SetDutFolderName;
            Handlers[RuntimeFunctionType.CreateUserBlockCs] = request => CreateUserBlock(request, "CreateUserBlockCs");
            Handlers[RuntimeFunctionType.CreateUserBlockCsTest] = request => CreateUserBlock(request, "CreateUserBlockCsTest");
        }

        #region Messages to ports

        /// <summary>
        /// Decodes and prints a message to a port: block id, port id and command, then either the
        /// message header and user data, or a data string, or nothing more.
        /// </summary>
        private PortMessage Send(Request request, string name, bool data, bool text)
        {
            var message = new PortMessage { BlockId = request.String(), PortId = request.String(), Command = request.String() };
            string content = "";
            if (data)
            {
                ReadData(request, message);
                content = " " + message.UserData.Length + " bytes " + BitConverter.ToString(message.UserData)
                        + " (rep " + message.Header.RepNumber + " seq " + message.Header.SeqId + "/" + message.Header.SeqNumber
                        + " sweep " + message.Header.SweepId + " layer " + message.Header.Layer + ")";
            }
            else
            {
                message.Text = "Reply to " + message.Command + " from " + message.PortId;
                if (text)
                {
                    string value = request.String();
                    message.Text += ": " + value;
                    content = " '" + value + "'";
                }
                message.UserData = Encoding.UTF8.GetBytes(message.Text + "\0");
            }
            Print(name + " " + message.BlockId + " -> " + message.PortId + " " + message.Command + content);
            return message;
        }

        /// <summary>
        /// An async send; when it asks for a reply, the reply waits on the port for a wait.
        /// </summary>
        private byte[] SendAsync(Request request, string name, bool data, bool text, bool replied)
        {
            PortMessage message = Send(request, name, data, text);
            if (replied)
            {
                PendingReplies.Add(message);
            }
            return new byte[0];
        }

        /// <summary>
        /// Reads the 25-byte message header and the user data its StructSize announces.
        /// </summary>
        private static void ReadData(Request request, PortMessage message)
        {
            MessageHeader header = message.Header;
            header.RepNumber = request.Int();
            header.SeqId = request.Int();
            header.SeqNumber = request.Int();
            header.SweepId = request.Int();
            header.Layer = request.Byte();
            int structSize = request.Int();
            request.Int();
            message.UserData = request.Bytes(Math.Min(structSize - Marshal.SizeOf(typeof(MsgDataBase)), request.Remaining));
        }

        /// <summary>
        /// Builds the reply message to a message: its header values, StructSize for the user data,
        /// the user data, the zero byte ending the span and the closing zero byte.
        /// </summary>
        private static byte[] ReplyMessage(PortMessage message)
        {
            MessageHeader header = message.Header;
            return new Packer().Int(header.RepNumber).Int(header.SeqId).Int(header.SeqNumber).Int(header.SweepId).Byte(header.Layer)
                .Int(Marshal.SizeOf(typeof(MsgDataBase)) + message.UserData.Length).Int(-1)
                .Bytes(message.UserData).Byte(0).Byte(0).ToArray();
        }

        /// <summary>
        /// A reply to a message the runtime sent: block id, the replier handle, identity, then the
        /// reply text or the message header and user data.
        /// </summary>
        private byte[] Reply(Request request, string name, bool data)
        {
            string blockId = request.String();
            long replier = request.Long();
            string identity = request.String();
            string content;
            if (data)
            {
                var message = new PortMessage();
                ReadData(request, message);
                content = message.UserData.Length + " bytes " + BitConverter.ToString(message.UserData);
            }
            else
            {
                content = "'" + request.String() + "'";
            }
            Print(name + " " + blockId + " replier " + replier + " to " + identity + ": " + content);
            return new byte[0];
        }

        #endregion

        #region Waits

        private byte[] WaitForPort(Request request)
        {
            string blockId = request.String();
            string portId = request.String();
            return Collect("WaitForAsyncReply " + blockId + " " + portId, PendingReplies.FirstOrDefault(m => m.BlockId == blockId && m.PortId == portId));
        }

        private byte[] WaitForAny(Request request)
        {
            string blockId = request.String();
            return Collect("WaitForAnyAsyncReply " + blockId, PendingReplies.FirstOrDefault(m => m.BlockId == blockId));
        }

        /// <summary>
        /// Answers a wait with the reply of the oldest matching message; none pending is an error.
        /// </summary>
        private byte[] Collect(string wait, PortMessage message)
        {
            if (message == null)
            {
                throw new Exception(wait + ": no reply pending");
            }
            PendingReplies.Remove(message);
            Print(wait + ": reply to " + message.Command + " from " + message.PortId);
            return ReplyMessage(message);
        }

        /// <summary>
        /// WaitAll: collects every reply still pending for the block.
        /// </summary>
        private byte[] WaitAll(Request request)
        {
            string blockId = request.String();
            int count = PendingReplies.RemoveAll(m => m.BlockId == blockId);
            Print("WaitAll " + blockId + ": " + count + " pending replies collected");
            return new byte[0];
        }

        #endregion

        #region Sequencer and framework control

        private byte[] SequencerAbort(Request request)
        {
            string blockId = request.String();
            Print("SequencerAbort " + blockId + " phase " + (Phase)request.Int());
            return new byte[0];
        }

        private byte[] RemoteCopy(Request request)
        {
            string blockId = request.String();
            string commandFile = request.String();
            string address = request.String();
            string target = request.String();
            // No other machine is reached: the copy counts as done when the command file exists
            // here.
            bool copied = File.Exists(commandFile);
            Print("RemoteCopy " + blockId + " " + commandFile + " to " + address + " " + target + " = " + copied);
            return new Packer().Bool(copied).ToArray();
        }

        /// <summary>
        /// A request to create a user block: acknowledged when the block library holds the type's
        /// DLL, an error naming the type otherwise.
        /// </summary>
        private byte[] CreateUserBlock(Request request, string name)
        {
            string blockId = request.String();
            string newBlockId = request.String();
            string blockName = request.String();
            string typeName = request.String();
            var level = (eLogLevel)request.Int();
            string bdf = request.String();
            long callback = IntPtr.Size == 8 ? request.Long() : request.Int();
            uint affinity = (uint)request.Int();
            Print(name + " " + blockId + ": " + newBlockId + " '" + blockName + "' " + typeName + " " + level + " '" + bdf + "' callback 0x" + callback.ToString("X") + " affinity " + affinity);
            if (!File.Exists(BlockDllPath(typeName)))
            {
                throw new Exception("Block type '" + typeName + "' is not in the block library");
            }
            return new byte[0];
        }

        private byte[] SetDutFolderName(Request request)
        {
            string blockId = request.String();
            Print("SetDutFolderName " + blockId + " '" + request.String() + "'");
            return new byte[0];
        }

        #endregion
    }
}
