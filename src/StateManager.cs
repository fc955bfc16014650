/*
 * Records in static fields whether each overlay is open: back screen, control select, car select,
 * return button, evaluation and its intro, loading and advert. It also records when most of them
 * last closed. Callers report changes through the paired opened/closed methods and read
 * permissions through properties that combine these flags with LevelManager, MooManager and
 * FrameTicker state. allClear is the shared core that the tick, control select, return button,
 * loading and evaluation checks resolve to. advertTickable adds a two-second cooldown after each
 * recorded close, and advertAvailable also requires that no mission is running.
 */
using UnityEngine;

/*
 * This class pulls together all different aspects of when stuff is allowed to be on screen, when stuff should tick, and when stuff should be controlled.
 * It aims to centralise the information about controls to keep everything else ticking over smoothly.
 * 
 * It knows when certain scenarios are allowed - such as opening menus, mission management etc.
 * 
 * It's up to other controlling components to reference individual states. E.G - time dependant areas, etc. 
*/

public class StateManager : MonoBehaviour {
	
	public static bool levelLoaded;
    public static bool showingInterstitialLoadingScreen;
	/// <summary>
	/// When set, shouldThingsTick logs trace letters as it runs, so the last letter printed shows
	/// which check returned.
	/// </summary>
	public static bool dump;
	
    static bool _evalOpen;
    /// <summary>
    /// Stays zero until the first close; advertTickable reads zero as never closed and applies no
    /// cooldown, and the other close times work the same way.
    /// </summary>
    static float evalClosedTime;

    static bool _evalIntroOpen;

    static bool _backScreenOpen;
	static float _backScreenCloseTime;
	
	static bool _controlSelectOpen;
	static float _controlSelectCloseTime;
	
	static bool _carSelectOpen;
	static float _carSelectCloseTime;
	
	static bool _returnButtonOpen;
	static float _returnButtonCloseTime;
	
	/// <summary>
	/// Public, so it can be set directly, but then neither load time is recorded and advertTickable
	/// keeps waiting on the finish time.
	/// </summary>
	public static bool _currentlyLoading;
	static float _loadingStartedTime;
	static float _loadingFinishedTime;
	
	public static bool _advertOpen;
	static float _advertOpenTime;
	static float _advertClosedTime;
	
	/// <summary>
	/// Reads the derived properties as well as the raw flags, so with dump set this also prints the
	/// shouldThingsTick trace letters.
	/// </summary>
	public static void dumpEverything()
	{
		Debug.Log("level loaded "+levelLoaded);
		Debug.Log("playerInGame "+LevelManager.playerInGame);
		Debug.Log("playerInGarage "+LevelManager.playerInGarage);
		Debug.Log("Menus? "+MooManager.activeMenuList);
		Debug.Log("Menus? "+MooManager.activeMenus);
		Debug.Log("ticks? "+shouldThingsTick);
		Debug.Log("allClear? "+allClear);
		Debug.Log("networkClear? "+networkClear);
		
		Debug.Log("--backScreenOpened "+_backScreenOpen);
		Debug.Log("--controlSelectOpen "+_controlSelectOpen);
		Debug.Log("--carSelectOpen "+_carSelectOpen);
		Debug.Log("--returnButtonOpen "+_returnButtonOpen);
		Debug.Log("--currentlyLoading "+_currentlyLoading);
		Debug.Log("--advertOpen "+_advertOpen);

        Debug.Log("--evalOpen " + _evalOpen);
        Debug.Log("--evalIntroOpen " + _evalIntroOpen);

		Debug.Log("MooDetect "+Moo_Detect.isActive);
		Debug.Log("Motorcycle_Controller.playerCar "+Motorcycle_Controller.playerCar);
		
		Debug.Log("MishManager "+MissionManager.currentMission);
	}
	
