/*
 * Hides one of two star images on request by changing only its color, so the image objects stay
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    public class BlenderStar : MonoBehaviour
    {
        [SerializeField]
        private Image m_star02;

        [SerializeField]
        private Image m_star03;

        private Image m_targetImage;
        
        public Image Star02 { get { return m_star02; } }

        public Image Star03 { get { return m_star03; } }

        /// <summary>
        /// Sets the color to white with zero alpha, which replaces any tint. Only 2 and 3 are
        /// handled; any other number changes nothing and only writes a debug log message.
        /// </summary>
        public void HidenStar(int number)
        {
            if(number == 3)
            {
                Star03.color = new Color(1,1,1,0);
            }
            else if (number == 2)
            {
                Star02.color = new Color(1,1,1,0);
            }
            else
            {
                Debug.Log("Передан неверный номер звезды");
            }
        }
    }
}
