/*
 * After all Update calls each frame, turns this object toward target by easing its rotation rather
 * than snapping to it.
 */
using UnityEngine;

/// <summary>
/// Attach to any object to make it look at the specified target.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
	public int level = 0;

	public Transform target;
	public float speed = 8f;

	Transform mTrans;

	void Start() { mTrans = transform; }

	void LateUpdate ()
	{
		if (target != null)
		{
			var offs = target.position - mTrans.position;
			float dist = offs.magnitude;

			if (dist > 0.001f)
			{
				var rot = Quaternion.LookRotation(offs);
				// The blend factor is clamped to 1, so at speed 8 a 0.2 s frame (8 × 0.2 = 1.6)
				// turns it fully in one step.
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, rot, Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}
