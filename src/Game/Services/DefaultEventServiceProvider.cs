/*
 * Works as an event bus keyed by type. Listeners register under a handler interface, and each
 * public On... method broadcasts one game event by calling the matching method on every listener
 * registered under that interface. Listeners sit in lists inside a dictionary keyed by the generic
 * argument given at registration, so the key is the declared interface, not the listener's runtime
 * type. Every broadcast goes through Execute, which finds the list and walks a copy of it, so
 * listeners may register or unregister during a broadcast. Calls are synchronous and finish before
 * the broadcasting method returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Events;
using Framework.Types;
using Game.Chips;
using Game.Events;
using Game.Panels;
using Game.Slots;
using Game.Substrates;
using Game.Types;
using UnityEngine;

namespace Game.Services
{
    public sealed class DefaultEventServiceProvider : AComponent, IEventServiceProvider
    {
        /// <summary>
        /// Keyed by the interface given as the generic argument at registration; each list holds
        /// listeners in registration order, which is also the order they are called in.
        /// </summary>
        private IDictionary<Type, IList<IEventHandler>> m_eventHandlerDictionary;

        private IDictionary<Type, IList<IEventHandler>> EventHandlerDictionary
        {
            get
            {
                if (m_eventHandlerDictionary == null)
                {
                    m_eventHandlerDictionary = new Dictionary<Type, IList<IEventHandler>>();
                }

                return m_eventHandlerDictionary;
            }
        }

        /// <summary>
        /// T is fixed at compile time, so a listener implementing several handler interfaces must
        /// be added once per interface to receive each event. Adding the same listener twice under
        /// one type has no effect.
        /// </summary>
        void IEventServiceProvider.AddListener<T>(T _eventHandler)
        {
            Type type = typeof(T);

            IList<IEventHandler> eventHandlerList = null;
            IDictionary<Type, IList<IEventHandler>> eventHandlerDictionary = EventHandlerDictionary;
            if (!eventHandlerDictionary.TryGetValue(type, out eventHandlerList))
            {
                eventHandlerList = new List<IEventHandler>();
                eventHandlerDictionary[type] = eventHandlerList;
            }

            if (eventHandlerList.Contains(_eventHandler))
            {
                return;
            }
            else
            {
                eventHandlerList.Add(_eventHandler);
            }
        }

        /// <summary>
        /// Does nothing when nothing was ever registered under T; a list emptied here stays in the
        /// dictionary.
        /// </summary>
        void IEventServiceProvider.RemoveListener<T>(T _eventHandler)
        {
            Type type = typeof(T);

            IList<IEventHandler> eventHandlerList = null;
            IDictionary<Type, IList<IEventHandler>> eventHandlerDictionary = EventHandlerDictionary;
            if (eventHandlerDictionary.TryGetValue(type, out eventHandlerList))
            {
                eventHandlerList.Remove(_eventHandler);
            }
        }

        /// <summary>
        /// The anonymous delegate captures the three arguments, so Execute can make the same call
        /// on every IBoosterRemainingUsesChangeHandler listener.
        /// </summary>
        public void OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType)
        {
            Execute<IBoosterRemainingUsesChangeHandler>
            (
                delegate (IBoosterRemainingUsesChangeHandler x)
                {
                    x.OnBoosterRemainingUsesChange(_boosterId, _remainingUses, _changeType);
                }
            );
        }

        /// <summary>
        /// Takes no arguments; listeners only learn that the event happened.
        /// </summary>
        public void OnVideoRewardWatched()
        {
            Execute<IVideoRewardWatched>
            (delegate (IVideoRewardWatched x)
            {
                x.OnVideoRewardWatched();
            }
            );
        }

        /// <summary>
        /// The methods from here on follow one pattern: a single handler interface and one call
        /// that passes the arguments through unchanged.
        /// </summary>
        public void OnChipCreate(Slot _slot, Chip _chip, EChipCreateType _chipCreateType)
        {
            Execute<IChipCreateHandler>
            (
                delegate (IChipCreateHandler x)
                {
                    x.OnChipCreate(_slot, _chip, _chipCreateType);
                }
            );
        }

        /// <summary>
        /// Listeners receive the slot, the chip and the destroy type exactly as given, in
        /// registration order.
        /// </summary>
        public void OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            Execute<IChipDestroyHandler>
            (
                delegate (IChipDestroyHandler x)
                {
                    x.OnChipDestroy(_slot, _chip, _chipDestroyType);
                }
            );
        }

        /// <summary>
        /// Unlike OnChipDestroy, listeners receive only the slot and the destroy type, with no
        /// chip.
        /// </summary>
        public void OnBlastInSlot(Slot slot, EChipDestroyType chipDestroyType)
        {
            Execute<IBlastInSlot>
            (
                delegate (IBlastInSlot x)
                {
                    x.OnBlastInSlot(slot , chipDestroyType);
                }
            );
        }
        /// <summary>
        /// The two slots keep the order given by the caller when passed on to IChipMoveHandler
        /// listeners.
        /// </summary>
        public void OnChipMove(Slot _slot0, Slot _slot1, Chip _chip, EChipMoveType _chipMoveType)
        {
            Execute<IChipMoveHandler>
            (
                delegate (IChipMoveHandler x)
                {
                    x.OnChipMove(_slot0, _slot1, _chip, _chipMoveType);
                }
            );
        }

        /// <summary>
        /// Both chips are passed to listeners in the caller's order, together with the slot and the
        /// replace type.
        /// </summary>
        public void OnChipReplace(Slot _slot, Chip _chip0, Chip _chip1, EChipReplaceType _chipReplaceType)
        {
            Execute<IChipReplaceHandler>
            (
                delegate (IChipReplaceHandler x)
                {
                    x.OnChipReplace(_slot, _chip0, _chip1, _chipReplaceType);
                }
            );
        }

        public void OnChipsCollide(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
        {
            Execute<IChipsCollideHandler>
            (
                delegate (IChipsCollideHandler x)
                {
                    x.OnChipsCollide(_slot0, _chip0, _slot1, _chip1);
                }
            );
        }

        /// <summary>
        /// Passes two slot-and-chip pairs and the combine type to IChipsCombineHandler listeners.
        /// </summary>
        public void OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType)
        {
            Execute<IChipsCombineHandler>
            (
                delegate (IChipsCombineHandler x)
                {
                    x.OnChipsCombine(_slot0, _chip0, _slot1, _chip1, _chipsCombineType);
                }
            );
        }

        /// <summary>
        /// Carries no data; listeners that need details must keep their own state.
        /// </summary>
        public void OnChipsMatch()
        {
            Execute<IChipsMatchHandler>
            (
                delegate (IChipsMatchHandler x)
                {
                    x.OnChipsMatch();
                }
            );
        }

        public void OnChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
        {
            Execute<IChipsSwapHandler>
            (
                delegate (IChipsSwapHandler x)
                {
                    x.OnChipsSwap(_slot0, _chip0, _slot1, _chip1);
                }
            );
        }

        public void OnChipsTransform()
        {
            Execute<IChipsTransformHandler>
            (
                delegate (IChipsTransformHandler x)
                {
                    x.OnChipsTransform();
                }
            );
        }

        public void OnCoinsPurchased()
        {
            Execute<ICoinsPurchasedHandler>
            (
                delegate (ICoinsPurchasedHandler x)
                {
                    x.OnCoinsPurchased();
                }
            );
        }


        /// <summary>
        /// The value is forwarded as given; listeners cannot tell from this call alone what it was
        /// before.
        /// </summary>
        public void OnCoinsChange(int _value)
        {
            Execute<ICoinsChangeHandler>
            (
                delegate (ICoinsChangeHandler x)
                {
                    x.OnCoinsChange(_value);
                }
            );
        }


        public void OnInputClick(Vector3 _position)
        {
            Execute<IInputClickHandler>
            (
                delegate (IInputClickHandler x)
                {
                    x.OnInputClick(_position);
                }
             );
        }

        /// <summary>
        /// Dispatches to listeners registered under IInputClickDownHandler, the interface whose
        /// OnInputClickPress method is called.
        /// </summary>
        public void OnInputClickPress(Vector3 _position)
        {
            Execute<IInputClickDownHandler>
            (
                delegate (IInputClickDownHandler x)
                {
                    x.OnInputClickPress(_position);
                }
            );
        }

        /// <summary>
        /// Both positions go to IInputSlideHandler listeners in the caller's order.
        /// </summary>
        public void OnInputSlide(Vector3 _position0, Vector3 _position1)
        {
            Execute<IInputSlideHandler>
            (
                delegate (IInputSlideHandler x)
                {
                    x.OnInputSlide(_position0, _position1);
                }
            );
        }

        public void OnLevelGoalComplete()
        {
            Execute<ILevelGoalCompleteHandler>
            (
                delegate (ILevelGoalCompleteHandler x)
                {
                    x.OnLevelGoalComplete();
                }
            );
        }

        /// <summary>
        /// The level asset id is forwarded unchanged to ILevelLockHandler listeners.
        /// </summary>
        public void OnLevelLock(string _levelAssetId)
        {
            Execute<ILevelLockHandler>
            (
                delegate (ILevelLockHandler x)
                {
                    x.OnLevelLock(_levelAssetId);
                }
            );
        }

        public void OnLevelMoveLimitReached()
        {
            Execute<ILevelMoveLimitReachedHandler>
            (
                delegate (ILevelMoveLimitReachedHandler x)
                {
                    x.OnLevelMoveLimitReached();
                }
            );
        }

        /// <summary>
        /// Like OnLevelMoveLimitReached, this passes no data; only the handler interface differs.
        /// </summary>
        public void OnLevelTimeLimitReached()
        {
            Execute<ILevelTimeLimitReachedHandler>
            (
                delegate (ILevelTimeLimitReachedHandler x)
                {
                    x.OnLevelTimeLimitReached();
                }
            );
        }

        public void OnLevelLose()
        {
            Execute<ILevelLoseHandler>
            (
                delegate (ILevelLoseHandler x)
                {
                    x.OnLevelLose();
                }
            );
        }

        public void OnLevelUnlock(string _levelAssetId)
        {
            Execute<ILevelUnlockHandler>
            (
                delegate (ILevelUnlockHandler x)
                {
                    x.OnLevelUnlock(_levelAssetId);
                }
            );
        }

        /// <summary>
        /// ILevelWinHandler listeners run synchronously here, before control returns to the caller.
        /// </summary>
        public void OnLevelWin()
        {
            Execute<ILevelWinHandler>
            (
                delegate (ILevelWinHandler x)
                {
                    x.OnLevelWin();
                }
            );
        }


        public void OnLivesChange(int _value)
        {
            Execute<ILivesChangeHandler>
            (
                delegate (ILivesChangeHandler x)
                {
                    x.OnLivesChange(_value);
                }
            );
        }

        /// <summary>
        /// The flag is forwarded as is, so pausing and resuming both reach the same IPauseHandler
        /// method.
        /// </summary>
        public void OnPause(bool _value)
        {
            Execute<IPauseHandler>
            (
                delegate (IPauseHandler x)
                {
                    x.OnPause(_value);
                }
            );
        }

        public void OnPointsChange(int _value)
        {
            Execute<IPointsChangeHandler>
            (
                delegate (IPointsChangeHandler x)
                {
                    x.OnPointsChange(_value);
                }
            );
        }

        public void OnProductPurchased(bool _result, string _productID)
        {
            Execute<IProductPurchased>
            (
                delegate (IProductPurchased x)
                {
                    x.OnProductPurchased(_result, _productID);
                }
            );
        }

        /// <summary>
        /// Every listener receives the same array instance.
        /// </summary>
        public void OnProductsLoaded(bool _result, KeyValuePair<string, string>[] _products)
        {
            Execute<IProductsLoaded>
            (
                delegate (IProductsLoaded x)
                {
                    x.OnProductsLoaded(_result, _products);
                }
            );
        }

        /// <summary>
        /// Result, placement and reward go to IRewardedVideoShowed listeners together in one call.
        /// </summary>
        public void OnRewardedVideoShowed(bool _result, string _placement, int _reward)
        {
            Execute<IRewardedVideoShowed>
            (
                delegate (IRewardedVideoShowed x)
                {
                    x.OnRewardedVideoShowed(_result, _placement, _reward);
                }
            );
        }

        public void OnSubstrateCreate(Slot _slot, Substrate _substrate, ESubstrateCreateType _substrateCreateType)
        {
            Execute<ISubstrateCreateHandler>
            (
                delegate (ISubstrateCreateHandler x)
                {
                    x.OnSubstrateCreate(_slot, _substrate, _substrateCreateType);
                }
            );
        }

        public void OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType)
        {
            Execute<ISubstrateDestroyHandler>
            (
                delegate (ISubstrateDestroyHandler x)
                {
                    x.OnSubstrateDestroy(_slot, _substrate, _substrateDestroyType);
                }
            );
        }

        /// <summary>
        /// Paired with OnFieldUpdateEnd below; each reaches only listeners registered under its own
        /// interface.
        /// </summary>
        public void OnFieldUpdateBegin()
        {
            Execute<IFieldUpdateBeginHandler>
            (
                delegate (IFieldUpdateBeginHandler x)
                {
                    x.OnFieldUpdateBegin();
                }
            );
        }


        public void OnFieldUpdateEnd()
        {
            Execute<IFieldUpdateEndHandler>
            (
                delegate (IFieldUpdateEndHandler x)
                {
                    x.OnFieldUpdateEnd();
                }
            );
        }

        /// <summary>
        /// The start and end panel events each use a separate interface, so a listener gets only
        /// the ones it registered for.
        /// </summary>
        public void OnStartPanelShow(Panel _panel)
        {
            Execute<IStartPanelShow>
            (
                delegate (IStartPanelShow x)
                {
                    x.OnStartPanelShow(_panel);
                }
            );

        }


        public void OnStartPanelHide(Panel _panel)

        {

            Execute<IStartPanelHide>
            (
                delegate (IStartPanelHide x)
                {

                    x.OnStartPanelHide(_panel);

                }
            );

        }

        public void OnEndPanelShow(Panel _panel)

        {

            Execute<IEndPanelShow>
            (
                delegate (IEndPanelShow x)
                {

                    x.OnEndPanelShow(_panel);

                }
            );

        }

        public void OnEndPanelHide(Panel _panel)

        {

            Execute<IEndPanelHide>
            (
                delegate (IEndPanelHide x)

                {

                    x.OnEndPanelHide(_panel);

                }
            );

        }

        /// <summary>
        /// The placement string goes to IClickOnAddBooster listeners unchanged.
        /// </summary>
        public void OnAddBoosterClick(string _placement)
        {
            Execute<IClickOnAddBooster>
            (
                delegate (IClickOnAddBooster x)
                {
                    x.OnAddBoosterClick(_placement);
                }
            );
        }

        public void OnBoosterDroped()
        {
            Execute<IBoosterDroped>
            (
                delegate (IBoosterDroped x)
                {
                    x.OnBoosterDroped();
                }
            );
        }

        /// <summary>
        /// Listeners receive SendAnalyticsData rather than a method named after this one.
        /// </summary>
        public void OnSendAnalyticsData(string nameEvent, Data.ETypeAnalyticsData typeEvent)
        {
            Execute<IAnalyticsDataHandler>
            (
                delegate (IAnalyticsDataHandler x)
                {
                    x.SendAnalyticsData(nameEvent, typeEvent);
                }
            );
        }

        

        /// <summary>
        /// Finds the listeners by T; if nothing was ever registered under T, nothing runs and no
        /// list is created.
        /// </summary>
        private void Execute<T>(Action<T> _action)
        where T : IEventHandler
        {
            Type type = typeof(T);
            IList<IEventHandler> eventHandlerList = null;

            IDictionary<Type, IList<IEventHandler>> eventHandlerDictionary = EventHandlerDictionary;
            if (eventHandlerDictionary.TryGetValue(type, out eventHandlerList))
            {
                Execute(eventHandlerList, _action);
            }
        }

        /// <summary>
        /// Copies the listeners into a list from AutoList.Create, which the using block disposes,
        /// and walks the copy, so a listener that adds or removes listeners during the broadcast
        /// does not disturb the loop. Listeners removed during the broadcast are still called this
        /// time, and new ones are called only from the next broadcast. The cast to T holds because
        /// AddListener stores each listener under its own T.
        /// </summary>
        private void Execute<T>(IList<IEventHandler> _eventHandlerList, Action<T> _action)
        where T : IEventHandler
        {

            using (AutoList<IEventHandler> eventHandlerCacheList = AutoList<IEventHandler>.Create())
            {
                eventHandlerCacheList.AddRange(_eventHandlerList);

                // The count is taken from the copy, so changes to the live list cannot move the
                // loop's end.
                int count = eventHandlerCacheList.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        IEventHandler eventHandler = eventHandlerCacheList[i];
                        if (eventHandler != null)
                        {
                            // If a listener throws, the exception leaves the loop and later
                            // listeners miss this event.
                            _action((T)eventHandler);
                        }
                    }
                }
            }
        }
    }
}
