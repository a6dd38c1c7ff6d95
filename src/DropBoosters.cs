/*
 * Gives the player a free booster by chance each time CheckBonusBooster is called with a
 * GameObject, and flies an effect from that object to the booster's button. One second after
 * Start, SetChance fixes the chance settings and the visitor count. CalculateFloor then turns them
 * into three cumulative thresholds, floor1 to floor3, which CheckBonusBooster reads. A random roll
 * is tested against those thresholds in slot order, so the first active button whose threshold is
 * not below the roll wins. GiveBooster adds one use to that button and to the profile when the
 * effect completes, then raises a booster-dropped event, and SendAnalytics reports which slot
 * dropped.
 */
using Game;
using Game.Chips;
using Game.Data;
using Game.Effects;
using Game.Events;
using Framework.Events;
using Game.Fields;
using Game.Panels;
using Game.Services;
using Game.Types;
using UnityEngine;
using System.Collections;
using Game.NEW.Data;
using Game.Editions;
using Game.Settings;
using System;

/// <summary>
/// После убийства враждебного посетителя добавляется вероятность на дроп одного из бустеров. Выпадение бонуса. 
/// </summary>
public class DropBoosters : AComponent {

	#region Fields
	#region Properties
	[SerializeField]
	private Game.Boosters.BoosterButton booster1;

	[SerializeField]
	private Game.Boosters.BoosterButton booster2;

	[SerializeField]
	private Game.Boosters.BoosterButton booster3;

	[SerializeField]
	private DropChanceBoosters m_chanceSettings;

	[SerializeField]
	private CustomersGameplayPanel gamePanel;

	[SerializeField]
	private GlobalSettings m_globalSettings;
	#endregion

	/// <summary>
	/// Visitor count used as the divisor in CalculateFloor; a value below 1 means it is not known
	/// yet (see Customers).
	/// </summary>
	private int _customers;
	/// <summary>
	/// Cumulative thresholds compared against the roll: floor2 includes booster 1's chance and
	/// floor3 includes both earlier chances, so floor1 &lt;= floor2 &lt;= floor3 while the chances
	/// are non-negative.
	/// </summary>
	private float floor1;
	private float floor2;
	private float floor3;
	#endregion

	#region Properties
	public DropChanceBoosters ChanceSettings {
		get { return m_chanceSettings; }
		set { m_chanceSettings = value; }
	}

	/// <summary>
	/// Falls back to the panel counter's maximum while _customers is below 1, so CalculateFloor has
	/// a divisor even before SetChance runs; if that maximum is also below 1, the panel is read
	/// again on every access.
	/// </summary>
	private int Customers {
		get {
			if(_customers<1) {
				_customers = gamePanel.CustomersGameplay.CustomersCounter.MaxValue;
			}
			return _customers; }
	}
	#endregion

	#region Methods
	private void Start() {
		StartCoroutine(SetChanceRoutine());
	}

	/// <summary>
	/// SetChance runs one second after Start; until then every floor is 0, so no positive roll can
	/// select a booster.
	/// </summary>
	private IEnumerator SetChanceRoutine() {
		yield return new WaitForSeconds(1.0f);
		SetChance();
	}

	private void SetChance() { 
		DropChanceBoosters dropChanceBoosters = m_chanceSettings;

		// When drops are off or the edition has no data, a new all-zero settings instance replaces
		// the assigned one, so every floor becomes 0; _customers is left to the Customers
		// fallback.
		if (!Edition.HasData || !Edition.Data.IsBoosterCanDrop) {
			Debug.Log("Выпадение отключено. Обнуляем вероятности");
			dropChanceBoosters = ScriptableObject.CreateInstance<DropChanceBoosters>();
			dropChanceBoosters.SetDropChanceBoosters(0, 0, 0, 3);
			m_chanceSettings = dropChanceBoosters;

			CalculateFloor();
			return;
		}

		// Missing settings are replaced by a created instance with built-in defaults, which is
		// stored in m_chanceSettings so CalculateFloor reads it.
		if (dropChanceBoosters == null) {
			Debug.Log("Не заданы настройки шансов выпадения. Установлены стандартные");
			dropChanceBoosters = ScriptableObject.CreateInstance<DropChanceBoosters>();
			dropChanceBoosters.SetDropChanceBoosters(5, 10, 15, 3);
			m_chanceSettings = dropChanceBoosters;
		}

		int customers = gamePanel.CustomersGameplay.CustomersCounter.MaxValue;
		// A non-positive maximum would leave CalculateFloor dividing by zero or by a negative
		// count, so 3 is used instead.
		if (customers <= 0) {
			Debug.Log("Получено нулевое количество посетителей. Установлено стандартное значение");
			customers = 3;
		}
		_customers = customers;

		CalculateFloor();
	}
	
	/// <summary>
	/// Needs m_chanceSettings to be set, which SetChance ensures. Each threshold is a running sum
	/// of chances divided by Customers and multiplied by NumberOfNormalCustomer; e.g. chances 6 and
	/// 9, Customers 3 and NumberOfNormalCustomer 1 give floor1 = 2 and floor2 = 5.
	/// </summary>
	public void CalculateFloor() {
		DropChanceBoosters dropChanceBoosters = m_chanceSettings;

		floor1 = dropChanceBoosters.ChanceBooster1 / Customers * dropChanceBoosters.NumberOfNormalCustomer;
		floor2 = (dropChanceBoosters.ChanceBooster1 + dropChanceBoosters.ChanceBooster2) / Customers * dropChanceBoosters.NumberOfNormalCustomer;
		floor3 = (dropChanceBoosters.ChanceBooster1 + dropChanceBoosters.ChanceBooster2 + dropChanceBoosters.ChanceBooster3) / Customers * dropChanceBoosters.NumberOfNormalCustomer;
	}

