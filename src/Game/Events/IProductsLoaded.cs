using System.Collections.Generic;
using Framework.Events;

namespace Game.Events
{
    /// <summary>
    /// Интерфейс, слушать событие загрузки продуктов, может только тот, кто реализует этот интерфейс.
    /// </summary>
    public interface IProductsLoaded : IEventHandler
    {
        /// <summary>
        /// Вызывается в момент загрузки продуктов.
        /// </summary>
        void OnProductsLoaded(bool _result, KeyValuePair<string, string>[] _products);
    }
}
