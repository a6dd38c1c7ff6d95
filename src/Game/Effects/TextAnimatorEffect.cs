/*
 * Animator effect whose TextValue reads and writes its Text property's text.
 */
using UnityEngine;

namespace Game.Effects
{
	[RequireComponent(typeof(Animator))]
	public sealed class TextAnimatorEffect : AnimatorEffect
	{
		public string TextValue { get { return Text.text; } set { Text.text = value; } }
	}
}
