/*
 * Turns a MooClick press or an OnClick message into a named button event. Strings beginning with
 * "global_" go straight to ControlHandler; others climb the parent chain to the nearest MooMenu
 * and are sent there by SendMessage to functionString.
 */
using UnityEngine;

public class MooButton : MonoBehaviour
{
	[HideInInspector]
	public string functionString = "buttonPressed";
	public bool hideIngamePanel;
	public bool isDebug;
	public MooClick myClick;
	public string myString;

	public virtual void Start()
	{
		// Debug-only buttons remove themselves unless debug buttons are enabled.
		if( isDebug && !Persistent.debugButtons )
		{
			Destroy( gameObject );
		}
		else
		{
			myClick = GetComponent<MooClick>();
		}
	}

	public virtual void Update()
	{
		if( myClick != null && myClick.clicked() )
		{
			performClick();
		}
	}

	public virtual void OnClick()
	{
		performClick();
	}

	public virtual void performClick()
	{
		if( myString.IndexOf( "global_" ) == 0 )
		{
			ControlHandler.buttonPressed( myString );
		}
		else
		{
			sendUpwards( gameObject, myString, -666 );
		}
	}

	void sendUpwards( GameObject go, string buttonString, int intVal = -666 )
	{
		if( go != null )
		{
			if( go.GetComponent<MooMenu>() )
			{
				// -666 means no integer, so the button string is sent; recursive calls always pass
				// -666.
				if( intVal == -666 )
				{
					go.SendMessage( functionString, buttonString, SendMessageOptions.DontRequireReceiver );
				}
				else
				{
					go.SendMessage( functionString, intVal, SendMessageOptions.DontRequireReceiver );
				}
			}
			else if( go.transform.parent != null )
			{
				sendUpwards( go.transform.parent.gameObject, buttonString, -666 );
			}
			else
			{
				// Reaching the root without a MooMenu only logs the event.
				Debug.Log( "message went nowhere: " + buttonString );
			}
		}
	}
}
