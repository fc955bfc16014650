using UnityEngine;

/// <summary>
/// Reads the device tilt each frame: xPos leans left/right, yPos forward/back, about -1..1.
/// </summary>
public class TiltQuat : MonoBehaviour
{
    public static TiltQuat self;

    public float xPos;
    public float yPos;

    void Awake()
    {
        self = this;
    }

    void Update()
    {
        xPos = Input.acceleration.x;
        yPos = Input.acceleration.y;
    }
}
