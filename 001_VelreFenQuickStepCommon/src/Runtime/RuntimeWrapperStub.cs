/*
 * Implements every runtime interface a block uses with members that do nothing, return 0, false,
 * null or an empty string, or throw NotImplementedException. Two static factories build a
 * BlockInstanceDllInfo for tests. One fills in fixed debug settings and attaches a
 * RuntimeWrapperStub built from that same info. The other attaches a Moq mock, returned through an
 * out parameter, so the test can set up results and verify calls. No member keeps state between
 * calls, so a value set through one method is never seen by a getter. Only VisaOpenConn
 * (connection id 1) and GetPath (the BIN folder) give back anything beyond default values.
 */
using System;
using System.Collections.Generic;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using Moq;

namespace VelreFen.QuickStep.Common.Runtime
{
	/// <summary>
	/// Implements all of these interfaces in one class, so one instance answers for every one of
	/// them.
	/// </summary>
	public class RuntimeWrapperStub : IRuntimeWrapper, ITimerManual, ITimer, ILog, ISnp, ITrace, IVisaInternal, IDeviceParameter, IFrameworkControl, IMsgDataBase, ISync, IAsync, IWaitAsync, IBlockHelper
	{
        /// <summary>
        /// These are copied from the BlockInstanceDllInfo by the constructor and never changed
        /// afterwards; SetBlockLogLevel does not update BlockLogLevel.
        /// </summary>
        private string BlockId;
        private string BlockName;
        private eLogLevel BlockLogLevel;
        private bool IsBlockEmulationMode;
        /// <summary>
        /// Both values are static and not readonly, so all instances share them. VisaOpenConn
        /// writes VISA_CONNECTION_ID into the caller's id and returns VISA_OPEN_SUCCESS, so every
        /// opened connection gets id 1.
        /// </summary>
        private static int VISA_CONNECTION_ID = 1;
        private static int VISA_OPEN_SUCCESS = 0;

        /// <summary>
        /// The info object is filled in completely before the stub is constructed, because the
        /// constructor copies its values only once; a property set afterwards would not reach the
        /// stub. The defaults are Debug logging, emulation on and BlockExecutionMode.NotFront.
        /// </summary>
        public static BlockInstanceDllInfo MakeTestMockBlockInstanceDllInfo(string blockId, string blockName)
        {
            BlockInstanceDllInfo testBlockInfo = new BlockInstanceDllInfo
            {
                BlockId = blockId,
                BlockName = blockName,
                LogLevel = Abstraction.Enumerations.eLogLevel.Debug,
                EmulationMode = true,
                BlockExecMode = BlockExecutionMode.NotFront
            };
            testBlockInfo.RuntimeWrapper = new RuntimeWrapperStub(testBlockInfo);
            return testBlockInfo;
        }

        /// <summary>
        /// Unlike the overload above, this one makes no RuntimeWrapperStub: RuntimeWrapper is the
        /// mock's object, and the test uses the returned Mock to set up results and verify calls. A
        /// Moq mock created without a behavior argument is loose, so members without a setup return
        /// default values instead of throwing.
        /// </summary>
        public static BlockInstanceDllInfo MakeTestMockBlockInstanceDllInfo(
        string blockId, string blockName, eLogLevel logLevel, bool emulationMode, out Mock<IRuntimeWrapper> mock)
        {
            mock = new Mock<IRuntimeWrapper>();

            BlockInstanceDllInfo testBlockInfo = new BlockInstanceDllInfo
            {
                BlockId = blockId,
                BlockName = blockName,
                LogLevel = logLevel,
                EmulationMode = emulationMode,
                BlockExecMode = BlockExecutionMode.NotFront
            };
            testBlockInfo.RuntimeWrapper = mock.Object;
            return testBlockInfo;
        }

