using System.Linq;
using System.Net.Sockets;

namespace IPIM
{
    /// <summary>
    /// A module that can be preempted. It has no members beyond Preempt, so it says nothing about
    /// whether a module is running or idle.
    /// </summary>
    internal interface IActiveModule
    {
        /// <summary>
        /// Called to give up the module's current activity. This type is internal, so only code in
        /// this assembly can implement or call it.
        /// </summary>
        void Preempt();
    }

    /// <summary>
    /// The contract for a PIM instrument controller. Most getters return JSON or plain text rather
    /// than typed objects, so callers must parse the result and agree on its format with the
    /// implementer. Setters that take a Socket and an instruction string carry the caller's
    /// connection and command text with the request. The single-argument forms remain only for
    /// older callers. Settings depend on one another: SetMSweep comes before SetSweepType, and a
    /// band is chosen through the port (combiner) before its orders are asked for. WaitInPreempt
    /// and ReturnFromPreempt form a pair: one thread waits for up to the given milliseconds, and
    /// the other signals when the results are ready. IsBusy and ArePIMDevsIdle report state
    /// separately, and a caller should check them before starting a new Run.
    /// </summary>
    public interface IPIM
    {
        //Get the device options, need to be implemented if multiple devs are supported.
        string GetDevs();
        //Get current device name, need to be implemented if multiple devs are supported.
        string GetDev();

        //A port name is name of a combiner.
        //Get current port name, it is current combiner name.
        string GetWorkPort();

        //Get spectrum analyzer option, it should be a button.
        string GetSA();

        //Get spectrum analyzer IP address.
        string GetSAIPAddr();
        //Get spectrum analyzer enable status.
        string GetSAEnable();

        //Get serial number of the device which drives port.
        string GetDevSN();
        //Get the device type which drives port.
        //It is a device only with sweeper, or a device with sweeper and carriers.
        string GetDevType();
        //Get the firmware version of the device which drives port.
        string GetDevFirmware();

        //Get PIM parameters in JSON format
        string GetPIMParas();
        //Get PIM bands in JSON format
        string GetPIMBand();
        //Get Multi-sweep/carrier combinations in JSON format
        string GetMSweeps();
        //Get PIM order in JSON format
        string GetPIMOrder();
        //Get PIM dimension in JSON format
        string GetPIMDim();
        //Get combiner SN, calibration data and PIM solution in JSON format
        string GetPIMSolution();

        //It is JSON structure which includes both carrier and sweeper sources status.
        string GetSweep();

        //Get Gain, Noise, 2Tone or Freq
        string GetSweepType();

        //The total time of the sweeping or tone scanning.
        //Time unit is second.
        // For NBI and Narrow2tone scan, the dwell time of each data point can be configured by setting the number of sweeps,
        // 1 sweep = 0.11 seconds.
        // So this function is not maintained in the latest architecture and program
        string GetSweepTime();

        //Each point can be measured multiple times, and the results can be averaged.
        // For COAX or 2-Tone scan, the dwell time of each data point can be configured by setting the number of sweeps,
        // 1 sweep = 0.11 seconds.
        // So this function is not maintained in the latest architecture and program
        string GetSweepCount();

        //Get the dimension descriptions.
        string GetDim();
        //The parameter range, including min and max values.
        string GetRange();

        //Get the combiner descriptions
        //DEPRECATED
        // use GetCombiners() instead
        string GetCombiner();

        //Get the combiner descriptions in JSON format string.
        string GetCombiners();

        //Get device output power
        double GetPower();

        //Get all bands
        //DEPRECATED
        // use GetBands(string portName) instead
        string GetBands();
        //Get bands according to port name
        //Port name is a combiner name, which is specified in XML file.
        //If the port name is invalid, return all available port names in XML file.
        string GetBands(string portName);

        //Get all orders
        //DEPRECATED
        // use GetOrders(string bandName) instead
        string GetOrders();
        //Get orders according to band name
        //Band name is specifed in PIM device type XML file.
        string GetOrders(string bandName);

        //Get all parameters.
        string GetParas();

        //The enabled method (port) name.
        string GetStates();

        //Gets a collection of available solutions.
        string GetSolutions();

        //Gets a collection of available sweeper objects.
        string GetSweepTypes();

        //Get sweep scales
        string GetSweepScale();
        //Get 2-tone scales
        string Get2ToneScale();
        //Get mixer freq scales
        string GetFreqScale();
        //Get the noise scale
        string GetNoiseScale();
        //Get the scale of a specific sweep type.
        string GetScale(string sweepType);

        //Check instrument is idle
        bool ArePIMDevsIdle();

