/*
 * Publishes the last-started MooCam and its Camera statically, logging an error when a second
 * starts.
 */
using UnityEngine;

public class MooCam : MonoBase
{
	public static MooCam self;
	public static Camera cam;

	void Start()
	{
		if( self != null )
		{
			Debug.LogError( "More than one MooCam in scene" );
		}
		self = this;
		cam = thisCamera;
	}

	void Update()
	{
	}
}