        /// <summary>
        /// The constructor is private, so instances come only from the first factory; the four
        /// values are read once here, and later edits to blockInfo are not seen.
        /// </summary>
        private RuntimeWrapperStub(BlockInstanceDllInfo blockInfo)
        {
            BlockId = blockInfo.BlockId;
            BlockName = blockInfo.BlockName;
            BlockLogLevel = blockInfo.LogLevel;
            IsBlockEmulationMode = blockInfo.EmulationMode;
        }

        /// <summary>
        /// This setter and the four below throw NotImplementedException, so any test path that
        /// calls them fails at once.
        /// </summary>
        public void SetRepetitionNumber(int repNumber)
        {
            throw new NotImplementedException();
        }

        public void SetTestStepId(int testStepId)
        {
            throw new NotImplementedException();
        }

        public void SetTestStepNumber(int testStepNumber)
        {
            throw new NotImplementedException();
        }

        public void SetLayerLevel(int layerLevel)
        {
            throw new NotImplementedException();
        }

        public void SetSweepId(int sweepId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The procedure name is empty and the global SCPI debug level is 0.
        /// </summary>
        public string GetTestProcedureName()
        {
            return "";
        }

        public int GetGlobalScpiDebugLevel()
        {
            return 0;
        }


        /// <summary>
        /// Throws NotImplementedException; the level passed in at construction is not returned by
        /// any member of this class.
        /// </summary>
        public eLogLevel GetGlobalLogLevel()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Ignores the level, so BlockLogLevel keeps the value taken from the block info.
        /// </summary>
        public void SetBlockLogLevel(eLogLevel Level)
        {
        }

        public void SetGlobalScpiDebugLevel(eScpiDebugLevel level)
        {
        }


        /// <summary>
        /// Only eQuickStepPath.BIN_Folder gives a fixed install folder, which ends in a backslash
        /// so a file name can be appended directly; every other value gives an empty string.
        /// </summary>
        public string GetPath(eQuickStepPath Path)
        {
            switch (Path)
            {
                case eQuickStepPath.BIN_Folder:
                    return @"C:\Program Files\VelreFen\QuickStep\";
                default:
                    return "";
            }
        }

        public string GetFirmwareVersion()
        {
            return "";
        }

        /// <summary>
        /// The version passed in is dropped, so GetFirmwareVersion keeps returning an empty string.
        /// </summary>
        public void SetFirmwareVersion(string Version)
        {
        }

        /// <summary>
        /// Throws NotImplementedException, so no MsgDataBase can be built through this class.
        /// </summary>
        public MsgDataBase SetMsgDataBase(string blockId, int size)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both PrepareData overloads return 0 and leave their ref pointers untouched, so the
        /// caller's pointers keep whatever values were passed in.
        /// </summary>
        public int PrepareData(ref IntPtr pDataBase, int size)
        {
            return 0;
        }

        public int PrepareData<T>(ref String Msg, ref IntPtr pDataBase, ref IntPtr pUserData)
        {
            return 0;
        }

        /// <summary>
        /// Reports a size of 0 for any pointer, including IntPtr.Zero.
        /// </summary>
        public int GetStructsize(IntPtr ptr)
        {
            return 0;
        }

        public void SendReply(ref IntPtr Replier, string Identity, object Msg)
        {
        }


        public void FreeMessageRuntime(IntPtr UserData)
        {
        }

        /// <summary>
        /// All log and result senders discard their arguments; nothing is stored, so a test cannot
        /// read back what a block logged through this class.
        /// </summary>
        public void SendLogExecution(String Text)
        {
        }

        public void SendLogConsole(eLogLevel LogLvl, string Text)
        {
        }

        public void SendLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
        }

        public void SendSyncLogConsole(eLogLevel LogLvl, string Text)
        {
        }

        public void SendSyncLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
        }


