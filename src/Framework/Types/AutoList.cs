/*
 * Pools List instances per element type: Create pops a list returned earlier or makes a new one,
 * and Dispose clears the list and pushes it back. Use it in a using block and don't touch it after
 * disposal, since a later Create may hand the same list out again.
 */
using System.Collections.Generic;

namespace Framework.Types
{
	public sealed class AutoList<T> : List<T>, System.IDisposable
	{
		#region Static Methods (Public).

		public static AutoList<T> Create()
		{
			return Factory.Create();
		}

		#endregion
		#region Constructors (Private).

		private AutoList()
		{

		}

		#endregion
		#region Methods (Public).

		void System.IDisposable.Dispose()
		{
			base.Clear();
			Factory.Destroy(this);
		}

		#endregion
		#region Nested types.

		private static class Factory
		{
			#region Methods (Public-Static).

			public static AutoList<T> Create()
			{
				return m_instanceStack.Count > 0 ? m_instanceStack.Pop() : new AutoList<T>();
			}

			public static void Destroy(AutoList<T> _instance)
			{
				m_instanceStack.Push(_instance);
			}

			#endregion
			#region Fields (Private-Static).

			private static Stack<AutoList<T>> m_instanceStack = new Stack<AutoList<T>>();

			#endregion
		}

		#endregion
	}
}
