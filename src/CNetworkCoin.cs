using UnityEngine;

/// <summary>
/// A coin that moves about the world; CObject.Start files it as a moving object.
/// </summary>
public class CNetworkCoin : CObject
{
}
