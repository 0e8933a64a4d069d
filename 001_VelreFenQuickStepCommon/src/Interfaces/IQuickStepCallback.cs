/*
 * Declares the callback that routes a received message, with its raw data and replier pointers,
 * and a lookup of a block by its ID.
 */
using System;

namespace VelreFen.QuickStep.Common.Interfaces
{
    public interface IQuickStepCallback
    {
        /// <summary>
        /// Implementations must assign ReplierReference on every return path.
        /// </summary>
        void ReceiveMessageUserCallback(string BlockId, string PortId, string Command, string BlockFuncInstanceName, IntPtr Data, IntPtr Replier, string Identity, out IntPtr ReplierReference);
        Object CheckBlock(string BlockId);
    }
}
