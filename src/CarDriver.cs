/*
 * Moves a UI car image in local space in one of three modes, each started by a public method and
 * advanced frame by frame in Update: a quadratic Bezier drive at near-constant speed along the
 * curve, a straight 3-unit vertical slide, or a fade-out, jump and fade-in teleport. Each starter
 * stores its callback in onFinish and subscribes Finish to FinishRoad. When Update sees a mode
 * end, it clears that mode's flag and invokes FinishRoad, which reaches Finish and then the
 * callback. The mode flags are independent, so Update advances every one that is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CarDriver : MonoBehaviour
{
    /// <summary>
    /// Raw speed. SpeedCar multiplies it by 6 when read.
    /// </summary>
    [Range(0, 50)]
    [SerializeField]
    private float m_speedCar;
    /// <summary>
    /// Alpha units per second for the teleport fade. At 2, each fade from full opacity takes about
    /// half a second.
    /// </summary>
    [Range(0,10)]
    [SerializeField]
    private float m_speedTeleportation;


    /// <summary>
    /// Image whose alpha the teleport fades. It must be assigned before Teleporting runs, since
    /// Update reads its color on every teleport frame.
    /// </summary>
    [SerializeField]
    public Image m_carImage;

    Vector3 m_startPoint;
    Vector3 m_orderPoint;
    /// <summary>
    /// Control point of the Bezier drive. It pulls the curve toward itself rather than lying on it.
    /// </summary>
    Vector3 m_correctionPoint;

    Action onFinish;

    private Vector3 StartPoint
    {
        get
        {
            return m_startPoint;
        }

        set
        {
            m_startPoint = value;
        }
    }

    private Vector3 OrdertPoint
    {
        get
        {
            return m_orderPoint;
        }

        set
        {
            m_orderPoint = value;
        }
    }

    private Vector3 CorrectionPoint
    {
        get
        {
            return m_correctionPoint;
        }

        set
        {
            m_correctionPoint = value;
        }
    }

    bool isDriving = false;
    bool isTeleporting = false;
    bool isShow = false;
    bool isBackToRoad = false;

    // времЯ, которое необходтмо затратить на движение с верши6ны в родительский UI
    float m_timeToRoad = 0;
    // Стартовое время начала движения
    float m_startTime = 0;

    UnityEvent m_finishRoad;

    public float SpeedCar
    {
        get
        {
            // Reading returns six times the stored value, while the setter stores the value as
            // given, so setting 5 and then reading yields 30.
            return m_speedCar * 6;
        }

        set
        {
            m_speedCar = value;
        }
    }

    UnityEvent FinishRoad
    {
        get
        {
            if (m_finishRoad == null)
            {
                m_finishRoad = new UnityEvent();
            }

            return m_finishRoad;
        }
    }

    private void Update()
    {
        if (isDriving)
        {
            // Turns distance into curve parameter. deltaTime*SpeedCar/_totalLength is this frame's
            // share of the whole path, and dividing by the current chord's normalized length makes
            // t advance slower where the curve is stretched; a chord valued 2 (twice the average)
            // halves the step.
            fracJourney += (Time.deltaTime * SpeedCar) / _totalLength / GetSpeedByCoordLength(fracJourney);
            fracJourney = Mathf.Clamp01(fracJourney);

            Vector3 drivedPoint = GetBezierPoint(m_startPoint, m_correctionPoint, m_orderPoint, fracJourney);
            transform.localPosition = drivedPoint;

            // Stops just short of t = 1, so the final position is the curve point at that t rather
            // than exactly m_orderPoint.
            if (fracJourney > 0.99f)
            {
                isDriving = false;
                FinishRoad.Invoke();
            }
        }
        if (isBackToRoad)
        {
            // Time-based, so the slide lasts m_timeToRoad seconds regardless of frame rate.
            // Vector3.Lerp clamps fractions above 1 to the target.
            float fracComplete = (Time.time - m_startTime) / m_timeToRoad;
            transform.localPosition = Vector3.Lerp(StartPoint, OrdertPoint, fracComplete);
            if (fracComplete > 0.99f)
            {
                isBackToRoad = false;
                FinishRoad.Invoke();
            }
        }
        if (isTeleporting)
        {
            if (!isShow)
            {
                Color carcolor = m_carImage.color;
                // Fades out while not yet moved. m_speedTeleportation sets how many alpha units
                // are lost per second.
                carcolor.a -= m_speedTeleportation * Time.deltaTime;
                m_carImage.color = carcolor;
                if (carcolor.a < 0.01f)
                {
                    // Jumps to the target while invisible, which switches Update to the fade-in
                    // branch on the next frame.
                    ChangedTeleportPosition();
                }
            }
            else
            {
                Color carcolor = m_carImage.color;
                carcolor.a += m_speedTeleportation * Time.deltaTime;
                m_carImage.color = carcolor;
                if (carcolor.a > 0.99f)
                {
                    isTeleporting = false;
                    FinishRoad.Invoke();
                }
            }
        }
    }

    public void GoBezieMoving(Vector3 _order, Vector3 _correction, Action onComplite)
    {
        onFinish = onComplite;
        // The completion callback is wired through FinishRoad, and Finish removes the listener
        // added here when the curve drive completes.
        FinishRoad.AddListener(Finish);
        // The start is the current position, so the curve begins wherever the previous mode left
        // the car.
        m_startPoint = transform.localPosition;
        m_correctionPoint = _correction;
        // The target is lifted 3 units and its z is zeroed, matching the height reached by
        // GoToRoad(true); order (10, 4, 2) becomes (10, 7, 0).
        _order = new Vector3(_order.x, _order.y + 3, 0);
        m_orderPoint = _order;
        fracJourney = 0;
        // Must run after all three points are set and before isDriving, since Update divides by
        // _totalLength and reads the chord table built here.
        PrepareCoords();
        isDriving = true;
    }

    public void GoToRoad(bool toRoad, Action onComplite)
    {
        float correctOffset;
        if (toRoad)
        {
            // The offset is subtracted below, so toRoad raises the car by 3 and false lowers it by
            // 3.
            correctOffset = -3;
        }
        else
        {
            correctOffset = 3;
        }
        OrdertPoint = new Vector3(transform.localPosition.x, transform.localPosition.y - correctOffset, transform.localPosition.z);
        StartPoint = transform.localPosition;
        m_startTime = Time.time;
        float distationPosition = Vector3.Distance(OrdertPoint, StartPoint);
        // Duration of the 3-unit slide. With SpeedCar at 30, it lasts 0.1 seconds.
        m_timeToRoad = distationPosition / SpeedCar;
        isBackToRoad = true;
        onFinish = onComplite;
        FinishRoad.AddListener(Finish);
    }

    public void Teleporting(Vector3 target, Action onComplite)
    {
        OrdertPoint = target;
        isTeleporting = true;
        isShow = false;
        onFinish = onComplite;
        FinishRoad.AddListener(Finish);
    }

    void Finish()
    {
        FinishRoad.RemoveListener(Finish);
        onFinish.Invoke();
    }

    public void ChangeLayer(bool up)
    {
        if (up)
        {
            // Up puts the Canvas on this object at order 5001 and down puts it at 4999. A Canvas
            // component is required here.
            GetComponent<Canvas>().sortingOrder = 5001;
        }
        else
        {
            GetComponent<Canvas>().sortingOrder = 4999;
        }
    }

    #region MY CODE
    void ChangedTeleportPosition() // Метод для изменения положения машинки при телепортации. Вызывается при прозрачности спрайта 0
    {
        transform.localPosition = OrdertPoint;
        isShow = true;
    }

    Vector3 GetBezierPoint(Vector3 start, Vector3 correct, Vector3 target, float t)
    {
        float OneMinusT = 1f - t;
        // Quadratic Bezier: t = 0 gives start, t = 1 gives target, and t = 0.5 gives 0.25·start +
        // 0.5·correct + 0.25·target.
        return OneMinusT * OneMinusT * start + 2f * OneMinusT * t * correct + t * t * target;
    }
    #endregion

    #region MY EXAMPLE
    int subdivs = 20; // Количество пересчётов скокости на основе безье 
    float[] _speedsByChordsLengths;
    float _totalLength = 0; // Длинна пути

    /// <summary>
    /// Samples the curve at 20 even steps of t and records each chord's length. It then rescales
    /// each length as length / total * 20, so the chords average 1: equal chords all become 1, and
    /// a chord holding a tenth of the path becomes 2.
    /// </summary>
    void PrepareCoords()
    {
        _speedsByChordsLengths = new float[subdivs];
        _totalLength = 0;

        Vector3 lastOffset = m_startPoint;
        for (int i = 0; i < subdivs; ++i)
        {
            Vector3 bezierPoint = GetBezierPoint(m_startPoint, m_correctionPoint, m_orderPoint, (i + 1) / (float)subdivs);
            float distance = Vector3.Magnitude(bezierPoint - lastOffset);
            _speedsByChordsLengths[i] = distance;
            _totalLength += distance;
            lastOffset = bezierPoint;
        }

        for (int i = 0; i < subdivs; i++)
        {
            _speedsByChordsLengths[i] = _speedsByChordsLengths[i] / _totalLength * subdivs;
        }
    }

    /// <summary>
    /// Перед использованием моджно вычислить скорость на основе длины окружности. Положительный корень.
    /// ratio = deltaX / _totalLength / GetSpeedByCoordLength(fracJourney);
    ///  distanceMove = Time.deltaTime * _carSpeed;
    /// </summary>
    float GetSpeedByCoordLength(float t)
    {
        // Picks a chord from t: t = 0.5 gives index 9, any t below 0.1 gives index 0 after
        // clamping, and t = 1 gives 19.
        int i = (int)(t * subdivs) - 1;
        i = Mathf.Clamp(i, 0, subdivs - 1);
        return _speedsByChordsLengths[i];
    }

    /// <summary>
    /// Current curve parameter of the Bezier drive. GoBezieMoving resets it to 0, and Update clamps
    /// it to 0..1.
    /// </summary>
    float fracJourney;
    #endregion
}
