/*
 * Shows and hides panels by type with an EShowAnimation or EHideAnimation and returns a
 * YieldInstruction to wait on. It also exposes anchor positions at the middle center and the four
 * edge midpoints, plus a PanelsTransform.
 */
using System;
using Game.Panels;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game.Services {
	public interface IUIServiceProvider : IServiceProvider {
		Vector3 MiddleCenterPosition { get; }
		Vector3 TopCenterposition { get; }
		Vector3 MiddleLeftPosition { get; }
		Vector3 BottomCenterPosition { get; }
		Vector3 MiddleRightPosition { get; }
		Transform PanelsTransform { get; }
		YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation) where T : Panel;
		/// <summary>
		/// The hide overloads either take the panel instance to hide or hand back, through out, the
		/// panel that was hidden.
		/// </summary>
		YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation, T _panel) where T : Panel;
		YieldInstruction DoHidePanel<T>(EHideAnimation _hideAnimation, out T _panel) where T : Panel;
		/// <summary>
		/// _asModal defaults to true only in this overload; the overload with out requires it
		/// explicitly.
		/// </summary>
		YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation, bool _asModal = true) where T : Panel;
		YieldInstruction DoShowPanel<T>(EShowAnimation _showAnimation, bool _asModal, out T _panel) where T : Panel;
	}
}
