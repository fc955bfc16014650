/*
 * Copies the target's rotation onto this object every frame while a target is set.
 */
using UnityEngine;

public class CopyCat : MonoBehaviour 
{
	public Transform target;

	void Start () 
	{
	}

	void Update () 
	{
		if (target)
		{
			transform.rotation = target.transform.rotation;
		}
	}
}
