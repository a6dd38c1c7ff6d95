/*
 * Extension forms of Utility's random-pick and shuffle helpers for arrays and lists. Each passes
 * its arguments straight through, so results, including those for empty lists, come from Utility.
 * GetPseudoRandomElement also takes a caller-supplied System.Random.
 */
using System;
using System.Collections.Generic;

namespace Framework.Types
{
	public static class TExtensions
	{
		#region Methods (Public-Static).

		public static T GetRandomElement<T>(this T[] _instance)
		{
			T result = Utility.GetRandomElement(_instance);
			return result;
		}

		public static T GetRandomElement<T>(this IList<T> _instance)
		{
			T result = Utility.GetRandomElement(_instance);
			return result;
		}

		public static T GetPseudoRandomElement<T>(this IList<T> _instance, Random seedRandom)
		{
			T result = Utility.GetPseudoRandomElement(_instance, seedRandom);
			return result;
		}

		public static void Shuffle<T>(this IList<T> _instance, int _count)
		{
			Utility.Shuffle(_instance, _count);
		}

		#endregion
	}
}
