/*
 * Starts, queries and stops a liveness watch per client process ID.
 */
namespace SoMoveIPV6Service
{
    public interface IServiceConsumerManager
    {

        void PollForProcessState(int processId);
        bool IsProcessAlive(int processId);
        void StopPollingForProcessState(int processId);
    }
}
