/*
 * An empty behaviour whose cleanup, Start and Update do nothing.
 */
using UnityEngine;

public class Game_Drive : MonoBehaviour {
	public static void cleanup() {
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
