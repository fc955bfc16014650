using UnityEngine;

/// <summary>
/// The loaded level's marker points and the chosen aircraft. The start point places the plane,
/// the end point the exit zone, the mid point the pickup zone, and the wind point gives the wind
/// (its forward the direction, its localScale.x the strength).
/// </summary>
public static class AirportManager
{
    public static GameObject currentStartPoint;
    public static GameObject currentEndPoint;
    public static GameObject currentMidPoint;
    public static GameObject currentWindPoint;

    public static int selectedAirplaneId = 0;

    /// <summary>
    /// Finds the markers named startpoint, endpoint, midpoint and windpoint anywhere under the
    /// level; a missing one is null.
    /// </summary>
    public static void findPoints(Transform levelRoot)
    {
        currentStartPoint = findPoint(levelRoot, "startpoint");
        currentEndPoint = findPoint(levelRoot, "endpoint");
        currentMidPoint = findPoint(levelRoot, "midpoint");
        currentWindPoint = findPoint(levelRoot, "windpoint");
    }

    static GameObject findPoint(Transform levelRoot, string pointName)
    {
        foreach (Transform t in levelRoot.GetComponentsInChildren<Transform>(true))
        {
            if (t.name == pointName)
            {
                return t.gameObject;
            }
        }
        return null;
    }
}
