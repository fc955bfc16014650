/*
 * Writes touch debug text to the attached GUIText every frame: one line per active touch while the
 * screen is touched, otherwise two frame counters.
 */
using UnityEngine;

public class LastTouch : MonoBehaviour {

	
	public static int lastTouch = 0;
	public static int lastScreen = 0;
	
	void Update () {
		if (Input.touches.Length > 0)
		{
			// lastScreen restarts on every touched frame, so when idle it shows the frames since
			// the last touch, e.g. 1 on the first untouched frame.
			lastScreen = 0;
		}
		
		if (Input.touches.Length > 0)
		{
			string s = "Control " + lastTouch;
			
			s = s + "len: " + Input.touches.Length + "\n";
			
			for (int c = 0; c < Input.touches.Length; c++)
			{
				s = s + c + ": " + Input.touches[c].fingerId + " " + Input.touches[c].position + " | " + Input.touches[c].deltaTime + " " + Input.touches[c].phase + "\n";
				
			}
			
			GetComponent<GUIText>().text = s;
			
			
		}
		else
		{
			GetComponent<GUIText>().text = "Control: " + lastTouch + "\nScreen: " + lastScreen;
		}
		
		lastScreen ++;
		// lastTouch is never reset here, so it counts every Update.
		lastTouch ++;

	}
}
