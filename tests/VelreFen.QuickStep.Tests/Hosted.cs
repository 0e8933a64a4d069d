using System;
using System.Threading;
using VelreFen.QuickStep.Stubs.QuickStepRuntime;

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// Starts the runtime stand-in on fresh in-process endpoints and hosts a Demo block in it.
    /// </summary>
    internal static class Hosted
    {
        private static int Count;

        internal static Runtime Start(string blockId)
        {
            int n = Interlocked.Increment(ref Count);
            var runtime = new Runtime("inproc://runtime-" + n, "inproc://blockcall-" + n);
            runtime.Host("Demo", blockId);
            return runtime;
        }
    }
}
