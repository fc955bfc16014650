/*
 * Ends the current level as a crash when a qualifying object enters this trigger, handing this
 * trigger's failure message to the failure screen. Contacts are ignored while no level is being
 * played.
 */
using UnityEngine;

public class KaboomTrigger : MonoBehaviour {
	
	public bool noLorries = false;
	public string reasonString = "You ran out of time!";
	
	void OnTriggerEnter (Collider obj) {
		if (!LevelManager.playing) { return; }
		string compare = obj.gameObject.tag;
		string name = "" + obj.gameObject.name;
		if (obj.gameObject.layer == LayerMask.NameToLayer("Jeep"))
		{
			// A Jeep-layer object crashes the level unless noLorries is set and its name contains
			// "lorry" in any letter case.
			if (!(obj.gameObject.name.ToLower().Contains("lorry") && noLorries))
			{
				// Set before LevelCrash, which shows the failure screen.
				Moo_LevelFailed.reasonString = reasonString;
				LevelManager.LevelCrash();
			}
		}
		
		// With noLorries set, an object whose name contains "buildingblock" (case-sensitive) also
		// crashes the level, but only while its renderer is enabled.
		if (noLorries)
		{
			if (obj.gameObject.name.Contains("buildingblock"))
			{
				if (obj.GetComponent<Renderer> () != null)
				{
					if (obj.GetComponent<Renderer> ().enabled)
					{
						Moo_LevelFailed.reasonString = reasonString;
						LevelManager.LevelCrash();
					}
				}
			}
		}
	}
}
