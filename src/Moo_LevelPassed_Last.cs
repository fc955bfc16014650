/*
 * Level-passed screen registered as moo_levelpassed_last; show opens it, and button presses go
 * straight to the base menu handling.
 */
using UnityEngine;

public class Moo_LevelPassed_Last : MooMenu {
	
	public Moo_LevelPassed_Last() {

	}
	
	
	public static void show(){
		MooManager.show("moo_levelpassed_last");
	}
	public override void safeUpdate() {
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
	}
}
