using UnityEngine;

/// <summary>
/// The pickup state that findNearestPickup accepts: a collectable that is ready.
/// </summary>
public static class currentState
{
	public static CObject.PickupState CNTRL_SRC = CObject.PickupState.state_ready;
}
