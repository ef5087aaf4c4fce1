/*
 * Contract for a start/stop background watcher reporting whether its target lives.
 */
namespace SoMoveIPV6Service
{
    public interface IPollingService
    {

        bool Start();
        void Pause();
        void Stop();
        bool IsProcessAlive
        {
            get;
         }


    }
}
