using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие просмотра видео для награды, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IVideoRewardWatched : IEventHandler
    {
        /// <summary>
        /// Has no parameters, unlike the rewarded video event, which reports result, placement and
        /// reward.
        /// </summary>
        void OnVideoRewardWatched();
    }
}
