/*
 * One end of a request/reply channel between a block and the sequencer runtime, carried by NetMQ.
 * The side that passes DirectionType.Send binds the endpoint, the side that passes Receive dials
 * it. ReadData blocks for the next message and hands out native memory that stays valid until
 * FreeChannelMemory; failed calls return -1 and leave their text for GetChannelOption.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using NetMQ;
using NetMQ.Sockets;

namespace VelreFen.QuickStep.CommunicationChannel
{
    public class CommunicationChannel : IDisposable
    {
        public enum Pattern
        {
            Request,
            Reply
        }

        public enum DirectionType
        {
            Send,
            Receive
        }

        public enum Options
        {
            Error
        }

        private readonly NetMQSocket Socket;
        /// <summary>
        /// Read and write timeout; -1 waits without limit.
        /// </summary>
        private readonly TimeSpan Timeout;
        private IntPtr Memory = IntPtr.Zero;
        private string LastError = "";

        /// <summary>
        /// Endpoints are NetMQ addresses such as tcp://127.0.0.1:5555 or inproc://name.
        /// </summary>
        public CommunicationChannel(string endpoint, Pattern pattern, DirectionType direction, int timeoutMs)
        {
            Socket = pattern == Pattern.Request ? (NetMQSocket)new RequestSocket() : new ResponseSocket();
            Socket.Options.Linger = TimeSpan.Zero;
            Timeout = timeoutMs < 0 ? System.Threading.Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(timeoutMs);
            try
            {
                if (direction == DirectionType.Send)
                {
                    Socket.Bind(endpoint);
                }
                else
                {
                    Socket.Connect(endpoint);
                }
            }
            catch (Exception e)
            {
                Socket.Dispose();
                throw new CommunicationChannelException("Channel '" + endpoint + "' could not be opened: " + e.Message);
            }
        }

        /// <summary>
        /// Waits for the next message; returns its byte count and points data at a copy of it.
        /// </summary>
        public int ReadData(ref IntPtr data)
        {
            try
            {
                if (!Socket.TryReceiveFrameBytes(Timeout, out byte[] message))
                {
                    LastError = "Timeout while reading from the communication channel";
                    return -1;
                }
                FreeChannelMemory();
                Memory = Marshal.AllocHGlobal(Math.Max(message.Length, 1));
                Marshal.Copy(message, 0, Memory, message.Length);
                data = Memory;
                return message.Length;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return -1;
            }
        }

        public int WriteData(byte[] data)
        {
            try
            {
                if (!Socket.TrySendFrame(Timeout, data))
                {
                    LastError = "Timeout while writing to the communication channel";
                    return -1;
                }
                return data.Length;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return -1;
            }
        }

        public int WriteData(IntPtr data, ulong size)
        {
            byte[] message = new byte[size];
            Marshal.Copy(data, message, 0, (int)size);
            return WriteData(message);
        }

        /// <summary>
        /// Releases the memory of the last message read.
        /// </summary>
        public void FreeChannelMemory()
        {
            if (Memory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Memory);
                Memory = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Writes the last error text, zero terminated, into value; len holds the buffer size and
        /// gets the text length. Returns -1 when the text does not fit.
        /// </summary>
        public int GetChannelOption(Options option, IntPtr value, ref ulong len)
        {
            byte[] text = Encoding.ASCII.GetBytes(LastError + "\0");
            if ((ulong)text.Length > len)
            {
                return -1;
            }
            Marshal.Copy(text, 0, value, text.Length);
            len = (ulong)text.Length - 1;
            return 0;
        }

        public void Dispose()
        {
            Socket.Dispose();
            FreeChannelMemory();
        }
    }

    [Serializable]
    public class CommunicationChannelException : Exception
    {
        public CommunicationChannelException(string message) : base(message) { }
    }
}
