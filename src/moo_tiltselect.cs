/*
 * Control-scheme screen. The tilt or touch button sets the scheme through ControlHandler, starts
 * the tutorial or free play through forceSandbox, and saves the choice in
 * originalControlSchemeWasTilt. Return or Space skip straight to level select.
 */
using UnityEngine;

public class Moo_TiltSelect : MooMenu {
	
	public Moo_TiltSelect() {

	}
	
	public static void show(){
		MooManager.show("moo_tiltselect");
	}
	
	public override void safeUpdate() {
		Persistent.checkEscapeKeyForExitScreen();
		
		if(Input.GetKeyDown(KeyCode.Return)){Moo_LevelSelectSimple.show();}
		if(Input.GetKeyDown(KeyCode.Space)){Moo_LevelSelectSimple.show();}
		
		if(Persistent.inEditor){
			
			// Editor-only shortcuts: 1 picks touch and 2 picks tilt, and both go to level select
			// without forceSandbox or saving the choice.
			if(Input.GetKeyDown(KeyCode.Alpha1)){
				ControlHandler.setTilt(false,true);
				Moo_LevelSelectSimple.show();
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)){
				ControlHandler.setTilt(true,true);
				Moo_LevelSelectSimple.show();
			}
		}
	}
	
	public override void safeStart() {
		base.safeStart();
	}

	public override void popUp(){
		
		LevelManager.ClearLevel(false);
		
		base.popUp();
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "tilt"){
			ControlHandler.setTilt(true, true);
			Moo_LevelSelectSimple.forceSandbox();
			PlayerPrefs.SetInt("originalControlSchemeWasTilt",1);
		}
		if(inString == "touch"){
			ControlHandler.setTilt(false, true);
			Moo_LevelSelectSimple.forceSandbox();
			PlayerPrefs.SetInt("originalControlSchemeWasTilt",0);
		}
	}
}
