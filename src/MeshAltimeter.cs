/*
 * Keeps the altimeter at a fixed screen spot and turns its needle with
 * Motorcycle_Controller.altitude; Start sets self so that the static setPos can reach the
 * instance.
 */
using UnityEngine;

public class MeshAltimeter : MonoBehaviour {
  public static MeshAltimeter self;
  public GameObject needleHolder;
  // Use this for initialization
  void Start () {
    self = this;
  }
  
  public static void setPos() {
    if (self != null) {
      self.transform.position = MooCam.cam.ScreenToWorldPoint( new Vector3( Screen.width * -1, Screen.height * .666f, .666f ) );
    }
  }

  // Update is called once per frame
  void Update () {
    if (!Persistent.inBackScreen && Motorcycle_Controller.goodToGo) {
      setPos();
      if (needleHolder != null) {
        // Altitude is scaled by -4 and capped at 300 degrees, so -50 gives 200 and -100 gives 400,
        // which is cut to 300.
        float useAlt = Motorcycle_Controller.altitude * -4;
        if (useAlt > 300) {
          useAlt = 300;
        }
        needleHolder.transform.localEulerAngles = new Vector3(0, 0, useAlt);
      }
    }
  }
}
