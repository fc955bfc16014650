using UnityEngine;

/// <summary>
/// Polls the accelerometer every frame and latches a shake until wasShaken is read.
/// </summary>
public class MooJoystick : MonoBehaviour
{

   private static float accelerometerUpdateInterval = 1.0f / 60.0f;
    // The greater the value of LowPassKernelWidthInSeconds, the slower the
    // filtered value will converge towards current input sample (and vice versa).
    private static float lowPassKernelWidthInSeconds = 1.0f;
    /// <summary>
    /// Compared against squared magnitude, so the deviation must exceed about 1.048 in acceleration
    /// units.
    /// </summary>
    private static float shakeDetectionThreshold = 1.0983039f;

    private bool cachedValue = false;
    /// <summary>
    /// Reading clears the latch, so only the first reader after a shake sees true.
    /// </summary>
    public bool wasShaken {
        get {
            if (cachedValue) {
                cachedValue = false;
                return true;
            }

            return false;
        }
    }


    /// <summary>
    /// 1/60 divided by 1.0 gives about 0.0167, so the average moves roughly 1.7% toward each new
    /// sample.
    /// </summary>
    float lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds; // tweakable
    Vector3 lowPassValue = Vector3.zero;
    Vector3 acceleration = Vector3.zero;
    Vector3 deltaAcceleration = Vector3.zero;

    // Update is called once per frame
    void Update()
    {
        checkShake();
    }

    void checkShake()
    {
        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        // Deviation from the smoothed average; steady tilt or gravity alone settles to near zero.
        deltaAcceleration = acceleration - lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            Debug.Log("Shake event!");
            cachedValue = true;
        }
    }

}
