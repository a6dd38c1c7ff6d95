/*
 * Keeps inactive copies of one prefab as children of this object and hands them out on request, so
 * entities are reused rather than created each time. OnEnable prefills the stack. The PoolObject
 * getter pops and activates a copy, cloning more while under MaxCount if growth is allowed, and
 * the setter deactivates a returned copy and stacks it. Every clone is also recorded in a list, so
 * OnDisable can destroy copies that are still in use as well.
 */
using Framework.Types;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class EntityPool : MonoBehaviour
	{
		[SerializeField, Header("Asset Settings")]
		private string m_id;

		[SerializeField]
		[Tooltip("Оригинальный префаб, копии которого будут храниться в пуле.")]
		private Entity m_originalPrefab;

		[ReadOnly, SerializeField, Header("Pool Settings")]
		private bool m_canGrow;

		[SerializeField]
		private bool m_instantiateMaxObjectsOnStart;

		[SerializeField]
		private int m_initialCount;

		[SerializeField]
		private int m_maxCount;

		/// <summary>
		/// Counts clones made since the last clear, handed-out ones included; growth stops once it
		/// reaches MaxCount.
		/// </summary>
		private int m_createdObjectsCount;

		private Stack<Entity> m_pool;

		private List<Entity> m_poolObjects;

		public string Id => m_id;

		private Entity OriginalPrefab => m_originalPrefab;

		private bool CanGrow => m_canGrow;

		private bool InstantiateMaxObjectsOnStart => m_instantiateMaxObjectsOnStart;

		private int CreatedObjectsCount { get => m_createdObjectsCount; set => m_createdObjectsCount = value; }

		private int InitialCount => m_initialCount;

		private int MaxCount => m_maxCount;

		private Stack<Entity> Pool => m_pool ?? (m_pool = new Stack<Entity>());

		private List<Entity> PoolObjects
		{
			get
			{
				if (m_poolObjects == null)
				{
					m_poolObjects = new List<Entity>();
				}
				return m_poolObjects;
			}
		}

		public Entity PoolObject
		{
			get
			{
				Entity entity = null;
				if (Pool.Count == 0)
				{
					// Example: with InitialCount 3, MaxCount 5 and InstantiateMaxObjectsOnStart
					// off, the fourth and fifth requests on an empty stack clone, and a sixth
					// returns null until a copy is handed back.
					if (!CanGrow || CreatedObjectsCount >= MaxCount)
					{
						return null;
					}
					entity = CloneObject();
				}
				else
				{
					entity = Pool.Pop();
				}
				entity.gameObject.SetActive(value: true);
				return entity;
			}
			set
			{
				if (!(value == null))
				{
					value.gameObject.SetActive(value: false);
					// With worldPositionStays false, the copy keeps its local transform values
					// under the pool object.
					value.transform.SetParent(base.transform, worldPositionStays: false);
					Pool.Push(value);
				}
			}
		}

		private void OnEnable()
		{
			FillPool(0, InitialCount);
			if (InstantiateMaxObjectsOnStart)
			{
				// Fills from InitialCount to MaxCount, so the pool starts with MaxCount copies in
				// total.
				FillPool(InitialCount, MaxCount);
			}
		}

		private void OnDisable()
		{
			ClearPool();
		}

		private void OnValidate()
		{
			m_initialCount = Mathf.Clamp(m_initialCount, 1, int.MaxValue);
			m_maxCount = Mathf.Clamp(m_maxCount, 1, int.MaxValue);
			// Example: initial 8 and max 5 become initial 5 and max 5, and equal counts turn
			// growth off.
			m_initialCount = ((m_initialCount > m_maxCount) ? m_maxCount : m_initialCount);
			m_canGrow = (m_initialCount != m_maxCount);
		}

		private Entity CloneObject()
		{
			Entity entity = Object.Instantiate(OriginalPrefab);
			entity.AssetId = Id;
			entity.transform.SetParent(base.transform, worldPositionStays: false);
			entity.gameObject.SetActive(value: false);
			CreatedObjectsCount++;
			PoolObjects.Add(entity);
			return entity;
		}

		private void FillPool(int _startValue, int _endValue)
		{
			for (int i = _startValue; i < _endValue; i++)
			{
				Entity item = CloneObject();
				Pool.Push(item);
			}
		}

		/// <summary>
		/// Empties the stack, destroys every tracked entity through PoolObjects, including
		/// handed-out ones, and resets CreatedObjectsCount.
		/// </summary>
		private void ClearPool()
		{
			Pool.Clear();
			for (int i = 0; i < PoolObjects.Count; i++)
			{
				Entity entity = PoolObjects[i];
				// Destroyed Unity objects compare equal to null, so copies already destroyed
				// elsewhere are skipped.
				if (!(entity == null))
				{
					Object.Destroy(PoolObjects[i].gameObject);
				}
			}
			PoolObjects.Clear();
			CreatedObjectsCount = 0;
		}
	}
}
