using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие покупки продукта, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IProductPurchased : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент когда продукт был куплен.
        /// </summary>
        void OnProductPurchased(bool _result, string _productID);
    }
}
