using Framework.Types;
using Game.Effects;
using Game.Chips;
using Game.Levels;
using Game.NEW.Data;
using Game.Services;
using Game.Settings;
using Game.Slots;
using Game.Substrates;
using Game.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = System.Random;

namespace Game.Fields
{
	/// <summary>
	/// Поле.
	/// </summary>
	[DisallowMultipleComponent]
	public abstract class Field : Entity
	{
		private const float CHIPS_DESTROY_ITERATION_DELAY = 0.05f;
		private const float CHIPS_REPLACE_ITERATION_DELAY = 0.05f;

		/// <summary>
		/// Чип создается/уничтожается "раньше", чем Slot.Chip заполняется/очищается.
		/// Запретить создание на слоте с чипом в этот момент нельзя, так как очистка чипа произойдет после создания нового.
		/// Эта настройка определяет время, в течение которого создание на слоте с чипом запрещено.
		/// Минус этой настройки - можно пропустить корректное уничтожение чипа, т.к. его ссылка на слот уже будет сброшена.
		/// </summary>
		public float ChipsDestroyIterationDelay
		{ 
			get 
			{
				return 0.05f;
			} 
		}

		/// <summary>
		/// Чип создается/уничтожается "раньше", чем Slot.Chip заполняется/очищается.
		/// Запретить создание на слоте с чипом в этот момент нельзя, так как очистка чипа произойдет после создания нового.
		/// Эта настройка определяет время, в течение которого создание на слоте с чипом запрещено.
		/// Минус этой настройки - можно пропустить корректное уничтожение чипа, т.к. его ссылка на слот уже будет сброшена.
		/// </summary>
		public float ChipsReplaceIterationDelay
		{ 
			get 
			{ 
				return 0.05f; 
			} 
		}

// VARIABLES _______________________________________________________________________________________

		/// <summary>
		/// Нужно осуществить поиск решений.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно осуществить поиск решений.")]
		private bool m_needFindSolutions = true;
		/// <summary>
		/// Адаптивный размер поля (минимальный масштаб).
		/// </summary>
		[Range(0.1f, 2f)]
		[SerializeField]
		private float m_minScale = 0.1f;
		/// <summary>
		/// Адаптивный размер поля (максимальный масштаб).
		/// </summary>
		[Range(0.1f, 2f)]
		[SerializeField]
		private float m_maxScale = 2f;
		/// <summary>
		/// Адаптивный размер поля (размер границы).
		/// </summary>
		[Range(0f, 1f)]
		[SerializeField]
		private float m_borderSize = 0.25f;

		/// <summary>
		/// Настройки поля.
		/// </summary>
		[SerializeField]
		private FieldSettings m_fieldSettings;
		/// <summary>
		/// Автоматическое заполнение.
		/// </summary>
		[SerializeField]
		[Tooltip("Автоматическое заполнение.")]
		private bool m_autoFill;
		/// <summary>
		/// Массив доступных идентификаторов фишек.
		/// </summary>
		[SerializeField]
		[Tooltip("Массив доступных идентификаторов фишек.")]
		private string[] m_availableChipIdArray; 
		/// <summary>
		/// Вероятность генерации фишки.
		/// </summary>
		[SerializeField]
		[Tooltip("Вероятность генерации фишки.")]
		private float[] m_chipGenerationProbabilityArray;
		/// <summary>
		/// Нужно заполнить.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно заполнить.")]
		private bool m_needFill;
		/// <summary>
		/// Нужно показать решение.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно показать решение.")]
		private bool m_needShowSolution;
		/// <summary>
		/// Нужно перемешать.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно перемешать.")]
		private bool m_needShuffle;
		/// <summary>
		/// Нужно обновление.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно обновление.")]
		private bool m_needUpdate;
		/// <summary>
		/// Нужно позднее обновление.
		/// </summary>
		[SerializeField]
		[Tooltip("Нужно позднее обновление.")]
		private bool m_needLateUpdate;
		private bool _tutorialBlockFindSolutions = false;

		/// <summary>
		/// Список объектов Solution.
		/// </summary>
		[Framework.Types.ReadOnly]
		[SerializeField]
		[Tooltip("Список объектов Solution.")]
		private List<Solution> m_solutionList;
		/// <summary>
		/// Уникальная генерация фишек (без дубликатов).
		/// </summary>
		[SerializeField]
		[Tooltip("Уникальная генерация фишек (без дубликатов).")]
		private bool m_uniqueChipGeneration;

		[SerializeField]
		private Hint m_hint;
		/// <summary>
		/// Таймер подсказки.
		/// </summary>
		[SerializeField]
		[Tooltip("Таймер подсказки.")]
		private Timer m_hintTimer;

		private FieldMark m_fieldMark;
		private RectTransform m_fieldMarkRectTransform;

		[SerializeField]
		private AudioClipInfo m_fillAudioClipInfo;
		[SerializeField]
		private AudioClipInfo m_shuffleAudioClipInfo;

		private Cache m_cache = new Cache();
		[SerializeField]
		private Level m_level;

		private bool isFieldStable;

		private Random _seedRandom;
		public Random SeedRandom
		{
			get
			{
				// The generator is created lazily and only for a nonzero seed, so with a seed of 0
				// this returns null and callers must fall back to another source of randomness.
				// Once created it is kept, so a seed change made after the first call is ignored.
				if(_seedRandom == null && Level.SeedRandomValue != 0)
				{
					_seedRandom = new Random(Level.SeedRandomValue);
				}

				return _seedRandom;
			}
		}

		public bool IsFieldStable { get { return isFieldStable; } set { isFieldStable = value; } }

// PROPERTIES ______________________________________________________________________________________

		protected FieldSettings FieldSettings { get { return m_fieldSettings; } }

		public Cache Cache { get { return m_cache; } }

		public Level Level { get { return m_level; } private set { m_level = value; } }

		/// <summary>
		/// Уникальная генерация фишек (без дубликотов).
		/// </summary>
		public bool UniqueChipGeneration { get { return m_uniqueChipGeneration; } set { m_uniqueChipGeneration = value; } }
		public string[] AvailableChipIdArray
		{ 
			get 
			{ 
				// A null array is replaced with an empty one, so callers never see null.
				if (m_availableChipIdArray == null) 
				{
					m_availableChipIdArray = new string[0];
				}

				return m_availableChipIdArray; 
			} 

			set
			{
				m_availableChipIdArray = value;
			} 
		}

		public List<Solution> SolutionList
		{
			get
			{
				if (m_solutionList == null) 
				{
					m_solutionList = new List<Solution>();
				}

				return m_solutionList;
			}
		}

		protected bool AutoFill { get { return m_autoFill; } set { m_autoFill = value; } }

		protected float[] ChipGenerationProbabilityArray 
		{ 
			get 
			{ 
				if (m_chipGenerationProbabilityArray == null) 
				{
					// A missing probability array is created with one zero entry per available
					// chip id.
					m_chipGenerationProbabilityArray = new float[AvailableChipIdArray.Length];
				}

				return m_chipGenerationProbabilityArray; 
			} 

			set
			{
				m_chipGenerationProbabilityArray = value;
			}
		}

		public bool NeedFill { get { return m_needFill; } protected set { m_needFill = value; } }
		public bool NeedShowSolution { get { return m_needShowSolution; } protected set { m_needShowSolution = value; } }
		public bool NeedShuffle { get { return m_needShuffle; } protected set { m_needShuffle = value; } }

		public bool TutorialBlockFindSolution { get { return _tutorialBlockFindSolutions; } set { _tutorialBlockFindSolutions = value; } }

		public bool NeedFindSolutions { get { return m_needFindSolutions; } protected set { m_needFindSolutions = value; } }
		public bool NeedUpdate { get { return m_needUpdate; } protected set { m_needUpdate = value; } }
		public bool NeedLateUpdate { get { return m_needLateUpdate; } set { m_needLateUpdate = value; } }

		public Hint Hint
		{ 
			get 
			{
				if (m_hint == null) 
				{
					m_hint = new Hint();
				}

				return m_hint; 
			}
		}

		public Timer HintTimer
		{ 
			get 
			{
				if (m_hintTimer == null) 
				{
					m_hintTimer = new Timer();
				}

				return m_hintTimer; 
			}
		}

		/// <summary>
		/// Адаптивный размер поля (минимальный масштаб).
		/// </summary>
		protected float MinScale { get { return m_minScale; } set { m_minScale = value; } }

		/// <summary>
		/// Адаптивный размер поля (максимальный масштаб).
		/// </summary>
		protected float MaxScale { get { return m_maxScale; } set { m_maxScale = value; } }

		/// <summary>
		/// Адаптивный размер поля (размер границы).
		/// </summary>
		protected float BorderSize { get { return m_borderSize; } set { m_borderSize = value; } }

