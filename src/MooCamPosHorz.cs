/*
 * Keeps a UI object's horizontal placement, and optionally its width and vertical span,
 * proportional across screen aspect ratios, with 4:3 as the reference. Stored values are
 * 4:3-relative and multiplied by the current aspect factor when applied. In the editor,
 * setScreenPoint reapplies after a size change and reads the current transform back into the
 * stored values, keeping manual edits; during play FixedUpdate reapplies every physics step.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MooCamPosHorz : MonoBehaviour
{
	public bool includeVertical = false;
	public float horzVal = 0.5f;
	public bool getEditorPlacement = true;
	public float edgePosX = 0.5f;
	public float edgePosY = 0.25f;
	public float edgeNegX = 0.5f;
	public float edgeNegY = 0.5f;
	public bool noScaling = true;
	int frameCount = 0;

	private float lastWidth = -1f;
	private float lastHeight = -1f;

	// Use this for initialization
	void Start()
	{

	}

	public void setScreenPoint( int ScreenX, int ScreenY )
	{
		float screenWidth = ScreenX;
		float screenHeight = ScreenY;

		if( getEditorPlacement && !Application.isPlaying )
		{
			if( noScaling )
			{
				if( screenWidth != lastWidth || screenHeight != lastHeight )
				{
					updatePos( screenWidth, screenHeight );
				}
				// Aspect factor against 4:3: 1920x1080 gives 1440/1080 ≈ 1.33, and a 4:3 screen
				// gives 1.
				float aspect = ( screenWidth * 3 ) / 4 / screenHeight;
				horzVal = transform.localPosition.x / aspect;
			}
			if( !noScaling )
			{
				if( screenWidth != lastWidth || screenHeight != lastHeight )
				{
					updatePos( screenWidth, screenHeight );
				}
				float aspect = ( screenWidth * 3 ) / 4 / screenHeight;
				// X edges are divided by the factor to store them 4:3-relative; Y edges are stored
				// unchanged.
				edgeNegX = ( transform.localPosition.x - transform.localScale.x * 0.5f ) / aspect;
				edgePosX = ( transform.localPosition.x + transform.localScale.x * 0.5f ) / aspect;

				edgeNegY = transform.localPosition.y - transform.localScale.y * 0.5f;
				edgePosY = transform.localPosition.y + transform.localScale.y * 0.5f;
			}
		}

		// The size is recorded even when nothing was applied, so the next call reapplies only
		// after a change.
		lastWidth = ScreenX;
		lastHeight = ScreenY;
	}

	public void updatePos( float screenWidth, float screenHeight )
	{
		if( noScaling )
		{
			float aspect = ( screenWidth * 3 ) / 4 / screenHeight;
			Vector3 newPos = new Vector3( horzVal * aspect, transform.localPosition.y, transform.localPosition.z );
			transform.localPosition = newPos;
		}
		if( !noScaling )
		{
			float aspect = ( screenWidth * 3 ) / 4 / screenHeight;
			// Edges -0.5 and 0.5 at factor 1.33 give centre 0 and width 1.33.
			float xAvg = ( edgeNegX + edgePosX ) * 0.5f;
			float yAvg = transform.localPosition.y;
			if( includeVertical )
			{
				// Without includeVertical the current y position and y scale are left as they are.
				yAvg = ( edgeNegY + edgePosY ) * 0.5f;
			}
			Vector3 newPos = new Vector3( xAvg * aspect, yAvg, transform.localPosition.z );
			transform.localPosition = newPos;

			float xDist = ( edgePosX - edgeNegX ) * aspect;
			float yDist = transform.localScale.y;
			if( includeVertical )
			{
				yDist = ( edgePosY - edgeNegY );
			}
			transform.localScale = new Vector3( xDist, yDist, transform.localScale.z );
		}
	}

	void FixedUpdate()
	{
		if( frameCount > -1 )
		{
			if( Application.isPlaying )
			{
				float screenWidth = Screen.width;
				float screenHeight = Screen.height;
				updatePos( screenWidth, screenHeight );
			}
		}
		frameCount++;
	}
}
