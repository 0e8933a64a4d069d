using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelreFen.QuickStep.Tests
{
    /// <summary>
    /// Captures what the code under test writes to the console while it is alive.
    /// </summary>
    public sealed class ConsoleCapture : IDisposable
    {
        private readonly TextWriter Original = Console.Out;
        private readonly StringWriter Writer = new StringWriter();

        public ConsoleCapture()
        {
            Console.SetOut(Writer);
        }

        public string Text => Writer.ToString();

        public void Dispose()
        {
            Console.SetOut(Original);
        }
    }
}
