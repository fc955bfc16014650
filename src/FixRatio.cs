/*
 * Stretches the object's local Y scale so it follows the screen's width-to-height ratio, using the
 * proportions of its starting scale.
 */
using UnityEngine;

public class FixRatio : MonoBehaviour {

	float originalRatio = 0;
	float originalY = 0;
	
	int frameCount = 0;
	
	// Use this for initialization
	void Start () {
		originalRatio = transform.localScale.y/transform.localScale.x;
		originalY = transform.localScale.y;
	}
	
	// Update is called once per frame
	void Update () {
		if (frameCount % 5 == 0) {
			float curRatio = ((float)(Screen.width))/((float)(Screen.height));
			// For a start scale of 2 by 1, the ratio is 0.5, and on a 16:9 screen Y becomes 1 /
			// 0.5 * 1.78, about 3.56.
			float fixedY = originalY / originalRatio * curRatio;
			transform.localScale = new Vector3(transform.localScale.x, fixedY, 1.0f);
		}
	}
}