        public void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
        }

        public void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
        }

        public void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, Int32 DecimalPlaces, double dResult)
        {
        }

        public void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, Int32 DecimalPlaces, double dResult)
        {
        }

        public void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, Int32 Result)
        {
        }

        public void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, Int32 Result)
        {
        }

        public void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
        }

        public void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
        }

        /// <summary>
        /// Returns 0 for every path, frequency and level.
        /// </summary>
        public double SendSyncGetPathLoss(string PathId, double Frequency, double Level)
        {
            return 0;
        }

        /// <summary>
        /// Both reply waits throw NotImplementedException, as does every later synchronous send
        /// that must return a reply pointer.
        /// </summary>
        public IntPtr WaitForAsyncReply(string PortId)
        {
            throw new NotImplementedException();
        }

        public IntPtr WaitForAnyAsyncReply()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every trace gets id 0 and the trace methods below ignore the id, so traces cannot be
        /// told apart and no trace data is kept.
        /// </summary>
        public int CreateTrace(string TraceName)
        {
            return 0;
        }

        public void DeleteTrace(int Id)
        {
        }

        public void SetTraceUnitLine(int Id, string Text)
        {
        }

        public void SetTraceHeaderLine(int Id, string Text)
        {
        }

        public void AddTraceCommentLine(int Id, string Text)
        {
        }

        /// <summary>
        /// Trace column methods accept any vector or string and keep none of it, whatever separator
        /// or digit count is given.
        /// </summary>
        public void AddTraceColumnFromVector(int Id, List<string> StringVector, String Header="")
        {
        }

        public void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header, string Unit, int Digit)
        {
        }

        public void AddTraceColumnFromDataVector<T>(int Id, List<T> DataVector, string Header, string Unit, int Digit)
        {
        }

        public void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header = "")
        {
        }

        public void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header, string Unit, int Digit)
        {
        }

        public void SendAsyncLogTrace(int TraceId, bool appendIterationId = true, string subfolderName = "")
        {
        }

        /// <summary>
        /// The resource string and timeout are ignored. Example: a caller passing Id = -1 gets back
        /// Id = 1 and a return value of 0.
        /// </summary>
        public int VisaOpenConn(String ResourceString, ref int Id, uint timeout = 2000)
        {
            // A lambda cannot write to a ref parameter of its enclosing method, so the assignment
            // goes through a delegate whose own ref parameter is bound to Id at the call below.
            VisaOpenConnDelegate visaOpenConnStub = (string aResourceString, ref int aId, uint aTimeout) =>
            {
                aId = VISA_CONNECTION_ID;
            };
            visaOpenConnStub(ResourceString, ref Id, timeout);
            return VISA_OPEN_SUCCESS;
        }

        /// <summary>
        /// This and the VISA calls below return 0 and write nothing to their ref arguments; a query
        /// or read leaves readStr as the caller passed it, so an empty string stays empty.
        /// </summary>
        public int VisaCloseConn(int VisaConnId)
        {
            return 0;
        }

        public int VisaQueryConn(int VisaConnId, String WriteStr, ref string readStr, int readLength)
        {
            return 0;
        }

        public int VisaReadConn(int VisaConnId, ref string readStr, int readLength)
        {
            return 0;
        }

        public int VisaWriteConn(int VisaConnId, String WriteStr)
        {
            return 0;
        }

        public int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength)
        {
            return 0;
        }

        public int VisaWriteAndWaitTillDone(int VisaConnId, string WriteStr, int TimeoutmSec, bool WaitForever)
        {
            return 0;
        }

        public int VisaGetStatus(int VisaConnId)
        {
            return 0;
        }


        public void VisaResetStatus(int VisaConnId)
        {
        }

        /// <summary>
        /// Reports every option as absent.
        /// </summary>
        public bool VisaCheckOption(int VisaConnId, string Option)
        {
            return false;
        }


        public void VisaGetSavedErrors(int VisaConnId, ref String buf, int bufsz)
        {
        }

        public int VisaSaveErrorQueue(int VisaConnId)
        {
            return 0;
        }

        public void VisaGetResource(int VisaConnId, ref String address)
        {
        }

        public int VisaConnSetAttr(int VisaConnId, uint attrName, ulong attrValue)
        {
            return 0;
        }

        public int VisaConnGetAttr(int VisaConnId, uint attrName, ref ulong attrValue)
        {
            return 0;
        }

        public int VisaReadUntilBufferEmpty(int VisaConnId, ref string readStr)
        {
            return 0;
        }

        /// <summary>
        /// Throws, so binary reads cannot be exercised with this class.
        /// </summary>
        public IntPtr VisaReadConnBinary(int VisaConnId, ref int SizeData, ref int Status)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The reader id is always 0, every value read through it is 0, and SnpGetComplexValue
        /// leaves ValueAbs and ValuePhase unchanged.
        /// </summary>
        public int SnpCreateReader()
        {
            return 0;
        }

        public void SnpDeleteSnpReader(int ReaderId)
        {
        }

        public double SnpGetAbsValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            return 0;
        }

        public void SnpGetComplexValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase)
        {
        }

        public double SnpGetPhase(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            return 0;
        }

        public int SnpReadFile(int ReaderId, string Path)
        {
            return 0;
        }


        /// <summary>
        /// Timers read no clock: every created id is 0, and every elapsed-time getter returns 0
        /// whether or not StartTimer was called.
        /// </summary>
        public int CreateTimer()
        {
            return 0;
        }

        public int CreateTimerManual(int Id)
        {
            return 0;
        }

        public void DeleteTimer(int Id)
        {
        }

        public void DeleteTimerManual(int Id)
        {
        }

        public void StartTimer(int Id)
        {
        }

        public void StartTimerManual(int Id)
        {
        }

        public void StopTimer(int Id)
        {
        }

        public void StopTimerManual(int Id)
        {
        }

        public double GetElapsedTime(int Id)
        {
            return 0;
        }

        public double GetElapsedTimeManual(int Id)
        {
            return 0;
        }

        public double GetElapsedTimeMs(int Id)
        {
            return 0;
        }

        public double GetElapsedTimeMsManual(int Id)
        {
            return 0;
        }


        /// <summary>
        /// Always false; SetForceCommand stores nothing.
        /// </summary>
        public bool GetForceCommand()
        {
            return false;
        }

        public void SetForceCommand(bool ForceCommand)
        {
        }

        /// <summary>
        /// Device parameter getters return the type's default and leave IsDirty and Value as
        /// passed, and setters discard their value. Example: SetDeviceParamInt(id, name, 5)
        /// followed by GetDeviceParamInt(id, name) returns 0.
        /// </summary>
        public bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId)
        {
            return false;
        }

        public bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            return false;
        }

        public byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId)
        {
            return 0;
        }

        public byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            return 0;
        }

        public sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId)
        {
            return 0;
        }

        public sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            return 0;
        }

        public void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref string Value)
        {
        }

        public void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref bool IsDirty, ref string Value)
        {
        }

        public bool GetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId)
        {
            return false;
        }

        public double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId)
        {
            return 0;
        }

        public double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            return 0;
        }

        public int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId)
        {
            return 0;
        }

        public int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            return 0;
        }

        public void SetDeviceParamBool(int DeviceControlId, string DeviceParameterId, bool Value)
        {
        }

        public void SetDeviceParamByte(int DeviceControlId, string DeviceParameterId, byte Value)
        {
        }

        public void SetDeviceParamChar(int DeviceControlId, string DeviceParameterId, sbyte Value)
        {
        }

        public void SetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, string Value)
        {
        }

        public void SetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId, bool Dirty)
        {
        }

        public void SetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, double Value)
        {
        }

        public void SetDeviceParamInt(int DeviceControlId, string DeviceParameterId, int Value)
        {
        }

        public void SetDirtyAllParameters(int DeviceControlId)
        {
        }


        /// <summary>
        /// Aborts nothing, and the wait methods below return at once.
        /// </summary>
        public void SequencerAbort(Phase phase)
        {
        }


        public void WaitAll()
        {
        }

        public void WaitDebug()
        {
        }

        public void WaitDebugOnce()
        {
        }


        /// <summary>
        /// No block is created and the callback pointers are never invoked, so a block built
        /// through these overloads receives no calls.
        /// </summary>
        public void CreateUserBlockCs(String BlockId, String BlockName, String TypeName, eLogLevel LogLvl, String XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity)
        {
        }

        public void CreateUserBlockCsTest(String BlockId, String BlockName, String TypeName, eLogLevel LogLvl, String XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity)
        {
        }

        public void CreateUserBlockCs(String BlockId, String BlockName, String TypeName, int LogLvl, String XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity)
        {
        }

        public void CreateUserBlockCsTest(String BlockId, String BlockName, String TypeName, int LogLvl, String XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity)
        {
        }

        /// <summary>
        /// Throws, so no customer runtime can be loaded through this class.
        /// </summary>
        public ICustomerRuntime LoadCustomerRuntime(string CustomerRuntimeFullPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false and copies nothing.
        /// </summary>
        public bool RemoteCopy(string CommandFilePath, string IpAddress, string TargetFilePath)
        {
            return false;
        }

        public void StopCommunicationChannels()
        {
        }


        public IntPtr GetCompleteMessage(MsgDataBase CompleteMessage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null rather than an empty array, so a caller that indexes the result throws
        /// NullReferenceException; GetCompleteMessage above throws outright.
        /// </summary>
        public char[] GetUserData(MsgDataBase CompleteMessage)
        {
            return null;
        }

        /// <summary>
        /// These header getters all return 0, while GetSweepId below throws.
        /// </summary>
        public int GetEventRepetition(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetEventSequenceId(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetEventSequenceNumber(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetEventBlockFunctionId(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetEventLayer(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetRepetition(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetSequence(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetBlockFunctionId(MsgDataBase CompleteMessage)
        {
            return 0;
        }

        public int GetSweepId(MsgDataBase CompleteMessage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Asynchronous sends, replies included, discard their arguments without error.
        /// </summary>
        public void SendAsyncMsg(string PortId, string Command)
        {
        }

        public void SendAsyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
        }

        public void SendAsyncMsgString(string PortId, string Command, string Data)
        {
        }

        public void SendAsyncReplyMsg(string PortId, string Command)
        {
        }

        public void SendAsyncReplyMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
        }

        public void SendAsyncReplyMsgString(string PortId, string Command, string Data)
        {
        }

        /// <summary>
        /// Synchronous sends throw NotImplementedException, so a block that waits on a reply cannot
        /// run against this class.
        /// </summary>
        public IntPtr SendSyncMsg(string PortId, string Command)
        {
            throw new NotImplementedException();
        }

        public IntPtr SendSyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
            throw new NotImplementedException();
        }

        public IntPtr SendSyncMsgString(string PortId, string Command, string Data)
        {
            throw new NotImplementedException();
        }

        public void SendSyncSetDutFolderName(string folderName)
        {
        }

        public void SendReplyMsgString(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
        }


        public void SendReplyMsg(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
        }

        public void SendReplyMsgData(ref IntPtr Replier, string Identity, IntPtr MessageData, IntPtr UserData, int size)
        {
        }

        /// <summary>
        /// The IAllocatable overloads ignore userData; nothing is allocated or freed for it.
        /// </summary>
        public void SendAsyncMsgData(string portId, string command, IAllocatable userData)
        {
        }

        public void SendAsyncReplyMsgData(string portId, string command, IAllocatable userData)
        {
        }

        public R WaitForAsyncReply<R>(string portId)
        {
            throw new NotImplementedException();
        }

        public void SendReplyMsgData(ref IntPtr Replier, string Identity, IAllocatable userData)
        {
        }

        public R SendSyncMsgData<R>(string portId, string command, IAllocatable userData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Declared because Action and Func delegates cannot take ref parameters, and VisaOpenConn
        /// needs aId by reference to hand the id back.
        /// </summary>
        private delegate void VisaOpenConnDelegate(string aResourceString, ref int aId, uint aTimeout);
    }
}
