using Game.Assets;
using Game.Audio;
using Game.Editions;
using Game.Events;
using Game.Panels;
using Game.Services;
using Game.Settings;
using Game.Types;
using UnityEngine;
using UnityEngine.UI;

#if DOTWEEN
using DG.Tweening;
#endif

public class MapUIPanel : Panel
{

    #region Fields
    [SerializeField]
    private GameObject worksLayer;

    [SerializeField]
    public GameObject uiLayer;
    [SerializeField]
    private UnityEngine.UI.Text m_textInputField;
    [Tooltip("Поле для отображения текущих жизней.")]
    public UnityEngine.UI.Text CurentLivesField;

    public UnityEngine.UI.Text TimeTillNewLife;

    [Tooltip("Поле для отображения текущего числа монет.")]
    public UnityEngine.UI.Text CurentCoinsField;

    public UnityEngine.UI.Button AddLifesButton;

    private Game.Panels.MapPanel m_mapPanel;
    #endregion

    #region Methods

    private CanvasGroup m_canvasUI;

    private MapPanel MapPanel
    {
        get
        {
            if (m_mapPanel == null)
            {
                m_mapPanel = FindObjectOfType<MapPanel>();
            }
            return m_mapPanel;
        }
    }
    /// <summary>
    /// Вызывается перед первым обновление компонента на объекте.
    /// </summary>
    private void Start()
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            worksLayer.SetActive(true);
        }
        else
        {
            worksLayer.SetActive(false);
        }
    }

    /// <summary>
    /// Обрабатывает отключение компонента из иерархии игровых объектов в сцене.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Обрабатывает включение игрового компонента.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        m_canvasUI = gameObject.GetComponent<CanvasGroup>();
        MapPanel.ChildCanvasGroups.Add(m_canvasUI);
    }
    #endregion


    /// <summary>
    /// Переход к титульной панели из режима игры.
    /// </summary>
    public void OnReturnToTitleButtonClick()
    {
        MapPanel.OnReturnToTitleButtonClick();
    }

    public void OnOptionsButtonClick()
    {
        if (GlobalSettings.CarDriving) 
            return;
        MapPanel.OnOptionsButtonClick();
    }

    public void OnAddLivesButtonClick()
    {
        if (GlobalSettings.CarDriving)
            return;
        MapPanel.OnAddLivesButtonClick();
    }

    public void OnAddCoinsButtonClick()
    {
        if (GlobalSettings.CarDriving)
            return;
        MapPanel.OnAddCoinsButtonClick();
    }

    public void OnTestMoveClick()
    {
        MapPanel.RoadPointer.TestDriving(m_textInputField);
    }

    public void OnFinishClick()
    {
        MapPanel.FinishGame();
    }

    protected override void CorrectCanvasScaler()
    {
        base.CorrectCanvasScaler();
        CanvasScaler scaler = GetComponent<CanvasScaler>();
        if (Edition.HasData && Edition.Data.IsDesktop)
        {
            scaler.referenceResolution = new Vector2(320f, 480f);
        }
        else
        {
            scaler.referenceResolution = new Vector2(480f, 320f); 
        }
    }
}
