/*
 * Shows the level-complete screen. While it is enabled, it fades the music out, pauses the game,
 * and listens for panel-shown events. On Start it unlocks the following level, stores a beaten
 * high score and saves the profile. When told that this panel has finished appearing, it raises
 * OnStarsShowing and plays a rolling-digit score animation. It then shows the record sticker if
 * one was earned, and after a short delay re-enables the buttons that Start disabled. Each exit
 * path hides the fade panel and this panel before handing over to a game-service transition.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Framework.Types;
using Game.Data;
using Game.Events;
using Game.Levels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Panels
{
	public sealed class WinPanel : Panel, IEndPanelShow, IEscapeKeyReaction
	{
		[SerializeField][Tooltip("Заголовок окна, в котором будет отображаться название уровня.")]
		private Text m_levelNameField;

		[SerializeField][Tooltip("Поле со счетом игрока.")]
		private Text m_scoreValueField;

		[SerializeField]
		private Button m_nextButton;

		[SerializeField]
		private Button m_restartButton;

		[SerializeField]
		private Image m_newRecordSticker;

		/// <summary>
		/// Raised with the level's current star count once this panel has finished showing, just
		/// before the score animation starts.
		/// </summary>
		public UnityAction<int> OnStarsShowing;
		
		private Level _level;
		private int m_starsCount;
		/// <summary>
		/// Set in Start when the finished score beats the stored best. It is read after the score
		/// animation to decide whether to show the sticker.
		/// </summary>
		private bool m_hasNewRecord;
		/// <summary>
		/// Sets how many frames each digit rolls through. The inner loop runs j from 8 down to 0,
		/// so each digit shows nine values before settling.
		/// </summary>
		private int maxDiffereceSize = 9;
		/// <summary>
		/// Total seconds budgeted for the score roll, divided evenly across all frame slots in
		/// DoShowScoreRoutine.
		/// </summary>
		private float m_timeForShow = 1.2f;

		/// <summary>
		/// Looks up the scene's Level on first read and caches it. A value assigned through the
		/// setter bypasses the search.
		/// </summary>
		public Level Level
		{
			get
			{
				if (_level == null)
				{
					_level = FindObjectOfType<Level>();
				}

				return _level;
			}
			set => _level = value;
		}

		private string LevelName
		{
			set
			{
				if (m_levelNameField == null)
				{
					return;
				}
				
				m_levelNameField.text = value;
			}
		}

		private string ScoreValueText
		{
			set
			{
				if (m_scoreValueField != null)
				{
					m_scoreValueField.text = value;
				}
			}
		}

		/// <summary>
		/// Reverses OnEnable: the music fades back in, the game is unpaused, and both listeners are
		/// removed, so a hidden panel ignores panel-shown events and the next button.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			// Turn audio on.
			var audioService = AudioServiceProvider;
			audioService.FadeInMusic(1f);

			// Resume game.
			var eventService = EventServiceProvider;
			eventService.OnPause(false);

			// Remove listeners.
			eventService.RemoveListener<IEndPanelShow>(this);

			var nextButtron = m_nextButton;
			var buttonClickedEvent = nextButtron.onClick;
			buttonClickedEvent.RemoveListener(OnNextButtonClick);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Reset texts.
			ScoreValueText = " ";

			// Turn audio off.
			var audioService = AudioServiceProvider;
			audioService.FadeOutMusic(1f);

			// Pause game.
			var eventService = EventServiceProvider;
			eventService.OnPause(true);

			// Add listeners.
			eventService.AddListener<IEndPanelShow>(this);

			var nextButtron = m_nextButton;
			var buttonClickedEvent = nextButtron.onClick;
			// The next button's handler is attached in code, so it is only active while the panel
			// is enabled.
			buttonClickedEvent.AddListener(OnNextButtonClick);
		}

		[SuppressMessage("ReSharper", "StringLiteralTypo")]
		private void Start()
		{
			SendAnalyticsData("LevelCompleted", ETypeAnalyticsData.CurentLevelNum);
			
			// Save new records to local DB.
			var currentLevelId = GameServiceProvider.CurrentLevelId;
			var packInfoList = GameServiceProvider.PackInfoList;
			var profileService = ProfileServiceProvider;

			// No level is unlocked after the last level in the pack list.
			if (!packInfoList.IsLast(currentLevelId))
			{
				var nextLevelId = packInfoList.Next(currentLevelId);
				profileService.UnlockLevel(nextLevelId);
			}

			var level = FindObjectOfType<Level>();
			if (level != null)
			{
				var scoreCounter = level.ScoreCounter;
				var bestScore = profileService.GetHighScore(currentLevelId);
				// Only a strictly higher score counts as a record. A score equal to the stored
				// best leaves m_hasNewRecord false.
				if (scoreCounter.CurrentValue > bestScore)
				{
					m_hasNewRecord = true;
					profileService.SetHighScore(currentLevelId, scoreCounter.CurrentValue);
				}
			}
			profileService.Save();
			
			// The buttons and their click sounds stay disabled until DoEnableButton runs after the
			// score animation.
			m_nextButton.enabled = false;
			m_nextButton.gameObject.GetComponent<Audio.PlaySoundOnClick>().enabled = false;
			m_restartButton.enabled = false;
			m_restartButton.gameObject.GetComponent<Audio.PlaySoundOnClick>().enabled = false;
		}

		#region IEndPanelShow

		/// <summary>
		/// The event reaches every listener for any panel, so this check keeps only notifications
		/// about this panel.
		/// </summary>
		void IEndPanelShow.OnEndPanelShow(Panel _panel)
		{
			if (_panel != this)
			{
				return;
			}

			var level = Level;
			var currentStarCount = level.CurentStarCount;

			OnStarsShowing.Invoke(currentStarCount);
			StartCoroutine(DoShowScoreRoutine());
		}

		#endregion

		void IEscapeKeyReaction.React()
		{
			OnCloseButtonClick();
		}

		/// <summary>
		/// The fade panel's hide is started but not awaited. The routine waits only for this panel
		/// to slide out before moving to the map.
		/// </summary>
		private IEnumerator CloseRoutine()
		{
			if (ContentServiceProvider.TryGetFadePanel(out var fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			yield return UIServiceProvider.DoHidePanel<WinPanel>(EHideAnimation.SlideToBottomCenter);
			
			yield return GameServiceProvider.DoTransitionFromGameToMap();
		}

		/// <summary>
		/// Uses the same hide sequence as the other routines, then loads the level given by
		/// _assetId.
		/// </summary>
		private IEnumerator DoPlayLevelRoutine(string _assetId)
		{
			var uiService = UIServiceProvider;
			
			if (ContentServiceProvider.TryGetFadePanel(out var fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			yield return uiService.DoHidePanel<WinPanel>(EHideAnimation.SlideToBottomCenter);
			
			yield return GameServiceProvider.DoTransitionFromGameToGame(_assetId);
		}

		private IEnumerator DoExitToMapRoutine()
		{
			if (ContentServiceProvider.TryGetFadePanel(out var fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}

			yield return UIServiceProvider.DoHidePanel<WinPanel>(EHideAnimation.SlideToBottomCenter);

			yield return GameServiceProvider.DoTransitionFromGameToMap();
		}
		
		/// <summary>
		/// Restarts by transitioning into the level that the game service reports as current.
		/// </summary>
		private IEnumerator DoRestartRoutine()
		{
			var uiServiceProvider = UIServiceProvider;
			var gameServiceProvider = GameServiceProvider;

			if (ContentServiceProvider.TryGetFadePanel(out var fadePanel))
			{
				UIServiceProvider.DoHidePanel<FadePanel>(EHideAnimation.FadeOut, fadePanel);
			}
			
			yield return uiServiceProvider.DoHidePanel<WinPanel>(EHideAnimation.SlideToBottomCenter);

			var levelAssetId = gameServiceProvider.CurrentLevelId;
			yield return gameServiceProvider.DoTransitionFromGameToGame(levelAssetId);
		}

		#region Buttons handing.

		public void OnCloseButtonClick()
		{
			StartCoroutine(CloseRoutine());
		}

		public void OnShareButtonClick()
		{
			
		}

		/// <summary>
		/// This handler leads to the map through DoExitToMapRoutine, not to another level.
		/// </summary>
		private void OnNextButtonClick()
		{
			StartCoroutine(DoExitToMapRoutine());
		}

		public void OnRestartButtonClick()
		{
			StartCoroutine(DoRestartRoutine());
		}

		#endregion

		private void SendAnalyticsData(string nameEvent, ETypeAnalyticsData typeData)
		{
			var eventService = EventServiceProvider;
			eventService.OnSendAnalyticsData(nameEvent, typeData);
		}
		
		private bool IsLastLevel()
		{
			var packInfoList = GameServiceProvider.PackInfoList;
			var currentLevelId = GameServiceProvider.CurrentLevelId;
			return packInfoList.IsLast(currentLevelId);
		}
		
		[SuppressMessage("ReSharper", "UnusedMember.Local")]
		private int GetCurrentScore()
		{
			var level = Level;
			if (level != null)
			{
				var scoreCounter = level.ScoreCounter;
				return scoreCounter.CurrentValue;
			}

			return 0;
		}
		
		//Возвращает список. В позиции 0 - единицы, 1 - десятки и т.д.
		private List<int> GetDigitList(int _value)
		{
			var res = new List<int>();
			// The do-while adds a digit before testing, so 0 yields [0] rather than an empty list.
			// For example, 407 yields [7, 0, 4].
			do
			{
				res.Add(_value % 10);
				_value /= 10;
			} while ((_value) != 0);

			return res;

		}

		/// <summary>
		/// Activates the sticker if one is assigned and returns null. A coroutine that yields null
		/// waits one frame.
		/// </summary>
		private YieldInstruction ShowNewRecordSticker()
		{
			var stiker = m_newRecordSticker;
			if (stiker != null)
			{
				var objectForSticker = stiker.gameObject;
				objectForSticker.SetActive(true);
			}

			return null;
		}
		
		private IEnumerator DoShowScoreRoutine()
		{
			var currentScore = GetCurrentScore();

			int spaceOnSimbol = 6; //смещение. Привязка к моноширинному шрифту с размером 24
			var currentScoreDigitList = GetDigitList(currentScore);
			int currentScoreDigitCount = currentScoreDigitList.Count;
			// For a score of 150 there are 3 digits, so symbolCount is 30 and delay is 1.2 / 30 =
			// 0.04 s. Only 27 frames are shown, so the roll lasts about 1.08 s.
			int symbolCount = (maxDiffereceSize + 1) * currentScoreDigitCount; //+1 - чтобы был виден финальный символ.
			float delay = m_timeForShow / symbolCount;

			var textField = m_scoreValueField;
			var postiion = textField.transform.localPosition;
			// Shifts the field right by 6 units per digit, for example 18 for a three-digit score.
			float postitionX = postiion.x + spaceOnSimbol * currentScoreDigitCount;
			textField.transform.localPosition = new Vector3(postitionX, postiion.y);

			var currentScoreString = new StringBuilder();

			// Digits roll from the units upward. Settled digits are kept in currentScoreString,
			// and the rolling digit is drawn to their left.
			for (int i = 0; i < currentScoreDigitCount; i++)
			{

				int currentScoreDigit = currentScoreDigitList[i];
				// The frames show (digit - j) mod 10 as j falls from 8 to 0, so they end on the
				// real digit. For a 3 the frames are 5, 6, 7, 8, 9, 0, 1, 2, 3. The while loop
				// adds 10 until the subtraction is non-negative.
				for (int j = maxDiffereceSize - 1; j >= 0; j--)
				{
					int digit = currentScoreDigit;
					while (digit - j < 0)
					{
						digit = digit+10;
					}
					digit = (digit - j) % 10;
					digit = (digit < 0) ? -digit : digit;
					ScoreValueText = digit.ToString() + currentScoreString;
					yield return new WaitForSeconds(delay);
				}
				// Prepending puts the settled digit in front of the earlier ones, so 150 reads 0,
				// then 50, then 150.
				currentScoreString.Insert(0, currentScoreDigit);
			}

			if (m_hasNewRecord)
			{
				yield return ShowNewRecordSticker();
			}
			
			// Runs as a separate coroutine, so its 0.2 s wait begins after the sticker frame.
			StartCoroutine(DoEnableButton());
		}

		private IEnumerator DoEnableButton()
		{
			yield return new WaitForSeconds(0.2f);
			
			m_nextButton.enabled = true;
			m_restartButton.enabled = true;
			m_nextButton.gameObject.GetComponent<Audio.PlaySoundOnClick>().enabled = true;
			m_restartButton.gameObject.GetComponent<Audio.PlaySoundOnClick>().enabled = true;
		}
	}
}
