/*
 * Keeps the free-booster-for-video button disabled during a reward cooldown, showing an mm : ss
 * countdown. After that it enables the button only when an ad for the current booster is ready.
 * CheckEnable runs every frame and chooses among three paths: a running timer, recomputing the
 * cooldown from the profile's last watched ad time, or checking ad readiness; _isCooldowned and
 * _timerRoutine are the state it reads. An add-booster click sets the ad placement and either
 * loads the ad and listens for a watched reward, or hides the button.
 */
using Game.Editions;
using Game.NEW.Data;
using Game.Panels;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework.Events;
using Game.Events;
using Game.Types;

namespace Game.Boosters
{
	/// <summary>
	/// Компонент, позволяющий активировать выполнение действия после того как закончится время перезарядки.
	/// </summary>
	public class CooldownButton : AComponent, IClickOnAddBooster, IVideoRewardWatched
	{
		#region Fields
		#region Properties
		[SerializeField]
		private Text _textForTimer;
		[SerializeField]
		private string _keyAvailable;
		[SerializeField]
		private string _keyLoading;
		#endregion

		/// <summary>
		/// Placement used for ad loading and readiness, set to the booster id on each add-booster
		/// click; the cooldown itself is always read for the fixed boosterShop placement.
		/// </summary>
		private string _placement;
		/// <summary>
		/// True once the cooldown has elapsed; false makes the next CheckEnable recompute it.
		/// </summary>
		private bool _isCooldowned;
		private Button _freeBoosterButton;
		private Coroutine _timerRoutine;
		private string _placementCooldown = "boosterShop";
		#endregion

		#region Properties
		private Button FreeBoosterButton {
			get {
				if (_freeBoosterButton == null) {
					_freeBoosterButton = GetComponent<Button>();
				}
				return _freeBoosterButton;
			}
		}
		#endregion

		#region Methods
		#region Unity
		private void Update() {
			CheckEnable();
		}

		private void OnEnable() {
			CheckEnable();
			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.AddListener<IClickOnAddBooster>(this);
		}

		private void OnDisable() {
			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.RemoveListener<IVideoRewardWatched>(this);
			eventServiceProvider.RemoveListener<IClickOnAddBooster>(this);
		}

		/// <summary>
		/// The timer is dropped on pause and rebuilt from the stored watch time on resume, so time
		/// spent paused counts toward the cooldown.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				if (_timerRoutine != null) {
					StopCoroutine(_timerRoutine);
					_timerRoutine = null;
				}
			} else {
				CalculateTimer();
			}

		}
		#endregion

		#region IVideoRewardWatched
		/// <summary>
		/// Marks the cooldown as unfinished, so CheckEnable recomputes it from the profile's last
		/// watched time.
		/// </summary>
		void IVideoRewardWatched.OnVideoRewardWatched() {
			_isCooldowned = false;
			CheckEnable();
		}
		#endregion

		#region IClickOnAddBooster
		/// <summary>
		/// If the edition allows a reward for this booster, the ad is loaded and the reward
		/// listener added; otherwise the whole button object is hidden.
		/// </summary>
		void IClickOnAddBooster.OnAddBoosterClick(string boosterId) {
			IAdServiceProvider adServiceProvider = AdServiceProvider;

			_placement = boosterId;

			bool isAvailable = Edition.Data.GetAvalibleBoosterForReward(boosterId);
			if (isAvailable) {
				adServiceProvider.Load(_placement);

				IEventServiceProvider eventServiceProvider = EventServiceProvider;
				eventServiceProvider.AddListener<IVideoRewardWatched>(this);

			} else {
				gameObject.SetActive(false);
			}

		}
		#endregion

		public void ClickBtn() {
			_isCooldowned = false;
		}

		/// <summary>
		/// A running timer keeps the button off; otherwise an unfinished cooldown is recomputed,
		/// which may start a timer, and a finished one waits for ad readiness.
		/// </summary>
		private void CheckEnable() {
			if (_timerRoutine != null) {
				ChangeEnable(false);
				return;
			}

			if (!_isCooldowned) {
				CalculateTimer();
			} else {
				SetAvailable();
			}
		}

		private bool CheckAdReady() {
			return AdServiceProvider.IsReady(_placement);
		}

		private void SetAvailable() {
			if (!CheckAdReady()) {
				ChangeEnable(false);
				SetLocalization(_keyLoading);
				return;
			}
			ChangeEnable(true);
			SetLocalization(_keyAvailable);
		}

		/// <summary>
		/// Elapsed seconds since the last watched ad are compared with the profile's cooldown in
		/// minutes; e.g. a 5-minute cooldown is 300 s, so 120 s elapsed starts a 180 s timer, while
		/// 301 s marks the cooldown as over.
		/// </summary>
		private void CalculateTimer() {

			IProfileServiceProvider profileServiceProvider = ProfileServiceProvider;
			long deltaTimeTicks = System.DateTime.Now.Ticks - profileServiceProvider.GetLastWatchedAdTime(_placementCooldown);
			double deltaTimeSeconds = System.TimeSpan.FromTicks(deltaTimeTicks).TotalSeconds;
			int cooldownTimeVal = profileServiceProvider.GetRewardCooldown() * 60;
			_isCooldowned = deltaTimeSeconds > cooldownTimeVal;
			if (!_isCooldowned) {
				double timeOut = cooldownTimeVal - deltaTimeSeconds;
				StartTimer(timeOut);
			}
		}

		private void ChangeEnable(bool value) {
			FreeBoosterButton.interactable = value;
		}

		private void StartTimer(double time) {
			ChangeEnable(false);
			_timerRoutine = StartCoroutine(CheckTimeOut(time));
		}

		private void SetLocalization(string keyName) {
			string localizedString = LocalizationServiceProvider.GetString(keyName);
			_textForTimer.text = localizedString;
		}

		/// <summary>
		/// Counts down by frame time and shows minutes and seconds with two digits each; e.g. 125.4
		/// s left shows 02 : 05. At zero the button is enabled and _timerRoutine is cleared, so the
		/// next CheckEnable recomputes the cooldown.
		/// </summary>
		private IEnumerator CheckTimeOut(double _secconds) {
			float timeToCooldown = (float)_secconds;

			while (timeToCooldown > 0f) {

				timeToCooldown -= Time.deltaTime;

				int iMinutes = ((int)timeToCooldown) / 60;
				string minutes;
				if (iMinutes > 0) {
					if (iMinutes > 9) {
						minutes = iMinutes.ToString();
					} else {
						minutes = string.Format("0{0}", iMinutes);
					}
				} else {
					minutes = "00";
				}

				int iSeconds = (int)(timeToCooldown - (iMinutes * 60));

				string seconds;
				if (iSeconds > 9) {
					seconds = iSeconds.ToString();
				} else {
					seconds = string.Format("0{0}", iSeconds);
				}
				_textForTimer.text = string.Format("{0} : {1}", minutes, seconds);

				yield return null;
			}
			ChangeEnable(true);
			_timerRoutine = null;
			yield return null;
		}
		#endregion


	}
}
