/*
 * Lets a test-step library run as a plain DLL by standing in for the sequencer's runtime services.
 * Logging, instrument-connection, S-parameter and timer calls are passed to a plug-in runtime held
 * in CustomerRT, which LoadCustomerRuntime fills. Members that forward without a null check need
 * that call to have run first. The execution log, the plain console log and the S-parameter
 * members instead fall back to console output or zero results while CustomerRT is unset. Device
 * parameters live only in an in-memory dictionary, where every write clears a per-entry dirty flag
 * and SetDirtyAllParameters sets it again. Host-only services throw an exception naming the called
 * method, and most message-passing members do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Abstraction.Enumerations;

namespace VelreFen.QuickStep.Common.Runtime
{
    /// <summary>
    /// When QuickStep triggers a function in dll mode it will use this class given by the QuickStep common
    /// </summary>
    public class RuntimeWrapperCustomer : RuntimeWrapperBase
    {
        /// <summary>
        /// Plug-in runtime that most forwarding members call into. It is null until
        /// LoadCustomerRuntime runs, and after that call it is never null: it holds either a type
        /// loaded from the given assembly or a CustomerRuntimeBase.
        /// </summary>
        private ICustomerRuntime CustomerRT;

        public override R SendSyncMsgData<R>(string PortId, string Command, IAllocatable userData)
        {
            return (R) Marshal.PtrToStructure(IntPtr.Zero, typeof(R));
        }
        /// <summary>
        /// Returns at once without sending anything; PortId, Command and userData are not read. The
        /// reply and async-reply variants below behave the same way.
        /// </summary>
        public override void SendAsyncMsgData(string PortId, string Command, IAllocatable userData)
        {
        }
        public override void SendReplyMsgData(ref IntPtr Replier, string Identity, IAllocatable userData)
        {
        }
        public override void SendAsyncReplyMsgData(string portId, string command, IAllocatable userData)
        {
        }
        public override R WaitForAsyncReply<R>(string portId)
        {
            return (R) Marshal.PtrToStructure(IntPtr.Zero, typeof(R));
        }

        /// <summary>
        /// The raw and string message forms return at once as well; a sync send answers
        /// IntPtr.Zero, since no runtime is there to reply.
        /// </summary>
        public override void SendAsyncMsg(string PortId, string Command)
        {
        }
        public override void SendAsyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
        }
        public override void SendAsyncMsgString(string PortId, string Command, string Data)
        {
        }
        public override void SendAsyncReplyMsg(string PortId, string Command)
        {
        }
        public override void SendAsyncReplyMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
        }
        public override void SendAsyncReplyMsgString(string PortId, string Command, string Data)
        {
        }
        public override void SendReplyMsg(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
        }
        public override void SendReplyMsgString(ref IntPtr Replier, string Identity, string ReplyMsg)
        {
        }
        public override void SendReplyMsgData(ref IntPtr Replier, string Identity, IntPtr MessageData, IntPtr UserData, int size)
        {
        }
        public override IntPtr SendSyncMsg(string PortId, string Command)
        {
            return IntPtr.Zero;
        }
        public override IntPtr SendSyncMsgData(string PortId, string Command, IntPtr MessageData, IntPtr UserData, int size)
        {
            return IntPtr.Zero;
        }
        public override IntPtr SendSyncMsgString(string PortId, string Command, string Data)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// The DUT folder belongs to the host, so setting it throws like the other host-only
        /// services.
        /// </summary>
        public override void SendSyncSetDutFolderName(string folderName)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RuntimeWrapperCustomer(IBlockDefinitionBase blockDefBase)
            : base(blockDefBase)
        {
            Path = Utility.GetAssemblyDirectory();
	    }

        /// <summary>
        /// Host-only lookups like this one throw a plain Exception whose text is built from
        /// MethodBase.GetCurrentMethod().Name. The message therefore names the member that was
        /// called, e.g. "The executed method GetBlockTypeName is currently not supported in DLL
        /// mode…". Every throwing member in this class follows the same pattern, so a caller can
        /// tell from the text which call to remove.
        /// </summary>
        public override string GetBlockTypeName()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override string GetTestProcedureName()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Returns a fixed 0 instead of throwing, so code that reads the SCPI debug level keeps
        /// running in DLL mode, while SetGlobalScpiDebugLevel below throws.
        /// </summary>
        public override int GetGlobalScpiDebugLevel()
        {
            return 0;
        }

        /// <summary>
        /// Reading the global log level throws, while SetBlockLogLevel below accepts the level the
        /// block definition has already stored.
        /// </summary>
        public override eLogLevel GetGlobalLogLevel()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Setter of SetBlockLogLevel 
        /// </summary>
        public override void SetBlockLogLevel(eLogLevel Level)
        {
            // The block definition has stored the level before calling here, and CustomerRT
            // filters by it, so nothing is left to do.
        }

        public override void SetGlobalScpiDebugLevel(eScpiDebugLevel Level)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override bool GetForceCommand()
        {
            // IsForce is not declared in this class; the getter and SetForceCommand share it, so
            // the last value set here is what the next get returns (false until first set, if it
            // has its default).
            return IsForce;
        }

        public override void SetForceCommand(bool forceCommand)
        {
            IsForce = forceCommand;
        }

        /// <summary>
        /// Getting and setting the firmware version both throw, so no version can be stored or read
        /// in DLL mode.
        /// </summary>
        public override string GetFirmwareVersion()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SetFirmwareVersion(string Version)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override string GetPath(eQuickStepPath Path)
        {
            return this.Path;
        }

        /// <summary>
        /// Message-buffer setup throws; PrepareData, GetStructsize and FreeMessageRuntime below do
        /// the same, so no raw message memory is ever handed out by this class.
        /// </summary>
        public override MsgDataBase SetMsgDataBase(string BlockId, int size)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int PrepareData(ref IntPtr pDataBase, int Size)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int PrepareData<T>(ref string Msg, ref IntPtr pDataBase, ref IntPtr pUserData)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetStructsize(IntPtr ptr)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Unlike SendReplyMsgData above, which returns silently, this reply form throws.
        /// </summary>
        public override void SendReply(ref IntPtr Replier, string Identity, object Msg)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void FreeMessageRuntime(IntPtr UserData)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SendLogExecution(string Text)
        {
            // While no runtime is loaded the text goes to standard output with an "Execution: "
            // prefix, e.g. Text "start" prints "Execution: start". LoadCustomerRuntime's own "No
            // client´s implemented Runtime" message takes this path, because CustomerRT is still
            // null when that message is logged.
            if (CustomerRT == null)
            {
                Console.WriteLine("Execution: " + Text);
            }
            else
            {
                CustomerRT.SendLogExecution(Text);
            }

        }

        public override void SendLogConsole(eLogLevel LogLvl, string Text)
        {
            // Same console fallback and the same "Execution: " prefix as SendLogExecution when
            // CustomerRT is null.
            if (CustomerRT == null)
            {
                Console.WriteLine("Execution: " + Text);
            }
            else
            {
                CustomerRT.SendLogConsole(LogLvl, Text);
            }
        }

        public override void SendLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
            // From here on, the colour log, sync log and log-result members use CustomerRT without
            // a null check. They throw NullReferenceException unless LoadCustomerRuntime has run
            // first, unlike the two console-fallback members above.
            CustomerRT.SendLogConsole(LogLvl, Color, Text);
        }

        public override void SendSyncLogConsole(eLogLevel LogLvl, string Text)
        {
            CustomerRT.SendSyncLogConsole(LogLvl, Text);
        }

        public override void SendSyncLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
            CustomerRT.SendSyncLogConsole(LogLvl, Color, Text);
        }

        public override void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            CustomerRT.SendSyncLogResult(eType, Column, Unit, Result);
        }

        public override void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            CustomerRT.SendAsyncLogResult(eType, Column, Unit, Result);
        }

        public override void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            CustomerRT.SendSyncLogResultDouble(eType, Column, Unit, DecimalPlaces, dResult);
        }

        public override void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            CustomerRT.SendAsyncLogResultDouble(eType, Column, Unit, DecimalPlaces, dResult);
        }

        public override void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            CustomerRT.SendSyncLogResultInt(eType, Column, Unit, Result);
        }

        /// <summary>
        /// Only the synchronous int result is forwarded; this asynchronous int form throws. The
        /// byte results below follow the same split.
        /// </summary>
        public override void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            CustomerRT.SendSyncLogResultByte(eType, Column, Unit, Result);
        }

        public override void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override double SendSyncGetPathLoss(string PathId, double Frequency, double Level)
        {
            // Prints one line with the current local time, the block id from BlockDefBase and the
            // three arguments. CustomerRT is not consulted, so this works before a runtime is
            // loaded.
            Console.WriteLine("Timestamp: " + DateTime.Now + "; BlockID: " + BlockDefBase.GetBlockId() + "; Path ID: " + PathId + "; Frequency: " + Frequency + "; Level: " + Level);
            // The result is 0 for every path id, frequency and level.
            return 0;
        }

        /// <summary>
        /// The IntPtr-returning async waits throw, while the generic WaitForAsyncReply&lt;R&gt;
        /// above does not go through this pattern.
        /// </summary>
        public override IntPtr WaitForAsyncReply(string PortId)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override IntPtr WaitForAnyAsyncReply()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// CreateTrace throws, so no trace id can be produced in DLL mode. Every other trace member
        /// below, including the column, header and log-trace calls, throws as well.
        /// </summary>
        public override int CreateTrace(string TraceName)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void DeleteTrace(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SetTraceUnitLine(int Id, string Text)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SetTraceHeaderLine(int Id, string Text)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceCommentLine(int Id, string Text)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header = "")
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceColumnFromVector(int Id, List<string> StringVector, string Header, string Unit, int Digit)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceColumnFromDataVector<T>(int Id, List<T> DataVector, string Header, string Unit, int Digit)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header = "")
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void AddTraceColumnFromString(int Id, string InputString, char Separator, string Header, string Unit, int Digit)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void SendAsyncLogTrace(int TraceId, bool appendIterationId, string subfolderName)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int VisaOpenConn(string Resource, ref int Id, uint timeout = 2000)
        {
            // VISA calls are passed straight to CustomerRT with the caller's arguments, including
            // ref parameters, so connection ids, read strings and status codes come back exactly
            // as the plug-in writes them. None of these checks CustomerRT for null, so
            // LoadCustomerRuntime must run first. The timeout of 2000 is used only when the caller
            // omits it.
            return CustomerRT.VisaOpenConn(Resource, ref Id, timeout);
        }

        public override int VisaReadConn(int VisaConnId, ref string readStr, int readLength)
        {
            return CustomerRT.VisaReadConn(VisaConnId, ref readStr, readLength);
        }

        public override int VisaConnSetAttr(int VisaConnId, uint attrName, ulong attrValue)
        {
            return CustomerRT.VisaConnSetAttr(VisaConnId, attrName, attrValue);
        }

        public override int VisaCloseConn(int VisaConnId)
        {
            return CustomerRT.VisaCloseConn(VisaConnId);
        }

        public override int VisaWriteConn(int VisaConnId, string WriteStr)
        {
            return CustomerRT.VisaWriteConn(VisaConnId, WriteStr);
        }

        public override int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength)
        {
            return CustomerRT.VisaWriteBinaryConn(VisaConnId, WriteStr, WriteLength);
        }

        public override int VisaGetStatus(int VisaConnId)
        {
            return CustomerRT.VisaGetStatus(VisaConnId);
        }

        public override int VisaQueryConn(int VisaConnId, string WriteStr, ref string readStr, int readLength)
        {
            return CustomerRT.VisaQueryConn(VisaConnId, WriteStr, ref readStr, readLength);
        }

        public override void VisaResetStatus(int VisaConnId)
        {
            CustomerRT.VisaResetStatus(VisaConnId);
        }

        public override IntPtr VisaReadConnBinary(int VisaConnId, ref int SizeData, ref int Status)
        {
            // The returned pointer and the SizeData and Status values are all produced by the
            // plug-in; this wrapper neither reads nor frees the buffer.
            return CustomerRT.VisaReadConnBinary(VisaConnId, ref SizeData, ref Status);
        }

        public override int VisaSaveErrorQueue(int VisaConnId)
        {
            return CustomerRT.VisaSaveErrorQueue(VisaConnId);
        }

        public override int VisaWriteAndWaitTillDone(int VisaConnId, string WriteStr, int TimeoutmSec, bool WaitForever)
        {
            return CustomerRT.VisaWriteAndWaitTillDone(VisaConnId, WriteStr, TimeoutmSec, WaitForever);
        }

        public override bool VisaCheckOption(int VisaConnId, string Option)
        {
            return CustomerRT.VisaCheckOption(VisaConnId, Option);
        }

        public override int VisaReadUntilBufferEmpty(int VisaConnId, ref string readStr)
        {
            return CustomerRT.VisaReadUntilBufferEmpty(VisaConnId, ref readStr);
        }

        public override void VisaGetResource(int VisaConnId, ref string address)
        {
            // Resource lookup and saved-error reads throw, even though the neighbouring VISA calls
            // are forwarded to CustomerRT.
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void VisaGetSavedErrors(int VisaConnId, ref string buf, int bufsz)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int VisaConnGetAttr(int VisaConnId, uint attrName, ref ulong attrValue)
        {
            return CustomerRT.VisaConnGetAttr(VisaConnId, attrName, ref attrValue);
        }

        public override int SnpCreateReader()
        {
            // The S-parameter members guard against a missing runtime: with CustomerRT null they
            // return 0 or do nothing. SnpCreateReader then yields reader id 0, and later
            // SnpReadFile, SnpGetAbsValue or SnpGetPhase calls with that id also yield 0 without
            // error.
            if (CustomerRT != null)
                return CustomerRT.SnpCreateReader();
            else
                return 0;
        }

        public override void SnpDeleteSnpReader(int ReaderId)
        {
            // With no runtime the delete request is dropped silently.
            if (CustomerRT != null)
                CustomerRT.SnpDeleteSnpReader(ReaderId);
        }

        public override double SnpGetAbsValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            if (CustomerRT != null)
                return CustomerRT.SnpGetAbsValue(ReaderId, Path, frequency_Hz, Port1, Port2);
            else
                return 0;
        }

        public override void SnpGetComplexValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase)
        {
            // With no runtime, ValueAbs and ValuePhase keep whatever values the caller passed in,
            // since nothing writes them.
            if (CustomerRT != null)
                CustomerRT.SnpGetComplexValue(ReaderId, Path, frequency_Hz, Port1, Port2, ref ValueAbs, ref ValuePhase);
        }

        public override double SnpGetPhase(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            if (CustomerRT != null)
                return CustomerRT.SnpGetPhase(ReaderId, Path, frequency_Hz, Port1, Port2);
            else
                return 0;
        }

        public override int SnpReadFile(int ReaderId, string Path)
        {
            if (CustomerRT != null)
                return CustomerRT.SnpReadFile(ReaderId, Path);
            else
                return 0;
        }

        public override int CreateTimer()
        {
            // Timers are forwarded without a null check. The id returned here comes from the
            // plug-in, and the Start, Stop, elapsed-time and Delete calls identify the timer by
            // passing that same id back.
            return CustomerRT.CreateTimer();
        }

        public override double GetElapsedTime(int Id)
        {
            return CustomerRT.GetElapsedTime(Id);
        }

        public override double GetElapsedTimeMs(int Id)
        {
            return CustomerRT.GetElapsedTimeMs(Id);
        }

        public override void StartTimer(int Id)
        {
            CustomerRT.StartTimer(Id);
        }

        public override void StopTimer(int Id)
        {
            CustomerRT.StopTimer(Id);
        }

        public override void DeleteTimer(int Id)
        {
            CustomerRT.DeleteTimer(Id);
        }

        public override int CreateTimerManual(int Id)
        {
            // The manual timer variants all throw, so only the plug-in timers above can be used in
            // DLL mode.
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override double GetElapsedTimeManual(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override double GetElapsedTimeMsManual(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void StartTimerManual(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void StopTimerManual(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void DeleteTimerManual(int Id)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Per-instance store of device parameters, keyed by the text
        /// "&lt;DeviceControlId&gt;_&lt;DeviceParameterId&gt;"; e.g. control 3 and parameter "Freq"
        /// give "3_Freq". Entries are held through their untyped base so one map can hold every
        /// value type. Nothing in this class ever removes an entry once it is added.
        /// </summary>
        private Dictionary<string, DeviceParameter> DeviceParams = new Dictionary<string, DeviceParameter>();

        /// <summary>
        /// Untyped base that carries only the dirty flag. It lets SetDeviceParamDirtyFlag,
        /// GetDeviceParamDirtyFlag and SetDirtyAllParameters act on an entry without knowing its
        /// value type.
        /// </summary>
        private class DeviceParameter
        {
            /// <summary>
            /// Starts false, so a freshly created entry is never dirty.
            /// </summary>
            private bool _Dirty;
            public bool Dirty
            {
                get
                {
                    return _Dirty;
                }
                set
                {
                    if (_Dirty != value)
                    {
                        _Dirty = value;
                    }                    
                }
            }
        }

        /// <summary>
        /// Typed entry. Writing Value always clears Dirty, so any SetDeviceParam call marks the
        /// entry current again. Only SetDeviceParamDirtyFlag with true or SetDirtyAllParameters can
        /// make it dirty.
        /// </summary>
        private class DeviceParam<T> : DeviceParameter
        {
            private T _Value;
            public T Value
            { 
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;
                    Dirty = false;
                }
            }

            public DeviceParam(T value)
            {
                // Goes through the Value setter rather than the field, which also sets Dirty to
                // false on creation.
                Value = value;
            }
        }

        /// <summary>
        /// Example: SetDeviceParamDouble(2, "Gain", 1.5) stores key "2_Gain" as a clean entry.
        /// SetDirtyAllParameters then marks it dirty, and GetDeviceParamDouble(2, "Gain") logs the
        /// dirty note but still returns 1.5. A later SetDeviceParamDouble(2, "Gain", 2.0) stores
        /// 2.0 and clears the flag.
        /// </summary>
        public override void SetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, double Value)
        {
            string Id = DeviceControlId + "_"  + DeviceParameterId;
            // An existing key is cast to the double entry type before writing. A key first stored
            // with another type therefore throws InvalidCastException here rather than changing
            // type, and a key keeps the type of its first set. A new key gets a fresh, clean
            // entry.
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<double>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<double>(Value);
            }
        }

        /// <summary>
        /// Same key format and same type rule as SetDeviceParamDouble, for bool values; the int,
        /// string, sbyte and byte setters below repeat the pattern for their own types.
        /// </summary>
        public override void SetDeviceParamBool(int DeviceControlId, string DeviceParameterId, bool Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<bool>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<bool>(Value);
            }
        }

        public override void SetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, string Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<string>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<string>(Value);
            }                        
        }

        public override void SetDeviceParamInt(int DeviceControlId, string DeviceParameterId, int Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<int>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<int>(Value);
            }
        }

        public override void SetDeviceParamChar(int DeviceControlId, string DeviceParameterId, sbyte Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<sbyte>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<sbyte>(Value);
            }
        }

        public override void SetDeviceParamByte(int DeviceControlId, string DeviceParameterId, byte Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                ((DeviceParam<byte>)DeviceParams[Id]).Value = Value;
            }
            else
            {
                DeviceParams[Id] = new DeviceParam<byte>(Value);
            }            
        }

        public override bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId)
        {
            bool isDirty = false;
            // Passes a throwaway local for IsDirty, so it returns the same value and writes the
            // same log lines as the three-argument form. Each typed getter below has the same pair
            // of overloads.
            return GetDeviceParamBool(DeviceControlId, DeviceParameterId, ref isDirty);
        }

        public override bool GetDeviceParamBool(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            // A present key always returns its stored value and hands its dirty flag back through
            // IsDirty; dirtiness also adds a log line through SendLogExecution. That log line goes
            // to the console until a runtime is loaded.
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                // The cast means that reading a key stored under another value type throws
                // InvalidCastException, just as the setters do.
                if (((DeviceParam<bool>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                return ((DeviceParam<bool>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. 'False' was returned.");                
                // A missing key yields false, which cannot be told apart from a stored false
                // except by the "could not be found" log line.
                return false;
            }
        }

        public override byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId)
        {
            bool isDirty = false;
            return GetDeviceParamByte(DeviceControlId, DeviceParameterId, ref isDirty);
        }

        public override byte GetDeviceParamByte(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                if (((DeviceParam<byte>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                return ((DeviceParam<byte>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. '0x0' was returned.");                
                // A missing byte parameter yields 0, the same as a stored 0.
                return 0x0;
            }
        }

        public override sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId)
        {
            bool isDirty = false;
            return GetDeviceParamChar(DeviceControlId, DeviceParameterId, ref isDirty);
        }

        public override sbyte GetDeviceParamChar(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                if (((DeviceParam<sbyte>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                return ((DeviceParam<sbyte>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. '0' was returned.");
                // A missing sbyte parameter yields 0, the same as a stored 0.
                return 0;
            }
        }

        public override void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref string Value)
        {
            bool isDirty = false;
            GetDeviceParamCharPtr(DeviceControlId, DeviceParameterId, ref isDirty, ref Value);
        }

        /// <summary>
        /// The string form hands its result back through ref Value instead of a return value. Value
        /// is assigned on both paths, so whatever the caller passed in is always replaced.
        /// </summary>
        public override void GetDeviceParamCharPtr(int DeviceControlId, string DeviceParameterId, ref bool IsDirty, ref string Value)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                if (((DeviceParam<string>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                Value = ((DeviceParam<string>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. 'Default Value' was returned.");
                // The not-found result is the literal text "Default Value", so a caller comparing
                // against an empty string or null will not detect a missing parameter.
                Value = "Default Value";
            }
        }

        public override double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId)
        {
            bool isDirty = false;
            return GetDeviceParamDouble(DeviceControlId, DeviceParameterId, ref isDirty);
        }

        public override double GetDeviceParamDouble(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                if (((DeviceParam<double>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                return ((DeviceParam<double>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. '-999' was returned.");
                // -999 is the not-found result for doubles, so a stored -999 and a missing key
                // return the same number; only the log line tells them apart.
                return -999;
            }

        }

        public override int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId)
        {
            bool isDirty = false;
            return GetDeviceParamInt(DeviceControlId, DeviceParameterId, ref isDirty);
        }

        public override int GetDeviceParamInt(int DeviceControlId, string DeviceParameterId, ref bool IsDirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                IsDirty = DeviceParams[Id].Dirty;
                if (((DeviceParam<int>)DeviceParams[Id]).Dirty)
                {
                    SendLogExecution("Device Parameter " + DeviceParameterId + " was dirty. Original Value was returned.");
                }
                return ((DeviceParam<int>)DeviceParams[Id]).Value;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. '-999' was returned.");
                // The int getter uses the same -999 not-found result as the double getter, with
                // the same ambiguity for a stored -999.
                return -999;
            }
        }

        public override void SetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId, bool dirty)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            // Goes through the untyped base, so this works for an entry of any value type.
            if (DeviceParams.ContainsKey(Id))
            {
                DeviceParams[Id].Dirty = dirty;
            }
            else
            {
                // A missing key is only logged and no entry is created, so a flag cannot be set
                // ahead of the first SetDeviceParam call for that key.
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found.");
            }
        }

        public override bool GetDeviceParamDirtyFlag(int DeviceControlId, string DeviceParameterId)
        {
            string Id = DeviceControlId + "_" + DeviceParameterId;
            if (DeviceParams.ContainsKey(Id))
            {
                return DeviceParams[Id].Dirty;
            }
            else
            {
                SendLogExecution("Device Parameter " + DeviceParameterId + " could not be found. Dirty flag 'False' was returned.");
                // A missing key reports false, the same answer as a clean entry.
                return false;
            }
        }

        public override void SetDirtyAllParameters(int DeviceControlId)
        {
            // Marks that control's entries dirty, and each stays dirty until its next SetDeviceParam
            // write. Example: after SetDeviceParamInt(1, "N", 5), calling this with 1 makes
            // GetDeviceParamDirtyFlag(1, "N") return true until SetDeviceParamInt(1, "N", …) runs
            // again.
            foreach (KeyValuePair<string, DeviceParameter> Item in DeviceParams)
            {
                // Only each entry's flag changes, not the dictionary itself, so changing values
                // inside this foreach does not invalidate the enumerator.
                if (Item.Key.StartsWith(DeviceControlId + "_"))
                    Item.Value.Dirty = true;
            }
        }

        /// <summary>
        /// Sequencer abort and WaitAll throw.
        /// </summary>
        public override void SequencerAbort(Phase phase)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void WaitAll()
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Both debug waits return at once, so a step that pauses for a debugger continues without
        /// stopping in DLL mode.
        /// </summary>
        public override void WaitDebug()
        {
        }

        public override void WaitDebugOnce()
        {
        }

        /// <summary>
        /// Creating user blocks throws in both forms, so nested blocks cannot be started from a
        /// DLL-mode run.
        /// </summary>
        public override void CreateUserBlockCsTest(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr ReceiveCallback, uint CoreAffinity)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override void CreateUserBlockCs(string BlockId, string BlockName, string TypeName, eLogLevel LogLvl, string XmlBdfString, IntPtr CallbackInterface, uint CoreAffinity)
        {
            throw new Exception(
                "The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");

        }

        /// <summary>
        /// Loads the assembly at CustomerRuntimeFullPath and scans its types in order. The first
        /// type that implements ICustomerRuntime, has a public constructor taking
        /// IBlockDefinitionBase and yields a non-null object becomes CustomerRT. The method returns
        /// CustomerRT, which is never null on exit.
        /// </summary>
        public override ICustomerRuntime LoadCustomerRuntime(string CustomerRuntimeFullPath)
        {
            try
            {
                // Assembly.LoadFrom throws for a missing or invalid file, and GetTypes throws
                // ReflectionTypeLoadException when some types cannot be loaded. Either one ends
                // the scan and passes control to the catch, and from there to the fallback check
                // below.
                foreach (var type in Assembly.LoadFrom(CustomerRuntimeFullPath).GetTypes())
                {
                    // GetInterface with a full name string matches the interface by its name.
                    if (type.GetInterface("VelreFen.QuickStep.Abstraction.Runtime.ICustomerRuntime") != null)
                    {
                        Type[] paramTypes = { typeof(IBlockDefinitionBase) };
                        Object[] args = { BlockDefBase };

                        // GetConstructor returns null for a type without a public
                        // (IBlockDefinitionBase) constructor. The ?. then leaves CustomerRT null
                        // and the loop goes on to the next type.
                        var ctor = type.GetConstructor(paramTypes);
                        CustomerRT = (ICustomerRuntime)ctor?.Invoke(args);
                        if (CustomerRT != null)
                        {
                            // CustomerRT is already set at this point, so this message goes to the
                            // loaded runtime rather than the console. The break keeps the first
                            // match, so later matching types are never constructed.
                            SendLogExecution("Using client´s implemented Runtime... Overriding the base functions that client has implemented. ");
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The cause is logged before the fallback below, the plug-in's own exception
                // rather than the reflection wrapper around it.
                SendLogExecution("Loading client´s Runtime '" + CustomerRuntimeFullPath + "' failed: " + (e.InnerException ?? e).Message);
            }
            // Reached when the file held no usable type or loading threw. The message is logged
            // while CustomerRT is still null, so it goes to the console; only after that is
            // CustomerRuntimeBase installed, using the same BlockDefBase argument.
            if (CustomerRT == null)
            {
                SendLogExecution("No client´s implemented Runtime '" + CustomerRuntimeFullPath + "' found. Using preexisting functions only.");
                CustomerRT = new CustomerRuntimeBase(BlockDefBase);
            }
            return CustomerRT;
        }

        /// <summary>
        /// Remote copy throws in DLL mode.
        /// </summary>
        public override bool RemoteCopy(string commandFilePath, string ipAddress, string targetFilePath)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        /// <summary>
        /// Every message-field accessor from here to the end of the class throws. Because
        /// SetMsgDataBase also throws, no MsgDataBase can be obtained through this class to pass in
        /// here.
        /// </summary>
        public override IntPtr GetCompleteMessage(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override char[] GetUserData(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetEventRepetition(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetEventSequenceId(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetEventSequenceNumber(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetEventBlockFunctionId(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetEventLayer(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetRepetition(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetSequence(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetBlockFunctionId(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }

        public override int GetSweepId(MsgDataBase CompleteMessage)
        {
            throw new Exception("The executed method " + MethodBase.GetCurrentMethod().Name + " is currently not supported in DLL mode without QuickStep environment. Please do not use this function in DLL mode.");
        }
    }
}
