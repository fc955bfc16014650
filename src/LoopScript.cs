/*
 * Runs an ordered hoop course in which the static currentId names the only hoop that can be
 * collected next. Each hoop registers in init, called from Start, and raises highestId. Unless
 * alwaysOff is set, it also joins activeLoops and swaps its quads between enabled and disabled
 * materials. FixedUpdate detects when a hoop becomes or stops being current and moves its
 * MeshRadar target. planeContact collects the current hoop, moves currentId to id+1 and schedules
 * deactivation. reset clears the static state, which otherwise carries over between courses.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopScript : MonoBehaviour {
  public static int currentId = 0;
  public static int highestId = 0;
  public static int numCollected = 0;
  /// <summary>
  /// Only read here; when true, collecting the last hoop does not set did_get_all_loops.
  /// </summary>
  public static bool missedOne = false;
  public static bool did_get_all_loops = false;
  public GameObject[] hoopQuads;
  /// <summary>
  /// Only hoops with alwaysOff false are added; hideAllLoops and showAllLoops act on this list.
  /// </summary>
  public static List<LoopScript> activeLoops = new List<LoopScript>();
  public int id;
  private bool lastCurrent;
  private bool beenCollected;

  public bool alwaysOff = true;
  public bool largeScale = true;
  /// <summary>
  /// -1 means no pending shut-off; otherwise FixedUpdate deactivates the hoop once Time.time passes
  /// this value.
  /// </summary>
  private float deactivateTime = -1;
  private bool isCurrent {
    get {
      return currentId == id;
    }
  }

  public static void reset(){
    currentId = 0;
    did_get_all_loops = false;

    highestId = 0;
    numCollected = 0;
    missedOne = false;

    activeLoops.Clear();
  }
  
  public static void hideAllLoops(){
    foreach (LoopScript ls in activeLoops) {
      ls.gameObject.SetActive(false);
    }
  }
  
  public static void showAllLoops(){
    foreach (LoopScript ls in activeLoops) {
      ls.gameObject.SetActive(true);
    }
  }
  
  void Start () {
    init(id);
  }
  
  public void init(int inVal) {
    this.gameObject.name = "PlaneHoop:" + this.id;
    deactivateMe();
    // With isHerc set, hoop 0 is not registered here, and FixedUpdate skips it until
    // Game_Herc.shownReThrottle is true.
    if (id == 0 && !DeleteTestStuff.current.isHerc) {
      MeshRadar.registerTarget(this.gameObject, false, false, false, false, false);
    }

    if (id > highestId) {
      highestId = id;
    }
    
    if (this.alwaysOff) {
      this.gameObject.SetActive(false);
    } else {
      if (id == 0) {
        activateMe();
      }
      
      // The IndexOf check keeps the hoop from being listed twice if init runs again.
      if (activeLoops.IndexOf(this) == -1) {
        activeLoops.Add(this);
      }
    }
    
    if (this.largeScale) {
      // This multiplies the current scale, so each call to init enlarges the hoop by another 1.5x.
      this.transform.localScale *= 1.5f;
    }
    
  }
  
  void FixedUpdate () {
    
    if (DeleteTestStuff.current.isHerc && id == 0) {
      if (!Game_Herc.shownReThrottle) {
        return;
      }
    }
    
    // setup my stuff upon becoming current
    if (isCurrent && !lastCurrent) {
      this.activateMe();

      // get new radar target!
      MeshRadar.removeTarget(this.gameObject);
      // The removal just above keeps one radar entry per hoop, because hoop 0 may already be
      // registered from init.
      MeshRadar.registerTarget(this.gameObject, false, true, false, false, false);

    // clean up my stuff upon becoming not current
    } else if (lastCurrent && !isCurrent) {
      MeshRadar.removeTarget(this.gameObject);

    }
    
    // deal with self shut off
    if (deactivateTime != -1 && Time.time > deactivateTime) {
      deactivateTime = -1;
      deactivateMe();
    }
    
    // Stored last so the next step can detect the change in currentId.
    lastCurrent = isCurrent;
  }
  
  private void activateMe() {
    if (alwaysOff) {
      return;
    }
    
    foreach (GameObject go in hoopQuads) {
      if (go != null) {
        go.SetActive(true);
        if (go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null && Instructor.self != null) {
          go.GetComponent<Renderer>().material = Instructor.self.mat_loop_enabled;
        }
      }
    }
  }
  
  private void deactivateMe() {
    if (alwaysOff) {
      return;
    }
    
    foreach (GameObject go in hoopQuads) {
      if (go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null && Instructor.self != null) {
        go.GetComponent<Renderer>().material = Instructor.self.mat_loop_disabled;
      }
    }
  }
  
  /// <summary>
  /// Tweened values are in hundredths of scale, so an input of 150 sets localScale.x to 1.5.
  /// </summary>
  public void scaleCallbackX(float inVal) {
    this.transform.localScale = new Vector3 (inVal * .01f, 
          this.transform.localScale.y, 
          this.transform.localScale.z);
  }
  
  public void scaleCallbackY(float inVal) {
    this.transform.localScale = new Vector3 (this.transform.localScale.x, 
          inVal * .01f, 
          this.transform.localScale.z);
  }
  
  public bool collectable {
    get {
      return !beenCollected;
    }
  }
  
  /// <summary>
  /// The hoop's collider is a trigger: the plane flying through it makes the contact.
  /// </summary>
  void OnTriggerEnter (Collider other) {
    if (Motorcycle_Controller.getMCFromParent(other.transform) != null) {
      planeContact();
    }
  }
  
  public void planeContact () {
    
    // Contacts are ignored until Motorcycle_Controller.goodToGo is true, and while
    // DeleteTestStuff.current is null.
    if( !Motorcycle_Controller.goodToGo || DeleteTestStuff.current == null ) return;
    
    if (alwaysOff) {
      this.GetComponent<Collider>().enabled = false;
      
      Tweenie.makeTweenie().tween(this.transform.localScale.x*100, 2, new Tweenie.callBackMethod(scaleCallbackX), false, 4);
    } else {
      if (beenCollected) {
        return;
      }
      
      // Touching a hoop out of order does nothing; it neither collects the hoop nor sets
      // missedOne.
      bool didCollect  = isCurrent;
      if ( didCollect ) {
        // With ids 0 to 4, collecting hoop 4 while missedOne is false sets this to true.
        did_get_all_loops = (isCurrent && id == highestId && missedOne == false);
        SoundHandler.playClip(SoundHandler.self.clip_pop, true);

        deactivateTime = Time.time + .1f;
        
        beenCollected = true;
        // After the highest id, no hoop matches currentId, so none is current.
        currentId = id+1;

        numCollected++;
      }
    }
  }
}
