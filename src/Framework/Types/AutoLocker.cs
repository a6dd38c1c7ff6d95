/*
 * Scoped lock helper: Create takes a pooled or new instance, stores the ILockable and calls Lock,
 * and disposing calls Unlock, drops the reference and returns the instance to a shared stack for
 * reuse.
 */
using System.Collections.Generic;

namespace Framework.Types
{
	public sealed class AutoLocker : System.IDisposable
	{
		#region Static Methods (Public).

		public static AutoLocker Create(ILockable _lockable)
		{
			AutoLocker autoLocker = AutoLockerFactory.Create();
			autoLocker.m_lockable = _lockable;
			_lockable.Lock();
			return autoLocker;
		}

		#endregion
		#region Constructors (Private).

		private AutoLocker()
		{

		}

		#endregion
		#region Methods (Public).

		void System.IDisposable.Dispose()
		{
			m_lockable.Unlock();
			m_lockable = null;

			AutoLockerFactory.Destroy(this);
		}

		#endregion
		#region Nested types.

		private static class AutoLockerFactory
		{
			#region Methods (Public-Static).

			public static AutoLocker Create()
			{
				return m_autoLockerStack.Count > 0 ? m_autoLockerStack.Pop() : new AutoLocker();
			}

			public static void Destroy(AutoLocker _autoLocker)
			{
				m_autoLockerStack.Push(_autoLocker);
			}

			#endregion
			#region Fields (Private-Static).

			private static Stack<AutoLocker> m_autoLockerStack = new Stack<AutoLocker>();

			#endregion
		}

		#endregion
		#region Fields (Private).

		/// <summary>
		/// Holds the target only between Create and Dispose; it is null while the instance sits in
		/// the pool.
		/// </summary>
		private ILockable m_lockable;

		#endregion
	}
}
