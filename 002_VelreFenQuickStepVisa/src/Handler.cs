/*
 * Drives one VISA instrument session for a block. Every call first passes an emulation check;
 * while the block is emulating, it skips the hardware and returns 0 or a fixed reply.
 * OpenConnection must run first: it creates the resource-manager session, opens the instrument
 * into instrumentSession and sets the timeout and link-specific attributes. After that,
 * SetAttribute, Write, Read and Query use that handle, and CloseConnection releases it. Each
 * native return code is OR-ed into the shared status field. Termination settings written through
 * SetAttribute are mirrored locally so that Write can append the termination character itself.
 * CloseConnection releases the resource-manager session as well.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using AbstractionRuntimeInterfaces = VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Visa.Interfaces;
using System.Reflection;

namespace VelreFen.QuickStep.Visa
{
    /// <summary>
    /// Provides access to VISA/VXI-11 instrument.
    /// </summary>
    public class Handler : IVisaHandler
    {
        /// <summary>
        /// Running result of VISA calls, combined with bitwise OR rather than overwritten. A
        /// negative int has its sign bit set, so one failing call (for example 0 | -1) leaves
        /// status negative for every later call until ResetStatus sets it back to 0.
        /// </summary>
        public int status;
        /// <summary>
        /// Instrument handle filled by VisaDevice.Open. A value of 0 means no session: SetAttribute
        /// and Write throw a connection error on it, and CloseConnection sets it back to 0 after a
        /// successful close.
        /// </summary>
        private uint instrumentSession;
        /// <summary>
        /// Resource-manager session that OpenConnection opened instrumentSession from; it is closed
        /// with the instrument session, or at once when the open fails.
        /// </summary>
        private uint resourceManagerSession;
        /// <summary>
        /// Local copies of the termination flag and character, updated only by this class's
        /// SetAttribute. Write reads them to decide whether to append the character, so termination
        /// changed by any other path is not seen by Write.
        /// </summary>
        bool terminationCharEnabled;
        ulong terminationChar;


        /// <summary>
        /// Reference to instance of block definition base. For internal use.
        /// </summary>
        AbstractionRuntimeInterfaces::IBlockDefinitionBase BlockDefinitionBase { get; }

        /// <summary>
        /// Constructor with required argument.
        /// </summary>
        /// <param name="blockDefinitionBase"></param>
        public Handler(AbstractionRuntimeInterfaces::IBlockDefinitionBase blockDefinitionBase)
        {
            // Used for the emulation-mode query and for the block id printed by the placeholder
            // methods.
            BlockDefinitionBase = blockDefinitionBase;
        }

        #region IVisaHandler Members

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.OpenConnection">IvisaHandler.OpenConnection</seealso>
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="id"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public int OpenConnection(string resource, ref int id, uint timeout = 2000)
        {
            // Check, if device is emulating
            if (!CheckEmulationMode())
            {
                // While emulating, no resource manager or session is opened, id is left as passed
                // and 0 is reported.
                return 0;
            }

            uint session = 0;
            try
            {
                // Any exception from this native call, such as visa64.dll failing to load, is
                // replaced by a message about a missing VISA installation.
                status = VisaDevice.OpenDefaultRM(ref session);
            }
            catch (Exception)
            {
                throw new Exception("VisaControl: VISA installation is missing.");
            }

            // Check, if the open was successful
            if (status < 0)
            {
                // Hex formatting of a negative int shows its two's-complement bits, so -1 prints
                // as FFFFFFFF.
                string hex = "Return code: 0x" + status.ToString("X"); //Change To HEX
                throw new Exception($"Handle could not created. VISA returned '{hex}'");
            }

            // The caller's timeout is given to viOpen and then set as the I/O timeout. Status is
            // assigned here, not OR-ed.
            status = VisaDevice.Open(session, resource, 0, timeout, ref instrumentSession);
            // Only a successful open configures the session; every failure in the else branch
            // throws instead of returning. VI_SUCCESS_DEV_NPRESENT is a success code for a device
            // that is not present, so it is a failure here.
            if (status >= 0 && status != VisaStatusConstants.VI_SUCCESS_DEV_NPRESENT)
            {
                resourceManagerSession = session;
                // The session handle is the connection id handed out.
                id = (int)instrumentSession;
                //Initially set a timeout
                status |= VisaDevice.SetAttribute(instrumentSession, VisaStatusConstants.VI_ATTR_TMO_VALUE, timeout);

                // The link type is chosen by substring: "SOCKET" must be upper case, while HiSLIP
                // matches all upper or all lower case. These calls go through this class's
                // SetAttribute, so the termination mirror ends up enabled with LF for socket links
                // and disabled for HiSLIP, which decides whether Write appends LF.
                if (resource.Contains("SOCKET"))
                {
                    status |= SetAttribute(id, VisaStatusConstants.VI_ATTR_TCPIP_NODELAY, VisaStatusConstants.VI_TRUE);
                    status |= SetAttribute(id, VisaStatusConstants.VI_ATTR_TERMCHAR_EN, VisaStatusConstants.VI_TRUE);
                    status |= SetAttribute(id, VisaStatusConstants.VI_ATTR_TERMCHAR, 10); // 10 = LF
                }
                else if (resource.Contains("HISLIP") || resource.Contains("hislip"))
                {
                    // This section is to be executed for hislip only but no other kinds of interface
                    status |= SetAttribute(id, VisaStatusConstants.VI_ATTR_TCPIP_HISLIP_OVERLAP_EN, VisaStatusConstants.VI_TRUE);
                    status |= SetAttribute(id, VisaStatusConstants.VI_ATTR_TERMCHAR_EN, VisaStatusConstants.VI_FALSE);
                }
            }
            else
            {
                VisaDevice.Close(session);
                if (status == VisaStatusConstants.VI_SUCCESS_DEV_NPRESENT)
                {
                    throw new Exception($"Session opened successfully, but the device at the specified address {resource} is not responding.");
                }
                else if (status == VisaStatusConstants.VI_ERROR_RSRC_NFOUND)
                {
                    throw new Exception($"The Given Session or Object Reference is invalid. Make sure that the VISA address is correct and that the connection is set properly.");
                }
                else
                {
                    // Every code not matched by the branches above is reported as the device being
                    // switched off.
                    throw new Exception($"Device {resource} is switched off.");
                }

            }

            // Combined code of the open and the attribute calls. Since the open itself succeeded,
            // a negative result means at least one attribute could not be set.
            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.CloseConnection">IvisaHandler.CloseConnection</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <returns></returns>
        public int CloseConnection(int connectionId)
        {
            Console.WriteLine("Internal Visa.CloseConnection.");

            // Check, if device is emulating
            if (!CheckEmulationMode())
            {
                return 0;
            }

            int statusSession = 0;
            // A connectionId of 0 is rejected before any native call; otherwise its value is not
            // used, since the close always targets instrumentSession.
            if (connectionId != 0)
            {
                if ((statusSession = VisaDevice.Close(instrumentSession)) >= 0)
                {
                    // The handle is cleared only when viClose succeeds, so after a failed close,
                    // Write and SetAttribute still see a session. Its resource manager is closed
                    // with it.
                    instrumentSession = 0;
                    statusSession |= VisaDevice.Close(resourceManagerSession);
                }

                status |= statusSession;
            }
            else
            {
                throw new Exception("VisaControl: Connection Error - no connection id.");
            }

            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.SetAttribute">IvisaHandler.SetAttribute</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetAttribute(int connectionId, uint name, ulong value)
        {
            Console.WriteLine("Internal Visa.SetAttribute.");

            // Check, if device is emulating
            if (!CheckEmulationMode())
                return 0;

            // Requires an open session. The termination mirror is updated before the native call,
            // so it changes even if VISA rejects the value. Any nonzero value counts as enabled.
            if (instrumentSession != 0)
            {
                // Update local variables according to changes for aliases
                if (name == VisaStatusConstants.VI_ATTR_TERMCHAR_EN)
                    terminationCharEnabled = value != 0;
                else if (name == VisaStatusConstants.VI_ATTR_TERMCHAR)
                    terminationChar = value;

                // The value is narrowed to uint for the native call, so only its low 32 bits reach
                // VISA.
                status |= VisaDevice.SetAttribute(instrumentSession, name, (uint)value);
            }
            else
            {
                // If no VISA and no instrumentSession
                throw new Exception("VisaControl: Connection Error - no VISA session.");
            }

            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.GetAttribute">IvisaHandler.GetAttribute</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetAttribute(int connectionId, uint name, ref ulong value)
        {
            // Check, if device is emulating
            if (!CheckEmulationMode())
            {
                return 0;
            }

            // The caller's value is narrowed to 32 bits, passed through the native call and
            // widened back, so the result never exceeds uint.MaxValue. No session check is made
            // here.
            uint tmp = (uint)value;

            status |= VisaDevice.GetAttribute(instrumentSession, name, ref tmp);
            value = tmp;

            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.Write">IvisaHandler.Write</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Write(int connectionId, string value)
        {
            // Check, if device is emulating
            if (!CheckEmulationMode("write " + value))
            {
                return 0;
            }

            if (instrumentSession != 0)
            {
                // The byte count comes from the string length, because the string is marshalled as
                // ANSI with one byte per character. For example, "*IDN?" counts 5; with LF
                // termination enabled, "*IDN?\n" is sent with a count of 6.
                int bytesCount = value.Length;

                // If the termination character was enabled, it sends the termination character ASCII to the spectrum analyzer.
                if (terminationCharEnabled)
                {
                    value = value + (char)terminationChar;
                    bytesCount += 1; // for termination character
                }

                // Send
                status |= VisaDevice.Write(instrumentSession, value, bytesCount, out int bytesWritten);
            }
            else
            {
                // If no VISA and no instrumentSession
                throw new Exception("VisaControl: Connection Error - no VISA session.");
            }

            // This is the accumulated status, so an earlier failure also makes this result
            // negative.
            return status;
        }

        /// <summary>
        /// Placeholder: logs a timestamped message with the block id and returns 0 without sending
        /// anything. The other placeholder methods below follow the same pattern.
        /// </summary>
        public int WriteBinary(int connectionId, IntPtr value, int length)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            return 0;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.Read">IvisaHandler.Read</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Read(int connectionId, ref string value, int length)
        {
            // Check, if device is emulating
            if (!CheckEmulationMode("read: Default reply"))
            {
                // While emulating, the reply is always the fixed text "Default reply".
                value = "Default reply";
                return 0;
            }

            // The buffer gets both capacity and Length equal to length, so the marshaller gives
            // VISA room for length characters.
            StringBuilder valueTmp = new StringBuilder(length);
            valueTmp.Length = length;

            // Read
            status |= VisaDevice.Read(instrumentSession, valueTmp, length, out int retCnt);

            value = valueTmp.ToString();

            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.Query">IvisaHandler.Query</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="write"></param>
        /// <param name="read"></param>
        /// <returns></returns>
        public int Query(int connectionId, string write, ref string read, int length)
        {
            Console.WriteLine("Internal VisaQueryConn.");

            // Check, if device is emulating
            if (!CheckEmulationMode())
            {
                // While emulating, this returns 0 and leaves read unchanged, unlike a direct Read
                // call, which would supply "Default reply".
                return 0;
            }

            // Write
            status |= Write(connectionId, write);

            // Read
            status |= Read(connectionId, ref read, length);

            // Write and Read each return the shared status, so OR-ing their results back in adds
            // nothing new. The result is negative if either step or any earlier call failed.
            return status;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.ResetStatus">IvisaHandler.ResetStatus</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        public void ResetStatus(int connectionId)
        {
            // The only way to clear bits gathered by the OR updates. It runs even in emulation
            // mode, and connectionId is ignored.
            status = 0;
        }

        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.GetStatus">IvisaHandler.GetStatus</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <returns></returns>
        public int GetStatus(int connectionId)
        {
            // Check, if device is emulating
            if (!CheckEmulationMode())
            {
                return 0;
            }

            return status;
        }



        /// <summary>
        /// For internal use. <seealso cref="IVisaHandler.CheckOption">IvisaHandler.CheckOption</seealso>
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool CheckOption(int connectionId, string option)
        {
            // Placeholder that reports every option as present.
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            return true;
        }

        public IntPtr ReadBinary(int connectionId, ref int sizeData, ref int status)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            // Placeholder returning a null pointer; sizeData and the status parameter, which hides
            // the field of the same name, are left unchanged.
            return IntPtr.Zero;
        }
        #region ExtendedFunctions

        /// <summary>
        /// These extended functions are placeholders as well: each only logs the timestamped
        /// message, returns 0 where it has a result, and leaves ref arguments as passed.
        /// </summary>
        public int ReadUntilBufferEmpty(int connectionId, ref string readStr)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            return 0;
        }
        public int SaveErrorQueue(int connectionId)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            return 0;
        }

        public int WriteAndWaitTillDone(int connectionId, string writeStr, int timeoutmSec, bool waitForever)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
            return 0;
        }

        public void GetResource(int connectionId, ref string address)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
        }

        public void GetSavedErrors(int connectionId, ref string buf, int bufsz)
        {
            string temp = "Please write your own implementation for" + MethodBase.GetCurrentMethod().Name + ".";
            Console.Out.WriteLine("Timestamp: " + DateTime.Now + " ; BlockID: " + BlockDefinitionBase.GetBlockId() + "; " + temp);
        }
        #endregion
        #endregion // IVisaHandler Members

        #region Private Hidden
        /// <summary>
        /// Checks if this block should run in emulation mode. Should be used in all block functions.
        /// If if returns true then block functions should not emit any hardware access and work on internal data structures.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool CheckEmulationMode(string text = "")
        {
            // Inverts the block's emulation flag: true means real hardware should be used, which
            // is why every caller returns early on false.
            return !BlockDefinitionBase.GetEmulationMode();
        }
        #endregion
    }
}
