/*
 * Runs a fuel countdown shown on an NGUI slider during free play. While the player drives freely
 * outside menus and a back screen is available, the timer drains from interstitialDefaultTime and
 * the bar shows the fraction left. Below 28 seconds the bar flashes and bleeps every second, and
 * below 5 seconds numbered warnings appear once each. At zero the timer resets, the free-play
 * briefing opens and the player's bike is hidden.
 */
using UnityEngine;

public class FuelBar : MonoBehaviour {
	[Header("Readonly (AutoFilled")]
	public UISlider mySlider;
	
	[Header("Readonly - Debug")]
	public float interstitialCountdownTimer = 180f;
	public float interstitialDefaultTime = 180f;
	public static FuelBar self;
	
	public static bool showingInterstitial;
	
	public bool fixedEmergencyLoad;
	
	public bool flashed4, flashed3, flashed2, flashed1, flashed0;
	public bool colourToggle;
	public int lastFloorVal;
	
	// Use this for initialization
	void Start () {
		mySlider = GetComponent<UISlider>();
		self = this;
	}
	
	public static bool showFuelBar() {
		return LevelManager.isFreeplay &&
		MooManager.activeMenus == false && Motorcycle_Controller.playerCar != null;
	}
	
	public static bool doInterstitialCalcs {
		get {
			return (showFuelBar() && StateManager.backscreenAvailable);
		}
	}
	
	public bool isAdvertReady {
		get {
			return true;
		}
	}
	
	// Refills the timer and clears the flags, so the once-only warnings fire again in the next countdown.
	public void resetInterstitialTimer() {
		interstitialCountdownTimer = interstitialDefaultTime;
		flashed0 = false;
		flashed1 = false;
		flashed2 = false;
		flashed3 = false;
		flashed4 = false;
	}
	
	public void Update() {
		// With no player bike there is no run, so the full fuel time and the warnings are restored.
		if (Motorcycle_Controller.playerCar == null) {
			resetInterstitialTimer();
		}
		
		if (doInterstitialCalcs) {
			interstitialCountdownTimer -= Time.deltaTime;
			// Clamp01 keeps the bar between empty and full: 90 of 180 seconds shows half.
			mySlider.value = Mathf.Clamp01(interstitialCountdownTimer / interstitialDefaultTime);
		}
		
		if (doInterstitialCalcs) {
			if (interstitialCountdownTimer < 5f && isAdvertReady == false) {
				interstitialCountdownTimer = 5f;
				
				if (fixedEmergencyLoad == false) {
					fixedEmergencyLoad = true;
				}
			}
			
			// The lowest threshold is tested first, and each flag lets its warning fire only once,
			// so at most one warning appears per frame.
			if (interstitialCountdownTimer <= 0f && flashed0 == false) {
				flashed0 = true;
				Instructor.flash("加油...", string.Empty, false, false);
			} else if (interstitialCountdownTimer < 1f && flashed1 == false) {
				flashed1 = true;
				Instructor.flash("低油量: 1...", string.Empty, false, false);
			} else if (interstitialCountdownTimer < 2f && flashed2 == false) {
				flashed2 = true;
				Instructor.flash("低油量: 2...", string.Empty, false, false);
			}  else if (interstitialCountdownTimer < 3f && flashed3 == false) {
				flashed3 = true;
				Instructor.flash("低油量: 3...", string.Empty, false, false);
			}  else if (interstitialCountdownTimer < 4f && flashed4 == false) {
				flashed4 = true;
				Instructor.flash("低油量: 4...", string.Empty, false, false);
			}
			
			int floorVal = Mathf.FloorToInt(interstitialCountdownTimer);
			
			
			bool showWhiteFlash = false;
			// The single warning fires on the frame the timer drops from 28 or more to below 28.
			// After that, each change of the whole-second value flips the toggle. The bar
			// therefore alternates between normal and tinted every second and bleeps on every
			// second change. For example, 28.0 to 27.9 turns the floor from 28 to 27, which shows
			// the warning and flips the toggle.
			if (interstitialCountdownTimer < 28f) {
				if (lastFloorVal >= 28) {
					Instructor.flash("注意燃料量!", string.Empty, false, false);
				}
				
				//now flash colours..
				
				if (floorVal != lastFloorVal) {
					colourToggle = !colourToggle;
					
					
					
					if (colourToggle == true) {
						SoundHandler.playClip(SoundHandler.self.clip_bleep, true, 1f);
					}
				}
				showWhiteFlash = colourToggle;
			}
			lastFloorVal = floorVal;
			
			// The tint is the average of red and white, a pale red.
			mySlider.foregroundWidget.color = showWhiteFlash == false ? Color.white : (Color.red + Color.white)/2f;
			
			if (interstitialCountdownTimer <= 0f && isAdvertReady) {
				resetInterstitialTimer();
				
				LevelManager.ShowBrief(LevelManager.freeplayID, false);
				
				Motorcycle_Controller.playerCar.gameObject.SetActive(false);
			}
		}
	}
}
