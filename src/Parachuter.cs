using UnityEngine;

/// <summary>
/// A parachuting passenger spawned from the parachuter prefab; it removes itself after
/// timeoutTime physics ticks.
/// </summary>
public class Parachuter : MonoBehaviour
{
	public int timeoutTime;
	int ticks = 0;

	void FixedUpdate()
	{
		ticks++;
		if( ticks >= timeoutTime )
		{
			Destroy( gameObject );
		}
	}
}
