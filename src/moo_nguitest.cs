/*
 * Menu registered as moo_intro. show clears the level, enables the fake plane and opens it.
 * Buttons route to the jeep or free-play checks, options, the shop, or play. Play, also reached
 * with Return or Space, goes to level select once asked_for_controls_new is set, and to the
 * control-scheme screen otherwise.
 */
using UnityEngine;

public class Moo_NGUITest : MooMenu {


	public Moo_NGUITest() {

	}
	
	
	public override void safeStart(){
	}
	
	public override void safeUpdate() {
		
		// While Persistent.testing is true, every update forces world 0 and reopens level select.
		if(Persistent.testing == true){
			LevelManager.currentWorld = 0;
			Moo_LevelSelectSimple.show();
		}
		if(Input.GetKeyDown(KeyCode.Return)){buttonPressed("play");}
		if(Input.GetKeyDown(KeyCode.Space)){buttonPressed("play");}
		
		Persistent.checkEscapeKeyForExitScreen();
		
	}
	
	void gogoPlay(){
		if(PlayerPrefs.GetInt("asked_for_controls_new",0) > 0){
			Moo_LevelSelectSimple.show();
		} else {
			Moo_TiltSelect.show();
		}
	}
	

	
	public static void show(){
		
		LevelManager.ClearLevel(false);
		
		Persistent.self.fakePlane.gameObject.SetActive(true);

		MooManager.show("moo_intro");
	}
	
	public override void buttonPressed(string inString){
		
		if(inString == "jeep"){
			Moo_LevelSelectSimple.attemptJeep(false);
		}
		
		if(inString == "sandbox"){
			Moo_LevelSelectSimple.attemptSandbox(false);
		}
		
		if(inString == "options"){
			Moo_TiltSelect.show();
		}
		
		if(inString == "play"){
			gogoPlay();
			
		} 
		if(inString == "shop"){
			MooManager.show("moo_shop");
		}
		
	}
	
	
	
}
