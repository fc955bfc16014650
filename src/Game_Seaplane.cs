using UnityEngine;

/// <summary>
/// Seaplane mission state. Only the flight state is used: controls treat start2 and flight alike,
/// and no seaplane rules exist, so the state stays at flight.
/// </summary>
public class Game_Seaplane : MonoBehaviour
{
	public enum gameState
	{
		start,
		start2,
		pinching,
		pickup,
		flight,
		unpinching,
		dropoff,
		finished
	}

	public static gameState gState = gameState.flight;

	public static void fixedTick()
	{
	}

	public static void cleanUp()
	{
		gState = gameState.flight;
	}
}
