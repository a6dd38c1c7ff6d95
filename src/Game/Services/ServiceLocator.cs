/*
 * Holds one provider per service kind and fills the slots through Register. Register tests the
 * provider against the service interfaces in a fixed order and stores it in the first slot whose
 * interface it implements, replacing any earlier provider there. The setters are private, so
 * Register is the only way to change a slot.
 */
namespace Game.Services
{
    public sealed class ServiceLocator : IServiceLocator
    {
        #region Properties

        public IAdServiceProvider AdServiceProvider { get; private set; }

        public IAnalyticsServiceProvider AnalyticsServiceProvider { get; private set; }

        public IAudioServiceProvider AudioServiceProvider { get; private set; }

        public IContentServiceProvider ContentServiceProvider { get; private set; }

        public IEventServiceProvider EventServiceProvider { get; private set; }
        
        public IGameServiceProvider GameServiceProvider { get; private set; }

        public ILocalizationServiceProvider LocalizationServiceProvider { get; private set; }

        public IProfileServiceProvider ProfileServiceProvider { get; private set; }

        public IStoreServiceProvider StoreServiceProvider { get; private set; }

        public IUIServiceProvider UIServiceProvider { get; private set; }

        #endregion Properties

        #region Methods

        #region IServiceLocator

        /// <summary>
        /// Because of the else-if chain, a provider that implements several service interfaces
        /// fills only the first matching slot. For example, one that is both an
        /// IAudioServiceProvider and an IEventServiceProvider is stored as the audio provider only.
        /// Registering two providers of one kind keeps the later one. A provider that matches none
        /// is ignored, and the slot of a kind never registered stays null.
        /// </summary>
        public void Register(IServiceProvider _serviceProvider)
        {
            if (_serviceProvider is IAdServiceProvider)
            {
                AdServiceProvider = _serviceProvider as IAdServiceProvider;
            }
            else if (_serviceProvider is IAnalyticsServiceProvider)
            {
                AnalyticsServiceProvider = _serviceProvider as IAnalyticsServiceProvider;
            }
            else if (_serviceProvider is IAudioServiceProvider)
            {
                AudioServiceProvider = _serviceProvider as IAudioServiceProvider;
            }
            else if (_serviceProvider is IContentServiceProvider)
            {
                ContentServiceProvider = _serviceProvider as IContentServiceProvider;
            }
            else if (_serviceProvider is IEventServiceProvider)
            {
                EventServiceProvider = _serviceProvider as IEventServiceProvider;
            }
            else if (_serviceProvider is IGameServiceProvider)
            {
                GameServiceProvider = _serviceProvider as IGameServiceProvider;
            }
            else if (_serviceProvider is ILocalizationServiceProvider)
            {
                LocalizationServiceProvider = _serviceProvider as ILocalizationServiceProvider;
            }
            else if (_serviceProvider is IProfileServiceProvider)
            {
                ProfileServiceProvider = _serviceProvider as IProfileServiceProvider;
            }
            else if (_serviceProvider is IStoreServiceProvider)
            {
                StoreServiceProvider = _serviceProvider as IStoreServiceProvider;
            }
            else if (_serviceProvider is IUIServiceProvider)
            {
                UIServiceProvider = _serviceProvider as IUIServiceProvider;
            }
        }

        #endregion IServiceLocator

        #endregion Methods
    }
}
