using UnityEngine;

/// <summary>
/// Editor data for one level on the map: its name, the point roads leave from, and its parking
/// spot.
/// </summary>
[System.Serializable]
public class LevelRoad
{
    [SerializeField]
    public string m_nameLevel; // имя уровня
    [SerializeField]
    private GameObject m_roadPoint; // точка, от которой идут дороги
    [SerializeField]
    private GameObject m_Parking;   // точка на карте уровня, с которой начитнаются новые уровни

    public string NameLevel
    {
        get
        {
            return m_nameLevel;
        }
    }

    public GameObject RoadPoint
    {
        get
        {
            return m_roadPoint;
        }
    }

    public GameObject Parking
    {
        get
        {
            return m_Parking;
        }
    }
}
