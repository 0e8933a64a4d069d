/*
 * Fixed-size records exchanged with native code for console logging, parameter replies, execution
 * messages and typed results. Every struct is packed without padding and keeps its text in inline
 * buffers, so each struct's size and field offsets never change; longer strings are cut to the
 * buffer size minus one character.
 */
using System;
using System.Runtime.InteropServices;

namespace VelreFen.QuickStep.Common.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LogConsoleColorType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 logLevel;

        /// <summary>
        /// This field is the only difference from LogConsoleType and sits before the message.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 logColor;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LogConsoleType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 logLevel;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ParameterReplyType
    {
        /// <summary>
        /// Holds up to 8191 characters plus the terminator, the largest buffer here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendLogExecutionType
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendLogResultDoubleType
    {
        /// <summary>
        /// All three result structs start with resulttype, column and unit in this order, so those
        /// fields sit at the same offsets in each; only the fields after unit differ.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 resulttype;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String column;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String unit;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 digits;

        /// <summary>
        /// With the default ANSI character set and Pack = 1, resulttype is at offset 0, column at
        /// 4, unit at 259, digits at 514 and this double at 518, so it is not 8-byte aligned.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public Double resultdouble;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendLogResultIntType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 resulttype;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String column;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String unit;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 resultint;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendLogResultStringType
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 resulttype;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String column;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String unit;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String message;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StringMsgType
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String message;
    }


}
