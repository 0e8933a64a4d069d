/*
 * Gives every test block one object through which it reaches the runtime. The constructor copies
 * the block's identity, log level, execution mode and emulation flag from the instance info, then
 * keeps the wrapper supplied there or builds one for standalone or communication-channel
 * execution. Nearly every public method forwards to that single wrapper, most inside RunTimeLock
 * so that one block's calls reach the runtime one at a time. Console logging is first filtered
 * against the block's own level, and VISA calls answer locally with caller-supplied values while
 * emulation mode is on. Plain timers live in a local stopwatch map, and step counters are stored
 * here and set from outside.
 */
using System;
using System.Collections.Generic;
using VelreFen.QuickStep.Visa;
using VelreFen.QuickStep.CommunicationChannel;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common.Runtime;
using System.Diagnostics;

namespace VelreFen.QuickStep.Common
{
    /// <summary>
    /// Implements the whole block-facing interface set in one class, so a derived block inherits
    /// logging, result and trace files, VISA, S-parameter, timer, device-parameter, sequencer and
    /// messaging calls. Each instance owns exactly one wrapper for its lifetime, because the
    /// readonly field is assigned only in the constructor. Runtime-bound methods take RunTimeLock,
    /// while the trace, VISA and local timer methods forward or work without it.
    /// </summary>
    public class BlockDefinitionBase : IBlockDefinitionBase, ITimerManual, ITimer, ILog, ISnp, ITrace, IVisaApi, IDeviceParameter, IFrameworkControl, IMsgDataBase, ISync, IAsync, IWaitAsync, IBlockHelper
    {
        #region Private members

        /// <summary>
        /// Private lock object for multicast messages
        /// </summary>
        private readonly object RunTimeLock = new object();

        /// <summary>
        /// Wrapper for accessing the runtime
        /// </summary>
        
        private readonly IRuntimeWrapper RuntimeWrapper;

        /// <summary>
        /// Runtime timer map
        /// </summary>
        private Dictionary<int, Stopwatch> TimersMap = new Dictionary<int, Stopwatch>();


        /// <summary>
        /// Runtime timer id
        /// </summary>
        static private Int32 TimerId;
        #endregion Private members

        #region Protected and public members

        /// <summary>
        /// Container variable for derived block's name of function
        /// </summary>
        public string BlockFunctionName;

        // The block's identification string set from outside.
        protected string BlockId;
        /// <summary>
        /// Both come unchanged from the instance info. BlockType backs both GetBlockType and
        /// GetBlockTypeName, so those two getters always return the same string.
        /// </summary>
        protected string BlockName;
        /// <summary>
        /// The constructor sets this to an empty string and nothing else in this class assigns it,
        /// so GetPortId returns empty unless a derived block writes the protected field.
        /// </summary>
        protected string PortId;
        protected string BlockType;
        /// <summary>
        /// Stays 0 until SetDeviceControlStdConnId is called. This class only stores and returns
        /// the id and never passes it to the runtime itself.
        /// </summary>
        protected Int32 DeviceControlStdConnId;
        /// <summary>
        /// While true, the VISA query, read, write, status, attribute and error methods answer
        /// locally with caller-supplied values and make no VISA call to the wrapper.
        /// SetEmulationMode can change it between calls, and each method reads it afresh.
        /// </summary>
        protected bool EmulationMode;
        /// <summary>
        /// CheckLogLevel compares every console message against this field. It is changed only
        /// through SetBlockLogLevel, which also hands the new level to the runtime.
        /// </summary>
        protected eLogLevel BlockLogLevel;
        /// <summary>
        /// Consulted only in the constructor, and only when the instance info carries no wrapper of
        /// its own.
        /// </summary>
        protected BlockExecutionMode ExecutionMode;

        //Track current repetition iteration
        protected int RepetitionNumber;
        /// <summary>
        /// These counters start at 0 and change only through their setters. The class never
        /// increments them itself, so they are only as current as the last call from outside, and a
        /// derived block reading them before that call sees 0.
        /// </summary>
        protected int TestStepId;
        protected int TestStepNumber;
        protected int LayerLevel;
        /// <summary>
        /// Written by SetSweepId and returned by the parameterless GetSweepId. It is not related to
        /// the GetSweepId overload that reads a sweep id out of a received message.
        /// </summary>
        protected int SweepId;
       
        #endregion Protected and public members
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bInfo">Block instance information including the runtime access</param>
        public BlockDefinitionBase(BlockInstanceDllInfo bInfo)
        {
            // Utility.LoadDependentAssembly is subscribed to the process-wide AssemblyResolve
            // event once: removing it first keeps a single subscription however many blocks exist.
            AppDomain.CurrentDomain.AssemblyResolve -= Utility.LoadDependentAssembly;
            AppDomain.CurrentDomain.AssemblyResolve += Utility.LoadDependentAssembly;
            // All fields are assigned before any wrapper is built. The standalone and
            // communication-channel wrappers receive this instance while its constructor is still
            // running, so these values are already in place by the time the wrapper gets the
            // reference.
            BlockId = bInfo.BlockId;
            BlockName = bInfo.BlockName;
            BlockFunctionName = "";
            BlockType = bInfo.BlockTypeName;
            PortId = "";
            DeviceControlStdConnId = 0;
            EmulationMode = bInfo.EmulationMode;
            BlockLogLevel = bInfo.LogLevel;
            RepetitionNumber = 0;
            TestStepId = 0;
            TestStepNumber = 0;
            LayerLevel = 0;
            SweepId = 0;
            ExecutionMode = bInfo.BlockExecMode;
            // A wrapper supplied in the instance info takes precedence. In that case ExecutionMode
            // is stored but not consulted, so any mode value is accepted here.
            if (bInfo.RuntimeWrapper  != null)
            {
                RuntimeWrapper = bInfo.RuntimeWrapper;
            }
            else
            {
                if (ExecutionMode == BlockExecutionMode.Standalone)
                {
                    // Standalone blocks get a wrapper built around this very instance, so the
                    // wrapper and the block reference each other.
                    RuntimeWrapper = new RuntimeWrapperCustomer(this);
                    // Goes straight to the wrapper, not through SendLogConsole, so CheckLogLevel
                    // does not run on it and BlockLogLevel does not gate it.
                    RuntimeWrapper.SendLogConsole(eLogLevel.HIGH, BlockId + " runs in Standalone Mode.");
                }
                else if (ExecutionMode == BlockExecutionMode.CommunicationChannel)
                {
                    // Communication-channel mode hands both endpoints from the instance info to
                    // the new wrapper, together with this instance.
                    RuntimeWrapper = new RuntimeWrapperComChannel(this, bInfo.EndpointBlockFunc, bInfo.EndpointRuntime);
                }
                else
                {
                    // Any other mode without a supplied wrapper makes construction fail. Because
                    // every path that completes assigns a non-null wrapper, no finished instance
                    // ever holds a null RuntimeWrapper.
                    throw new Exception("This execution mode is not available.");
                }
            }
        }

        /// <summary>
        /// Forwards without taking RunTimeLock, so it does not wait behind another thread that
        /// holds the lock inside a blocking call such as SendSyncMsg or WaitForAsyncReply.
        /// </summary>
        public void StopCommunicationChannels()
        {
            RuntimeWrapper.StopCommunicationChannels();
        }

        public string GetBlockFunctionName()
        {
            // Set to an empty string in the constructor. Being a public field, a derived block or
            // any caller can overwrite it directly.
            return BlockFunctionName;
        }

        public string GetBlockId()
        {
            return BlockId;
        }

        public Int32 GetDeviceControlStdConnId()
        {
            return DeviceControlStdConnId;
        }

        public void SetDeviceControlStdConnId(Int32 deviceControlConnId)
        {
            // Only stores the value. No other method in this class reads DeviceControlStdConnId,
            // and the device-parameter methods take their control id as an argument instead.
            DeviceControlStdConnId = deviceControlConnId;
        }

        public string GetBlockName()
        {
            return BlockName;
        }
        public string GetPortId()
        {
            return PortId;
        }

