/*
 * Defines purchasable product entries edited in the Inspector and an asset that holds an array of
 * them. Products can be looked up by internal name through GetProduct or the string indexer.
 */
using Framework;
using System;
using UnityEngine;

namespace Game.Settings
{
  [Serializable]
  public class InAppData
  {
    [SerializeField]
    private string m_internalName = default;

    [SerializeField]
    private Sprite m_icon = default;

    [SerializeField]
    private string m_description = default;

    [SerializeField]
    private Sprite m_additionalIcon = default;

    [SerializeField]
    private string m_additionalText = default;

    [SerializeField]
    private string m_price = default;

    [SerializeField]
    private int m_coinsCount = default;

    #region Properties

    public string InternalName => m_internalName;

    public Sprite Icon => m_icon;

    public string Description => m_description;

    public Sprite AdditionalIcon => m_additionalIcon;

    public string AdditionalText => m_additionalText;

    /// <summary>
    /// Price is the only settable property of InAppData; all the others are read-only views of
    /// serialized fields.
    /// </summary>
    public string Price { get => m_price; set{ m_price = value; } }

    public int CoinsCount => m_coinsCount;
    #endregion
  }

  /// <summary>
  /// Класс настроек внутриигровых покупок.
  /// </summary>
  [CreateAssetMenu(fileName = "InAppSettings", menuName = "Game/Settings/InApp Settings")]
  public class InAppSettings : ScriptableObject
  {
    /// <summary>
    /// Продукты.
    /// </summary>
    [SerializeField]
    InAppData[] m_products = default;

    public InAppData[] Products => m_products;

    /// <summary>
    /// The indexer is shorthand for GetProduct and gives the same null results.
    /// </summary>
    public InAppData this[string _internalName] =>  GetProduct(_internalName);

    public InAppData GetProduct(string _internalName)
    {
      // A missing array or a null name returns null before the loop instead of throwing.
      if(m_products == null || _internalName == null)
      {
        return null;
      }

      // Linear scan; with duplicate internal names, the first entry in array order wins.
      for(int index = 0; index < m_products.Length; index++)
      {
        if(m_products[index].InternalName == _internalName)
        {
          return m_products[index];
        }
      }

      return null;
    }
  }
}
