/*
 * Holds the game's shared time and effect flags as statics and turns them into Time.timeScale
 * every frame. Pause, back screen and advert screen push the scale almost to zero. Otherwise, a
 * tutorial value other than 1 sets the scale, and failing both it runs at 1. Other code sets these
 * flags through doPause, doBackScreen and doTutorial, and reads noEffects, doFrameUpdate and
 * doModUpdate to decide how much work to do.
 */
using UnityEngine;

public class FrameTicker : MonoBehaviour {
	public static float saturationTimer = 0f;
	public static float boostBlurOverride = 0f;
	public static float driftBlurOverride = 0f;
	public static float driftVigOverride = 0f;
	public static float driftAberOverride = 0f;
	
	public static bool doingBackScreen = false;
	public static bool doingPause = false;
	public static bool doingAdvertScreen = false;
	
	public static float defaultScale = 1f;
	public static float tutorialTarg = 1f;	//if != 1 then we're doing tutorial..
	public static int fullUpdateFrames = 0;
	
	public static bool HQMode = true;
	public static int modFrames = 10;
	private bool firstFrame = true;
	
	// Update is called once per frame
	void Update() {
	    if (saturationTimer > 0) {
	    	// Unscaled time keeps this timer running down while the game is paused.
	    	saturationTimer -= Time.unscaledDeltaTime;
    		
    		if (saturationTimer <= 0f) {
    			saturationTimer = 0f;
    		}
    	}
    	
    	float targetScale = 1f;
    	if (doingPause || doingBackScreen || doingAdvertScreen) {
    		targetScale = 0.000001f;
    	} else if (doingTutorial) {
    		targetScale = tutorialTarg;
    	}
    	
    	Time.timeScale = targetScale;
    	
	}
	
	public static bool noEffects {
    	get {
    		return doingPause == false && doingBackScreen == false && doingTutorial == false && doingAdvertScreen == false;
    	}
    }
    
	public static void doTutorial(float inVal) {
		
		// Passing 1 ends the tutorial, because doingTutorial only compares tutorialTarg with 1.
		tutorialTarg = inVal;
	}
	
	public static void doBackScreen(bool inVal = true) {
		
		doingBackScreen = inVal;
	}
	
	public static void doPause(bool inVal = true) {
		
		doingPause = inVal;
	}
	
	public static bool doingTutorial {
		get {
			return tutorialTarg != 1f;
		}
	}
    	
    public static bool doFrameUpdate {
    	get {
    		// fullUpdateFrames counts down once per physics step, so setting it forces full
    		// updates for that many steps.
    		return HQMode || fullUpdateFrames > 0;
    	}
    }
    
    public static bool doModUpdate {
    	get {
    		// Outside HQ mode this is true on one frame in every modFrames, which is every 10th
    		// frame by default.
    		return HQMode || Time.frameCount % modFrames == 0;
    	}
    }
    
    public void FixedUpdate() {
    	if (firstFrame) {
    		firstFrame = false;
    		// On the first physics step the scale is set to defaultScale, and Update overwrites it
    		// every frame after that.
    		Time.timeScale = FrameTicker.defaultScale;
    		
    	}
    	if (fullUpdateFrames > 0) {
    		fullUpdateFrames -= 1;
    	}
    }
    
}
