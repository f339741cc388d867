/*
 * Simulates devices on virtual serial-port pairs: it creates and deletes pairs through VCOM, keeps
 * each device's settings as a VDevice element in an XML file, and opens one side of a pair to
 * answer text commands. State is static and shared by all callers: the loaded XML tree, the map of
 * open ports and the setup file path. LoadVDeviceCfg must run before any method that reads the
 * tree, because xml starts out null. An open port passes incoming text to OnReceived, which echoes
 * set commands and answers queries from values that SaveVDeviceCfg stored under the device's
 * element.
 */
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace OBTAFEN.Platform.VDevices
{
    /// <summary>
    /// This class is for VDevice(Virtual Device) management and simulation.
    /// </summary>
    class VDeviceController
    {
        /// <summary>
        /// Root of the loaded setup file. Devices are found by searching its descendants for
        /// VDevice elements and matching the VPort1 attribute, or VPort2 in AutoStartVDevice.
        /// </summary>
        static XElement xml = null;
        static VDeviceController singleton = null;
        /// <summary>
        /// Open ports keyed by the port name given to StartVDevice. OnReceived looks up the sending
        /// address here, so a port must be in this map to be answered.
        /// </summary>
        static Dictionary<string, COMCommunication> activeVDevice = new Dictionary<string, COMCommunication>();
        /// <summary>
        /// Built once from the working directory at type initialization, so changing the directory
        /// later does not move the file.
        /// </summary>
        static string vDeviceSetupFile = Environment.CurrentDirectory + @"\Configs\VDevice.xml";

        OBTAFENLog log;
        /// <summary>
        /// Appended to every reply that OnReceived writes.
        /// </summary>
        const string ENDMARK = "\r\n";

        /// <summary>
        /// Private, so instances come only from GetVDeviceController, which creates one on its
        /// first call and returns that same one afterwards.
        /// </summary>
        private VDeviceController()
        {
            log = new OBTAFENLog("VDeviceController");
        }

        public static VDeviceController GetVDeviceController()
        {
            if (singleton == null)
            {
                singleton = new VDeviceController();
            }
            return singleton;
        }

        /// <summary>
        /// Pairing two virtual serial port
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool CreatePairVDevice(VDevice device)
        {
            // Settings are saved only when the pair was created, so the XML gets no entry for a
            // pair that failed.
            bool success = VCOM.CreatePair(device.VPort1, device.VPort2);
            if (success)
            {
                SaveVDeviceCfg(device);
            }
            return success;
        }

        /// <summary>
        /// Update virtual device's information without changing pair virtual serial port
        /// </summary>
        /// <param name="device"></param>
        public void UpdateVDevice(VDevice device)
        {
            // The element to replace is chosen by VPort1, so if VPort1 has changed a new element
            // is added and the old one stays.
            SaveVDeviceCfg(device);
        }

        /// <summary>
        /// Delete virtual device and pair virtual serial port
        /// </summary>
        /// <param name="vComName"></param>
        /// <returns></returns>
        public bool DeleteVDevice(string vComName)
        {

            COMCommunication com = null;
            // Unsubscribing before deleting the port pair stops OnReceived from running for a port
            // that is being removed. The port is closed here as well.
            activeVDevice.TryGetValue(vComName, out com);
            if (com != null)
            {
                com.Received -= new Communication.ReceivedEventHandler(OnReceived);
                com.Close();
                activeVDevice.Remove(vComName);
            }

            // The pair is deleted even when the port was never started.
            VCOM.DeletePair(vComName);

            // Matching is by VPort1 only. SingleOrDefault throws if two elements share the name.
            XElement item = xml.Descendants()
                .Where(x => x.Name.LocalName == "VDevice")
                .SingleOrDefault(x => x.Attribute("VPort1").Value == vComName);
            if (item != null)
            {
                item.Remove();
                xml.Save(vDeviceSetupFile);
            }
            // Returns true in every case, whatever VCOM.DeletePair did.
            return true;
        }

        /// <summary>
        /// Delete all virtual devices and pair virtual serial ports
        /// </summary>
        public void DeleteAllVDevice()
        {

            // Only ports that still have a Received handler are unsubscribed and closed.
            foreach (COMCommunication com in activeVDevice.Values)
            {
                if (com != null && (!com.ReceivedEventIsNull()))
                {
                    com.Received -= new Communication.ReceivedEventHandler(OnReceived);
                    com.Close();
                }
            }

            VCOM.DeleteAll();

            // The map is replaced by a new empty one, so ports skipped above are dropped from it
            // as well.
            activeVDevice = new Dictionary<string, COMCommunication>();

            List<XElement> items = xml.Descendants()
                .Where(x => x.Name.LocalName == "VDevice").ToList();
            // ToList returns a list, possibly empty, so the file is saved even when there was
            // nothing to remove.
            if (items != null)
            {
                items.ForEach(x => { x.Remove(); });
                xml.Save(vDeviceSetupFile);
            }
        }

        /// <summary>    
        /// Find all active virtual device    
        /// </summary>    
        /// <returns>active virtual device in list</returns>    
        public static List<string> ListActiveVDevices()
        {
            return activeVDevice.Keys.ToList();
        }

        /// <summary>    
        /// Find all virtual COM    
        /// </summary>    
        /// <returns>All Virtual COM in list</returns>    
        public static List<string> ListAllVCOM()
        {
            // Returns both ports of every pair, in document order.
            List<XAttribute> attributes = xml.Descendants()
                .Where(x => x.Name.LocalName == "VDevice")
                .Attributes()
                .Where(x => x.Name == "VPort1" || x.Name == "VPort2")
                .ToList();

            List<string> vcoms = new List<string>();
            attributes.ForEach(x => { vcoms.Add(x.Value); });
            return vcoms;
        }

        /// <summary>    
        /// Find pair virtual COM    
        /// </summary>    
        /// <returns>All pair Virtual COM in list</returns>    
        public static List<string> ListPairDevices()
        {
            // Returns only the second port of each pair. AutoStartVDevice uses these values to
            // find each device again.
            List<XAttribute> attributes = xml.Descendants()
                .Where(x => x.Name.LocalName == "VDevice")
                .Attributes()
                .Where(x => x.Name == "VPort2")
                .ToList();

            List<string> vcoms = new List<string>();
            attributes.ForEach(x => { vcoms.Add(x.Value); });
            return vcoms;
        }

        /// <summary>    
        /// Load virtual device configrations from xml file    
        /// </summary>    
        public static void LoadVDeviceCfg()
        {
            // Replaces the whole tree. Changes made since the last save are lost.
            xml = XElement.Load(vDeviceSetupFile);
        }

        /// <summary>    
        /// Auto start virtual device    
        /// </summary>    
        public void AutoStartVDevice()
        {
            foreach (var item in ListPairDevices())
            {

                // Single throws if no element, or more than one, has this VPort2.
                XElement device = xml.Descendants()
                      .Where(x => x.Name.LocalName == "VDevice")
                      .Single(x => x.Attribute("VPort2").Value == item);

                // Compared case-insensitively because SaveVDeviceCfg writes the bool as "True" or
                // "False".
                if (device.Attribute("AutoStart").Value.ToUpper() == "TRUE")
                {
                    VDevice vDevice = null;
                    if (StartVDevice(device.Attribute("VPort1").Value))
                    {
                        // Single throws unless VDevice.vDevices holds exactly one entry with this
                        // VPort1, so that list must already be filled.
                        vDevice = VDevice.vDevices.Single(x => x.VPort1 == device.Attribute("VPort1").Value);
                        vDevice.IsOpen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Start one vritual device
        /// </summary>
        /// <returns></returns>
        public bool StartVDevice(string vPortName)
        {
            bool ret = true;
            try
            {
                // A port that is already open is left alone, and false is returned.
                if (activeVDevice.ContainsKey(vPortName))
                {
                    return false;
                }
                COMCommunication commonCommunication = new COMCommunication();
                commonCommunication.Address = vPortName.ToString();
                if (commonCommunication != null && commonCommunication.ReceivedEventIsNull())
                {
                    // The handler is added only if none is attached yet.
                    commonCommunication.Received += new Communication.ReceivedEventHandler(OnReceived);
                }
                ret = commonCommunication.Connect();
                // The port is added only when Connect succeeds, so a failed start can be retried.
                if (ret)
                {
                    activeVDevice.Add(vPortName.ToString(), commonCommunication);
                }
            }
            catch (Exception e)
            {
                // Exceptions from creating or connecting the port are logged and reported as
                // false.
                ret = false;
                log.Error(e.Message);
            }
            return ret;
        }

        /// <summary>    
        /// Stop one virtual device    
        /// </summary>    
        public bool StopVDevice(string vPortName)
        {

            // An unknown port name is not an error. Nothing happens and true is returned.
            bool ret = true;
            try
            {
                COMCommunication commonCommunication = null;
                activeVDevice.TryGetValue(vPortName, out commonCommunication);
                if (commonCommunication != null)
                {
                    commonCommunication.Received -= new Communication.ReceivedEventHandler(OnReceived);
                    commonCommunication.Close();
                    activeVDevice.Remove(vPortName);
                }
            }
            catch (Exception e)
            {
                ret = false;
                log.Error(e.Message);
            }
            return ret;
        }

        /// <summary>    
        /// Callback method for COM receive event    
        /// </summary>    
        /// <param name="message">request from other device</param>    
        private void OnReceived(string address, string message)
        {
            // Runs for each message from an open port. The address tells which device's settings
            // to answer from.
            COMCommunication commonCommunication = null;
            message = message.Trim();
            activeVDevice.TryGetValue(address, out commonCommunication);
            // The port must still be in activeVDevice. After StopVDevice or DeleteVDevice removes
            // it, a late message throws here.
            if (commonCommunication == null) throw new Exception("Vitual device exception!");
            // Messages that are empty after trimming, or that do not start with "#", get no reply.
            if (message.Length > 0 && message.Substring(0, 1) == "#")
            {
                // A message ending in "?" is a query, answered by QueryCmdReturn. The invariant
                // culture makes the number formatting in that answer use "." as the decimal
                // separator.
                if (message.Substring(message.Length - 1, 1) == "?")
                {
                    //switch to invariant culture, in case some virtual device is hosted in different culture which influence the moke data result.
                    CultureInfo cutureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    commonCommunication.Write(QueryCmdReturn(address, message) + ENDMARK);
                    //switch back
                    System.Threading.Thread.CurrentThread.CurrentCulture = cutureInfo;
                }
                else
                {
                    // Any other "#" message is a set command. The reply echoes it without the "#",
                    // so "#SST1" gets "SST1".
                    int i = -1;
                    if (message.Contains("PORT"))
                    {
                        // Next(1, 14) yields 1 to 13, so i ranges from -4 to 8, drawn again for
                        // each message.
                        Random random = new Random();
                        i = random.Next(1, 14) - 5;
                        // The number is read from the sixth character on, which fits "#PORT n".
                        // For "#PORT 3" with i = 5, 3 <= 5, so "PORT 3" is echoed. With i = 2 the
                        // reply is "OUT OF RANGE". Text that is not a number after those five
                        // characters makes int.Parse throw.
                        if (int.Parse(message.Substring(5, message.Length - 5).Trim()) <= i)
                        {
                            commonCommunication.Write(message.Substring(1, message.Length - 1) + ENDMARK);
                        }
                        else
                            commonCommunication.Write("OUT OF RANGE" + ENDMARK);
                    }
                    else commonCommunication.Write(message.Substring(1, message.Length - 1) + ENDMARK);
                }
            }
        }

        /// <summary>    
        /// Parse query command    
        /// </summary>    
        /// <param name="receiveMsg">query message</param>    
        /// <returns>virtual device's value for this request</returns>    
        private string QueryCmdReturn(string portName, string receiveMsg)
        {

            // Strips the leading "#" and trailing "?", so "#IMP?" becomes "IMP".
            string cmd = receiveMsg.Substring(1, receiveMsg.Length - 2);
            // Any command containing RBSRE is treated as a register read and answered by address.
            if (cmd.Contains("RBSRE"))
            {
                return QueryAddressValue(portName, cmd);
            }
            else if (cmd == "IMP")
            {
                Random rd = new Random();
                XElement im = xml.Descendants()
                      .Where(x => x.Name.LocalName == "VDevice")
                      .Single(x => x.Attribute("VPort1").Value == portName)
                      .Element("IMP");
                // Delays the IMP reply by 100 ms.
                Thread.Sleep(100);
                // The reply starts with "IMP" followed by the USEID element's text, which
                // SaveVDeviceCfg writes as "3".
                string imVal = "IMP" + xml.Descendants()
                      .Where(x => x.Name.LocalName == "VDevice")
                      .Single(x => x.Attribute("VPort1").Value == portName).Element("USEID").Value;
                double random;
                // Min and Max are scaled by 100 and parsed back as integers, so they are expected
                // to be whole hundredths. For Min -120 and Max -100 the range is -12000 up to, but
                // not including, -10000.
                double dMin = double.Parse(im.Attribute("Min").Value) * 100;
                int min = int.Parse(dMin.ToString());
                double dMax = double.Parse(im.Attribute("Max").Value) * 100;
                // Dividing by 100.01 gives, for example, -11000 → -109.99.
                random = rd.Next(min, int.Parse(dMax.ToString())) / 100.01;
                string retRandom = random.ToString("0.00");
                // The integer part is padded to four characters. "-109.99" already has "-109", so
                // it is kept. "-94.99" has only "-94", so it is rebuilt as "-094.99". IndexOf('.')
                // relies on the invariant culture that OnReceived set.
                if (retRandom.Substring(0, retRandom.IndexOf('.')).Length != 4)
                {
                    retRandom = "-" + int.Parse(retRandom.Substring(1, retRandom.IndexOf('.') - 1)).ToString().PadLeft(3, '0') + "." + retRandom.Substring(retRandom.IndexOf('.') + 1);
                }
                imVal += retRandom.ToString() + "dBm";

                return imVal;
            }
            else
            {

                // Other queries return the text of the child element named after the command, so
                // "#SST?" gets "SST1". An unknown name has no element, and reading its Value
                // throws.
                return xml.Descendants()
                        .Where(x => x.Name.LocalName == "VDevice")
                        .Single(x => x.Attribute("VPort1").Value == portName).Element(cmd).Value;
            }
        }

        /// <summary>
        /// Mock up address value query
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private string QueryAddressValue(string portName, string cmd)
        {
            // Commands without the "RBSRE,125,0," prefix, or with an address not handled below,
            // get an empty reply.
            string retVal = "";
            //#RBSRE,125,0,055
            if (cmd.Contains("RBSRE,125,0,"))
            {
                // The last three characters are the address, so "RBSRE,125,0,203" gives 203.
                int address = int.Parse(cmd.Substring(cmd.Length - 3));
                if (address == 225)
                {
                    retVal = xml.Descendants()
                        .Where(x => x.Name.LocalName == "VDevice")
                        .Single(x => x.Attribute("VPort1").Value == portName).Element("ActiveBands0To7").Value;
                }
                else if (address == 224)
                {
                    retVal = xml.Descendants()
                        .Where(x => x.Name.LocalName == "VDevice")
                        .Single(x => x.Attribute("VPort1").Value == portName).Element("ActiveBands8To15").Value;
                }
                else if (address >= 200 && address <= 210)
                {
                    // Addresses 200 to 210 read SerialNo characters 0 to 10, so 203 returns the
                    // character at index 3.
                    retVal = QuerySingleAddressValue((address - 200), "SerialNo", portName, cmd);
                }
                else if (address >= 211 && address <= 221)
                {
                    // Addresses 211 to 221 read EquipmentName characters 0 to 10 the same way.
                    retVal = QuerySingleAddressValue((address - 211), "EquipmentName", portName, cmd);
                }
                else if (address == 95)
                {
                    retVal = xml.Descendants()
                        .Where(x => x.Name.LocalName == "VDevice")
                        .Single(x => x.Attribute("VPort1").Value == portName).Element("Status").Value;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns one character of a stored string as a three-digit ASCII code, in the form
        /// "RBSWE" plus the request's fields plus that code. For SerialNo "AB12" and
        /// "RBSRE,125,0,203", index 3 is '2', code 50, so the reply is "RBSWE,125,0,203,050".
        /// </summary>
        private string QuerySingleAddressValue(int singleAddressIndex, string elementName, string portName, string cmd)
        {
            // Returned unchanged when the device has no element of this name, or more than one.
            string retVal = "055";
            XElement device = xml.Descendants()
                       .Where(x => x.Name.LocalName == "VDevice")
                       .Single(x => x.Attribute("VPort1").Value == portName);
            if (device.Descendants(elementName).Count() == 1)
            {

                if (device.Element(elementName).Value.Length > singleAddressIndex)
                {
                    retVal = Convert.ToString(Encoding.ASCII.GetBytes(device.Element(elementName).Value.Substring(singleAddressIndex, 1))[0]).PadLeft(3, '0');
                }
                else
                {
                    retVal = "255";//end identifier, that means no more serialNo and name ASCII has been returned by PIM 
                }
            }
            // cmd.Substring(5) drops "RBSRE" and keeps ",125,0,203", so the reply repeats the
            // requested address.
            return "RBSWE" + cmd.Substring(5) + "," + retVal;
        }

        /// <summary>
        /// Load virtual devices' configration from xml
        /// </summary>
        /// <returns></returns>
        public List<VDevice> LoadVDevicesCfg()
        {
            // Invariant culture makes double.Parse read the "." decimals that SaveVDeviceCfg wrote
            // under the same culture.
            CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            List<XElement> devices = xml.Descendants()
                                    .Where(x => x.Name.LocalName == "VDevice")
                                    .ToList();
            List<VDevice> vDevices = new List<VDevice>();
            VDevice device;
            foreach (XElement item in devices)
            {
                device = new VDevice();
                device.VPort1 = item.Attribute("VPort1").Value;
                device.VPort2 = item.Attribute("VPort2").Value;
                // Same case-insensitive test as in AutoStartVDevice.
                device.IsAutoStart = (item.Attribute("AutoStart").Value.ToUpper() == "TRUE");
                device.PIMDevice = item.Element("PIMDevice").Value;
                device.Name = item.Element("Name").Value;
                device.Description = item.Element("Description").Value;
                // SerialNo and EquipmentName are optional and get a fixed default when absent. The
                // other elements and attributes read here must exist, or reading Value throws.
                device.SerialNo = item.Descendants("SerialNo").Count() == 1 ? item.Element("SerialNo").Value : "77777777777";
                device.EquipmentName = item.Descendants("EquipmentName").Count() == 1 ? item.Element("EquipmentName").Value : "77777777777";
                // The inverse of the comma join in SaveVDeviceCfg.
                device.ActiveBands = item.Element("ActiveBands").Value.Split(',').ToList();
                // The stored value is in units; FIM holds tenths, so "-120.5" becomes -1205. This
                // reverses the division by 10.0 in SaveVDeviceCfg. A stored value with more than
                // one decimal place does not scale to a whole number, and int.Parse throws.
                device.FIM.Min = int.Parse((double.Parse(item.Element("IMP").Attribute("Min").Value) * 10).ToString());
                device.FIM.Max = int.Parse((double.Parse(item.Element("IMP").Attribute("Max").Value) * 10).ToString());

                vDevices.Add(device);
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            return vDevices;
        }

        /// <summary>
        /// Save virtual device configuration to xml file
        /// </summary>
        /// <param name="device"></param>
        private void SaveVDeviceCfg(VDevice device)
        {
            // Invariant culture makes the bool and the Min and Max doubles written below use a
            // fixed format that LoadVDevicesCfg can parse back.
            CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Any element with the same VPort1 is removed and a new one is appended at the end, so
            // a saved device moves to the end of the file.
            XElement item = xml.Descendants()
                .Where(x => x.Name.LocalName == "VDevice")
                .SingleOrDefault(x => x.Attribute("VPort1").Value == device.VPort1);
            // The first two entries become the stored replies for addresses 225 and 224 below.
            List<string> state = Protocol.EncodeActiveBand(device.PIMDevice, device.ActiveBands);

            if (item != null)
            {
                item.Remove();
            }

            XElement p = new XElement("VDevice",
                new XAttribute("VPort1", device.VPort1),
                new XAttribute("VPort2", device.VPort2),
                new XAttribute("AutoStart", device.IsAutoStart));
            // Joins the bands with commas. ActiveBands must hold at least one entry: with none,
            // Remove(-1) throws, and ActiveBands[0] is also read below.
            string bands = "";
            foreach (string item1 in device.ActiveBands)
            {
                bands += item1 + ",";
            }
            bands = bands.Remove(bands.Length - 1);
            // Besides the editable settings, the element stores canned replies. IDN, SST, SAB and
            // USEID are returned by name from QueryCmdReturn. Status, ActiveBands0To7 and
            // ActiveBands8To15 are returned for addresses 95, 225 and 224. IMP Min and Max are
            // stored in units, converted from FIM's tenths.
            p.Add(
                new XElement("PIMDevice", device.PIMDevice),
                new XElement("Name", device.Name),
                new XElement("Description", device.Description),
                new XElement("SerialNo", device.SerialNo),
                new XElement("EquipmentName", device.EquipmentName),
                new XElement("ActiveBands", bands),
                new XElement("IDN", string.Format("Tormevel HF-Technik GmbH  Co. KG,IM-1822     Serial No.{0},Firmware v6.26 [2014-08-13]", device.SerialNo)),
                new XElement("SST", "SST1"),
                new XElement("SAB", "SAB" + SetupManager.sm.GetBandID(device.ActiveBands[0], device.PIMDevice)),
                new XElement("USEID", "3"),
                new XElement("IMP", new XAttribute("Min", device.FIM.Min / 10.0), new XAttribute("Max", device.FIM.Max / 10.0)),
                new XElement("Status", "RBSWE,125,0,095," + Protocol.EncodeStates(device.PIMDevice)),
                new XElement("ActiveBands0To7", "RBSWE,125,0,225," + state[0]),
                new XElement("ActiveBands8To15", "RBSWE,125,0,224," + state[1])
                );
            xml.Add(p);
            // The file is written on every save, and only then is the caller's culture restored.
            xml.Save(vDeviceSetupFile);
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
        }

    }
}
