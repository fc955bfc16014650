/*
 * Stores a local position with a flag for whether it was set, and defines an attribute whose
 * GetValue raises a value to a minimum.
 */
using UnityEngine;

public class Meshcore_Position:MonoBehaviour {

	public Vector3 originalLocalPosition = Vector3.zero;
	public bool wasSet = false;

}



public class MinAttribute : PropertyAttribute
{
	private float min = 0;
	
	public MinAttribute(float _min = 0)
	{
		this.min = _min;
	}

	public float GetValue(float _value)
	{
		return Mathf.Max(min, _value);
	}

	public int GetValue(int _value)
	{
		return (int)(Mathf.Max(min, _value));
	}
}

public class MinAttributeDrawer
{

}
