/*
 * Moves a launched missile toward its Game_Missile target and blows it up on contact or after a
 * time limit. launch sets the target, the start time and the flying state; Start registers each
 * missile that is not a dummy with MissileHandler. While flying and not falling, Update turns
 * toward the target after 0.04 s and sets the velocity each frame. asplode, reached from the
 * timeout or from a trigger contact, moves the state to finished and reports the missile to
 * MissileHandler through removeThreat.
 */
using UnityEngine;

public class Missile : MonoBase{
	
	/// <summary>
	/// Dummy missiles are not registered, and both Update and trigger contacts ignore them.
	/// </summary>
	public bool dummy;
	
	
	public bool isFalling;
	
	
	public float	startTime;
	
	public bool startedDud;
	
	/// <summary>
	/// Slow missiles fly at a fixed 7 along their forward axis, or along their negative up axis
	/// when there is no target.
	/// </summary>
	public bool slow;
	
	public float	flightSpeed =		1f;
	
	enum stateType{ready, flying, exploding, finished};
	private stateType currentState;
	
	private Game_Missile currentTarget;

	public Game_Missile target {
		get {
			return currentTarget;
		}
	}
	
	public static void fixedTick(){
	
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isMissile || Motorcycle_Controller.self == null)
			return;

	}
	
	public static void cleanup(){
		
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isMissile || Motorcycle_Controller.self == null)
			return;

	}
	
	/// <summary>
	/// A null target is allowed: startedDud is set and the missile flies without steering. Until
	/// launch is called the state stays ready, so Update neither moves nor times out the missile.
	/// </summary>
	public void launch(Game_Missile inTarget){
		dummy = false;
		currentTarget = inTarget;
		currentState = stateType.flying;
		startTime = Time.time;

		startedDud = inTarget == null;
	}
	
	// Use this for initialization
	void Start() {
		
		if(dummy == false){
			MissileHandler.registerMissile(this);
		}
		
	}
	
	// Update is called once per frame
	void Update() {
		if(!dummy){
			if(currentState == stateType.flying){
				if(!isFalling){
					if(Time.time - startTime > 0.04f && !slow || Time.time - startTime > 0.04f && slow)
					{
						if(currentTarget != null){
							Quaternion targetRotation = Quaternion.LookRotation(currentTarget.transform.position - transform.position);
							transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 1.2f * Time.deltaTime);
							transform.LookAt(currentTarget.transform);
						}
	
					}
					
					//slowdowny missile case
					if(slow){
						if(currentTarget != null)
							thisBody.velocity = transform.forward*7f;
						else 
							thisBody.velocity = transform.up*-7f;
					} else {
						
						// For the first 0.04 s a non-slow missile moves along its forward axis at
						// the controller body's speed, and after that at flightSpeed.
						if(Time.time - startTime < 0.04f){
							thisBody.velocity = transform.forward*Motorcycle_Controller.self.body.velocity.magnitude;
						} else {
							thisBody.velocity = transform.forward*flightSpeed;
						}
						//add gravity force
						thisBody.AddForce(Vector3.up * -1f, ForceMode.Acceleration);
					}
				}
				
				//give it a time limit
				if(Time.time - startTime > 6f) {
					Debug.Log("Missile timeout");
					asplode();
				}
				
			}
			
			
		}
	}
	
	public void asplode(){
		
		// A finished missile is not exploded again. The explosion effect plays only when leaving
		// the flying state, while the sound and removal happen on the first call.
		if(currentState == stateType.finished){
			return;
		}
		if(currentState == stateType.flying){
			currentState = stateType.exploding;
			TargetLocator.explosionAt(gameObject);
		}
		
		SoundHandler.playClip(SoundHandler.self.clip_asplode, true, 1.0f);
		
		currentState = stateType.finished;
		removeThreat();
		
	}
	
	public void removeThreat(){
		MissileHandler.missileFinished(this);
	}
	
	void OnTriggerEnter(Collider other){
		
		if(!dummy){
			
			// For example, a collider named RedMissile2 is ignored because its lower-cased name
			// contains missile, and so is anything tagged Motorcycle.
			if ((other.tag != "Motorcycle")&&(other.name.ToLowerInvariant().IndexOf("missile") == -1)) {
				
				asplode();
			}
		}
	}
}
