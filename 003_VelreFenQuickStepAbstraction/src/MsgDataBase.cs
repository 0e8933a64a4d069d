/*
 * Header in front of every message a block exchanges with the runtime: packed, ANSI, 26 bytes,
 * with the user data starting at offset 25 (the first character of UserData).
 */
using System.Runtime.InteropServices;

namespace VelreFen.QuickStep.Abstraction.Runtime
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct MsgDataBase
    {
        public int RepNumber;
        public int SeqId;
        public int SeqNumber;
        public int SweepId;
        public byte Layer;
        /// <summary>
        /// Header plus user data size; read back 8 bytes in front of the user data.
        /// </summary>
        public int StructSize;
        public int BlockFunctionId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] UserData;
    }

    /// <summary>
    /// User data that allocates its own native message memory and returns its size.
    /// </summary>
    public interface IAllocatable
    {
        int AllocateMessage(out System.IntPtr message);
    }
}
