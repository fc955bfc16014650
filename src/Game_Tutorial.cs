using UnityEngine;

/// <summary>
/// Tutorial mission. forceAccel acts like holding Jump on desktop; cleanup releases it.
/// </summary>
public class Game_Tutorial : MonoBehaviour
{
	public static bool forceAccel = false;

	public static void fixedTick()
	{
	}

	public static void cleanup()
	{
		forceAccel = false;
	}
}
