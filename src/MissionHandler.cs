/*
 * An empty component: Start and Update do nothing and it holds no state.
 */
using UnityEngine;

public class MissionHandler : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
