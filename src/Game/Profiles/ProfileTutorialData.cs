/*
 * Records whether the tutorial with a given id has been shown. Profile creates one record per id
 * on first lookup.
 */
using System;
using UnityEngine;

namespace Game.Profiles
{
	[Serializable]
	public sealed class ProfileTutorialData
	{
		[SerializeField]
		private string m_tutorialId;
		[SerializeField]
		private bool m_isShown;
		
		public string TutorialId
		{
			get => m_tutorialId;
			set => m_tutorialId = value;
		}

		public bool IsShown
		{
			get => m_isShown;
			set => m_isShown = value;
		}
	}
}
