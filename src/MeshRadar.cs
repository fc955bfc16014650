/*
 * Draws a blip for each registered GameObject on a radar plate and points a needle at the nearest
 * objective. Three static lists, targetList, texes and enabledList, stay aligned by index:
 * registerTarget appends to all three, and removeTarget or clearTargets removes from all three.
 * Each Update runs only once Motorcycle_Controller.goodToGo is set. It turns the radar with the
 * body's yaw and re-picks the nearest objective every tenth frame. It also scrolls the prerendered
 * map from the minimap camera's position and places each blip by its offset from that camera,
 * pinned to a rim at boundaryScalar.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//places a blip for every registered target on the radar plate
public class MeshRadar : MonoBehaviour{

	public static float dotScale		= 1.0f;
	public Material mat_yellow;
	public Material mat_green;
	public Material mat_white;
	public Material mat_red;
	public Material mat_grey;

	public static Vector2 staticPosition;

	/// <summary>
	/// Converts a target's world XZ offset from the map centre into blipPanel local units;
	/// lowQualityScaleFactor replaces it when Persistent.lowQuality is set.
	/// </summary>
	public float scaleFactor = 124.012344f;
	public float lowQualityScaleFactor = 0.62f;
	public Vector2 offsetFactor = Vector2.zero;

	public Vector2 prerenderedTestOffset = Vector2.zero;
	public Vector2 prerenderedTestMultiplier = Vector2.one;

	Rect defaultRect;

	public static MeshRadar self;

	//the base plate that the radar is drawn to
	public GameObject planeOverlay;
		
	public GameObject subRotate;

	public GameObject counterRotate;

	public GameObject blipPanel;

	public UITexture prerenderedTexture;
	public Material prerenderedMaterial;

	/// <summary>
	/// Start deactivates both needles; after that, Update shows or hides needleBit only by setting
	/// its scale to one or zero, and turns it toward shortestObject.
	/// </summary>
	public GameObject needleBit;
	public GameObject otherNeedleBit;

	/// <summary>
	/// Entry i belongs to targetList[i] and enabledList[i], so any change must be made to all three
	/// lists at the same index.
	/// </summary>
	public static List<UISprite> texes = new List<UISprite>();

	//the gameobjects that are all added to the radar
	public static List<GameObject> targetList = new List<GameObject>();
	//the other things that manages the display state of the objects
	public static List<bool> enabledList = new List<bool>();

	//how far off our target is
	private float shortestDistance = 1000000f;
	private GameObject shortestObject;

	//set to a safe value
	public float boundaryScalar = 0.44f;

	/// <summary>
	/// Time.time when the current passenger pulse started; every passenger blip shares it, so they
	/// all pulse in step.
	/// </summary>
	private float bonkCycle=0f;

	public static int frameCount = 0;

	//adds an object to the radar's targetting system

	public static void registerTarget(BoardingTriggers inObj, bool forceGreen=false, bool forceWhite=false, bool forceRed=false, bool forceGrey=false, bool forceForward=false) {
		registerTarget(inObj.gameObject, forceGreen, forceWhite, forceRed, forceGrey, forceForward);
	}

	/// <summary>
	/// If self cannot be found, nothing is added. Registering the same object twice gives two
	/// blips, but IndexOf-based removal and enabling reach only the first entry. Among the force
	/// flags, the first true one in parameter order picks the colour; with none set, the pooled
	/// sprite keeps its current colour.
	/// </summary>
	public static void registerTarget(GameObject inObj, bool forceGreen=false, bool forceWhite=false, bool forceRed=false, bool forceGrey=false, bool forceForward=false){

		if(self == null){
			self = Persistent.self.radar_quad.GetComponent<MeshRadar>();
		}

		//a check to make sure it has been set up through intialization
		if(self != null){

			//the new item
			GameObject newItem = PoolManager.make("radarsphere");

			//re-parenting
			newItem.transform.parent = MeshRadar.self.blipPanel.transform;

			//add targetting data
			targetList.Add(inObj);

			texes.Add(newItem.GetComponent<UISprite>());

			enabledList.Add(true);

			//set how it looks
			newItem.name = inObj.name;
			newItem.transform.localPosition = new Vector3(0f, 0f, -0.04f);
			newItem.transform.localScale = new Vector3(1f, 1f, 1f)*dotScale;

			newItem.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

			UISprite sprite = newItem.GetComponent<UISprite>();

			if (forceGreen) {
				sprite.color = Color.green;
			} else if (forceWhite) {
				sprite.color = Color.white;
			} else if (forceRed) {
				sprite.color = Color.yellow;
			} else if (forceGrey) {
				sprite.color = Color.grey;
			} else if (forceForward) {
				sprite.color = Color.grey;
			}

			if (inObj.gameObject.name.ToLowerInvariant() == "info") {
				sprite.spriteName = "ng_tex_radar_start";
			}
		}
	}

	//remove the target from the list
	public static void removeTarget(GameObject inObject){
		if (inObject != null) {


			//find the index...
			int theIndex = targetList.IndexOf(inObject);
			if (theIndex > -1) {

				UISprite uiSprite = texes [theIndex];

				if (uiSprite != null) {
					Destroy (uiSprite.gameObject);
				}
		
				//remove the same index from multiple lists
				targetList.RemoveAt (theIndex);
				texes.RemoveAt (theIndex);
				enabledList.RemoveAt (theIndex);
			}
		}
	}

	//toggle a specific target to draw or not
	public static void enableTarget(GameObject inObj, bool inState=true){
		if(inObj != null){
			int index = targetList.IndexOf(inObj);
			if(index > -1){
				enabledList[index] = inState;
			}
		}
	}

	//remove them all
	public static void clearTargets(){

		frameCount = 0;

		if (targetList != null) {

			// Walks backwards because each removeTarget call shrinks targetList; a forward loop
			// would skip every other entry.
			for (int i = targetList.Count - 1; i >= 0; --i) {
				removeTarget (targetList [i]);
			}
		}

		for (int i = 0; i < texes.Count; ++i) {
			if (texes [i] != null) {
				Destroy (texes [i].gameObject);
			}
		}


		//further cleanup work
		targetList = new List<GameObject>();
		texes = new List<UISprite>();
		enabledList = new List<bool>();
	}

	void Start(){
		self = this;

		needleBit.gameObject.SetActive(false);
		otherNeedleBit.gameObject.SetActive(false);

	}

	void Awake(){
		self = this;
	}

	/// <summary>
	/// Resets the search, then measures the exit trigger (flight state only), each collectable
	/// active loop, and the pickup trigger (start2 only). With nothing to check, shortestObject
	/// stays null and the needle is hidden.
	/// </summary>
	public void getClosest(){
		//go through the list and find the shortest

		shortestDistance = 1000000f;
		shortestObject = null;


		if(Game_Seaplane.gState == Game_Seaplane.gameState.flight) {
			if(BoardingTriggers.exitTrigger != null) {
				checkClosest(BoardingTriggers.exitTrigger.gameObject);
			}
		}


		foreach (LoopScript loopS in LoopScript.activeLoops) {
			if (loopS.collectable) {
				checkClosest(loopS.gameObject);
			}
		}

		if(Game_Seaplane.gState == Game_Seaplane.gameState.start2) {
			if(BoardingTriggers.pickupTrigger != null) {
				checkClosest(BoardingTriggers.pickupTrigger.gameObject);
			}
		}
	


	}


	void checkClosest(GameObject go){
		if (go != null) {
			float dist = (go.gameObject.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
			// Strictly smaller, so on a tie the candidate checked first wins.
			if (dist < shortestDistance) {
				shortestObject = go.gameObject;
				shortestDistance = dist;
			}
		}
	}

	void Update(){

		if (Motorcycle_Controller.goodToGo) {

			//turn the radar to match the body's y-axis rotation
			this.transform.localEulerAngles = new Vector3 (0f, 0f, Motorcycle_Controller.self.body.transform.eulerAngles.y);
			planeOverlay.transform.eulerAngles = new Vector3 (0f, 0f, 0f);



			if(Time.frameCount % 10 == 0)
				getClosest();

			GameObject target = shortestObject;

			if(target != null){
				if (needleBit.transform.localScale.x != 1f) {
					needleBit.transform.localScale = Vector3.one;
				}
				// Vector from the target to the body, so the angle is measured in the XZ plane.
				// For example, a target 10 units along +x gives (-10, 0) and atan2 yields 180
				// degrees; the radar's own rotation is then subtracted and the controller's yaw
				// added.
				Vector3 targetPos = Motorcycle_Controller.self.body.transform.position - target.transform.position;
				float targetAng = Mathf.Atan2(targetPos.z, targetPos.x)*Mathf.Rad2Deg;


				targetAng -= this.transform.localEulerAngles.z;
						
				targetAng += Motorcycle_Controller.self.transform.eulerAngles.y;

				needleBit.transform.localEulerAngles = new Vector3(0f, 0f, targetAng);
			} else {
				if (needleBit.transform.localScale.x != 0f) {
					needleBit.transform.localScale = Vector3.zero;
				}
			}



			if (MinimapCamera.Instance != null) {
				counterRotate.transform.localEulerAngles = new Vector3(0f, 0f, -MinimapCamera.Instance.transform.localEulerAngles.y);
			}

			// Scroll offset for the prerendered map: camera XZ plus 1588 and the test offset,
			// divided by 3400, then scaled. For example, a camera at x 112, z -88 with zero offset
			// and a unit multiplier gives (1700, 1500) / 3400 = (0.5, about 0.441).
			Vector2 converted = new Vector2(MinimapCamera.Instance.transform.position.x, MinimapCamera.Instance.transform.position.z);
			converted += new Vector2(1588f, 1588f);
			converted += prerenderedTestOffset;

			converted /= 3400f;
			converted.Scale(prerenderedTestMultiplier);

			prerenderedMaterial.SetTextureOffset ("_MainTex", new Vector2 (converted.x, converted.y));
			prerenderedTexture.uvRect = new Rect ((converted.x), (converted.y), prerenderedTexture.uvRect.width, prerenderedTexture.uvRect.height);

			for (int i = 0; i < targetList.Count; ++i) {
				if (targetList [i] != null) {
					//work out where on the texure it needs to go

					//fallback for closest case shenanigans
					Vector2 center = new Vector2 (Motorcycle_Controller.self.body.position.x, Motorcycle_Controller.self.body.position.z);

					if (MinimapCamera.Instance != null) {
						center = new Vector2 (MinimapCamera.Instance.transform.position.x, MinimapCamera.Instance.transform.position.z);
					}

					Vector2 otherCenter = new Vector2 (targetList [i].transform.position.x, targetList [i].transform.position.z);

					//position relative to the center
					Vector2 targetPos = otherCenter - center;

					// For example, a world offset of (0.01, 0) becomes (1.24, 0) at the full
					// scaleFactor. That lies beyond the 0.44 rim, so it is pulled in to (0.44, 0)
					// at 0.8 alpha.
					if (Persistent.lowQuality) {
						targetPos *= lowQualityScaleFactor;
					} else {
						targetPos *= scaleFactor;
					}

					targetPos += offsetFactor;

					if (targetPos.sqrMagnitude > boundaryScalar*boundaryScalar) {
						targetPos.Normalize ();
						targetPos *= boundaryScalar;
						texes [i].alpha = 0.8f;
					} else {
						texes [i].alpha = 1.0f;
					}

					// One minus the blip's distance from the panel centre. Only passenger arrows
					// use it, clamped to 0.64742..0.8; a blip on the 0.44 rim gives 0.56, which is
					// raised to the lower bound.
					float blipFactor = 1f - targetPos.magnitude;

					// After the midpoint, passenger targets and disabled entries are hidden.
					// currentEndPoint is drawn at z -6.5 and every other target at -0.12;
					// renderers are written only when their state differs.
					if (Motorcycle_Controller.pastMidPoint) {
						if (targetList [i].tag == "PassengerXYZ" || !enabledList [i]) {
							if (texes [i].GetComponent<Renderer> ().enabled == true) {
								texes [i].GetComponent<Renderer> ().enabled = false;
							}
						} else {
							if (targetList [i] == AirportManager.currentEndPoint) {
								texes [i].transform.localPosition = new Vector3 (targetPos.x, targetPos.y, -6.5f);
								if (texes [i].GetComponent<Renderer> ().enabled == false) {
									texes [i].GetComponent<Renderer> ().enabled = true;
								}
							} else {
								texes [i].transform.localPosition = new Vector3 (targetPos.x, targetPos.y, -0.12f);
								if (texes [i].GetComponent<Renderer> () != null && texes [i].GetComponent<Renderer> ().enabled == false) {
									texes [i].GetComponent<Renderer> ().enabled = true;
								}
							}
						}
					} else {
						// Before the midpoint, an enabled passenger target becomes a pulsing arrow
						// at the panel centre pointing toward it. Every other target is only
						// moved, and its renderer state is left unchanged.
						if (targetList [i].tag == "PassengerXYZ" && enabledList [i] && Persistent.debug_disable_arrows == false) {

							if (blipFactor < 0.64742f) {
								blipFactor = 0.64742f;
							}

							if (blipFactor > 0.8f) {
								blipFactor = 0.8f;
							}




							// bonkCycle restarts every 0.24 s, so timeThing counts up from 0 to
							// 0.24 and the blip grows from nothing in each cycle.
							if (Time.time > bonkCycle + .24f) {
								bonkCycle = Time.time;
							}

							float timeThing = Time.time - bonkCycle;

							// calcTime runs from 0 to about 0.48, so a blipFactor of 0.7 gives a
							// scale growing to roughly 0.34 in each cycle.
							float calcTime = timeThing * 2f;

								
							if (texes [i].GetComponent<Renderer> ().enabled == false) {
								texes [i].GetComponent<Renderer> ().enabled = true;
							}

							texes [i].transform.localPosition = new Vector3 (0f, 0f, -0.12f);

							texes [i].transform.localScale = Vector3.one * blipFactor * calcTime;

							Vector3 v1 = new Vector3 (0, 0, 0);
							Vector3 v2 = new Vector3 (targetPos.x, targetPos.y, 0.0f);

							float angle = Mathf.Atan2 (v2.y - v1.y, v2.x - v1.x) * Mathf.Rad2Deg;


							// Subtracting 90 turns the sprite's local up axis, rather than its
							// right axis, toward the target.
							texes [i].transform.localEulerAngles = new Vector3 (0f, 0f, angle - 90f);


						} else {
							texes [i].transform.localPosition = new Vector3 (targetPos.x, targetPos.y, -0.12f);


						}
					}
				}
			}	


		}
		
		frameCount++;
	}
}
