using System.Net.Sockets;

namespace IPIM
{
    /// <summary>
    /// The engine between the remote server and an IPIM device: it parses the text instructions,
    /// keeps the work port, and queues the sessions that PIMSessionExecutor runs.
    /// </summary>
    public interface IPIMSessionEngine
    {
        //True while an instruction is being parsed.
        bool IsParsing();
        //The sessions waiting or running on every port.
        int GetSessionCount();

        //The port that getters, setters and sessions act on.
        string GetSessionWorkPort();
        void SetSessionWorkPort(string portName);

        //Queue a sweep session on the work port; the mark returned is the session ID, which is
        //also the ID of the sweep task and of its results.
        int Run2ToneSweep(bool isMSweep);
        int RunFreqSweep(bool isMSweep);
        int RunNoiseSweep(bool isMSweep);

        //The sweeps the running sweep task has executed so far.
        void SetSweepCount(int count);
        int GetSweepCount();

        LocalRemote LR();
        IPIM PIM();

        //Raises the init session handler, after which the server takes connections.
        void Init();

        //Parses one received text. A setup that fails throws SetupTaskException after the deny
        //has been answered.
        void InstructionParser(Socket s, string instruction);
    }
}
