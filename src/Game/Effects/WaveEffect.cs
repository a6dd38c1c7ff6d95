/*
 * Animates the sprite from a begin color and local scale to an end color and scale over the
 * inherited Duration, then passes itself to ContentServiceProvider.Destroy. Play sets the begin
 * values, runs the color and scale tweens in one DOTween sequence, and applies the inherited
 * Delay.
 */
using UnityEngine;

using DG.Tweening;

namespace Game.Effects
{
	[RequireComponent(typeof(SpriteRenderer))]
	public sealed class WaveEffect: Effect
	{
		[SerializeField]
		private Color m_beginColor = Color.white;
		[SerializeField]
		private Color m_endColor = Color.clear;
		[SerializeField]
		private Vector3 m_beginScale = Vector3.one * 0.75f;
		[SerializeField]
		private Vector3 m_endScale = Vector3.one;


		public Color BeginColor
		{
			get { return m_beginColor; }
			set { m_beginColor = value; }
		}
		public Vector3 BeginScale
		{
			get { return m_beginScale; }
			set { m_beginScale = value; }
		}
		public Color EndColor
		{
			get { return m_endColor; }
			set { m_endColor = value; }
		}
		public Vector3 EndScale
		{
			get { return m_endScale; }
			set { m_endScale = value; }
		}


		public override void Play()
		{
			float duration = Duration;
			if(duration > 0)
			{
				Color beginColor = this.BeginColor;
				Color endColor = this.EndColor;
				Vector3 beginScale = this.BeginScale;
				Vector3 endScale = this.EndScale;
				float delay = this.Delay;

				SpriteRenderer spriteRenderer = this.GetSpriteRenderer();
				if(spriteRenderer != null)
				{
					spriteRenderer.color = beginColor;
				}
				
				// Setting the begin values before the tweens are built makes them animate from
				// these values rather than from whatever the sprite last showed.
				transform.localScale = beginScale;

				Tweener colorTweener = spriteRenderer.DOColor(endColor, duration);
				Tweener scaleTweener = transform.DOScale(endScale, duration);

				Sequence sequence = DOTween.Sequence();
				if(spriteRenderer != null)
				{
					// Join runs scale alongside color, so a 0.5 s Duration gives a 0.5 s sequence,
					// not 1 s.
					sequence.Append(colorTweener).Join(scaleTweener);
				}
				else
				{
					sequence.Append(scaleTweener);
				}

				if(delay > 0)
				{
					sequence.SetDelay(delay);
				}

                // Destruction waits for the delay plus the duration.
                sequence.OnComplete(() =>
                {
                    ContentServiceProvider.Destroy(this);
                });
			}
			else
			{
                // A zero or negative duration destroys the effect without showing it.
                ContentServiceProvider.Destroy(this);
			}
		}
	}
}
