/*
 * Drives the level lifecycle through static state: clearing, loading, completing and crashing
 * levels, plus persisted progress and the play count. Loading runs in stages: LoadLevel clears the
 * scene, caches the level number and shows the loading screen; continueLoading instantiates the
 * level prefab; RegisterLevelDidLoad spawns the plane; and RegisterBikeDidLoad finishes once both
 * load flags are set. LoadingComplete places landing and pickup triggers and sets playing, which
 * gameplay checks gate on. ClearLevel tears everything down and resets the load flags, so every
 * load has to pass through all the stages again.
 */
using UnityEngine;
using System;

public class LevelManager : MonoBehaviour {
	
	public static int currentWorld = 0;
	
	/// <summary>
	/// Incremented once per restart through checkInterstitial.
	/// </summary>
	private static int retryCount = 0;
	
	public static LevelManager self;
	public static bool playing = false;
	public static bool loading = false;
	public static bool has_selected_one_level = false;
	
	public static bool showTutorialBits = true;
	
	public static int currentLevelID = -1;
	/// <summary>
	/// Level number held between LoadLevel and continueLoading; -1 once it has been used.
	/// </summary>
	public static int levelCache = -1;
	
	/// <summary>
	/// -1 means the count has not yet been read from PlayerPrefs.
	/// </summary>
	private static int _numplays_cache = -1;
	
	public static int briefCache = -1;
	
	/// <summary>
	/// Remembers the last level asked for, so tutorial hints are turned back on only when a
	/// different level is requested.
	/// </summary>
	private static int lastRequestedLevel = -1;
	
	public static int freeplayID = 40;
	
	private static bool level_has_loaded = false;
	private static bool bike_has_loaded = false;
	
	private static GameObject bikeInstance;
	private static GameObject levelInstance;
	
	private static float lastAdHideTime = 0f;
	
	public static int framesSinceLoading = 0;
	
	public static void checkInterstitial()
	{
		retryCount ++;
	}

	void Awake () {
		self = this;
	}
	
	/// <summary>
	/// True only during active play: a level object exists, vehicle select is hidden, loading has
	/// finished and at least one level has been chosen.
	/// </summary>
	public static bool playerInGame
    {
        get
		{
			
            return DeleteTestStuff.current != null && !Moo_VSelect.isShowing && playing && !loading && has_selected_one_level;
			
		}
	}
	
	
	public static bool playerInGarage
    {
        get
		{
            return Moo_VSelect.isShowing;
		}
	}
	
	public static int numPlays
	{
		get
		{
			if (_numplays_cache == -1)
			{
				_numplays_cache = PlayerPrefs.GetInt("numPlays", 0);
			}
			return _numplays_cache;
		}
		// The assigned value is not used: the stored count goes up by one, e.g. a stored 3 becomes 4
		// whatever is assigned, and the cache is dropped so the getter rereads PlayerPrefs.
		set
		{
			PlayerPrefs.SetInt("numPlays", numPlays + 1);
			PlayerPrefs.Save();
			_numplays_cache = -1;
		}
	}
	
	
    public static void doNextLevelAndInvokeRateScreen()
    {
        // The rate screen is shown once, the first time play moves on from a passed level.
        if (PlayerPrefs.GetInt("shownRateScreen", 0) == 0)
        {
            PlayerPrefs.SetInt("shownRateScreen", 1);
            PlayerPrefs.Save();
            Moo_RateScreen.show();
            return;
        }
        //If current screen is not null, then clear the level first.
        if (DeleteTestStuff.current != null)
        {
            ClearLevel();
        }
		
			Moo_LevelSelectSimple.forceSandbox(false,false);
    }
    		
	public static void restartLevel()
	{
		checkInterstitial();
		MooHud.hideEverything(true);
		LoadLevel(currentLevelID);
		
	}
	
	public void FixedUpdate () {

		
		//control key behaviour, just for testing
		
		if (Persistent.inEditor && Input.GetKeyDown(KeyCode.C)) {
			
			Debug.Log ("2222");
			LevelComplete ();
		}
		
		// Counts physics steps of active play; LoadingComplete resets it to 0.
		if (playerInGame) {
			framesSinceLoading ++;
		}
	}
	

	/// <summary>
	/// Loads the level number stored by ShowBrief.
	/// </summary>
	public static void loadFromBrief () {
		ClearLevel();
		LoadLevel(briefCache);
	}
	
	
	public static void ShowBrief(int inLevel, bool backButtonReturnsToMenu=false)
	{
	
		briefCache = inLevel;
		Moo_Brief.show (backButtonReturnsToMenu);
	}
	