		/// <summary>
		/// FindObjectOfType is called on every access until a FieldMark exists in the scene.
		/// </summary>
		private FieldMark FieldMark { get { if (m_fieldMark == null) m_fieldMark = FindObjectOfType<FieldMark>(); return m_fieldMark; } }
		protected RectTransform FieldMarkRectTransform { get { if (m_fieldMarkRectTransform == null && FieldMark != null) m_fieldMarkRectTransform = FieldMark.transform as RectTransform; return m_fieldMarkRectTransform; } }

		protected AudioClipInfo FillAudioClipInfo { get { return m_fillAudioClipInfo; } }

		protected AudioClipInfo ShuffleAudioClipInfo { get { return m_shuffleAudioClipInfo; } }


		public Operation UpdateOperation { get; protected set; }

// BEHAVIOUR METHODS _______________________________________________________________________________

		protected override void OnDrawGizmos()
		{
			base.OnDrawGizmos();

			// Each call removes at most one invalid solution and then stops, so that the list is
			// not modified while it is being iterated; any remaining invalid entries are removed
			// on later calls.
			if (SolutionList.Count > 0)
			{
				for (int i = 0; i < SolutionList.Count; ++i) 
				{
					Solution solution = SolutionList [i];
					Chip chip0 = solution.FirstChip;
					Chip chip1 = solution.SecondChip;

					// Если список содержит не валидные решения, выходим из цикла.
					// Последующая валидация решений произойдет при поиске решения.
					if (chip0 == null || chip1 == null) 
					{
						// Removing by value removes the first entry equal to this solution, which
						// matches index i only if the list holds no duplicates.
						SolutionList.Remove (solution);
						break;
					}
				}
			}
		}

		protected override void OnValidate()
		{
			base.OnValidate();

			Timer hintTimer = HintTimer;
			// The hint timer is capped at 10 and its value is clamped into range on every
			// inspector change.
			hintTimer.MaxValue = 10f;
			hintTimer.Clamp();
		}

		protected override void Reset()
		{
			base.Reset();

			AutoFill = FieldUtility.AUTO_FILL_VALUE_DEFAULT;
			AvailableChipIdArray = FieldUtility.AVAILABLE_CHIP_ID_ARRAY_VALUE_DEFAULT.Clone() as string[];
			ChipGenerationProbabilityArray = FieldUtility.CHIP_GENERATION_PROBABILITY_ARRAY_VALUE_DEFAULT.Clone() as float[];
			UniqueChipGeneration = FieldUtility.UNIQUE_CHIP_GENERATION_VALUE_DEFAULT;

			Timer hintTimer = HintTimer;
			hintTimer.MaxValue = 10f;
			hintTimer.Clamp ();
			hintTimer.Reset ();
		}

		protected virtual void Start()
		{
			// Auto fill only raises the flag; the fill itself happens wherever NeedFill is
			// consumed.
			if (AutoFill) 
			{
				NeedFill = true;
			}
		}

		public override void Initialize()
		{
			Level level = GetComponentInParent<Level> ();
			this.Level = level;
		}

		public override void Load(Bundle _bundle)
		{
			base.Load(_bundle);

			AutoFill = FieldUtility.GetAutoFill(_bundle);
			AvailableChipIdArray = FieldUtility.GetAvailableChipIdArray(_bundle);
			ChipGenerationProbabilityArray = FieldUtility.GetChipGenerationProbabilityArray(_bundle);
			UniqueChipGeneration = FieldUtility.GetUniqueChipGeneration(_bundle);
		}

// INTERNAL METHODS ________________________________________________________________________________

