/*
 * Fills a store entry's UI from an InAppData record and starts a purchase when its button is
 * clicked. Init must run before a click, because Purchase reads the product name from the stored
 * record. The icon and extra image appear only when a sprite exists. The description and extra
 * text appear only when non-empty, and both are localized as keys, while the price is shown with
 * its number rounded.
 */
using System;

using Game.Services;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class InAppDataView : AComponent
	{
		[SerializeField]
		Image m_Icon;
		[SerializeField]
		Text m_Description;
		[SerializeField]
		Text m_Price;
		[SerializeField]
		Image m_AdditionalImage;
		[SerializeField]
		Text m_AdditionalText;
		[SerializeField]
		Button m_Button;

		InAppData m_Data;

		/// <summary>
		/// The click handler is attached only while enabled and is removed in OnDisable, so a
		/// disabled entry cannot start a purchase.
		/// </summary>
		void OnEnable()
		{
			m_Button.onClick.AddListener(Purchase);
		}
		void OnDisable()
		{
			m_Button.onClick.RemoveListener(Purchase);
		}

		public void Init(InAppData _data)
		{
			if (_data == null)
			{
				return;
			}

			m_Data = _data;

			SetSprite(m_Icon, _data.Icon);
			SetText(m_Description, m_Data.Description, true);

			SetSprite(m_AdditionalImage, _data.AdditionalIcon);
			SetText(m_AdditionalText, m_Data.AdditionalText, true);

			SetText(m_Price, TransformToRoundingPrice(_data.Price), false);
		}

		/// <summary>
		/// Finds the first and last digit, parses the span between them with the current culture
		/// and rounds it to two places, keeping the text on either side. For example, "$4.999"
		/// gives prefix "$" and 4.999 rounded to 5, which returns "$5 " with a trailing space from
		/// the format. Text with no digit, or a span that fails to parse, comes back trimmed but
		/// otherwise unchanged.
		/// </summary>
		string TransformToRoundingPrice(string _price)
		{
			var trimmedPrice = _price.Trim();
			int beginNumber = -1;
			int endNumber = -1;

			for (int i = 0; i < trimmedPrice.Length; i++)
			{
				if (Char.IsNumber(trimmedPrice, i))
				{
					beginNumber = i;
					break;
				}
			}

			for (int i = trimmedPrice.Length - 1; i >= 0; i--)
			{
				if (Char.IsNumber(trimmedPrice, i))
				{
					endNumber = i;
					break;
				}
			}

			if (beginNumber < 0)
			{
				return trimmedPrice;
			}

			var priceString = trimmedPrice.Substring(beginNumber, endNumber - beginNumber + 1);
			double price;
			if (Double.TryParse(priceString, out price))
			{
				price = Math.Round(price, 2);
				string prefix = trimmedPrice.Substring(0, beginNumber);
				string postfix = trimmedPrice.Substring(endNumber + 1);

				return String.Format("{0}{1} {2}", prefix, price, postfix);
			}

			return trimmedPrice;
		}

		void Purchase()
		{
			// The wait panel is shown before the purchase request is sent.
			UIServiceProvider.DoShowPanel<WaitPanel>(EShowAnimation.FadeIn);
			StoreServiceProvider.PurchaseProduct(m_Data.InternalName);
		}

		void SetSprite(Image _image, Sprite _sprite)
		{
			if (_image == null)
			{
				return;
			}

			bool enabled = (_sprite != null);
			_image.gameObject.SetActive(enabled);
			if (!enabled)
			{
				return;
			}

			_image.sprite = _sprite;
		}

		void SetText(Text _text, string _string, bool _useLocalization = false)
		{
			if (_text == null)
			{
				return;
			}

			// A null or empty string hides the label rather than showing it blank. With
			// localization on, the string is used as a lookup key.
			bool enabled = !string.IsNullOrEmpty(_string);
			_text.gameObject.SetActive(enabled);
			if (!enabled)
			{
				return;
			}

			if (_useLocalization)
			{
				_text.text = LocalizationServiceProvider.GetString(_string);
			}
			else
			{
				_text.text = _string;
			}
		}
	}
}
