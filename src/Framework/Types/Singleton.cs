/*
 * Lazily creates one shared T with its parameterless constructor on the first read of Instance,
 * then keeps returning it.
 */
namespace Framework.Types
{
	public static class Singleton<T> where T : class, new()
	{
		#region Properties.

		public static T Instance
		{
			get
			{
				if (m_instance == null) m_instance = new T();
				return m_instance;
			}
		}

		#endregion
		#region Fields (Private).

		private static T m_instance;

		#endregion
	}
}
