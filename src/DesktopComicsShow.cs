/*
 * Shows three comic frames one after another, fading each in at a preset horizontal position with
 * a pause between frames, while input clicks speed up, skip or end the sequence. StartShow
 * computes the positions and runs FramePusher, which chains ShowFrame and Waiter. The click
 * handler reads the shared isShowing and isWait flags to choose between quickening the fade,
 * cutting the pause short, or firing isFinish once both flags are false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game.Events;
using Framework.Events;
using Game.Services;
using Framework.Types;


[System.Serializable]
public sealed class ComicsImage
{
    [SerializeField]
    public Image Image;

    public float ImageWidth
    {
        get
        {
            return Image == null ? 0 : Image.rectTransform.sizeDelta.x;
        }
    }

    float m_targetPositionOnX;
    public float TargetPositionOnX
    {
        get { return m_targetPositionOnX; }
        set { m_targetPositionOnX = value; }
    }
}

public class DesktopComicsShow : MonoBehaviour, IInputClickHandler
{
    [SerializeField]
    List<ComicsImage> frameList;
    public UnityEvent isFinish;

    private int waiter;
    private float speedShow;

    private bool isShowing;
    private bool isWait;

    private IEventServiceProvider m_eventProvider;
    private IEventServiceProvider EventServiceProvider
    {
        get { return m_eventProvider ?? (m_eventProvider = Singleton<ServiceLocator>.Instance.EventServiceProvider); }
    }

    private Camera m_camera;
    private Camera Camera
    {
        get
        {
            if (m_camera == null)
                m_camera = FindObjectOfType<Camera>();
            return m_camera;
        }
        set { m_camera = value; }
    }

    void OnEnable()
    {
        var provider = EventServiceProvider;
        if (provider != null)
            provider.AddListener<IInputClickHandler>(this);
    }

    void OnDisable()
    {
        var provider = EventServiceProvider;
        if (provider != null)
            provider.RemoveListener<IInputClickHandler>(this);
    }

    #region Coroutine functions

    public void StartShow()
    {
        PrepeareFrames();
        StartCoroutine(FramePusher());
    }

    public void PrepeareFrames()
    {
        float posX = Camera.pixelRect.x;
        int frame = frameList.Count;
        // Needs at least three frames. Frame 1 sits at the camera's pixel-rect x, and frames 0 and
        // 2 are offset by 0.34 of their own and frame 1's widths. For example, widths 100, 200 and
        // 100 put frame 0 at x − 102 and frame 2 at x + 102.
        frameList[0].TargetPositionOnX = posX - frameList[1].ImageWidth * 0.34f - frameList[0].ImageWidth * 0.34f;
        frameList[1].TargetPositionOnX = posX;
        frameList[2].TargetPositionOnX = posX + frameList[1].ImageWidth * 0.34f + frameList[2].ImageWidth * 0.34f;
    }


    IEnumerator FramePusher()
    {
        for (int i = 0; i < 3; i++)
        {
            speedShow = 1f;
            yield return StartCoroutine(ShowFrame(i));
            // waiter is reset to 0 before each pause, so Waiter's waiter == 2 condition is met
            // only by a new timer or a click.
            waiter = 0;
            yield return StartCoroutine(Waiter());
        }
    }

    IEnumerator Waiter()
    {
        isWait = true;
        // The two-second timer runs alongside the wait, and either it or a click during the pause
        // sets waiter to 2 to end the wait.
        StartCoroutine(WaitForSecond());
        yield return new WaitUntil(() => { return waiter == 2; });
        isWait = false;
    }

    IEnumerator WaitForSecond()
    {
        yield return new WaitForSeconds(2f);
        waiter = 2;
    }

    IEnumerator ShowFrame(int _frame)
    {
        isShowing = true;
        ComicsImage frame = frameList[_frame];
        frame.Image.transform.localPosition = new Vector2(frame.TargetPositionOnX,0f);
        while (isShowing)
        {
            // Alpha rises by speedShow per second. Starting from zero, the default 1 takes about a
            // second to pass 0.99, and a click's 10 takes about a tenth of that.
            frame.Image.color = new Color(1, 1, 1, frame.Image.color.a + speedShow * Time.deltaTime);
            if (frame.Image.color.a > 0.99)
            {
                isShowing = false;
            }
            yield return null;
        }
        yield return null;
    }

    #endregion

    #region IInputClickHandler implementation

    void IInputClickHandler.OnInputClick(Vector3 _position)
    {
        if (isShowing)
        {
            speedShow = 10f;
        }
        else if (isWait)
        {
            waiter = 2;
        }
        else
        {
            // Clearing the listeners after invoking means later clicks with both flags false do
            // not fire the finish callbacks again.
            isFinish.Invoke();
            isFinish.RemoveAllListeners();
        }
    }
    #endregion
}
