/*
 * Turns needleHolder to show the larger of the absolute forward and side speeds from
 * Motorcycle_Controller, every frame unless Persistent.inBackScreen is set or the controller is
 * not goodToGo.
 */
using UnityEngine;


public class MeshVelo : MonoBehaviour {
	
	//this coding format makes its a singleton, you can refer to it in other
	//functions by calling MeshVelo.self
	public static MeshVelo self;
	
	public GameObject needleHolder;


	public static bool discharging;

	void Start(){
		self = this;
	}

	/// <summary>
	/// Takes pixel coordinates and is true only in the left fifth of the screen, between 50% and
	/// 80% of its height.
	/// </summary>
	bool isPointOverTank(float inX, float inY){
		float actualX = inX / Screen.width, actualY = inY / Screen.height;


		return actualX < 0.2f && actualY > 0.5f && actualY < 0.8f;
	}

	public void FixedUpdate()
	{



	}


	void Update(){

		//Update for Motorcycle_Controller
		if(!Persistent.inBackScreen){
			if (Motorcycle_Controller.goodToGo) {

				if (needleHolder != null) {


					float culVal = Motorcycle_Controller.forwardSpeed;

					culVal = Mathf.Abs (culVal);

					float culVal2 = Motorcycle_Controller.sideSpeed;

					culVal2 = Mathf.Abs (culVal2);

					float highest = culVal <= culVal2 ? culVal2 : culVal;

					// The angle is highest * 100 / 7000 * 140 * 2 degrees, applied negated; for
					// example, a speed of 35 gives 0.5 * 280 = 140 degrees.
					float linear = highest * 100f / 7000f;

					linear *= 140f;

					linear *= 2f;

					if (linear < 0f) {
						linear = 0f;
					}

					needleHolder.transform.localEulerAngles = new Vector3 (0f, 0f, -linear);

				}
				
			}
		}
	}
}
