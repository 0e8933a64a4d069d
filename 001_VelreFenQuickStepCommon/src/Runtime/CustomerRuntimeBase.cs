/*
 * Gives a test block a runtime that writes to the console. Every log and result call formats one
 * line with the current time and the block's ID, which it reads from the block definition. Calls
 * that pass a level are filtered by the block's log level. Stopwatch timers are kept in a
 * per-instance dictionary under IDs from a static counter, so a caller creates a timer, starts it,
 * and uses the returned ID for every later call until it deletes it. S-parameter calls and most
 * async result calls only print a reminder line and return zero. Instrument connection calls go
 * straight to a handler built from the same block definition.
 */
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Visa;
using VelreFen.QuickStep.Visa.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VelreFen.QuickStep.Common.Runtime
{
    /// <summary>
    /// Every public member except VisaGetResource, VisaGetSavedErrors and AddLoggingEventHandler is
    /// virtual, so a derived runtime can replace single calls and keep these console defaults for
    /// the rest.
    /// </summary>
    public class CustomerRuntimeBase : ICustomerRuntime, ILog, ILogHandling, IVisaInternal, ISnp, ITimer
    {
        /// <summary>
        /// With the default numbering, LOG is 0, RESULT is 1 and EXECUTION is 2. These integers are
        /// what LogEventArgs.EType carries, because onRuntimeEvent casts the enum to int.
        /// </summary>
        public enum EventType
        {
            LOG,
            RESULT,
            EXECUTION
        };

        public class LogEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the integer form of EventType, so a listener compares it against casts such as
            /// (int)EventType.RESULT. Both fields are readonly, so a handler sees exactly what
            /// onRuntimeEvent passed.
            /// </summary>
            public readonly int EType;
            public readonly string LogText;

            public LogEventArgs(int EType, string LoggingText)
            {
                this.EType = EType;
                this.LogText = LoggingText;
            }
        }

        /// <summary>
        /// Safe reference to block defintion.
        /// </summary>
        /// <remarks>Customer implementation should access block definition via these member.</remarks>
        protected IBlockDefinitionBase BlockDefBase;

        /// <summary>
        /// This property is get-only, so it is assigned once in the constructor. Every Visa* method
        /// below forwards to this same handler for the object's lifetime.
        /// </summary>
        private IVisaHandler VisaHandler { get; }

        /// <summary>
        /// The counter is static, so IDs come from one sequence shared by every instance in the
        /// process. The first CreateTimer call anywhere returns 1 and the next returns 2, and IDs
        /// are never reused, even after DeleteTimer.
        /// </summary>
        private static int TimerId = 0;
        /// <summary>
        /// Holds only the stopwatch made by the most recent CreateTimer call. Every other timer
        /// call looks its stopwatch up in TimersMap instead.
        /// </summary>
        private Stopwatch Timer;
        /// <summary>
        /// Maps each timer ID to its stopwatch, one map per instance. An ID created by one runtime
        /// is unknown to another, and indexing it there throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, Stopwatch> TimersMap = new Dictionary<int, Stopwatch>();
        public CustomerRuntimeBase(IBlockDefinitionBase blockDefBase)
        {
            // blockDefBase must not be null, because the handler is built from it and every
            // logging call asks it for the block ID or the block's log level.
            BlockDefBase = blockDefBase;
            VisaHandler = new Handler(BlockDefBase);
        }

        /// <summary>
        /// Creates a Stopwatch. This returns the ID of the Timer.
        /// </summary>
        /// <returns>ID of the created timer.</returns>
        public virtual int CreateTimer()
        {
            // The counter is incremented before use, so IDs start at 1 and zero never names a
            // timer. The increment is atomic and its result is kept, so runtimes on other threads
            // cannot change the id in between.
            int Id = System.Threading.Interlocked.Increment(ref TimerId);
            // The stopwatch is created stopped, so its elapsed time stays zero until StartTimer is
            // called with the returned ID.
            Timer = new Stopwatch();

            // Dictionary.Add throws ArgumentException for a key already present; the ever-growing
            // counter keeps keys distinct.
            TimersMap.Add(Id, Timer);
            return Id;
        }

        /// <summary>
        /// Stops the stopwatch with given ID.
        /// </summary>
        /// <param name="Id">Given Timer ID. ID can be receive from CreateTimer.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void StopTimer(int Id)
        {
            // Stopping a stopwatch that is already stopped does nothing. The elapsed time is kept,
            // so a later StartTimer resumes counting rather than restarting from zero. An ID that
            // was never created, or was already deleted, throws KeyNotFoundException.
            TimersMap[Id].Stop();
        }

        /// <summary>
        /// Starts the stopwatch with given ID.
        /// </summary>
        /// <param name="Id">Given Timer ID. ID can be receive from CreateTimer.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void StartTimer(int Id)
        {
            // Starting a running stopwatch does nothing, and separate runs add up: running 2 s,
            // stopping, then running 3 s more reads as 5 s.
            TimersMap[Id].Start();
        }

        /// <summary>
        /// Returns the elapsed time of stopwatch in seconds.
        /// </summary>
        /// <param name="Id">Given Timer ID. ID can be receive from CreateTimer.</param>
        /// <returns>Total seconds.</returns> 
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual double GetElapsedTime(int Id)
        {
            // Works whether the stopwatch is running or stopped, because Elapsed includes the
            // interval still running. For example, 1.5 s after the start it returns 1.5.
            return TimersMap[Id].Elapsed.TotalSeconds;
        }

        /// <summary>
        /// Returns the elapsed time of stopwatch in milli-seconds.
        /// </summary>
        /// <param name="Id">Given Timer ID. ID can be receive from CreateTimer.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual double GetElapsedTimeMs(int Id)
        {
            // Reads the same stopwatch as GetElapsedTime, scaled to milliseconds with fractions
            // kept, so 1.5 s gives 1500.
            return TimersMap[Id].Elapsed.TotalMilliseconds;
        }

        /// <summary>
        /// It kills the specified Timer.
        /// </summary>
        /// <param name="Id">Given Timer ID. ID can be receive from CreateTimer.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void DeleteTimer(int Id)
        {
            // Remove returns false instead of throwing for an unknown or already deleted ID, so
            // deleting twice has no effect, and the ID is never handed out again.
            TimersMap.Remove(Id);
        }

        /// <summary>
        /// Creates an empty SnP reader object and returns the id. 
        /// Hint: SNP was inherited from the old customer runtime and isnt an official mechanism in the new runtime, yet. 
        /// </summary>
        /// <returns>Returns the id of the created SnP reader.</returns>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual int SnpCreateReader()
        {
            // MethodBase.GetCurrentMethod().Name gives this method's own name, SnpCreateReader, so
            // the printed line names the call that was made.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
            // Every call returns the same reader ID, 0, and no reader state is kept for it.
            return 0;
        }

        /// <summary>
        /// Deletes the specified SNP reader. 
        /// Hint: SNP was inherited from the old customer runtime and isnt an official mechanism in the new runtime, yet. 
        /// </summary>
        /// <param name="ReaderId">given SNP Reader ID.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void SnpDeleteSnpReader(int ReaderId)
        {
            // Only the reminder line is printed, so any ReaderId is accepted.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
        }

        /// <summary>
        /// Returns the normalized pressure wave (abs value) at port "Port2" divided by the one of port "Port1". 
        /// Hint: SNP was inherited from the old customer runtime and isnt an official mechanism in the new runtime, yet. 
        /// </summary>
        /// <param name="ReaderId">Given Id of SnP reader.</param>
        /// <param name="Path">Path to file.</param>
        /// <param name="frequency_Hz">Receive frequency in Hz which must be in range of the frequency points of the S-parameter file.</param>
        /// <param name="Port1">Index of port 1. Index is one-based.</param>
        /// <param name="Port2">Index of port 2. Index is one-based.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public virtual double SnpGetAbsValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            // Returns 0 whatever the path, frequency or ports are; the file is never read.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
            return 0;
        }

        /// <summary>
        /// Calculates the abs and phase value of the pressure wave at port "Port2" divided by the one of port "Port1".
        /// Hint: SNP was inherited from the old customer runtime and isnt an official mechanism in the new runtime, yet. 
        /// </summary>
        /// <param name="ReaderId">Given Id of SnP reader.</param>
        /// <param name="Path">Path to file.</param>
        /// <param name="frequency_Hz">Receive frequency in Hz which must be in range of the frequency points of the S-parameter file.</param>
        /// <param name="Port1">Index of port 1. Index is one-based.</param>
        /// <param name="Port2">Index of port 2. Index is one-based.</param>
        /// <param name="ValueAbs">Calculated Abs value.</param>
        /// <param name="ValuePhase">Calculated Phase value.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public virtual void SnpGetComplexValue(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2, ref double ValueAbs, ref double ValuePhase)
        {
            // Only the reminder line is printed, so ValueAbs and ValuePhase keep whatever values
            // the caller passed in.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
        }


        /// <summary>
        /// Returns the phase of the normalized pressure wave at port "Port2" and frequency "frequency_Hz" 
        /// divided by the one of port "Port1". The phase is calculated in rad and is wrapped, when necessary, 
        /// to be inside [-π, +π]. Hint: SNP was inherited from the old customer runtime and isnt an official 
        /// mechanism in the new runtime, yet. 
        /// </summary>
        /// <param name="ReaderId">Given Id of SnP reader.</param>
        /// <param name="Path">Path to file.</param>
        /// <param name="frequency_Hz">Receive frequency in Hz which must be in range of the frequency points of the S-parameter file.</param>
        /// <param name="Port1">Index of port 1. Index is one-based.</param>
        /// <param name="Port2">Index of port 2. Index is one-based.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public virtual double SnpGetPhase(int ReaderId, string Path, double frequency_Hz, int Port1, int Port2)
        {
            // Returns 0 radians, which falls inside the documented [-π, +π] range, whatever the
            // input.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
            return 0;
        }

        /// <summary>
        /// Reads the content of Snp File in file path.
        /// Hint: SNP was inherited from the old customer runtime and isnt an official mechanism in the new runtime, yet. 
        /// </summary>
        /// <param name="ReaderId">Given Id of SnP reader.</param>
        /// <param name="Path">Path to file.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature.</exception>
        public virtual int SnpReadFile(int ReaderId, string Path)
        {
            // The file at Path is never opened. The reminder goes through SendLogExecution, so it
            // is printed at every log level.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
            return 0;
        }

        /// <summary>
        /// Start an logging verbatim as CfgLoggingMode.Async, with the difference that the commands are performed in the caller thread.
        /// </summary>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void StartLoggingInCallerThread()
        {
            // Always throws, so a caller that can run on this runtime must catch
            // NotSupportedException or not make this call.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stop an logging verbatim as CfgLoggingMode.Async, with the difference that the commands are performed in the caller thread.
        /// </summary>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void StopLoggingInCallerThread()
        {
            // Always throws, like StartLoggingInCallerThread, so no caller-thread logging state
            // ever exists here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This logs only commands sent via the client to the console.
        /// </summary>
        /// <param name="Text">Debug string.</param>
        public virtual void SendLogExecution(string Text)
        {
            // There is no level check, so execution lines are written at every log level. The
            // block ID is read fresh on each call, and DateTime.Now is printed in the current
            // culture's default format.
            Console.WriteLine($"Timestamp: {DateTime.Now} ; BlockID: {BlockDefBase.GetBlockId()}; {Text}");
        }

        public virtual void SendLogConsole(eLogLevel LogLvl, string Text)
        {
            // A message that fails CheckLogLevel is dropped without any output.
            if (CheckLogLevel(LogLvl))
            {
                Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {Text}");
            }
        }

        public virtual void SendLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
            if (CheckLogLevel(LogLvl))
            {
                // The colour applies only to this one line and is reset straight after it.
                SetColor(Color);
                Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {Text}");
                // SetColor maps ORIGINAL to White, so this sets white text rather than restoring
                // whatever colour the console had before.
                SetColor(eLogColor.ORIGINAL);
            }
        }

        /// <summary>
        /// Logs a string to the sync result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Value of the result.</param>
        public virtual void SendSyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            // Column is not printed; the line ends with the result type, the value and then the
            // unit. For example, Result "3.3" with Unit "V" ends in "3.3 V".
            Console.WriteLine($"Timestamp: {DateTime.Now} ; BlockID: {BlockDefBase.GetBlockId()}; {eType}: {Result} {Unit}");
        }

        /// <summary>
        /// Logs a string to the async result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Value of the result.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void SendAsyncLogResult(eResultFileType eType, string Column, string Unit, string Result)
        {
            // Only the reminder line is printed; the result value is not written anywhere.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
        }

        /// <summary>
        /// Logs a double to the sync result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="DecimalPlaces">The number of decimal places for the rounded value.</param>
        /// <param name="dResult">Double result to be logged.</param>
        public virtual void SendSyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            // Math.Round rounds half to even, so 2.5 with 0 places prints 2 and 3.5 prints 4.
            // DecimalPlaces outside 0 to 15 makes Math.Round throw ArgumentOutOfRangeException.
            Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {eType}: {Math.Round(dResult, DecimalPlaces)} {Unit}");
        }

        /// <summary>
        /// Logs a integer to the sync result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Integer result to be logged.</param>
        public virtual void SendSyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            // Same line layout as SendSyncLogResult, and Column is likewise left out.
            Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {eType}: {Result} {Unit}");
        }

        /// <summary>
        /// Logs a integer to the async result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Integer result to be logged.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void SendAsyncLogResultInt(eResultFileType eType, string Column, string Unit, int Result)
        {
            // Only the reminder line is printed; the integer is not written.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
        }

        /// <summary>
        /// Logs a uint8(byte) to the sync result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Byte result to be logged.</param>
        public virtual void SendSyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            // The byte is printed as a decimal number, for example 255 rather than FF.
            Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {eType}: {Result} {Unit}");
        }

        /// <summary>
        /// Logs a uint8(byte) to the async result file.
        /// </summary>
        /// <param name="eType">File result type.</param>
        /// <param name="Column">File result column.</param>
        /// <param name="Unit">Result Unit.</param>
        /// <param name="Result">Byte result to be logged.</param>
        /// <exception cref="NotSupportedException">Some simulations runtime doesn't support this feature. </exception>
        public virtual void SendAsyncLogResultByte(eResultFileType eType, string Column, string Unit, byte Result)
        {
            // Only the reminder line is printed; the byte is not written.
            SendLogExecution("Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".");
        }

        /// <summary>
        /// Min log level at QuickStepServer side must be eLogLevel.Verbose
        /// </summary>
        public virtual void SendSyncLogConsole(eLogLevel LogLvl, string Text)
        {
            // Uses the same level filter and the same console line as SendLogConsole.
            if (CheckLogLevel(LogLvl))
            {
                Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {Text}");
            }
        }

        /// <summary>
        /// Min log level at QuickStepServer side must be eLogLevel.Verbose
        /// </summary>
        public virtual void SendSyncLogConsole(eLogLevel LogLvl, eLogColor Color, string Text)
        {
            if (CheckLogLevel(LogLvl))
            {
                // The colour is set and then reset around the single line, exactly as in the
                // coloured SendLogConsole.
                SetColor(Color);
                Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {Text}");
                SetColor(eLogColor.ORIGINAL);
            }
        }

        public virtual void SendAsyncLogResultDouble(eResultFileType eType, string Column, string Unit, int DecimalPlaces, double dResult)
        {
            // Unlike the other async result methods, this one prints the value, rounded the same
            // way as SendSyncLogResultDouble, so async and sync double results look the same on
            // the console.
            Console.WriteLine($"Timestamp: {DateTime.Now}; BlockID: {BlockDefBase.GetBlockId()}; {eType}: {Math.Round(dResult, DecimalPlaces)} {Unit}");
        }

        /// <summary>
        /// Reads the block's level on every call, so a level change on the block definition applies
        /// to the very next message.
        /// </summary>
        private bool CheckLogLevel(eLogLevel Level)
        {
            // LOGALL and LOGERRORALL always pass. Any other level passes only when its underlying
            // enum value is not greater than the block's current level.
            if (Level == eLogLevel.LOGALL ||
                Level == eLogLevel.LOGERRORALL ||
                Level <= BlockDefBase.GetBlockLogLevel())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps the runtime's colour enum onto ConsoleColor; yellow, red and grey map to the dark
        /// console shades.
        /// </summary>
        private void SetColor(eLogColor Color)
        {
            switch (Color)
            {
                case eLogColor.WHITE:
                    Console.ForegroundColor = ConsoleColor.White;
                    break;
                case eLogColor.GREEN:
                    Console.ForegroundColor = ConsoleColor.Green;
                    break;
                case eLogColor.BLUE:
                    Console.ForegroundColor = ConsoleColor.Blue;
                    break;
                case eLogColor.MAGENTA:
                    Console.ForegroundColor = ConsoleColor.Magenta;
                    break;
                case eLogColor.YELLOW:
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    break;
                case eLogColor.RED:
                    Console.ForegroundColor = ConsoleColor.DarkRed;
                    break;
                case eLogColor.GREY:
                    Console.ForegroundColor = ConsoleColor.DarkGray;
                    break;
                // ORIGINAL and any value without its own case both give White.
                case eLogColor.ORIGINAL:
                default:
                    Console.ForegroundColor = ConsoleColor.White;
                    break;
            }
        }

        #region VISA

        /// <summary>
        /// Every Visa method forwards to VisaHandler and returns its result unchanged. Here the
        /// handler fills Id, which is the connection ID the later Visa calls take. The timeout
        /// defaults to 2000.
        /// </summary>
        public virtual int VisaOpenConn(string ResourceString, ref int Id, uint timeout = 2000)
        {
            return VisaHandler.OpenConnection(ResourceString, ref Id, timeout);
        }

        public virtual int VisaCloseConn(int VisaConnId)
        {
            return VisaHandler.CloseConnection(VisaConnId);
        }

        public virtual int VisaConnSetAttr(int VisaConnId, uint attrName, ulong attrValue)
        {
            return VisaHandler.SetAttribute(VisaConnId, attrName, attrValue);
        }

        public virtual int VisaConnGetAttr(int VisaConnId, uint attrName, ref ulong attrValue)
        {
            return VisaHandler.GetAttribute(VisaConnId, attrName, ref attrValue);
        }

        public virtual int VisaWriteConn(int VisaConnId, string WriteStr)
        {
            return VisaHandler.Write(VisaConnId, WriteStr);
        }

        public virtual int VisaWriteBinaryConn(int VisaConnId, IntPtr WriteStr, int WriteLength)
        {
            return VisaHandler.WriteBinary(VisaConnId, WriteStr, WriteLength);
        }

        public virtual int VisaReadConn(int VisaConnId, ref string readStr, int readLength)
        {
            return VisaHandler.Read(VisaConnId, ref readStr, readLength);
        }

        public virtual int VisaQueryConn(int VisaConnId, string WriteStr, ref string readStr, int readLength)
        {
            return VisaHandler.Query(VisaConnId, WriteStr, ref readStr, readLength);
        }

        public virtual void VisaResetStatus(int VisaConnId)
        {
            VisaHandler.ResetStatus(VisaConnId);
        }

        public virtual int VisaGetStatus(int VisaConnId)
        {
            return VisaHandler.GetStatus(VisaConnId);
        }

        public virtual bool VisaCheckOption(int VisaConnId, string Option)
        {
            return VisaHandler.CheckOption(VisaConnId, Option);
        }

        public virtual IntPtr VisaReadConnBinary(int VisaConnId, ref int SizeData, ref int Status)
        {
            return VisaHandler.ReadBinary(VisaConnId, ref SizeData, ref Status);
        }

        public virtual int VisaReadUntilBufferEmpty(int VisaConnId, ref string readStr)
        {
            return VisaHandler.ReadUntilBufferEmpty(VisaConnId, ref readStr);
        }

        public virtual int VisaSaveErrorQueue(int VisaConnId)
        {
            return VisaHandler.SaveErrorQueue(VisaConnId);
        }

        public virtual int VisaWriteAndWaitTillDone(int VisaConnId, string WriteStr, int TimeoutmSec, bool WaitForever)
        {
            return VisaHandler.WriteAndWaitTillDone(VisaConnId, WriteStr, TimeoutmSec, WaitForever);
        }

        /// <summary>
        /// Unlike the other Visa methods this is not virtual, so a derived runtime cannot replace
        /// it. address is filled through the ref parameter.
        /// </summary>
        public void VisaGetResource(int visaConnId, ref string address)
        {
            VisaHandler.GetResource(visaConnId, ref address);
        }

        /// <summary>
        /// Also not virtual; buf is filled through the ref parameter, with bufsz passed on to the
        /// handler unchanged.
        /// </summary>
        public void VisaGetSavedErrors(int visaConnId, ref string buf, int bufsz)
        {
            VisaHandler.GetSavedErrors(visaConnId, ref buf, bufsz);
        }
        #endregion

        /// <summary>
        /// Declared as a plain EventHandler, so handlers receive LogEventArgs typed as EventArgs
        /// and must cast it to read EType and LogText.
        /// </summary>
        public event EventHandler RuntimeEvent;

        public void AddLoggingEventHandler(EventHandler DelegateMethod)
        {
            // Subscribing the same delegate twice makes it run twice for each event.
            RuntimeEvent += DelegateMethod;
        }

        /// <summary>
        /// Protected, so only this class and derived runtimes can raise the event.
        /// </summary>
        protected void onRuntimeEvent(EventType EType, string LoggingText)
        {
            // Nothing is raised when no handler is subscribed. The enum is passed as its int
            // value, so EventType.RESULT arrives as 1.
            RuntimeEvent?.Invoke(this, new LogEventArgs((int)EType, LoggingText));
        }
    }
}
