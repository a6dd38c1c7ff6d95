/*
 * Holds the per-level road and parking points that RoadPointer indexes by level.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadsOfLevels : ScriptableObject
{
	public List<PointsOfLevel> m_roads;
}
