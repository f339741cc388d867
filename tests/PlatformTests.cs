/*
 * Checks three parts of the platform against fixed numbers: the intermodulation frequency a sweep
 * node captures, the text exchanged with the analyser, and the names given to report files. The
 * protocol tests reset the shared configuration before each test. One of them runs a real loopback
 * connection to show that a reply split over two reads reaches the listener as one message. The
 * report-name tests start each time from a fresh generator with the same keyword values and
 * counter seeds, so every counter value they expect is known in advance.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using Xunit;
using P = OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;

namespace Tests
{
    /// <summary>The intermodulation frequency that each sweep node captures.</summary>
    public class FimTests
    {
        /// <summary>
        /// Every order is tried on the same tones, F1 1805 and F2 1880, so each expected value can
        /// be traced by hand from these two.
        /// </summary>
        private static double Fim(PIMOrder order, string band = "DCS1800") => CalculateFim.Fim(order, 1805, 1880, band);

        [Fact]
        public void Odd_Orders_Give_The_Lower_Product()
        {
            // IM3 gives 2*1805-1880 = 1730 and IM5 gives 3*1805-2*1880 = 1655; with 900.1234 and
            // 950, 2*F1-F2 is 850.2468, so the result comes back rounded to three decimals.
            Assert.Equal(new[] { 1730.0, 1655 }, new[] { Fim(PIMOrder.IM3), Fim(PIMOrder.IM5) });
            Assert.Equal(850.247, CalculateFim.Fim(PIMOrder.IM3, 900.1234, 950, "GSM900"));
        }

        [Fact]
        public void Right_Orders_And_Mirrored_Bands_Swap_The_Tones() =>
            Assert.Equal(new[] { 1955.0, 1730, 1955 }, new[] { Fim(PIMOrder.IM3R), Fim(PIMOrder.IM3L), Fim(PIMOrder.IM3, "LTE600") });

        [Fact]
        public void Even_Orders_Use_Fixed_Coefficients_And_HD2_Doubles_F1() =>
            Assert.Equal(new[] { 3685.0, 3535, 3610 }, new[] { Fim(PIMOrder.IM2), Fim(PIMOrder.IM4), Fim(PIMOrder.HD2) });
    }

    /// <summary>Commands as they go to the analyser and its replies as the tasks read them.</summary>
    public class ProtocolTests
    {
        public ProtocolTests() => TestConfig.Defaults(); // Protocol's statics read the configuration once

        /// <summary>
        /// Every plain command built here passes false as its fourth argument and null as its last.
        /// </summary>
        private static P.Command Cmd(string name, string para, P.CommandType type) => new P.Command(name, para, type, false, null);

        [Fact]
        public void Control_Goes_Out_Without_Its_Point_And_Is_Confirmed_By_Its_Echo()
        {
            // The parameter 1805.0 is sent as 18050, after a leading # and the name, and the line
            // ends in CR LF.
            Assert.Equal("#SFA18050\r\n", P.Encode(Cmd("SFA", "1805.0", P.CommandType.Control)));
            // A control command succeeds when the reply repeats its name and parameter; the
            // parameter then becomes the response value.
            var res = P.Decode(Cmd("SPA", "1", P.CommandType.Control), "SPA1\r\n");
            Assert.Equal("True 1", res.Status + " " + res.RespValue);
        }

        [Fact]
        public void Query_Reply_Gives_The_Value_After_The_Echo()
        {
            var cmd = Cmd("SAB", "?", P.CommandType.Query);
            Assert.Equal("#SAB?\r\n", P.Encode(cmd));
            // The echoed name SAB is stripped from the reply, leaving 1.
            Assert.Equal("1", P.Decode(cmd, "SAB1\r\n").RespValue);
        }

        [Fact]
        public void IMP_Reply_Gives_The_Level_Of_The_Node()
        {
            var cmd = new P.IMPLevelCommand("IMP", "?", P.CommandType.Query, true, null)
            {
                Node = new PIMNode { F1 = 1805, F2 = 1880, FCapture = 1730, UpOrDown = "UP" }
            };
            // The level is the number between the leading IMP3 and the dBm unit; the direction,
            // both tones and the capture frequency are copied from the node into the result.
            var res = Assert.IsType<P.IMPCmdExecRes>(P.Decode(cmd, "IMP3-110.25dBm\r\n"));
            Assert.Equal("-110.25 UP 1805/1880 1730", $"{res.RespValue} {res.UporDown} {res.F1}/{res.F2} {res.Capture}");
        }

        [Fact]
        public void Analyser_Marker_Reply_Is_Taken_Whole()
        {
            string name = P.CommandName.GetSAIMP("1730.0", TestConfig.Sm.DevCfg.CurrentSA.FIMCmd);
            var cmd = new P.IMPLevelCommand(name, "", P.CommandType.SACmd, true, null);
            // SACmd commands go out as the bare name with CR LF, without the leading # that the
            // other commands carry.
            Assert.Equal(name + "\r\n", P.Encode(cmd));
            // No echo or line end is looked for: the whole reply is the value.
            Assert.Equal("-104.5", P.Decode(cmd, "-104.5").RespValue);
        }

        [Fact]
        public void IDN_Reply_Gives_Name_Serial_And_Firmware()
        {
            var res = Assert.IsType<P.IDNCmdExecRes>(P.Decode(Cmd("IDN", "?", P.CommandType.Query),
                "TormevelPPL HF-Technik GmbH  Co. KG,IM-1822     Serial No. PPL00000001,Firmware v6.26 \r\n"));
            // The firmware version loses its v prefix, and the trailing space and line end are
            // dropped.
            Assert.Equal("IM-1822 PPL00000001 6.26", $"{res.EquipmentName} {res.SerialNumber} {res.FirmwareVersion}");
        }

        [Fact]
        public void Device_Type_Register_Reads_What_EncodeStates_Writes()
        {
            var cmd = Cmd("RBSRE", ",125,0,095?", P.CommandType.Query);
            // IM-1822 is written as the register value 121.
            Assert.Equal("121", P.EncodeStates("IM-1822"));
            // The last field of the echoed register read is mapped back to the device type; with
            // 125 in that field the command fails instead.
            Assert.Equal("IM-1822", P.Decode(cmd, "RBSWE,125,0,095,121\r\n").RespValue);
            Assert.False(P.Decode(cmd, "RBSWE,125,0,095,125\r\n").Status);
        }

        [Theory]
        [InlineData("SPA1", "Verify command end mark error.")] // no line end
        [InlineData("SPB1\r\n", "SPB1\r\n")]                    // another command's echo
        [InlineData("SPA0\r\n", "SPA0")]                        // echo of another value
        public void Bad_Reply_Fails_The_Command(string reply, string message)
        {
            var res = P.Decode(Cmd("SPA", "1", P.CommandType.Control), reply);
            // Each bad reply makes Status false; the message is a fixed text for a missing line
            // end, the raw reply for another command's echo, and the echo without its line end for
            // a wrong value.
            Assert.False(res.Status);
            Assert.Equal(message, res.Message);
        }

        [Fact]
        public void Reply_Coming_In_Two_Reads_Over_TCP_Is_Read_Whole()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The link connects to the port the system chose when the listener asked for port 0.
            var link = new TCPCommunication { Address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port };
            string reply = null;
            var received = new ManualResetEvent(false);
            // The event lets the test block until the reply arrives instead of polling for it.
            link.Received += (address, message) => { reply = message; received.Set(); };
            Assert.True(link.Connect());
            using (Socket analyser = listener.AcceptSocket())
            {
                link.HaveSAResponse = true;
                link.Write("#RBSRE,125,0,225?\r\n");
                analyser.Send(Encoding.ASCII.GetBytes("RBSWE,125,0,"));
                // The pause lets the first part arrive on its own, so the link sees two reads; the
                // test passes only if they reach the handler joined as one message, CR LF
                // included.
                Thread.Sleep(200);
                analyser.Send(Encoding.ASCII.GetBytes("225,255\r\n"));
                Assert.True(received.WaitOne(5000));
            }
            link.CloseSocket();
            listener.Stop();
            Assert.Equal("RBSWE,125,0,225,255\r\n", reply);
        }
    }

    /// <summary>Report file names: the rule's keywords and the eight counters (seeds).</summary>
    public class ReportNameTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so counters advanced in one test never
        /// reach another.
        /// </summary>
        private readonly RptFNGenerator fn = new RptFNGenerator();

        public ReportNameTests()
        {
            // As the expected names show, %B takes DCS1800, %R takes REFLECT, %O takes IM3 and %S
            // takes FREQ.
            fn.Set("DCS1800", "REFLECT", "IM3", "FREQ");
            // Seeds for the eight counters; only the first, 5, and the fifth, 7, are non-zero, and
            // the tests read them as the two-digit and the six-digit counter.
            fn.Set("5,0,0,0,7,0,0,0");
        }

        [Fact]
        public void Rule_Expands_Its_Keywords_And_Ends_With_The_Counter()
        {
            // %2 appends the two-digit counter after an underscore, and each call advances it: 05
            // here, 06 on the next call.
            Assert.Equal("DCS1800-REFLECT-FREQ-IM3_05", fn.Next("%B-%R-%S-%O%2"));
            Assert.Equal("DCS1800-REFLECT-FREQ-IM3_06", fn.Next("%B-%R-%S-%O%2"));
        }

        [Fact]
        public void Rule_Without_A_Counter_Gets_The_Six_Digit_One() => Assert.Equal("DCS1800_000007", fn.Next("%B"));

        [Fact]
        public void A_Full_Counter_Goes_On_In_The_Next_Wider_One()
        {
            fn.Set("99,5");
            // 99 fills the two-digit counter, so the next name takes the three-digit counter,
            // seeded 5.
            Assert.Equal("_99", fn.Next("%2"));
            Assert.Equal("_005", fn.Next("%2"));
        }

        /// <summary>
        /// %b expands to the band and the second band keyword %B adds nothing; of %x%% only %x%
        /// remains, and the six-digit counter is appended because no counter keyword is given.
        /// </summary>
        [Fact]
        public void Keywords_Ignore_Case_Expand_Once_And_Unknown_Ones_Stay() => Assert.Equal("DCS1800%x%_000007", fn.Next("%b%B%x%%"));

        /// <summary>
        /// %C takes the serial number and %P the port; no counter is appended to this name.
        /// </summary>
        [Fact]
        public void Serial_And_Port_Take_The_Place_Of_The_Counter() => Assert.Equal("SN1_L_DCS1800", fn.NextCP("%C_%P_%B", "SN1", "L"));

        [Fact]
        public void Name_Without_A_Rule_Advances_The_Counter_Of_Its_Width()
        {
            // A trailing run of digits sets the counter's width: two digits take the two-digit
            // counter at 05, four digits take the four-digit one at its seed of 0.
            Assert.Equal("report_05", fn.MNext("report_00"));
            Assert.Equal("report_0000", fn.MNext("report_1234"));
        }

        /// <summary>
        /// Seventy characters with no keyword come back as exactly sixty.
        /// </summary>
        [Fact]
        public void Names_Are_Cut_To_60_Characters() => Assert.Equal(new string('a', 60), fn.Next(new string('a', 70)));

        [Fact]
        public void Reset_Files_The_Old_Reports_Away_And_Zeroes_The_Counters()
        {
            // A fresh folder under the temp path, so moving its contents touches nothing else.
            string dir = Path.Combine(Path.GetTempPath(), "rptfn" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "old.txt"), "x");
            try
            {
                fn.Reset(dir); // joins paths with "\\": needs MONO_IOMAP=all, as the program does
                // The old file ends up in the only subfolder the reset leaves in the folder.
                string moved = Assert.Single(Directory.GetDirectories(dir));
                Assert.True(File.Exists(Path.Combine(moved, "old.txt")));
                // After the reset the two-digit counter starts again from 00.
                Assert.Equal("_00", fn.Next("%2"));
            }
            finally
            {
                // Deleted recursively, taking the moved file with it.
                Directory.Delete(dir, true);
            }
        }
    }
}
