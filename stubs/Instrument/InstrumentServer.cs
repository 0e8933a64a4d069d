/*
 * Stand-in for a measuring instrument that a block reaches through a VISA
 * TCPIP::host::port::SOCKET resource. It is a TCP line server on 127.0.0.1 serving any number of
 * clients, one thread each. Lines end with LF. "*IDN?" answers an identity line; "HEADER value"
 * stores value under HEADER (case-insensitive, shared by all clients); "HEADER?" answers the
 * stored value, and nothing when none was stored, as an instrument that does not know the query.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VelreFen.QuickStep.Stubs.Instrument
{
    /// <summary>
    /// Listens from construction until Dispose, which also closes the connected clients.
    /// </summary>
    public class InstrumentServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly ConcurrentDictionary<string, string> values =
            new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Port listened on; the one chosen by the system when 0 was given.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the given port, 0 for any free port.
        /// </summary>
        public InstrumentServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                        clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // The listener was stopped by Dispose, during or before an accept.
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string answer = Answer(line.Trim());
                    if (answer != null)
                        writer.WriteLine(answer);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // The client or Dispose closed the connection.
            }
            finally
            {
                lock (clients)
                    clients.Remove(client);
                client.Close();
            }
        }

        /// <summary>
        /// Returns the answer line to one command line, or null when the command has none.
        /// </summary>
        private string Answer(string command)
        {
            if (command == "*IDN?")
                return "VelreFen,Instrument stand-in," + Port + ",1.0";

            if (command.EndsWith("?"))
                return values.TryGetValue(command.Substring(0, command.Length - 1), out string value) ? value : null;

            int space = command.IndexOf(' ');
            if (space > 0)
                values[command.Substring(0, space)] = command.Substring(space + 1).Trim();
            return null;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(client => client.Close());
        }
    }
}
