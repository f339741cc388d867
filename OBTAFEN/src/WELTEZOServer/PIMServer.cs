/*
 * Runs a TCP command server for a session engine. The constructor reads the port and connection
 * limit from an ini file and builds the engine with InitSession as its callback, and InitSession
 * opens the listener only when the engine reports devices. OnAccept admits clients while free
 * slots remain and gives each a 1024-byte buffer that OnReceive reuses for every read. Each
 * non-empty message calls LR().ToRemote() and then goes lowercased to the engine's instruction
 * parser. The free-slot count, the listener and the client list are guarded by lockObject, which
 * Stop also takes to close everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using OBTAFEN.API;
using IPIM;
using OBTAFEN.Platform;
using OBTAFEN.Platform.Utils;
using TaskEngine = OBTAFEN.Platform.TaskEngine;

namespace WELTEZOServer
{
    class PIMServer
    {
        /// <summary>
        /// Guards listener, clients and ccount across the asynchronous accept and receive callbacks
        /// and Stop.
        /// </summary>
        private object lockObject = new object();
        public IPIM.LocalRemote LR { get { return pim == null ? null : pim.LR(); } }
        private OBTAFENLog log = new OBTAFENLog("PIMServer");
        private IPIMSessionEngine pim = null;
        private Socket listener = null;
        private readonly int MAXCONNS;
        private readonly int PORT;
        /// <summary>
        /// Free connection slots: set to MAXCONNS when listening starts, taken per admitted client,
        /// returned by CloseConn up to MAXCONNS, and zeroed by Stop.
        /// </summary>
        private int ccount = 0;
        /// <summary>
        /// CloseConn sets a closed client's entry to null instead of removing it, so loops over
        /// this list must skip nulls.
        /// </summary>
        private List<Socket> clients;

        public PIMServer(TaskEngine.TaskEventHandler taskDone4ui, TaskEngine.CommandEventHandler commandDone4ui)
        {
            Ini_File.Use(Environment.CurrentDirectory + @"\robtafen.ini");
            PORT = int.Parse(Ini_File.ReadString("weltezo", "Port", "5025"));
            int n = int.Parse(Ini_File.ReadString("weltezo", "MaxConns", "4"));
            // Out-of-range values fall back to 4, so MaxConns=12 gives 4 while 8 is kept; a
            // non-numeric value makes int.Parse above throw.
            MAXCONNS = n <= 8 && n >= 1 ? n : 4;
            clients = new List<Socket>();
            pim = new WELTEZOEngine(null,
                null,
                taskDone4ui,
                commandDone4ui,
                InitSession
                );
        }

        public void Start()
        {
            pim.Init();
        }

        public void Stop()
        {
            lock (lockObject)
            {
                ccount = 0;
                if (listener != null)
                {
                    listener.Close();
                    listener = null;
                    // Entries already nulled by CloseConn are skipped.
                    for (var c = 0; c < clients.Count; c++)
                    {
                        if (clients[c] != null)
                        {
                            clients[c].Shutdown(SocketShutdown.Both);
                            clients[c].Close();
                        }
                    }
                    clients.Clear();
                }
            }
        }

        /// <summary>
        /// Each client receives into its own buffer, handed on from one receive to the next.
        /// </summary>
        private void OnReceive(IAsyncResult ar, byte[] data)
        {
            byte[] eb = null;
            Socket socket = null;
            SocketError serr = SocketError.Success;
            var serrid = SocketError.Success;
            try
            {
                socket = (Socket)ar.AsyncState;
                // The thrown exception lands in the SocketException handler, which closes and logs
                // the connection.
                if (socket == null || !socket.Connected)
                    throw new SocketException(10058);
                if (!ar.IsCompleted)
                {
                    // Waits up to 200 ms; if the read still has not completed, the client is sent
                    // "{server failed}" and no further receive is started.
                    ar.AsyncWaitHandle.WaitOne(200);
                    if (!ar.IsCompleted)
                    {
                        socket.EndReceive(ar, out serr);
                        eb = Encoding.ASCII.GetBytes("{server failed}");
                        socket.Send(eb, 0, eb.Length, SocketFlags.None);
                        return;
                    }
                }

                string txt = "";
                int n = socket.EndReceive(ar, out serrid);
                // A read of zero bytes, or one filling the whole 1024-byte buffer, is not
                // processed and closes the connection through the else branch.
                if (n > 0 && n < data.Length)
                {
                    // Trailing NUL characters and surrounding whitespace are removed, so a
                    // whitespace-only message never reaches the parser.
                    txt = Encoding.ASCII.GetString(data, 0, n).TrimEnd('\0').Trim();

                    if (txt != "")
                    {
                        pim.LR().ToRemote();
                        pim.InstructionParser(socket, txt.ToLower());
                    }
                    // Re-arms with the same buffer, so a blank message still keeps the connection
                    // open.
                    socket.BeginReceive(data, 0, data.Length, SocketFlags.None, r => OnReceive(r, data), socket);
                }
                else
                {
                    throw new SocketException(10054);//let catch close socket
                }
            }
            catch (SetupTaskException st)
            {
                // A setup failure from the parser is only logged; the connection stays open and
                // keeps receiving.
                SaveException2File(st, SocketError.Success);
                socket.BeginReceive(data, 0, data.Length, SocketFlags.None, r => OnReceive(r, data), socket);
            }
            catch (SocketException se)
            {
                CloseConn(socket);
                // Logs the code from the timed-out EndReceive with tag 2 when it reported an
                // error, otherwise the code from the main EndReceive with tag 1.
                SaveException2File(se, serr == SocketError.Success ? serrid : serr, serr == SocketError.Success ? 1 : 2);
            }
            catch (Exception e)
            {
                CloseConn(socket);
                SaveException2File(e, SocketError.Success);
                throw e;
            }
        }

        private void OnAccept(IAsyncResult ar)
        {
            Socket socket = null;
            try
            {
                lock (lockObject)
                {
                    // A null listener means Stop has run; the pending accept then ends without
                    // accepting or re-arming.
                    if (listener != null)
                    {
                        socket = listener.EndAccept(ar);
                        if (ccount > 0)
                        {
                            ccount--;
                            clients.Add(socket);
                            byte[] data = new byte[1024];
                            socket.BeginReceive(data, 0, data.Length, SocketFlags.None, r => OnReceive(r, data), socket);
                        }
                        else
                        {
                            // With no free slots the client gets, for example, "{max connections
                            // 4}" and is closed before any receive.
                            string ss = "{max connections " + MAXCONNS + "}";
                            byte[] eb = Encoding.ASCII.GetBytes(ss);
                            socket.Send(eb, 0, eb.Length, SocketFlags.None);
                            socket.Shutdown(SocketShutdown.Receive);
                            socket.Close();
                        }
                        // Accepting resumes after every connection, whether admitted or refused.
                        listener.BeginAccept(OnAccept, null);
                    }
                }
            }
            catch (SocketException se)
            {
                CloseConn(socket);
                SaveException2File(se, SocketError.Success);
            }
            catch (Exception e)
            {
                CloseConn(socket);
                SaveException2File(e, SocketError.Success);
                throw e;
            }
        }

        private void InitSession(object sender, EventArgs e)
        {
            // No devices reported means no listener is opened.
            if (string.IsNullOrEmpty(pim.PIM().GetDevs()))
                return;
            try
            {
                if (listener == null)
                {
                    listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, PORT);
                    listener.Bind(ep);
                    // The connection limit also serves as the listen backlog.
                    listener.Listen(MAXCONNS);
                    listener.BeginAccept(OnAccept, null);
                    // All slots start free once the listener is up.
                    ccount = MAXCONNS;
                }
            }
            catch (Exception ex)
            {
                // Bind or listen failures are only logged, leaving the server without a listener.
                SaveException2File(ex, SocketError.Success);
            }
        }

        private void CloseConn(Socket s)
        {
            // Stop closes the clients under the lock; their pending receives end here after it.
            lock (lockObject)
            {
                int idx = clients.IndexOf(s);
                if (idx >= 0)
                {
                    clients[idx].Shutdown(SocketShutdown.Both);
                    clients[idx].Close();
                    // The slot is nulled rather than removed, keeping other indices stable.
                    clients[idx] = null;
                }
                // Runs even when the socket is not in the list, such as a null socket from a
                // failed accept, but the count never exceeds MAXCONNS.
                if (ccount < MAXCONNS)
                {
                    ccount++;
                }
            }
        }

        private void SaveException2File(Exception e, SocketError serr, int serrid = -1)
        {
            // Logs the socket error, the tag (-1 when none is given) and the exception.
            log.Error(serr + " " + serrid + " " + e);
        }
    }
}
