/*
 * Swaps the required Image between an on sprite and an off sprite; the state is write-only and
 * nothing but the sprite records it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    [RequireComponent(typeof(Image))]
    public sealed class PaginationIndicator : AComponent 
    {
        [SerializeField]
        private Sprite m_spriteOn;

        [SerializeField]
        private Sprite m_spriteOff;

        public bool IsOn
        {
            set
            {
                if (value)
                {
                    Image.sprite = m_spriteOn;
                }
                else
                {
                    Image.sprite = m_spriteOff;
                }
            }
        }
    }
}
