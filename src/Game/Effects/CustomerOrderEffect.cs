/*
 * Flies a sprite with a particle trail along a randomly bowed curve to EndPosition while scaling
 * it to EndScale. It then calls OnComplete once and destroys itself. Callers set the end values,
 * sprite, colour and callback before calling Play.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Framework;

namespace Game.Effects
{
	[RequireComponent(typeof(SpriteRenderer))]
	public sealed class CustomerOrderEffect : Effect
	{
		[SerializeField] private ParticleSystem m_trailParticleSystem;
		
		public Vector3 EndPosition { get; set; }
		public Vector3 EndScale { get; set; }
		public Sprite Sprite { set { var spriteRenderer = GetSpriteRenderer(0); if (spriteRenderer != null) { spriteRenderer.sprite = value; } } }
		public Color Color { set { TrailParticleSystem.startColor = value; } }
		public Action OnComplete { get; set; }

		private ParticleSystem TrailParticleSystem { get { return m_trailParticleSystem; } }

		public override void Play()
		{
			var trailPSgo = TrailParticleSystem.gameObject;
			trailPSgo.SetActive(true);

			Vector3 beginPosition = transform.position;
			Vector3 endPosition = EndPosition;
			// Zeroing z keeps the direction in the XY plane, so the cross product below is a
			// perpendicular within that plane.
			beginPosition.z = 0f;
			endPosition.z = 0f;

			Vector3 dir = endPosition - beginPosition;

			float dirMagnitude = dir.magnitude;

			// Crossing with forward or back picks a random side. For example, dir (10,0,0) gives
			// (0,-10,0) with forward and (0,10,0) with back.
			Vector3 crossVector = Vector3.Cross(dir, Utility.GetRandomBoolean() ? Vector3.forward : Vector3.back);
			Vector3 normalizedCrossVector = crossVector.normalized;
			float crossVectorLength = dirMagnitude * Utility.GetRandomSingle(0.15f, 0.3f);

			// The bow height is 15-30% of the distance, clamped to 1..3 units. For a distance of
			// 10 it is 1.5..3, and the control point sits 25-50% of the way along the line.
			if (crossVectorLength < 1f) {
				crossVectorLength = 1f;
			}
			else if (crossVectorLength > 3f) {
				crossVectorLength = 3f;
			}

			Vector3 midPosition = beginPosition + dir * Utility.GetRandomSingle(0.25f, 0.50f) + normalizedCrossVector * crossVectorLength;
			var path = new Vector3[] { midPosition, endPosition };

			var tweeners = new Tweener[2];
			tweeners[0] = transform.DOPath(path, Duration, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.InOutCirc);
			tweeners[1] = transform.DOScale(EndScale, Duration);

			var seq = DOTween.Sequence();
			// Join runs the scale tween in parallel with the path tween, and both last Duration.
			seq.Append(tweeners[0]).Join(tweeners[1]);
			if (Delay > 0f)
			{
				seq.SetDelay(Delay);
			}
			seq.OnComplete(OnSequenceFinishedCallBack);
		}
		private void OnSequenceFinishedCallBack()
		{
			var trailPSgo = TrailParticleSystem.gameObject;
			trailPSgo.SetActive(false);
			// The callback is cleared after one call so it cannot fire again.
			if (OnComplete != null) {
				OnComplete();
				OnComplete = null;
			}

			ContentServiceProvider.Destroy(this, true);
		}
	}
}