    public static void LoadLevel(int inLevel)
	{
		
		
		//only show tutbits if new level
		
		ClearLevel();
		
		// A different level turns tutorial hints back on, a repeated level keeps the earlier
		// choice, and a level already passed turns them off below.
		if (inLevel != lastRequestedLevel) {
			lastRequestedLevel = inLevel;
			showTutorialBits = true;
		}
		
		
				
		// Level 0 and negative numbers skip the passed-flag check.
		if (inLevel > 0) { //if not a trial
			if (PlayerPrefs.GetInt ("level_passed_"+inLevel, 0) > 0) 
			{
				showTutorialBits = false;
			}
		}
	
		has_selected_one_level = true;
		
		Moo_LoadingScreen.show();
		loading = true;
		levelCache = inLevel;
		LoopScript.reset();
		MooManager.hideAllMenus();
		Moo_LoadingScreen.show();
		
	}
	
	
	public static void continueLoading()
	{
		

		continueLoadingLevel(levelCache);
		
	}
	
	/// <summary>
	/// Instantiates the Resources prefab named "lev_" plus the number, e.g. level 7 loads lev_7,
	/// and records that number as the current level.
	/// </summary>
	static void continueLoadingLevel(int inLevel) {
		
		ClearLevel();
		
		levelCache = -1;
		//only load if it isn't already loaded (intent is to allow restart of current level in future)
		if (currentLevelID != inLevel) 
		{
			string path = "lev_" + inLevel;
			levelInstance = (GameObject)Instantiate(Resources.Load(path, typeof(GameObject)));
		}
		
		currentLevelID = inLevel;
	}
	
	public static void RegisterLevelDidLoad() {
		level_has_loaded = true;
		// Needs levelInstance, so continueLoadingLevel must have run first.
		AirportManager.findPoints(levelInstance.transform);
		
		//load the bike
		bikeInstance = (GameObject)Instantiate(Resources.Load("planeglobal", typeof(GameObject)));
		// The plane is only ever spawned here, after the level has loaded.
		bikeInstance.GetComponent<Motorcycle_Controller>().warmStart();
		
	
	}
	
	public static void RegisterBikeDidLoad() {
		
		bike_has_loaded = true;
		// ClearLevel resets both flags, so completion happens only once the level and plane of the
		// current load have both reported.
		if (bike_has_loaded && level_has_loaded) {
			LoadingComplete();
		}
	}
	
	static void LoadingComplete () {
	
		
		MooManager.hideAllMenus();
		MooHud.hideEverything(true);	
		MooHud.showGameStuff(true);
		CameraFollow2D.self.menumode = false;
		Persistent.toastTimer = 1;
		
		// Landing and pickup trigger prefabs take the position and facing of the end and mid
		// points found in the level; either one is skipped if the level has no such point.
		if (AirportManager.currentEndPoint != null) {
			GameObject trigLanding = (GameObject)Instantiate(Resources.Load("trig_landing", typeof(GameObject)));
			trigLanding.transform.position = AirportManager.currentEndPoint.gameObject.transform.position;
			trigLanding.transform.forward = AirportManager.currentEndPoint.gameObject.transform.forward;
		}
		
		if (AirportManager.currentMidPoint != null) {
			GameObject trigPickup = (GameObject)Instantiate(Resources.Load("trig_pickup", typeof(GameObject)));
			trigPickup.transform.position = AirportManager.currentMidPoint.gameObject.transform.position;
			trigPickup.transform.forward = AirportManager.currentMidPoint.gameObject.transform.forward;
		}
		
		// Gameplay starts only here, and framesSinceLoading counts from zero.
		playing = true;
		loading = false;
		framesSinceLoading = 0;
		
		BoatScript.cleanup();
		
		//now we can do missions!
		if (isFreeplay) {
			MissionStarter.showRegularMissions();
			CollectableManager.spawnRegularPickups();
		}
		else {
			MissionStarter.hideRegularMissions();
			CollectableManager.hideAllPickups();
		}
	}
	
	public static bool isFreeplay {
		get {return currentLevelID == freeplayID;}
	}
	
	public static bool isDriving {
		get {return currentLevelID == 41;}
	}
	
	public static bool isTutorial {
		get {return currentLevelID == 0;}
	}
	
