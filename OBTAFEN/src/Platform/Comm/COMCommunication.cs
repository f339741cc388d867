using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace OBTAFEN.Platform.Comm
{
    /// <summary>
    /// Serial link to a PIM analyser (address "COMn", the port's default settings). A reader
    /// thread collects the incoming text and raises Received once for each complete reply, that
    /// is each line ending in "\n", the line end included.
    /// </summary>
    public class COMCommunication : Communication
    {
        private readonly object lockObject = new object();
        private SerialPort port;
        private string _portName;
        private StringBuilder rcv = new StringBuilder();
        // Each open gets its own reader; a reader stops once the port was closed or reopened.
        private volatile int generation;

        public COMCommunication()
        {
            port = new SerialPort();
            port.ReadTimeout = 500;
        }

        public override string Address
        {
            get { return _portName; }
            set { _portName = value; }
        }

        /// <summary>
        /// Opens the port if it is closed. The port's exceptions (IOException,
        /// UnauthorizedAccessException, ArgumentException) reach the caller.
        /// </summary>
        public override bool Connect()
        {
            lock (lockObject)
            {
                if (port.IsOpen)
                {
                    return true;
                }
                port.PortName = _portName;
                port.Open();
                rcv.Clear();
                int current = ++generation;
                Stream stream = port.BaseStream;
                Thread reader = new Thread(() => ReadLoop(stream, current));
                reader.IsBackground = true;
                reader.Name = "COM reader " + _portName;
                reader.Start();
                return port.IsOpen;
            }
        }

        public override void Close()
        {
            lock (lockObject)
            {
                generation++;
                if (port.IsOpen)
                {
                    port.Close();
                }
                rcv.Clear();
            }
        }

        public override void DiscardBuffer()
        {
            lock (lockObject)
            {
                if (port.IsOpen)
                {
                    port.DiscardInBuffer();
                    port.DiscardOutBuffer();
                }
                rcv.Clear();
            }
        }

        public override void Write(string value)
        {
            // Like TCPCommunication, a command sent while the port is closed is dropped.
            if (!port.IsOpen)
            {
                return;
            }
            port.Write(value);
            log.Debug("Send Message : " + value);
        }

        private void ReadLoop(Stream stream, int current)
        {
            byte[] buffer = new byte[4096];
            while (current == generation)
            {
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    // Closing the port ends a pending read with an exception; only a failure on
                    // the port while it is still open is an error.
                    if (current == generation)
                    {
                        log.Error(e);
                    }
                    return;
                }
                if (count > 0)
                {
                    Collect(Encoding.ASCII.GetString(buffer, 0, count), current);
                }
            }
        }

        private void Collect(string text, int current)
        {
            List<string> replies = new List<string>();
            lock (lockObject)
            {
                if (current != generation)
                {
                    return;
                }
                rcv.Append(text);
                string all = rcv.ToString();
                int end;
                while ((end = all.IndexOf('\n')) >= 0)
                {
                    replies.Add(all.Substring(0, end + 1));
                    all = all.Substring(end + 1);
                }
                rcv.Clear();
                rcv.Append(all);
            }
            foreach (string reply in replies)
            {
                OnReceived(_portName, reply);
            }
        }
    }
}
