/*
 * Awake stores the first instance in static self, whose aaa holds the font.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {
	public static FontManager self = null;

	public Font aaa;

	void Awake(){
		// Later instances leave self unchanged.
		if(self == null){
			self = this;
		}
    }
    void Update(){}
}
