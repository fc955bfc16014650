/*
 * Level-select menu whose middle panel slides to switch between two worlds. Pressing goleft or
 * goright flips LevelManager.currentWorld, locks further presses and tweens the panel off-screen.
 * When the tween reaches its end value, the callback reopens the menu with prewarm flags, and
 * popUp then slides the panel back in from the opposite side. The static flags carry this state
 * across the reopen. The static attemptJeep, attemptSandbox and forceSandbox helpers gate the jeep
 * and free-play modes on the saved levelMax value, and the other menus call them too.
 */
using UnityEngine;


public class Moo_LevelSelectSimple : MooMenu {

	public GameObject midThing;
	
	/// <summary>
	/// Set only by show and cleared by the next popUp, so a slide-in happens once per slide-out.
	/// </summary>
	public static bool doPrewarm = false;
	public static bool doPrewarmRight = true;
	/// <summary>
	/// Set when a slide starts, so goleft and goright ignore presses until show clears it on the
	/// reopen.
	/// </summary>
	public static bool disableButtonUpdate = false;
	
	public MooSubText moreLevelsText;

	
	private Tweenie outTweenie;
	
	private Tweenie inTweenie;
	
	public const string doneTutorialString = "doneTutorial_2";
	
	public Moo_LevelSelectSimple() {

	}
	
	public static void showStatic(){
		show(false, false);
	}
	
	/// <summary>
	/// The lock and flags are written before the menu opens, so popUp reads the values for this
	/// opening.
	/// </summary>
	public static void show(bool preWarm = false, bool prewarmRight = false){
		disableButtonUpdate = false;
		doPrewarm = preWarm;
		doPrewarmRight = prewarmRight;
		MooManager.show("moo_levelselectsimple");
	}
	
	public override void safeUpdate() {
		
		Persistent.checkEscapeKeyForExitScreen();

	}
	
	public override void safeStart() {
		base.safeStart();
	}
	
	public override void popUp(){
		
		// Cleared here, so a popUp without a fresh show does not slide again.
		if(doPrewarm){
			doPrewarm = false;
			
			
			// The tween value runs from 140 to 0, and slideInCallback scales it by 10, so the
			// panel enters from x = 1400 on the right and stops at 0.
			if(doPrewarmRight){
				inTweenie = Tweenie.makeTweenie().tween(
					140f, 
					0f,
					slideInCallback,
					true,
					4f,
					"",
					true
				).setInstant(true);
			} else {
				// Mirror case: the panel enters from x = -1400 on the left.
				inTweenie = Tweenie.makeTweenie().tween(
					-140f, 
					0f,
					slideInCallback,
					true,
					4f,
					"",
					true
				).setInstant(true);
			}
			
		} else {
			
			// With no slide, the panel snaps to the centre and keeps its y and z.
			midThing.transform.localPosition = new Vector3(0, midThing.transform.localPosition.y, midThing.transform.localPosition.z);
			
		}
		
		
		// The more-levels text is shown only in world 1.
		if(LevelManager.currentWorld == 1){
			moreLevelsText.gameObject.SetActive(true);
		} else {
			moreLevelsText.gameObject.SetActive(false);
		}
		
		LevelManager.ClearLevel(false);
		
		base.popUp();
		
	}
	
	/// <summary>
	/// Maps the tween value to local x at ten units per step and keeps y and z; e.g. 70 places the
	/// panel at x = 700.
	/// </summary>
	void slideInCallback (float outParam) {
		midThing.transform.localPosition = new Vector3(outParam * 10f, midThing.transform.localPosition.y, midThing.transform.localPosition.z);

	}
	
	void slideOutCallback (float outParam) {
		midThing.transform.localPosition = new Vector3(outParam * 10f, midThing.transform.localPosition.y, midThing.transform.localPosition.z);
		// Only a step whose value equals the end value triggers the reopen. Ending at -140, after
		// a slide to the left, reopens with prewarmRight so the new page enters from the right.
		// Ending at 140 makes it enter from the left.
		if(outParam == -140f){show(true, true);
			if(outTweenie != null){DestroyImmediate(outTweenie.gameObject);}
		}
		if(outParam == 140f){show(true, false);
			if(outTweenie != null){DestroyImmediate(outTweenie.gameObject);}
		}
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "back"){
			Moo_Intro.show();
		}
		
		
		// Turns on the debug flag that opens all levels, then reopens this menu with default
		// flags.
		if(inString == "debug"){
			Persistent.debug_enable_levels = true;
			show();
		}
		if(inString == "reset"){
			// Wipes every saved preference, saves, and quits the application.
			PlayerPrefs.DeleteAll(); PlayerPrefs.Save(); Application.Quit();
		}
		if(inString == "noarrows"){
			Persistent.debug_disable_arrows = !Persistent.debug_disable_arrows;
			Debug.Log("Hidden Arrows = " + Persistent.debug_disable_arrows);
		}
		
