/*
 * Marks a level's start point in the world. It finds its info panel, particle, star and text
 * children by name, shows the level title and passed state from saved prefs, and registers in a
 * static list so all start points can be shown or hidden together. When the player's craft enters
 * its trigger and then nearly stops or idles its engine, it plays the mission sound and opens that
 * level's briefing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionStarter : MonoBase
{
	[Header( "AutoFilled - Start()" )]
	public GameObject objInfoPanel;
	public GameObject objParticle;
	public GameObject star1Object;
	public GameObject star2Object;
	public GameObject star3Object;
	public TextMesh textMesh1;
	public TextMesh textMesh2;
	public int myLevelID = 1;

	public bool copterInsideMe;
	public bool hasPassed;
	
	public static List<MissionStarter> starterList = new List<MissionStarter>();

	void Start()
	{
		// Children must be found before refreshPassedStatus writes to them; the search starts at
		// this object's own transform.
		crawlChildTransforms( thisTransform );
		refreshPassedStatus();
		RegisterMissionStart( this );
	}

	void refreshPassedStatus()
	{
		// A level counts as passed only when its saved flag is exactly 1; a missing key reads as
		// 0.
		hasPassed = PlayerPrefs.GetInt( "level_passed_" + myLevelID, 0 ) == 1;

		if( textMesh1 != null && textMesh2 != null )
		{
			// Each level uses three consecutive string entries and the title is the second, so
			// level 2 reads index 7; the first four characters are dropped.
			int stringID = myLevelID * 3 + 1;
			textMesh1.text = BriefReader.stringSources[ stringID ].Substring( 4 );
			textMesh2.text = BriefReader.stringSources[ stringID ].Substring( 4 );
		}
		if( star1Object != null && star2Object != null && star3Object != null )
		{
			// Star 1 shows for a passed level; stars 2 and 3 show for one not yet passed.
			star1Object.gameObject.SetActive( hasPassed );
			star2Object.gameObject.SetActive( !hasPassed );
			star3Object.gameObject.SetActive( !hasPassed );
		}
	}

	public void crawlChildTransforms( Transform inTransform )
	{
		string nameString = inTransform.name.ToLowerInvariant();
		if( nameString == "info" )
		{
			objInfoPanel = inTransform.gameObject;
		}
		if( nameString == "particle" )
		{
			objParticle = inTransform.gameObject;
		}
		if( nameString == "star1" )
		{
			star1Object = inTransform.gameObject;
		}
		if( nameString == "star2" )
		{
			star2Object = inTransform.gameObject;
		}
		if( nameString == "star3" )
		{
			star3Object = inTransform.gameObject;
		}
		if( nameString == "texte" )
		{
			textMesh1 = inTransform.GetComponent<TextMesh>();
		}
		// Any name containing "texte (" fills the second text, such as a duplicated "Texte (1)"; a
		// plain "texte" fills only the first.
		if( nameString.IndexOf( "texte (" ) > -1 )
		{
			textMesh2 = inTransform.GetComponent<TextMesh>();
		}

		// Descent stops once all seven references are set; otherwise the walk is depth-first and a
		// later match overwrites an earlier one.
		if( objInfoPanel != null && objParticle != null && star1Object != null && star2Object != null && star3Object != null && textMesh1 != null && textMesh2 != null )
		{
			//nothing
		}
		else
		{
			for( int i = 0; i < inTransform.childCount; i++ )
			{
				crawlChildTransforms( inTransform.GetChild( i ) );
			}
		}
	}

	public void hideBits()
	{
		// Deactivating the starter also stops its Update and trigger callbacks until showBits
		// turns it back on.
		gameObject.SetActive( false );
		objInfoPanel.gameObject.SetActive( false );
		objParticle.gameObject.SetActive( false );
		MeshRadar.removeTarget( objInfoPanel );
	}

	public void showBits()
	{
		gameObject.SetActive( true );
		// Passed state is reread before the radar registration so its flags match the current
		// save.
		refreshPassedStatus();
		objInfoPanel.gameObject.SetActive( true );
		objParticle.gameObject.SetActive( true );
		MeshRadar.registerTarget( objInfoPanel, hasPassed, !hasPassed, false, false, false );
	}

	public void Update()
	{
		if( Motorcycle_Controller.playerCar == null )
		{
			return;
		}
		//point the info panel towards the player
		Vector3 playerDiff = CameraFollow2D.self.transform.position - thisTransform.position;

		//only point towards if player is close
		if( playerDiff.sqrMagnitude < ( 180f * 180f ) )
		{
			// The camera's x–z offset becomes a yaw in degrees: an offset straight along +x gives
			// angle 0, so the yaw is -90.
			float myNeededComp = Mathf.Atan2( playerDiff.z, playerDiff.x ) * 180 / Mathf.PI * -1 - 90;
			objInfoPanel.transform.eulerAngles = new Vector3( objInfoPanel.transform.eulerAngles.x, myNeededComp, objInfoPanel.transform.eulerAngles.z );
		}

		// Arrival counts only after the craft has existed over 4 seconds, and then when its engine
		// is below 0.1 or its speed is under 0.2.
		if( copterInsideMe && Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.timeSinceStart > 4f )
		{
			bool okay = false;
			if( Motorcycle_Controller.playerCar.enginePercentCombined < 0.1f )
			{
				okay = true;
			}
			if( Motorcycle_Controller.playerCar.thisBody.velocity.magnitude < 0.2f )
			{
				okay = true;
			}
			if( !okay )
			{
				return;
			}
			// Clearing the flag first means the briefing opens once per entry; the craft must
			// leave and reenter to trigger it again.
			copterInsideMe = false;
			SoundHandler.playClip( SoundHandler.self.clip_missionStart, true );
			LevelManager.ShowBrief( myLevelID );
		}
	}

	public void OnTriggerEnter( Collider other )
	{
		if( other.gameObject == null )
		{
			return;
		}
		Motorcycle_Controller mc = Motorcycle_Controller.getMCFromParent( other.gameObject );
		if( mc == null )
		{
			return;
		}

		// Entry is ignored until goodToGo is set and while a level loads.
		if( !Motorcycle_Controller.goodToGo )
		{
			return;
		}

		if( LevelManager.loading )
		{
			return;
		}

		copterInsideMe = true;
	}

	public void OnTriggerExit( Collider other )
	{
		if( other.gameObject == null )
		{
			return;
		}

		Motorcycle_Controller mc = Motorcycle_Controller.getMCFromParent( other.gameObject );
		if( mc == null )
		{
			return;
		}

		if( LevelManager.loading )
		{
			return;
		}
		copterInsideMe = false;
	}

	public static void RegisterMissionStart( MissionStarter inStarter )
	{
		// Null and repeated starters are logged and not added, so each appears once in
		// starterList.
		if( inStarter == null )
		{
			Debug.Log( "MissionStarter.RegisterMissionStart() - Null input! Oh no!" );
			return;
		}
		if( starterList.Contains( inStarter ) )
		{
			Debug.Log( "MissionStarter.RegisterMissionStart() - Duplicate input! Oh no!" );
			Debug.Log( "Object: " + inStarter );
			return;
		}
		starterList.Add( inStarter );
	}

	public static void hideRegularMissions()
	{
		foreach( MissionStarter ms in starterList )
		{
			ms.hideBits();
		}
	}

	public static void showRegularMissions()
	{
		foreach( MissionStarter ms in starterList )
		{
			ms.showBits();
		}
	}
}
