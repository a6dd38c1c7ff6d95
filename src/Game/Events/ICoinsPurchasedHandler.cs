using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие покупки предмета за монеты, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface ICoinsPurchasedHandler : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент покупки предмета за монеты.
        /// </summary>
        void OnCoinsPurchased();
    }
}
