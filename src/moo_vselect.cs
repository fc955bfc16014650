/*
 * Aircraft selection screen. The selectedPlane property keeps its index in 0..5. When set, it
 * moves the camera, stores the id in AirportManager and refreshes the display through showPlane,
 * which starts a spin tween and shows either the play button or the required level. Availability
 * compares the saved levelMax with a per-plane requirement table. popUp and popDown toggle the
 * static isShowing flag, the hangar and the camera menu mode, and didPopUp resets a fixed-step
 * counter that plays the spotlight sound three times.
 */
using UnityEngine;

public class Moo_VSelect : MooMenu {
	
	public Motorcycle_Controller displayPlane;
	public GameObject camerPosition;
	
	public static bool isShowing = false;
	
	public GameObject btn_play;
	public GameObject btn_debug_play;
	
	public MooSubText txt_name;
	public MooSubText txt_unavailable;
	public GameObject sub_unavailable;
	public GameObject txt_hohoho;
	
	public GameObject btn_buy;
	
	public GameObject hangar;
	
	public GameObject extraLight1;
	public GameObject extraLight2;
	public GameObject extraLight3;
	
	int time1;
	int time2;
	int time3;
	
	
	private int m_selectedPlane;
	private int selectedPlane {
		get {
			wrap();
			return(m_selectedPlane);
		}
		
		set {
			// selectedPlane++ reads the wrapped value and writes value + 1, so 5 becomes 6 and
			// wraps to 0, and 0 - 1 wraps to 5, before the camera and AirportManager see it.
			m_selectedPlane = value;
			wrap();
			CameraFollow2D.updatePositions(camerPosition.transform, displayPlane.transform, true, null);
			AirportManager.selectedAirplaneId = m_selectedPlane;
			showPlane(m_selectedPlane);
		}
	}

	
	void showPlane(int inVal){
		// The previous spin tween is destroyed so that only one tween drives the plane.
		if(currentTween != null){Destroy(currentTween);}
		currentTween = Tweenie.makeTweenie();
		// The tween runs from 0 to 360, and tweenBack subtracts 30, so the plane turns about y
		// from -30 to 330 degrees.
		currentTween.tween(0f, 360f, tweenBack, false, 1f, "", true);
		
		btn_play.SetActive(isPlaneAvailable);
		
		// The debug play button is optional; it is shown only for locked planes when
		// Persistent.debugButtons is set.
		if(btn_debug_play){btn_debug_play.SetActive(!isPlaneAvailable && Persistent.debugButtons);}
		
		sub_unavailable.SetActive(!isPlaneAvailable);
		
		if(!isPlaneAvailable){
			txt_unavailable.text = "想要解锁需要完成关卡 " + TT.red("" + levelForPlane);
		}
		
		txt_name.text = getPlaneName;
		txt_hohoho.SetActive(inVal == 5);
	}
	
	Tweenie currentTween;
	
	void tweenBack(float inVal){
		
		// Once the screen is hidden, the next tween step destroys the tween instead of rotating
		// the plane.
		if(isShowing){
			float outVal = inVal - 30f;
			displayPlane.transform.localEulerAngles = new Vector3(0f, outVal, 0f);
		} else {
			if(currentTween != null){Destroy(currentTween);}
		}
	}
	
	private string b(string inString){
		return(TT.blue(inString));
	}
	
	private string bp(int inVal){
		return(b("$" + TT.price(inVal)));
	}
	
	private bool isPlaneAvailable {
		get {
			int levelMax = PlayerPrefs.GetInt("levelMax",0);	
			return(levelMax >= levelForPlane);
		}
	}
	
	private int levelForPlane {
		get {
			// Indexed by plane id; e.g. id 3 needs levelMax >= 12. Id 0 needs 0, and levelMax
			// defaults to 0.
			int[] plane_level_requirements = new int[]{
				0,
				4,
				7,
				12,
				16,
				19
			};
				
			return(plane_level_requirements[selectedPlane]);
		}
		
	}
	
	private string getPlaneName {
		get {
			// Id 0 and any unmatched value get the default name.
			switch (selectedPlane) {
				case 1: return("Greenstar");
				case 2: return("Qu");
				case 3: return("Air Euro");
				case 4: return("Firebrand");
				case 5: return("Elf Air");
				default: return("FlyLite");
			}
		}
	}
	
	/// <summary>
	/// Maps to the far end rather than taking a modulus: -1 becomes 5 and 6 becomes 0, but 8 also
	/// becomes 0.
	/// </summary>
	private void wrap(){
		int max_count = 6;
		if(m_selectedPlane < 0){m_selectedPlane = max_count - 1;}
		if(m_selectedPlane >= max_count){m_selectedPlane = 0;}

	}
	
	public static void show(){
		MooManager.show("moo_vselect");
	}

	public override void popUp(){
		
		LevelManager.ClearLevel(false);
		isShowing = true;
		CameraFollow2D.self.menumode = false;
		
		if(hangar != null){
			hangar.SetActive(true);
		}
		
		// Assigning through the setter runs the full refresh, so the camera, spin and buttons
		// update on every opening.
		selectedPlane = AirportManager.selectedAirplaneId;
		
		
		CameraFollow2D.self.doChase(true);
		base.popUp();
		
	}
	
	public override void didPopUp() {
		base.didPopUp();
		
		// The spotlight sound plays at fixed steps 5, 10 and 30 after the pop-up finishes.
		fixedFrameCount = 0;
		time1 = 5;
		time2 = 10;
		time3 = 30;
	}
	
	public override void popDown(bool forced) {
		base.popDown(forced);
		// Cleared so a running spin tween destroys itself on its next step.
		isShowing = false;
		
		if(hangar != null){
			hangar.SetActive(false);
		}
		
		CameraFollow2D.self.menumode = true;
		
	}
	
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "next"){
			selectedPlane ++;
		}
		if(inString == "prev"){
			selectedPlane --;
		}
		
		if(inString == "play"){
			// Loads LevelManager.levelCache; the plane choice is already stored in
			// AirportManager.selectedAirplaneId.
			LevelManager.LoadLevel(LevelManager.levelCache);
		}
		
		
		if(inString == "back"){
			Moo_LevelSelectSimple.show();
		}

		if(inString == "shop"){
			MooManager.self.showMenu("moo_shop",false,"moo_vselect");
		}
		
		
	}
	
	public void messageBoxComplete() {
		MooManager.self.showMenu("moo_vselect",true,"");
	}


	public override void safeUpdate() {
		// Return plays only when the selected plane is unlocked, which matches when the play
		// button is visible.
		if(Input.GetKeyDown(KeyCode.Return) && isPlaneAvailable){buttonPressed("play");}
	}
	
	int fixedFrameCount = 0;
	public override void safeFixedUpdate() {
		if(fixedFrameCount == time1){
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true);
		}
		
		if(fixedFrameCount == time2){
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true);
		}
		
		if(fixedFrameCount == time3){
			SoundHandler.playClip(SoundHandler.self.clip_spotlight,true);
		}
		
		// The counter keeps growing past 30, and only the three exact matches play a sound.
		fixedFrameCount ++;
	}
	
}
