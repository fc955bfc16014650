using UnityEngine;

/// <summary>
/// Marks an object that ManageObject shows only within 600 units of CAM_Main in x and z.
/// </summary>
public class DistanceObject : MonoBehaviour
{
}
