/*
 * Each ticking frame, places the minimap camera 100 units above the player car. It optionally
 * copies the car's local yaw while keeping its own other angles, and sizes itself from
 * MinimapManager's zoom.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour
{
	public static MinimapCamera Instance;

	public Camera SelfCamera;

	public bool DoRotate = true;

	void Awake()
	{
		MinimapCamera.Instance = this;
	}

	void Update()
	{
		if(!StateManager.shouldThingsTick)
			return;

		if(Motorcycle_Controller.playerCar == null) {
			return;
		}

		Vector3 TargetPosition = Motorcycle_Controller.playerCar.thisTransform.position;

		this.transform.position = new Vector3(TargetPosition.x, TargetPosition.y+100, TargetPosition.z);

		if(DoRotate) {
			this.transform.rotation = Quaternion.Euler(new Vector3(this.transform.rotation.eulerAngles.x, Motorcycle_Controller.playerCar.thisTransform.localEulerAngles.y, this.transform.rotation.eulerAngles.z));
		}

		if(MinimapManager.Instance != null)
		{
			// For example, a ZoomLevel of 0.488 gives an orthographic size of 48.8.
			this.SelfCamera.orthographicSize = 100f * MinimapManager.Instance.ZoomLevel;
		}
	}



	
}
