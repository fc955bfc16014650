/*
 * Awake stores the first instance in static fg, whose aaa holds the font.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {
	public static FontManager fg = null;

	public Font aaa;

	void Awake(){
		// Later instances leave fg unchanged.
		if(fg == null){
			fg = this;
		}
    }
    void Update(){}
}
