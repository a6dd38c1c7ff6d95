/*
 * Shows the end-of-level panel with header and description text, finish music and particle
 * effects. It closes through three routes: the OK button, the Escape key and OutClickReaction's
 * outside-click event. Each route runs Close first and then the OK callback the caller assigned.
 * OnEnable starts the music and picks desktop or mobile particles. Close turns those particles and
 * the animator off and lowers GlobalSettings.CurentRectLayer by one, as HelpPanel does when it
 * closes.
 */
using System;
using Game.Audio;
using Game.Panels;
using UnityEngine;
using UnityEngine.UI;

public class FinishPanel : Panel, IEscapeKeyReaction
{
    #region Fields

    [SerializeField] private Text m_headerTextField     = null;
    [SerializeField] private Text m_descriptionTextField = null;
    [SerializeField] private Button m_okButton = null;
    /// <summary>
    /// Enabled in Start and disabled again by Close.
    /// </summary>
    [SerializeField] private Animator m_animatorField = null;
    /// <summary>
    /// Holds whichever of the two particle objects OnEnable picked, replacing its inspector value
    /// on every enable; Close deactivates this object.
    /// </summary>
    [SerializeField] private GameObject m_particles = null;
    [SerializeField] private GameObject m_particlesMob = null;
    [SerializeField] private GameObject m_particlesDesk = null;
    [SerializeField] private AudioPlaylist m_finishAudioPlaylist = null;
    [SerializeField] private OutClickReaction m_outClickObj;

    #endregion // Fields

    #region Properties

    private OutClickReaction OutClickObject
    {
        get { return m_outClickObj; }
    }

    /// <summary>
    /// Проигрывающаяся при финише музыка.
    /// </summary>
    private AudioPlaylist FinishAudioPlaylist
    {
        get { return m_finishAudioPlaylist; }
    }

    /// <summary>
    /// Shows or hides the OK button's whole GameObject rather than changing its interactable flag.
    /// The Escape reaction reads this value and ignores Escape while the button is hidden.
    /// </summary>
    public bool OkButtonEnabled
    {
        private get { return GetButtonEnabledStatus(m_okButton); }
        set { SetButtonEnabledStatus(m_okButton, value); }
    }

    /// <summary>
    /// Write-only; with no text field assigned the assignment does nothing.
    /// </summary>
    public string HeaderText
    {
        set
        {
            if (m_headerTextField == null)
                return;
            m_headerTextField.text = value;
        }
    }

    public string DescriptionText
    {
        set
        {
            if (m_descriptionTextField == null)
                return;
            m_descriptionTextField.text = value;
        }
    }

    #region Callback Properties	

    /// <summary>
    /// Read at the moment each close route runs, so it can be assigned or replaced after Start; a
    /// null value just closes the panel.
    /// </summary>
    public Action OnOkButtonClickCallback { get; set; }

    public Action OnCancelButtonClickCallback { get; set; }

    public Action OnConfirmButtonClickCallback { get; set; }

    #endregion // Callback Properties	

    #endregion // Properties

    #region Methods: Unity

    protected override void OnDisable()
    {
        base.OnDisable();
        OutClickObject.OnClickOutRect -= OnOkButtonClick;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // This subscribes on every enable; OnDisable removes the handler again, so no extra
        // handler is left for the next showing.
        OutClickObject.OnClickOutRect += OnOkButtonClick;
        // Music starts on every enable: the finish playlist is played, then FadeInMusic is called
        // with 2.0f.
        var audioServiceProvider = this.AudioServiceProvider;
        audioServiceProvider.PlayMusic(this.FinishAudioPlaylist);
        audioServiceProvider.FadeInMusic(2.0f);
        // Desktop particles are used only when edition data exists and reports desktop; without
        // edition data the mobile set is chosen.
        if(Game.Editions.Edition.HasData && Game.Editions.Edition.Data.IsDesktop) 
        {
            m_particles = m_particlesDesk;
        }
        else
        {
            m_particles = m_particlesMob;
        }
        m_particles.SetActive(true);
    }
    
    private void Start()
    {
        this.m_animatorField.enabled = true;
        // Start runs once per instance, so the OK listener is added only once. The listener
        // reads OnOkButtonClickCallback at each click, as Escape and the outside click do.
        this.SubcsribeButton(m_okButton, () => OnOkButtonClickCallback?.Invoke());
    }

    #endregion // Methods: Unity

    #region Methods: IEscapeKeyReaction

    void IEscapeKeyReaction.React()
    {
        // Escape does nothing while the OK button's GameObject is inactive, so hiding the button
        // also blocks this route.
        if (this.OkButtonEnabled)
        {
            this.ExecuteCallbackAndClose(this.OnOkButtonClickCallback);
        }
    }

    #endregion // Methods: IEscapeKeyReaction

    #region Methods: Life-Cycle

	public void OnOkButtonClick()
    {//OnClickOutRect
        // Unsubscribing first means a second outside click during the close cannot run the
        // callback again. OnDisable removes the handler too, which is harmless because removing an
        // absent handler from a C# event does nothing.
        OutClickObject.OnClickOutRect -= OnOkButtonClick;
        this.ExecuteCallbackAndClose(this.OnOkButtonClickCallback);        
    }

    #endregion // Methods: Life-Cycle

    #region Methods: Base

    private void ExecuteCallbackAndClose(Action _callback)
    {
        // Close runs before the callback, so the callback already sees the counter lowered and the
        // particles and animator off. The panel's own GameObject is not deactivated here.
        this.Close();
        
        if (_callback != null)
        {
            _callback();
        }
    }

    #region Controls

    private void SetButtonEnabledStatus(Button _button, bool _enabled)
    {
        if (_button == null)
            return;
        var holder = _button.gameObject;
        holder.SetActive(_enabled);
    }

    /// <summary>
    /// Reads activeSelf, so the result follows the button's own flag even when a parent object is
    /// inactive.
    /// </summary>
    private bool GetButtonEnabledStatus(Button _button)
    {
        var holder = _button.gameObject;
        return holder.activeSelf;
    }

    /// <summary>
    /// Subscribe button to Action by setting up proper listeners.
    /// </summary>
    /// <param name="_button">Button to subscribe</param>
    /// <param name="_callback">Action to be associated with it</param>
    private void SubcsribeButton(Button _button, Action _callback)
    {
        if (_button == null)
        {
            Debug.LogError("Отсутствует указатель на кнопку.");
            return;
        }

        // The lambda captures _callback by value; Start hands in one that reads
        // OnOkButtonClickCallback at each click.
        _button.onClick.AddListener(() => this.ExecuteCallbackAndClose(_callback));
    }
    
    public void Close()
    {
        // Lowered once per call. HelpPanel lowers the same counter when it closes.
        GlobalSettings.CurentRectLayer--;
        m_particles.SetActive(false);
        this.m_animatorField.enabled = false;
    }
    
    protected override void CorrectCanvasScaler()
    {
        base.CorrectCanvasScaler();
        var canvasScaler = base.GetComponent<CanvasScaler>();
        
        if(Game.Editions.Edition.HasData && Game.Editions.Edition.Data.IsDesktop)
        {
            // Desktop gets a reference resolution of 320 wide by 480 high, everything else 480 by
            // 320; the branch uses the same edition test as OnEnable.
            canvasScaler.referenceResolution = new Vector2(320f, 480f);
        }
        else
        {
            canvasScaler.referenceResolution = new Vector2(480f, 320f);
        }
        
    }

    #endregion // Controls

    #endregion // Methods: Base
}
