/*
 * Asset holding level tutorials. GetLevelTutorial returns the first one whose NameTutorial equals
 * the given name under ordinal, case-sensitive comparison, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialList", menuName = "Game/Tutorial/Tutorial List")]
    /// <summary>
    /// Класс списка обучений.
    /// </summary>
    public class TutorialList : ScriptableObject
    {
        [SerializeField] 
        private List<LevelTutorial> _levelTutorial = new List<LevelTutorial>();

        public LevelTutorial GetLevelTutorial(string name)
        {
            foreach (var tLevelTutorial in _levelTutorial)
            {
                if (tLevelTutorial.NameTutorial == name)
                {
                    return tLevelTutorial;
                }
            }
            return null;
        }
    }
}
