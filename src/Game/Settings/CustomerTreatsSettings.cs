/*
 * Stores an Inspector-edited array of customer treat data and finds the entry whose TargetAssetId
 * equals a given id.
 */
using Framework;
using Game.Data;
using UnityEngine;

namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: Угощения гостей.
  /// </summary>
  [CreateAssetMenu(fileName = "CustomerTreatsSettings", menuName = "Game/Settings/Customer Treats Settings")]
  public sealed class CustomerTreatsSettings : AScriptableObject
  {
    /// <summary>
    /// Данные.
    /// </summary>
    [SerializeField]
    private CustomerTreatsData[] m_customerTreatsData;

    #region Properties

    /// <summary>
    /// Данные.
    /// </summary>
    private CustomerTreatsData[] Data
    {
      get
      {
        // Replaces a null array with an empty one, so GetData loops zero times instead of failing.
        if(m_customerTreatsData == null)
        {
          m_customerTreatsData = new CustomerTreatsData[0];
        }

        return m_customerTreatsData;
      }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Возращает данные.
    /// </summary>
    /// <param name="_targetAssetId">Целевой идентификатор.</param>
    public CustomerTreatsData GetData(string _targetAssetId)
    {
      // Linear search using string equality; when ids repeat, the first matching entry in array
      // order wins.
      for(int n = 0, count = Data.Length; n < count; n++)
      {
        CustomerTreatsData result = Data[n];
        if(result.TargetAssetId == _targetAssetId)
        {
          return result;
        }
      }

      // No match, including the empty-array case, yields null rather than an exception.
      return null;
    }

    #endregion Methods
  }
}