        public string GetBlockType()
        {
            return BlockType;
        }

        public void SetEmulationMode(bool emulationMode)
        {
            // Takes effect on the next VISA call, because each emulation-aware method reads the
            // flag through GetEmulationMode at the start.
            EmulationMode = emulationMode;
        }

        public bool GetEmulationMode()
        {
            return EmulationMode;
        }

        public void SetSweepId(int sweepId)
        {
            SweepId = sweepId;
        }

        #region IRuntimeInternal: rep of global data

        /// <summary>
        /// Get current test procedure name of currently running program
        /// </summary>
        /// <returns></returns>
        public string GetTestProcedureName()
        {
            lock (RunTimeLock)
            {
                // Values held by the runtime are fetched under RunTimeLock on every call. Values
                // kept in this object's own fields, such as the counters below, are returned
                // without the lock.
                return RuntimeWrapper.GetTestProcedureName();
            }
        }


        /// <summary>
        /// Get block type
        /// </summary>
        /// <returns>QuickStep block type name</returns>
        public string GetBlockTypeName()
        {
            return BlockType;
        }

        /// <summary>
        /// Get repetition number
        /// </summary>
        /// <returns></returns>
        public Int32 GetRepetitionNumber()
        {
            return RepetitionNumber;
        }
        /// <summary>
        /// Get test step Id
        /// </summary>
        /// <returns></returns>
        public Int32 GetTestStepId()
        {
            return TestStepId;
        }
        /// <summary>
        /// Get test step number
        /// </summary>
        /// <returns></returns>
        public Int32 GetTestStepNumber()
        {
            return TestStepNumber;
        }
        /// <summary>
        /// Test block's layerlevel in testing plan
        /// </summary>
        /// <returns></returns>
        public Int32 GetLayerLevel()
        {
            return LayerLevel;
        }
        /// <summary>
        /// Get sweep id(number of test block being looped)
        /// </summary>
        /// <returns></returns>
        public Int32 GetSweepId()
        {
            return SweepId;
        }
        #endregion

        #region IRuntimeInternal: set global data

        /// <summary>
        /// Set repetition number
        /// </summary>
        /// <param name="repNumber"></param>
        public void SetRepetitionNumber(int repNumber)
        {
            RepetitionNumber = repNumber;
        }
        /// <summary>
        /// Set test step Id for SCPI log purpose
        /// </summary>
        /// <param name="testStepId"></param>
        public void SetTestStepId(int testStepId)
        {
            TestStepId = testStepId;
        }
        /// <summary>
        /// Set test step number for SCPI log purpose
        /// </summary>
        /// <param name="testStepNumber"></param>
        public void SetTestStepNumber(int testStepNumber)
        {
            TestStepNumber = testStepNumber;
        }
        /// <summary>
        /// Test block's layerlevel in testing plan
        /// </summary>
        /// <returns></returns>
        public void SetLayerLevel(int layerLevel)
        {
            LayerLevel = layerLevel;
        }
        #endregion

        #region IBlockRuntimeInternal: set and get options

        /// <summary>
        /// Get Global debug level
        /// </summary> 
        /// <returns></returns>
        public int GetGlobalScpiDebugLevel()
        {
            lock (RunTimeLock)
            {
                // Queried from the runtime on each call, not cached. The emulated VISA methods
                // call this and write their debug lines only when the level is above 0.
                return RuntimeWrapper.GetGlobalScpiDebugLevel();
            }
        }
        /// <summary>
        /// Get block log level
        /// </summary>
        /// <returns></returns>
        public eLogLevel GetBlockLogLevel()
        {
            return BlockLogLevel;
        }
        /// <summary>
        /// Check the log level calling from sendLog* command
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private bool CheckLogLevel(eLogLevel level)
        {
            //Nothing is sent when BlockLogLevel or the message level is DISABLED.
            //RESULT and TRACE log messages are always sent.
            //Other messages are sent when their level is equal or less than BlockLogLevel.
            if (((GetBlockLogLevel() == eLogLevel.DISABLED)) || (level == eLogLevel.DISABLED))
            {
                // The DISABLED test comes first, so a block set to DISABLED drops even RESULT and
                // TRACE messages, which otherwise always pass.
                return false;
            }
            else
                 if (((level == eLogLevel.RESULT) || (level == eLogLevel.TRACE)) || (((level) <= GetBlockLogLevel())))
            {
                // The comparison uses the enum's underlying order. With BlockLogLevel HIGH, a HIGH
                // message passes because equal values pass, while a level ordered after HIGH is
                // dropped. RESULT and TRACE skip the comparison entirely.
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Get Global log level
        /// </summary>
        /// <returns></returns>
        public eLogLevel GetGlobalLogLevel()
        {
            lock (RunTimeLock)
            {
                // Returned from the runtime for information only. CheckLogLevel never consults the
                // global level, so only the block level filters console messages in this class.
                return RuntimeWrapper.GetGlobalLogLevel();
            }
        }

        /// <summary>
        /// Set block log level
        /// Block log level static and set from Xml BDF definition
        /// This function does not set runtime log level. Only
        /// it will change Block Log Level.
        /// </summary>
        /// <param name="level"></param>
        public void SetBlockLogLevel(eLogLevel level)
        {
            // The field is written first and outside the lock. Console filtering in this instance
            // therefore uses the new level as soon as this line runs, even before the runtime call
            // below returns.
            BlockLogLevel = level;
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetBlockLogLevel(level);
            }
        }

        /// <summary>
        /// This function set global scpi debug level.
        /// Global scpi debug level defines block type's scpi log.
        /// </summary>
        /// <param name="level"></param>
        public void SetGlobalScpiDebugLevel(eScpiDebugLevel level)
        {
            lock (RunTimeLock)
            {
                // Only forwarded. The emulated VISA methods read the level back through
                // GetGlobalScpiDebugLevel, so a change here alters their logging from the next
                // call on.
                RuntimeWrapper.SetGlobalScpiDebugLevel(level);
            }
        }

        /// <summary>
        /// This function get force command is enabled or not.
        /// Defined in msgGlobalSettign.xml
        /// </summary>
        public bool GetForceCommand()
        {
            lock (RunTimeLock)
            {
                // Read from the runtime each time, so a change made by another block through
                // SetForceCommand is visible on the next call.
                return RuntimeWrapper.GetForceCommand();
            }
        }

        /// <summary>
        /// This function set force command enabled or disbaled.
        /// Also, defined in msgGlobalSettign.xml
        /// </summary>
        /// <param name="forceCommand"></param>
        public void SetForceCommand(bool forceCommand)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetForceCommand(forceCommand);
            }
        }
        /// <summary>
        /// This function get firmware version which defined in msgGlobalsetting.xml
        /// </summary>
        public string GetFirmwareVersion()
        {
            lock (RunTimeLock)
            {
                // The version string is owned by the runtime. This method neither caches it nor
                // interprets it.
                return RuntimeWrapper.GetFirmwareVersion();
            }
        }

