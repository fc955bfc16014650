using UnityEngine;

/// <summary>
/// Marks a small object that ManageObject shows only within 200 units of CAM_Main in x and z.
/// </summary>
public class DistanceObjectMini : MonoBehaviour
{
}
