using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие показа рекламного ролика, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IRewardedVideoShowed : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент когда показ ролика закончен.
        /// </summary>
        void OnRewardedVideoShowed(bool _result, string _placement, int _reward);
    }
}
