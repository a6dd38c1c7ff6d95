/*
 * Base for tutorials that sit on the same object as a Level. On Start it turns off level hints,
 * runs a subclass's DoBegin and then its DoEnd, restores the hints and removes itself. Subclasses
 * script their steps with the protected helpers below. These lock or unlock field cells, booster
 * buttons and the pause button, grant booster charges, highlight a chip as a solution and wait for
 * the field to settle. Booster buttons, the gameplay panel and the level are found on first use
 * and cached in fields.
 */
using Framework.Types;
using Game.Boosters;
using Game.Fields;
using Game.Levels;
using Game.Panels;
using Game.Chips;
using Game.Settings;
using Game.Types;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tutorials
{
    /// <summary>
    /// Класс <c>ATutorial</c> является абстрактным базовым классом
    /// для определённых обучений.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Level))]
    public abstract class ATutorial : AComponent
    {
        #region Fields

        /// <summary>
        /// Массив всех кнопок бустеров.
        /// </summary>
        private BoosterButton[] m_boosterButtonArray;
        /// <summary>
        /// Игровая панель.
        /// </summary>
        private GameplayPanel m_gameplayPanel;
        /// <summary>
        /// Уровень.
        /// </summary>
        private Level m_level;

        #endregion

        #region Properties
        /// <summary>
        /// Массив всех кнопок бустеров.
        /// </summary>
        protected BoosterButton[] BoosterButtonArray
        {
            // The array is searched for once and then cached. FindObjectsOfType returns only
            // active objects, so buttons created or activated later are not included.
            get
            {
                if (this.m_boosterButtonArray == null)
                {
                    this.m_boosterButtonArray = GameObject.FindObjectsOfType<BoosterButton>();
                }

                return this.m_boosterButtonArray;
            }
        }

        /// <summary>
        /// Игровая панель.
        /// </summary>
        private GameplayPanel GameplayPanel
        {
            get
            {
                // Unity's overloaded == also treats a destroyed panel as null, so a new search
                // runs once the cached panel is destroyed.
                if (this.m_gameplayPanel == null)
                {
                    this.m_gameplayPanel = FindObjectOfType<GameplayPanel>();
                }

                return this.m_gameplayPanel;
            }
        }

        /// <summary>
        /// Уровень.
        /// </summary>
        protected Level Level
        {
            get
            {
                if (this.m_level == null)
                {
                    // RequireComponent(typeof(Level)) keeps a Level on this object, so this lookup
                    // normally succeeds.
                    this.m_level = this.GetComponent<Level>();
                }

                return this.m_level;
            }
        }

        /// <summary>
        /// Игровое поле.
        /// </summary>
        protected SquareField SquareField
        {
            get
            {
                Level _level = this.Level;
                Field _field = _level.Field;
                // The as cast yields null when the level's field is not a SquareField, so the
                // helpers here need a level whose field is one.
                SquareField _squareField = _field as SquareField;
                return _squareField;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Метод вызывается перед обновлением компонента,
        /// если компонент включён.
        /// </summary>
        private void Start()
        {
            this.DoStart();
        }

        private IEnumerator DoShowSolutionRoutine(int _column, int _row)
        {
            SquareField _squareField = this.SquareField;
            // If no chip stands at that position, the routine ends at once without animating.
            Chip _chip = _squareField.GetChip(_column, _row);
            if (_chip != null)
            {
                ChipSettings _chipSettings = this.ChipSettings;
                float _chipSettingsChipSolutionDuration = _chipSettings.ChipSolutionDuration;

                Transform _chipTransform = _chip.Transform;
                _chipTransform.DoAnimationChipSolution(_chipSettingsChipSolutionDuration);

                // The lambda is re-checked every frame. The highlight lasts until the field is
                // destroyed or raises a flag to find solutions, update, shuffle or fill.
                yield return new WaitUntil(() => _squareField == null || _squareField.NeedFindSolutions || _squareField.NeedUpdate || _squareField.NeedShuffle || _squareField.NeedFill);

                // The chip may have been destroyed during the wait. Unity's == returns true for a
                // destroyed object, so its animations are stopped only if it still exists.
                if (_chip != null)
                {
                    GameObject _chipGameObject = _chip.gameObject;
                    _chipGameObject.StopAnimations();
                }
            }
        }

        private IEnumerator DoStartRoutine()
        {
            // Отключение кнопок подсказок.
            Level _level = this.Level;
            bool _levelHints = _level.Hints;
            // Hints stay off for the whole tutorial, and the saved value is put back only after
            // DoEnd finishes.
            _level.Hints = false;

            // Each yield waits for the YieldInstruction the subclass returns, so DoEnd starts only
            // after DoBegin's work completes. A null return waits a single frame.
            yield return this.DoBegin();
            yield return this.DoEnd();

            // Включение кнопок подсказок.
            _level.Hints = _levelHints;

            // Destroys only this tutorial component, not the level object, so its Start does not
            // run again.
            Object.Destroy(this);
        }

        private IEnumerator DoWaitFieldUpdateRoutine()
        {
            SquareField _squareField = this.SquareField;

            // Задержка 0,2 секунд.
            for (float _delay = 0.2f; _delay > 0.0f;)
            {
                if (_squareField.IsLocked)
                {
                    _delay = 0.2f;
                }

                yield return null;

                _delay -= Time.deltaTime;
            }
        }

        protected abstract YieldInstruction DoBegin();

        protected abstract YieldInstruction DoEnd();

        /// <summary>
        /// Runs the highlight as its own coroutine; yielding on the result waits until the field
        /// flags a change.
        /// </summary>
        protected YieldInstruction DoShowSolution(int _column, int _row)
        {
            return this.StartCoroutine(this.DoShowSolutionRoutine(_column, _row));
        }

        private YieldInstruction DoStart()
        {
            return this.StartCoroutine(this.DoStartRoutine());
        }

        protected YieldInstruction DoWaitFieldUpdate()
        {
            return this.StartCoroutine(this.DoWaitFieldUpdateRoutine());
        }

        /// <summary>
        /// Returns the first button in the cached array whose behavior matches. With no match, or
        /// an empty array, the out value is null and the result is false.
        /// </summary>
        private bool FindBoosterButton(EBoosterBehavior _boosterBehavior, out BoosterButton _boosterButton)
        {
            BoosterButton[] _boosterButtonArray = this.BoosterButtonArray;
            int _boosterButtonCount = _boosterButtonArray.Length;

            if (_boosterButtonCount > 0)
            {
                for (int _boosterButtonIndex = 0; _boosterButtonIndex < _boosterButtonCount; _boosterButtonIndex++)
                {
                    BoosterButton _boosterButton2 = _boosterButtonArray[_boosterButtonIndex];
                    EBoosterBehavior _boosterBehavior2 = _boosterButton2.BoosterBehavior;

                    if (_boosterBehavior2 == _boosterBehavior)
                    {
                        _boosterButton = _boosterButton2;
                        return true;
                    }
                }
            }

            _boosterButton = null;
            return false;
        }

        /// <summary>
        /// Wraps GetCell so that callers can branch on whether a cell exists at that position.
        /// </summary>
        private bool FindCell(int _column, int _row, out Cell _cell2)
        {
            SquareField _squareField = this.SquareField;
            Cell _cell = _squareField.GetCell(_column, _row);
            if (_cell == null)
            {
                _cell2 = null;
                return false;
            }
            else
            {
                _cell2 = _cell;
                return true;
            }
        }

        protected void LockBooster(EBoosterBehavior _boosterBehavior)
        {
            BoosterButton _boosterButton = null;
            if (this.FindBoosterButton(_boosterBehavior, out _boosterButton))
            {
                Button _button = _boosterButton.Button;
                _button.interactable = false;
            }
        }

        protected void LockBoosters()
        {
            BoosterButton[] _boosterButtonArray = this.BoosterButtonArray;
            int _boosterButtonCount = _boosterButtonArray.Length;

            if (_boosterButtonCount > 0)
            {
                for (int _boosterButtonIndex = 0; _boosterButtonIndex < _boosterButtonCount; _boosterButtonIndex++)
                {
                    BoosterButton _boosterButton = _boosterButtonArray[_boosterButtonIndex];
                    Button _button = _boosterButton.Button;
                    _button.interactable = false;
                }
            }
        }

        protected void LockCell(int _column, int _row)
        {
            Cell _cell = null;
            if (this.FindCell(_column, _row, out _cell))
            {
                // Positions without a cell are skipped silently.
                _cell.Locked = true;
            }
        }

        protected void LockPauseButton()
        {
            // Goes through the cached GameplayPanel, so a panel must exist in the scene when the
            // pause button is locked or unlocked.
            this.GameplayPanel.PauseButtonInteractable = false;
        }

        /// <summary>
        /// Visits every column and row index within the field's counts. LockCell ignores positions
        /// that have no cell, so holes in the grid are allowed.
        /// </summary>
        protected void LockCells()
        {
            SquareField _squareField = this.SquareField;
            int _columnCount = _squareField.ColumnCount;
            int _rowCount = _squareField.RowCount;

            for (int _column = 0; _column < _columnCount; _column++)
            {
                for (int _row = 0; _row < _rowCount; _row++)
                {
                    this.LockCell(_column, _row);
                }
            }
        }

        /// <summary>
        /// Adds _count to the button's Count1 and leaves Count0 alone; for example, a Count1 of 2
        /// plus a _count of 3 gives 5. A negative _count lowers it, and no bound is applied.
        /// </summary>
        protected void AddBooster(EBoosterBehavior _boosterBehavior, int _count)
        {
            BoosterButton _boosterButton = null;
            if (this.FindBoosterButton(_boosterBehavior, out _boosterButton))
            {
                int _c;
                _c = _boosterButton.Count1;
                _c += _count;
                _boosterButton.Count1 = _c;
            }
        }


        protected void UnlockBooster(EBoosterBehavior _boosterBehavior)
        {
            BoosterButton _boosterButton = null;
            if (this.FindBoosterButton(_boosterBehavior, out _boosterButton))
            {
                // Unlike UnlockBoosters, this enables the button only when Count0 or Count1 holds
                // a charge, so a booster with both at zero stays disabled.
                if (_boosterButton.Count0 > 0 || _boosterButton.Count1 > 0)
                {
                    Button _button = _boosterButton.Button;
                    _button.interactable = true;
                }
            }
        }

        /// <summary>
        /// Enables every cached booster button, whether or not it has charges.
        /// </summary>
        protected void UnlockBoosters()
        {
            BoosterButton[] _boosterButtonArray = this.BoosterButtonArray;
            int _boosterButtonCount = _boosterButtonArray.Length;

            if (_boosterButtonCount > 0)
            {
                for (int _boosterButtonIndex = 0; _boosterButtonIndex < _boosterButtonCount; _boosterButtonIndex++)
                {
                    BoosterButton _boosterButton = _boosterButtonArray[_boosterButtonIndex];
                    Button _button = _boosterButton.Button;
                    _button.interactable = true;
                }
            }
        }

        protected void UnlockCell(int _column, int _row)
        {
            SquareField _squareField = this.SquareField;
            Cell _cell = _squareField.GetCell(_column, _row);
            if (_cell != null)
            {
                _cell.Locked = false;
            }
        }

        protected void UnlockCells()
        {
            SquareField _squareField = this.SquareField;
            int _columnCount = _squareField.ColumnCount;
            int _rowCount = _squareField.RowCount;

            for (int _column = 0; _column < _columnCount; _column++)
            {
                for (int _row = 0; _row < _rowCount; _row++)
                {
                    this.UnlockCell(_column, _row);
                }
            }
        }

        protected void UnlockPauseButton()
        {
            this.GameplayPanel.PauseButtonInteractable = true;
        }

        #endregion
    }
}
