/*
 * Raises an entity's SortingOrder for the length of a using block: Create adds the offset at once
 * and Dispose subtracts the same offset. Instances come from a static stack used as a pool, so the
 * private constructor is reached only when the pool is empty, and disposed instances are cleared
 * and reused.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Класс, предназначенный для автоматического изменения <see cref="Entity.SortingOrder"/> на заданное смещение 
	/// в рамках конструкции using.
	/// </summary>
	public sealed class AutoSortingOrderOffset : IDisposable
	{
		#region Fields
		private Entity m_entity;
		private int m_offset;
		#endregion

		#region .ctor
		private AutoSortingOrderOffset() {
		}
		#endregion

		#region Methods
		#region IDisposable
		/// <summary>
		/// Dispose is an explicit interface member, so it runs through using or a cast to
		/// IDisposable; e.g. SortingOrder 10 with offset 5 is 15 inside the block and 10 after it.
		/// </summary>
		void IDisposable.Dispose() {

			m_entity.SortingOrder -= m_offset;

			AutoSortingOrderOffsetFactory.Destroy(this);
		}
		#endregion

		public static AutoSortingOrderOffset Create(Entity _entity, int _offset) {

			_entity.SortingOrder += _offset;

			return AutoSortingOrderOffsetFactory.Create (_entity, _offset);
		}
		#endregion

		#region AutoSortingOrderOffsetFactory
		private static class AutoSortingOrderOffsetFactory {
			#region Methods
			public static AutoSortingOrderOffset Create(Entity _entity, int _offset) {

				AutoSortingOrderOffset autoSortingOrderOffset = m_stack.Count > 0 ? m_stack.Pop() : new AutoSortingOrderOffset();
				autoSortingOrderOffset.m_entity = _entity;
				autoSortingOrderOffset.m_offset = _offset;

				return autoSortingOrderOffset;
			}

			/// <summary>
			/// Clears the entity reference before pooling; the instance must not be used
			/// afterwards, because a later Create may hand it out again.
			/// </summary>
			public static void Destroy(AutoSortingOrderOffset _instance) {

				_instance.m_entity = null;
				_instance.m_offset = 0;

				m_stack.Push(_instance);
			}
			#endregion

			private static Stack<AutoSortingOrderOffset> m_stack = new Stack<AutoSortingOrderOffset> ();
		}
		#endregion
	}
}
