/*
 * Asset that maps a character and emotion pair to a sprite. GetEmotionsSprite finds the character
 * entry by its ECharacters value, and that entry then finds the emotion's sprite. Both lookups are
 * linear scans that stop at the first match, so duplicate entries after it are never used. On a
 * miss, each lookup logs a message and returns null.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Game.Tutorials
{
    [CreateAssetMenu(fileName = "CharacterEmotions", menuName = "Game/Tutorial/Character Emotions")]
    /// <summary>
    /// Класс настроек для эмоций героя.
    /// </summary>
    public sealed class CharacterEmotionSettings : ScriptableObject
    {
        [SerializeField]
        private List<Character> _character = new List<Character>();

        public Sprite GetEmotionsSprite(ECharacters nameCharacter, ECharacterEmotion emotion)
        {
            foreach (var cCharacter in _character)
            {
                if (cCharacter.Name == nameCharacter)
                {
                    return cCharacter.GetEmotionSprite(emotion);
                }
            }

            // Reached when no entry has this name, including when the list is empty.
            Debug.Log("Character not Find");
            return null;
        }

    }

    /// <summary>
    /// Класс Character, настроек для определения поведения.
    /// </summary>
    [System.Serializable]
    public class Character
    {
        [SerializeField]
        private ECharacters _name;
        public ECharacters Name => _name;
        
        [SerializeField] 
        private List<CharacterEmotions> _emotions = new List<CharacterEmotions>();

        /// <summary>
        /// Returns the sprite field as stored, which is null if none was assigned in the inspector.
        /// </summary>
        public Sprite GetEmotionSprite(ECharacterEmotion emotionName)
        {
            foreach (var cEmotion in _emotions)
            {
                if (cEmotion.EmotionName == emotionName)
                {
                    return cEmotion.EmotionSprite;
                }
            }

            // A null returned here also passes straight through GetEmotionsSprite.
            Debug.Log("Emotion in Character not Find");
            return null;
        }
    }


    /// <summary>
    /// Класс CharacterEmotions, настроек для определения эмоции.
    /// </summary>
    [System.Serializable]
    public class CharacterEmotions
    {
        [SerializeField]
        private ECharacterEmotion _emotionName;

        public ECharacterEmotion EmotionName => this._emotionName;

        [SerializeField]
        private Sprite _emotionSprite;

        public Sprite EmotionSprite => this._emotionSprite;
    }
}
