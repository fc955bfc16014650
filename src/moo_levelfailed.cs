/*
 * Level-failed screen. show opens the moo_levelfailed menu and calls GameOver on the current
 * Android activity through the Unity player class. Each popUp hides the bottom controls and copies
 * the static reasonString into the reason text before the base popUp runs. Retry, by button or the
 * R key, restarts the level through LevelManager, and shop opens the shop menu.
 */
using UnityEngine;

public class Moo_LevelFailed : MooMenu {

	public static string reasonString = "你把直升机撞毁了!";
	public static string reasonStringDefault = "你把直升机撞毁了!";

	public MooSubText reasonText;

	public Moo_LevelFailed() {

	}
	
	public static void show(){
		MooManager.show("moo_levelfailed");
		Debug.Log("GAMEFAIL");
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("GameOver");
			}
		}
	}
	public override void safeUpdate() {
		if(Input.GetKeyDown(KeyCode.R)){buttonPressed("retry");}
	}
	
	public override void popUp(){
		
		ControlHandler.hideBottomControls();
		
		reasonText.text = reasonString;
		
		base.popUp();
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "retry"){
			LevelManager.restartLevel();

		}
		if(inString == "shop"){
			MooManager.show("moo_shop");
		}
	}
	
}