		/// <summary>
		/// Fills the entity list.
		/// </summary>
		/// <returns><c>true</c>, if entity list was filled, <c>false</c> otherwise.</returns>
		/// <param name="_entityList">Entity list.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public bool FillEntityList<T>(List<T> _entityList) where T : Entity
		{
			// GetComponentsInChildren overwrites the contents of the list passed in, so any
			// previous entries are lost.
			GetComponentsInChildren<T>(_entityList);

			int entityListCount = _entityList.Count;

			if (entityListCount > 0)
			{
				// The loop walks backwards so that RemoveAt does not shift entries that have not
				// yet been checked.
				for (int i = entityListCount - 1; i >= 0; --i) 
				{
					T entity = _entityList[i];

					// Every T must implement ILockable, otherwise this cast throws. Locked
					// entities, which are busy in a running action, are always excluded.
					if (((ILockable)entity).IsLocked) 
					{
						_entityList.RemoveAt(i);
					}
				}

				entityListCount = _entityList.Count;
			}

			if (entityListCount > 0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Fills the entity list.
		/// </summary>
		/// <returns><c>true</c>, if entity list was filled, <c>false</c> otherwise.</returns>
		/// <param name="_entityList">Entity list.</param>
		/// <param name="_predicate">The predicate.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public bool FillEntityList<T>(List<T> _entityList, Predicate<T> _predicate) where T : Entity
		{
			GetComponentsInChildren<T>(_entityList);

			int entityListCount = _entityList.Count;

			if (entityListCount > 0)
			{
				for (int i = entityListCount - 1; i >= 0; --i)
				{
					T entity = _entityList[i];

					// A null predicate means no filter beyond the lock check.
					if (((ILockable)entity).IsLocked || (_predicate != null && !_predicate(entity)))
					{
						_entityList.RemoveAt(i);
					}
				}

				entityListCount = _entityList.Count;
			}
			
			if (entityListCount > 0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Fills the entity list full.
		/// </summary>
		/// <returns><c>true</c>, if entity list was filled, <c>false</c> otherwise.</returns>
		/// <param name="_entityList">Entity list.</param>
		/// <param name="_predicate">The predicate.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public bool FillEntityListFull<T>(List<T> _entityList, Predicate<T> _predicate) where T : Entity
		{
			GetComponentsInChildren<T>(_entityList);

			int entityListCount = _entityList.Count;

			if (entityListCount > 0)
			{
				for (int i = entityListCount - 1; i >= 0; --i)
				{
					T entity = _entityList[i];

					// Unlike FillEntityList, locked entities are kept, and the predicate must not
					// be null.
					if (!_predicate(entity))
					{
						_entityList.RemoveAt(i);
					}
				}

				entityListCount = _entityList.Count;
			}
			
			if (entityListCount > 0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Метод, позволяющий начать поиск всех решений.
		/// </summary>
		public void ForceFindSolutions()
		{
			NeedFindSolutions = true;
		}

		protected void MarkForUpdate(bool _needLateUpdate = false)
		{
			NeedUpdate = true;

			if (_needLateUpdate) 
			{
				NeedLateUpdate = true;
			}
		}

		protected virtual void OnChipCreate(Slot _slot, Chip _chip, EChipCreateType _chipCreateType)
		{
			switch (_chipCreateType) 
			{
			case EChipCreateType.TRANSFORMATION:
				{
					Transform chipTransform = _chip.Transform;
					Vector3 position = chipTransform.position;

					Effect effect = CreateBoomEffect(position);
					effect.Play();
				}
				break;
			}
		}

		protected virtual void OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
		{
			switch (_chipDestroyType) 
			{
			case EChipDestroyType.BLAST:
			case EChipDestroyType.RAINBOW_CHIP:
			case EChipDestroyType.LEVEL_WIN:
				{
					EColor color = _chip.Color;
					Transform chipTransform = _chip.Transform;

					Color effectColor0 = color.ConvertToColor();
					Vector3 effectPosition0 = chipTransform.position;

					Effect effect0 = CreateWaveEffect(effectPosition0, effectColor0);
					Effect effect1 = CreateBoomEffect(effectPosition0);

					effect0.Play();
					effect1.Play();
				}
				break;

			case EChipDestroyType.SPECIAL_CHIPS:
				{
					EColor color = _chip.Color;
					Transform chipTransform = _chip.Transform;

					Color effectColor0 = color.ConvertToColor ();
					Vector3 effectPosition0 = chipTransform.position;

					Effect effect0 = CreateWaveEffect (effectPosition0, effectColor0);
					Effect effect1 = CreateFadeOutEffect (effectPosition0, 1f);
					Effect effect2 = CreateScaleEffect (effectPosition0, effectColor0, 1.25f, 1f, 2f);

					effect0.Play ();
					effect1.Play ();
					effect2.Play ();
				}
				break;
				
			case EChipDestroyType.MATCH:
			case EChipDestroyType.MATCH_NEAR:
				{
					EColor color = _chip.Color;
					Transform chipTransform = _chip.Transform;

					Color effectColor0 = color.ConvertToColor();
					Vector3 effectPosition0 = chipTransform.position;

					Effect effect0 = CreateWaveEffect(effectPosition0, effectColor0);

					effect0.Play();
				}
				break;

			case EChipDestroyType.COMBINE:
				{
					Transform chipTransform = _chip.Transform;
					Vector3 position = chipTransform.position;

					Effect effect = CreateBigBoomEffect(position);
					effect.Play();
				}
				break;
			}
		}

		protected virtual void OnBlastInSlot(Slot _slot, EChipDestroyType _chipDestroyType)
		{
			switch (_chipDestroyType) 
			{
			case EChipDestroyType.SPECIAL_CHIPS:
				{
					if (_slot.BlastInSlot == null) {
						var effectColor0 = Color.white;
						var chipTransform = _slot.Transform;
						var effectPosition0 = chipTransform.position;

						var effect0 = CreateFadeOutEffect (effectPosition0, 1f);
						var effect1 = CreateScaleEffect (effectPosition0, effectColor0, 1.25f, 1f, 2f);

						_slot.BlastInSlot = effect1;

						effect0.Play ();
						effect1.Play ();
					}
				}
				break;
				
			default:
				break;
			}
		}

		protected virtual void OnChipsReplace(Slot _slot, Chip _chip, EChipReplaceType _chipReplaceType)
		{
			switch (_chipReplaceType)
			{
				case EChipReplaceType.COLLECTOR_CHIP:
				case EChipReplaceType.SPRAY_CHIP:
				case EChipReplaceType.LEVEL_WIN:
				{
					EColor color = _chip.Color;
					Transform chipTransform = _chip.Transform;

					Color effectColor0 = color.ConvertToColor();
					Vector3 effectPosition0 = chipTransform.position;

					Effect effect0 = CreateWaveEffect(effectPosition0, effectColor0);

					effect0.Play();
					break;
				}
				case EChipReplaceType.RAINBOW_CHIP:
				case EChipReplaceType.BOOSTER:
				case EChipReplaceType.MAGNET_CHIP:
				default:
					break;
			}
		}

// ANIMATION _______________________________________________________________________________________

		/// <summary>
		/// Метод выполняет анимацию создания фишки (вариант #0).
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot">Слот, на котором должна быть фишка в результате выполнения корутины.</param>
		/// <param name="_chip">Фишка, которая будет создана в результате выполнения корутины.</param>
		private IEnumerator DoAnimationChipCreate0Routine(Slot _slot, Chip _chip)
		{
			// Locking the field for the whole animation keeps the field busy until the animation
			// ends.
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipCreateDuration;
				Transform chipTransform = _chip.Transform;
				Vector3 chipTransformLossyScale = chipTransform.lossyScale;
				Vector3 chipTransformPosition = chipTransform.position;
				// The chip starts one chip-height, in world scale, above its slot and slides down:
				// for a lossy scale of (0.5, 0.5, 1) it starts 0.5 units higher.
				Vector3 movement = Vector3.Scale(Vector3.down, chipTransformLossyScale);
				Vector3 position0 = chipTransformPosition - movement;
				Vector3 position1 = chipTransformPosition;
				
				{
					// The sorting order is raised by 1024 during the animation so that the moving
					// chip draws above its neighbours.
					using (AutoSortingOrderOffset.Create(_chip, 1024))
					{
						YieldInstruction instruction0 = _chip.DoAnimationMove(position0, position1, duration);
						YieldInstruction instruction1 = _chip.DoAnimationColorA(0f, 1f, duration);
						
						yield return instruction0;
						yield return instruction1;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию создания фишки (вариант #1).
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot">Слот, на котором должна быть фишка в результате выполнения корутины.</param>
		/// <param name="_chip">Фишка, которая будет создана в результате выполнения корутины.</param>
		private IEnumerator DoAnimationChipCreate1Routine(Slot _slot, Chip _chip)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipCreateDuration;
				Transform chipTransform = _chip.Transform;
				Vector3 chipTransformLocalScale = chipTransform.localScale;
				// The chip shrinks in from twice its resting local scale.
				Vector3 localScale0 = chipTransformLocalScale * 2f;
				Vector3 localScale1 = chipTransformLocalScale;
				
				{
					using (AutoSortingOrderOffset.Create(_chip, 1024))
					{
						YieldInstruction instruction = _chip.DoAnimationLocalScale(localScale0, localScale1, duration);
						
						yield return instruction;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию удара фишки.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_chip">Фишка.</param>
		private IEnumerator DoAnimationChipImpactRoutine(Chip _chip)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipImpactDuration;
				float squeezeRatio = GameSettingsTEMP.AnimationChipImpactSqueezeRatio;
				float bumbRatio = GameSettingsTEMP.AnimationChipImpactBumbRatio;
				Vector3 movement = Vector3.down;
				Vector3 movementNormalized = movement.normalized;
				Vector3 force0 = movementNormalized * squeezeRatio;
				Vector3 force1 = movementNormalized * bumbRatio;
				
				{
					using (AutoSortingOrderOffset.Create(_chip, 1024))
					{
						YieldInstruction instruction0 = _chip.DoAnimationSqueeze(force0, duration);
						YieldInstruction instruction1 = _chip.DoAnimationBump(force1, duration);
						
						yield return instruction0;
						yield return instruction1;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию перемещения фишки.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot0">Слот, с которого будет перемещена фишка.</param>
		/// <param name="_slot1">Слот, на который будет перемещена фишка.</param>
		/// <param name="_chip">Фишка.</param>
		private IEnumerator DoAnimationChipMoveRoutine(Slot _slot0, Slot _slot1, Chip _chip)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipMoveDuration;
				Transform slot0Transform = _slot0.Transform;
				Vector3 slot0TransformPosition = slot0Transform.position;
				Transform slot1Transform = _slot1.Transform;
				Vector3 slot1TransformPosition = slot1Transform.position;
				Vector3 position0 = slot0TransformPosition;
				Vector3 position1 = slot1TransformPosition;
				
				{
					using (AutoSortingOrderOffset.Create(_chip, 1024))
					{
						YieldInstruction instruction = _chip.DoAnimationMove(position0, position1, duration);
						
						yield return instruction;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию замены фишки.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot0">Слот, на котором должна произойти замена фишки.</param>
		/// <param name="_chip0">Фишка, которая залениться фишкой на старом слоте.</param>
		/// <param name="_chip1">Фишка, которая станет новой на старом слоте.</param>
		private IEnumerator DoAnimationChipReplaceRoutine(Slot _slot0, Chip _chip0, Chip _chip1)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipReplaceDuration;
				Transform chip0Transform = _chip0.Transform;
				Vector3 chip0TransformLocalScale = chip0Transform.localScale;
				Transform chip1Transform = _chip1.Transform;
				Vector3 chip1TransformLocalScale = chip1Transform.localScale;
				Vector3 localScale0 = chip0TransformLocalScale;
				// The old chip shrinks to zero while the new one shrinks from double size down to
				// its normal size.
				Vector3 localScale1 = Vector3.zero;
				Vector3 localScale2 = chip1TransformLocalScale * 2f;
				Vector3 localScale3 = chip1TransformLocalScale;
				
				{
					using (AutoSortingOrderOffset.Create(_chip1, 1024))
					{
						YieldInstruction instruction0 = _chip0.DoAnimationLocalScale(localScale0, localScale1, duration);
						YieldInstruction instruction1 = _chip1.DoAnimationLocalScale(localScale2, localScale3, duration);
						
						yield return instruction0;
						yield return instruction1;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию столкновения фишек.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot0">Слот первой фишки.</param>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_slot1">Слот второй фишки.</param>
		/// <param name="_chip1">Вторая фишка</param>
		private IEnumerator DoAnimationChipsCollideRoutine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipsCollideDuration;
				Transform slot0Transform = _slot0.Transform;
				Transform slot1Transform = _slot1.Transform;
				Vector3 position0 = slot0Transform.position;
				Vector3 position1 = slot1Transform.position;
				
				{
					YieldInstruction instruction0 = _chip0.DoAnimationCollide(position0, position1, duration);
					YieldInstruction instruction1 = _chip1.DoAnimationCollide(position1, position0, duration);
					
					yield return instruction0;
					yield return instruction1;
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию комбинирования фишек.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot0">Слот первой фишки.</param>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_slot1">Слот второй фишки</param>
		/// <param name="_chip1">Вторая фишка</param>
		private IEnumerator DoAnimationChipsCombineRoutine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipsCombineDuration;
				Transform slot0Transform = _slot0.Transform;
				Transform slot1Transform = _slot1.Transform;
				Vector3 position0 = slot0Transform.position;
				Vector3 position1 = slot1Transform.position;
				
				{
					using (AutoSortingOrderOffset.Create(_chip0, 1024))
					{
						YieldInstruction instruction = _chip0.DoAnimationMove(position0, position1, duration);
						
						yield return instruction;
					}
				}
			}
		}
		
		/// <summary>
		/// Метод выполняет анимацию обмена фишек слотами.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_slot0">Слот первой фишки.</param>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_slot1">Слот второй фишки</param>
		/// <param name="_chip1">Вторая фишка</param>
		private IEnumerator DoAnimationChipsSwapRoutine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				float duration = GameSettingsTEMP.AnimationChipsSwapDuration;
				Transform slot0Transform = _slot0.Transform;
				Transform slot1Transform = _slot1.Transform;
				Vector3 position0 = slot0Transform.position;
				Vector3 position1 = slot1Transform.position;
				
				{
					using (AutoSortingOrderOffset.Create(_chip0, 1024))
					{
						// The arc factors 1.25 and 0.75 send the two chips along different curved
						// paths, so they do not overlap halfway through the swap.
						YieldInstruction instruction0 = _chip0.DoAnimationMoveRound(position0, position1, 1.25f, duration);
						YieldInstruction instruction1 = _chip1.DoAnimationMoveRound(position1, position0, 0.75f, duration);
						
						yield return instruction0;
						yield return instruction1;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет анимацию обмена слотами.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoAnimateChipsSwapRoutine(Chip _chip0, Chip _chip1, AnimationChipsSwapDelegate _animationDelegate, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip0 = _chip0;
				Transform chip0Transform = chip0.Transform;
				Chip chip1 = _chip1;
				Transform chip1Transform = chip1.Transform;
				Slot slot0 = chip0.Slot;
				Transform slot0Transform = slot0.Transform;
				Slot slot1 = chip1.Slot;
				Transform slot1Transform = slot1.Transform;

				// Both slots and both chips stay locked across the optional delay and the
				// animation, so no other action can take them in the meantime.
				using (AutoLocker.Create(slot0))
				using (AutoLocker.Create(slot1))
				using (AutoLocker.Create(chip0))
				using (AutoLocker.Create(chip1))
				{
					if (_delay > 0f)
					{
						yield return new WaitForSeconds(_delay);
					}
					
					// Both chips are relinked to their new slots and reparented before the
					// animation starts; the animation delegate then receives the old slot next to
					// each chip, so it moves each chip from its former slot to its new one.
					chip0.Slot = slot1;
					chip0Transform.SetParent(slot1Transform, false);
					chip1.Slot = slot0;
					chip1Transform.SetParent(slot0Transform, false);
					slot1.Chip = chip0;
					slot0.Chip = chip1;
					
					if (_animationDelegate != null)
					{
						yield return _animationDelegate(slot0, chip0, slot1, chip1);
					}
					else
					{
						yield return null;
					}
				}
			}
		}

		public YieldInstruction DoAnimateChipsSwap(Chip _chip0, Chip _chip1, AnimationChipsSwapDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoAnimateChipsSwapRoutine(_chip0, _chip1, _animationDelegate, _delay));
		}

		protected YieldInstruction DoAnimationChipCreate0(Slot _slot, Chip _chip)
		{
			return StartCoroutine(DoAnimationChipCreate0Routine(_slot, _chip));
		}

		protected YieldInstruction DoAnimationChipCreate1(Slot _slot, Chip _chip)
		{
			return StartCoroutine(DoAnimationChipCreate1Routine(_slot, _chip));
		}

		        protected YieldInstruction DoAnimationChipImpact(Chip _chip)
		{
			return StartCoroutine(DoAnimationChipImpactRoutine(_chip));
		}

		protected YieldInstruction DoAnimationChipMove(Slot _slot0, Slot _slot1, Chip _chip)
		{
			return StartCoroutine(DoAnimationChipMoveRoutine(_slot0, _slot1, _chip));
		}

		protected YieldInstruction DoAnimationChipReplace(Slot _slot0, Chip _chip0, Chip _chip1)
		{
			return StartCoroutine(DoAnimationChipReplaceRoutine(_slot0, _chip0, _chip1));
		}

		protected YieldInstruction DoAnimationChipsCollide(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			return StartCoroutine(DoAnimationChipsCollideRoutine(_slot0, _chip0, _slot1, _chip1));
		}

		protected YieldInstruction DoAnimationChipsCombine(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			return StartCoroutine(DoAnimationChipsCombineRoutine(_slot0, _chip0, _slot1, _chip1));
		}

		protected YieldInstruction DoAnimationChipsSwap(Slot _slot0, Chip _chip0, Slot _slot1, Chip _chip1)
		{
			return StartCoroutine(DoAnimationChipsSwapRoutine(_slot0, _chip0, _slot1, _chip1));
		}
		
		/// <summary>
		/// Метод выполняет анимацию создания поля.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока анимация не будет завершена.</returns>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoAnimationFieldCreate(float _delay = 0f)
		{
			Transform transform = Transform;
			Vector3 position0 = transform.position;
			// The field slides in from 10 world units to the left of its resting position.
			Vector3 position1 = position0 - new Vector3(10f, 0f, 0f);
			Vector3 position2 = position0;
			GameSettings gameSettings = GameSettingsTEMP;
			float createDuration = gameSettings.AnimationFieldCreateDuration;
			
			return DoAnimationMoveSmooth(position1, position2, createDuration, _delay);
		}

// ACTIONS _________________________________________________________________________________________

		/// <summary>
		/// Метод выполняет создание фишки в указанном слоте с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_slot">Слот, на котором необходимо создать фишку.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, которую необходимо создать.</param>
		/// <param name="_chipCreateType">Тип создания фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <param name="_isLateUpdateNeeded"></param>
		private IEnumerator DoChipCreateRoutine(Slot _slot, string _chipAssetId, EChipCreateType _chipCreateType, AnimationChipCreateDelegate _animationDelegate, float _delay, bool _isLateUpdateNeeded = true)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			IEventServiceProvider eventService = EventServiceProvider;

			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				// Отсутствуют.
				Slot slot = _slot;
				
				using (AutoLocker.Create(slot))
				{
					// The delay is waited out while the slot is already locked, so the slot is
					// reserved from the moment of the call.
					if (_delay > 0f)
					{
						yield return new WaitForSeconds(_delay);
					}
					
					Entity entity = contentService.Create<Entity>(_chipAssetId);
					Chip chip = entity as Chip;
					// Assumes the asset id names a Chip prefab; otherwise the as cast yields null
					// and this line throws.
					Transform chipTransform = chip.Transform;
					Transform slotTransform = slot.Transform;
					chipTransform.SetParent(slotTransform, false);
					
					using (AutoLocker.Create(chip))
					{
						chip.Slot = slot;
						slot.Chip = chip;
						
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot, chip);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						eventService.OnChipCreate(slot, chip, _chipCreateType);
					}
				}

				// A late update is requested by default only for creation; pass false to skip it.
				MarkForUpdate(_isLateUpdateNeeded);
			}
		}

		/// <summary>
		/// Метод выполняет уничтожение фишки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо уничтожить.</param>
		/// <param name="_chipDestroyType">Тип уничтожения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipDestroyRoutine(Chip _chip, EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate, float _delay)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip = _chip;
				Slot slot = chip.Slot;
				
				using (AutoLocker.Create(slot))
				{
					using (AutoLocker.Create(chip))
					{
						if (_delay > 0f)																							// Если указана задержка, ждем.
						{
							yield return new WaitForSeconds(_delay);
						}

						// The slot and chip are unlinked before the animation runs, so during the
						// animation the slot already reads as empty while the chip is still
						// visible; the chip is destroyed only after the event fires.
						chip.Slot = null;
						slot.Chip = null;
						
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot, chip);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						eventService.OnChipDestroy(slot, chip, _chipDestroyType);
					}
					
					// Destroy runs after the chip lock is released but while the slot is still
					// locked, so nothing can be created on this slot until the old chip is gone.
					contentService.Destroy(chip);
				}
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет взрыв в указанном слоте.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_slot">Слот, в котором происходит взрыв.</param>
		/// <param name="_chipDestroyType">Тип уничтожения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoBlastInSlotRoutine(Slot _slot, EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate, float _delay)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				var slot = _slot;

				using (AutoLocker.Create(slot))
				{
					// The blast effect and event are deferred by one frame; the delegate and delay
					// parameters are not used.
					yield return null;

					eventService.OnBlastInSlot(slot, _chipDestroyType);
				}
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет уничтожение случайной фишки указанного типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipDestroyType">Тип уничтожения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T">Тип уничтожаемой фишки.</typeparam>
		private IEnumerator DoChipDestroyRandomRoutine<T>(EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate, float _delay) where T : Chip
		{
			using (AutoList<T> chipList = AutoList<T>.Create())
			{
				// Only chips that can blast are candidates; if there are none, the routine does
				// nothing and finishes.
				if (FillEntityList(chipList, (x => x.CanBlast)))
				{
					T chip = chipList.GetRandomElement();
					
					yield return DoChipDestroy(chip, _chipDestroyType, _animationDelegate, _delay);
				}
			}
		}

		/// <summary>
		/// Метод выполняет перемещение фишки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо переместить.</param>
		/// <param name="_slot">Слот, на котором необходимо создать фишку.</param>
		/// <param name="_chipMoveType">Тип перемещения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipMoveRoutine(Chip _chip, Slot _slot, EChipMoveType _chipMoveType, AnimationChipMoveDelegate _animationDelegate, float _delay)
		{
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip = _chip;
				Transform chipTransform = chip.Transform;
				Slot slot0 = chip.Slot;
				Slot slot1 = _slot;
				Transform slot1Transform = slot1.Transform;
				
				using (AutoLocker.Create(slot1))
				using (AutoLocker.Create(chip))
				{
					if (_delay > 0f)																								// Если указана задержка, ждем.
					{
						yield return new WaitForSeconds(_delay);
					}
					
					chip.Slot = slot1;
					chipTransform.SetParent(slot1Transform, false);
					// Assumes the chip currently sits on a slot; the source slot is cleared only
					// after the target slot has been locked.
					slot0.Chip = null;
					slot1.Chip = chip;
					
					if (_animationDelegate != null)																					// Если указан делегат, запускаем анимацию.
					{
						yield return _animationDelegate(slot0, slot1, chip);
					}
					else																											// Если нет делегата, выходим со следующего цикла обновления.
					{
						yield return null;
					}
					
					eventService.OnChipMove(slot0, slot1, chip, _chipMoveType);																		// Информируем о перемещении фишки.
				}

				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет замену фишки на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо заменить.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, на которую необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipReplaceRoutine(Chip _chip, string _chipAssetId, EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate, float _delay)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip0 = _chip;
				Transform chip0Transform = chip0.Transform;
				Slot slot0 = chip0.Slot;
				Transform slot0Transform = slot0.Transform;
				
				using (AutoLocker.Create(slot0))
				using (AutoLocker.Create(chip0))
				{
					if (_delay > 0f)																								// Если указана задержка, ждем.
					{
						yield return new WaitForSeconds(_delay);
					}
					
					Entity entity = contentService.Create<Entity>(_chipAssetId);
					Chip chip1 = entity as Chip;
					Transform chip1Transform = chip1.Transform;
					
					using (AutoLocker.Create(chip1))
					{
						// The old chip is unlinked from the slot but stays a child of it until it
						// is destroyed, so its replace animation plays in place.
						chip0.Slot = null;
						chip0Transform.localPosition = Vector3.zero;									
						chip1.Slot = slot0;
						chip1Transform.SetParent(slot0Transform, false);
						chip1Transform.localPosition = Vector3.zero;	
						slot0.Chip = chip1;
						
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot0, chip0, chip1);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						eventService.OnChipReplace(slot0, chip0, chip1, _chipReplaceType);
					}
				}

				// Destroy runs only after the slot and chip locks are released, and after the
				// replace event, so listeners still see the old chip alive.
				contentService.Destroy(chip0);
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет замену фишки на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Фишка, которую необходимо заменить.</param>
		/// <param name="_chip1">Фишка, на которую необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipReplaceRoutine(Chip _chip0, Chip _chip1, EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate, float _delay)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip0 = _chip0;
				Transform chip0Transform = chip0.Transform;
				Chip chip1 = _chip1;
				Transform chip1Transform = chip1.Transform;
				Slot slot0 = chip0.Slot;
				Transform slot0Transform = slot0.Transform;
				
				using (AutoLocker.Create(slot0))
				using (AutoLocker.Create(chip0))
				using (AutoLocker.Create(chip1))
				{
					if (_delay > 0f)																								// Если указана задержка, ждем.
					{
						yield return new WaitForSeconds(_delay);
					}

					chip0.Slot = null;
					chip0Transform.localPosition = Vector3.zero;
					chip1.Slot = slot0;
					chip1Transform.SetParent(slot0Transform, false);
					chip1Transform.localPosition = Vector3.zero;
					slot0.Chip = chip1;
					
					if (_animationDelegate != null)																					// Если указан делегат, запускаем анимацию.
					{
						yield return _animationDelegate(slot0, chip0, chip1);
					}
					else																											// Если нет делегата, выходим со следующего цикла обновления.
					{
						yield return null;
					}
					
					eventService.OnChipReplace(slot0, chip0, chip1, _chipReplaceType);
				}

				contentService.Destroy(chip0);
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет замену случайной фишки указанного типа на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T0">Тип фишки, с которой необходимо произвести замену.</typeparam>
		/// <typeparam name="T1">Тип фишки, которую необходимо создать на месте удаленных фишек.</typeparam>
		private IEnumerator DoChipReplaceRandomRoutine<T0, T1>(EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate, float _delay) where T0 : Chip where T1 : Chip
		{
			using (AutoList<T0> chipList = AutoList<T0>.Create())
			{
				// Only chips that can combine are candidates. The replacement asset is looked up
				// with the same colour as the old chip, and this cast requires the field to be a
				// SquareField.
				if (FillEntityList(chipList, (x => x.CanCombine)))
				{
					T0 chip = chipList.GetRandomElement();
					EColor chipColor = chip.Color;
					string chipAssetId = (this as SquareField).GetChipAssetId(typeof(T1), chipColor);
					
					yield return DoChipReplace(chip, chipAssetId, _chipReplaceType, _animationDelegate, _delay);
				}
			}
		}

		/// <summary>
		/// Метод выполняет столкновение фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsCollideRoutine(Chip _chip0, Chip _chip1, AnimationChipsCollideDelegate _animationDelegate, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Chip chip0 = _chip0;
				Chip chip1 = _chip1;
				Slot slot0 = chip0.Slot;
				Slot slot1 = chip1.Slot;

				using (AutoLocker.Create(slot0))
				using (AutoLocker.Create(slot1))
				using (AutoLocker.Create(chip0))
				using (AutoLocker.Create(chip1))
				{
					if (_delay > 0f)																								// Если указана задержка, ждем.
					{
						yield return new WaitForSeconds(_delay);
					}
					
					IAudioServiceProvider audioService = AudioServiceProvider;
					
					audioService.PlayEffect("Chips/ChipsCollide");													// Проигрываем соответствующий звук.
					
					if (_animationDelegate != null)																					// Если указан делегат, запускаем анимацию.
					{
						yield return _animationDelegate(slot0, chip0, slot1, chip1);
					}
					else																											// Если нет делегата, выходим со следующего цикла обновления.
					{
						yield return null;
					}
					
					IEventServiceProvider eventService = EventServiceProvider;
					
					eventService.OnChipsCollide(slot0, chip0, slot1, chip1);														// Информируем о столкновении фишек.
				}
			}
		}

		/// <summary>
		/// Метод выполняет комбинирование фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_chipsCombineType">Тип комбинирования фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsCombineRoutine(Chip _chip0, Chip _chip1, EChipsCombineType _chipsCombineType, AnimationChipsCombineDelegate _animationDelegate, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Slot slot0 = _chip0.Slot;
				Slot slot1 = _chip1.Slot;

				using (AutoLocker.Create(slot0))
				using (AutoLocker.Create(slot1))
				{
					Chip chip0 = _chip0;
					Chip chip1 = _chip1;
					
					using (AutoLocker.Create(chip0))
					using (AutoLocker.Create(chip1))
					{
						if (_delay > 0f)																							// Если указана задержка, ждем.
						{
							yield return new WaitForSeconds(_delay);
						}
						
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot0, chip0, slot1, chip1);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						IEventServiceProvider eventService = EventServiceProvider;
						
						eventService.OnChipsCombine(slot0, chip0, slot1, chip1, _chipsCombineType);								// Информируем о комбинировании фишек.
						
						// The combine result is applied while both chips are still locked, and
						// before either of them is destroyed.
						yield return DoApplyChipsCombine(_chip0, _chip1);
					}
					
					YieldInstruction doCommand3 = null;
					YieldInstruction doCommand4 = null;
					
					// When exactly one chip is a rainbow chip, the other chip is destroyed with a
					// typed destroy (TYPED_SPECIAL if it can blast), and the rainbow chip is
					// destroyed with COMBINE. If both or neither are rainbow chips, both fall
					// through to COMBINE below.
					if (chip0 is RainbowChip || chip1 is RainbowChip)
					{
						if (!(chip0 is RainbowChip) || !(chip1 is RainbowChip))
						{
							if (!(chip0 is RainbowChip))
							{
								var blastType = (chip0.CanBlast) ? EChipDestroyType.TYPED_SPECIAL : EChipDestroyType.TYPED;
								
								doCommand3 = DoChipDestroy(chip0, blastType);
								doCommand4 = DoChipDestroy(chip1, EChipDestroyType.COMBINE);
							}
							
							if (!(chip1 is RainbowChip))
							{
								var blastType = (chip1.CanBlast) ? EChipDestroyType.TYPED_SPECIAL : EChipDestroyType.TYPED;
								
								doCommand3 = DoChipDestroy(chip0, EChipDestroyType.COMBINE);
								doCommand4 = DoChipDestroy(chip1, blastType);
							}
						}
					}
					
					if (doCommand3 == null)
					{
						doCommand3 = DoChipDestroy(chip0, EChipDestroyType.COMBINE);										// Уничтожаем первую фишку обычным способом.
					}
					
					if (doCommand4 == null)
					{
						doCommand4 = DoChipDestroy(chip1, EChipDestroyType.COMBINE);										// Уничтожаем вторую фишку обычным способом.
					}
					
					if (doCommand3 != null)
					{
						yield return doCommand3;
					}

					if (doCommand4 != null)
					{
						yield return doCommand4;
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет комбинирование случайной фишки указанного типа с другой фишкой с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipsCombineType">Тип комбинирования фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T0">Тип первой фишки.</typeparam>
		/// <typeparam name="T1">Тип второй фишки.</typeparam>
		private IEnumerator DoChipsCombineRandomRoutine<T0, T1>(EChipsCombineType _chipsCombineType, AnimationChipsCombineDelegate _animationDelegate, float _delay) where T0 : Chip where T1 : Chip
		{
			using (AutoList<T0> chipList0 = AutoList<T0>.Create())
			{
				using (AutoList<T1> chipList1 = AutoList<T1>.Create())
				{
					if (FillEntityList(chipList0, (x => x.CanCombine)))
					{
						// Nothing happens unless both types have at least one chip that can
						// combine; both chips may be the same object if T0 and T1 overlap.
						if (FillEntityList(chipList1, (x => x.CanCombine)))
						{
							T0 chip0 = chipList0.GetRandomElement();
							T1 chip1 = chipList1.GetRandomElement();
							
							yield return DoChipsCombine(chip0, chip1, _chipsCombineType, _animationDelegate, _delay);
						}
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет уничтожение множества фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipDestroyType">Тип уничтожения фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsDestroyRoutine(EChipDestroyType _chipDestroyType, Predicate<Chip> _predicate, AnimationChipDestroyDelegate _animationDelegate, float _delay)
		{
			using (AutoList<Chip> chipList = AutoList<Chip>.Create())
			{
				if (FillEntityList(chipList, _predicate))
				{
					using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
					{
						int chipListCount = chipList.Count;
						float iterationDelay = ChipsDestroyIterationDelay;

						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							// Destroys are staggered by the iteration delay per index: with a
							// delay of 0 and 0.05 per step, the fourth chip (i = 3) starts at 0.15
							// s.
							float delay = _delay + (iterationDelay * i);
							YieldInstruction instruction = DoChipDestroy(chip, _chipDestroyType, _animationDelegate, delay);
							
							instructionList.Add(instruction);
						}
						
						int instructionListCount = instructionList.Count;
						
						if (instructionListCount > 0)
						{
							yield return this.DoWait(instructionList);
						}
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет замену множества фишек на фишки других типов с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipAssetIdList">Список идентификаторов ассетов фишек, на которые необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsReplaceRoutine(List<string> _chipAssetIdList, EChipReplaceType _chipReplaceType, Predicate<Chip> _predicate, AnimationChipReplaceDelegate _animationDelegate, float _delay)
		{
			using (AutoList<Chip> chipList = AutoList<Chip>.Create())
			{
				if (FillEntityList(chipList, _predicate))
				{
					using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
					{
						int chipListCount = chipList.Count;
						float iterationDelay = ChipsReplaceIterationDelay;

						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							// Same stagger as in destroy: the chip at index i waits _delay + 0.05
							// * i seconds.
							float delay = _delay + (iterationDelay * i);
							// Each chip draws its own asset id at random, so a group of replaced
							// chips can get different types.
							string chipAssetId = _chipAssetIdList.GetRandomElement();
							YieldInstruction instruction = DoChipReplace(chip, chipAssetId, _chipReplaceType, _animationDelegate, delay);
							
							instructionList.Add(instruction);
						}
						
						int instructionListCount = instructionList.Count;
						
						if (instructionListCount > 0)
						{
							yield return this.DoWait(instructionList);
						}
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет замену множества фишек на фишки других типов с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipAssetId">Идентификатор ассета фишек, на которые необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsReplaceRoutine(string _chipAssetId, EChipReplaceType _chipReplaceType, Predicate<Chip> _predicate, AnimationChipReplaceDelegate _animationDelegate, float _delay)
		{
			using (AutoList<Chip> chipList = AutoList<Chip>.Create())
			{
				if (FillEntityList(chipList, _predicate))
				{
					using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
					{
						int chipListCount = chipList.Count;
						float iterationDelay = ChipsReplaceIterationDelay;

						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							float delay = _delay + (iterationDelay * i);
							YieldInstruction instruction = DoChipReplace(chip, _chipAssetId, _chipReplaceType, _animationDelegate, delay);
							
							instructionList.Add(instruction);
						}
						
						int instructionListCount = instructionList.Count;
						
						if (instructionListCount > 0)
						{
							yield return this.DoWait(instructionList);
						}
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет обмен двух фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoChipsSwapRoutine(Chip _chip0, Chip _chip1, AnimationChipsSwapDelegate _animationDelegate, float _delay)
		{
			IEventServiceProvider eventService = EventServiceProvider;
			
			using (AutoLocker.Create(this))
			{
				Slot slot0 = _chip0.Slot;
				Slot slot1 = _chip1.Slot;
				
				// Slots are read before the swap, because DoAnimateChipsSwap relinks the chips,
				// and the event must report the slots the chips started on.
				yield return DoAnimateChipsSwap(_chip0, _chip1, _animationDelegate, _delay);
				
				eventService.OnChipsSwap(slot0, _chip0, slot1, _chip1);
				
				// A swap is the only action here that always requests a late update as well,
				// because the player's move has to be processed after the board settles.
				MarkForUpdate(true);
			}
		}

		/// <summary>
		/// Метод выполняет сопоставление фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipList">Фишки для сопоставления.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoMatchRoutine(List<Chip> _chipList, float _delay)
		{
			int chipListCount = _chipList.Count;

			if (chipListCount > 0)
			{
				using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
				{
					for (int i = 0; i < chipListCount; ++i)
					{
						Chip chip = _chipList[i];
						// All matched chips are destroyed at once, with the same delay and no
						// stagger, unlike DoChipsDestroy.
						YieldInstruction instruction = DoChipDestroy(chip, EChipDestroyType.MATCH, null, _delay);

						instructionList.Add (instruction);
					}

					int instructionListCount = instructionList.Count;

					if (instructionListCount > 0)
					{
						yield return this.DoWait(instructionList);
					}
				}
			}
		}

		/// <summary>
		/// Метод выполняет создание подложки в указанном слоте с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_slot">Слот, на котором необходимо создать подложку.</param>
		/// <param name="_substrateAssetId">Идентификатор ассета подложки, которую необходимо создать.</param>
		/// <param name="_substrateCreateType">Тип создания подложки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoSubstrateCreateRoutine(Slot _slot, string _substrateAssetId, ESubstrateCreateType _substrateCreateType, AnimationSubstrateCreateDelegate _animationDelegate, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				// Отсутствуют.
				Slot slot = _slot;
				
				using (AutoLocker.Create(slot))
				{
					if (_delay > 0f)
					{
						yield return new WaitForSeconds(_delay);
					}
					
					IContentServiceProvider contentService = ContentServiceProvider;
					Entity entity = contentService.Create<Entity>(_substrateAssetId);
					Substrate substrate = entity as Substrate;
					Transform substrateTransform = substrate.Transform;
					Transform slotTransform = slot.Transform;

					substrateTransform.SetParent(slotTransform, false);
					
					using (AutoLocker.Create(substrate))
					{
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot, substrate);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						// The substrate is linked to the slot only after the creation animation,
						// so the slot does not report a substrate while it is still appearing.
						slot.Substrate = substrate;
						substrate.Slot = slot;
						
						IEventServiceProvider eventService = EventServiceProvider;
						eventService.OnSubstrateCreate(slot, substrate, _substrateCreateType);
					}
				}
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет уничтожение подложки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_substrate">Подложка, которую необходимо уничтожить.</param>
		/// <param name="_substrateDestroyType">Тип уничтожения подложки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoSubstrateDestroyRoutine(Substrate _substrate, ESubstrateDestroyType _substrateDestroyType, AnimationSubstrateDestroyDelegate _animationDelegate, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				// Данные для анимации.
				Substrate substrate = _substrate;
				Slot slot = substrate.Slot;
				
				using (AutoLocker.Create(slot))
				{
					using (AutoLocker.Create(substrate))
					{
						if (_delay > 0f)																							// Если указана задержка, ждем.
						{
							yield return new WaitForSeconds(_delay);
						}
						
						if (_animationDelegate != null)																				// Если указан делегат, запускаем анимацию.
						{
							yield return _animationDelegate(slot, substrate);
						}
						else																										// Если нет делегата, выходим со следующего цикла обновления.
						{
							yield return null;
						}
						
						// A substrate is unlinked only after its destroy animation, which is the
						// reverse of chip destruction, where unlinking happens first.
						slot.Substrate = null;
						substrate.Slot = null;
						
						IEventServiceProvider eventService = EventServiceProvider;
						eventService.OnSubstrateDestroy(slot, substrate, _substrateDestroyType);
					}
					
					IContentServiceProvider contentService = ContentServiceProvider;
					contentService.Destroy(substrate);
				}
				
				MarkForUpdate(false);
			}
		}

		/// <summary>
		/// Метод выполняет трансформирование фишек в фишку указанного тип с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipList">Фишки для трансформирования.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, в который необходимо трансформировать.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		private IEnumerator DoTransformRoutine(List<Chip> _chipList, string _chipAssetId, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				List<Chip> chipList = _chipList;
				int chipListCount = chipList.Count;
				
				if (chipListCount > 0)
				{
					Chip chipTarget = null;
					
					{
						// The target is the chip with the highest MoveIndex; on a tie the earlier
						// chip in the list wins, because the comparison is strict.
						int chipMoveIndexMax = int.MinValue;
						
						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							int chipMoveIndex = chip.MoveIndex;
							
							if (chipMoveIndex > chipMoveIndexMax)
							{
								chipMoveIndexMax = chipMoveIndex;
								chipTarget = chip;
							}
						}
					}
					
					// This assumes a non-empty list, which the count check above guarantees, so
					// chipTarget is never null here.
					Slot slotTarget = chipTarget.Slot;
					Transform slotTargetTransform = slotTarget.Transform;
					Vector3 slotTargetPosition = slotTargetTransform.position;
					
					using (AutoList<YieldInstruction> instructionList = AutoList<YieldInstruction>.Create())
					{
						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							Transform chipTransform = chip.Transform;
							Vector3 chipPosition = chipTransform.position;
							float duration = GameSettingsTEMP.AnimationChipMoveDuration;
							YieldInstruction instruction = chip.DoAnimationMoveSmooth(chipPosition, slotTargetPosition, duration);
							
							instructionList.Add(instruction);
						}
						
						{
							int instructionListCount = instructionList.Count;
							
							if (instructionListCount > 0)
							{
								yield return this.DoWait(instructionList);
							}
						}
						
						// The list is reused: first all chips fly to the target, then all are
						// destroyed, and the new chip is created only after every destroy has
						// finished.
						instructionList.Clear();
						
						for (int i = 0; i < chipListCount; ++i)
						{
							Chip chip = chipList[i];
							YieldInstruction instruction = DoChipDestroy(chip, EChipDestroyType.TRANSFORM);
							
							instructionList.Add(instruction);
						}
						
						{
							int instructionListCount = instructionList.Count;
							
							if (instructionListCount > 0)
							{
								yield return this.DoWait(instructionList);
							}
						}
					}
					
					// The new chip appears on the target chip's former slot, which is empty by now
					// because all the destroys have completed.
					yield return DoChipCreate(slotTarget, _chipAssetId, EChipCreateType.TRANSFORMATION, DoAnimationChipCreate1, 0f);
				}
			}
		}

		/// Для реализации методов данного раздела с использованием анимации, используйте конструкцию "return DoWait(YieldInstruction...)". 
		/// В случае с Coroutine технологией параллельное выполнение Coroutine невозможно, поэтому эта конструкция необходима.
		/// Так же это справедливо и для случая с использованием собственной реализации yield-технологии.

		/// <summary>
		/// Метод выполняет создание фишки в указанном слоте с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_slot">Слот, на котором необходимо создать фишку.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, которую необходимо создать.</param>
		/// <param name="_chipCreateType">Тип создания фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <param name="_isLateUpdateNeeded"></param>
		public YieldInstruction DoChipCreate(Slot _slot, string _chipAssetId, EChipCreateType _chipCreateType, AnimationChipCreateDelegate _animationDelegate = null, float _delay = 0f, bool _isLateUpdateNeeded = true)
		{
			return StartCoroutine(DoChipCreateRoutine(_slot, _chipAssetId, _chipCreateType, _animationDelegate, _delay, _isLateUpdateNeeded));
		}

		/// <summary>
		/// Метод выполняет уничтожение фишки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо уничтожить.</param>
		/// <param name="_chipDestroyType">Тип уничтожения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipDestroy(Chip _chip, EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipDestroyRoutine(_chip, _chipDestroyType, _animationDelegate, _delay));
		}

		public YieldInstruction DoBlastInSlot(Slot _slot, EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoBlastInSlotRoutine(_slot, _chipDestroyType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет уничтожение случайной фишки указанного типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipDestroyType">Тип уничтожения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T">Тип уничтожаемой фишки.</typeparam>
		public YieldInstruction DoChipDestroyRandom<T>(EChipDestroyType _chipDestroyType, AnimationChipDestroyDelegate _animationDelegate = null, float _delay = 0f) where T : Chip
		{
			return StartCoroutine(DoChipDestroyRandomRoutine<T>(_chipDestroyType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет перемещение фишки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо переместить.</param>
		/// <param name="_slot">Слот, на котором необходимо создать фишку.</param>
		/// <param name="_chipMoveType">Тип перемещения фишки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipMove(Chip _chip, Slot _slot, EChipMoveType _chipMoveType, AnimationChipMoveDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipMoveRoutine(_chip, _slot, _chipMoveType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет замену фишки на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip">Фишка, которую необходимо заменить.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, на которую необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipReplace(Chip _chip, string _chipAssetId, EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipReplaceRoutine(_chip, _chipAssetId, _chipReplaceType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет замену фишки на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Фишка, которую необходимо заменить.</param>
		/// <param name="_chip1">Фишка, на которую необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipReplace(Chip _chip0, Chip _chip1, EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipReplaceRoutine(_chip0, _chip1, _chipReplaceType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет замену случайной фишки указанного типа на фишку другого типа с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T0">Тип фишки, с которой необходимо произвести замену.</typeparam>
		/// <typeparam name="T1">Тип фишки, которую необходимо создать на месте удаленных фишек.</typeparam>
		public YieldInstruction DoChipReplaceRandom<T0, T1>(EChipReplaceType _chipReplaceType, AnimationChipReplaceDelegate _animationDelegate = null, float _delay = 0f) where T0 : Chip where T1 : Chip
		{
			return StartCoroutine(DoChipReplaceRandomRoutine<T0, T1>(_chipReplaceType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет столкновение фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsCollide(Chip _chip0, Chip _chip1, AnimationChipsCollideDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsCollideRoutine(_chip0, _chip1, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет комбинирование фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_chipsCombineType">Тип комбинирования фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsCombine(Chip _chip0, Chip _chip1, EChipsCombineType _chipsCombineType, AnimationChipsCombineDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsCombineRoutine(_chip0, _chip1, _chipsCombineType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет комбинирование случайной фишки указанного типа с другой фишкой с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipsCombineType">Тип комбинирования фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		/// <typeparam name="T0">Тип первой фишки.</typeparam>
		/// <typeparam name="T1">Тип второй фишки.</typeparam>
		public YieldInstruction DoChipsCombineRandom<T0, T1>(EChipsCombineType _chipsCombineType, AnimationChipsCombineDelegate _animationDelegate = null, float _delay = 0f) where T0 : Chip where T1 : Chip
		{
			return StartCoroutine(DoChipsCombineRandomRoutine<T0, T1>(_chipsCombineType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет уничтожение множества фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipDestroyType">Тип уничтожения фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsDestroy(EChipDestroyType _chipDestroyType, Predicate<Chip> _predicate = null, AnimationChipDestroyDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsDestroyRoutine(_chipDestroyType, _predicate, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет замену множества фишек на фишки других типов с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipAssetIdList">Список идентификаторов ассетов фишек, на которые необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsReplace(List<string> _chipAssetIdList, EChipReplaceType _chipReplaceType, Predicate<Chip> _predicate = null, AnimationChipReplaceDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsReplaceRoutine(_chipAssetIdList, _chipReplaceType, _predicate, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет замену множества фишек на фишки других типов с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipAssetId">Идентификатор ассета фишек, на которые необходимо заменить.</param>
		/// <param name="_chipReplaceType">Тип замены фишек.</param>
		/// <param name="_predicate">Предикат, используемый для выборки необходимых фишек.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsReplace(string _chipAssetId, EChipReplaceType _chipReplaceType, Predicate<Chip> _predicate = null, AnimationChipReplaceDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsReplaceRoutine(_chipAssetId, _chipReplaceType, _predicate, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет обмен двух фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chip0">Первая фишка.</param>
		/// <param name="_chip1">Вторая фишка.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoChipsSwap(Chip _chip0, Chip _chip1, AnimationChipsSwapDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoChipsSwapRoutine(_chip0, _chip1, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет сопоставление фишек с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipList">Фишки для сопоставления.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoMatch(List<Chip> _chipList, float _delay = 0f)
		{
			return StartCoroutine(DoMatchRoutine(_chipList, _delay));
		}

		/// <summary>
		/// Метод выполняет создание подложки в указанном слоте с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_slot">Слот, на котором необходимо создать подложку.</param>
		/// <param name="_substrateAssetId">Идентификатор ассета подложки, которую необходимо создать.</param>
		/// <param name="_substrateCreateType">Тип создания подложки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoSubstrateCreate(Slot _slot, string _substrateAssetId, ESubstrateCreateType _substrateCreateType = ESubstrateCreateType.NULL, AnimationSubstrateCreateDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoSubstrateCreateRoutine(_slot, _substrateAssetId, _substrateCreateType, _animationDelegate, _delay));
		}
		
		/// <summary>
		/// Метод выполняет уничтожение подложки с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_substrate">Подложка, которую необходимо уничтожить.</param>
		/// <param name="_substrateDestroyType">Тип уничтожения подложки.</param>
		/// <param name="_animationDelegate">Делегат анимации.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoSubstrateDestroy(Substrate _substrate, ESubstrateDestroyType _substrateDestroyType, AnimationSubstrateDestroyDelegate _animationDelegate = null, float _delay = 0f)
		{
			return StartCoroutine(DoSubstrateDestroyRoutine(_substrate, _substrateDestroyType, _animationDelegate, _delay));
		}

		/// <summary>
		/// Метод выполняет трансформирование фишек в фишку указанного тип с анимацией.
		/// </summary>
		/// <returns>Instruction, приостанавливающий выполнение корутины до тех пор, пока действие не будет выполнено.</returns>
		/// <param name="_chipList">Фишки для трансформирования.</param>
		/// <param name="_chipAssetId">Идентификатор ассета фишки, в который необходимо трансформировать.</param>
		/// <param name="_delay">Задержка перед запуском анимации.</param>
		public YieldInstruction DoTransform(List<Chip> _chipList, string _chipAssetId, float _delay = 0f)
		{
			return StartCoroutine(DoTransformRoutine(_chipList, _chipAssetId, _delay));
		}

// CREATE, DESTROY, ETC... _________________________________________________________________________

		public Effect CreateBigBoomEffect(Vector3 _position)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/BigBoomEffect");
			AnimatorEffect effect = entity as AnimatorEffect;
			Transform effectTransform = effect.Transform;
			Transform fieldTransform = Transform;
			
			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;
			
			return effect;
		}

		public Effect CreateBoomEffect(Vector3 _position)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/BoomEffect");
			AnimatorEffect effect = entity as AnimatorEffect;
			Transform effectTransform = effect.Transform;
			Transform fieldTransform = Transform;
			
			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;
			
			return effect;
		}

		public TextAnimatorEffect CreateNoMovesLeftEffect()
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/NoMovesLeftEffect");
			TextAnimatorEffect effect = entity as TextAnimatorEffect;
			Transform effectTransform = effect.transform;
			Transform fieldTransform = Transform;
			Vector3 fieldPosition = fieldTransform.position;
			// The world position is halved, which places the effect halfway between the world
			// origin and the field.
			Vector3 effectPosition = fieldPosition * 0.5f;
			
			// The world position is kept on reparenting here, because the effect is positioned in
			// world space right after.
			effectTransform.SetParent(fieldTransform, true);
			effectTransform.position = effectPosition;
			
			return effect;
		}

		public TextAnimatorEffect CreateComboEffect(string _textValue)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/RisingTextEffect");
			TextAnimatorEffect effect = entity as TextAnimatorEffect;
			Transform effectTransform = effect.transform;
			Transform fieldTransform = Transform;
			Vector3 fieldPosition = fieldTransform.position;
			Vector3 effectPosition = fieldPosition * 0.5f;

			effect.TextValue = _textValue;

			effectTransform.SetParent(fieldTransform, true);
			effectTransform.position = effectPosition;

			return effect;
		}

		public ImageAnimatorEffect CreateComboEffect(Sprite _sprite)
		{
			var contentService = ContentServiceProvider;

			// Any existing image effects under the field are destroyed first, so only one is shown
			// at a time.
			var effectsToDestroy = GetComponentsInChildren<ImageAnimatorEffect>();
			for (int i = 0, length = effectsToDestroy.Length; i < length; i++)
			{
				var effectToDestroy = effectsToDestroy[i];
				contentService.Destroy(effectToDestroy, true);
			}

			var entity = contentService.Create<Entity>("Prefabs/Effects/GameplayTextFactor");
			var effect = entity as ImageAnimatorEffect;
			var effectTransform = effect.transform;
			var fieldTransform = Transform;
			var fieldPosition = fieldTransform.position;
			var effectPosition = fieldPosition * 0.5f;

			effect.Sprite = _sprite;

			effectTransform.SetParent(fieldTransform, true);
			effectTransform.position = effectPosition;

			return effect;
		}

		public Effect CreateSmokeEffect(Vector3 _position)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/SmokeEffect");
			AnimatorEffect effect = entity as AnimatorEffect;
			Transform effectTransform = effect.transform;
			Transform fieldTransform = Transform;
			
			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;
			
			return effect;
		}

		public Effect CreateWaveEffect(Vector3 _position, Color _color)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/WaveEffect");
			WaveEffect effect = entity as WaveEffect;
			Color beginColor = _color;
			// The wave fades to fully transparent in the same colour while growing to 1.5 times
			// its size over 0.4 s.
			Color endColor = new Color(_color.r, _color.g, _color.b, 0f);
			Vector3 beginScale = Vector3.one;
			Vector3 endScale = beginScale * 1.5f;
			float duration = 0.4f;
			
			effect.BeginColor = beginColor;
			effect.EndColor = endColor;
			effect.BeginScale = beginScale;
			effect.EndScale = endScale;
			effect.Duration = duration;
			
			Transform effectTransform = effect.Transform;
			Transform fieldTransform = Transform;
			
			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;
			
			return effect;
		}

		public Effect CreateScaleEffect(Vector3 _position, Color color, float middleScale, float endScale, float scaleDuration)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/ScaleEffect");
			ScaleEffect effect = entity as ScaleEffect;
			Vector3 beginScale = Vector3.one;
			Vector3 midlScale = new Vector3(middleScale, middleScale, middleScale);
			Vector3 finScale= new Vector3(endScale, endScale, endScale);
			float duration = scaleDuration;

			effect.BeginScale = beginScale;
			effect.MiddleScale = midlScale;
			effect.EndScale = finScale;
			effect.Duration = duration;
			effect.Color = color;

			Transform effectTransform = effect.Transform;
			Transform fieldTransform = Transform;

			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;

			return effect;
		}

		public Effect CreateFadeOutEffect(Vector3 _position, float scaleDuration)
		{
			IContentServiceProvider contentService = ContentServiceProvider;
			Entity entity = contentService.Create<Entity>("Prefabs/Effects/FadeOutEffect");
			FadeOutEffect effect = entity as FadeOutEffect;
			Color beginColor = Color.white;
			Color endColor = new Color(beginColor.r, beginColor.g, beginColor.b, 0f);

			float duration = scaleDuration;

			effect.EndColor = endColor;
			effect.BeginColor = beginColor;
			effect.Duration = duration;

			Transform effectTransform = effect.Transform;
			Transform fieldTransform = Transform;

			effectTransform.SetParent(fieldTransform, false);
			effectTransform.position = _position;

			return effect;
		}

// ABSTRACT AND VIRTUAL METHODS ____________________________________________________________________

		public abstract bool IsNear (Slot _slot0, Slot _slot1);

		/// <summary>
		/// Метод, позволяющий добавить к эффекту поля, вызванному бустером, дополнительный эффект, в виде крестика.
		/// </summary>
		/// <param name="_chip">Фишка, из которой применяется бустер.</param>
		public abstract void ApplyCrossBlastBooster(Chip _chip);

		/// <summary>
		/// Метод, позволяющий задать радиус действия бустера, вызванного пользователем игры.
		/// </summary>
		/// <param name="_chip">Фишка, из которой применяется бустер.</param>
		/// <param name="_radius">Радиус действия бустера.</param>
		public abstract void ApplyUltraBlastBooster(Chip _chip, int _radius);

		public abstract void ApplyChangeChipOnMagnet(Chip _chip);

		/// <summary>
		/// Called from the combine routine while both chips are still locked and linked to their
		/// slots.
		/// </summary>
		protected abstract YieldInstruction DoApplyChipsCombine(Chip _chip0, Chip _chip1);
	}
}
