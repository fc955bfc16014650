using UnityEngine;

/// <summary>
/// On a missile target's parent: bubbleNuts names the object set smoking when the target dies.
/// </summary>
public class SnapTo : MonoBehaviour
{
	public string bubbleNuts;
}
