using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Common;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    public class StandaloneTests
    {
        internal static BlockDefinitionBase MakeBlock(string blockId, eLogLevel level = eLogLevel.LOG_LEVEL_INFO, bool emulation = false)
        {
            return new BlockDefinitionBase(new BlockInstanceDllInfo
            {
                BlockId = blockId,
                BlockName = blockId + "Name",
                BlockTypeName = "Demo",
                LogLevel = level,
                EmulationMode = emulation,
                BlockExecMode = BlockExecutionMode.Standalone
            });
        }

        [Fact]
        public void BlockCreatedStandaloneAnnouncesItsMode()
        {
            using (var console = new ConsoleCapture())
            {
                MakeBlock("Blk1");
                Assert.Contains("Blk1 runs in Standalone Mode.", console.Text);
            }
        }
    }
}