	/// <summary>
	/// With no LevelManager instance this gives 1 even while loading, because that check comes
	/// first. Loading or being in the garage gives 2, not being in game gives 1, and only in-game
	/// play with no load gives 0.
	/// </summary>
	public static int doMusic
	{
		get{
			if(LevelManager.self==null)
				return 1;
			if(_currentlyLoading)
				return 2;
			if(LevelManager.self!=null && LevelManager.playerInGarage)
				return 2;
			if(LevelManager.self!=null && !LevelManager.playerInGame)
				return 1;
		
			return 0;
		}
	}

	public static bool shouldShowAnimatedGUIElements
    {
        get{
			return (!FrameTicker.doingPause && LevelManager.playerInGame);
		}
    }

	/// <summary>
	/// A LevelManager must exist and the player must be in game or in the garage. MooManager menus
	/// are checked only when a MooManager instance exists, and then allClear decides.
	/// </summary>
	public static bool shouldThingsTick{
		get{
			
			if(dump) Debug.Log("A");
			if(LevelManager.self==null)
				return false;
			if(dump) Debug.Log("B");
			if(!LevelManager.playerInGame && !LevelManager.playerInGarage)
				return false;
			if(dump) Debug.Log("C");
			
			if(dump) Debug.Log("F");
			if(dump) Debug.Log("G");
			if(MooManager.self!=null  && MooManager.activeMenus)
				return false;
			if(dump) Debug.Log("H");
            return allClear;
		}
	}
	
	/// <summary>
	/// False while the back screen, control select, car select, return button, loading or advert
	/// flag is set, while MooManager reports active menus, or while FrameTicker reports effects.
	/// </summary>
	public static bool allClear{
		get{
			return (!_backScreenOpen && !_controlSelectOpen && !_carSelectOpen && !_returnButtonOpen && !_currentlyLoading && !_advertOpen && !MooManager.activeMenus && FrameTicker.noEffects && (!_evalOpen || _evalOpen));
		}
	}
	
	/// <summary>
	/// Ignores every overlay flag and needs only no effects, no loading and the player in game.
	/// </summary>
	public static bool networkClear{
		get{
			return  (FrameTicker.noEffects && !_currentlyLoading && LevelManager.playerInGame);
		}
	}

    public static void evalOpened() {
        _evalOpen = true;
    }
    /// <summary>
    /// The close time lets advertTickable hold adverts back for two seconds afterwards.
    /// </summary>
    public static void evalClosed() {
        _evalOpen = false;
        evalClosedTime = Time.time;
    }
    public static bool evalAvailable {
        get {
            return (allClear);
        }
    }

    public static bool doingMissionIntro {
        get {
            return _evalIntroOpen;
        }
    }

    /// <summary>
    /// No close time is kept for the intro, so adverts are blocked only while it is open, with no
    /// cooldown.
    /// </summary>
    public static void evalIntroOpened() {
        _evalIntroOpen = true;
    }
    public static void evalIntroClosed() {
        _evalIntroOpen = false;
    }
    
    public static bool evalIntroAvailable {
        get {
            return (allClear);
        }
    }
	
	public static void backScreenOpened(){
		_backScreenOpen = true;
	}
	public static void backScreenClosed(){
		_backScreenOpen = false;
		_backScreenCloseTime = Time.time;
	}
	/// <summary>
	/// Checks only itself, loading and adverts, so it can open over control select, car select or
	/// MooManager menus.
	/// </summary>
	public static bool backscreenAvailable{
		get{
			return (!_backScreenOpen && !_currentlyLoading && !_advertOpen);
		}
	}
	
	public static void controlSelectOpened(){
		_controlSelectOpen = true;
	}
	public static void controlSelectClosed(){
		_controlSelectOpen = false;
		_controlSelectCloseTime = Time.time;
	}
	public static bool controlSelectAvailable{
		get{
			return (allClear);
		}
	}
	
