using UnityEngine;

/// <summary>
/// Angle helper; no curves are kept, so clearBeziers has nothing to clear.
/// </summary>
public static class Bezier
{
	/// <summary>
	/// Wraps an angle in degrees into -180..180, e.g. 350 gives -10.
	/// </summary>
	public static float fixAngle( float inAngle )
	{
		return Mathf.Repeat( inAngle + 180f, 360f ) - 180f;
	}

	public static void clearBeziers()
	{
	}
}
