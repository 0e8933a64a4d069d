/*
 * Runtime stand-in, VISA group: each request is performed with the Visa part's VisaDevice calls,
 * so it reaches the visa64 library (the stand-in in stubs/visa) and through it the instrument.
 * A connection keeps its VISA session, resource, the status of its calls OR-ed together (as the
 * Visa Handler does; VisaSpollConn answers it, VisaResetStatus clears it), the data read for a
 * two-step read and the errors saved from the instrument's error queue. Statuses are VISA's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelreFen.QuickStep.Common.Runtime;
using VelreFen.QuickStep.Visa;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime
    {
        private class VisaConnection
        {
            public uint Session;
            public string Resource = "";
            public int Status;
            public byte[] Pending = new byte[0];
            public int PendingStatus;
            public readonly List<string> SavedErrors = new List<string>();
        }

        private readonly Dictionary<int, VisaConnection> VisaConnections = new Dictionary<int, VisaConnection>();
        private uint ResourceManager;
        private int NextVisaId;

        /// <summary>
        /// The connection a request names; an unknown id gets one without a session, which VISA
        /// answers with VI_ERROR_INV_OBJECT.
        /// </summary>
        private VisaConnection Connection(int id)
        {
            return VisaConnections.TryGetValue(id, out VisaConnection connection) ? connection : new VisaConnection();
        }

        private int Track(VisaConnection connection, int status)
        {
            connection.Status |= status;
            return status;
        }

        private uint Attribute(VisaConnection connection, int attribute)
        {
            uint value = 0;
            Track(connection, VisaDevice.GetAttribute(connection.Session, (uint)attribute, ref value));
            return value;
        }

        /// <summary>
        /// Writes text, with the termination character appended while it is enabled.
        /// </summary>
        private int VisaWriteText(VisaConnection connection, string text)
        {
            if (Attribute(connection, VisaStatusConstants.VI_ATTR_TERMCHAR_EN) != 0)
            {
                text += (char)Attribute(connection, VisaStatusConstants.VI_ATTR_TERMCHAR);
            }
            return Track(connection, VisaDevice.Write(connection.Session, text, Encoding.UTF8.GetByteCount(text), out int written));
        }

        private int VisaReadText(VisaConnection connection, int length, out string text)
        {
            var buffer = new StringBuilder(length + 1);
            int status = Track(connection, VisaDevice.Read(connection.Session, buffer, length, out int count));
            text = buffer.ToString();
            text = text.Substring(0, Math.Min(text.Length, count));
            return status;
        }

        private int VisaQueryText(VisaConnection connection, string command, int length, out string text)
        {
            text = "";
            int status = VisaWriteText(connection, command);
            return status < 0 ? status : VisaReadText(connection, length, out text);
        }

        /// <summary>
        /// First step of a two-step read: reads one answer, in chunks while VISA reports the
        /// buffer full, and keeps it for the second step; answers its byte count.
        /// </summary>
        private byte[] VisaReadPending(VisaConnection connection, string name)
        {
            var data = new List<byte>();
            int status;
            do
            {
                status = VisaReadText(connection, 4096, out string text);
                data.AddRange(Encoding.UTF8.GetBytes(text));
            }
            while (status == VisaStatusConstants.VI_SUCCESS_MAX_CNT);
            connection.Pending = data.ToArray();
            connection.PendingStatus = status;
            Print(name + " " + connection.Resource + " -> " + data.Count + " bytes, status " + status);
            return new Packer().Int(data.Count).ToArray();
        }

        /// <summary>
        /// Second step: the read's status and the requested count of the kept bytes.
        /// </summary>
        private byte[] VisaHandPending(VisaConnection connection, int size, string name)
        {
            byte[] data = new byte[size];
            Array.Copy(connection.Pending, data, Math.Min(size, connection.Pending.Length));
            connection.Pending = new byte[0];
            Print(name + " " + connection.Resource + ": '" + Encoding.UTF8.GetString(data).TrimEnd('\n') + "'");
            return new Packer().Int(connection.PendingStatus).Bytes(data).ToArray();
        }

        private void RegisterVisa()
        {
            Handlers[RuntimeFunctionType.VisaOpenConn] = request =>
            {
                var connection = new VisaConnection { Resource = request.String() };
                string blockId = request.String();
                uint timeout = (uint)request.Int();
                int status = ResourceManager == 0 ? VisaDevice.OpenDefaultRM(ref ResourceManager) : 0;
                status = status < 0 ? status : VisaDevice.Open(ResourceManager, connection.Resource, 0, timeout, ref connection.Session);
                int id = 0;
                if (status >= 0)
                {
                    // The open timeout also becomes the I/O timeout; socket links end reads at LF.
                    status |= VisaDevice.SetAttribute(connection.Session, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, timeout);
                    if (connection.Resource.ToUpperInvariant().EndsWith("SOCKET"))
                    {
                        status |= VisaDevice.SetAttribute(connection.Session, (uint)VisaStatusConstants.VI_ATTR_TERMCHAR_EN, VisaStatusConstants.VI_TRUE);
                        status |= VisaDevice.SetAttribute(connection.Session, (uint)VisaStatusConstants.VI_ATTR_TERMCHAR, 10);
                    }
                    connection.Status = status;
                    id = ++NextVisaId;
                    VisaConnections[id] = connection;
                }
                Print("VisaOpenConn " + connection.Resource + " for " + blockId + " -> id " + id + ", status " + status);
                return new Packer().Int(status).Int(id).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaCloseConn] = request =>
            {
                int id = request.Int();
                VisaConnection connection = Connection(id);
                int status = Track(connection, VisaDevice.Close(connection.Session));
                VisaConnections.Remove(id);
                Print("VisaCloseConn " + connection.Resource + ", status " + status);
                return new Packer().Int(status).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaWrite] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                int length = request.Int();
                int status;
                if (length < 0)
                {
                    string text = request.String();
                    status = VisaWriteText(connection, text);
                    Print("VisaWrite " + connection.Resource + ": '" + text + "', status " + status);
                }
                else
                {
                    // Binary data goes out as it is, without a termination character.
                    string data = Encoding.UTF8.GetString(request.Bytes(length));
                    status = Track(connection, VisaDevice.Write(connection.Session, data, length, out int written));
                    Print("VisaWrite " + connection.Resource + ": " + length + " binary bytes, status " + status);
                }
                return new Packer().Int(status).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaRead] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                int status = VisaReadText(connection, request.Int(), out string text);
                Print("VisaRead " + connection.Resource + ": '" + text.TrimEnd('\n') + "', status " + status);
                return new Packer().Int(status).String(text).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaQuery] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                string command = request.String();
                int status = VisaQueryText(connection, command, request.Int(), out string text);
                Print("VisaQuery " + connection.Resource + ": '" + command + "' -> '" + text.TrimEnd('\n') + "', status " + status);
                return new Packer().Int(status).String(text).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaSpollConn] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                Print("VisaSpollConn " + connection.Resource + " -> " + connection.Status);
                return new Packer().Int(connection.Status).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaResetStatus] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                connection.Status = 0;
                Print("VisaResetStatus " + connection.Resource);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.VisaGetAvailableData] = request => VisaReadPending(Connection(request.Int()), "VisaGetAvailableData");
            Handlers[RuntimeFunctionType.VisaGetAvailableUntilTerminationChar] = request =>
                VisaHandPending(Connection(request.Int()), request.Int(), "VisaGetAvailableUntilTerminationChar");
            Handlers[RuntimeFunctionType.VisaGetAvailableUntilEndCharacter] = request => VisaReadPending(Connection(request.Int()), "VisaGetAvailableUntilEndCharacter");
            Handlers[RuntimeFunctionType.VisaGetAvailableUntilEndCharacter2] = request =>
                VisaHandPending(Connection(request.Int()), request.Int(), "VisaGetAvailableUntilEndCharacter2");
            Handlers[RuntimeFunctionType.WriteSaveErrorQueue] = request =>
            {
                // Asks the instrument for its error; any answer but "0,..." is kept.
                VisaConnection connection = Connection(request.Int());
                int status = VisaQueryText(connection, "SYST:ERR?", 1024, out string error);
                error = error.Trim();
                if (status >= 0 && error.Length > 0 && !error.StartsWith("0"))
                {
                    connection.SavedErrors.Add(error);
                }
                Print("WriteSaveErrorQueue " + connection.Resource + ": '" + error + "', status " + status);
                return new Packer().Int(status).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaGetErrorQueue] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                int size = request.Int();
                string errors = string.Join("\n", connection.SavedErrors);
                errors = errors.Substring(0, Math.Max(0, Math.Min(errors.Length, size - 1)));
                Print("VisaGetErrorQueue " + connection.Resource + ": '" + errors + "'");
                return new Packer().Text(errors).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaWriteAndWait] = request =>
            {
                // Writes the command, then waits for the instrument's *OPC? answer within the
                // timeout, or without one when waiting forever.
                VisaConnection connection = Connection(request.Int());
                string command = request.String();
                int timeout = request.Int();
                bool forever = request.Bool();
                uint ioTimeout = Attribute(connection, VisaStatusConstants.VI_ATTR_TMO_VALUE);
                Track(connection, VisaDevice.SetAttribute(connection.Session, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, forever ? 0xFFFFFFFFu : (uint)timeout));
                int status = VisaWriteText(connection, command);
                string done = "";
                status = status < 0 ? status : VisaQueryText(connection, "*OPC?", 64, out done);
                Track(connection, VisaDevice.SetAttribute(connection.Session, (uint)VisaStatusConstants.VI_ATTR_TMO_VALUE, ioTimeout));
                Print("VisaWriteAndWait " + connection.Resource + ": '" + command + "', *OPC? '" + done.Trim() + "', status " + status);
                return new Packer().Int(status).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaCheckOption] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                string option = request.String();
                VisaQueryText(connection, "*OPT?", 1024, out string options);
                bool present = options.Split(',').Any(o => string.Equals(o.Trim(), option, StringComparison.OrdinalIgnoreCase));
                Print("VisaCheckOption " + connection.Resource + ": " + option + " in '" + options.Trim() + "' -> " + present);
                return new Packer().Bool(present).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaGetResource] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                Print("VisaGetResource -> " + connection.Resource);
                return new Packer().Text(connection.Resource).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaConnGetAttr] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                uint attribute = (uint)request.Int();
                uint value = 0;
                int status = Track(connection, VisaDevice.GetAttribute(connection.Session, attribute, ref value));
                Print("VisaConnGetAttr " + connection.Resource + ": " + attribute + " -> " + value + ", status " + status);
                return new Packer().Int(status).Int((int)value).ToArray();
            };
            Handlers[RuntimeFunctionType.VisaConnSetAttr] = request =>
            {
                VisaConnection connection = Connection(request.Int());
                uint attribute = (uint)request.Int();
                uint value = (uint)request.Long();
                int status = Track(connection, VisaDevice.SetAttribute(connection.Session, attribute, value));
                Print("VisaConnSetAttr " + connection.Resource + ": " + attribute + " = " + value + ", status " + status);
                return new Packer().Int(status).ToArray();
            };
        }
    }
}