		if(inString == "jeep"){attemptJeep();}
		
		if(inString == "sandbox"){attemptSandbox();}
		
		// freeplay and sandbox lead to the same unlock check.
		if(inString == "freeplay"){attemptSandbox();}
		
		
		if(inString == "goright"){
			
			// Ignored while a slide is running; see disableButtonUpdate.
			if(disableButtonUpdate){
				return;
			}
			
			
			// There are only two worlds: 1 becomes 0, and any other value becomes 1.
			if(LevelManager.currentWorld == 1){
				LevelManager.currentWorld = 0;
			} else {
				LevelManager.currentWorld = 1;
			}
			
			// A leftover slide-in tween is destroyed before the slide-out starts.
			if(inTweenie != null){DestroyImmediate(inTweenie.gameObject);}
			
			disableButtonUpdate = true;
			
			// Slides the panel from 0 to -140 (x = -1400); slideOutCallback reopens the menu at
			// the end.
			outTweenie = Tweenie.makeTweenie().tween(
				0f,
				-140f,
				slideOutCallback,
				true,
				4f,
				"",
				true
			).setInstant(true);
			
		}
		
		// Same world toggle as goright, but the panel leaves to the right, so the new page enters
		// from the left.
		if(inString == "goleft"){
			
			if(disableButtonUpdate){
				return;
			}
			
			
			if(LevelManager.currentWorld == 1){
				LevelManager.currentWorld = 0;
			} else {
				LevelManager.currentWorld = 1;
			}
			
			
			if(inTweenie != null){DestroyImmediate(inTweenie.gameObject);}
			
			disableButtonUpdate = true;
			
			outTweenie = Tweenie.makeTweenie().tween(
				0f,
				140f,
				slideOutCallback,
				true,
				4f,
				"",
				true
			).setInstant(true);
			
		}
		
	}
	
	
	/// <summary>
	/// The jeep unlocks at a saved levelMax of at least 10, or with either Shift key held while
	/// Persistent.inEditor, or with the debug-levels flag. For example, levelMax 9 shows the
	/// message box instead of the brief for id 40. returnToLevelSelect picks whether OK goes back
	/// to this menu or to the intro.
	/// </summary>
	public static void attemptJeep(bool returnToLevelSelect = true){
		
		if(PlayerPrefs.GetInt("levelMax",0) >= 10 || (Persistent.inEditor && Input.GetKey(KeyCode.LeftShift)) || (Persistent.inEditor && Input.GetKey(KeyCode.RightShift)) || Persistent.debug_enable_levels){
			LevelManager.ShowBrief(40,false);
			
		} else {
			
			if(returnToLevelSelect){
				MooManager.self.messageBoxOK("Hang on!...", "Beat level 10 to unlock the jeep!", Moo_LevelSelectSimple.showStatic);
			} else {
				MooManager.self.messageBoxOK("Hang on!...", "Beat level 10 to unlock the jeep!", Moo_Intro.show);
			}
		}
	}
	
	
	public static void forceSandbox(bool doTutorial = false, bool backButtonReturnsToMenu = false){
		
		// The tutorial brief (id 0) is shown while doneTutorial_2 is unset or when doTutorial is
		// passed; otherwise the flag is written and the freeplay level loads directly.
		if(PlayerPrefs.GetInt(doneTutorialString,0) == 0 || doTutorial){
			LevelManager.ShowBrief(0,true);
		} else {
			PlayerPrefs.SetInt(doneTutorialString,1); PlayerPrefs.Save();
			LevelManager.LoadLevel(LevelManager.freeplayID);
		}
		
	}
	
	/// <summary>
	/// Same gate as attemptJeep, with a threshold of 5 and the freeplay brief.
	/// </summary>
	public static void attemptSandbox(bool returnToLevelSelect = true){
		
		if(PlayerPrefs.GetInt("levelMax",0) >= 5 || (Persistent.inEditor && Input.GetKey(KeyCode.LeftShift)) || (Persistent.inEditor && Input.GetKey(KeyCode.RightShift)) || Persistent.debug_enable_levels){
			LevelManager.ShowBrief(LevelManager.freeplayID,false);
			
		} else {
			
			if(returnToLevelSelect){
				MooManager.self.messageBoxOK("Hang on!...", "Beat level 5 to unlock free play!", Moo_LevelSelectSimple.showStatic);
			} else {
				MooManager.self.messageBoxOK("Hang on!...", "Beat level 5 to unlock free play!", Moo_Intro.show);
			}
		}
	}
	
}
