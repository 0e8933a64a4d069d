/*
 * Defines everything a block runtime must provide for exchanging messages and data with the
 * server: messaging, logging, traces, timers, device parameters, instrument connections and block
 * creation. All of these are abstract and left to subclasses. The only shared behaviour is the
 * constructor, which fixes formatting to the en-US culture, and a set of block-context getters and
 * setters. Those getters and setters forward straight to the block definition passed in at
 * construction, so test step, repetition, layer, sweep and emulation values live in that
 * definition and not in this object.
 */
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace VelreFen.QuickStep.Common.Runtime
{
    /// <summary>
    /// WrapperBase what provide functionality for sending data between client and QuickStepServer.
    /// </summary>
    public abstract class RuntimeWrapperBase: IRuntimeWrapper, ITimerManual, ITimer, ILog, ISnp, ITrace, IVisaInternal, IDeviceParameter, IFrameworkControl, IMsgDataBase, ISync, IAsync, IWaitAsync, IBlockHelper
    {

        /// <summary>
        /// Every IBlockHelper member forwards to this definition, so it must be non-null before any
        /// of them is called.
        /// </summary>
        protected IBlockDefinitionBase BlockDefBase;
        /// <summary>
        /// GlobalLogLevel, Path and IsForce are not assigned in this class; a subclass has to set
        /// them before reading them.
        /// </summary>
        protected eLogLevel GlobalLogLevel;
        protected string Path;
        protected bool IsForce;

        #region Non StateBase Functions

        /// <summary>
        /// None of the abstract members in this region has a shared body; every subclass must
        /// supply all of them.
        /// </summary>
        public abstract string GetBlockTypeName();
        public abstract string GetTestProcedureName();
        public abstract int GetGlobalScpiDebugLevel();
        public abstract void SetGlobalScpiDebugLevel(eScpiDebugLevel Level);
        public abstract eLogLevel GetGlobalLogLevel();
        public abstract void SetBlockLogLevel(eLogLevel Level);
        public abstract bool GetForceCommand();
        public abstract void SetForceCommand(bool ForceCommand);
        public abstract string GetFirmwareVersion();
        public abstract void SetFirmwareVersion(string Version);
        public abstract string GetPath(eQuickStepPath Path);
        /// <summary>
        /// PrepareData and GetStructsize exchange raw IntPtr buffers, so the size and layout of
        /// that memory are decided by the implementation.
        /// </summary>
        public abstract MsgDataBase SetMsgDataBase(string BlockId, int size);
        public abstract int PrepareData(ref IntPtr pDataBase, int size);
        public abstract int PrepareData<T>(ref string Msg, ref IntPtr pDataBase, ref IntPtr pUserData);
        public abstract int GetStructsize(IntPtr ptr);
        public abstract void SendReply(ref IntPtr Replier, string Identity, object Msg);
        public abstract void FreeMessageRuntime(IntPtr UserData);
        /// <summary>
        /// These logging signatures match CustomerRuntimeBase, and both types implement ILog, so a
        /// block can log through either with identical calls.
        /// </summary>
        public abstract void SendLogExecution(string Text);
        public abstract void SendLogConsole(eLogLevel LogLvl, string Text);
        public abstract void SendLogConsole(eLogLevel LogLvl, eLogColor Color, string Text);
        public abstract void SendSyncLogConsole(eLogLevel LogLvl, string Text);
        public abstract void SendSyncLogConsole(eLogLevel LogLvl, eLogColor Color, string Text);
        public abstract void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result);
        public abstract void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result);
        public abstract void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult);
        public abstract void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult);
        public abstract void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result);
        public abstract void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result);
        public abstract void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result);
        public abstract void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result);
        public abstract double SendSyncGetPathLoss(string PathId, double frequency, double level);
        /// <summary>
        /// CreateTrace returns an int ID, the same type that every later trace call, including
        /// SendAsyncLogTrace, takes as its trace ID.
        /// </summary>
        public abstract int CreateTrace(string TraceName);
        public abstract void DeleteTrace(int Id);
        public abstract void SetTraceUnitLine(int Id, string Text);
        public abstract void SetTraceHeaderLine(int Id, string Text);
        public abstract void AddTraceCommentLine(int Id, string Text);
        /// <summary>
        /// The first overload has an optional header that defaults to an empty string. The second
        /// requires header, unit and digit count together, so a unit cannot be passed without a
        /// header.
        /// </summary>
        public abstract void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header = "");
        public abstract void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header, string Unit, int Digit);
        public abstract void AddTraceColumnFromDataVector<T>(int Id, List<T> DataVector, string Header, string Unit, int Digit);
        /// <summary>
        /// Follows the same two-overload pattern as the vector variants, but takes the column as
        /// one string plus a separator character.
        /// </summary>
        public abstract void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header = "");
        public abstract void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header, string Unit, int Digit);
        public abstract void SendAsyncLogTrace(int TraceId, bool appendIterationId, string subfolderName);

        /// <summary>
        /// These match the CustomerRuntimeBase Visa signatures, including the 2000 default timeout.
        /// C# takes a default value from the static type of the call, so this default applies only
        /// when the call is made through this type.
        /// </summary>
        public abstract int VisaOpenConn(string ResourceString, ref int Id, uint timeout = 2000);
        public abstract int VisaReadConn(int VisaConnId, ref string readStr, int readLength);
        public abstract int VisaCloseConn(int VisaConnId);
        public abstract int VisaWriteConn(int VisaConnId, string WriteStr);
        public abstract int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength);
        public abstract int VisaGetStatus(int VisaConnId);
        public abstract int VisaQueryConn(int VisaConnId, string WriteStr, ref string readStr, int readLength);
        public abstract void VisaResetStatus(int VisaConnId);
        public abstract IntPtr VisaReadConnBinary(int VisaConnId, ref int SizeData, ref int Status);
        public abstract int VisaSaveErrorQueue(int VisaConnId);
        public abstract int VisaWriteAndWaitTillDone(int VisaConnId, string WriteStr, int TimeoutmSec, bool WaitForever);
        public abstract bool VisaCheckOption(int VisaConnId, string Option);
        public abstract void VisaGetResource(int VisaConnId, ref string address);
        public abstract void VisaGetSavedErrors(int VisaConnId, ref string buf, int bufsz);
        public abstract int VisaConnSetAttr(int VisaConnId, uint attrName, ulong attrValue);
        public abstract int VisaConnGetAttr(int VisaConnId, uint attrName, ref ulong attrValue);
        public abstract int VisaReadUntilBufferEmpty(int VisaConnId, ref string readStr);

        /// <summary>
        /// These SnP signatures match those in CustomerRuntimeBase, so either runtime can serve
        /// ISnp.
        /// </summary>
        public abstract int SnpCreateReader();
        public abstract void SnpDeleteSnpReader(int ReaderId);
        public abstract double SnpGetAbsValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2);
        public abstract void SnpGetComplexValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase);
        public abstract double SnpGetPhase(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2);
        public abstract int SnpReadFile(int ReaderId, string Path);

        /// <summary>
        /// Each timer call has a Manual twin from ITimerManual. CreateTimer returns an ID, while
        /// CreateTimerManual takes one as an argument, so for manual timers the caller supplies the
        /// ID.
        /// </summary>
        public abstract int CreateTimer();
        public abstract int CreateTimerManual(int Id);
        public abstract void DeleteTimer(int Id);
        public abstract void DeleteTimerManual(int Id);
        public abstract void StartTimer(int Id);
        public abstract void StartTimerManual(int Id);
        public abstract void StopTimer(int Id);
        public abstract void StopTimerManual(int Id);
        public abstract double GetElapsedTime(int Id);
        public abstract double GetElapsedTimeManual(int Id);
        public abstract double GetElapsedTimeMs(int Id);
        public abstract double GetElapsedTimeMsManual(int Id);

        /// <summary>
        /// Each typed getter has a plain form and a form with a ref IsDirty flag. The dirty state
        /// can also be read or written on its own through GetDeviceParamDirtyFlag,
        /// SetDeviceParamDirtyFlag and SetDirtyAllParameters.
        /// </summary>
        public abstract bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId);
        public abstract bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        public abstract byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId);
        public abstract byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        /// <summary>
        /// The Char variants use sbyte, a signed 8-bit value, and not the 16-bit C# char. The
        /// CharPtr variants carry strings, and their getters return the value through a ref
        /// parameter.
        /// </summary>
        public abstract sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId);
        public abstract sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        public abstract void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref string Value);
        public abstract void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref bool IsDirty, ref string Value);
        public abstract bool GetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId);
        public abstract double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId);
        public abstract double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        public abstract int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId);
        public abstract int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId, ref bool IsDirty);
        public abstract void SetDeviceParamBool(int DeviceControlId, string DeviceParameterId, bool Value);
        public abstract void SetDeviceParamByte(int DeviceControlId, string DeviceParameterId, byte Value);
        public abstract void SetDeviceParamChar(int DeviceControlId, string DeviceParameterId, sbyte Value);
        public abstract void SetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, string Value);
        public abstract void SetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId, bool Dirty);
        public abstract void SetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, double Value);
        public abstract void SetDeviceParamInt(int DeviceControlId, string DeviceParameterId, int Value);
        public abstract void SetDirtyAllParameters(int DeviceControlId);

        public abstract void SequencerAbort(Phase phase);

        /// <summary>
        /// These wait calls take no arguments and return nothing.
        /// </summary>
        public abstract void WaitAll();
        public abstract void WaitDebug();
        public abstract void WaitDebugOnce();

        /// <summary>
        /// Both block-creation calls take the same arguments except the last pointer, which is
        /// named ReceiveCallback in the test variant and CallbackInterface in the other. Both are
        /// passed as a raw IntPtr.
        /// </summary>
        public abstract void CreateUserBlockCsTest(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity);
        public abstract void CreateUserBlockCs(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity);

        public abstract ICustomerRuntime LoadCustomerRuntime(string CustomerRuntimeFullPath);

        public abstract bool RemoteCopy(string CommandFilePath, string IpAddress, string TargetFilePath);

        /// <summary>
        /// These accessors each read one value from a received MsgDataBase. The GetEvent* calls and
        /// the plain Get* calls are separate members.
        /// </summary>
        public abstract IntPtr GetCompleteMessage(MsgDataBase CompleteMessage);
        public abstract char[] GetUserData(MsgDataBase CompleteMessage);
        public abstract int GetEventRepetition(MsgDataBase CompleteMessage);
        public abstract int GetEventSequenceId(MsgDataBase CompleteMessage);
        public abstract int GetEventSequenceNumber(MsgDataBase CompleteMessage);
        public abstract int GetEventBlockFunctionId(MsgDataBase CompleteMessage);
        public abstract int GetEventLayer(MsgDataBase CompleteMessage);
        public abstract int GetRepetition(MsgDataBase CompleteMessage);
        public abstract int GetSequence(MsgDataBase CompleteMessage);
        public abstract int GetBlockFunctionId(MsgDataBase CompleteMessage);
        public abstract int GetSweepId(MsgDataBase CompleteMessage);
        /// <summary>
        /// Async sends return nothing, while sync sends return an IntPtr. Each comes in a plain
        /// form, a raw-data form with pointers and size, and a string form.
        /// </summary>
        public abstract void SendAsyncMsg(string PortId, string Command);
        public abstract void SendAsyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        public abstract void SendAsyncMsgString(string PortId, string Command, string Data);
        public abstract void SendAsyncReplyMsg(string PortId, string Command);
        public abstract void SendAsyncReplyMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        public abstract void SendAsyncReplyMsgString(string PortId, string Command, string Data);
        public abstract void SendReplyMsgString(ref IntPtr Replier, string Identity, string ReplyMsg);
        public abstract IntPtr SendSyncMsg(string PortId, string Command);
        public abstract IntPtr SendSyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size);
        public abstract IntPtr SendSyncMsgString(string PortId, string Command, string Data);
        public abstract void SendSyncSetDutFolderName(string folderName);

        //IMsgData implementation
        public abstract void SendAsyncMsgData(string portId, string command, IAllocatable userData);
        /// <summary>
        /// The generic forms take an IAllocatable in place of the pointer and size arguments, and
        /// the sync and wait forms return a typed reply R.
        /// </summary>
        public abstract R SendSyncMsgData<R>(string portId, string command, IAllocatable userData);
        public abstract void SendAsyncReplyMsgData(string portId, string command, IAllocatable userData);
        public abstract R WaitForAsyncReply<R>(string portId);
        public abstract void SendReplyMsgData(ref IntPtr Replier, string Identity, IAllocatable userData);

        //new IWaitAsync implementation
        public abstract IntPtr WaitForAsyncReply(string PortId);
        /// <summary>
        /// Takes no port, unlike WaitForAsyncReply, and returns the reply as a raw pointer.
        /// </summary>
        public abstract IntPtr WaitForAnyAsyncReply();

        //new IReply implementation
        public abstract void SendReplyMsg(ref IntPtr Replier, string Identity, string ReplyMsg);
        /// <summary>
        /// Raw-pointer form of SendReplyMsgData, taking the message and user-data pointers plus a
        /// size, like the other raw-data sends.
        /// </summary>
        public abstract void SendReplyMsgData(ref IntPtr Replier, string Identity, IntPtr MessageData, IntPtr UserData, int size);

        #endregion

        /// Constructor
        protected RuntimeWrapperBase(IBlockDefinitionBase blockDefBase)
        {
            // There is no null check here, so a null definition only shows up when a block helper
            // method is called.
            BlockDefBase = blockDefBase;
            // Setting Decimal Delimiter for et. al. for e.g. GER and etc
            var culture = new CultureInfo("en-US");
            // The DefaultThread* settings cover threads that have not set their own culture,
            // including threads created later. They make number formatting use a point, giving 3.5
            // and not 3,5, even when the machine's culture is German. They apply to the whole app
            // domain, not just this runtime.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            // The constructing thread already has a culture, which the defaults do not replace, so
            // it is set directly as well.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>
        /// Stop the logging and communication to all communication channels.
        /// </summary>
        public virtual void StopCommunicationChannels()
        {
        }

        #region IBlockHelper implementation

        /// <summary>
        /// Get block function name.
        /// </summary>
        /// <returns>Block function name.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public string GetBlockFunctionName()
        {
            // Every IBlockHelper member forwards to BlockDefBase with no extra logic, so return
            // values and any exceptions come straight from the block definition.
            return BlockDefBase.GetBlockFunctionName();
        }

        /// <summary>
        /// Get block identity from BDC.
        /// </summary>
        /// <returns>BlockId</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public string GetBlockId()
        {
            return BlockDefBase.GetBlockId();
        }

        /// <summary>
        /// Get block name from BDC.
        /// </summary>
        /// <returns>Block name.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public string GetBlockName()
        {
            return BlockDefBase.GetBlockName();
        }

        /// <summary>
        /// Get port identity from BDC.
        /// </summary>
        /// <returns>Port id.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public string GetPortId()
        {
            return BlockDefBase.GetPortId();
        }

        /// <summary>
        /// Get block type from BDC.
        /// </summary>
        /// <returns>Block type.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public string GetBlockType()
        {
            return BlockDefBase.GetBlockType();
        }

        /// <summary>
        /// Get current log level.
        /// </summary>
        /// <returns>Log level.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public eLogLevel GetBlockLogLevel()
        {
            return BlockDefBase.GetBlockLogLevel();
        }

        public bool GetEmulationMode()
        {
            // The emulation flag is stored only in the block definition; this class keeps no copy.
            return BlockDefBase.GetEmulationMode();
        }

        public void SetEmulationMode(bool emulationMode)
        {
            // Writes straight into the block definition, so any other holder of that same
            // definition is affected too.
            BlockDefBase.SetEmulationMode(emulationMode);
        }

        public int GetDeviceControlStdConnId()
        {
            // The standard device-control connection ID is also stored only in the block
            // definition.
            return BlockDefBase.GetDeviceControlStdConnId();
        }

        public void SetDeviceControlStdConnId(int deviceControlConnId)
        {
            BlockDefBase.SetDeviceControlStdConnId(deviceControlConnId);
        }

        public int GetRepetitionNumber()
        {
            // Together with the getters below, this reads the test step, repetition, layer and
            // sweep values for the current call, directly from the block definition.
            return BlockDefBase.GetRepetitionNumber();
        }

        public int GetTestStepId()
        {
            return BlockDefBase.GetTestStepId();
        }

        public int GetTestStepNumber()
        {
            return BlockDefBase.GetTestStepNumber();
        }

        public int GetLayerLevel()
        {
            return BlockDefBase.GetLayerLevel();
        }

        public int GetSweepId()
        {
            return BlockDefBase.GetSweepId();
        }

        public void SetRepetitionNumber(int repNumber)
        {
            // Setters write straight into the block definition and keep no copy here. Nothing in
            // this class calls them, so the order of updates is up to the caller.
            BlockDefBase.SetRepetitionNumber(repNumber);
        }

        public void SetTestStepId(int testStepId)
        {
            BlockDefBase.SetTestStepId(testStepId);
        }

        public void SetTestStepNumber(int testStepNumber)
        {
            BlockDefBase.SetTestStepNumber(testStepNumber);
        }

        public void SetLayerLevel(int layerLevel)
        {
            BlockDefBase.SetLayerLevel(layerLevel);
        }

        public void SetSweepId(int sweepId)
        {
            // The sweep ID set here is the value that the parameterless GetSweepId returns, since
            // both use the same block definition.
            BlockDefBase.SetSweepId(sweepId);
        }
        #endregion

    }
}
