/*
 * Exposes Unity's unscaled time and frame delta, which ignore Time.timeScale.
 */
using UnityEngine;

public class RealTime : MonoBehaviour
{
  static public float                  time
  {
    get
    {
      return Time.unscaledTime;
    }
  }
  
  static public float                 deltaTime
  {
    get
    {
      return Time.unscaledDeltaTime;
    }
  }
}
