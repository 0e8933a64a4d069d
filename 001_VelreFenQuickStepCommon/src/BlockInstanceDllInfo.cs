/*
 * Describes, in one fixed sequential layout with no padding bytes, the settings handed to a single
 * block instance: fixed-width text identifiers and endpoints, numeric settings, an emulation flag
 * and a runtime wrapper reference.
 */
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using System;
using System.Runtime.InteropServices;

namespace VelreFen.QuickStep.Common
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BlockInstanceDllInfo
    {
        /// <summary>
        /// Each ByValTStr field is an inline 64-character buffer, so longer values are cut off to
        /// leave room for the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string BlockId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string BlockName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string BlockTypeName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string EndpointBlockFunc;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string EndpointRuntime;
        /// <summary>
        /// Enum fields are marshalled as 4-byte integers, so their numeric values must match the
        /// values the native side expects.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public eLogLevel LogLevel;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 CoreAffinity;
        [MarshalAs(UnmanagedType.I4)]
        public BlockExecutionMode BlockExecMode;
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL rather than a single byte.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean EmulationMode;
        public IRuntimeWrapper RuntimeWrapper;
    }
}
