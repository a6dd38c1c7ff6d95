/*
 * Reveals the win panel's stars one after another. On WinPanel's OnStarsShowing it sets how many
 * stars to show and starts a coroutine that, frame by frame, fades the current star in, growing it
 * and then shrinking it, and moves to the next star once it is almost opaque.
 */
using Game.Panels;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StarsShower : MonoBehaviour
{
    #region Fields inspector

    /// <summary>
    /// Scale change per second for the current star: added while its alpha is below 0.5, subtracted
    /// after.
    /// </summary>
    [SerializeField]
    [Range(0f, 2f)]
    private float m_hightScale;

    /// <summary>
    /// Alpha gained per second; at 2, a star fades from 0 to full in about half a second.
    /// </summary>
    [SerializeField]
    [Range(0f, 4f)]
    private float m_speedShow;

    /// <summary>
    /// Панель с окончанием уровня.
    /// </summary>
    [SerializeField]
    private WinPanel m_WinPanel;

    [SerializeField]
    private Image[] m_starsImages;

    #endregion

    #region Private fields

    private bool isShowStars = false;
    private int starsCount;
    private int curentNumber;

    #endregion

    #region Properties

    /// <summary>
    /// Окно с окончанием уровня.
    /// </summary>
    private WinPanel WinPanel
    {
        get
        {
            if (m_WinPanel == null)
            {
                // When nothing is assigned in the inspector, the panel is found by a scene search
                // and the result is cached.
                m_WinPanel = FindObjectOfType<WinPanel>();
            }
            return m_WinPanel;
        }
    }

    /// <summary>
    /// Установить количество звёзд для показа.
    /// </summary>
    private int StarCount
    {
        set
        {
            // A count of zero or less leaves the index, count and flag unchanged.
            if (value > 0)
            {
                curentNumber = 0;
                starsCount = value;
                isShowStars = true;
            }
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Реагирование на активацию <see cref="GameObject"/>.
    /// </summary>
    private void OnEnable()
    {
      WinPanel.OnStarsShowing += ShowerStars;
    }

    /// <summary>
    /// Реагирование на деактивацию <see cref="GameObject"/>.
    /// </summary>
    private void OnDisable()
    {
      WinPanel.OnStarsShowing -= ShowerStars;
    }

    private void ShowerStars(int _count)
    {
        StarCount = _count;
        StartCoroutine(ShowStars());
    }

    private IEnumerator ShowStars()
    {
        while (isShowStars)
        {
            if (m_starsImages[curentNumber].color.a < 0.5f)
            {
                var scale = m_starsImages[curentNumber].transform.localScale.x + m_hightScale * Time.deltaTime;
                m_starsImages[curentNumber].transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                var scale = m_starsImages[curentNumber].transform.localScale.x - m_hightScale * Time.deltaTime;
                m_starsImages[curentNumber].transform.localScale = new Vector3(scale, scale, scale);
            }

            var alpha = m_starsImages[curentNumber].color.a + m_speedShow * Time.deltaTime;
            // The colour is rebuilt as white, so any tint is replaced while alpha rises.
            m_starsImages[curentNumber].color = new Color(1f, 1f, 1f, alpha);
            if (m_starsImages[curentNumber].color.a > 0.99f)
            {
                isShowStars = false;
                // With a count of 3, the index goes 0, 1, 2, and the loop ends when the third star
                // passes 0.99 alpha.
                if (curentNumber < starsCount-1)
                {
                    curentNumber++;
                    isShowStars = true;
                }
            }

            yield return null;
        }

        yield return null;
    }

    #endregion
}