	public static bool isCarSelectOpen{
		get{
			return _carSelectOpen;
		}
	}
	public static void carSelectOpen(){
		_carSelectOpen = true;
	}
	public static void carSelectClosed(){
		_carSelectOpen = false;
		_carSelectCloseTime = Time.time;
	}
	/// <summary>
	/// Unlike the other checks this skips allClear: it ignores its own flag, MooManager menus and
	/// FrameTicker effects, but it does block on an open evaluation.
	/// </summary>
	public static bool carSelectAvailable{
		get{
			return (!_backScreenOpen && !_controlSelectOpen && !_returnButtonOpen && !_currentlyLoading && !_advertOpen && !_evalOpen);
		}
	}
	
	public static void returnButtonOpen(){
		_returnButtonOpen = true;
	}
	public static void returnButtonClosed(){
		_returnButtonOpen = false;
		_returnButtonCloseTime = Time.time;
	}
	public static bool returnButtonAvailable{
		get{
			return (allClear);
		}
	}
	
	/// <summary>
	/// The start time is only ever logged by dumpThings.
	/// </summary>
	public static void loadingStarted(){
		_currentlyLoading = true;
		_loadingStartedTime = Time.time;
	}
	/// <summary>
	/// This time gates adverts: advertTickable needs at least one finished load and two seconds
	/// since then.
	/// </summary>
	public static void loadingFinished(){
		_currentlyLoading = false;
		_loadingFinishedTime = Time.time;
	}
	public static bool loadingAvailable{
		get{
			return (allClear);
		}
	}
	
	static void dumpThings(){
		Debug.Log("----Begin statemanager timer dump!----");
		Debug.Log("_loadingStartedTime: "+_loadingStartedTime);
		Debug.Log("_loadingFinishedTime: "+_loadingFinishedTime);
		Debug.Log("_advertOpenTime: "+_advertOpenTime);
		Debug.Log("_advertClosedTime: "+_advertClosedTime);
		Debug.Log("----End statemanger timer dump!----");
		
	}
	
	/// <summary>
	/// Mirrors the flag into FrameTicker.doingAdvertScreen, so only advertClosed clears both
	/// together.
	/// </summary>
	public static void advertOpened(){
		_advertOpen = true;
		_advertOpenTime = Time.time;
		FrameTicker.doingAdvertScreen = true;
	}
	public static void advertClosed(){
		_advertOpen = false;
		_advertClosedTime = Time.time;
		FrameTicker.doingAdvertScreen = false;
	}
	public static bool advertAvailable{
		get{
			return (!MissionManager.currentMission && advertTickable);
		}
	}
	
	/*
	 * Utility so that all the code for checking whether we're allowed to open an advert no longer exists in the advert itself.
	 * HUGELY IMPORTANT to use this everywhere whenever you want to try an open an advert so that all settings are co-ordinated by this state manager.
	 * Being able to close and open the adverts with this approach will permit us to grow our advert strategy further.
	 * */
	public static bool advertTickable{
		// Each close time that is not zero needs more than two seconds to pass. For example, if
		// the back screen closed at 10.0, the check fails at 11.5 and can pass at 12.1. Loading is
		// stricter, because its zero time blocks adverts instead of passing.
		get{
			return (!_backScreenOpen && (_backScreenCloseTime>0 && Time.time > _backScreenCloseTime+2 || _backScreenCloseTime==0) &&
						!_controlSelectOpen && (_controlSelectCloseTime>0 && Time.time > _controlSelectCloseTime+2 || _controlSelectCloseTime==0) &&
						!_carSelectOpen && (_carSelectCloseTime>0 && Time.time > _carSelectCloseTime+2 || _carSelectCloseTime==0) &&
						!_returnButtonOpen && (_returnButtonCloseTime>0 && Time.time > _returnButtonCloseTime+2 || _returnButtonCloseTime==0) &&
						!_currentlyLoading && _loadingFinishedTime>0 && Time.time > _loadingFinishedTime+2 && !_evalOpen &&
                        (evalClosedTime>0 && Time.time > evalClosedTime+2 || evalClosedTime==0) &&
						!MooManager.activeMenus && !_evalIntroOpen);
		}
	}
}
