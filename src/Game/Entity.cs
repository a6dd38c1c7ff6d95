/*
 * An abstract Unity component base for game objects that keeps a lock counter, pushes alpha and
 * sorting order to a list of sprite renderers, and plays short transform and alpha animations.
 * Each animation is a private coroutine started by a matching public DoAnimation method, which
 * returns the started coroutine so callers can yield on it. Every animation routine runs inside a
 * using block from AutoLocker.Create(this) that spans both its delay and its tween. DoWaitUnlock
 * lets callers wait until IsLocked has stayed false for a chosen settling time. Subclasses extend
 * it through Initialize, Load and the virtual ColorA and SortingOrder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework.Types;
using Framework;
using DG.Tweening;

namespace Game
{
	/// <summary>
	/// Unity allows only one Entity-derived component on a GameObject.
	/// </summary>
	[DisallowMultipleComponent]
	public abstract class Entity : AComponent, ILockable
	{
		#region Fields

		/// <summary>
		/// Set and read only through AssetId; nothing else in this class uses it.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		private string m_assetId;

		/// <summary>
		/// Lock adds one and Unlock subtracts one, with no clamping, so calls must be balanced. Any
		/// value above zero counts as locked.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		private int m_lockCount;

		/// <summary>
		/// The offset this entity has added on top of each renderer's own sortingOrder. Storing it
		/// lets the SortingOrder setter swap one offset for another instead of overwriting the
		/// renderers' relative layering.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		private int m_sortingOrder;

		/// <summary>
		/// Filled in the Inspector. The first entry is the only source of the ColorA getter, while
		/// alpha and sorting changes go to every entry.
		/// </summary>
		[SerializeField]
		private List<SpriteRenderer> m_spriteRendererList = new List<SpriteRenderer>();

		#endregion Fields

		#region Properties

		public bool IsLocked
		{
			get { return m_lockCount > 0; }
		}

		int ILockable.LockCount
		{
			get { return m_lockCount; }
		}

		public string AssetId
		{
			get { return m_assetId; }
			set { m_assetId = value; }
		}

		/// <summary>
		/// The getter reads alpha from the first renderer only and returns 0 when the list is
		/// empty. The setter clamps to [0, 1] and writes only the alpha channel of every renderer,
		/// keeping each one's RGB; for example, setting 1.4 stores 1.
		/// </summary>
		public virtual float ColorA
		{
			get
			{
				List<SpriteRenderer> l_spriteRendererList = SpriteRendererList;
				int l_spriteRendererCount = SpriteRendererList.Count;
				if (l_spriteRendererCount > 0)
				{
					SpriteRenderer l_spriteRenderer = l_spriteRendererList[0];
					Color l_colorA = l_spriteRenderer.color;
					float l_a = l_colorA.a;
					return l_a;
				}

				return 0f;
			}

			set
			{
				List<SpriteRenderer> l_spriteRendererList = SpriteRendererList;
				int l_spriteRendererCount = SpriteRendererList.Count;
				if (l_spriteRendererCount > 0)
				{
					for (int i = 0; i < l_spriteRendererCount; i++)
					{
						SpriteRenderer l_spriteRenderer = l_spriteRendererList[i];
						Color l_colorA = l_spriteRenderer.color;
						l_colorA.a = Mathf.Clamp01(value);
						l_spriteRenderer.color = l_colorA;
					}
				}
			}
		}

		/// <summary>
		/// With an empty list the setter does nothing at all, not even storing the value, so the
		/// getter keeps returning the old order.
		/// </summary>
		public virtual int SortingOrder
		{
			get
			{
				return m_sortingOrder;
			}

			set
			{
				List<SpriteRenderer> l_spriteRendererList = SpriteRendererList;
				int l_spriteRendererCount = SpriteRendererList.Count;
				if (l_spriteRendererCount > 0)
				{
					for (int i = 0; i < l_spriteRendererCount; i++)
					{
						SpriteRenderer l_spriteRenderer = l_spriteRendererList[i];
						// Removes the old offset before adding the new one. Example: renderers at
						// 0 and 1 with offset 0, set to 5, become 5 and 6; set to 2 afterwards,
						// they become 2 and 3.
						l_spriteRenderer.sortingOrder -= m_sortingOrder;
						l_spriteRenderer.sortingOrder += value;
					}

					// Stored only after every renderer has been shifted, so the next call
					// subtracts the right amount.
					m_sortingOrder = value;
				}
			}
		}

		protected List<SpriteRenderer> SpriteRendererList
		{
			get { return m_spriteRendererList; }
		}

		#endregion Properties

		#region Methods

		void ILockable.Lock()
		{
			m_lockCount++;
		}

		void ILockable.Unlock()
		{
			m_lockCount--;
		}

		/// <summary>
		/// Counts down _correctionTime but resets it to the full value on any frame that starts
		/// while the entity is locked, so it ends only after an unbroken unlocked stretch that
		/// long. Example: with 0.2 s and 0.05 s frames, it ends four unlocked frames after the last
		/// lock. A value of zero or less ends at once without waiting a frame.
		/// </summary>
		private IEnumerator DoWaitUnlockRoutine(float _correctionTime)
		{
			float l_correctionTime = _correctionTime;

			while (l_correctionTime > 0f)
			{
				if (((ILockable)this).IsLocked)
				{
					l_correctionTime = _correctionTime;
				}

				// Waits a frame before subtracting, so the lock test runs once per frame.
				yield return null;

				l_correctionTime -= Time.deltaTime;
			}
		}

		public YieldInstruction DoWaitUnlock(float _correctionTime)
		{
			return StartCoroutine(DoWaitUnlockRoutine(_correctionTime));
		}

		/// <summary>
		/// Returns null when _index is at or past the end of the list. A negative index is not
		/// guarded and throws from the List indexer.
		/// </summary>
		public SpriteRenderer GetSpriteRenderer(int _index = 0)
		{
			List<SpriteRenderer> l_spriteRendererList = SpriteRendererList;
			int l_spriteRendererCount = SpriteRendererList.Count;
			if (_index < l_spriteRendererCount)
			{
				SpriteRenderer l_spriteRenderer = l_spriteRendererList[_index];
				return l_spriteRenderer;
			}

			return null;
		}

		/// <summary>
		/// Empty hook for subclasses; nothing here calls it.
		/// </summary>
		public virtual void Initialize()
		{

		}

		/// <summary>
		/// Empty hook for subclasses to read their data from a Bundle; nothing here calls it.
		/// </summary>
		public virtual void Load(Bundle _bundle)
		{

		}

		#region DoAnimation

		/// <summary>
		/// Pushes the transform out by _force over a quarter of the duration, swings back 1.5 times
		/// as far past the start over half, then returns over the last quarter. Example: start
		/// (0,0,0), force (1,0,0), duration 1 gives (1,0,0) at 0.25 s, (-1.5,0,0) at 0.75 s and
		/// (0,0,0) at 1 s. With duration zero or less, only the delay runs.
		/// </summary>
		private IEnumerator DoAnimationBumpRoutine(Vector3 _force, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					// Read after the delay, so movement applied during the delay becomes the rest
					// position.
					Vector3 l_entityTransformPosition = l_entityTransform.position;
					Vector3 l_position0 = l_entityTransformPosition + _force;
					Vector3 l_position1 = l_entityTransformPosition - _force * 1.5f;
					Vector3 l_position2 = l_entityTransformPosition;

					float l_duration0 = _duration * 0.25f;
					float l_duration1 = _duration * 0.5f;
					float l_duration2 = _duration * 0.25f;

					Tweener l_tweener0 = l_entityTransform.DOMove(l_position0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOMove(l_position1, l_duration1);
					Tweener l_tweener2 = l_entityTransform.DOMove(l_position2, l_duration2);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Append(l_tweener1);
					l_sequence.Append(l_tweener2);

					yield return l_sequence.WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Snaps to _position0, nudges an eighth and then a quarter of the way toward _position1,
		/// retreats to an eighth and returns to the start. Leg times are 20, 20, 25 and 35 percent
		/// of the duration, summing to the whole.
		/// </summary>
		private IEnumerator DoAnimationCollideRoutine(Vector3 _position0, Vector3 _position1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Vector3 l_entityMovement = _position1 - _position0;

					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position0;
					Vector3 l_entityPosition0 = _position0 + l_entityMovement * 0.125f;
					Vector3 l_entityPosition1 = _position0 + l_entityMovement * 0.25f;
					Vector3 l_entityPosition2 = _position0 + l_entityMovement * 0.125f;
					Vector3 l_entityPosition3 = _position0;

					Vector3 l_movement = _position1 - _position0;
					Vector3 l_movementNormalized = l_movement.normalized;
					// Squash amount is fixed at 0.25 along the unit direction, whatever the
					// distance between the points.
					l_movement = l_movementNormalized * 0.25f;

					float l_movementXAbs = Mathf.Abs(l_movement.x);
					float l_movementYAbs = Mathf.Abs(l_movement.y);
					// Shrinks along the axis of travel and stretches across it. Example: moving
					// along +x gives (0.25,0,0), so the ratio is (0.75, 1.25, 1). Equal positions
					// give a zero direction and a ratio of (1,1,1).
					float l_scaleRatioX = 1f - l_movementXAbs + l_movementYAbs;
					float l_scaleRatioY = 1f + l_movementXAbs - l_movementYAbs;

					Vector3 l_scaleRatio = new Vector3(l_scaleRatioX, l_scaleRatioY, 1f);

					Vector3 l_entityLocalScale = l_entityTransform.localScale;
					Vector3 l_entityLocalScale0 = Vector3.Scale(l_entityLocalScale, l_scaleRatio);
					Vector3 l_entityLocalScale1 = l_entityLocalScale;

					float l_duration0 = _duration * 0.2f;
					float l_duration1 = _duration * 0.2f;
					float l_duration2 = _duration * 0.25f;
					float l_duration3 = _duration * 0.35f;

					Tweener l_tweener0 = l_entityTransform.DOMove(l_entityPosition0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOMove(l_entityPosition1, l_duration1);
					Tweener l_tweener2 = l_entityTransform.DOMove(l_entityPosition2, l_duration2);
					Tweener l_tweener3 = l_entityTransform.DOMove(l_entityPosition3, l_duration3);
					// Uses the same lengths as the moves it is joined to, so squash and restore
					// finish with them.
					Tweener l_tweener4 = l_entityTransform.DOScale(l_entityLocalScale0, l_duration1);
					Tweener l_tweener5 = l_entityTransform.DOScale(l_entityLocalScale1, l_duration3);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Append(l_tweener1);
					// Join runs the squash alongside the second forward move; the restore is later
					// joined to the final return leg.
					l_sequence.Join(l_tweener4);
					l_sequence.Append(l_tweener2);
					l_sequence.Append(l_tweener3);
					l_sequence.Join(l_tweener5);

					yield return l_sequence.WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Scales toward a squashed shape and back, each half taking half the duration. There is no
		/// position change, and nothing happens after the delay when duration is zero or less.
		/// </summary>
		private IEnumerator DoAnimationSqueezeRoutine(Vector3 _force, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					float l_forceSqrMagnitude = _force.sqrMagnitude;
					// Only forces with a squared length above 2 are normalized. Example: (1,1,0)
					// has exactly 2, stays as is, and gives a ratio of (1,1,1).
					if (l_forceSqrMagnitude > 2f)
					{
						_force = _force.normalized;
					}

					float l_forceXAbs = Mathf.Abs(_force.x);
					float l_forceYAbs = Mathf.Abs(_force.y);

					Transform l_entityTransform = Transform;
					Vector3 l_entityTransformLocalScale = l_entityTransform.localScale;
			
					// Example: force (0.5,0,0) gives the ratio (0.5, 1.5, 1). Force (3,0,0) is
					// normalized to (1,0,0) and gives (0, 2, 1), so the x scale reaches zero at
					// the midpoint. The z component of the force is ignored.
					float l_localScaleRatioX = 1f - l_forceXAbs + l_forceYAbs;
					float l_localScaleRatioY = 1f + l_forceXAbs - l_forceYAbs;
					
					Vector3 l_localScaleRatio = new Vector3(l_localScaleRatioX, l_localScaleRatioY, 1f);
			
					Vector3 l_localScale0 = Vector3.Scale(l_entityTransformLocalScale, l_localScaleRatio);
					Vector3 l_localScale1 = l_entityTransformLocalScale;

					float l_duration0 = _duration * 0.5f;
					float l_duration1 = _duration * 0.5f;

					Tweener l_tweener0 = l_entityTransform.DOScale(l_localScale0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOScale(l_localScale1, l_duration1);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Append(l_tweener1);

					yield return l_sequence.WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Animated frame by frame through ColorA rather than with a tween, so its clamping and
		/// every-renderer write apply on each step. With zero or negative duration, the end alpha
		/// is set at once.
		/// </summary>
		private IEnumerator DoAnimationColorARoutine(float _colorA0, float _colorA1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					ColorA = _colorA0;

					// The elapsed time grows by Time.deltaTime only after each yield, so the first
					// frame shows exactly _colorA0.
					for (float i = 0f; i < _duration; i += Time.deltaTime)
					{
						float l_t = i / _duration;
						float l_colorA = Mathf.Lerp(_colorA0, _colorA1, l_t);

						ColorA = l_colorA;

						yield return null;
					}

					// The loop stops before t reaches 1, so the end value is written explicitly.
					ColorA = _colorA1;
				}
				else
				{
					ColorA = _colorA1;
				}
			}
		}

		/// <summary>
		/// Stretches to 0.75 width and 1.25 height over 60 percent of the duration, then restores
		/// over 40 percent. Example: scale (2,2,1) becomes (1.5,2.5,1) and then returns to (2,2,1).
		/// </summary>
		private IEnumerator DoAnimationCrumpleRoutine(float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					Vector3 l_entityLocalScale = l_entityTransform.localScale;
					Vector3 l_entityLocalScale0 = Vector3.Scale(l_entityLocalScale, new Vector3(0.75f, 1.25f, 1f));
					Vector3 l_entityLocalScale1 = l_entityLocalScale;

					float l_duration0 = _duration * 0.6f;
					float l_duration1 = _duration * 0.4f;

					Tweener l_tweener0 = l_entityTransform.DOScale(l_entityLocalScale0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOScale(l_entityLocalScale1, l_duration1);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Append(l_tweener1);

					yield return l_sequence.WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Snaps to _position0 and moves to _position1 at constant speed. Unlike Bump or Crumple,
		/// zero or negative duration still places the transform at the end point.
		/// </summary>
		private IEnumerator DoAnimationMoveRoutine(Vector3 _position0, Vector3 _position1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position0;

					Tweener l_tweener = l_entityTransform.DOMove(_position1, _duration).SetEase(Ease.Linear);

					yield return l_tweener.WaitForCompletion();
				}
				else
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position1;
				}
			}
		}

		/// <summary>
		/// Moves linearly to the midpoint while scaling by _ratio, then on to _position1 while
		/// scaling back, in two equal halves. Example: ratio 1.2 and scale 1 give 1.2 at the
		/// midpoint and 1 at the end.
		/// </summary>
		private IEnumerator DoAnimationMoveRoundRoutine(Vector3 _position0, Vector3 _position1, float _ratio, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Vector3 l_entityMovement = _position1 - _position0;

					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position0;
					Vector3 l_entityPosition0 = _position0 + l_entityMovement * 0.5f;
					Vector3 l_entityPosition1 = _position1;

					Vector3 l_entityLocalScale = l_entityTransform.localScale;
					Vector3 l_entityLocalScale0 = l_entityLocalScale * _ratio;
					Vector3 l_entityLocalScale1 = l_entityLocalScale;

					float l_duration0 = _duration * 0.5f;
					float l_duration1 = _duration * 0.5f;

					Tweener l_tweener0 = l_entityTransform.DOMove(l_entityPosition0, l_duration0).SetEase(Ease.Linear);
					Tweener l_tweener1 = l_entityTransform.DOMove(l_entityPosition1, l_duration1).SetEase(Ease.Linear);
					Tweener l_tweener2 = l_entityTransform.DOScale(l_entityLocalScale0, l_duration0);
					Tweener l_tweener3 = l_entityTransform.DOScale(l_entityLocalScale1, l_duration1);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Join(l_tweener2);
					l_sequence.Append(l_tweener1);
					l_sequence.Join(l_tweener3);

					yield return l_sequence.WaitForCompletion();
				}
				else
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position1;
				}
			}
		}

		private IEnumerator DoAnimationMoveSkewRoutine(Vector3 _position0, Vector3 _position1, float _ratio0, float _ratio1, float _duration, float _delay)
		{
			// Taken before the lock scope, so both branches share it.
			Transform l_entityTransform = Transform;

			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					l_entityTransform.position = _position0;

					Vector3 l_movement = _position1 - _position0;
					Vector3 l_movementNormalized = l_movement.normalized;

					// The curve's side is chosen at random on each call.
					Vector3 l_side = Utility.GetRandomBoolean() ? Vector3.forward : Vector3.back;

					Vector3 l_offset0 = l_movement * _ratio0;
					// The cross product with the z axis turns the travel direction a quarter turn
					// within the XY plane. Example: movement (4,0,0), _ratio0 0.5, _ratio1 0.25
					// and forward give offsets (2,0,0) and (0,-1,0), so the waypoint is start plus
					// (2,-1,0); back gives (2,1,0).
					Vector3 l_offset1 = Vector3.Cross(l_movement * _ratio1, l_side);

					Vector3[] l_path = new Vector3[] { _position0 + l_offset0 + l_offset1, _position1 };

					// A Catmull-Rom path from the current position through the one bent waypoint
					// to _position1.
					Tweener l_tweener = l_entityTransform.DOPath(l_path, _duration, PathType.CatmullRom, PathMode.Sidescroller2D);

					yield return l_tweener.WaitForCompletion();
				}
				else
				{
					l_entityTransform.position = _position1;
				}
			}
		}

		/// <summary>
		/// Same snap-and-move as DoAnimationMove, but it keeps DOTween's default ease instead of
		/// Linear.
		/// </summary>
		private IEnumerator DoAnimationMoveSmoothRoutine(Vector3 _position0, Vector3 _position1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position0;

					Tweener l_tweener = l_entityTransform.DOMove(_position1, _duration);

					yield return l_tweener.WaitForCompletion();
				}
				else
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position1;
				}
			}
		}

		/// <summary>
		/// Sets _localScale0, then scales linearly to _localScale1. With zero or negative duration
		/// it simply sets _localScale1.
		/// </summary>
		private IEnumerator DoAnimationLocalScaleRoutine(Vector3 _localScale0, Vector3 _localScale1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.localScale = _localScale0;

					Tweener l_tweener = l_entityTransform.DOScale(_localScale1, _duration).SetEase(Ease.Linear);

					yield return l_tweener.WaitForCompletion();
				}
				else
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.localScale = _localScale1;
				}
			}
		}

		/// <summary>
		/// Multiplies the current local scale by _ratio over half the duration, then returns over
		/// the other half. There is no snap when duration is zero or less.
		/// </summary>
		private IEnumerator DoAnimationPulseOnceRoutine(float _ratio, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;
					Vector3 l_entityLocalScale = l_entityTransform.localScale;
					Vector3 l_entityLocalScale0 = l_entityLocalScale * _ratio;
					Vector3 l_entityLocalScale1 = l_entityLocalScale;

					float l_duration0 = _duration * 0.5f;
					float l_duration1 = _duration * 0.5f;

					Tweener l_tweener0 = l_entityTransform.DOScale(l_entityLocalScale0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOScale(l_entityLocalScale1, l_duration1);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Append(l_tweener1);

					yield return l_sequence.WaitForCompletion();
				}
			}
		}

		private IEnumerator DoAnimationPunchRoutine(Vector3 _offset, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Transform l_entityTransform = Transform;

					// A DOTween punch shakes around the current position with library defaults for
					// vibration and elasticity, and comes back to where it started.
					Tweener l_tweener = l_entityTransform.DOPunchPosition(_offset, _duration);

					yield return l_tweener.WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Covers 90 percent of the distance in 60 percent of the time while growing to 1.5 times
		/// its scale, then the last tenth while shrinking back. Example: 0 to 10 over 1 s reaches 9
		/// at scale 1.5 at 0.6 s, then 10 at scale 1 at 1 s.
		/// </summary>
		private IEnumerator DoAnimationThrowRoutine(Vector3 _position0, Vector3 _position1, float _duration, float _delay)
		{
			using (AutoLocker.Create(this))
			{
				if (_delay > 0f)
				{
					yield return new WaitForSeconds(_delay);
				}

				if (_duration > 0f)
				{
					Vector3 l_entityMovement = _position1 - _position0;

					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position0;
					Vector3 l_entityPosition0 = _position0 + l_entityMovement * 0.9f;
					Vector3 l_entityPosition1 = _position1;

					Vector3 l_entityLocalScale = l_entityTransform.localScale;
					Vector3 l_entityLocalScale0 = l_entityLocalScale * 1.5f;
					Vector3 l_entityLocalScale1 = l_entityLocalScale;

					float l_duration0 = _duration * 0.6f;
					float l_duration1 = _duration * 0.4f;

					Tweener l_tweener0 = l_entityTransform.DOMove(l_entityPosition0, l_duration0);
					Tweener l_tweener1 = l_entityTransform.DOMove(l_entityPosition1, l_duration1);
					Tweener l_tweener2 = l_entityTransform.DOScale(l_entityLocalScale0, l_duration0);
					Tweener l_tweener3 = l_entityTransform.DOScale(l_entityLocalScale1, l_duration1);

					Sequence l_sequence = DOTween.Sequence();

					l_sequence.Append(l_tweener0);
					l_sequence.Join(l_tweener2);
					l_sequence.Append(l_tweener1);
					l_sequence.Join(l_tweener3);

					yield return l_sequence.WaitForCompletion();
				}
				else
				{
					Transform l_entityTransform = Transform;
					l_entityTransform.position = _position1;
				}
			}
		}

		#region DoAnimationCoroutine

		/// <summary>
		/// Each wrapper starts its routine on this component and returns the Coroutine. A caller
		/// can yield on it, or ignore it and poll IsLocked or DoWaitUnlock instead; _delay defaults
		/// to 0.
		/// </summary>
		public YieldInstruction DoAnimationBump(Vector3 _positionOffset, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationBumpRoutine(_positionOffset, _duration, _delay));
		}

		public YieldInstruction DoAnimationCollide(Vector3 _position0, Vector3 _position1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationCollideRoutine(_position0, _position1, _duration, _delay));
		}

		public YieldInstruction DoAnimationColorA(float _colorA0, float _colorA1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationColorARoutine(_colorA0, _colorA1, _duration, _delay));
		}

		public YieldInstruction DoAnimationCrumple(float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationCrumpleRoutine(_duration, _delay));
		}

		public YieldInstruction DoAnimationMove(Vector3 _position0, Vector3 _position1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationMoveRoutine(_position0, _position1, _duration, _delay));
		}

		public YieldInstruction DoAnimationMoveRound(Vector3 _position0, Vector3 _position1, float _ratio, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationMoveRoundRoutine(_position0, _position1, _ratio, _duration, _delay));
		}

		public YieldInstruction DoAnimationMoveSkew(Vector3 _position0, Vector3 _position1, float _ratio0, float _ratio1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationMoveSkewRoutine(_position0, _position1, _ratio0, _ratio1, _duration, _delay));
		}

		public YieldInstruction DoAnimationMoveSmooth(Vector3 _position0, Vector3 _position1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationMoveSmoothRoutine(_position0, _position1, _duration, _delay));
		}

		public YieldInstruction DoAnimationLocalScale(Vector3 _localScale0, Vector3 _localScale1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationLocalScaleRoutine(_localScale0, _localScale1, _duration, _delay));
		}

		public YieldInstruction DoAnimationPulseOnce(float _ratio, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationPulseOnceRoutine(_ratio, _duration, _delay));
		}

		public YieldInstruction DoAnimationPunch(Vector3 _offset, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationPunchRoutine(_offset, _duration, _delay));
		}

		public YieldInstruction DoAnimationSqueeze(Vector3 _force, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationSqueezeRoutine(_force, _duration, _delay));
		}

		public YieldInstruction DoAnimationThrow(Vector3 _position0, Vector3 _position1, float _duration, float _delay = 0f)
		{
			return StartCoroutine(DoAnimationThrowRoutine(_position0, _position1, _duration, _delay));
		}

		#endregion DoAnimationCoroutine

		#endregion DoAnimation

		#endregion Methods
	}
}
