/*
 * Only holds two snap flags and a target object; Start and Update are empty.
 */
using UnityEngine;

public class JeepGrabber : MonoBehaviour {
	
	public bool snapToJeep1 = false;
	public bool snapToJeep2 = false;
	public GameObject myTarget;
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
