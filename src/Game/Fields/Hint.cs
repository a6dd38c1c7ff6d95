using UnityEngine;
using Framework.Types;
using Game.Chips;
using System;
using Game.Settings;
using System.Collections;
using Game.Types;

namespace Game.Fields
{
	/// <summary>
	/// Представляет Подсказку, обеспечивающую отображение и очистку фишек, являющихся решением.
	/// </summary>
	[Serializable]
	public sealed class Hint
	{
		/// <summary>
		/// Настройки фишек.
		/// </summary>
		[UnityEngine.SerializeField]
		private ChipSettings m_chipSettings;
		/// <summary>
		/// Решение.
		/// </summary>
		[UnityEngine.SerializeField]
		private Solution m_solution;

		/// <summary>
		/// Возвращает настройки фишек.
		/// </summary>
		public ChipSettings ChipSettings { get { return m_chipSettings; } }
		/// <summary>
		/// Возвращает или задает решение.
		/// </summary>
		public Solution Solution
		{
			get { return m_solution; }
			set { m_solution = value; }
		}

		/// <summary>
		/// Выполняет процедуру отображения фишек, являющихся решением.
		/// </summary>
		private IEnumerator DoShowRoutine(Field _field, Solution _solution)
		{
			// Set before the wait so Show can detect that this solution is already displayed and
			// Hide can stop it while the routine is waiting.
			Solution = _solution;
			ChipSettings _chipSettings = ChipSettings;
			float _chipSettingsChipSolutionDuration = _chipSettings.ChipSolutionDuration;
			Chip _chip0 = _solution.FirstChip;
			Transform _chip0Transform = _chip0.Transform;
			_chip0Transform.DoAnimationChipSolution(_chipSettingsChipSolutionDuration);
			Chip _chip1 = _solution.SecondChip;
			Transform _chip1Transform = _chip1.Transform;
			_chip1Transform.DoAnimationChipSolution(_chipSettingsChipSolutionDuration);
			// Pulses until the field is gone or asks for any search, update, shuffle or fill, i.e.
			// until the board changes.
			yield return new WaitUntil(()
				=> _field == null || _field.NeedFindSolutions || _field.NeedUpdate || _field.NeedShuffle || _field.NeedFill);
			// A Unity null check, so a chip destroyed while waiting is skipped; the scale reset
			// undoes whatever scale the pulse left behind.
			if (_chip0 != null)
			{
				GameObject _chip0GameObject = _chip0.gameObject;
				_chip0GameObject.StopAnimations();
				_chip0GameObject.transform.localScale = Vector3.one;
			}
			if (_chip1 != null)
			{
				GameObject _chip1GameObject = _chip1.gameObject;
				_chip1GameObject.StopAnimations();
				_chip1GameObject.transform.localScale = Vector3.one;
			}
			// Cleared unconditionally, even if Hide or a newer Show already replaced Solution
			// while this routine waited.
			Solution = null;
		}

		/// <summary>
		/// Отображает фишки, являющиеся решением. Возвращает false, если это решение уже отображается
		/// или одна из его фишек является нулем, в противном случае скрывает текущее решение, запускает
		/// отображение нового и возвращает true.
		/// </summary>
		public bool Show(Field _field, Solution _solution)
		{
			Solution _currentSolution = Solution;
			// Reference comparison: an equal but separate Solution object is treated as new and
			// restarts the hint.
			if (_currentSolution == _solution)
				return false;
			// Stops the previous pair's animations before the null checks, so the old hint is
			// cleared even when the new one is rejected.
			if (_currentSolution != null)
				Hide();
			Chip _chip0 = _solution.FirstChip;
			if (_chip0 == null)
				return false;
			Chip _chip1 = _solution.SecondChip;
			if (_chip1 == null)
				return false;
			// The coroutine runs on the field, so it stops if the field is disabled or destroyed.
			_field.StartCoroutine(DoShowRoutine(_field, _solution));
			return true;
		}

		/// <summary>
		/// Очищает фишки, являющиеся решением. Возвращает false, если решение является нулем,
		/// в противном случае останавливает анимации фишек решения, сбрасывает решение и возвращает true.
		/// </summary>
		public bool Hide()
		{
			// Unlike the routine, Hide does not reset localScale, so a chip may stay at the scale
			// the animation reached.
			Solution _currentSolution = Solution;
			if (_currentSolution == null)
				return false;
			Chip _chip0 = _currentSolution.FirstChip;
			if (_chip0 != null)
			{
				GameObject _chip0GameObject = _chip0.gameObject;
				_chip0GameObject.StopAnimations();
			}
			Chip _chip1 = _currentSolution.SecondChip;
			if (_chip1 != null)
			{
				GameObject _chip1GameObject = _chip1.gameObject;
				_chip1GameObject.StopAnimations();
			}
			Solution = null;
			return true;
		}
	}
}
