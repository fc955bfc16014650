/*
 * Adjusts rendering for one camera. Just before that camera culls, it saves the terrain's tree
 * drawing and tree distance and the high light's shadow mode. When enableFog is off, it also
 * switches trees and shadows off. After the camera renders, the saved values are put back so other
 * cameras see the scene unchanged. The pair relies on Unity calling OnPreCull and OnPostRender on
 * a camera's own game object.
 */
using UnityEngine;
using System.Collections;

public class Foggy : MonoBehaviour {

	public bool enableFog = true;
	public bool doDebug = false;
	
	private bool previousFogState;
	private bool previousTreeState;
	private float previousTreeDistance;
	private float previousPixelError;
	private float previousBaseMapDistance;
	private LightShadows previousShadowState;
	
	public static int counter = 0;
	
	void OnPreCull() {
		//apparently we need to do this..
		previousTreeState = Persistent.self.mainTerrain.drawTreesAndFoliage;
		previousTreeDistance = Persistent.self.mainTerrain.treeDistance;
		previousShadowState = Persistent.self.light_high.shadows;
		
		previousPixelError = Persistent.self.mainTerrain.heightmapPixelError;
		previousBaseMapDistance = Persistent.self.mainTerrain.basemapDistance;
		
		if (enableFog == false) {
			Persistent.self.mainTerrain.drawTreesAndFoliage = false;
			Persistent.self.mainTerrain.treeDistance = 0f;
			Persistent.self.light_high.shadows = LightShadows.None;
		}
		
		if (doDebug) {
			counter += 1;
			Debug.Log("PreRender " + this + " (" + counter + ")");
		}
	}
	
	void OnPostRender() {
		Persistent.self.mainTerrain.drawTreesAndFoliage = previousTreeState;
		Persistent.self.mainTerrain.treeDistance = previousTreeDistance;
		Persistent.self.light_high.shadows = previousShadowState;
		
		if (doDebug) {
			Debug.Log("PostRender " + this + " (" + counter + ")");
		}
		
		// The coroutine only logs, once the frame has ended, when doDebug is on.
		StartCoroutine(frameEnd());
	}
	
	public IEnumerator frameEnd() {
		yield return new WaitForEndOfFrame();
		
		if (doDebug) {
			Debug.Log(" ENDOFFRAME " + this + " ( " + counter + ")");
		}
		
		yield break;
	}
}
