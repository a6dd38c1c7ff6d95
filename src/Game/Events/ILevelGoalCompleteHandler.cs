using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие выполнения задачи уровня, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ILevelGoalCompleteHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент выполнения задачи уровня.
        /// </summary>
        void OnLevelGoalComplete();
    }
}
