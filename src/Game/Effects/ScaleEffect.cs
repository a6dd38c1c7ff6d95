/*
 * Pops a tinted sprite from BeginScale to MiddleScale while fading it to transparent, then
 * destroys the effect.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.Effects
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class ScaleEffect : Effect
	{
		[SerializeField] private Color _color;
		[SerializeField] private Vector3 m_beginScale = Vector3.one * 0.75f;
		[SerializeField] private Vector3 _middleScale = Vector3.one;
		[SerializeField] private Vector3 m_endScale = Vector3.one;

		public Color Color { get { return _color; } set { _color = value; } }
		public Vector3 BeginScale { get { return m_beginScale; } set { m_beginScale = value; } }
		public Vector3 MiddleScale { get { return _middleScale; } set { _middleScale = value; } }
		public Vector3 EndScale { get { return m_endScale; } set { m_endScale = value; } }

		public override void Play()
		{
			var duration = Duration;
			if (duration > 0f)
			{
				var beginScale = BeginScale;
				var middleScale = MiddleScale;
				var endScale = EndScale;
				var effectDelay = Delay;
				var spriteRenderer = GetSpriteRenderer(0);

				// The start state is applied immediately, even when a delay is set.
				transform.localScale = beginScale;
				spriteRenderer.color = Color;

				// Same colour with alpha zero, so only the opacity fades.
				Color endColor = new Color(Color.r, Color.g, Color.b, 0f);

				// The scale reaches MiddleScale at half the duration, for example 0.5 s of a 1 s
				// effect, while the fade runs for the full duration. Join starts both together, so
				// the sequence ends when the fade does.
				var tweenerOne = transform.DOScale(middleScale, duration * 0.5f);
				var tweenerTwo = spriteRenderer.DOColor(endColor, duration);

				var seq = DOTween.Sequence();
				seq.Append(tweenerOne).Join(tweenerTwo);
				if(effectDelay > 0f)
				{
					seq.SetDelay(effectDelay);
				}
				seq.OnComplete(() =>
				{
					ContentServiceProvider.Destroy(this, true);
				});
			}
			else
			{
				// A non-positive duration destroys the effect without animating.
				ContentServiceProvider.Destroy(this, true);
			}
		}
	}
}
