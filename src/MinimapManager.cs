/*
 * Keeps minimap markers grouped by MarkerType, with one MarkerStorage per enum value created in
 * Awake. CreateMarker returns a marker's index within its type, and every setter takes that index
 * as its ID. Each ticking Update places every marker that is not Disabled around
 * CameraFollow2D.self's position. Markers within MinimapSize * ZoomLevel are shown; further ones
 * are hidden unless AlwaysVisible, which pins them to the rim with the off-screen sprite and
 * scale. When MinimapCamera rotates, its yaw is taken out of each position and added to each
 * icon's rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MinimapManager : MonoBehaviour
{
	/// <summary>
	/// Values are used as indices into MarkerSpriteNames, so that list needs an entry at each index
	/// in use, in the same order.
	/// </summary>
	public enum MarkerSprites
	{
		Default,
		DefaultOffScreen,
		Waypoint,
		Collectable,
		LandingZone,
		ng_tex_4star_fourstar,
		ng_tex_4star_nostar,
		ng_tex_4star_onestar,
		ng_tex_4star_threestar,
		ng_tex_4star_twostar,
		ng_tex_4star_twostar_other,
		ng_tex_onestar_getstar,
		ng_tex_onestar_gotstar,
		ng_tex_star_reserved,
		ng_tex_icon_garage,
		ng_tex_icon_home,
		icon_garage_flag_PSD,
		ng_tex_car_team,
		ng_tex_car_other,
		ng_tex_car_contraband
	}
	
	/// <summary>
	/// Update skips Disabled markers entirely, while Hidden ones are re-tested each frame and can
	/// become Visible again.
	/// </summary>
	public enum MarkerStates
	{
		Hidden,
		Visible,
		Disabled
	}
	
	public enum MarkerType
	{
		Waypoint,
		Collectable,
		LandingZone,
		ng_tex_4star_fourstar
	}
	
	public static MinimapManager Instance;
	
	public GameObject IconTemplate;

	public GameObject MinimapContainer;
	
	private List<MarkerStorage> Markers = new List<MarkerStorage>();
	
	public List<string> MarkerSpriteNames = new List<string>();
	
	public float MinimapSize = 120;

	public float ZoomLevel = 0.488f;


	public float offScreenMarkerScale = 0.74f;

	public bool UpdatingEnabled { get; private set; }
	
	public Transform PlayerTransform { get; private set; }
	
	void Awake()
	{
		Instance = this;
		
		for(int i = 0; i < Enum.GetValues(typeof(MinimapManager.MarkerType)).Length; i++)
		{
			Markers.Add(new MarkerStorage());
		}
	}
	
	public void ToggleScriptActive(bool IsActive)
	{
		UpdatingEnabled = IsActive;
	}
	
	public void SetPlayerTransform(Transform InTransform)
	{
		PlayerTransform = InTransform;
	}
	
	public void ClearAllMarkers()
	{
		for(int i = 0; i < Markers.Count; i++)
		{
			ClearMarkers((MarkerType)i);
		}
	}

	public void ClearMarkers(MarkerType Type)
	{
		foreach(MarkerData markerData in Markers[(int)Type].Data)
		{
			Destroy(markerData.Obj);
		}

		Markers[(int)Type].Data.Clear();
	}

	public void CreateMarkerPool(MarkerType Type, int Amount, List<Vector3> LocationData = null)
	{
		ClearMarkers(Type);
		
		for(int i = 0; i < Amount; i++)
		{
			// Missing or short LocationData fills the rest with zero vectors; for example, Amount
			// 3 with one location puts markers 1 and 2 at the origin. Because the type was just
			// cleared, the IDs run from 0 to Amount - 1.
			Vector3 Data = LocationData == null || LocationData.Count <= i ? Vector3.zero : LocationData[i];
			
			CreateMarker(Type, Data, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
		}
	}

	public int CreateMarker(MarkerType Type, Vector3 LocationData)
	{
		return CreateMarker(Type, LocationData, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
	}

	public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway)
	{
		return CreateMarker(Type, LocationData, Scale, Color, AlwaysVisible, RotateAway, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
	}

	public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway, bool RotateAwayOffScreen, MarkerStates State, MarkerSprites Sprite, MarkerSprites OffScreenSprite)
	{
		// The new object's active flag is not set here; the next Update calls SetMarkerState for
		// it unless its State is Disabled.
		GameObject NewObject = NGUITools.AddChild(MinimapContainer, this.IconTemplate);
		
		Markers[(int)Type].Data.Add(new MarkerData(NewObject, LocationData, Scale, Color, AlwaysVisible, RotateAway, RotateAwayOffScreen, State, Sprite, OffScreenSprite));
		
		// The ID is the position in the type's list and stays valid until that type is cleared;
		// markers cannot be removed one at a time.
		return (Markers[(int)Type].Data.Count - 1);
	}

	/// <summary>
	/// Setters index directly, so an unknown type or an out-of-range ID throws; MarkerIsValid
	/// checks the same bounds without throwing.
	/// </summary>
	public void SetMarkerSprite(MarkerType Type, int ID, MarkerSprites Sprite)
	{
		this.Markers[(int)Type].Data[ID].Sprite = Sprite;
	}

	public void SetMarkerOffScreenSprite(MarkerType Type, int ID, MarkerSprites OffScreenSprite)
	{
		this.Markers[(int)Type].Data[ID].OffScreenSprite = OffScreenSprite;
	}

	public void SetMarkerLocation(MarkerType Type, int ID, Vector3 Location)
	{
		this.Markers[(int)Type].Data[ID].Location = Location;
	}

	public bool MarkerIsValid(MarkerType inType, int inId) {
		// Each check runs before the index it protects, relying on && short-circuiting.
		return (int)inType >= 0 && inId >= 0 && Markers != null && (int)inType < Markers.Count && Markers[(int)inType] != null && Markers[(int)inType].Data != null && inId < Markers[(int)inType].Data.Count && Markers[(int)inType].Data[inId] != null;
	}

	public void SetMarkerRotation(MarkerType Type, int ID, float inAngle)
	{
		this.Markers[(int)Type].Data[ID].angle = inAngle;
	}

	public void SetMarkerScale(MarkerType Type, int ID, Vector3 Scale)
	{
		Markers[(int)Type].Data[ID].Scale = Scale;
	}

	public void SetMarkerColor(MarkerType Type, int ID, Color Color)
	{
		Markers[(int)Type].Data[ID].Color = Color;
	}

	public void SetMarkerRotateAway(MarkerType Type, int ID, bool RotateAway)
	{
		this.Markers[(int)Type].Data[ID].RotateAway = RotateAway;
	}

	public void SetMarkerRotateAwayOffScreen(MarkerType Type, int ID, bool RotateAwayOffScreen)
	{
		this.Markers[(int)Type].Data[ID].RotateAwayOffScreen = RotateAwayOffScreen;
	}

	public void SetMarkerAlwaysVisible(MarkerType Type, int ID, bool AlwaysVisible)
	{
		this.Markers[(int)Type].Data[ID].AlwaysVisible = AlwaysVisible;
	}

	/// <summary>
	/// Parameter order is Type, State, ID. Update overwrites Visible and Hidden every frame for
	/// markers that are not Disabled, so Disabled is the only state a caller can make stick.
	/// </summary>
	public void SetMarkerState(MarkerType Type, MarkerStates State, int ID)
	{
		this.Markers[(int)Type].Data[ID].State = State;
		
		if(State == MarkerStates.Hidden || State == MarkerStates.Disabled)
		{
			this.Markers[(int)Type].Data[ID].Obj.SetActive(false);
		}
		else if(State == MarkerStates.Visible)
		{
			this.Markers[(int)Type].Data[ID].Obj.SetActive(true);
		}
	}
	
	void Update()
	{
		if(!StateManager.shouldThingsTick)
			return;

		// Distances are measured from CameraFollow2D.self, not from PlayerTransform.
		Vector3 PlayerPosition = CameraFollow2D.self.transform.position;
		
		float Dir_X_Normalized = 0;
		float Dir_Z_Normalized = 0;
		float RemoveRotationDegrees = 0;
		
		if(MinimapCamera.Instance.DoRotate)
		{
			RemoveRotationDegrees = MinimapCamera.Instance.SelfCamera.transform.rotation.eulerAngles.y;
			Dir_X_Normalized = Mathf.Sin(RemoveRotationDegrees * Mathf.Deg2Rad);
			Dir_Z_Normalized = Mathf.Cos(RemoveRotationDegrees * Mathf.Deg2Rad);
		}
		
		for(int i = 0; i < Markers.Count; i++)
		{
			List<MarkerData> GetData = Markers[i].Data;
			
			for(int j = 0; j < GetData.Count; j++)
			{
				MarkerData Data = GetData[j];
				
				if(Data.State == MarkerStates.Disabled)
				{
					continue;
				}
				
				// Squared distance is compared with a squared radius; for example, 120 * 0.488 =
				// 58.56 gives about 3429.3.
				float Dist = Vector3.SqrMagnitude(PlayerPosition - Data.Location);
				
				float MaxMapRadius = Mathf.Pow(MinimapSize * ZoomLevel, 2);
				
				bool IsOutside = Dist >= MaxMapRadius;
				
				// Markers inside the radius are shown. Outside ones are shown only when
				// AlwaysVisible, which also clamps them to the rim and uses the off-screen sprite
				// and scale.
				if(!IsOutside || Data.AlwaysVisible)
				{
					bool DrawOutside = Data.AlwaysVisible && IsOutside;
					
					if(Data.AlwaysVisible)
					{
						Dist = Mathf.Clamp(Dist, 0, MaxMapRadius);
					}
					
					float SquareRootDistance = Mathf.Sqrt(Dist);
					
					this.SetMarkerState((MarkerType)i, MarkerStates.Visible, j);
					
					// Direction times distance / ZoomLevel. A marker on the rim lands at 58.56 /
					// 0.488 = 120, so the rim sits at MinimapSize in local units whatever the
					// zoom; a marker 30 units away lands at about 61.5.
					Vector3 LocalPosition = (Data.Location - PlayerPosition).normalized;
					LocalPosition.Scale(Vector3.one * SquareRootDistance / ZoomLevel);
					
					if(MinimapCamera.Instance.DoRotate)
					{
						Vector3 OldDirection = LocalPosition;
						
						// Rotates XZ by the camera yaw; at 90 degrees, sin 1 and cos 0 turn (1, 0,
						// 0) into (0, 0, 1).
						LocalPosition.x = Dir_Z_Normalized * OldDirection.x - Dir_X_Normalized * OldDirection.z;
						LocalPosition.z = Dir_X_Normalized * OldDirection.x + Dir_Z_Normalized * OldDirection.z;
					}
					
					// World Z becomes the icon's local Y in the flat container.
					LocalPosition.y = LocalPosition.z;
					
					Data.Obj.transform.localPosition = LocalPosition;

					UISprite uiSprite = Data.uiSprite;
					string inName = this.MarkerSpriteNames[(int)(!DrawOutside ? Data.Sprite : Data.OffScreenSprite)];

					if (uiSprite.spriteName != inName) {
						uiSprite.spriteName = inName;
					}

					if (Data.Color.r != uiSprite.color.r || Data.Color.g != uiSprite.color.g 
						|| Data.Color.b != uiSprite.color.b || Data.Color.a != uiSprite.color.a) {

						uiSprite.color = Data.Color;
					}
					
					Vector3 Scale = Data.Scale;
					
					if(DrawOutside)
					{
						Scale *= this.offScreenMarkerScale;
					}
					
					Data.Obj.transform.localScale = Scale;
					
					// The marker's own angle is negated, and the camera yaw is added back.
					Data.Obj.transform.localEulerAngles = Vector3.forward * (Data.angle * -1f + RemoveRotationDegrees);
				}
				else
				{
					this.SetMarkerState((MarkerType)i, MarkerStates.Hidden, j);
				}
			}
		}
	}
	
	public void ZoomOut()
	{
		float zoomDiff = 0.5f;

		// Steps of 0.5 from 0.488 can go up to 3.488, and zooming in stops above 0.24: a zero or
		// negative zoom would break the distance division and the camera size.
		if (ZoomLevel < 3f) {
			ZoomLevel += zoomDiff;
		}
	}
	
	public void ZoomIn()
	{
		float zoomDiff = 0.5f;
		// Must stay strictly above 0.24: from 0.988 one step gives 0.488, and a second step is
		// refused because -0.012 is too low.
		if (ZoomLevel - zoomDiff > 0.24f) {
			ZoomLevel -= zoomDiff;
		}
	}
}
