namespace Game.Panels
{
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// Компонент заставки.
	/// </summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Graphic))]
	public sealed class Splash : AComponent, IPointerClickHandler
	{
		/// <summary>
		/// Вызывает при нажатии кнопки мыши.
		/// </summary>
		/// <param name="_eventData">Данные о событии.</param>
		void IPointerClickHandler.OnPointerClick(PointerEventData _eventData)
		{
			// Completing the tweens (true) jumps the graphic to its end colour instead of freezing
			// it midway, which lets a running fade finish at once on click.
			Graphic.DOKill(true);
		}

		/// <summary>
		/// Перезаписать текущую заставку, используя указанный спрайт.
		/// </summary>
		/// <param name="_splash">Требуемая заставка.</param>
		public void SetSplash(Sprite _splash)
		{
			if (_splash == null)
			{
				return;
			}

			// Image and Graphic come from the base component; the sprite is set before resizing so
			// the native size matches the new sprite.
			var image = Image;
			image.sprite = _splash;
			image.SetNativeSize();
		}
	}
}
