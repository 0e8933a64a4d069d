/*
 * The runtime interfaces a block and its runtime wrappers implement. Each member set is what every
 * implementing class offers; IRuntimeWrapper joins them so a block reaches all runtime services
 * through one reference, and ICustomerRuntime is what a standalone plug-in runtime serves.
 */
using System;
using System.Collections.Generic;
using VelreFen.QuickStep.Abstraction.Enumerations;

namespace VelreFen.QuickStep.Abstraction.Runtime
{
    /// <summary>
    /// Timers are addressed by the id CreateTimer returns. DemoBlock.Main creates one, starts it,
    /// stops it after the optional VISA query and then reads GetElapsedTimeMs with the same id.
    /// </summary>
    public interface ITimer
    {
        int CreateTimer();
        void DeleteTimer(int Id);
        void StartTimer(int Id);
        void StopTimer(int Id);
        double GetElapsedTime(int Id);
        double GetElapsedTimeMs(int Id);
    }

    public interface ITimerManual
    {
        /// <summary>
        /// Unlike CreateTimer, the caller chooses the id and passes it in, so every later manual
        /// call must repeat that same id.
        /// </summary>
        int CreateTimerManual(int Id);
        void DeleteTimerManual(int Id);
        void StartTimerManual(int Id);
        void StopTimerManual(int Id);
        double GetElapsedTimeManual(int Id);
        double GetElapsedTimeMsManual(int Id);
    }

