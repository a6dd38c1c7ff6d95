namespace Game.Panels
{
	using DG.Tweening;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Панель для проигрывания заставок.
	/// </summary>
	public sealed class SplashPanel : Panel
	{
		/// <summary>
		/// Минимальная длительность.
		/// </summary>
		public const float MIN_DURATION = 0f;

		/// <summary>
		/// Максимальная длительность.
		/// </summary>
		public const float MAX_DURATION = 10f;

		#region Fields inspector

		/// <summary>
		/// Массив заставок.
		/// </summary>
		[SerializeField]
		private Splash[] m_splashArray;

		/// <summary>
		/// Переключение заставок по клику.
		/// </summary>
		[SerializeField]
		private bool m_skipOnClick;

		/// <summary>
		/// Продолжительность закрытия.
		/// </summary>
		[SerializeField]
		[Tooltip("Продолжительность закрытия.")]
		private float m_splashHideDuration;

		/// <summary>
		/// Продолжительность показа.
		/// </summary>
		[SerializeField]
		[Tooltip("Продолжительность показа.")]
		private float m_splashIdleDuration;

		/// <summary>
		/// Продолжительность открытия.
		/// </summary>
		[SerializeField]
		[Tooltip("Продолжительность открытия.")]
		private float m_splashShowDuration;

		#endregion

		private Splash[] SplashArray
		{
			get
			{
				if (m_splashArray == null)
				{
					// An unassigned array becomes empty so loops over it run zero times.
					m_splashArray = new Splash[0];
				}

				return m_splashArray;
			}
		}

		private bool SkipOnClick
		{
			get
			{
				return m_skipOnClick;
			}
		}

		private bool IsSkipNow
		{
			get
			{
				// Reads the raw mouse button, not a UI click, so any press anywhere skips a phase.
				return Input.GetMouseButtonDown(0);
			}
		}

		private float SplashHideDuration
		{
			get
			{
				return m_splashHideDuration;
			}

			set
			{
				m_splashHideDuration = value;
			}
		}

		private float SplashIdleDuration
		{
			get
			{
				return m_splashIdleDuration;
			}

			set
			{
				m_splashIdleDuration = value;
			}
		}

		private float SplashShowDuration
		{
			get
			{
				return m_splashShowDuration;
			}

			set
			{
				m_splashShowDuration = value;
			}
		}

		#region MonoBehaviour

		private void Awake()
		{
			// All splashes start hidden; the update routine shows them one at a time.
			for (int i = 0; i < SplashArray.Length; i++)
			{
				var splash = SplashArray[i];
				var go = splash.gameObject;
				go.SetActive(false);
			}
		}

		protected override void OnValidate()
		{
			base.OnValidate();

			// Inspector values are kept in 0 to 10 seconds.
			SplashHideDuration = Mathf.Clamp(SplashHideDuration, MIN_DURATION, MAX_DURATION);
			SplashIdleDuration = Mathf.Clamp(SplashIdleDuration, MIN_DURATION, MAX_DURATION);
			SplashShowDuration = Mathf.Clamp(SplashShowDuration, MIN_DURATION, MAX_DURATION);
		}

		protected override void Reset()
		{
			base.Reset();

			// Defaults on reset: 0.5 s fade in, 1 s idle, 0.5 s fade out.
			SplashHideDuration = Mathf.Clamp(0.5f, MIN_DURATION, MAX_DURATION);
			SplashIdleDuration = Mathf.Clamp(1f, MIN_DURATION, MAX_DURATION);
			SplashShowDuration = Mathf.Clamp(0.5f, MIN_DURATION, MAX_DURATION);
		}

		private void Start()
		{
			StartCoroutine(DoUpdateRoutine());
		}

		#endregion

		#region Other

		/// <summary>
		/// Подпрограмма обработки одной заставки.
		/// </summary>
		/// <param name="_splash">Требуемая заставка.</param>
		/// <returns>Подпрограмма обработки одной заставки.</returns>
		private IEnumerator DoProcessSplashRoutine(Splash _splash)
		{
			var graphic = _splash.Graphic;

			var beginColor = graphic.color;
			// The current colour becomes the target; only its alpha is zeroed for the start, so
			// the tint is kept.
			beginColor.a = 0f;

			var endColor = graphic.color;
			graphic.color = beginColor;

			yield return graphic.DOColor(endColor, SplashShowDuration).WaitForCompletion();
			yield return new WaitForSeconds(SplashIdleDuration);
			yield return graphic.DOColor(beginColor, SplashHideDuration).WaitForCompletion();
		}

		/// <summary>
		/// Подпрограмма обработки одной заставки с возможностью пропуска фазы, в зависимости от действий пользователя.
		/// </summary>
		/// <param name="_splash">Требуемая заставка.</param>
		/// <returns>Подпрограмма обработки одной заставки.</returns>
		private IEnumerator DoProcessSkipableSplashRoutine(Splash _splash)
		{
			var graphic = _splash.Graphic;

			var beginColor = graphic.color;
			beginColor.a = 0f;

			var endColor = graphic.color;
			graphic.color = beginColor;

			yield return DoColorOrSkip(graphic, endColor, SplashShowDuration);
			yield return DoWaitOrSkip(SplashIdleDuration);
			yield return DoColorOrSkip(graphic, beginColor, SplashHideDuration);
		}

		/// <summary>
		/// Проиграть заставки и перейти к следующей сцене.
		/// </summary>
		/// <returns>Подпрограмма обновления.</returns>
		private IEnumerator DoUpdateRoutine()
		{
			var splashArray = SplashArray;
			// The count is taken before edition data loads; edition data only replaces sprites,
			// not the array.
			var splashCount = SplashArray.Length;
			yield return DoSetEditionSplashData();

			for (int i = 0; i < splashCount; i++)
			{
				var splash = splashArray[i];
				var go = splash.gameObject;
				go.SetActive(true);
				// The skip mode is read per splash, so toggling it between splashes takes effect.
				yield return SkipOnClick ? DoProcessSkipableSplashRoutine(splash) : DoProcessSplashRoutine(splash);
				go.SetActive(false);
			}

			// A finished first level sends the player to the map, otherwise straight into that
			// level.
			if (ProfileServiceProvider.IsLevelComplete(ProfileServiceProvider.FirstLevelAssetId))
			{
				GameServiceProvider.DoTransitionFromSplashToMap();
			}
			else
			{
				GameServiceProvider.DoTransitionFromSplashToGame(ProfileServiceProvider.FirstLevelAssetId);
			}
		}

		/// <summary>
		/// Подпрограмма, перевыполняющая изменение цвета до указанного значения.
		/// </summary>
		/// <param name="_graphic">Компонент цвет,которого изменяется.</param>
		/// <param name="_color">Требуемый цвет.</param>
		/// <param name="_duration">Длительность интерполяции.</param>
		/// <returns>Подпрограмма, перевыполняющая изменение цвета до указанного значения.</returns>
		private IEnumerator DoColorOrSkip(Graphic _graphic, Color _color, float _duration)
		{
			var tween = _graphic.DOColor(_color, _duration);

			// The loop ends if the tween is killed elsewhere, as by a click on the splash itself.
			while (tween.IsActive() && !tween.IsComplete())
			{
				if (IsSkipNow)
				{
					tween.Complete();
				}

				yield return null;
			}
		}

		/// <summary>
		/// Подпрограмма, перевыполняющая ожидание указанное время.
		/// </summary>
		/// <param name="_duration">Длительность ожидания.</param>
		/// <returns>Подпрограмма, перевыполняющая ожидание указанное время.</returns>
		private IEnumerator DoWaitOrSkip(float _duration)
		{
			var time = 0f;
			while (time < _duration)
			{
				if (IsSkipNow)
				{
					// Jumping time to the duration ends the loop after this frame.
					time = _duration;
				}

				time += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Установить данные выбранной редакции.
		/// </summary>
		/// <returns>Сопрограмма, устанавливающая данные редакции приложения.</returns>
		private IEnumerator DoSetEditionSplashData()
		{
			if (Editions.Edition.HasData)
			{
				var editionData = Editions.Edition.Data;
				yield return editionData.LoadSplashImageFiles();

				SplashHideDuration = editionData.SplashFadeDuration;
				// Fade in and fade out share one edition duration; the edition's show duration
				// becomes the idle time.
				SplashShowDuration = editionData.SplashFadeDuration;
				SplashIdleDuration = editionData.SplashShowDuration;

				var splashArray = SplashArray;
				var splashCount = SplashArray.Length;
				for (var i = 0; i < splashCount; i++)
				{
					var splash = splashArray[i];
					// Assumes the edition supplies at least as many images as there are splashes;
					// a null sprite leaves that splash unchanged.
					var sprite = editionData.SplashImages[i];
					splash.SetSplash(sprite);
				}

				// Sprites are assigned before the files are unloaded.
				yield return editionData.UnloadSplashImageFiles();
			}
		}
		#endregion
	}
}
