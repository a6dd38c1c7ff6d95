namespace Game.Panels
{
	using Data;
	using Services;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Панель ожидания.
	/// </summary>
	public sealed class WaitPanel : Panel
	{
	}
}
