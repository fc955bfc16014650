using UnityEngine;

/// <summary>
/// Landing zone trigger on the trig_landing (exit, isExit set) and trig_pickup prefabs. It keeps
/// inExitArea / inPickupArea while the plane is inside, and while the plane sits in the pickup
/// zone it fires the drop action the current mission is waiting for. The pickup zone is moved
/// around as the "next objective" marker.
/// </summary>
public class BoardingTriggers : MonoBehaviour
{
    public static BoardingTriggers exitTrigger;
    public static BoardingTriggers pickupTrigger;
    public static bool inExitArea = false;
    public static bool inPickupArea = false;

    public bool isExit;

    void Awake()
    {
        if (isExit)
        {
            exitTrigger = this;
        } else
        {
            pickupTrigger = this;
        }
    }

    static bool isPlane(Collider other)
    {
        return Motorcycle_Controller.getMCFromParent(other.transform) != null;
    }

    void setInside(bool inside)
    {
        if (isExit)
        {
            inExitArea = inside;
        } else
        {
            inPickupArea = inside;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isPlane(other))
        {
            setInside(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (isPlane(other))
        {
            setInside(false);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!isPlane(other))
        {
            return;
        }
        // Refreshed here too, since the plane has several colliders.
        setInside(true);
        if (!isExit)
        {
            attemptDueDrop();
        }
    }

    void OnDisable()
    {
        setInside(false);
    }

    /// <summary>
    /// A drop is due once the mission has put this zone on its drop point: the drop point shows
    /// (rescue, magnet) or an object is carried (transport). Called every tick inside, so a drop
    /// refused while the instructor is busy is tried again.
    /// </summary>
    static void attemptDueDrop()
    {
        DeleteTestStuff level = DeleteTestStuff.current;
        if (level == null || !LevelManager.playing)
        {
            return;
        }
        bool dropShown = level.droppoint != null && level.droppoint.activeSelf;
        if (level.isRescue && dropShown)
        {
            Game_Passenger.attemptDrop();
        }
        if (level.isMagnet && dropShown)
        {
            Game_Magnet.attemptDrop();
        }
        if (level.isTransport && Game_Grabbing.currentGrabbable != null)
        {
            Game_Grabbing.currentGrabbable.drop();
        }
    }

    /// <summary>
    /// Shows or hides the whole zone; shown, it also lights its beacons. Hiding leaves the
    /// beacons as they are, so a later gameObject.SetActive(true) brings them back unchanged.
    /// </summary>
    public void SetActive(bool inActive)
    {
        gameObject.SetActive(inActive);
        if (inActive)
        {
            showBeacons();
        }
    }

    public void showBeacons()
    {
        setBeacons(true);
    }

    public void clearBeacons()
    {
        setBeacons(false);
    }

    void setBeacons(bool inActive)
    {
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t.name == "beacon")
            {
                t.gameObject.SetActive(inActive);
            }
        }
    }

    /// <summary>
    /// Clears the flags and removes both zones; LoadingComplete makes new ones for the next level.
    /// </summary>
    public static void cleanup()
    {
        inExitArea = false;
        inPickupArea = false;
        if (exitTrigger != null)
        {
            Destroy(exitTrigger.gameObject);
        }
        if (pickupTrigger != null)
        {
            Destroy(pickupTrigger.gameObject);
        }
        exitTrigger = null;
        pickupTrigger = null;
    }
}
