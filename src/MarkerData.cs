/*
 * Plain data for one minimap marker: the symbol object, world location, scale, colour, visibility
 * and rotation options, its state, and its on-screen and off-screen sprites. The constructor sets
 * all of these and starts angle at 0.
 */
using UnityEngine;

public class MarkerData {
	public GameObject Obj;					// the gameobject with the symbol
	public Vector3 Location;				// location in world space
	public Vector3 Scale;					// scale
	public Color Color;						// color of the object
	public bool AlwaysVisible;				// if true we can see out of view cone
	public bool RotateAway;					// if true we rotate to away from player
	public bool RotateAwayOffScreen;		// if true the offscreen symbol rotates away instead
	public MinimapManager.MarkerStates State;	// object is in this state
	public MinimapManager.MarkerSprites OffScreenSprite; // and this sprite
	public MinimapManager.MarkerSprites Sprite;			// this is the default sprite
	public float angle;						// angle for last calc

	private UISprite _cachedSprite;
	public MarkerData(GameObject InObj, Vector3 InLocation, Vector3 InScale, Color InColor, bool InAlwaysVisible, bool InRotateAway, bool InRotateAwayOffScreen, MinimapManager.MarkerStates InState, MinimapManager.MarkerSprites InSprite, MinimapManager.MarkerSprites InOffScreenSprite)
	{
		Obj = InObj;
		Location = InLocation;
		Scale = InScale;
		Color = InColor;
		AlwaysVisible = InAlwaysVisible;
		RotateAway = InRotateAway;
		RotateAwayOffScreen = InRotateAwayOffScreen;
		State = InState;
		Sprite = InSprite;
		OffScreenSprite = InOffScreenSprite;
		angle = 0.0f;
	}
	
	public UISprite uiSprite 
	{
		// Every read runs GetComponent on Obj again and stores the result in _cachedSprite, so Obj
		// must not be null.
		get{ return _cachedSprite = Obj.GetComponent<UISprite>(); }
	}
}
