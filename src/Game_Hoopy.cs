/*
 * Each fixed tick in hoopy mode waits for LoopScript to report that every loop was taken, then
 * reveals the exit trigger, puts it on the radar with its beacons, moves the pickup marker onto
 * it, allows landing and toasts a message. didShowExitMessage makes this run once per mission,
 * until cleanup clears it.
 */
using UnityEngine;

public class Game_Hoopy : MonoBehaviour 
{
	public static bool didShowExitMessage;



	public static void fixedTick()
	{
		if(
			DeleteTestStuff.current == null ||
			DeleteTestStuff.current.isHoopy == false
		){
			return;
		}
		if( didShowExitMessage ){
			return;
		}

		if( LoopScript.did_get_all_loops ){
			didShowExitMessage = true;
			MeshRadar.registerTarget( BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false );
            if (BoardingTriggers.pickupTrigger != null)
            {
                BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
            }
			BoardingTriggers.exitTrigger.gameObject.SetActive( true );
			BoardingTriggers.exitTrigger.SetActive( true );
			BoardingTriggers.exitTrigger.showBeacons ();
			LevelScript.canLand = true;

			Persistent.Toast(string.Empty);
			Persistent.Toast( "现在安全着陆!" );
		}
	}
		
	/// <summary>
	/// Must run between missions, or the exit reveal above never fires again.
	/// </summary>
	public static void cleanup()
	{
		didShowExitMessage = false;
	}
}
