/*
 * Shows or hides scene objects according to their distance from the object named CAM_Main. Awake
 * gathers the DistanceObject and DistanceObjectMini components once. Because FindObjectsOfType
 * returns only active objects, objects that are inactive or created after Awake are never managed.
 * Each Update then activates objects within 600 units (200 for mini objects), deactivates the rest
 * and counts the ones that are on. Deactivated objects stay in the cached arrays, so they come
 * back on when the camera approaches again.
 */
using UnityEngine;

public class ManageObject : MonoBehaviour
{

    Transform player;                       // Found by name in Awake()
    DistanceObject[] allObjects;            // All objects to disable/enable by distance
    DistanceObjectMini[] allObjectsMini;    // All mini objects to disable/enable by distance

    public int objectActive;                // Info purposes only, updated in Update()
    public int objectTotal;                 // Info purposes only, initalized in Awake()
    public int objectMiniTotal;             // Info purposes only, initalized in Awake()
    public int objectMiniActive;            // Info purposes only, updated in Update

    void Awake()
    {
        // Get all objects with the script "DistanceObject" on them
        allObjects = (DistanceObject[])FindObjectsOfType(typeof(DistanceObject));
        objectTotal = allObjects.Length;

        // Get all objects with the script "DistanceObjectMini" on them
        allObjectsMini = (DistanceObjectMini[])FindObjectsOfType(typeof(DistanceObjectMini));
        objectMiniTotal = allObjectsMini.Length;

        // Needs an active object named CAM_Main at Awake, because Find returns null otherwise.
        player = GameObject.Find( "CAM_Main" ).transform;
    }

    void Update()
    {
        objectActive = 0;

        // Update objects with the script "DistanceObject" on them
        foreach (DistanceObject t in allObjects)
        {
            float d = DistanceFast(t.transform.position, player.position);

            bool inRange = (d < 600f);
            // SetActive is called only when the state changes, not on every frame.
            if (t.gameObject.activeSelf != inRange)
            {
                t.gameObject.SetActive(inRange);
            }

            if (inRange == true)
            {
                objectActive++;
            }
        }

        objectMiniActive = 0;

        // Update objects with the script "DistanceObjectMini" on them
        foreach (DistanceObjectMini t in allObjectsMini)
        {
            float d = DistanceFast(t.transform.position, player.position);

            bool inRange = (d < 200f);
            if (t.gameObject.activeSelf != inRange)
            {
                t.gameObject.SetActive(inRange);
            }

            if (inRange == true)
            {
                objectMiniActive++;
            }
        }
    }

    /// <summary>
    /// Sums the X and Z gaps and ignores height. For offsets (300, 50, 400) it gives 700, so a
    /// normal object is hidden even though the straight ground distance is 500.
    /// </summary>
    private float DistanceFast(Vector3 a, Vector3 b)
    {
        return Mathf.Abs(b.x - a.x) + Mathf.Abs(b.z - a.z);
    }
}
