/*
 * Holds a list of customer sprites and hands out one picked at random.
 */
using Framework;
using Framework.Types;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: Гости.
  /// </summary>
  [CreateAssetMenu(fileName = "CustomersGameplaySettings", menuName = "Game/Settings/Customers Gameplay Settings")]
  public sealed class CustomersGameplaySettings : AScriptableObject
  {
    [SerializeField]
    private List<Sprite> m_customerSpriteList = new();

    #region Properties


    public List<Sprite> CustomerSpriteList => m_customerSpriteList;

    #endregion Properties

    #region Methods
    public Sprite GetCustomerSpriteRandom()
	{
      List<Sprite> sprites = CustomerSpriteList;
      int count = sprites.Count;

	  // Guards against an empty list, so GetRandomElement is only called with at least one sprite.
	  if(count > 0)
	  {
        Sprite result = sprites.GetRandomElement();

        return result;
      }

      // With no sprites, default for Sprite is null.
      return default;
	}
    #endregion Methods
  }
}