        /// <summary>
        /// This function set firmware version which defined in msgGlobalsetting.xml
        /// </summary>
        /// <param name="version"></param>
        public void SetFirmwareVersion(string version)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetFirmwareVersion(version);
            }
        }
        /// <summary>
        /// Get log and trace saving path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetPath(eQuickStepPath path)
        {
            lock (RunTimeLock)
            {
                // The runtime resolves the path for the requested kind. The string is returned
                // exactly as received.
                return RuntimeWrapper.GetPath(path);
            }
        }


        #endregion IRuntimeInternal: set and get options

        /// <summary>
        /// Creates memory structure of size 'size', initializes it with the basic information
        /// about test step, pointer to user data. The pointer to this structure returned by dataBase
        /// </summary>
        /// <param name="blockId">Sender block ID</param>
        /// <param name="size">Total size of the structure</param>
        /// <returns>MsgDataBase pointer</returns>
        public MsgDataBase SetMsgDataBase(string blockId, Int32 size)
        {
            lock (RunTimeLock)
            {
                // Allocation and initialisation happen inside the runtime. This method only
                // serialises the call and returns the runtime's structure unchanged.
                return RuntimeWrapper.SetMsgDataBase(blockId, size);
            }
        }

        /// <summary>
        /// Creates memory structure of size 'size'. Initializes it with the basic information about
        /// block function, test step. Updates 'pDataBase' pointer with the address of this structure.
        /// </summary>
        /// <param name="pDataBase">Info about the pointer to the database</param>
        /// <param name="size">Total size of the structure</param>
        /// <returns></returns>
        public Int32 PrepareData(ref IntPtr pDataBase, Int32 size)
        {
            lock (RunTimeLock)
            {
                // The ref parameter lets the runtime hand back the structure address. The Int32
                // status from the runtime is returned unchanged, so checking it is left to the
                // caller.
                return RuntimeWrapper.PrepareData(ref pDataBase, size);
            }
        }

        /// <summary>
        /// Initializes database and pays special attention on user data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="msg"></param>
        /// <param name="pDataBase"></param>
        /// <param name="pUserData"></param>
        /// <returns></returns>
        public Int32 PrepareData<T>(ref string msg, ref IntPtr pDataBase, ref IntPtr pUserData)
        {
            lock (RunTimeLock)
            {
                // T is passed through to the runtime unchanged. All three ref arguments can be
                // rewritten by that call, so the caller's values may differ afterward.
                return RuntimeWrapper.PrepareData<T>(ref msg, ref pDataBase, ref pUserData);
            }
        }

        /// <summary>
        /// Method for getting the size of the data structure
        /// QuickStep idf files define the size as a separate member, so it does not have to be calculated as the sum of
        /// individual member sizes. Therefore we use pointer here.
        /// </summary>
        public virtual Int32 GetStructsize(IntPtr ptr)
        {
            lock (RunTimeLock)
            {
                // Virtual, so a derived block can return the size itself without going to the
                // runtime. The base version asks the runtime under the lock.
                return RuntimeWrapper.GetStructsize(ptr);
            }
        }


        /// <summary>
        /// Sends reply message using reply queue socket.
        /// </summary>
        /// <param name="replier">Replier message queue socket</param>
        /// <param name="identity">Global identity string attribute</param>
        /// <param name="msg">Message to be replied in global structure MsgDataBaseEx</param>
        public void SendReply(ref IntPtr replier, string identity, object msg)
        {
            lock (RunTimeLock)
            {
                // replier is passed by ref, so the runtime may update the caller's handle. msg
                // goes through as a plain object, with no type check in this class.
                RuntimeWrapper.SendReply(ref replier, identity, msg);
            }
        }

        /// <summary>
        /// This function accepts userData and frees the data allocated in the runtime environment.
        /// </summary>
        /// <param name="userData"></param>
        public void FreeMessageRuntime(IntPtr userData) //block wants to free SCPI image
        {
            lock (RunTimeLock)
            {
                // Frees memory owned by the runtime. Once this returns, the caller's pointer
                // refers to released memory and should not be read again.
                RuntimeWrapper.FreeMessageRuntime(userData);
            }
        }
        /// <summary>
        /// Send a message, saved in result file in log file which could be viewed after test plan is done or terminated by user
        /// </summary>
        /// <param name="text"></param>
        public void SendLogExecution(string text)
        {
            lock (RunTimeLock)
            {
                // Not filtered by CheckLogLevel, so every call reaches the runtime. The emulated
                // VISA methods write their debug lines through this method.
                RuntimeWrapper.SendLogExecution(text);
            }
        }
        /// <summary>
        /// Send message to console for running test
        /// </summary>
        /// <param name="logLvl"></param>
        /// <param name="text"></param>
        public void SendLogConsole(eLogLevel logLvl, string text)
        {
            // The level is checked before the lock is taken. Messages that are filtered out never
            // wait for RunTimeLock and never reach the wrapper.
            if (CheckLogLevel(logLvl))
            {
                lock (RunTimeLock)
                {
                    RuntimeWrapper.SendLogConsole(logLvl, text);
                }
            }
        }
        /// <summary>
        /// Send message to console for running test
        /// </summary>
        /// <param name="logLvl"></param>
        /// <param name="color"></param>
        /// <param name="text"></param>
        public void SendLogConsole(eLogLevel logLvl, eLogColor color, string text)
        {
            // Same filter as the two-argument form. The color is forwarded only when the message
            // passes.
            if (CheckLogLevel(logLvl))
            {
                lock (RunTimeLock)
                {
                    RuntimeWrapper.SendLogConsole(logLvl, color, text);
                }
            }
        }

        /// <summary>
        /// This function sendSyncLogConsole with synchronous call using only logLvl and text.
        /// only normal color.
        /// </summary>
        /// <param name="logLvl"></param>
        /// <param name="text"></param>
        public void SendSyncLogConsole(eLogLevel logLvl, string text)
        {
            if (CheckLogLevel(logLvl))
            {
                lock (RunTimeLock)
                {
                    // Applies the same level check as SendLogConsole. Only the wrapper method
                    // differs, the synchronous variant here.
                    RuntimeWrapper.SendSyncLogConsole(logLvl, text);
                }
            }
        }

        /// <summary>
        /// This function sendSyncLogConsole with synchronous call using only logLvl, color and text.
        /// </summary>
        /// <param name="logLvl"></param>
        /// <param name="color"></param>
        /// <param name="text"></param>
        public void SendSyncLogConsole(eLogLevel logLvl, eLogColor color, string text)
        {
            if (CheckLogLevel(logLvl))
            {
                lock (RunTimeLock)
                {
                    // The color overload of the synchronous console log. It uses the same filter
                    // and the same lock as the other three console methods.
                    RuntimeWrapper.SendSyncLogConsole(logLvl, color, text);

                }
            }
        }

        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendSyncLogResult(eResultFileType eType, string column, string unit, string result)
        {
            lock (RunTimeLock)
            {
                // Result lines bypass CheckLogLevel entirely. They are written whatever
                // BlockLogLevel is, DISABLED included.
                RuntimeWrapper.SendSyncLogResult(eType, column, unit, result);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendAsyncLogResult(eResultFileType eType, string column, string unit, string result)
        {
            lock (RunTimeLock)
            {
                // Asynchronous counterpart of SendSyncLogResult. Both take the same lock, so calls
                // from one block still reach the wrapper one at a time.
                RuntimeWrapper.SendAsyncLogResult(eType, column, unit, result);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="decimalPlaces"></param>
        /// <param name="dResult"></param>
        public void SendSyncLogResultDouble(eResultFileType eType, string column, string unit, int decimalPlaces, double dResult)
        {
            lock (RunTimeLock)
            {
                // decimalPlaces travels to the runtime with the raw double. No rounding or
                // formatting happens in this class.
                RuntimeWrapper.SendSyncLogResultDouble(eType, column, unit, decimalPlaces, dResult);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="decimalPlaces"></param>
        /// <param name="dResult"></param>
        public void SendAsyncLogResultDouble(eResultFileType eType, string column, string unit, int decimalPlaces, double dResult)
        {
            lock (RunTimeLock)
            {
                // Asynchronous form of the double result. Arguments are forwarded exactly as in
                // the synchronous version.
                RuntimeWrapper.SendAsyncLogResultDouble(eType, column, unit, decimalPlaces, dResult);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendSyncLogResultInt(eResultFileType eType, string column, string unit, int result)
        {
            lock (RunTimeLock)
            {
                // Integer result variant. It has no decimalPlaces, and the value is forwarded as
                // is.
                RuntimeWrapper.SendSyncLogResultInt(eType, column, unit, result);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendAsyncLogResultInt(eResultFileType eType, string column, string unit, int result)
        {
            lock (RunTimeLock)
            {
                // Asynchronous integer result, forwarded unchanged like the synchronous one.
                RuntimeWrapper.SendAsyncLogResultInt(eType, column, unit, result);
            }
        }

        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendSyncLogResultByte(eResultFileType eType, string column, string unit, byte result)
        {
            lock (RunTimeLock)
            {
                // Byte result variant. The value is forwarded as a byte, so any widening happens
                // in the runtime, not here.
                RuntimeWrapper.SendSyncLogResultByte(eType, column, unit, result);
            }
        }
        /// <summary>
        /// The log data are saved to the result file area in Microsoft Excel file format with '.csv' extension
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="column"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        public void SendAsyncLogResultByte(eResultFileType eType, string column, string unit, byte result)
        {
            lock (RunTimeLock)
            {
                // Asynchronous byte result, with the same arguments as the synchronous form.
                RuntimeWrapper.SendAsyncLogResultByte(eType, column, unit, result);
            }
        }

        /// <summary>
        /// This function enables a test block to get the loss of connections between devices/RF cables. Could be useful for user defined calibration blocks.
        /// </summary>
        /// <param name="pathId">PathId</param>
        /// <param name="frequency">frequency for pathId</param>
        /// <param name="level">level for pathId</param>
        /// <returns></returns>
        public double SendSyncGetPathLoss(string pathId, double frequency, double level)
        {
            lock (RunTimeLock)
            {
                // The lock is held until the runtime returns the loss value, so other locked calls
                // from this block wait for the lookup to finish.
                return RuntimeWrapper.SendSyncGetPathLoss(pathId, frequency, level);
            }
        }

        /// <summary>
        /// Waits for an asynchronous reply on the given port
        /// </summary>
        /// <param name="portId"></param>
        /// <returns></returns>
        public IntPtr WaitForAsyncReply(string portId)
        {
            lock (RunTimeLock)
            {
                // The lock stays held for the whole wait. A second thread of this block that calls
                // any locked method, logging included, blocks until this reply arrives.
                return RuntimeWrapper.WaitForAsyncReply(portId);
            }
        }

        /// <summary>
        /// Waits for an asynchronous reply on any port
        /// </summary>
        /// <returns></returns>
        public IntPtr WaitForAnyAsyncReply()
        {
            lock (RunTimeLock)
            {
                // Same locking as the per-port wait: the block's other locked calls pause until a
                // reply from any port comes back.
                return RuntimeWrapper.WaitForAnyAsyncReply();
            }
        }

        /// <summary>
        /// This function allows  block user to save a trace data into log files. Using this function, the block user can save the trace data into the '.trace' file format. The saved trace files in the log file area with file names 'TraceName_BlockName_BlockID_PortID_StepID_RepNum_LayerLevel_SweepId.trace' in Microsoft Excel file format.
        /// </summary>
        /// <param name="traceName">Name of the trace for log and trace file</param>
        /// <returns>Id to be used later to finally Send data(SendAsyncLogTrace) and delete trace if not needed (DeleteTrace)</returns>
        public int CreateTrace(string traceName)
        {
            // The trace methods forward without RunTimeLock. A trace is built in order:
            // CreateTrace, the unit and header lines, comments and columns, then
            // SendAsyncLogTrace, and finally DeleteTrace if the trace is no longer wanted. Every
            // later call needs the id returned here.
            return RuntimeWrapper.CreateTrace(traceName);
        }
        /// <summary>
        /// This function deletes the trace with the given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void DeleteTrace(int id)
        {
            // Forwarded without the lock. The id is not checked in this class, so how an unknown
            // or already deleted id is handled depends on the runtime.
            RuntimeWrapper.DeleteTrace(id);
        }
        /// <summary>
        /// This function allows a block user to save a unit for a trace data. This line will be the first line to be saved into the trace file. Make sure the column number in the line matches to the other column number from AddTraceComment, AddTraceColumn, AddTraceColumnFromVector, AddTraceColumnFromDataVector, AddTraceColumnFromString operations. 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        public void SetTraceUnitLine(int id, string text)
        {
            // Forwarded without the lock. The column count this line must match is not checked in
            // this class.
            RuntimeWrapper.SetTraceUnitLine(id, text);
        }
        /// <summary>
        /// This function allows a block user to save a header line for a trace data using a string of the comma separated text, which has the exact number of data column of trace. This line will be second line to be saved into the trace file.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        public void SetTraceHeaderLine(int id, string text)
        {
            // Forwarded unchanged. This class does not count the commas against the trace's
            // columns.
            RuntimeWrapper.SetTraceHeaderLine(id, text);
        }
        /// <summary>
        /// This function allows a block user to add a line for comment. 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        public void AddTraceCommentLine(int id, string text)
        {
            // Adds free text to the trace. Like every trace call it needs an id from CreateTrace.
            RuntimeWrapper.AddTraceCommentLine(id, text);
        }
        /// <summary>
        /// The block user can include a column without unit and digit. If the header is "", then the column doesnt have a header.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="stringVector"></param>
        /// <param name="header"></param>
        public void AddTraceColumnFromVector(int id, List<string> stringVector, string header = "")
        {
            // With the default empty header the column gets no header text. The list itself is
            // forwarded as given.
            RuntimeWrapper.AddTraceColumnFromVector(id, stringVector, header);
        }
        /// <summary>
        /// The block user can include an additional column with a unit and digit. The unit and digit are in parameters. The block user may specify a header in case of casting some columns to numeric, keeping its header.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="stringVector"></param>
        /// <param name="header"></param>
        /// <param name="unit"></param>
        /// <param name="digit"></param>
        public void AddTraceColumnFromVector(int id, List<string> stringVector, string header, string unit, int digit)
        {
            // Overload for columns that carry a unit and a digit count. All arguments are
            // forwarded unchanged.
            RuntimeWrapper.AddTraceColumnFromVector(id, stringVector, header, unit, digit);
        }

        /// <summary>
        /// This function the block user can include an additional column with a unit and digit. The unit and digit are in parameters.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="dataVector"></param>
        /// <param name="header"></param>
        /// <param name="unit"></param>
        /// <param name="digit"></param>
        public void AddTraceColumnFromDataVector<T>(int id, List<T> dataVector, string header, string unit, int digit)
        {
            // Generic over the element type. The list is forwarded untouched, together with
            // header, unit and digit.
            RuntimeWrapper.AddTraceColumnFromDataVector<T>(id, dataVector, header, unit, digit);
        }
        /// <summary>
        /// This function the block user can include an additional column without a unit and digit. If the header is ""  then the column doesnt have a header.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="inputString"></param>
        /// <param name="separator"></param>
        /// <param name="header"></param>
        public void AddTraceColumnFromString(int id, string inputString, char separator, string header = "")
        {
            // The whole string and the separator are forwarded to the runtime. This class does not
            // split the string itself.
            RuntimeWrapper.AddTraceColumnFromString(id, inputString, separator, header);
        }
        /// <summary>
        /// This function the block user can include an additional column with a unit and digit. The unit and digit are in parameters. The block user may specify a header in case of casting some columns to numeric, keeping its header.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="inputString"></param>
        /// <param name="separator"></param>
        /// <param name="header"></param>
        /// <param name="unit"></param>
        /// <param name="digit"></param>
        public void AddTraceColumnFromString(int id, string inputString, char separator, string header, string unit, int digit)
        {
            // Unit and digit version of the string column. Like the other trace calls it takes no
            // lock.
            RuntimeWrapper.AddTraceColumnFromString(id, inputString, separator, header, unit, digit);
        }
        /// <summary>
        /// This function allows block user to save a trace data into log files
        /// </summary>
        /// <param name="traceId"></param>
        /// <param name="appendIterationId"></param>
        /// <param name="subfolderName"></param>
        public void SendAsyncLogTrace(int traceId, bool appendIterationId = true, string subfolderName = "")
        {
            // appendIterationId defaults to true and subfolderName to empty. Both are forwarded
            // unchanged to the runtime.
            RuntimeWrapper.SendAsyncLogTrace(traceId, appendIterationId, subfolderName);
        }


        /// <summary>
        /// VISA functions redirected to runtime
        /// </summary>
        /// <param name="Resource"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        virtual public int VisaOpen(string Resource, ref int Id)
        {
            // A slash splits the resource from a number: "DEV/500" opens "DEV" with 500 as
            // VisaOpenConn's third argument, and "DEV" alone uses 2000. Text after a second slash
            // is dropped. An empty, negative or non-numeric part after the slash makes
            // Convert.ToUInt32 throw, and a null Resource throws at Contains. Opening is not gated
            // by emulation mode, so it still reaches the wrapper when emulation is on.
            if (Resource.Contains("/"))
            {

                var resourceParts = Resource.Split('/');
                // Only the first two split parts are used. For "DEV/500/X" this opens "DEV" with
                // 500 and ignores "X".
                return RuntimeWrapper.VisaOpenConn(resourceParts[0], ref Id, Convert.ToUInt32(resourceParts[1]));
            }

            return RuntimeWrapper.VisaOpenConn(Resource, ref Id, 2000u);
        }

        public int VisaClose(int visaConnId)
        {
            // Not gated by emulation mode, so close, like open, always reaches the wrapper.
            return RuntimeWrapper.VisaCloseConn(visaConnId);
        }

        /// <summary>
        /// In emulation the caller's emulationModeReadStr becomes the reply and VI_SUCCESS is
        /// returned, without using visaConnId or readLength. Otherwise readLength, 1024 by default,
        /// is forwarded to the wrapper.
        /// </summary>
        public int VisaQuery(int visaConnId, string writeStr, ref string readStr, int readLength = 1024, string emulationModeReadStr = "Default reply")
        {
            if (GetEmulationMode())
            {
                readStr = emulationModeReadStr;
                // Every emulated call still asks the runtime for the SCPI debug level under the
                // lock, so emulation still needs a working wrapper. Debug lines are written only
                // when that level is above 0.
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode write: " + writeStr);
                    SendLogExecution("Emulation mode read: " + emulationModeReadStr);
                }
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaQueryConn(visaConnId, writeStr, ref readStr, readLength);
            }
        }

        /// <summary>
        /// Emulated reads never reach the instrument. The reply is whatever the caller passes,
        /// "Default reply" when the argument is omitted.
        /// </summary>
        public int VisaRead(int visaConnId, ref string readStr, int readLength = 1024, string emulationModeReadStr = "Default reply")
        {
            if (GetEmulationMode())
            {
                readStr = emulationModeReadStr;
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode read: " + emulationModeReadStr);
                }
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaReadConn(visaConnId, ref readStr, readLength);
            }
        }

        /// <summary>
        /// Emulated writes are discarded after optional logging and always report VI_SUCCESS,
        /// whatever writeStr contains.
        /// </summary>
        public int VisaWrite(int visaConnId, string writeStr)
        {
            if (GetEmulationMode())
            {
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode write: " + writeStr);
                }
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaWriteConn(visaConnId, writeStr);
            }
        }

        /// <summary>
        /// In emulation only the length is logged, and writeData is never read, so even a zero
        /// pointer is accepted in that mode.
        /// </summary>
        public int VisaWriteBinary(int visaConnId,
                IntPtr writeData,
                Int32 writeLength)
        {
            if (GetEmulationMode())
            {
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode write some binary data with the length " + writeLength);
                }
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaWriteBinaryConn(visaConnId, writeData, writeLength);
            }
        }

        /// <summary>
        /// Emulation returns at once, so timeoutmSec and waitForever have no effect in that mode.
        /// </summary>
        public int VisaWriteAndWaitTillDone(int visaConnId, string writeStr, Int32 timeoutmSec, bool waitForever)
        {
            if (GetEmulationMode())
            {
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode write: " + writeStr);
                }
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaWriteAndWaitTillDone(visaConnId, writeStr, timeoutmSec, waitForever);
            }
        }

        /// <summary>
        /// Emulation returns emulationModeStatus directly: 0 unless the caller passes another
        /// value.
        /// </summary>
        public int VisaGetStatus(int visaConnId, int emulationModeStatus = 0)
        {
            if (GetEmulationMode())
            {
                return emulationModeStatus;
            }
            else
            {
                return RuntimeWrapper.VisaGetStatus(visaConnId);
            }
        }

        /// <summary>
        /// Not gated by emulation mode, so the wrapper receives the reset in every mode.
        /// </summary>
        public void VisaResetStatus(int visaConnId)
        {
            RuntimeWrapper.VisaResetStatus(visaConnId);
        }

        /// <summary>
        /// In emulation every option reports as present by default. Pass false as
        /// emulationModeOption to make an option look missing.
        /// </summary>
        public bool VisaCheckOption(int visaConnId, string option, bool emulationModeOption = true)
        {
            if (GetEmulationMode())
            {
                return emulationModeOption;
            }
            else
            {
                return RuntimeWrapper.VisaCheckOption(visaConnId, option);
            }
        }

        /// <summary>
        /// In emulation bufsize is ignored and buf becomes emulationModeSavedErrors, "No error" by
        /// default, whatever its length.
        /// </summary>
        public void VisaGetSavedErrors(int visaConnId, ref string buf, Int32 bufsize, string emulationModeSavedErrors = "No error")
        {
            if (GetEmulationMode())
            {
                buf = emulationModeSavedErrors;
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode read: " + emulationModeSavedErrors);
                }
            }
            else
            {
                RuntimeWrapper.VisaGetSavedErrors(visaConnId, ref buf, bufsize);
            }
        }

        public int VisaSaveErrorQueue(int visaConnId)
        {
            // Emulation reports success without any error queue being saved.
            if (GetEmulationMode())
            {
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaSaveErrorQueue(visaConnId);
            }
        }

        public void VisaGetResource(int visaConnId, ref string address, string emulationModeGetResource = "Default visa resource string")
        {
            // In emulation, address receives emulationModeGetResource and no wrapper call is made.
            if (GetEmulationMode())
            {
                address = emulationModeGetResource;
            }
            else
            {
                RuntimeWrapper.VisaGetResource(visaConnId, ref address);
            }
        }
        public int VisaSetAttr(int visaConnId, UInt32 attrName, UInt64 attrValue)
        {
            // Emulated attribute writes are dropped and reported as successful, for any attrName
            // and attrValue.
            if (GetEmulationMode())
            {
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaConnSetAttr(visaConnId, attrName, attrValue);
            }
        }

        public int VisaGetAttr(int visaConnId, UInt32 attrName, ref UInt64 attrValue, UInt64 emulationModeAttrValue = 0)
        {
            // Emulated reads give emulationModeAttrValue, 0 by default, for every attrName.
            if (GetEmulationMode())
            {
                attrValue = emulationModeAttrValue;
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                return RuntimeWrapper.VisaConnGetAttr(visaConnId, attrName, ref attrValue);
            }
        }

        public int VisaReadBinary(int visaConnId,
                                    ref Int32 sizeData,
                                    ref IntPtr readData,
                                    IntPtr emulationModeReadPtr = new IntPtr(),
                                    Int32 emulationModeSizeData = 0)
        {
            // Status starts at 0 and is overwritten through ref by the wrapper call. The emulation
            // branch returns early with VI_SUCCESS, so Status is returned only for real reads.
            var Status = 0;
            if (GetEmulationMode())
            {
                if (GetGlobalScpiDebugLevel() > 0)
                {
                    SendLogExecution("Emulation mode read binary");
                }
                // The caller's size and pointer come back unchanged. With the defaults this yields
                // size 0 and a zero pointer, which a caller must not read from.
                sizeData = emulationModeSizeData;
                readData = emulationModeReadPtr;
                return VisaStatusConstants.VI_SUCCESS;
            }
            else
            {
                // The wrapper returns the data pointer and fills both sizeData and Status through
                // ref.
                readData = RuntimeWrapper.VisaReadConnBinary(visaConnId, ref sizeData, ref Status);
            }
            return Status;
        }

        ///
        ///SNP functions
        ///
        /// <summary>
        /// This function creates an SNP reader and returns its ID to block user
        /// </summary>
        /// <returns></returns>
        public int SnpCreateReader()
        {
            lock (RunTimeLock)
            {
                // The reader lives in the runtime. The returned id is what every other Snp method
                // needs until SnpDeleteSnpReader is called.
                return RuntimeWrapper.SnpCreateReader();
            }
        }
        /// <summary>
        /// This function deletes the corresponding snp reader. The reader ID was obtained using SnpCreateReader()
        /// </summary>
        /// <param name="readerId"></param>
        public void SnpDeleteSnpReader(int readerId)
        {
            lock (RunTimeLock)
            {
                // Deletion runs under the lock. This class does not track reader ids, so it cannot
                // detect reuse of a deleted one.
                RuntimeWrapper.SnpDeleteSnpReader(readerId);
            }
        }
        /// <summary>
        /// This function wrapps corresponding snp reader. The reader ID was obtained using SnpCreateReader(). This function returns loss in dB to block user
        /// </summary>
        /// <param name="readerId"></param>
        /// <param name="path"></param>
        /// <param name="frequency_Hz"></param>
        /// <param name="port1"></param>
        /// <param name="port2"></param>
        /// <returns></returns>
        public double SnpGetAbsValue(int readerId, string path, double frequency_Hz, int port1, int port2)
        {
            lock (RunTimeLock)
            {
                // The lookup happens in the runtime for the given frequency in hertz and port
                // pair. The double is returned unchanged.
                return RuntimeWrapper.SnpGetAbsValue(readerId, path, frequency_Hz, port1, port2);
            }
        }
        /// <summary>
        /// This function wrapps corresponding snp reader. This function returns complex value being absolute value and phase
        /// </summary>
        /// <param name="readerId"></param>
        /// <param name="path"></param>
        /// <param name="frequency_Hz"></param>
        /// <param name="port1"></param>
        /// <param name="port2"></param>
        /// <param name="valueAbs"></param>
        /// <param name="valuePhase"></param>
        public void SnpGetComplexValue(int readerId, string path, double frequency_Hz, int port1, int port2, ref double valueAbs, ref double valuePhase)
        {
            lock (RunTimeLock)
            {
                // Both results come back through the ref arguments. The values the caller passes
                // in may be overwritten by the wrapper.
                RuntimeWrapper.SnpGetComplexValue(readerId, path, frequency_Hz, port1, port2, ref valueAbs, ref valuePhase);
            }
        }
        /// <summary>
        /// This function wrapps corresponding snp reader. This function returns phase in radians to block user
        /// </summary>
        /// <param name="readerId"></param>
        /// <param name="path"></param>
        /// <param name="frequency_Hz"></param>
        /// <param name="port1"></param>
        /// <param name="port2"></param>
        /// <returns></returns>
        public double SnpGetPhase(int readerId, string path, double frequency_Hz, int port1, int port2)
        {
            lock (RunTimeLock)
            {
                // Same arguments as SnpGetAbsValue; only the returned quantity differs.
                return RuntimeWrapper.SnpGetPhase(readerId, path, frequency_Hz, port1, port2);
            }
        }
        /// <summary>
        /// This function wrapps corresponding snp reader. Reads txt snp file path given in 'path' and sets it to snp reader given by readerId
        /// </summary>
        /// <param name="readerId"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public int SnpReadFile(int readerId, string path)
        {
            lock (RunTimeLock)
            {
                // The runtime's int result is returned unchanged, so checking it is left to the
                // caller.
                return RuntimeWrapper.SnpReadFile(readerId, path);
            }
        }


        /// <summary>
        /// Create timer
        /// </summary>
        /// <returns></returns>
        public int CreateTimer()
        {
            // TimerId is static, so one counter is shared by every block in the process. Two
            // blocks creating one timer each in turn get 1 and 2, not 1 and 1. Each block's map
            // still holds only its own stopwatches. The increment is atomic and its result is
            // kept, so blocks on other threads cannot change the id in between.
            int Id = System.Threading.Interlocked.Increment(ref TimerId);
            // The stopwatch is created stopped, so the elapsed-time getters return 0 until
            // StartTimer runs.
            Stopwatch Timer = new Stopwatch();
            // Dictionary.Add throws ArgumentException if the key already exists in this block's
            // map.
            TimersMap.Add(Id, Timer);
            return Id;
        }
        /// <summary>
        /// Stop timer
        /// </summary>
        /// <param name="Id"></param>
        public void StopTimer(int Id)
        {
            // Stop freezes the elapsed time. An unknown Id throws KeyNotFoundException here, as it
            // does in every timer method except DeleteTimer.
            TimersMap[Id].Stop();
        }
        /// <summary>
        /// Start timer
        /// </summary>
        /// <param name="Id"></param>
        public void StartTimer(int Id)
        {
            // Restart resets the stopwatch to zero before starting it, so StartTimer after
            // StopTimer begins a new measurement instead of resuming. Running 2 s, stopping,
            // starting and running 1 s reads 1 s, not 3 s.
            TimersMap[Id].Restart();
        }
        /// <summary>
        /// Get elapsed time since timer was started
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public double GetElapsedTime(int Id)
        {
            // Reads in seconds, whether the timer is running or stopped. For example, 1500 ms
            // elapsed returns 1.5.
            return TimersMap[Id].Elapsed.TotalSeconds;
        }
        /// <summary>
        /// Get elapsed time since timer was started in Ms
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public double GetElapsedTimeMs(int Id)
        {
            // Same stopwatch as GetElapsedTime, scaled to milliseconds: 1.5 s returns 1500.
            return TimersMap[Id].Elapsed.TotalMilliseconds;
        }
        /// <summary>
        /// Delete timer
        /// </summary>
        /// <param name="Id"></param>
        public void DeleteTimer(int Id)
        {
            // Remove returns false for an unknown id, so deleting the same timer twice does not
            // throw.
            TimersMap.Remove(Id);
        }

        /// <summary>
        /// Create manual timer
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int CreateTimerManual(int id)
        {
            lock (RunTimeLock)
            {
                // Manual timers live in the runtime, not in TimersMap. The caller supplies the id,
                // and the runtime's int result is returned as is.
                return RuntimeWrapper.CreateTimerManual(id);
            }
        }

        /// <summary>
        /// Start manual timer
        /// </summary>
        /// <param name="id"></param>
        public void StartTimerManual(int id)
        {
            lock (RunTimeLock)
            {
                // Manual timers are driven only through these runtime calls, each taken under the
                // lock.
                RuntimeWrapper.StartTimerManual(id);
            }
        }

        /// <summary>
        /// Stop manual timer
        /// </summary>
        /// <param name="id"></param>
        public void StopTimerManual(int id)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.StopTimerManual(id);
            }
        }

        /// <summary>
        /// Delete manual timer
        /// </summary>
        /// <param name="id"></param>
        public void DeleteTimerManual(int id)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.DeleteTimerManual(id);
            }
        }

        /// <summary>
        /// Get elapsed time since manual timer was started
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public double GetElapsedTimeManual(int id)
        {
            lock (RunTimeLock)
            {
                // Value in seconds from the runtime. The millisecond variant is
                // GetElapsedTimeMsManual.
                return RuntimeWrapper.GetElapsedTimeManual(id);
            }
        }
        /// <summary>
        /// Get elapsed time since manual timer was started in milliseconds
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public double GetElapsedTimeMsManual(int id)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetElapsedTimeMsManual(id);
            }
        }
        /// <summary>
        /// Provides Boolean data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId">DeviceControl block Id</param>
        /// <param name="deviceParameterId">Unique hash value for parameter holding registed in device parameters</param>
        /// <returns></returns>
        public bool GetDeviceParamBool(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // Reads from the runtime's copy of parameters for the given device control. Each
                // typed getter has a second overload that also passes an IsDirty flag by ref to
                // the runtime.
                return RuntimeWrapper.GetDeviceParamBool(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides Boolean data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <returns></returns>
        public bool GetDeviceParamBool(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty)
        {
            lock (RunTimeLock)
            {
                // Like the two-argument form, but IsDirty is passed by ref so the runtime can hand
                // back the flag with the value.
                return RuntimeWrapper.GetDeviceParamBool(deviceControlId, deviceParameterId, ref IsDirty);
            }
        }
        /// <summary>
        /// Provides Byte data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <returns></returns>
        public Byte GetDeviceParamByte(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // Byte getter. It follows the same forwarding pattern as the bool one.
                return RuntimeWrapper.GetDeviceParamByte(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides Byte data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <returns></returns>
        public Byte GetDeviceParamByte(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetDeviceParamByte(deviceControlId, deviceParameterId, ref IsDirty);
            }
        }
        /// <summary>
        /// Provides Sbyte data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <returns></returns>
        public SByte GetDeviceParamChar(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // The Char getters return SByte, a signed 8-bit value, not a .NET char.
                return RuntimeWrapper.GetDeviceParamChar(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides Sbyte data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <returns></returns>
        public SByte GetDeviceParamChar(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetDeviceParamChar(deviceControlId, deviceParameterId, ref IsDirty);
            }
        }
        /// <summary>
        /// Provides String data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void GetDeviceParamCharPtr(Int32 deviceControlId, string deviceParameterId, ref String Value)
        {
            lock (RunTimeLock)
            {
                // String values come back through the ref Value argument instead of a return
                // value.
                RuntimeWrapper.GetDeviceParamCharPtr(deviceControlId, deviceParameterId, ref Value);
            }
        }
        /// <summary>
        /// Provides String data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <param name="Value"></param>
        public void GetDeviceParamCharPtr(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty, ref String Value)
        {
            lock (RunTimeLock)
            {
                // The string variant with the dirty flag. Both IsDirty and Value are ref arguments
                // the runtime may rewrite.
                RuntimeWrapper.GetDeviceParamCharPtr(deviceControlId, deviceParameterId, ref IsDirty, ref Value);
            }
        }
        /// <summary>
        ///Gets dedicated device parameter dirty flag state located in control connection
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <returns></returns>
        public bool GetDeviceParamDirtyFlag(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // Returns only the flag, without reading the parameter's value.
                return RuntimeWrapper.GetDeviceParamDirtyFlag(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides double data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <returns></returns>
        public double GetDeviceParamDouble(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // Double getter, forwarded like the others under the lock.
                return RuntimeWrapper.GetDeviceParamDouble(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides double data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <returns></returns>
        public double GetDeviceParamDouble(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetDeviceParamDouble(deviceControlId, deviceParameterId, ref IsDirty);
            }
        }
        /// <summary>
        /// Provides Int32 data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <returns></returns>
        public int GetDeviceParamInt(Int32 deviceControlId, string deviceParameterId)
        {
            lock (RunTimeLock)
            {
                // Int32 getter. The result is returned unchanged.
                return RuntimeWrapper.GetDeviceParamInt(deviceControlId, deviceParameterId);
            }
        }
        /// <summary>
        /// Provides Int32 data from controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="IsDirty"></param>
        /// <returns></returns>
        public int GetDeviceParamInt(Int32 deviceControlId, string deviceParameterId, ref bool IsDirty)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetDeviceParamInt(deviceControlId, deviceParameterId, ref IsDirty);
            }
        }
        /// <summary>
        /// Sets Boolean data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamBool(Int32 deviceControlId, string deviceParameterId, bool Value)
        {
            lock (RunTimeLock)
            {
                // Setters only forward the value. Any change to the dirty flag is not handled in
                // this class.
                RuntimeWrapper.SetDeviceParamBool(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets Byte data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamByte(Int32 deviceControlId, string deviceParameterId, Byte Value)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetDeviceParamByte(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets Sbyte data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamChar(Int32 deviceControlId, string deviceParameterId, SByte Value)
        {
            lock (RunTimeLock)
            {
                // Takes an SByte, matching the Char getter's return type.
                RuntimeWrapper.SetDeviceParamChar(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets String data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamCharPtr(Int32 deviceControlId, string deviceParameterId, String Value)
        {
            lock (RunTimeLock)
            {
                // Forwards the string unchanged, with no length or null check in this class.
                RuntimeWrapper.SetDeviceParamCharPtr(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets dedicated device parameter dirty flag state located in control connection
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Dirty"></param>
        public void SetDeviceParamDirtyFlag(Int32 deviceControlId, string deviceParameterId, bool Dirty)
        {
            lock (RunTimeLock)
            {
                // Sets one parameter's flag explicitly. SetDirtyAllParameters marks every
                // parameter of a device control at once.
                RuntimeWrapper.SetDeviceParamDirtyFlag(deviceControlId, deviceParameterId, Dirty);
            }
        }
        /// <summary>
        /// Sets double data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamDouble(Int32 deviceControlId, string deviceParameterId, double Value)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetDeviceParamDouble(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets Int32 data to controlId's dirty shadow of device identified by deviceParameterId
        /// </summary>
        /// <param name="deviceControlId"></param>
        /// <param name="deviceParameterId"></param>
        /// <param name="Value"></param>
        public void SetDeviceParamInt(Int32 deviceControlId, string deviceParameterId, int Value)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SetDeviceParamInt(deviceControlId, deviceParameterId, Value);
            }
        }
        /// <summary>
        /// Sets all parameters's dirty flags to dirty located in control connection. In control connection user can identify whether parameter is dirty or not
        /// </summary>
        /// <param name="deviceControlId"></param>
        public void SetDirtyAllParameters(Int32 deviceControlId)
        {
            lock (RunTimeLock)
            {
                // Affects all parameters under deviceControlId in a single runtime call.
                RuntimeWrapper.SetDirtyAllParameters(deviceControlId);
            }
        }
        /// <summary>
        /// This function sets flag to framework communication class that measurement sequence shall be aborted. Framework is then responsible to distribute this state to all layers and calls the corresponding functions.
        /// </summary>
        /// <param name="phase"></param>
        public void SequencerAbort(Phase phase)
        {
            lock (RunTimeLock)
            {
                // Only hands the abort request for the given phase to the runtime. This method
                // returns as soon as the wrapper call does.
                RuntimeWrapper.SequencerAbort(phase);
            }
        }
        /// <summary>
        /// This function sequencer will wait until all blocks stopped the ongoing processing.
        /// </summary>
        public void WaitAll()
        {
            lock (RunTimeLock)
            {
                // RunTimeLock is held while waiting, so every other locked call of this block
                // waits for WaitAll to return.
                RuntimeWrapper.WaitAll();
            }
        }
        /// <summary>
        /// This function will wait until user selects debug continue icon
        /// </summary>
        public void WaitDebug()
        {
            lock (RunTimeLock)
            {
                // The lock is held for the whole debug wait, which pauses this block's logging and
                // messaging until it returns.
                RuntimeWrapper.WaitDebug();
            }
        }
        /// <summary>
        /// This function will wait once until user selects debug continue icon
        /// </summary>
        public void WaitDebugOnce()
        {
            lock (RunTimeLock)
            {
                // Same locking as WaitDebug. Only the wrapper method differs.
                RuntimeWrapper.WaitDebugOnce();
            }
        }

        public void CreateUserBlockCs(string blockId, string BlockName, string TypeName, eLogLevel LogLvl,
                                        string XmlBdfString,
                                        // callback to (developer provided) managed code, possibly some wrapper function)
                                        IntPtr CallbackInterface, //extended callback
                                        UInt32 CoreAffinity)
        {
            lock (RunTimeLock)
            {

                // Every argument, including the callback pointer and CoreAffinity, is forwarded
                // unchanged, with no validation in this class.
                RuntimeWrapper.CreateUserBlockCs(blockId, BlockName, TypeName, LogLvl,
                                                 XmlBdfString,
                                                 // callback to (developer provided) managed code, possibly some wrapper function)
                                                 CallbackInterface, //extended callback
                                                 CoreAffinity);
            }
        }

        public void CreateUserBlockCsTest(string blockId, string BlockName, string TypeName, eLogLevel LogLvl,
                                        string XmlBdfString,
                                        // callback to (developer provided) managed code, possibly some wrapper function)
                                        IntPtr ReceiveCallback, //extended callback
                                        UInt32 CoreAffinity)
        {
            lock (RunTimeLock)
            {

                // Test variant of CreateUserBlockCs. It takes a receive callback pointer and
                // forwards in the same way.
                RuntimeWrapper.CreateUserBlockCsTest(blockId, BlockName, TypeName, LogLvl,
                                                 XmlBdfString,
                                                 // callback to (developer provided) managed code, possibly some wrapper function)
                                                 ReceiveCallback, //extended callback
                                                 CoreAffinity);
            }
        }

        public ICustomerRuntime LoadCustomerRuntime(string CustomerBlockDefBaseFullPath)
        {
            lock (RunTimeLock)
            {
                // Returns whatever object the wrapper loads from the given path. The path is not
                // checked here.
                return RuntimeWrapper.LoadCustomerRuntime(CustomerBlockDefBaseFullPath);
            }
        }

        public bool RemoteCopy(string CommandFilePath, string IpAddress, string TargetFilePath)
        {
            lock (RunTimeLock)
            {
                // Returns the wrapper's bool result. The three strings are forwarded unchanged.
                return RuntimeWrapper.RemoteCopy(CommandFilePath, IpAddress, TargetFilePath);
            }
        }

        public IntPtr GetCompleteMessage(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                // The message accessors below all read a received MsgDataBase through the runtime,
                // each under its own lock acquisition. Reading several fields therefore means
                // several separate calls.
                return RuntimeWrapper.GetCompleteMessage(CompleteMessage);
            }
        }

        public char[] GetUserData(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                // User data comes back as a char array, not as a pointer.
                return RuntimeWrapper.GetUserData(CompleteMessage);
            }
        }

        public int GetEventRepetition(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                // Event field accessor. It forwards the message and returns the runtime's int
                // unchanged.
                return RuntimeWrapper.GetEventRepetition(CompleteMessage);
            }
        }

        public int GetEventSequenceId(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetEventSequenceId(CompleteMessage);
            }
        }

        public int GetEventSequenceNumber(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetEventSequenceNumber(CompleteMessage);
            }
        }

        public int GetEventBlockFunctionId(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetEventBlockFunctionId(CompleteMessage);
            }
        }

        public int GetEventLayer(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetEventLayer(CompleteMessage);
            }
        }

        /// <summary>
        /// Separate from GetEventRepetition. Both forward straight through, so whatever
        /// distinguishes them lies in the wrapper.
        /// </summary>
        public int GetRepetition(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetRepetition(CompleteMessage);
            }
        }

        public int GetSequence(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetSequence(CompleteMessage);
            }
        }

        public int GetBlockFunctionId(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetBlockFunctionId(CompleteMessage);
            }
        }

        /// <summary>
        /// Reads the sweep id from a message, unlike the parameterless GetSweepId, which returns
        /// this block's own field.
        /// </summary>
        public int GetSweepId(MsgDataBase CompleteMessage)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.GetSweepId(CompleteMessage);
            }
        }

        public void SendAsyncMsg(string portId, string command)
        {
            lock (RunTimeLock)
            {
                // Returns as soon as the wrapper call does. A reply, if one is expected, is
                // collected with WaitForAsyncReply or WaitForAnyAsyncReply.
                RuntimeWrapper.SendAsyncMsg(portId, command);
            }
        }

        public void SendAsyncMsgData(string portId, string command, IntPtr MessageData, IntPtr UserData, Int32 size)
        {
            lock (RunTimeLock)
            {
                // MessageData and UserData are raw pointers, forwarded with size exactly as given.
                RuntimeWrapper.SendAsyncMsgData(portId, command, MessageData, UserData, size);
            }
        }

        public void SendAsyncMsgString(string portId, string command, string Data)
        {
            lock (RunTimeLock)
            {
                // String payload variant. Data is forwarded unchanged.
                RuntimeWrapper.SendAsyncMsgString(portId, command, Data);
            }
        }

        public void SendAsyncReplyMsg(string portId, string command)
        {
            lock (RunTimeLock)
            {
                // The reply variants are handled here exactly like SendAsyncMsg, differing only in
                // the wrapper method called.
                RuntimeWrapper.SendAsyncReplyMsg(portId, command);
            }
        }

        public void SendAsyncReplyMsgData(string portId, string command, IntPtr MessageData, IntPtr UserData, Int32 size)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SendAsyncReplyMsgData(portId, command, MessageData, UserData, size);
            }
        }

        public void SendAsyncReplyMsgString(string portId, string command, string Data)
        {
            lock (RunTimeLock)
            {
                RuntimeWrapper.SendAsyncReplyMsgString(portId, command, Data);
            }
        }

        public void SendReplyMsgString(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
            lock (RunTimeLock)
            {
                // Replier is passed by ref, as in SendReply, so the wrapper may update the
                // caller's handle.
                RuntimeWrapper.SendReplyMsgString(ref Replier, Identity, ReplyMsg);
            }
        }
        public void SendReplyMsg(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
            lock (RunTimeLock)
            {
                // Same shape as SendReplyMsgString; only the wrapper method called differs.
                RuntimeWrapper.SendReplyMsg(ref Replier, Identity, ReplyMsg);
            }
        }

        public void SendReplyMsgData(ref IntPtr Replier, string Identity, IntPtr MessageData, IntPtr UserData, Int32 size)
        {
            lock (RunTimeLock)
            {
                // Pointer-and-size reply variant. All three values are forwarded unchanged.
                RuntimeWrapper.SendReplyMsgData(ref Replier, Identity, MessageData, UserData, size);
            }
        }

        
        public IntPtr SendSyncMsg(string portId, string command)
        {
            lock (RunTimeLock)
            {
                // Sync sends hold RunTimeLock until the wrapper returns the reply pointer, so
                // other locked calls from this block wait for that reply.
                return RuntimeWrapper.SendSyncMsg(portId, command);
            }
        }

        public IntPtr SendSyncMsgData(string portId, string command, IntPtr MessageData, IntPtr UserData, Int32 size)
        {
            lock (RunTimeLock)
            {
                // Same blocking as SendSyncMsg. The reply is returned as a raw pointer.
                return RuntimeWrapper.SendSyncMsgData(portId, command, MessageData, UserData, size);
            }
        }

        public IntPtr SendSyncMsgString(string portId, string command, string Data)
        {
            lock (RunTimeLock)
            {
                return RuntimeWrapper.SendSyncMsgString(portId, command, Data);
            }
        }
        
        public void SendSyncSetDutFolderName(string folderName)
        {
            lock (RunTimeLock)
            {
                // Forwarded under the lock. The folder name is not checked here.
                RuntimeWrapper.SendSyncSetDutFolderName(folderName);
            }
        }

        public void SendAsyncMsgData(string portId, string command, IAllocatable userData)
        {
            lock (RunTimeLock)
            {
                // The IAllocatable overloads hand the wrapper an object instead of raw pointers
                // and a size.
                RuntimeWrapper.SendAsyncMsgData(portId, command, userData);
            }
        }

        public void SendAsyncReplyMsgData(string portId, string command, IAllocatable userData)
        {
            lock (RunTimeLock)
            {
                // Reply counterpart of the IAllocatable send, forwarded unchanged.
                RuntimeWrapper.SendAsyncReplyMsgData(portId, command, userData);
            }
        }
     

        public R WaitForAsyncReply<R>(string portId)
        {
            lock (RunTimeLock)
            {
                // The generic wait returns the reply typed as R. As in the IntPtr form, the lock
                // is held for the whole wait.
                return RuntimeWrapper.WaitForAsyncReply<R>(portId);
            }
        }

        public void SendReplyMsgData(ref IntPtr replier, string identity, IAllocatable userData)
        {
            lock (RunTimeLock)
            {
                // IAllocatable reply through a replier handle, which is passed by ref.
                RuntimeWrapper.SendReplyMsgData(ref replier, identity, userData);
            }
        }

        public R SendSyncMsgData<R>(string portId, string command, IAllocatable userData)
        {
            lock (RunTimeLock)
            {
                // Typed sync send: the reply comes back as R instead of a pointer, and the lock is
                // held until it does.
                return RuntimeWrapper.SendSyncMsgData<R>(portId, command, userData);
            }
        }

    }
}