	/// <summary>
	/// The passed screen appears only if play was still running, so a second call does not show it
	/// again, though the level is still marked passed.
	/// </summary>
	public static void LevelComplete(){
		if (playing) {
			Moo_LevelPassed.show ();
		}
		playing = false;
		Motorcycle_Controller.setFinished();
		
		
		PlayerPrefs.SetInt("level_passed_"+currentLevelID, 1);
		
				PlayerPrefs.Save();
				
				if (isFreeplay)
				{
				}
				else
				{
					// levelMax only rises: with levelMax 5, finishing level 7 stores 7 and
					// finishing level 3 keeps 5. A stored 44 is never replaced, and freeplay never
					// changes it.
					if (PlayerPrefs.GetInt("levelMax",0) <= currentLevelID && PlayerPrefs.GetInt("levelMax") != 44) 
					{
						PlayerPrefs.SetInt("levelMax", currentLevelID);
					}
				}
				
		MooHud.hideEverything(true);
	}
	
	
	public static void LevelCrash(){
		
		// In freeplay the position is reset when play returns to freeplay.
		if (isFreeplay) {
			DeleteTestStuff.resetPositionWhenReturningToFreeplay = true;
		}
		
		playing = false;
		Motorcycle_Controller.setCrashed();
		
		// A too-close crash reason is reported as an ordinary crash.
		if (Persistent.crash_reason == Persistent.CRASH_REASON_TOOCLOSE) {
			Persistent.crash_reason = Persistent.CRASH_REASON_CRASH;
		}
		
		SoundHandler.playClip(SoundHandler.self.clip_crash,true,1f);
		SoundHandler.playClip(SoundHandler.self.clip_crash_2,true,1f);
		
		
		Moo_LevelFailed.show();
		
		MooHud.hideEverything(true);
	}
	
	/// <summary>
	/// Resets every gameplay subsystem, destroys the plane and level instances, puts the camera
	/// back in menu mode, clears the load flags and the current level, and stops play. LoadLevel
	/// and continueLoadingLevel both call it first, so it also runs when nothing is loaded; the
	/// null checks on the instances cover that case.
	/// </summary>
	public static void ClearLevel(bool reloadingSameLevel = false) {
		
		LevelScript.clearMe();
		Game_Passenger.cleanUp();
		Game_Hoopy.cleanup();
		Game_Missile.cleanup();
		Game_Tutorial.cleanup();
		Game_Seaplane.cleanUp();
		Game_Grabbing.cleanUp();
		Game_Magnet.cleanUp();
		Game_Nudge.cleanup();
		Game_Drive.cleanup();
		Game_Herc.cleanUp();
		
		Missile.cleanup();
		MissileHandler.cleanUp();
		TargetLocator.cleanup();
		TargetDisplay.cleanup();

		LevelScript.clearMe();
		DeleteTestStuff.cleanup();
		
		Moo_LevelFailed.reasonString = Moo_LevelFailed.reasonStringDefault;
		
		Persistent.self.fakePlane.gameObject.SetActive(false);
		Persistent.self.fakePlane2.gameObject.SetActive(false);
		
		// Hands screen sleep back to the system setting; Unity's SleepTimeout.SystemSetting is -2.
		Screen.sleepTimeout = -2;

		Bezier.clearBeziers();
		
		BoardingTriggers.cleanup();
		
		MooHud.hideEverything(true);
		
		
		MeshRadar.clearTargets();
		MeshRadar.clearTargets();
		CObjectManager.RestoreStuff();

		
		CameraFollow2D.self.menumode = true;
		CameraFollow2D.gotoIntroPosition();
		CameraFollow2D.cleanup();
		CameraFollow2D.disableWind();
				
		Persistent.doHintPause();
		
		ControlHandler.resetJoysticks();
		
		reloadingSameLevel = false;
		ControlHandler.throttleDown = false;
		
		if (bikeInstance != null) {
			Destroy(bikeInstance);
		}
		bike_has_loaded = false;
		
		
		bool destroyLevel = true;
		if (reloadingSameLevel) {
			destroyLevel = false;
		}
		
		if (destroyLevel) {
			if (levelInstance != null) {
				// Destroyed at once rather than at frame end, so the old level is gone before a
				// new one is instantiated.
				GameObject.DestroyImmediate(levelInstance);
			}
		}
		level_has_loaded = false;
		
		
		//remove instructor speech
		Instructor.hideAll();
		Persistent.Toast("");
		
		
		if (!reloadingSameLevel) {
			currentLevelID = -1;
		}
		
		ControlHandler.hideControls(true);
		
		playing = false;
		
		LoopScript.reset();
		
		// Unloads assets left unreferenced by the destroys above, then forces a generation-0
		// garbage collection.
		Resources.UnloadUnusedAssets();
		GC.Collect(0, GCCollectionMode.Forced);
		
	}

	
	
}
