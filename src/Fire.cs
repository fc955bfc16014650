/*
 * Hides its game object after a fixed number of physics steps.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

	private int fixedFrameCount = 0;
	
	private void FixedUpdate() {
		fixedFrameCount += 1;
		if (fixedFrameCount > 62.408*2) {
			gameObject.SetActive(false);
		}
	}
}
