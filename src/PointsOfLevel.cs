using UnityEngine;

/// <summary>
/// Per-level map points; a zero m_road makes the car teleport to m_parking.
/// </summary>
[System.Serializable]
public class PointsOfLevel
{
	public string m_name; // имя
	public Vector3 m_road; // контрольная точка
	public Vector3 m_parking;// точка старта
}
