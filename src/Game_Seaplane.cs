using UnityEngine;

/// <summary>
/// Seaplane mission state, on the model of Game_Herc's states. A seaplane level starts in start2:
/// the controls work and the radar points at the pickup zone. Stopping there is the pickup, which
/// moves it on to flight, where the radar points at the exit and the plane may land there. Every
/// other level stays in flight.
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
	static bool firstFrame = true;

	public static void fixedTick()
	{
		if (DeleteTestStuff.current == null || !DeleteTestStuff.current.isSeaplane || Motorcycle_Controller.self == null)
		{
			return;
		}

		if (firstFrame)
		{
			firstFrame = false;
			gState = gameState.start2;
			BoardingTriggers.pickupTrigger.showBeacons();
			BoardingTriggers.exitTrigger.clearBeacons();
			BoardingTriggers.exitTrigger.SetActive(false);
		}

		// Below 1 unit/s counts as stopped, as in Game_Herc.
		if (gState == gameState.start2 && BoardingTriggers.inPickupArea && Motorcycle_Controller.self.body.velocity.magnitude < 1f)
		{
			gState = gameState.flight;
			BoardingTriggers.pickupTrigger.clearBeacons();
			BoardingTriggers.pickupTrigger.SetActive(false);
			LevelScript.canLand = true;
			BoardingTriggers.exitTrigger.SetActive(true);
			MeshRadar.registerTarget(BoardingTriggers.exitTrigger, false, false, true);
			Persistent.Toast("到出口着陆区!");
		}
	}

	public static void cleanUp()
	{
		gState = gameState.flight;
		firstFrame = true;
	}
}
