using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие трансформации фишек, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IChipsTransformHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент трансформации фишек.
        /// </summary>
        void OnChipsTransform();
    }
}
