/*
 * Level-complete screen. show opens moo_levelpassed and calls GameOver on the current Android
 * activity. Each popUp resets the tally flags, marks the current level as completed in PlayerPrefs
 * and raises a saved completed-level counter, then shows the menu. The next-level button hands off
 * to LevelManager's next-level path, which also involves the rate screen; shop opens the shop
 * menu.
 */
using UnityEngine;

public class Moo_LevelPassed : MooMenu {
	
	public UnityEngine.TextMesh txt_title_bottom;
	public UnityEngine.TextMesh txt_waypoints;
	public UnityEngine.TextMesh info_cash;
	
	int num_levels_completed;
	
	float tallyHoops = 0f;
	float tallyHoopsMax = 0f;
	
	float tallyTime = 0f;
	float tallyTimeMax = 0f;
	
	bool doneHoops = false;
	bool doneTime = false;
	
	int lastiVal = -1;
	float lastClickTime = -1f;

	
	
	public static void show(){
		print("1111111111");
		MooManager.show("moo_levelpassed");
		Debug.Log("GAMEOVER");
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("GameOver");
			}
		}
	}
	
	
	
	public override void safeUpdate() {
		
		if(DeleteTestStuff.current != null){
			
			if(DeleteTestStuff.current.isSeaplane && LevelManager.isFreeplay){
			}
		}
		
	}
	
	public override void popUp(){
		
		doneHoops = false;
		doneTime = false;
		lastiVal = -1;
		lastClickTime = -1f;
		
		// The key is per level id, so finishing level 3 writes completed_3 = 1, and replaying it
		// rewrites the same key.
		PlayerPrefs.SetInt("completed_" + LevelManager.currentLevelID, 1);
		// The counter rises on every popUp, including replays of a level already marked, so it
		// counts completions rather than distinct levels; e.g. a saved 4 becomes 5.
		num_levels_completed = PlayerPrefs.GetInt("num_levels_completed", 0);
		num_levels_completed ++;
		PlayerPrefs.SetInt("num_levels_completed", num_levels_completed);
		
		base.popUp();
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		
		if(inString == "nextlevel"){
			LevelManager.doNextLevelAndInvokeRateScreen();

		} else if(inString == "shop"){
			MooManager.self.showMenu("moo_shop",true,"");
		}
		
	}
	
	public void messageBoxCallback() {
		MooManager.self.showMenu("moo_shop",false,"moo_vselect");
	}
	
	private string b(string inString){
		return(TT.blue(inString));
	}
	private string c(string inString){
		return(TT.grey(inString));
	}
	
	private string bp(int inVal){
		return(b("$" + TT.price(inVal)));
	}
	
}
