/*
 * Rate-prompt menu. popUp hides the HUD before opening. Yes calls StaticBits.RateMe and returns to
 * level select; no continues through LevelManager's next-level path.
 */
using UnityEngine;

public class Moo_RateScreen : MooMenu {
	
	public Moo_RateScreen() {

	}

	public static void show(){
		MooManager.show("moo_ratescreen");
	}
	
	public override void popUp() {
		
		MooHud.hideEverything(true);
		
		base.popUp();
		
	}
	public override void safeUpdate() {
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "yes"){
			StaticBits.RateMe();
			Moo_LevelSelectSimple.show();
			
		}
		
		if(inString == "no"){
			LevelManager.doNextLevelAndInvokeRateScreen();
		}
	}
	
}
