/*
 * Talks to an instrument over TCP, using an address made of an IP address and a port separated by
 * a colon. Connect parses that address and opens the socket, waiting at most two seconds. Write
 * sends a command as ASCII and, when a response is expected, starts an asynchronous read.
 * ReceiveCallback gathers chunks until a newline arrives, then raises OnReceived with the text.
 * When no response is expected, Write reports the fixed text NORESPONSE through the same callback.
 * The socket is released by CloseSocket, not by Close.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.Classes;
using System.Net.NetworkInformation;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.ForwardAdapter;

namespace OBTAFEN.Platform.Comm
{
    public class TCPCommunication : Communication
    {
        private string _ipAddress;
        private bool _haveConnect;
        private Socket client;
        private IPEndPoint remoteIP;
        private byte[] receiveBuffer = new byte[4096];
        /// <summary>
        /// Holds the reply text across receive callbacks; Write clears it before each read.
        /// </summary>
        private string rcv = "";

        public TCPCommunication()
        {
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        public override string Address
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public override bool Connect()
        {
            bool isConnect = false;
            // This class never resets the flag, so after one success every later call returns true
            // at once.
            if (_haveConnect)
            {
                return true;
            }

            try
            {
                string[] ipandport = _ipAddress.Split(':');
                IPAddress addr = IPAddress.Parse(ipandport[0]);
                remoteIP = new IPEndPoint(addr, int.Parse(ipandport[1]));
                if (client != null)
                {
                    IAsyncResult result = client.BeginConnect(remoteIP, null, null);
                    // On timeout the socket is closed, and this instance keeps that closed socket.
                    _haveConnect = result.AsyncWaitHandle.WaitOne(2000, true);
                    if (!_haveConnect)
                    {
                        isConnect = false;
                        client.Close();
                    }
                    else
                    {
                        client.EndConnect(result);
                        isConnect = true;
                    }
                }
            }
            catch (System.ArgumentNullException e)
            {
                log.Error(e.StackTrace);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                log.Error(e.StackTrace);
                if (DevCateGory == DeviceCategory.SA)
                {
                    // For analyzer devices, a failed connection also posts a window message to the
                    // main window handle.
                    App_Msg.PostMessage(Program.MainHandle, 1079u, 0u, 0);
                }
            }

            return isConnect;
        }

        public override void Close()
        {
        }

        public override void DiscardBuffer()
        {
        }

        public void CloseSocket()
        {
            // Shuts down both directions, then closes; does nothing when the socket is not
            // connected.
            if (client != null && client.Connected)
            {
                client.Shutdown(SocketShutdown.Both);
                client.Close();
            }
        }

        public override void Write(string value)
        {
           
            // Commands are dropped without notice while not connected.
            if(client == null || !client.Connected)
            {
                return;
            }

            try
            {
                // 转换为ASCII编码
                byte[] UTF8bytes = Encoding.ASCII.GetBytes(value); 
                // 发送命令
                client.Send(UTF8bytes);
                log.Debug("Send Message : " + value);
                // A fresh zeroed buffer is needed because ReceiveCallback decodes the whole buffer
                // and relies on its unused tail being zero bytes.
                this.receiveBuffer = new byte[this.receiveBuffer.Length];
                if (HaveSAResponse)
                {
                        rcv = "";
                        // 监听端口并接收远程主机信息
                        client.BeginReceive(this.receiveBuffer, 0, this.receiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), client);
                }
                else
                {
                    // With no response expected, the callback runs at once with null, so listeners
                    // still get one reply for each command.
                    ReceiveCallback(null);
                }
            }
            catch (System.Net.Sockets.SocketException e)
            {
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Sends one ICMP echo with a 500 ms timeout and fragmenting disabled; returns true only
        /// for a Success status.
        /// </summary>
        public static bool PingInstr(string serverip)
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = "are you on line?";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 500;
            PingReply reply = pingSender.Send(serverip, timeout, buffer, options);
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ReceiveCallback(IAsyncResult result)
        {
            // Null marks the no-response path. It also clears HaveSAResponse, so later commands
            // get NORESPONSE too unless the flag is set again.
            if(result == null)
            {
                rcv = "NORESPONSE";
                HaveSAResponse = false;
                OnReceived(_ipAddress, rcv);
                return;
            }

            try
            {
                Socket s = (Socket)result.AsyncState;
                // 返回远程主机socket发送的字节数
                int resive = s.EndReceive(result);
                result.AsyncWaitHandle.Close();

                // All 4096 bytes are decoded, not just the received count, and the trim below
                // strips the zero padding. Example: "1.5" then "\n" arrive in two reads; the first
                // leaves rcv as "1.5" and reads again, the second makes "1.5\n", which is passed
                // on with its newline.
                rcv += Encoding.ASCII.GetString(this.receiveBuffer, 0, this.receiveBuffer.Length);
                rcv = rcv.Trim('\0');//必要的，不然回应不能判断需要终止可能
                this.receiveBuffer = new byte[this.receiveBuffer.Length];
                // A reply is complete only when it contains a newline. Otherwise the next chunk is
                // read and appended to the partial text; a connection closed by the instrument
                // (no bytes) ends the reading, and the reply is never complete.
                if ((rcv.Contains("\n")))
                {
                    OnReceived(_ipAddress, rcv);
                }
                else if (resive > 0)
                {
                    s.BeginReceive(this.receiveBuffer, 0, this.receiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), s);
                }
            }
            catch (System.Exception e)
            {
                // Any failure is only logged, and no reply is raised for that command.
                log.Error(e.StackTrace);
            }
        }

    }
}
