/*
 * Animator effect that shows a UI image. Setting Sprite also resizes the image to its native size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Effects
{
	public sealed class ImageAnimatorEffect : AnimatorEffect
	{
		[SerializeField] private Image m_UIImage;
		
		public Sprite Sprite
		{
			set
			{
				if (m_UIImage == null)
				{
					return;
				}
				m_UIImage.sprite = value;
				m_UIImage.SetNativeSize();
			}
		}
	}
}
