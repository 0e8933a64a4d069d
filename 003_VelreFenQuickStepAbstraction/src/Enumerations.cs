/*
 * Enumerations shared by a block, its runtime wrappers and the sequencer runtime. They travel as
 * 4-byte integers on the channels and in BlockInstanceDllInfo, so the numeric values are fixed by
 * their order here.
 */
namespace VelreFen.QuickStep.Abstraction.Enumerations
{
    /// <summary>
    /// Ordered from the most important to the most verbose, so a message passes a block's filter
    /// when its level is not greater than the block's level. RESULT and TRACE come straight after
    /// DISABLED, so they pass at every enabled block level; LOGALL and LOGERRORALL always pass the
    /// plug-in runtime's filter, not the block's.
    /// </summary>
    public enum eLogLevel
    {
        DISABLED,
        RESULT,
        TRACE,
        LvlError,
        HIGH,
        LOG_LEVEL_INFO,
        Debug,
        Verbose,
        LOGALL,
        LOGERRORALL
    }

    public enum eLogColor
    {
        ORIGINAL,
        WHITE,
        GREEN,
        BLUE,
        MAGENTA,
        YELLOW,
        RED,
        GREY
    }

    public enum BlockExecutionMode
    {
        Standalone,
        CommunicationChannel,
        NotFront
    }

    /// <summary>
    /// Layer a message header is built for: a block's own call or the runtime's.
    /// </summary>
    public enum eLayerLevel
    {
        Block,
        Runtime
    }

    public enum eQuickStepPath
    {
        BIN_Folder
    }

    public enum eResultFileType
    {
        RESULT
    }

    public enum eScpiDebugLevel
    {
        OFF
    }

    public enum Phase
    {
        RUN
    }
}
