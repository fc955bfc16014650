using UnityEngine;

/// <summary>
/// Boats; nothing of them is known but the cleanup run when a level finishes loading.
/// </summary>
public class BoatScript : MonoBehaviour
{
	public static void cleanup()
	{
	}
}
