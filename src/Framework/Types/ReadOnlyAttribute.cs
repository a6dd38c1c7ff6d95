/*
 * Marker attribute for serialized fields; it carries no data or behaviour of its own.
 */
using UnityEngine;

namespace Framework.Types
{
	public sealed class ReadOnlyAttribute : PropertyAttribute
	{
		
	}
}
