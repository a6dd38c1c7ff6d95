/*
 * Runs a scripted level tutorial as a chain of coroutines. DoBegin locks the field, the pause
 * button and the boosters, loads the named LevelTutorial from the TutorialList content and plays
 * its turns in order. A turn can show a dialog and wait for a click, focus chips or a booster and
 * wait for the player's move, or wait for a booster drop. Highlights are drawn through the lazily
 * shown TutorialPanel, and waits on the player use the Wait* yield instructions, which listen on
 * EventServiceProvider. DoEnd clears ShowDialogs, hides the panel and lifts every lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


using Game.Boosters;
using Game.Events;
using Game.Fields;
using Game.Panels;
using Game.Services;
using Game.Chips;


using Framework.Events;
using Game.Slots;
using Game.Types;



namespace Game.Tutorials
{
	public class TutorialSystem : ATutorial
	{
		/// <summary>
		/// InitiationTutorial replaces this with the list loaded from content, so the serialized
		/// value is not the one read.
		/// </summary>
		[SerializeField]
		private TutorialList _tutorialList;

		private string _tutorialName;
		private List<TutorialTurn> _curentTutorial;
		private TutorialPanel _tutorialPanel;

		/// <summary>
		/// Index of the last turn started, where -1 means none yet. It lives on the component and
		/// is not reset between runs.
		/// </summary>
		private int _curentStep = -1;
		private int _customers;
		private CustomerMark[] _customerMark;
		private CustomersGameplayPanel _gamePanel;

		/// <summary>
		/// Shows the panel whenever the cached reference is null or refers to a destroyed object,
		/// so reading this after HideTutorialPanel can bring the panel back.
		/// </summary>
		private TutorialPanel TutorialPanel
		{
			get
			{
				if (!_tutorialPanel)
				{
					ShowTutorialPanel();
				}
				return _tutorialPanel;
			}
		}

		/// <summary>
		/// A cached value below 1 counts as unset and is read again from the counter's MaxValue.
		/// </summary>
		private int Customers
		{
			get
			{
				if (_customers < 1)
				{
					_customers = GamePanel.CustomersGameplay.CustomersCounter.MaxValue;
				}
				return _customers;
			}

		}

		private CustomersGameplayPanel GamePanel
		{
			get
			{
				if (_gamePanel == null)
				{
					_gamePanel = FindObjectOfType<CustomersGameplayPanel>();
				}
				return _gamePanel;
			}

		}

		private CustomerMark[] CustomersMark
		{
			get
			{
				if (_customerMark == null)
				{
					_customerMark = FindObjectsOfType<CustomerMark>();
				}
				return _customerMark;
			}

		}

		public string TutorialName
		{
			private get
			{
				return _tutorialName;
			}
			set
			{
				_tutorialName = value;
			}
		}



		/// <summary>
		/// Index of the last turn, not the count: 3 turns give 2.
		/// </summary>
		private int CountTutorial
		{
			get
			{
				return _curentTutorial.Count - 1;
			}
		}



		/// <summary>
		/// The locks are applied before the coroutine starts, so the player cannot act while the
		/// tutorial loads. The returned Coroutine lets the caller wait for all turns.
		/// </summary>
		protected override YieldInstruction DoBegin()
		{
			SetGamePlayLock(true);
			LockBoosters();

			return StartCoroutine(InitiationTutorial(TutorialName));
		}

		/// <summary>
		/// Clearing ShowDialogs makes any later InitiationTutorial exit at once.
		/// </summary>
		protected override YieldInstruction DoEnd()
		{
			GameServiceProvider.ShowDialogs = false;

			HideTutorialPanel();
			UnlockBoosters();
			SetGamePlayLock(false);

			return null;
		}


		/// <summary>
		/// Prints a message and stops when dialogs are off, the name is not in the list, or the
		/// tutorial has no turns. Only otherwise is _curentTutorial set and played.
		/// </summary>
		private IEnumerator InitiationTutorial(string name)
		{
			if (!GameServiceProvider.ShowDialogs)
			{
				yield break;
			}

			_tutorialList = ContentServiceProvider.Create<TutorialList>("Tutorial/TutorialList", false);

			LevelTutorial tutorial = _tutorialList.GetLevelTutorial(name);

			if (tutorial == null)
			{
				print("Обучение с таким именем не найдено");
				yield break;
			}

			List<TutorialTurn> tutorialTurns = tutorial.TutorialTurns;

			if (tutorialTurns.Count == 0)
			{
				print("Найденное обучение не содержит шагов");
				yield break;
			}

			_curentTutorial = tutorialTurns;
			yield return StartCoroutine(StartTutorial());

		}



		/// <summary>
		/// The index is incremented before use, so starting from -1 the loop visits
		/// 0..CountTutorial. With 3 turns it plays 0, 1 and 2, and each turn finishes before the
		/// next starts.
		/// </summary>
		private IEnumerator StartTutorial()
		{
			while (_curentStep < CountTutorial)
			{
				_curentStep++;
				TutorialTurn curentTurn = _curentTutorial[_curentStep];
				yield return StartCoroutine(TurnInterpritator(curentTurn));
			}

			yield return null;

		}



		/// <summary>
		/// A turn type outside these three does nothing and moves on after one frame.
		/// </summary>
		private IEnumerator TurnInterpritator(TutorialTurn step)
		{


			ETurnType type = step.Type;

			switch (type)
			{
				case ETurnType.Dialog:
					yield return StartCoroutine(DisplayTutorialDialog(step.TutorialDialog));
					break;
				case ETurnType.Focus:
					yield return StartCoroutine(TutorialFocusInterpritator(step.TutorialFocus));
					break;
				case ETurnType.DropedBooster:
					yield return StartCoroutine(TutorialBoosterDropWaiter());
					break;
			}

			yield return null;
		}

		/// <summary>
		/// The click handler is attached before the dialog and its focus areas appear, so a click
		/// at any point after that ends the wait. It is detached afterwards so later clicks no
		/// longer set this closure's flag.
		/// </summary>
		private IEnumerator DisplayTutorialDialog(TutorialDialog dialog)
		{
			SetFadeVisible(true);

			bool onClickOnPanel = false;

			Action onClickOnPanelDelegate = () => { onClickOnPanel = true; };
			TutorialPanel.OnClickOnPanel += onClickOnPanelDelegate;

			// DisplayDialog clears older masks first, so focus areas have to be created after it.
			TutorialPanel.DisplayDialog(dialog);

			if(dialog.DialogFocus.Length != 0)
			{
				yield return StartCoroutine(CreatTutorialFocus(dialog.DialogFocus));
			}


			yield return new WaitUntil(() =>
			{
				return onClickOnPanel;
			});


			TutorialPanel.OnClickOnPanel -= onClickOnPanelDelegate;

			yield return null;
		}

		/// <summary>
		/// Builds every highlight listed for the dialog. Chip focuses use 1-based cell coordinates,
		/// Customer uses NumberObject as a 1-based mark index, and Boosters maps NumberObject
		/// through TypeBooster. Unknown types print a message and are skipped.
		/// </summary>
		private IEnumerator CreatTutorialFocus(DialogFocus[] dialogFocus)
		{

			foreach (DialogFocus focus in dialogFocus)
			{
				switch (focus.Type)
				{
					case EDialogFocusType.Chips:
						yield return StartCoroutine(CreateFocus(focus.ChipsFocus));
						break;

					case EDialogFocusType.Customer:
						DisplayCustomer(focus.NumberObject);
						break;
					case EDialogFocusType.Boosters:
						EBoosterBehavior type = TypeBooster(focus.NumberObject);
						TutorialPanel.CreateFadeOutAreaOnBooster(type);
						break;
					case EDialogFocusType.CustomerCounter:
						TutorialPanel.CreateFadeOutAreaOnRemainingCustomersMonitor();

						break;
					default:
						print("неизвестный тип фокуса");
						break;

				}
			}

			yield return null;


		}

		/// <summary>
		/// When the scene has no DropBoosters, the turn is skipped. Otherwise the panel is hidden
		/// and gameplay is unlocked until a booster-drop event arrives; then the drop values are
		/// set back and the field is locked again.
		/// </summary>
		private IEnumerator TutorialBoosterDropWaiter()
		{
			DropBoosters boosterDropedSystem = FindObjectOfType<DropBoosters>();

			if (boosterDropedSystem)
			{
				HideTutorialPanel();
				// Passes 200 for the first booster, 0 for the other two, and the level's customer
				// count.
				SetNewDropChance(boosterDropedSystem, 200, 0, 0, Customers);

				SetGamePlayLock(false);
				var eventProvider = EventServiceProvider;
				yield return new WaitBoosterDroped(eventProvider);

				// setup default chance
				SetNewDropChance(boosterDropedSystem, 15, 10, 5, 3);
				SetGamePlayLock(true);
			}

			yield return null;
		}

		/// <summary>
		/// Writes the values into the shared ChanceSettings, then calls CalculateFloor after each
		/// change.
		/// </summary>
		private void SetNewDropChance(DropBoosters dropSyst, int boost1, int boost2, int boost3, int customer)
		{
			DropChanceBoosters drop = dropSyst.ChanceSettings;
			drop.SetDropChanceBoosters(boost1, boost2, boost3, customer);

			dropSyst.CalculateFloor();
		}

		/// <summary>
		/// Numbers outside 1..3, such as 0 or 4, print a message and fall back to UltraBlast.
		/// </summary>
		private EBoosterBehavior TypeBooster(int number)
		{
			switch (number)
			{
				case 1:
					return EBoosterBehavior.UltraBlast;

				case 2:
					return EBoosterBehavior.CrossBlast;
				case 3:
					return EBoosterBehavior.TwoMagnetChips;
				default:
					print("Бустер не определён в свиче, вернём первый");
					return EBoosterBehavior.UltraBlast;
			}
		}

		/// <summary>
		/// number is a 1-based index into the cached CustomerMark array. The mask is raised 1.5
		/// units above the mark and sized 2.5 by 4. Nothing happens when no marks exist.
		/// </summary>
		private void DisplayCustomer(int number)
		{
			if (CustomersMark.Length == 0)
			{
				return;
			}

			CustomerMark remainmark = CustomersMark[number - 1];

			Vector3 position = remainmark.gameObject.transform.position;
			position += new Vector3(0, 1.5f, 0);

			Vector2 size = new Vector2(2.5f, 4f);

			TutorialPanel.CreateFadeOutArea(position, size);
		}

		/// <summary>
		/// Focus types other than Chips and Booster finish at once.
		/// </summary>
		private IEnumerator TutorialFocusInterpritator(TutorialFocus focus)
		{
			EFocusType focusType = focus.TypeFocusObject;

			switch (focusType)
			{
				case EFocusType.Chips:
					yield return StartCoroutine(DisplayChipsTutorialFocus(focus));
					break;
				case EFocusType.Booster:
					yield return StartCoroutine(DisplayBoosterTutorialFocus(focus));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The order of steps matters: highlight the focus cells, hint and unlock the solution
		/// cells, wait for a chip to be destroyed, lock those same cells again, hide the fade, then
		/// pause 1.7 seconds before the next turn.
		/// </summary>
		private IEnumerator DisplayChipsTutorialFocus(TutorialFocus focus)
		{
			Vector2[] focusFields = focus.ChipsFocuses;
			Vector2[] orderField = focus.OrderFocuses;

			// HideDialogFocus removes masks left by the preceding dialog before the new cells are
			// highlighted.
			TutorialPanel.SetVisiblyDialog(!focus.HideDialog);
			if (focus.HideDialogFocus)
			{
				TutorialPanel.DestroyFadeOutObjects();
			}

			yield return StartCoroutine(CreateFocus(focusFields));

			yield return StartCoroutine(ShowSolution(orderField));

			var eventServiceProvider = EventServiceProvider;
			yield return new WaitChipDestroy(eventServiceProvider);

			yield return StartCoroutine(LockField(orderField));
			SetFadeVisible(false);
			yield return new WaitForSeconds(1.7f);

			yield return null;
		}

		/// <summary>
		/// Unlocks and highlights only the chosen booster, then waits until it is the selected
		/// button. If chip focuses are given, the booster is locked again, and the listed cells are
		/// highlighted, unlocked, and locked again once a chip is destroyed.
		/// </summary>
		private IEnumerator DisplayBoosterTutorialFocus(TutorialFocus focus)
		{
			int number = focus.NumberFocusBooster;
			EBoosterBehavior type = TypeBooster(focus.NumberFocusBooster);

			TutorialPanel.SetVisiblyDialog(!focus.HideDialog);
			UnlockBooster(type);

			TutorialPanel.CreateFadeOutAreaOnBooster(type);

			var eventServiceProvider = EventServiceProvider;
			yield return new WaitBoosterSelect(type);
			if (focus.ChipsFocuses.Length > 0)
			{
				LockBooster(type);
				TutorialPanel.DestroyFadeOutObjects();

				yield return StartCoroutine(CreateFocus(focus.ChipsFocuses));
				yield return StartCoroutine(ShowSolution(focus.ChipsFocuses));

				yield return new WaitChipDestroy(eventServiceProvider);
				yield return StartCoroutine(LockField(focus.ChipsFocuses));
			}
		}

		/// <summary>
		/// Coordinates are 1-based and truncated: (3, 2) marks column 2, row 1. An empty array
		/// returns without waiting a frame.
		/// </summary>
		private IEnumerator CreateFocus(Vector2[] focusField)
		{
			if (focusField.Length == 0)
			{
				yield break;
			}

			foreach (Vector2 focus in focusField)
			{
				int x = (int)focus.x - 1;
				int y = (int)focus.y - 1;
				TutorialPanel.CreateFadeOutAreaOnCell(x, y);
			}

			yield return null;
		}

		/// <summary>
		/// Each listed cell gets DoShowSolution and is unlocked; LockField later locks the same
		/// coordinates again.
		/// </summary>
		private IEnumerator ShowSolution(Vector2[] order)
		{
			if (order.Length == 0)
			{
				yield break;

			}
			foreach (Vector2 focus in order)
			{
				int x = (int)focus.x - 1;
				int y = (int)focus.y - 1;
				DoShowSolution(x, y);
				UnlockCell(x, y);
			}

			yield return null;

		}

		private IEnumerator LockField(Vector2[] order)
		{
			if (order.Length == 0)
			{
				yield break;

			}
			foreach (Vector2 focus in order)
			{
				int x = (int)focus.x - 1;
				int y = (int)focus.y - 1;
				LockCell(x, y);
			}

			yield return null;

		}

		/// <summary>
		/// Hides only an existing panel. DoHidePanel writes back into _tutorialPanel through its
		/// out parameter.
		/// </summary>
		private void HideTutorialPanel()
		{
			if (_tutorialPanel)
			{
				var uiServiceProvider = UIServiceProvider;
				uiServiceProvider.DoHidePanel<TutorialPanel>(EHideAnimation.None, out _tutorialPanel);
			}
		}

		/// <summary>
		/// Shows the panel only when none is cached; the out parameter stores the instance that
		/// TutorialPanel returns.
		/// </summary>
		private void ShowTutorialPanel()
		{
			if (_tutorialPanel == null)
			{
				var uiServiceProvider = UIServiceProvider;
				uiServiceProvider.DoShowPanel<TutorialPanel>(EShowAnimation.None, false, out _tutorialPanel);
			}
		}

		/// <summary>
		/// Toggles the fade root, which is also the parent of every mask, so hiding it hides the
		/// masks too.
		/// </summary>
		private void SetFadeVisible(bool vicsible)
		{
			TutorialPanel.FadeInAreaTransform.gameObject.SetActive(vicsible);
		}

		/// <summary>
		/// Sets TutorialBlockFindSolution together with the cell and pause-button locks, so the
		/// three always change together.
		/// </summary>
		private void SetGamePlayLock(bool isLock)
		{
			if (isLock)
			{
				SquareField.TutorialBlockFindSolution = true;
				LockCells();
				LockPauseButton();
			}
			else
			{
				SquareField.TutorialBlockFindSolution = false;
				UnlockCells();
				UnlockPauseButton();
			}
		}

	}
}
