/*
 * Replies a block's interface type returns from its static CheckBlock and Catch members. The
 * wrapper marshals a CheckBlock reply into the user data of the answer it sends to the runtime.
 */
using System;
using System.Runtime.InteropServices;

namespace VelreFen.QuickStep.Common.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ReplyCheckBlockType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ReturnCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ReplyCatchType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ReturnCode;
    }
}
