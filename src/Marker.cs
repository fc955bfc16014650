/*
 * clasp creates a cube at a target's position, removes its collider and attaches a Marker. Every
 * frame the Marker follows the target, logs any frame in which the target moved, and records the
 * instance ids of the target and of area_start as strings.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
    public Transform targetTransform;

    public static void clasp(Transform targetTransform) {
      GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
      go.transform.position = targetTransform.position;

      Marker m = go.AddComponent<Marker>();
      m.targetTransform = targetTransform;
      m.lastPosition = targetTransform.position;

      go.name = "clasper - " + targetTransform.name;

      // DestroyImmediate removes the collider at once, so the cube never takes part in collisions.
      DestroyImmediate(go.GetComponent<BoxCollider>());
    }

    public Vector3 lastPosition = Vector3.zero;
	void Update () {
      if (targetTransform != null) {
        transform.position = targetTransform.position;
        if (lastPosition != targetTransform.position) {
          Debug.Log("position change on " + targetTransform + " was: " + lastPosition + " now: " + targetTransform.position);
        }
        lastPosition = targetTransform.position;
        transID = "" + targetTransform.GetInstanceID();
      }

      // Looked up again every frame, whether or not a target is set.
      otherTransID = "" + GameObject.Find("area_start").GetInstanceID();
	}
  public string transID = "";
  public string otherTransID = "";
}