        //Set multi-sweep/carrier source name before calling SetSweepType()
        void SetMSweep(string msweepName);
        //Select the band, such as uplink.
        //DEPRECATED
        // use SetPIMBand(string bandName, Socket s, string instruciton) instead
        void SetPIMBand(string bandName);
        /// <summary>
        /// Same as the single-argument form, plus the socket and the instruction text. Each
        /// deprecated setter is kept next to its socket-carrying overload, so both stay part of the
        /// contract and every implementer must supply both.
        /// </summary>
        void SetPIMBand(string bandName, Socket s, string instruciton);
        //Set PIM order to test
        //DEPRECATED
        // use SetPIMOrder(string order, Socket s, string instruciton) instead
        void SetPIMOrder(string order);
        /// <summary>
        /// The order string is passed as it is; the valid values depend on the band, so
        /// GetOrders(bandName) should be asked after the band is chosen.
        /// </summary>
        void SetPIMOrder(string order, Socket s, string instruciton);
        //Turn on/off RF output power
        void SetPowerStatus(string status, Socket s, string instruction);
        //Turn on/off the first tone RF output power
        void SetPower1Status(string status, Socket s, string instruction);
        //Turn on/off the second tone RF output power
        void SetPower2Status(string status, Socket s, string instruction);
        //Select sweep type. can be {"Freq", "Noise", "Gain", "Fwd", "2Tone"}.
        //DEPRECATED
        // use SetSweepType(string value, Socket s, string instruciton) instead
        void SetSweepType(string value);
        //Select sweep type. can be {"Freq", "Noise", "Gain", "Fwd", "2Tone"}
        //for specific port
        //DEPRECATED
        // use SetSweepType(string port, string value, Socket s, string instruciton) instead
        void SetSweepType(string port, string value);
        // These new functions are trying to substitute the old ones in the server side, because these new functions can carry more information,
        // such as time stamp socket descriptor, and debugging information, which are required by the new architecture. The purpose of the new functions is to
        // facilitate debugging.
        void SetSweepType(string value, Socket s, string instruciton);
        /// <summary>
        /// The port-specific overload takes the combiner name first, then the sweep type. Both are
        /// plain strings, so swapping the two arguments still compiles and only shows up when it
        /// runs.
        /// </summary>
        void SetSweepType(string port, string value, Socket s, string instruciton);

        //To "dBm" or "kHz"
        //DEPRECATED,
        // use SetPIMUnit(string unit, Socket s, string instruciton) instead
        void SetPIMUnit(string unit);
        //To "dBm" or "kHz"
        void SetPIMUnit(string unit, Socket s, string instruciton);

        //Set PIM solution to test
        //For frequency scaning, the PIM solution
        //is related to external mixer. And mixer should be
        //set firstly using XML configuration file.
        //DEPRECATED
        // use SetPIMSolution(string solu, Socket s, string instruciton) instead
        void SetPIMSolution(string solu);
        // These new functions are trying to substitute the old ones in the server side, because these new functions can carry more information,
        // such as time stamp socket descriptor, and debugging information, which are required by the new architecture. The purpose of the new functions is to
        // facilitate debugging.
        void SetPIMSolution(string solu, Socket s, string instruciton);

        //combiner name passed here is also like fn.test1, where fn contains the combiner name
        void SetCombiner(string comb);
        //Set remote SA IP address, it should be verified.
        void SetSAIPAddr(string value);
        //Enable/disable remote SA, it should be verified.
        void SetSAEnable(bool value);

        //Set one parameter
        void SetPIMPara(string itemName, double value);
        //Set sweep count for specific port
        void SetSweepCount(int count);
        /// <summary>
        /// The port-less SetSweepCount(int) and this per-port form are separate members. A count
        /// given without a port carries no port name for an implementer to act on.
        /// </summary>
        void SetSweepCount(string port, int count);
        //Set time for specific port
        void SetSweepTime(double seconds);
        /// <summary>
        /// Time is in seconds, the same unit GetSweepTime reports. A sweep time and a sweep count
        /// may both be set for one port; the interface does not say how an implementer weighs the
        /// two.
        /// </summary>
        void SetSweepTime(string port, double seconds);

        //To check if PIM configurations are valid.
        //DEPRECATED,
        // use CheckPIM() in the latest PIM server instead
        bool CheckPIM(out string msg);
        //REPLACED,
        // It will be implemented as a Run() call in server architecture
        string CheckPIM();

        //
        //This procedure contains all session operations
        //DEPRECATED,
        // use Run() in the latest PIM server instead
        void PIMSessionExecutor(PIMSession session, string portName);
        //
        //
        // This is for Ping-Pong between clients and servers.
        int Run(string port);
        //Perform command, it is general use
        string CmdInterpreter(string cmdtext);

        //DEPRECATED,
        // use SetPIMSolution() and SetPIMBand() in the latest PIM server instead
        //Set work port, the port name is shown in XML file.
        //true/false is returned.
        bool SetWorkPort(string portName, out string msg);


        //move from client
        //
        //
        // With the migration from client/server architecture to server only architecture,
        // tasks maintaining the client/server communication in WaitInPreemption() and ReturnFromPreemption() functions can be incorporated to server side,
        // further simplifying the whole system design.
        // This function is trying to substitute the one in client side for the new architecture.
        // The Preemption overloaded methods only handle the termination of communication process between the two threads,
        // other data processing and UI related tasks will be handled separately.
        void WaitInPreempt(int ms, bool msg2ui);
        //
        //
        //When the server has finished processing, this function is called to tell the client
        //that the result data are ready.
        void ReturnFromPreempt();

        //Check if PIM is busy
        bool IsBusy();
    }
}
