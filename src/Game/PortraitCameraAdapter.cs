/*
 * Fits an orthographic camera's width for portrait screens. At Start it sets the size to
 * OrthographicSize divided by the aspect ratio, so the visible half-width equals OrthographicSize,
 * then destroys itself.
 */
using UnityEngine;

namespace Game
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Camera))]
	public sealed class PortraitCameraAdapter : AComponent
	{
		private const float ORTHOGRAPHIC_SIZE_DEFAULT = 5f;
		private const float ORTHOGRAPHIC_SIZE_MIN = 0.5f;
		private const float ORTHOGRAPHIC_SIZE_MAX = 10f;

		[SerializeField]
		private float m_orthographicSize = ORTHOGRAPHIC_SIZE_DEFAULT;

		public float OrthographicSize
		{
			get => m_orthographicSize;
			private set => m_orthographicSize = value;
		}

		protected override void OnValidate()
		{
			base.OnValidate();
			OrthographicSize = Mathf.Clamp(OrthographicSize, ORTHOGRAPHIC_SIZE_MIN, ORTHOGRAPHIC_SIZE_MAX);
		}

		private void Start()
		{
			var cam = Camera;
			float aspect = cam.aspect;
			// With a size of 5 and an aspect of 0.5, the camera gets 10, which gives a half-width
			// of 10 × 0.5 = 5.
			cam.orthographicSize = OrthographicSize / aspect;
			Destroy(this);
		}
	}
}