    public interface ILog
    {
        /// <summary>
        /// This member set is also part of ICustomerRuntime, so a standalone plug-in runtime serves
        /// it as well as a block's wrapper.
        /// </summary>
        void SendLogExecution(string Text);
        /// <summary>
        /// LogLvl is a 4-byte eLogLevel value. The overload without a colour leaves out only the
        /// eLogColor argument.
        /// </summary>
        void SendLogConsole(eLogLevel LogLvl, string Text);
        void SendLogConsole(eLogLevel LogLvl, eLogColor Color, string Text);
        void SendSyncLogConsole(eLogLevel LogLvl, string Text);
        void SendSyncLogConsole(eLogLevel LogLvl, eLogColor Color, string Text);
        void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result);
        void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result);
        /// <summary>
        /// DecimalPlaces travels beside the raw double. DemoBlock.Main passes 2 with 12.3456 for
        /// its Gain column in dB.
        /// </summary>
        void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult);
        void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult);
        void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result);
        void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result);
        void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result);
        void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result);
    }

    /// <summary>
    /// Logging event of a plug-in runtime.
    /// </summary>
    public interface ILogHandling
    {
        void StartLoggingInCallerThread();
        void StopLoggingInCallerThread();
        /// <summary>
        /// Takes a plain EventHandler delegate, so a handler gets only a sender and EventArgs.
        /// </summary>
        void AddLoggingEventHandler(EventHandler DelegateMethod);
    }

    public interface ISnp
    {
        /// <summary>
        /// The returned reader id is the first argument of every other ISnp call, including
        /// SnpDeleteSnpReader.
        /// </summary>
        int SnpCreateReader();
        void SnpDeleteSnpReader(int ReaderId);
        double SnpGetAbsValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2);
        /// <summary>
        /// Unlike SnpGetAbsValue and SnpGetPhase, this returns both parts at once through the two
        /// ref arguments. Path, the frequency in Hz and the port pair are passed on every call.
        /// </summary>
        void SnpGetComplexValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase);
        double SnpGetPhase(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2);
        int SnpReadFile(int ReaderId, string Path);
    }

    public interface ITrace
    {
        /// <summary>
        /// The returned trace id selects the trace in each later call, down to SendAsyncLogTrace.
        /// </summary>
        int CreateTrace(string TraceName);
        void DeleteTrace(int Id);
        void SetTraceUnitLine(int Id, string Text);
        void SetTraceHeaderLine(int Id, string Text);
        void AddTraceCommentLine(int Id, string Text);
        /// <summary>
        /// This overload takes only a header, which defaults to empty. The overload below adds Unit
        /// and Digit and needs all three.
        /// </summary>
        void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header = "");
        void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header, string Unit, int Digit);
        /// <summary>
        /// A generic form of the column call above, for data that is not yet text. T has no
        /// constraint.
        /// </summary>
        void AddTraceColumnFromDataVector<T>(int Id, List<T> DataVector, string Header, string Unit, int Digit);
        /// <summary>
        /// Separator is a single character, not a string.
        /// </summary>
        void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header = "");
        void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header, string Unit, int Digit);
        void SendAsyncLogTrace(int TraceId, bool appendIterationId, string subfolderName);
    }

    /// <summary>
    /// VISA calls as a runtime serves them.
    /// </summary>
    public interface IVisaInternal
    {
        /// <summary>
        /// Returns a status and hands the connection id back through Id. The timeout default of
        /// 2000 applies when a caller leaves it out.
        /// </summary>
        int VisaOpenConn(string ResourceString, ref int Id, uint timeout = 2000);
        int VisaReadConn(int VisaConnId, ref string readStr, int readLength);
        int VisaCloseConn(int VisaConnId);
        int VisaWriteConn(int VisaConnId, string WriteStr);
        int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength);
        int VisaGetStatus(int VisaConnId);
        int VisaQueryConn(int VisaConnId, string WriteStr, ref string readStr, int readLength);
        void VisaResetStatus(int VisaConnId);
        /// <summary>
        /// The data comes back as a native pointer, while its size and the status come back through
        /// the two ref arguments.
        /// </summary>
        IntPtr VisaReadConnBinary(int VisaConnId, ref int SizeData, ref int Status);
        int VisaSaveErrorQueue(int VisaConnId);
        int VisaWriteAndWaitTillDone(int VisaConnId, string WriteStr, int TimeoutmSec, bool WaitForever);
        bool VisaCheckOption(int VisaConnId, string Option);
        void VisaGetResource(int VisaConnId, ref string address);
        void VisaGetSavedErrors(int VisaConnId, ref string buf, int bufsz);
        /// <summary>
        /// attrName is a uint and attrValue a ulong, in both the setter and the getter.
        /// </summary>
        int VisaConnSetAttr(int VisaConnId, uint attrName, ulong attrValue);
        int VisaConnGetAttr(int VisaConnId, uint attrName, ref ulong attrValue);
        int VisaReadUntilBufferEmpty(int VisaConnId, ref string readStr);
    }

    /// <summary>
    /// VISA calls as a block offers them, with the values answered while emulating.
    /// </summary>
    public interface IVisaApi
    {
        /// <summary>
        /// Returns a status and hands the connection id back through Id. DemoBlock.Main passes an
        /// id of 0 and then uses the value left in it for VisaQuery and VisaClose.
        /// </summary>
        int VisaOpen(string Resource, ref int Id);
        int VisaClose(int visaConnId);
        /// <summary>
        /// With the defaults, a call such as DemoBlock's VisaQuery(id, "*IDN?", ref identity) reads
        /// up to 1024 characters. While emulating, it answers "Default reply".
        /// </summary>
        int VisaQuery(int visaConnId, string writeStr, ref string readStr, int readLength = 1024, string emulationModeReadStr = "Default reply");
        int VisaRead(int visaConnId, ref string readStr, int readLength = 1024, string emulationModeReadStr = "Default reply");
        int VisaWrite(int visaConnId, string writeStr);
        int VisaWriteBinary(int visaConnId, IntPtr writeStr, int writeLength);
        /// <summary>
        /// This signature is the same as the one in IVisaInternal, so one public method on a class
        /// that implements both serves both.
        /// </summary>
        int VisaWriteAndWaitTillDone(int visaConnId, string writeStr, int timeoutmSec, bool waitForever);
        /// <summary>
        /// On a class that also implements IVisaInternal, a call VisaGetStatus(id) binds to the
        /// one-argument overload, because C# prefers the candidate that needs no default.
        /// </summary>
        int VisaGetStatus(int visaConnId, int emulationModeStatus = 0);
        void VisaResetStatus(int visaConnId);
        bool VisaCheckOption(int visaConnId, string option, bool emulationModeOption = true);
        void VisaGetSavedErrors(int visaConnId, ref string buf, int bufsize, string emulationModeSavedErrors = "No error");
        int VisaSaveErrorQueue(int visaConnId);
        void VisaGetResource(int visaConnId, ref string address, string emulationModeGetResource = "Default visa resource string");
        int VisaSetAttr(int visaConnId, uint attrName, ulong attrValue);
        int VisaGetAttr(int visaConnId, uint attrName, ref ulong attrValue, ulong emulationModeAttrValue = 0);
    }

    public interface IDeviceParameter
    {
        /// <summary>
        /// Each getter has a second overload that also reports the dirty flag through IsDirty.
        /// </summary>
        bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId);
        bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId);
        byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        /// <summary>
        /// Char parameters are sbyte, a signed byte, not a .NET char.
        /// </summary>
        sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId);
        sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        /// <summary>
        /// String values come back through a ref argument, not as a return value.
        /// </summary>
        void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref string Value);
        void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref bool IsDirty, ref string Value);
        bool GetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId);
        double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId);
        double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId);
        int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        void SetDeviceParamBool(int DeviceControlId, string DeviceParameterId, bool Value);
        void SetDeviceParamByte(int DeviceControlId, string DeviceParameterId, byte Value);
        void SetDeviceParamChar(int DeviceControlId, string DeviceParameterId, sbyte Value);
        void SetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, string Value);
        void SetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId, bool Dirty);
        void SetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, double Value);
        /// <summary>
        /// DemoBlock.Main sets the double Frequency on device control 1 and reads it back with
        /// GetDeviceParamDouble.
        /// </summary>
        void SetDeviceParamInt(int DeviceControlId, string DeviceParameterId, int Value);
        void SetDirtyAllParameters(int DeviceControlId);
    }

    public interface IFrameworkControl
    {
        /// <summary>
        /// Phase has the single value RUN.
        /// </summary>
        void SequencerAbort(Phase phase);
        void WaitAll();
        void WaitDebug();
        void WaitDebugOnce();
        /// <summary>
        /// Differs from CreateUserBlockCs only in taking a receive callback pointer where the other
        /// takes a callback interface pointer.
        /// </summary>
        void CreateUserBlockCsTest(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity);
        void CreateUserBlockCs(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity);
        /// <summary>
        /// DemoBlock.Main passes the full path of its own assembly here before it logs anything.
        /// </summary>
        ICustomerRuntime LoadCustomerRuntime(string CustomerRuntimeFullPath);
        bool RemoteCopy(string CommandFilePath, string IpAddress, string TargetFilePath);
    }

    public interface IMsgDataBase
    {
        /// <summary>
        /// Returns the packed 26-byte header struct. Its UserData field holds one character, and
        /// the user data starts at offset 25.
        /// </summary>
        MsgDataBase SetMsgDataBase(string BlockId, int size);
        int PrepareData(ref IntPtr pDataBase, int size);
        int PrepareData<T>(ref string Msg, ref IntPtr pDataBase, ref IntPtr pUserData);
        int GetStructsize(IntPtr ptr);
        void FreeMessageRuntime(IntPtr UserData);
        IntPtr GetCompleteMessage(MsgDataBase CompleteMessage);
        char[] GetUserData(MsgDataBase CompleteMessage);
        int GetEventRepetition(MsgDataBase CompleteMessage);
        int GetEventSequenceId(MsgDataBase CompleteMessage);
        int GetEventSequenceNumber(MsgDataBase CompleteMessage);
        int GetEventBlockFunctionId(MsgDataBase CompleteMessage);
        int GetEventLayer(MsgDataBase CompleteMessage);
        int GetRepetition(MsgDataBase CompleteMessage);
        int GetSequence(MsgDataBase CompleteMessage);
        int GetBlockFunctionId(MsgDataBase CompleteMessage);
        int GetSweepId(MsgDataBase CompleteMessage);
    }

    /// <summary>
    /// Sync sends, which wait for the reply, and the replies to a received message.
    /// </summary>
    public interface ISync
    {
        IntPtr SendSyncMsg(string PortId, string Command);
        IntPtr SendSyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        IntPtr SendSyncMsgString(string PortId, string Command, string Data);
        /// <summary>
        /// userData allocates its own native message memory through IAllocatable.AllocateMessage. R
        /// is the type the reply is read as.
        /// </summary>
        R SendSyncMsgData<R>(string portId, string command, IAllocatable userData);
        void SendSyncSetDutFolderName(string folderName);
        /// <summary>
        /// Replier is passed by ref. DemoBlock.MessageArrived hands the value left in it back to
        /// the runtime through ReplierReference, so that value must be the one returned.
        /// </summary>
        void SendReply(ref IntPtr Replier, string Identity, object Msg);
        void SendReplyMsg(ref IntPtr Replier, string Identity, string ReplyMsg);
        void SendReplyMsgString(ref IntPtr Replier, string Identity, string ReplyMsg);
        void SendReplyMsgData(ref IntPtr Replier, string Identity, IntPtr MessageData, IntPtr UserData, int size);
        /// <summary>
        /// Uses IAllocatable in the same way as SendSyncMsgData&lt;R&gt;, without a separate size
        /// argument.
        /// </summary>
        void SendReplyMsgData(ref IntPtr Replier, string Identity, IAllocatable userData);
    }

    public interface IAsync
    {
        void SendAsyncMsg(string PortId, string Command);
        void SendAsyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        /// <summary>
        /// Here the size comes from AllocateMessage, while the IntPtr overload above takes it as an
        /// explicit size argument.
        /// </summary>
        void SendAsyncMsgData(string portId, string command, IAllocatable userData);
        void SendAsyncMsgString(string PortId, string Command, string Data);
        void SendAsyncReplyMsg(string PortId, string Command);
        void SendAsyncReplyMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        void SendAsyncReplyMsgData(string portId, string command, IAllocatable userData);
        void SendAsyncReplyMsgString(string PortId, string Command, string Data);
    }

    public interface IWaitAsync
    {
        IntPtr WaitForAsyncReply(string PortId);
        /// <summary>
        /// Unlike WaitForAsyncReply, it takes no port id.
        /// </summary>
        IntPtr WaitForAnyAsyncReply();
        R WaitForAsyncReply<R>(string portId);
    }

    /// <summary>
    /// Block context the runtime sets before it hands a call to the block.
    /// </summary>
    public interface IBlockHelper
    {
        /// <summary>
        /// These setters match the header fields RepNumber, SeqId, SeqNumber and SweepId in
        /// MsgDataBase.
        /// </summary>
        void SetRepetitionNumber(int repNumber);
        void SetTestStepId(int testStepId);
        void SetTestStepNumber(int testStepNumber);
        /// <summary>
        /// Takes an int, while the header's Layer field is a byte. The eLayerLevel values Block (0)
        /// and Runtime (1) fit it.
        /// </summary>
        void SetLayerLevel(int layerLevel);
        void SetSweepId(int sweepId);
    }

    /// <summary>
    /// What the runtime wrappers, the VISA handler and the resource copy read from a block.
    /// </summary>
    public interface IBlockDefinitionBase : IBlockHelper
    {
        string GetBlockId();
        string GetBlockName();
        string GetBlockType();
        string GetBlockTypeName();
        string GetBlockFunctionName();
        string GetPortId();
        eLogLevel GetBlockLogLevel();
        /// <summary>
        /// IRuntimeWrapper declares the same signature, so a class implementing both interfaces
        /// needs only one public SetBlockLogLevel.
        /// </summary>
        void SetBlockLogLevel(eLogLevel level);
        bool GetEmulationMode();
        void SetEmulationMode(bool emulationMode);
        int GetDeviceControlStdConnId();
        void SetDeviceControlStdConnId(int deviceControlConnId);
        /// <summary>
        /// Each getter returns the value set through the matching IBlockHelper setter.
        /// </summary>
        int GetRepetitionNumber();
        int GetTestStepId();
        int GetTestStepNumber();
        int GetLayerLevel();
        int GetSweepId();
    }

    /// <summary>
    /// Every runtime service a block calls, in standalone, communication-channel or test mode.
    /// </summary>
    public interface IRuntimeWrapper : ITimerManual, ITimer, ILog, ISnp, ITrace, IVisaInternal, IDeviceParameter, IFrameworkControl, IMsgDataBase, ISync, IAsync, IWaitAsync, IBlockHelper
    {
        string GetTestProcedureName();
        /// <summary>
        /// The getter returns an int, while the setter takes eScpiDebugLevel, whose single value
        /// OFF is 0.
        /// </summary>
        int GetGlobalScpiDebugLevel();
        void SetGlobalScpiDebugLevel(eScpiDebugLevel Level);
        eLogLevel GetGlobalLogLevel();
        /// <summary>
        /// Same signature as IBlockDefinitionBase.SetBlockLogLevel, so one public method covers
        /// both.
        /// </summary>
        void SetBlockLogLevel(eLogLevel Level);
        bool GetForceCommand();
        void SetForceCommand(bool ForceCommand);
        string GetFirmwareVersion();
        void SetFirmwareVersion(string Version);
        string GetPath(eQuickStepPath Path);
        /// <summary>
        /// Returns a double for the given path id, frequency and level.
        /// </summary>
        double SendSyncGetPathLoss(string PathId, double frequency, double level);
        void StopCommunicationChannels();
    }

    /// <summary>
    /// A standalone plug-in runtime: logging, VISA, S-parameters and timers.
    /// </summary>
    public interface ICustomerRuntime : ILog, IVisaInternal, ISnp, ITimer
    {
    }
}
