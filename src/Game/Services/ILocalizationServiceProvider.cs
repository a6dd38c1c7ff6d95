/*
 * Looks up localized strings and sprites and supplies a number format provider. Strings can be
 * registered either as fixed values or as functions that produce the text.
 */
using System;
using Game.Data;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game.Services {
	public interface ILocalizationServiceProvider : IServiceProvider {
		IFormatProvider NumberFormatProvider { get; }
		Sprite GetSprite(LocalizableSpritesContainer _sprites);
		string GetString(string _key);
		void SetString(string _key, Func<string> _func);
		void SetStringData(string _key, string _value);
	}
}
