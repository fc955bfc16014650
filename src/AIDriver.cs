using UnityEngine;

/// <summary>
/// A driven object that can be set smoking; smoke is its smoke effect object, if it has one.
/// </summary>
public class AIDriver : MonoBehaviour
{
	public bool smoking = false;
	public GameObject smoke;

	public void setSmokeState( bool inVal )
	{
		smoking = inVal;
		if( smoke != null )
		{
			smoke.SetActive( inVal );
		}
	}
}
