using System.Collections.Generic;
using UnityEngine;

namespace Game.Tutorials
{
    /// <summary>
    /// One asset per level tutorial; TutorialList finds it by NameTutorial.
    /// </summary>
    [CreateAssetMenu(fileName = "LevelTutorial", menuName = "Game/Tutorial/Tutorial is Level")]
    /// <summary>
    /// Класс обучения расчитанного на уровень, в котором пояснительные диалоги чередуются с какими-то дейтсвиями.
    /// </summary>
    public class LevelTutorial : ScriptableObject
    {
        [SerializeField] 
        private string _nameTutorial;
        [SerializeField]
        private List<TutorialTurn> _tutorialTurns = new List<TutorialTurn>();

        public List<TutorialTurn> TutorialTurns => this._tutorialTurns;
        public string NameTutorial => this._nameTutorial;
    }

    /// <summary>
    /// Класс поворотного момента обучения, который и будет содержать диалог, фокус игроку...
    /// </summary>
    [System.Serializable]
    public class TutorialTurn
    {
        [SerializeField]
        private ETurnType _type;
        public ETurnType Type => this._type;

        [SerializeField] 
        private TutorialDialog _tutorialDialog;
        public TutorialDialog TutorialDialog => this._tutorialDialog;
       
        [SerializeField]
        private TutorialFocus _tutorialFocus;
        public TutorialFocus TutorialFocus => this._tutorialFocus;
    }

    /// <summary>
    /// Класс диалога обучения, который создает диалоговое окно для беседы.
    /// </summary>
    [System.Serializable]
    public class TutorialDialog
    {
        /// <summary>
        /// Кто будет изображен и будет говорить.
        /// </summary>
        [SerializeField] 
        private ECharacters _speaker;
        public ECharacters Speaker => this._speaker;
        
        /// <summary>
        /// Эмоции элли.
        /// </summary>
        
        [SerializeField] 
        private ECharacterEmotion _ellyEmotion;
        public ECharacterEmotion EllyEmotion => this._ellyEmotion;
        
        /// <summary>
        /// Эмоции монти
        /// </summary>
        [SerializeField] 
        private ECharacterEmotion _montyEmotion;
        
        public ECharacterEmotion MontyEmotion => this._montyEmotion;
        /// <summary>
        /// Ключ к локализации текста.
        /// </summary>
        [SerializeField]
        private string _localizationKey;

        /// <summary>
        /// The value is the localization key itself, not translated text.
        /// </summary>
        public string LocalizationText => this._localizationKey;

        /// <summary>
        /// Что подсветить в процессе диалога.
        /// </summary>
        [SerializeField]
        private DialogFocus[] _dialogFocus;

        public DialogFocus[] DialogFocus => this._dialogFocus;
    }

    /// <summary>
    /// Фокусы которые будут происходит в процессе диалога.
    /// </summary>
    [System.Serializable]
    public class DialogFocus
    {
        [SerializeField] 
        private EDialogFocusType _focusType;
        public EDialogFocusType Type => this._focusType;


        [SerializeField] 
        private int _numberObject;
        public int NumberObject => this._numberObject;

        /// <summary>
        /// Cells to highlight as vectors; how x and y map to column and row is decided by the code
        /// that reads them.
        /// </summary>
        [SerializeField] 
        private Vector2[] _chipsFocus;
        public Vector2[] ChipsFocus => this._chipsFocus;
    }

    /// <summary>
    /// Класс, который будет определять как игрок будет взаимодействовать в процессе обучения.
    /// </summary>
    [System.Serializable]
    public class TutorialFocus
    {
        [SerializeField] private EFocusType _typeFocus;

        [SerializeField]
        private int _numberFocusBooster;
        /// <summary>
        /// Какой бустер дать игроку.
        /// </summary>
        public int NumberFocusBooster => this._numberFocusBooster;

        [SerializeField] 
        private bool _hideDialog;
        /// <summary>
        /// Закрыть диалоговое окно по окончанию обучения.
        /// </summary>
        public bool HideDialog => this._hideDialog;
        
        [SerializeField] 
        private bool _hideDialogFocus;
        /// <summary>
        /// Закрыть диалоговое обучение.
        /// </summary>
        public bool HideDialogFocus => this._hideDialogFocus;
        
        
        
        /// <summary>
        /// Exposed as ChipsFocuses although the field is named _fieldFocuses.
        /// </summary>
        [SerializeField]
        private Vector2[] _fieldFocuses;
        /// <summary>
        /// На что нужно нажать игроку, чтобы завершить обучение.
        /// </summary>
        public Vector2[] ChipsFocuses => this._fieldFocuses;

        public EFocusType TypeFocusObject => this._typeFocus;

        [SerializeField]
        private Vector2[] _orderFocuses;
        /// <summary>
        /// Какой фокус на завершающий задач у порядка.
        /// </summary>
        public Vector2[] OrderFocuses => this._orderFocuses;
    }
}
