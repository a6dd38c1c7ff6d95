/*
 * Event contract for the game. Handlers register and unregister through AddListener and
 * RemoveListener, and game code reports each occurrence through an On method. The arguments
 * describe the occurrence, for example the slots and chips involved and an enum from Game.Types
 * that says why it happened. Listener management and the reporting methods sit on one interface,
 * so the same provider both holds handlers and receives every report.
 */
using Game.Panels;
using Game.Slots;
using Game.Types;
using UnityEngine;

using IEventHandler = Framework.Events.IEventHandler;
using Game.Chips;
using Game.Substrates;
using Game.Data;
using System.Collections.Generic;

namespace Game.Services {
	public interface IEventServiceProvider : IServiceProvider {
		/// <summary>
		/// Both listener methods take the handler as a generic type constrained to the aliased
		/// framework IEventHandler.
		/// </summary>
		void AddListener<T>(T _eventHandler) where T : IEventHandler;
		void RemoveListener<T>(T _eventHandler) where T : IEventHandler;
		
		/// <summary>
		/// Reports a booster's new remaining-use count together with the kind of change, such as
		/// DECREASE or BUY.
		/// </summary>
		void OnBoosterRemainingUsesChange(string _boosterId, int _remainingUses, EBoosterRemainingUsesChangeType _changeType);
		void OnVideoRewardWatched();
		void OnChipCreate(Slot _slot, Chip _chip, EChipCreateType _chipCreateType);
		void OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType);
		/// <summary>
		/// Unlike OnChipDestroy, a blast is reported by slot and destroy type alone, with no chip
		/// argument.
		/// </summary>
		void OnBlastInSlot(Slot slot, EChipDestroyType chipDestroyType);
		void OnChipMove(Slot _slot0, Slot _slot1, Chip _chip, EChipMoveType _chipMoveType);
		void OnChipReplace(Slot _slot, Chip _chip0, Chip _chip1, EChipReplaceType _chipReplaceType);
		void OnChipsCollide(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
		void OnChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1, EChipsCombineType _chipsCombineType);
		void OnChipsMatch();
		void OnChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1);
		void OnChipsTransform();
		void OnCoinsPurchased();
		void OnCoinsChange(int _value);
		void OnFieldUpdateBegin();
		void OnFieldUpdateEnd();
		void OnInputClick(Vector3 _position);
		void OnInputClickPress(Vector3 _position);
		void OnInputSlide(Vector3 _position0, Vector3 _position1);
		void OnLevelGoalComplete();
		void OnLevelLock(string _levelAssetId);
		void OnLevelLose();
		void OnLevelMoveLimitReached();
		void OnLevelTimeLimitReached();
		void OnLevelUnlock(string _levelAssetId);
		void OnLevelWin();
		void OnLivesChange(int _value);
		void OnPause(bool _value);
		void OnPointsChange(int _value);
		/// <summary>
		/// Store and ad results carry a bool success flag first, then the product id, the loaded id
		/// and string pairs, or the placement and reward amount.
		/// </summary>
		void OnProductPurchased(bool _result, string _productID);
		void OnProductsLoaded(bool _result, KeyValuePair<string, string>[] _products);
		void OnRewardedVideoShowed(bool _result, string _placement, int _reward);
		void OnSubstrateCreate(Slot _slot, Substrate _substrate, ESubstrateCreateType _substrateCreateType);
		void OnSubstrateDestroy(Slot _slot, Substrate _substrate, ESubstrateDestroyType _substrateDestroyType);
		/// <summary>
		/// Panels report both the start and the end of showing and of hiding, each time passing the
		/// panel instance.
		/// </summary>
		void OnStartPanelShow(Panel _panel);
		void OnStartPanelHide(Panel _panel);
		void OnEndPanelShow(Panel _panel);
		void OnEndPanelHide(Panel _panel);
		void OnAddBoosterClick(string _placement);
		void OnBoosterDroped();
		/// <summary>
		/// Passes an analytics event name together with its ETypeAnalyticsData kind.
		/// </summary>
		void OnSendAnalyticsData(string nameEvent, ETypeAnalyticsData typeEvent);
	}
}
