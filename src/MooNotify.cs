/*
 * Base for effects that run when their parent menu opens or closes; doPopup runs doPopupInternal
 * at once, or after delayFrames fixed steps.
 */
using UnityEngine;

public class MooNotify : MonoBehaviour {
  
    public int delayFrames;
    int delayCounter = -1;

    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update ()
    {
	
	}

    public virtual void FixedUpdate()
    {
      if (delayCounter > -1)
        {
            delayCounter--;
            // With delayFrames 2 the counter goes 2, 1, 0, -1, so the effect fires on the third
            // FixedUpdate.
            if (delayCounter == -1)
            {
                doPopupInternal();
            }
        }
    }

    public virtual void doPopup()
    {
        if (delayFrames == 0)
        {
            doPopupInternal();
        } else
        {
            //wait x frames
            delayCounter = delayFrames;
        }
    }

    public virtual void doPopupInternal()
    {

    }
}
