/*
 * Tweens the sprite's colour from BeginColor to EndColor, by default from opaque white to
 * transparent black, then destroys the effect.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.Effects
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class FadeOutEffect : Effect
	{
		[SerializeField] private Color _beginColor = Color.white;
		[SerializeField] private Color _endColor = new Color(0f, 0f, 0f, 0f);
		
		public Color BeginColor { get { return _beginColor; } set { _beginColor = value; } }
		public Color EndColor { get { return _endColor; } set { _endColor = value; } }

		public override void Play()
		{
			float duration = Duration;
			// A zero or negative duration skips the tween and destroys the effect at once.
			if (duration > 0f)
			{
				var beginColor = BeginColor;
				var endColor = EndColor;
				var effectDelay = Delay;
				var spriteRenderer = GetSpriteRenderer(0);
				if(spriteRenderer != null)
				{
					spriteRenderer.color = beginColor;
				}

				var tweener = spriteRenderer.DOColor(endColor, duration);
				var seq = DOTween.Sequence();
				if (spriteRenderer != null)
				{
					seq.Append(tweener);
				}
				// The delay is set on the sequence, so the begin colour stays visible during the
				// wait.
				if (effectDelay > 0f)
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
				ContentServiceProvider.Destroy(this, true);
			}
		}
	}
}
