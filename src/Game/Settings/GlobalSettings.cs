/*
 * Shared settings asset that combines serialized values with plain in-memory state. The serialized
 * values are the application version and build strings and the animation speed ratio, which
 * GameSettings and CollectorChipSettings divide their durations by. The in-memory state covers UI
 * flags, volumes and screen options that other code reads and sets through public properties. It
 * also has two button sprite states that are loaded lazily through the service locator on first
 * read.
 */
using Game.Services;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Settings
{
  /// <summary>
  /// Класс настроек: глобальные.
  /// </summary>
  [CreateAssetMenu(fileName = "GlobalSettings", menuName = "Game/Settings/Global Settings")]
  public sealed class GlobalSettings : AScriptableObject
  {
    /// <summary>
    /// Serialized, so the value is stored in the asset; it is exposed read-only via
    /// ApplicationVersion.
    /// </summary>
    [SerializeField]
    string m_applicationVersion;

    [SerializeField]
    string m_applicationBuild;

    /// <summary>
    /// These flags and counters are private with no SerializeField, so Unity does not store them in
    /// the asset; they hold state only for the loaded instance.
    /// </summary>
    bool isFinishWindow = false;
    bool isCarDriving = false;
    bool isFromGame = false;
    int m_lastUnlocked = 0;
    bool m_goalcompleate = false;
    /// <summary>
    /// Backed by m_curentRectLayer, which is declared below and starts at 0.
    /// </summary>
    public int CurentRectLayer { get => m_curentRectLayer;
      set { m_curentRectLayer = value; }
    }

    public bool GoalCompleate { get => m_goalcompleate;
      set { m_goalcompleate = value; } } 



    int m_curentRectLayer;
    UnityEngine.UI.SpriteState m_openSprite;
    UnityEngine.UI.SpriteState m_ComplieteSprite;
    Sprite m_star;
    public UnityEngine.UI.SpriteState OpenSprite
    {
      get {
        // Lazy load: the state is built on first read and then cached. The null check on
        // highlightedSprite alone decides this, so if Create returns null for that sprite, the
        // load repeats on every read.
        if(m_openSprite.highlightedSprite == null)
        {
          m_openSprite = new UnityEngine.UI.SpriteState() {
            highlightedSprite = Framework.Types.Singleton<Game.Services.ServiceLocator>.Instance.ContentServiceProvider.Create<Sprite>("Sprites/Button/OpenHighlighted"),
            pressedSprite = Framework.Types.Singleton<Game.Services.ServiceLocator>.Instance.ContentServiceProvider.Create<Sprite>("Sprites/Button/OpenPress")
          };
        }
        return m_openSprite;
      }
    }
    public UnityEngine.UI.SpriteState ComplieteSprite { 
      get {
        // Uses the same caching as OpenSprite, with its own field and sprite paths.
        if(m_ComplieteSprite.highlightedSprite == null)
        {
          m_ComplieteSprite = new UnityEngine.UI.SpriteState() {
            highlightedSprite = Framework.Types.Singleton<Game.Services.ServiceLocator>.Instance.ContentServiceProvider.Create<Sprite>("Sprites/Button/ComplietHighlighted"),
            pressedSprite = Framework.Types.Singleton<Game.Services.ServiceLocator>.Instance.ContentServiceProvider.Create<Sprite>("Sprites/Button/ComplietPress")
          };
        }
        return m_ComplieteSprite;
      } 
    }

    public bool FinishWindow { get => isFinishWindow; set { isFinishWindow = value; } }
    public bool FromGame { get => isFromGame; set { isFromGame = value; } }
    public int LastUnlocked { get => m_lastUnlocked; set { m_lastUnlocked = value; } }
    public bool CarDriving { get => isCarDriving; set { isCarDriving = value; } }

    /// <summary>
    /// Коэффициент для вычисления продолжительности анимаций.
    /// </summary>
    [Space]
    [SerializeField, Range(0.1f, 3.0f), Tooltip("Коэффициент для вычисления продолжительности анимаций.")]
    float m_animationSpeedRatio = 1.0f;

    /// <summary>
    /// Volumes default to 1.0 and screen flags to true; none of them are serialized, so any value
    /// set here is not saved in the asset.
    /// </summary>
    float m_soundVolume = 1.0f;

    float m_musicVolume = 1.0f;

    bool m_fullScreen = true;

    bool m_gameCursor = true;

    #region Properties

    /// <summary>
    /// Коэффициент для вычисления продолжительности анимаций.
    /// </summary>
    public float AnimationSpeedRatio => m_animationSpeedRatio;

    public float SoundVolume
    {
      get => m_soundVolume;
      set => m_soundVolume = value;
    }

    public float MusicVolume
    {
      get => m_musicVolume;
      set => m_musicVolume = value;
    }

    public bool FullScreen
    {
      set => m_fullScreen = value;
      get => m_fullScreen;
    }

    public bool GameCursor
    {
      set => m_gameCursor = value;
      get => m_gameCursor;
    }

    public string ApplicationBuild => m_applicationBuild;

    public string ApplicationVersion => m_applicationVersion;
    #endregion
  }
}