	public void CheckBonusBooster(GameObject obj) {
		if (!Edition.HasData) {
			return;
		}

		if (floor1 + floor2 + floor3 > 100) {
			Debug.Log("Суммарная вероятность больше 100%, оно вам надо?");
		}
		int rnd = Framework.Utility.GetRandomInt32(99);

		// A roll of 0 never gives a booster.
		if (rnd == 0) {
			return;
		}
		// At most one booster is given per call. Because the floors are cumulative, a roll inside
		// an inactive slot's range falls through to the next active slot; e.g. with floors 2, 5
		// and 9 and booster 1 inactive, a roll of 2 gives booster 2.
		if (booster1.gameObject.activeSelf && rnd <= floor1) {
			StartCoroutine(GiveBooster(booster1, obj));
			SendAnalytics(1);
		}

		else if (booster2.gameObject.activeSelf && rnd <= floor2) {
			StartCoroutine(GiveBooster(booster2, obj));
			SendAnalytics(2);
		}

		else if (booster3.gameObject.activeSelf && rnd <= floor3) {
			StartCoroutine(GiveBooster(booster3, obj));
			SendAnalytics(3);
		}

	}

	/// <summary>
	/// The reward is applied only when the effect calls onFinish: the button's Count0 and the
	/// profile's stored uses each rise by one, the profile change tagged RECEIVE. The loop polls
	/// every frame until then, so OnBoosterDroped fires after the reward is applied.
	/// </summary>
	private IEnumerator GiveBooster(Game.Boosters.BoosterButton booster, GameObject obj) {
		bool running = true;
		Action onFinish = () => {

			booster.Count0++;

			string boosterId = booster.BoosterId;

			IProfileServiceProvider profileServiceProvider = booster.ProfileServiceProvider;
			int remainingUses = profileServiceProvider.GetRemainingBoosterUses(boosterId);
			remainingUses++;
			profileServiceProvider.SetRemainingBoosterUses(boosterId, remainingUses, EBoosterRemainingUsesChangeType.RECEIVE);

			running = false;
			return;
		};

		Vector3 startPosition = obj.transform.position;
		Vector3 startScale = obj.transform.localScale;

		Transform targetTransform = booster.gameObject.transform;
		Sprite boostSprite = booster.SelectedSprite;
		Color color = Color.white;
		float duration = 1f;
		PlayCustomerOrderEffect(startPosition, startScale, targetTransform, boostSprite, color, duration, 0, onFinish);

		while (running) {
			yield return null;
		}

		IEventServiceProvider eventProvider = EventServiceProvider;
		eventProvider.OnBoosterDroped();

	}

	/// <summary>
	/// Spawns the effect prefab at the source's world position and scale, parents it to the target
	/// button with the button's position as end point, and hands the caller's callback to
	/// OnComplete.
	/// </summary>
	private void PlayCustomerOrderEffect(Vector3 _startPosition, Vector3 _startScale, Transform _transform, Sprite _sprite, Color _color, float _duration, float _delay, Action _onFinish) {

		Game.Services.IContentServiceProvider contentServiceProvider = Framework.Types.Singleton<Game.Services.ServiceLocator>.Instance.ContentServiceProvider;
		Entity entity = contentServiceProvider.Create<Entity>("Prefabs/Effects/CustomerOrderEffect", true);
		CustomerOrderEffect customerOrderEffect = entity as CustomerOrderEffect;

		Transform effectTransform = customerOrderEffect.transform;

		effectTransform.position = _startPosition;
		effectTransform.localScale = _startScale;

		customerOrderEffect.Sprite = _sprite;
		customerOrderEffect.Color = _color;

		// SetParent keeps world position by default, so the start position set above survives
		// reparenting.
		effectTransform.SetParent(_transform);

		Vector3 endPosition = _transform.position;
		customerOrderEffect.EndPosition = endPosition;

		Vector3 lossyScale = _transform.lossyScale;
		// Reciprocal of the target's world scale; e.g. a lossy scale of 2 gives 0.5, which as a
		// local scale under that parent yields world scale 1 when there is no rotation or skew.
		Vector3 endScale = new Vector3(1.0f / lossyScale.x, 1.0f / lossyScale.y, 1.0f / lossyScale.z);
		customerOrderEffect.EndScale = endScale;

		customerOrderEffect.Duration = _duration;
		customerOrderEffect.Delay = _delay;

		customerOrderEffect.OnComplete = _onFinish;

		customerOrderEffect.Play();

	}

	private void SendAnalytics(int numBooster) {
		// Analytics are sent only while a Level exists in the scene; slot numbers other than 2 or
		// 3 are reported as booster 1.
		Game.Levels.Level currentLevel = FindObjectOfType<Game.Levels.Level>();
		if (currentLevel != null) {
			string eventName;
			switch (numBooster) {
				case 1:
					eventName = "Buster1Gained";
					break;
				case 2:
					eventName = "Buster2Gained";
					break;
				case 3:
					eventName = "Buster3Gained";
					break;
				default:
					eventName = "Buster1Gained";
					break;
			}
			IEventServiceProvider eventServiceProvider = EventServiceProvider;
			eventServiceProvider.OnSendAnalyticsData(eventName, ETypeAnalyticsData.CurentLevelNum);
		}
	}
	#endregion
}
