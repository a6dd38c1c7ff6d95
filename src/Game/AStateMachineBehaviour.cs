/*
 * Abstract Animator state behaviour base that gives subclasses the audio service. The service is
 * looked up through the ServiceLocator singleton on every access and is never stored.
 */
using Framework.Types;
using Game.Services;
using UnityEngine;

namespace Game
{
    public abstract class AStateMachineBehaviour : StateMachineBehaviour
    {
        protected AStateMachineBehaviour() { }

        public IAudioServiceProvider AudioServiceProvider
        {
            get
            {
                return ServiceLocator.AudioServiceProvider;
            }
        }

        public ServiceLocator ServiceLocator
        {
            get
            {
                return Singleton<ServiceLocator>.Instance;
            }
        }

    }

}
