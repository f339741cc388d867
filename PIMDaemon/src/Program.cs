using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace PIMDaemon
{
    static class Program
    {
        /// <summary>
        /// WELTEZO.exe starts the daemon with one argument ending in its language, "..._English" or "..._Chinese".
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(args[0].EndsWith("Chinese") ? "zh-CN" : "en-US");
            Application.Run(new FormLTPS(args[0]));
        }
    }
}
