/*
 * Singleton HUD controller that writes the top text and switches HUD pieces and on-screen controls
 * between a game view and a fully hidden view. gameStuffHidden records the last mode, 1 after
 * showGameStuff and 2 after hideEverything. The show and hide overloads only toggle the active
 * state of the GameObject owning their argument.
 */
using UnityEngine;

public class MooHud : MonoBehaviour
{
	public static MooHud self;

	public MooSubText topText;
	public GameObject fuel_quad;
	public GameObject radar_quad;
	public GameObject velo_quad;
	public GameObject altimeter_quad;
	public GameObject ingamePanel;

	public static int gameStuffHidden = 0;

	void Start()
	{
		self = this;
	}

	static string lastTopText = string.Empty;

	public static void setText( string inString )
	{
		// An unchanged string is skipped so topText is not reassigned the same text.
		if( lastTopText != inString )
		{
			self.topText.text = inString;
			lastTopText = inString;
		}
	}

	public static void showGameStuff( bool defaultMode = true )
	{
		gameStuffHidden = 1;
		show( self.topText );
		show( self.radar_quad );
		bool shouldShowFuel = true;
		// Fuel appears only in freeplay; velocity and altimeter are always hidden here.
		if( !LevelManager.isFreeplay )
		{
			shouldShowFuel = false;
		}
		if( shouldShowFuel )
		{
			show( self.fuel_quad );
		}
		else
		{
			hide( self.fuel_quad );
		}
		hide( self.velo_quad );
		hide( self.altimeter_quad );

		if( defaultMode )
		{
			ControlHandler.showControls( true );
			ControlHandler.update_switches();
		}
	}

	public static void hideEverything( bool defaultMode = true )
	{
		gameStuffHidden = 2;
		// Without a started MooHud only the mode flag changes.
		if( self != null )
		{
			self.topText.text = string.Empty;
			lastTopText = string.Empty;
			hide( self.topText );
			hide( self.radar_quad );
			hide( self.velo_quad );
			hide( self.altimeter_quad );
			hide( self.fuel_quad );
			if( defaultMode )
			{
				ControlHandler.hideControls( true );
				Instructor.hideAll();
			}
		}
	}

	public static void hideIngamePanel()
	{
		hide( self.ingamePanel );
	}

	public static void showIngamePanel()
	{
		show( self.ingamePanel );
	}

	public static void hide( GameObject o )
	{
		o.SetActive( false );
	}
	public static void hide( Transform t )
	{
		t.gameObject.SetActive( false );
	}
	public static void hide( Component c )
	{
		c.gameObject.SetActive( false );
	}
	public static void hide( MonoBehaviour m )
	{
		m.gameObject.SetActive( false );
	}
	public static void show( GameObject o )
	{
		o.SetActive( true );
	}
	public static void show( Transform t )
	{
		t.gameObject.SetActive( true );
	}
	public static void show( Component c )
	{
		c.gameObject.SetActive( true );
	}
	public static void show( MonoBehaviour m )
	{
		m.gameObject.SetActive( true );
	}
}
