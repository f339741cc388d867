using System;
using System.Text;
using System.Windows.Forms;

namespace OBTAFEN.Platform.Utils
{
    /// <summary>
    /// Reads a barcode scanner that types like a keyboard. Between Start and Stop it watches the
    /// characters typed in the program's windows (it only looks: every key still reaches its
    /// control). A scanner types its code much faster than a person, so the printable characters
    /// that follow each other within MaxKeyInterval are collected, and the Enter that ends such a
    /// burst raises BarCodeEvent with the code and VirtKey 0x0D.
    /// </summary>
    public class BarCodeHook : IMessageFilter
    {
        public struct BarCodes
        {
            public int VirtKey;
            public string BarCode;
        }

        public delegate void BarCodeDelegate(BarCodes barCode);

        public event BarCodeDelegate BarCodeEvent;

        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CHAR = 0x0102;
        private const int VK_RETURN = 0x0D;
        /// <summary>
        /// Longest pause, in milliseconds, between two characters of one scan.
        /// </summary>
        private const double MaxKeyInterval = 50;

        private readonly StringBuilder code = new StringBuilder();
        private DateTime lastKeyTime = DateTime.MinValue;

        public void Start()
        {
            Application.AddMessageFilter(this);
        }

        public void Stop()
        {
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            // The Enter is taken at its key press too: a focused button acts on that, and then no
            // WM_CHAR follows it.
            if (m.Msg == WM_CHAR || (m.Msg == WM_KEYDOWN && m.WParam.ToInt32() == VK_RETURN))
            {
                DateTime now = DateTime.Now;
                if ((now - this.lastKeyTime).TotalMilliseconds > MaxKeyInterval)
                    this.code.Clear();
                this.lastKeyTime = now;

                char c = (char)m.WParam.ToInt32();
                if (c == (char)VK_RETURN)
                {
                    BarCodeDelegate handler = this.BarCodeEvent;
                    if (this.code.Length > 0 && handler != null)
                    {
                        BarCodes barCode;
                        barCode.VirtKey = VK_RETURN;
                        barCode.BarCode = this.code.ToString();
                        handler(barCode);
                    }
                    this.code.Clear();
                }
                else if (!char.IsControl(c))
                {
                    this.code.Append(c);
                }
            }
            return false;
        }
    }
}
